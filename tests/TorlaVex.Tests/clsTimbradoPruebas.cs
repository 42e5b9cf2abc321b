using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using libOpravy;
using libTimbradoSelvenix;
using Xunit;

namespace TorlaVex.Tests
{
    public class clsTimbradoPruebas
    {
        private const string contrasena = "12345678a";
        private const string cfdi = "http://www.sat.gob.mx/cfd/4";

        /// <summary>CSD de prueba: certificado autofirmado (numero de serie de veinte digitos) y su llave PKCS#8 cifrada.</summary>
        private static (byte[] cer, byte[] key) csd()
        {
            using RSA rsa = RSA.Create(2048);
            CertificateRequest solicitud = new CertificateRequest("CN=Tienda de prueba, O=Tienda de prueba", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            using X509Certificate2 certificado = solicitud.Create(solicitud.SubjectName, X509SignatureGenerator.CreateForRSA(rsa, RSASignaturePadding.Pkcs1),
                DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(4), Encoding.ASCII.GetBytes("30001000000500003416"));
            return (certificado.RawData, rsa.ExportEncryptedPkcs8PrivateKey(contrasena, new PbeParameters(PbeEncryptionAlgorithm.Aes256Cbc, HashAlgorithmName.SHA256, 1000)));
        }

        private readonly string cadena = baseTemporal.nueva();
        private readonly List<modConexiones> conexiones;
        private readonly modSesion sesion = new modSesion { Usuario = "Ana", IdSucursal = "000001" };

        /// <summary>Empresa con un cliente con sus datos fiscales y dos articulos de 116 con IVA 16.</summary>
        public clsTimbradoPruebas()
        {
            conexiones = new List<modConexiones> { new modConexiones { Usuario = clsHelpers.encriptarAES(cadena) } };
            new clsAD<efClientes>(cadena, sesion).agregar(new efClientes
            {
                Id = "000001", NombreEmpresa = "YADIRA MAGANA FLORES", Rfc = "MOFY900516NL1", RegimenFiscal = "612-Personas Fisicas con Actividades Empresariales y Profesionales",
                UsoCfdi = "G03-Gastos en general", FormaPago = "01-Efectivo", MetodoPago = "PUE-Pago en una sola exhibicion", CodigoPostal = "64000"
            });
            clsAD<efArticulos> articulos = new clsAD<efArticulos>(cadena, sesion);
            articulos.agregar(new efArticulos { Id = "000001", Codigo = "A", Descripcion = "Bolillo", Precio1 = 116, Iva = 16, ClaveProductosServicios = "50181900-Pan", UnidadMedida = "H87-Pieza" });
            articulos.agregar(new efArticulos { Id = "000002", Codigo = "B", Descripcion = "Concha", Precio1 = 116, Iva = 16, ClaveProductosServicios = "50181900-Pan", UnidadMedida = "H87-Pieza" });
        }

        /// <summary>Sucursal de la sesion con el certificado y la llave dados; regresa el timbrado de prueba.</summary>
        private clsTimbrado timbrado(byte[] cer, byte[] key)
        {
            new clsAD<efSucursales>(cadena, sesion).agregar(new efSucursales
            {
                Id = "000001", Rfc = "EKU9003173C9", RazonSocial = "TIENDA DE PRUEBA", RegimenFiscal = "601-General de Ley Personas Morales", CodigoPostal = "06000",
                ArchivoCer = Convert.ToBase64String(cer), ArchivoKey = Convert.ToBase64String(key), ContrasenaCertificado = clsHelpers.encriptarAES(contrasena)
            });
            return new clsTimbrado(conexiones, sesion);
        }

        /// <summary>Factura del cliente con dos renglones (A x 2 y B x 1), armada para timbrar como lo hace ucDocumentos.</summary>
        private modTimbrarCfdi venta()
        {
            clsDocumentos<efDocumento> datos = new clsDocumentos<efDocumento>(conexiones, sesion);
            modDocumento factura = datos.inicializarDocumento(enumDocumento.facturaventa);
            datos.empresaSeleccionada(factura, "000001");
            foreach ((string codigo, decimal cantidad) in new[] { ("A", 2m), ("B", 1m) })
            {
                efDesglose renglon = datos.articuloSeleccionado(datos.buscarArticulo(codigo), factura.documento);
                renglon.CantidadCapturada = cantidad;
                datos.insertarDesglose(renglon, factura);
            }
            List<efDesglose> desgloses = new clsDocumentos<efDesglose>(conexiones, sesion).consultar("DesgloseFacturaVenta", "IdDocumento = '" + factura.documento.Id + "' AND Estatus NOT LIKE 0", "");
            factura.documento.Folio = "F-15";
            factura.documento.CondicionPago = "30D";
            factura.documentocfdi.TipoComprobante = "I";
            return new modTimbrarCfdi { documento = factura.documento, documentoCfdi = factura.documentocfdi, desglose = desgloses };
        }

        [Fact]
        public void timbrarVentaDeDosRenglonesDaElTimbreYElUuid()
        {
            (byte[] cer, byte[] key) = csd();
            modTimbrarCfdi datos = venta();
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(timbrado(cer, key).timbrar(datos));

            XmlNamespaceManager ns = new XmlNamespaceManager(xml.NameTable);
            ns.AddNamespace("cfdi", cfdi);
            ns.AddNamespace("tfd", "http://www.sat.gob.mx/TimbreFiscalDigital");
            XmlElement comprobante = xml.DocumentElement;
            Assert.Equal("4.0", comprobante.GetAttribute("Version"));
            Assert.Equal("30001000000500003416", comprobante.GetAttribute("NoCertificado"));
            Assert.Equal(Convert.ToBase64String(cer), comprobante.GetAttribute("Certificado"));
            Assert.Equal(2, xml.SelectNodes("/cfdi:Comprobante/cfdi:Conceptos/cfdi:Concepto", ns).Count);
            Assert.Equal("48.00", xml.SelectSingleNode("/cfdi:Comprobante/cfdi:Impuestos/@TotalImpuestosTrasladados", ns).Value);
            XmlElement timbre = (XmlElement)xml.SelectSingleNode("/cfdi:Comprobante/cfdi:Complemento/tfd:TimbreFiscalDigital", ns);
            Assert.Equal(datos.documentoCfdi.Uuid, timbre.GetAttribute("UUID"));
            Assert.True(Guid.TryParse(datos.documentoCfdi.Uuid, out _));
            Assert.Equal(comprobante.GetAttribute("Sello"), timbre.GetAttribute("SelloCFD"));
        }

        [Fact]
        public void retencionesDeIepsEIsrLlevanTipoFactorYBase()
        {
            (byte[] cer, byte[] key) = csd();
            modTimbrarCfdi datos = venta();
            efDesglose renglon = datos.desglose[0];
            (renglon.ValorIepsRetenido, renglon.IepsRetenido, renglon.ValorIsr, renglon.Isr) = (8, renglon.Importe * 0.08m, 1.25m, renglon.Importe * 0.0125m);
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(timbrado(cer, key).timbrar(datos));

            XmlNamespaceManager ns = new XmlNamespaceManager(xml.NameTable);
            ns.AddNamespace("cfdi", cfdi);
            XmlElement ieps = (XmlElement)xml.SelectSingleNode("//cfdi:Concepto/cfdi:Impuestos/cfdi:Retenciones/cfdi:Retencion[@Impuesto='003']", ns);
            XmlElement isr = (XmlElement)xml.SelectSingleNode("//cfdi:Concepto/cfdi:Impuestos/cfdi:Retenciones/cfdi:Retencion[@Impuesto='001']", ns);
            Assert.Equal(("Tasa", "0.080000"), (ieps.GetAttribute("TipoFactor"), ieps.GetAttribute("TasaOCuota")));
            Assert.Equal(renglon.Importe.ToString("0.00"), isr.GetAttribute("Base"));
        }

        [Fact]
        public void trasladoLlevaSusConceptos()
        {
            (byte[] cer, byte[] key) = csd();
            modTimbrarCfdi datos = venta();
            datos.documentoCfdi.TipoComprobante = "T";
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(timbrado(cer, key).timbrar(datos));

            XmlNamespaceManager ns = new XmlNamespaceManager(xml.NameTable);
            ns.AddNamespace("cfdi", cfdi);
            Assert.Equal(2, xml.SelectNodes("/cfdi:Comprobante/cfdi:Conceptos/cfdi:Concepto", ns).Count);
        }

        [Fact]
        public void complementoDePagoSinPrefijoDeclaradoSeSellaYSeTimbra()
        {
            (byte[] cer, byte[] key) = csd();
            modTimbrarCfdi datos = venta();
            datos.documentoCfdi.NombreComplemento = "Pagos";
            datos.documentoCfdi.TipoComprobante = "P";
            datos.documentoCfdi.UsoCfdi = "CP01-Pagos";
            datos.documentoCfdi.XmlComplemento = "<pago20:Pagos Version=\"2.0\"><pago20:Totales MontoTotalPagos=\"348.00\"/></pago20:Pagos>";
            string xml = timbrado(cer, key).timbrar(datos);

            Assert.Contains("Moneda=\"XXX\"", xml);
            Assert.DoesNotContain("TipoCambio", xml);
            Assert.DoesNotContain("Descuento", xml);
            Assert.Contains("<pago20:Totales MontoTotalPagos=\"348.00\"", xml);
            Assert.Contains("UUID=\"" + datos.documentoCfdi.Uuid + "\"", xml);
        }

        [Fact]
        public void selloQueNoVerificaSeRechazaConElMensajeDelServicio()
        {
            (byte[] cer, _) = csd();
            (_, byte[] otraLlave) = csd();
            modTimbrarCfdi datos = venta();
            Exception error = Assert.ThrowsAny<Exception>(() => timbrado(cer, otraLlave).timbrar(datos));
            Assert.StartsWith("El sello del comprobante no es valido.", error.Message);
            Assert.Equal("", datos.documentoCfdi.Uuid);
        }

        [Fact]
        public void cancelarUnUuidDaElAcuse()
        {
            (byte[] cer, byte[] key) = csd();
            string uuid = Guid.NewGuid().ToString().ToUpperInvariant();
            XmlDocument acuse = new XmlDocument();
            acuse.LoadXml(timbrado(cer, key).cancelar(uuid, "02"));
            Assert.Equal("EKU9003173C9", acuse.DocumentElement.GetAttribute("RfcEmisor"));
            Assert.Equal(uuid, acuse.GetElementsByTagName("UUID", "http://cancelacfd.sat.gob.mx")[0].InnerText);
            Assert.Equal("201", acuse.GetElementsByTagName("EstatusUUID", "http://cancelacfd.sat.gob.mx")[0].InnerText);
        }

        [Fact]
        public void xmlCfdi40DeclaraElPrefijoDelComplementoSoloParaElSuyo()
        {
            clsTimbrado timbrador = timbrado(new byte[0], new byte[0]);
            Comprobante comprobante = new Comprobante { Folio = "1" };
            string pagos = timbrador.xmlCfdi40(comprobante, "Pagos");
            string cartaPorte = timbrador.xmlCfdi40(comprobante, "CartaPorte");
            string ninguno = timbrador.xmlCfdi40(comprobante, "");

            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?><cfdi:Comprobante", pagos);
            Assert.Contains("xmlns:pago20=\"http://www.sat.gob.mx/Pagos20\"", pagos);
            Assert.DoesNotContain("cartaporte20", pagos);
            Assert.Contains("xmlns:cartaporte20=\"http://www.sat.gob.mx/CartaPorte20\"", cartaPorte);
            Assert.DoesNotContain("pago20", cartaPorte);
            Assert.DoesNotContain("pago20", ninguno);
            Assert.DoesNotContain("cartaporte20", ninguno);
        }
    }
}
