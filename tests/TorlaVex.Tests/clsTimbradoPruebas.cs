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

        /// <summary>Empresa con una sucursal que guarda el certificado y la llave dados; regresa el timbrado de prueba.</summary>
        private static clsTimbrado timbrado(byte[] cer, byte[] key)
        {
            string cadena = baseTemporal.nueva();
            List<modConexiones> conexiones = new List<modConexiones> { new modConexiones { Usuario = clsHelpers.encriptarAES(cadena), IdEmpresa = "" } };
            modSesion sesion = new modSesion { IdSucursal = "000001" };
            new clsAD<efSucursales>(cadena, sesion).agregar(new efSucursales
            {
                Id = "000001", Rfc = "EKU9003173C9", RazonSocial = "TIENDA DE PRUEBA", RegimenFiscal = "601-General de Ley Personas Morales", CodigoPostal = "06000",
                ArchivoCer = Convert.ToBase64String(cer), ArchivoKey = Convert.ToBase64String(key), ContrasenaCertificado = clsHelpers.encriptarAES(contrasena)
            });
            return new clsTimbrado(conexiones, sesion);
        }

        private static efDesglose renglon(string descripcion, decimal cantidad, decimal precio)
        {
            decimal importe = cantidad * precio;
            return new efDesglose
            {
                ClaveProductosServicios = "50181900-Pan", CodigoBarras = "750100", Cantidad = cantidad, UnidadMedida = "H87-Pieza", Descripcion = descripcion,
                PrecioUnitario = precio, Importe = importe, ObjetoImpuesto = "02-Si objeto de impuesto", Iva = importe * 0.16m, ValorIva = 16, BaseIva = importe
            };
        }

        private static modTimbrarCfdi venta()
        {
            return new modTimbrarCfdi
            {
                documento = new efDocumento { Folio = "F-15", FechaDocumento = DateTime.Now.AddMinutes(-5), FormaPago = "01-Efectivo", CondicionPago = "30D", Importe = 300, CodigoMoneda = "MXN", Total = 348, CodigoPostal = "64000" },
                documentoCfdi = new efDocumentoCfdi
                {
                    NombreComplemento = "", TipoComprobante = "I", MetodoPago = "PUE-Pago en una sola exhibicion", Periodicidad = "", Rfc = "MOFY900516NL1", RazonSocial = "YADIRA MAGANA FLORES",
                    RegimenFiscal = "612-Personas Fisicas con Actividades Empresariales y Profesionales", UsoCfdi = "G03-Gastos en general", XmlComplemento = ""
                },
                desglose = new List<efDesglose> { renglon("Bolillo", 2, 100), renglon("Concha", 1, 100) }
            };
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
            Assert.Null(datos.documentoCfdi.Uuid);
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
