/*
 * Builds, seals, stamps and cancels Mexican CFDI 4.0 invoices through the SW stamping and
 * cancellation services. Construction decrypts the connection list, takes one connection from
 * clsHelpers.conexionAleatoria and, when it belongs to a company, swaps in that company's
 * decrypted database string. timbrar runs crearXmlParaTimbrar, which fills a Comprobante from the
 * document, its CFDI row and its line items, seals it in sellarXML with the branch certificate,
 * and then passes the XML to timbrarXml. cancelar reads the same branch certificate data and calls
 * the cancellation endpoint. Every branch lookup uses sesion.IdSucursal, and tTimbrado, fixed at
 * construction, chooses between test and production endpoints for both stamping and cancelling.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Xsl;
using System.Text;
using SW.Services.Authentication;
using SW.Services.Stamp;
using System.Threading;
using SW.Services.Cancelation;
using libOpravy;

namespace libTimbradoSelvenix
{
   /// <summary>
   /// Holds the connection data and session for one branch. The stamping mode in tTimbrado is set
   /// once in a constructor and read by both timbrarXml and cancelarXml.
   /// </summary>
   public class clsTimbrado
    {

        #region "DECLARACION VARIABLES"

        #region Objetos genericos usuario
        /// <summary>
        /// The connection returned by clsHelpers.conexionAleatoria from the decrypted list.
        /// asignarConexionDeEmpresa may replace its Usuario with a company's decrypted connection
        /// string, and its Admin value opens the company table.
        /// </summary>
        private readonly modConexiones conexionAleatoria;
        /// <summary>
        /// Decrypted copy of the list passed to the constructor. It is only used to pick
        /// conexionAleatoria.
        /// </summary>
        private readonly System.Collections.Generic.List<modConexiones> listaConexiones;
        /// <summary>
        /// The list exactly as received. The document and branch helpers (clsDocumentos,
        /// clsCuentasUsuarioEmpresas) are built from this encrypted form, not from listaConexiones.
        /// </summary>
        private readonly System.Collections.Generic.List<modConexiones> conexionesEncriptadas;
        private readonly modSesion sesion;
        #endregion

        /// <summary>
        /// "Prueba" selects the test host for stamping and cancelling; any other value selects the
        /// production host.
        /// </summary>
        private string tTimbrado;

        #endregion

        #region Constructores
        /// <summary>
        /// Two-argument form; it always sets test mode, so production stamping needs the
        /// three-argument constructor.
        /// </summary>
        public clsTimbrado(System.Collections.Generic.List<modConexiones> _listaConexiones, modSesion _sesion)
        {
            conexionesEncriptadas = _listaConexiones;
            listaConexiones = clsHelpers.desencriptarConexiones(_listaConexiones);
            // This must run before the next step, because asignarConexionDeEmpresa reads the
            // conexionAleatoria field, not only its argument, to decide whether a company lookup
            // is needed.
            conexionAleatoria = clsHelpers.conexionAleatoria(listaConexiones);
            //si es de una empresa se hara desde aqui porque en base principal ya se hace de aquellos
            conexionAleatoria = asignarConexionDeEmpresa(conexionAleatoria); 
            sesion = _sesion;
            tTimbrado = "Prueba";
        }
        /// <summary>
        /// Same setup as the other constructor, but the caller gives the mode. Only the exact
        /// string "Prueba" means test; anything else, including an empty string, goes to
        /// production.
        /// </summary>
        public clsTimbrado(System.Collections.Generic.List<modConexiones> _listaConexiones, modSesion _sesion, string tipoTimbrado)
        {
            conexionesEncriptadas = _listaConexiones;
            listaConexiones = clsHelpers.desencriptarConexiones(_listaConexiones);
            conexionAleatoria = clsHelpers.conexionAleatoria(listaConexiones);
            //si es de una empresa se hara desde aqui porque en base principal ya se hace de aquellos
            conexionAleatoria = asignarConexionDeEmpresa(conexionAleatoria); 
            sesion = _sesion;
            tTimbrado = tipoTimbrado;
        }
        #endregion

        #region "FUNCIONES/PROCEDIMIENTOS"

        /// <summary>
        /// Builds and seals the XML, then stamps it. A stamping error other than a previous-stamp
        /// reply is thrown from timbrarXml and passes through. On success datos.documentoCfdi.Uuid
        /// is set as a side effect, so callers that save documentoCfdi afterwards store the UUID
        /// with it.
        /// </summary>
        public string timbrar(modTimbrarCfdi datos)
        {
            string xmlParaTimbrar = crearXmlParaTimbrar(datos);
            string xmlTimbrado = timbrarXml(xmlParaTimbrar,datos);

            return xmlTimbrado;
        }

        /// <summary>
        /// Passes the UUID, reason code and optional substitute UUID straight to cancelarXml and
        /// returns the acknowledgement XML it produces.
        /// </summary>
        public string cancelar(string uuid, string motivoCancelacion, string uuidSustitucion = "")
        {           
            string xmlResultado = cancelarXml(uuid, motivoCancelacion,uuidSustitucion);
            return xmlResultado;

        }

        /// <summary>
        /// Serializes a CartaPorte with the serializer's default namespaces. A plain StringWriter
        /// reports UTF-16, so the XML declaration in the result names that encoding.
        /// </summary>
        public string xmlDeUnModelo(CartaPorte datos)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CartaPorte));

            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, datos);
            string xml = writer.ToString();
            return xml;
        }

        /// <summary>
        /// Serializes the comprobante with the cfdi, xs and xsi prefixes. Only "Pagos" or
        /// "CartaPorte" add a complement prefix; any other value, including "", adds none, which is
        /// how sellarXML serializes without one.
        /// </summary>
        public string xmlCfdi40(Comprobante datos, string Complemento)
        {
            var ns = new XmlSerializerNamespaces();
            ns.Add("cfdi", "http://www.sat.gob.mx/cfd/4");
            ns.Add("xs", "http://www.w3.org/2001/XMLSchema");
            ns.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");

            if (Complemento == "Pagos")
                ns.Add("pago20", "http://www.sat.gob.mx/Pagos20");

            if (Complemento == "CartaPorte")
                ns.Add("cartaporte20", "http://www.sat.gob.mx/CartaPorte20");

            XmlSerializer serializer = new XmlSerializer(typeof(Comprobante));

            string xmlResultado = "";

            // The writer is built with UTF-8, and XmlWriter takes the declared encoding of its
            // output from the TextWriter it wraps.
            using (StringWriterWithEncoding writer = new StringWriterWithEncoding(Encoding.UTF8))
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(writer))
                {
                    serializer.Serialize(xmlWriter, datos, ns);
                    xmlResultado = writer.ToString();
                }
            }

            return xmlResultado;
        }

        /// <summary>
        /// Same steps as xmlCfdi40 but for a standalone CartaPorte, declaring only the cartaporte20
        /// prefix.
        /// </summary>
        private static string xmlCartaPorte(CartaPorte datos)
        {
            var ns = new XmlSerializerNamespaces();
            ns.Add("cartaporte20", "http://www.sat.gob.mx/CartaPorte20");


            XmlSerializer serializer = new XmlSerializer(typeof(CartaPorte));

            string xmlResultado = "";

            using (StringWriterWithEncoding writer = new StringWriterWithEncoding(Encoding.UTF8))
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(writer))
                {
                    serializer.Serialize(xmlWriter, datos, ns);
                    xmlResultado = writer.ToString();
                }
            }

            return xmlResultado;
        }

        /// <summary>
        /// Stamps each "facturaventa" id in order: load the document, its CFDI row and its line
        /// items, stamp, then save the stamped XML. Each id is saved before the next one is
        /// stamped, so an exception on one id stops the loop with the earlier ids already saved.
        /// </summary>
        private void timbrarDocumentos(System.Collections.Generic.List<string> idsDocumentoFactura)
        {
            //FACTURACION
            clsDocumentos<efDocumento> oDocumentos = new clsDocumentos<efDocumento>(conexionesEncriptadas, sesion);
            string nombreTabla = "facturaventa";
            foreach (var id in idsDocumentoFactura)
            {
                modTimbrarCfdi datos = new modTimbrarCfdi();
                datos.documento.Id = id;
                datos.documento.NombreTabla = nombreTabla;
                // consultar returns the loaded record and replaces the object, so the Id and
                // NombreTabla set just above act only as the lookup key.
                datos.documento = oDocumentos.consultar(datos.documento);
                datos.documentoCfdi.Id = id;
                datos.documentoCfdi.NombreTabla = nombreTabla;
                datos.documentoCfdi = oDocumentos.consultar(datos.documentoCfdi);
                efDesglose unDesglose = new efDesglose();
                unDesglose.IdDocumento = id;
                unDesglose.NombreTabla = nombreTabla;
                datos.desglose = oDocumentos.consultarDesgloses(unDesglose);

                // timbrar fills documentoCfdi.Uuid as well as returning the XML, so the save below
                // stores both.
                string xmlTimbrado = timbrar(datos);
                datos.documentoCfdi.XmlCfdiTimbrado = xmlTimbrado;
                //guarda factura
                oDocumentos.guardarDocumentosCfdi(datos.documentoCfdi, false, false);

            }
        }

        /// <summary>
        /// This builds the complete CFDI 4.0 for one document. It sets the header attributes,
        /// optional global information, issuer, receiver, concepts, summarized taxes and
        /// complement, then seals it and returns the serialized XML. The per-line taxes are
        /// gathered into tablaTraslados and tablaRetenciones while the concepts are built, and the
        /// summary section reads them afterwards.
        /// </summary>
        private string crearXmlParaTimbrar(modTimbrarCfdi datos)
        {
            // The comprobante is filled section by section below; sellarXML needs every field set
            // before it computes the seal, so sealing stays last.
            Comprobante cfdi = new Comprobante();

            //SE CONSULTA EMISOR
            clsCuentasUsuarioEmpresas<efSucursales> oSucursal = new clsCuentasUsuarioEmpresas<efSucursales>(conexionesEncriptadas, sesion, false);
            // The issuing branch comes from the session. Its RFC, business name, tax regime,
            // postal code and encrypted certificate, key and password all come from this one
            // record.
            efSucursales sucursal = oSucursal.consultarSucursal(sesion.IdSucursal);

            // NombreComplemento ("Pagos", "CartaPorte" or something else) and tipoComprobante ("T"
            // or other) drive nearly every branch below.
            string NombreComplemento = datos.documentoCfdi.NombreComplemento;
            string tipoComprobante = datos.documentoCfdi.TipoComprobante;

            //crear data table de impuestos
            DataTable tablaTraslados = new DataTable();
            // One row per tax on each line item. Every column is a string, so decimals are stored
            // as text and parsed back in the summary. Procesado stays empty until the summary loop
            // marks a row "1" after adding it to a group.
            DataColumn columna = new DataColumn();
            columna.DataType = System.Type.GetType("System.String");
            columna.ColumnName = "CodigoSAT";
            tablaTraslados.Columns.Add(columna);
            columna = new DataColumn();
            columna.DataType = System.Type.GetType("System.String");
            columna.ColumnName = "Factor";
            tablaTraslados.Columns.Add(columna);
            columna = new DataColumn();
            columna.DataType = System.Type.GetType("System.String");
            columna.ColumnName = "Tasa";
            tablaTraslados.Columns.Add(columna);
            columna = new DataColumn();
            columna.DataType = System.Type.GetType("System.String");
            columna.ColumnName = "Base";
            tablaTraslados.Columns.Add(columna);
            columna = new DataColumn();
            columna.DataType = System.Type.GetType("System.String");
            columna.ColumnName = "Importe";
            tablaTraslados.Columns.Add(columna);
            columna = new DataColumn();
            columna.DataType = System.Type.GetType("System.String");
            columna.ColumnName = "Procesado";
            tablaTraslados.Columns.Add(columna);
            // Reused for every row added to either table.
            DataRow renglonImpuesto;


            //crear data table de impuestos retenidos
            DataTable tablaRetenciones = new DataTable();
            // Retention rows carry no Base or Tasa, because the summary retentions group only by
            // tax code and total the amounts.
            columna = new DataColumn();
            columna.DataType = System.Type.GetType("System.String");
            columna.ColumnName = "CodigoSAT";
            tablaRetenciones.Columns.Add(columna);
            columna = new DataColumn();
            columna.DataType = System.Type.GetType("System.String");
            columna.ColumnName = "Importe";
            tablaRetenciones.Columns.Add(columna);
            columna = new DataColumn();
            columna.DataType = System.Type.GetType("System.String");
            columna.ColumnName = "Procesado";
            tablaRetenciones.Columns.Add(columna);
            

            //SE CREAN LOS DATOS PARA GENERAR EL EMISOR DEPENDIENDO SI ES COMPLEMENTO PAGO O NO

            #region "ATRIBUTOS DE COMPROBANTE"


            string xsi = "";
            //// COMPROBANTE CFDI 4.0
            if (NombreComplemento == "Pagos")
                xsi = "http://www.sat.gob.mx/Pagos20 http://www.sat.gob.mx/sitio_internet/cfd/Pagos/Pagos20.xsd";

            if (NombreComplemento == "CartaPorte")
                xsi = "http://www.sat.gob.mx/CartaPorte20 http://www.sat.gob.mx/sitio_internet/cfd/CartaPorte/CartaPorte20.xsd";

            // The base CFDI 4.0 schema pair is always present, and the complement pair from xsi is
            // appended after it. With no complement xsi is empty and the value ends with the
            // separating space.
            cfdi.xsi = "http://www.sat.gob.mx/cfd/4 http://www.sat.gob.mx/sitio_internet/cfd/4/cfdv40.xsd " + xsi;

            // For payments the amounts and currency are overwritten on datos.documento itself, so
            // the caller's object leaves this method with zero totals and "XXX".
            if (NombreComplemento == "Pagos") {
                datos.documento.CodigoMoneda = "XXX";
                datos.documento.Total = 0;
                datos.documento.Importe = 0;
                datos.documento.SubTotal = 0;
            }

            cfdi.Folio = datos.documento.Folio;
            cfdi.Fecha = datos.documento.FechaDocumento.ToString("yyyy-MM-ddTHH:mm:ss");
            //SE QUITA FORMA DE PAGO AL TIPO DE COMPROBANTEE N O PAGO GENERAL
            if (NombreComplemento != "Pagos" && tipoComprobante != "T") cfdi.FormaPago = datos.documento.FormaPago.Split('-')[0];

            //SE QUITA CONDICIONES DE PAGO YA QUE NO SE USA
            if (NombreComplemento != "Pagos") cfdi.CondicionesDePago = datos.documento.CondicionPago;

            // SubTotal rounding: payments in "XXX" and CartaPorte type "T" round to whole units
            // with "0", all others to two decimals. For example, 1234.567 gives 1235 with "0" and
            // 1234.57 with "0.00". Since payments were just set to "XXX" with a zero Importe, they
            // always take the first branch and get 0.
            if (NombreComplemento == "Pagos" && datos.documento.CodigoMoneda == "XXX")
                cfdi.SubTotal = Decimal.Parse(datos.documento.Importe.ToString("0"));
            //IMPORTE DEBER IR SIN CENTAVOS YA QUE TOTAL SE PONDRA A 0
            else if (NombreComplemento == "CartaPorte" && tipoComprobante == "T")
                cfdi.SubTotal = Decimal.Parse(datos.documento.Importe.ToString("0"));
            else
                cfdi.SubTotal = Decimal.Parse(datos.documento.Importe.ToString("0.00"));

            //SE QUITA DESCUENTO AL TIPO DE COMPROBANTEE N O PAGO GENERAL

            if (NombreComplemento != "Pagos") cfdi.Descuento = Decimal.Parse(datos.documento.Descuento.ToString("0.00"));
            // The currency is always written, including "XXX" for payments.
            cfdi.Moneda = datos.documento.CodigoMoneda;
            //TANTO EN COMPLEMNET OPAGPO COMO EN CARTAPORTE TIPO TRASLADO NO VA EL TIPO DE CAMBIO
            if (NombreComplemento != "Pagos"){
                // CartaPorte type "T" leaves TipoCambio unset, as do payments, which skip this
                // block entirely.
                if (NombreComplemento == "CartaPorte" && tipoComprobante == "T") { } 
                else
                {
                    // MXN always gets 1. Other currencies are rounded to four decimals, so
                    // 17.12345 becomes 17.1235.
                    if (datos.documento.CodigoMoneda == "MXN") cfdi.TipoCambio = 1;
                    else cfdi.TipoCambio = decimal.Parse(datos.documento.TipoCambio.ToString("0.0000"));
                }
            }
            
            // Total uses the same rounding rule as SubTotal, except that CartaPorte "T" keeps two
            // decimals here.
            if (NombreComplemento == "Pagos" && datos.documento.CodigoMoneda == "XXX")
                cfdi.Total = decimal.Parse(datos.documento.Total.ToString("0"));
            else
                cfdi.Total = decimal.Parse(datos.documento.Total.ToString("0.00"));
            cfdi.TipoDeComprobante = tipoComprobante;

            //SE QUITA METODO DE PAGO AL TIPO DE COMPROBANTEE N O PAGO GENERAL
            if (NombreComplemento != "Pagos" && tipoComprobante != "T") cfdi.MetodoPago = datos.documentoCfdi.MetodoPago.Split('-')[0];
            // The place of issue is the branch's postal code, never the document's.
            cfdi.LugarExpedicion = sucursal.CodigoPostal;

            #endregion

            #region "INFORMACION GLOBAL"

            // Global information is only emitted when Periodicidad is not empty. Catalog values
            // are stored as "code-description", and Split('-')[0] keeps the code, so a stored
            // "04-..." becomes "04"; a value with no dash is used whole.
            if (datos.documentoCfdi.Periodicidad != "") {
                ComprobanteInformacionGlobal informacionGlobal = new ComprobanteInformacionGlobal();
                informacionGlobal.Periodicidad = datos.documentoCfdi.Periodicidad.Split('-')[0];
                informacionGlobal.Meses = datos.documentoCfdi.Meses.Split('-')[0];
                informacionGlobal.Año = datos.documentoCfdi.Año;
                cfdi.InformacionGlobal = informacionGlobal;
            }

            #endregion


            #region "EMISOR"

            ComprobanteEmisor oEmisor = new ComprobanteEmisor();
            oEmisor.Rfc = sucursal.Rfc;
            oEmisor.Nombre = sucursal.RazonSocial;
            // The issuer regime uses the same "code-description" convention, and only the part
            // before the first dash is sent.
            string[] items = sucursal.RegimenFiscal.Split('-');
            oEmisor.RegimenFiscal = items[0].ToString();
            cfdi.Emisor = oEmisor;

            #endregion

            #region "RECEPTOR"

            ComprobanteReceptor receptor = new ComprobanteReceptor();
            receptor.Rfc = datos.documentoCfdi.Rfc;
            receptor.Nombre = datos.documentoCfdi.RazonSocial;
            // For the two generic RFCs the receiver's fiscal domicile is the branch postal code;
            // every other RFC uses the document's postal code. The comparison uppercases the RFC
            // first, so lowercase input matches.
            if (datos.documentoCfdi.Rfc.ToUpper() == "XEXX010101000" || datos.documentoCfdi.Rfc.ToUpper() == "XAXX010101000")
                receptor.DomicilioFiscalReceptor = sucursal.CodigoPostal;
            else
                receptor.DomicilioFiscalReceptor = datos.documento.CodigoPostal;
            // Only the foreign generic RFC gets ResidenciaFiscal. Enum.Parse needs
            // datos.documento.Pais to match a c_Pais member name exactly and throws
            // ArgumentException otherwise.
            if (datos.documentoCfdi.Rfc.ToUpper() == "XEXX010101000")
                receptor.ResidenciaFiscal = (c_Pais)Enum.Parse(typeof(c_Pais), datos.documento.Pais);
            // Regime and CFDI use are sent as codes only, cut at the first dash like the other
            // catalog fields.
            receptor.RegimenFiscalReceptor = datos.documentoCfdi.RegimenFiscal.Split('-')[0]; //clave del sat
            receptor.UsoCFDI = datos.documentoCfdi.UsoCfdi.Split('-')[0];
            cfdi.Receptor = receptor;

            #endregion

            #region "CONCEPTOS"

            //Para probar concepto de pagos
            if (NombreComplemento == "Pagos") {
                
                // A payment document gets exactly one fixed concept with zero value and amount and
                // no tax node. The actual payment data travels in the Pagos complement added
                // further down.
                System.Collections.Generic.List<ComprobanteConcepto> conceptos = new System.Collections.Generic.List<ComprobanteConcepto>();
                ComprobanteConcepto concepto = new ComprobanteConcepto();
                concepto.ClaveProdServ = "84111506";
                concepto.Cantidad = 1;
                concepto.ClaveUnidad = "ACT";
                concepto.Descripcion = "Pago";
                concepto.ValorUnitario = 0;
                concepto.Importe = 0;
                concepto.ObjetoImp = "01";//UN CONCEPTO DE PAGOS NO TIENE IMPUESTOS
                conceptos.Add(concepto);
                cfdi.Conceptos = conceptos.ToArray();
                    
            }
            //Para todo menos pagos
            else {
                // Every other document gets one concept per desglose line, in the order the lines
                // were loaded.
                System.Collections.Generic.List<ComprobanteConcepto> conceptos = new System.Collections.Generic.List<ComprobanteConcepto>();
                foreach (efDesglose d in datos.desglose)
                {
                    ComprobanteConcepto concepto = new ComprobanteConcepto();

                    // The tax node is created up front and later set to null when the line
                    // produced neither transfers nor retentions.
                    concepto.Impuestos = new ComprobanteConceptoImpuestos();

                    concepto.ClaveProdServ = d.ClaveProductosServicios.Split("-")[0];
                    if (NombreComplemento != "Pagos" && d.CodigoBarras != "") concepto.NoIdentificacion = d.CodigoBarras;
                    concepto.Cantidad = d.Cantidad;
                    // The unit is stored as "key-name". The key always goes to ClaveUnidad, and
                    // the name is only set when a dash is present, so a stored "XYZ-Name" gives
                    // ClaveUnidad "XYZ" and Unidad "Name".
                    string[] unidad = d.UnidadMedida.Split("-");
                    concepto.ClaveUnidad = unidad[0];
                    if (NombreComplemento != "Pagos")
                    {
                        if (unidad.Length > 1) concepto.Unidad = unidad[1];
                    }
                    concepto.Descripcion = d.Descripcion;

                    
                    if (NombreComplemento != "Pagos")
                    {
                        // The unit value is rounded to four decimals and the line amount to two,
                        // the same precisions used for the totals.
                        concepto.ValorUnitario = Decimal.Parse(d.PrecioUnitario.ToString("0.0000"));
                        concepto.Importe = Decimal.Parse(d.Importe.ToString("0.00"));
                    }
                    else
                    {
                        concepto.ValorUnitario = Decimal.Parse(d.PrecioUnitario.ToString("0"));
                        concepto.Importe = Decimal.Parse(d.Importe.ToString("0"));
                    }
                    if (NombreComplemento != "Pagos") concepto.Descuento = Decimal.Parse(d.Descuento.ToString("0.00"));


                    // ObjetoImp is copied from the line as a code, independent of whether any tax
                    // nodes follow.
                    concepto.ObjetoImp = d.ObjetoImpuesto.Split("-")[0];

                    //SI ES CARTPORTE TIPO TRASLADO / NO SE MANDA NINGUN IMPUESTO. AL VALIDAR YA TIENE QUE BAJAR FACTURAS EN CEROOOOO
                    if (tipoComprobante != "T") {

                        var taxes = new System.Collections.Generic.List<ComprobanteConceptoImpuestosTraslado>();
                        var Iva = new ComprobanteConceptoImpuestosTraslado();
                        var Ieps = new ComprobanteConceptoImpuestosTraslado();
                        bool agregar = false;
                        // IEPS is only added when its amount is positive; a zero IEPS produces
                        // neither a node nor a table row.
                        if (d.Ieps > 0)
                        {
                            string tipoFactor = "";
                            // The factor is "Cuota" when the rate value equals the tax amount,
                            // otherwise "Tasa". With ValorIeps 8 and Ieps 8 this gives Cuota and
                            // TasaOCuota 8.000000; with ValorIeps 8 and Ieps 16 it gives Tasa and
                            // 0.080000.
                            if (d.ValorIeps == d.Ieps && d.Ieps > 0) tipoFactor = "Cuota";
                            else tipoFactor = "Tasa";

                            Ieps.Base = Decimal.Parse(d.BaseIeps.ToString("0.00"));
                            Ieps.Impuesto = "003";
                            Ieps.TasaOCuota = TasaOCuota(d.ValorIeps, tipoFactor);
                            Ieps.TipoFactor = tipoFactor;
                            Ieps.Importe = Decimal.Parse(d.Ieps.ToString("0.00"));

                            //SE AGREAN LOS CONCEPTOS EN IMPUESTOS, NO DESGLOSADOS
                            renglonImpuesto = tablaTraslados.NewRow();
                            // The mirror row copies the node's values. Tasa is stored as the
                            // six-decimal string from TasaOCuota, for example "0.080000", and the
                            // summary groups on that exact text.
                            renglonImpuesto["Factor"] = tipoFactor;
                            renglonImpuesto["CodigoSAT"] = "003";
                            renglonImpuesto["Tasa"] = TasaOCuota(d.ValorIeps, tipoFactor);
                            renglonImpuesto["Base"] = Decimal.Parse(d.BaseIeps.ToString("0.00"));
                            renglonImpuesto["Importe"] = Decimal.Parse(d.Ieps.ToString("0.00"));
                            tablaTraslados.Rows.Add(renglonImpuesto);
                            agregar = true;
                            taxes.Add(Ieps);


                        }
                        // IVA is added when its amount is positive, or as a zero-rate line when
                        // both the amount and the rate are zero. A line with a non-zero rate but a
                        // zero amount gets no IVA node and no row.
                        if ((d.Iva == 0 && d.ValorIva == 0) || d.Iva > 0) //IVA
                        {
                            Iva.TasaOCuota = TasaOCuota(d.ValorIva, "Tasa");
                            Iva.Impuesto = "002";
                            Iva.Base = Decimal.Parse(d.BaseIva.ToString("0.00"));
                            Iva.TipoFactor = "Tasa";
                            Iva.Importe = Decimal.Parse(d.Iva.ToString("0.00"));

                            //SE AGREAN LOS CONCEPTOS EN IMPUESTOS, NO DESGLOSADOS
                            renglonImpuesto = tablaTraslados.NewRow();
                            renglonImpuesto["Factor"] = "Tasa";
                            renglonImpuesto["CodigoSAT"] = "002";
                            renglonImpuesto["Tasa"] = TasaOCuota(d.ValorIva, "Tasa");
                            renglonImpuesto["Base"] = Decimal.Parse(d.BaseIva.ToString("0.00"));
                            // Unlike the other rows, the IVA amount goes into the table unrounded.
                            // The summary sums these raw values and rounds only each group total
                            // and the grand total.
                            renglonImpuesto["Importe"] = (d.Iva).ToString();
                            tablaTraslados.Rows.Add(renglonImpuesto);
                            agregar = true;
                            taxes.Add(Iva);
                        }
                        // Traslados is only set when IEPS or IVA was added, so an empty array is
                        // never serialized.
                        if (agregar) concepto.Impuestos.Traslados = taxes.ToArray();

                        var retentions = new System.Collections.Generic.List<ComprobanteConceptoImpuestosRetencion>();
                        ComprobanteConceptoImpuestosRetencion Isr = new ComprobanteConceptoImpuestosRetencion();
                        ComprobanteConceptoImpuestosRetencion IepsRetencion = new ComprobanteConceptoImpuestosRetencion();
                        ComprobanteConceptoImpuestosRetencion IvaRetencion = new ComprobanteConceptoImpuestosRetencion();

                        bool agregar1 = false;

                        if (d.IepsRetenido > 0)
                        {
                            string tipoFactor = "";
                            // Retained IEPS uses the same Cuota/Tasa rule as transferred IEPS, but
                            // without the positive check in the comparison, because the enclosing
                            // if already requires IepsRetenido > 0.
                            if (d.ValorIepsRetenido == d.IepsRetenido) tipoFactor = "Cuota";
                            else tipoFactor = "Tasa";
                            // Every retention uses the line's Importe as its base, not BaseIeps or
                            // BaseIva.
                            IepsRetencion.Base = Decimal.Parse(d.Importe.ToString("0.00"));
                            IepsRetencion.Impuesto = "003";
                            IepsRetencion.TipoFactor = tipoFactor;
                            IepsRetencion.TasaOCuota = TasaOCuota(d.ValorIepsRetenido, tipoFactor);
                            IepsRetencion.Importe = Decimal.Parse(d.IepsRetenido.ToString("0.00"));

                            //SE AGREAN LOS CONCEPTOS EN IMPUESTOS, NO DESGLOSADOS
                            renglonImpuesto = tablaRetenciones.NewRow();
                            renglonImpuesto["CodigoSAT"] = "003";
                            renglonImpuesto["Importe"] = Decimal.Parse(d.IepsRetenido.ToString("0.00"));
                            tablaRetenciones.Rows.Add(renglonImpuesto);

                            agregar1 = true;
                            retentions.Add(IepsRetencion);
                        }
                        // IVA retention is always a rate; a stored ValorIvaRetenido of 10.6667
                        // becomes 0.106667.
                        if (d.IvaRetenido > 0)
                        {
                            IvaRetencion.Impuesto = "002";
                            IvaRetencion.Base = Decimal.Parse(d.Importe.ToString("0.00"));
                            IvaRetencion.TipoFactor = "Tasa";
                            IvaRetencion.TasaOCuota = TasaOCuota(d.ValorIvaRetenido, "Tasa");
                            IvaRetencion.Importe = Decimal.Parse(d.IvaRetenido.ToString("0.00"));

                            //SE AGREAN LOS CONCEPTOS EN IMPUESTOS, NO DESGLOSADOS
                            renglonImpuesto = tablaRetenciones.NewRow();
                            renglonImpuesto["CodigoSAT"] = "002";
                            renglonImpuesto["Importe"] = Decimal.Parse(d.IvaRetenido.ToString("0.00"));
                            tablaRetenciones.Rows.Add(renglonImpuesto);

                            agregar1 = true;
                            retentions.Add(IvaRetencion);
                        }
                        // ISR retention follows the same pattern with tax code "001"; like the
                        // others, it is only added when its amount is positive.
                        if (d.Isr > 0)
                        {
                            Isr.Impuesto = "001";
                            Isr.Base = Decimal.Parse(d.Importe.ToString("0.00"));
                            Isr.TipoFactor = "Tasa";
                            Isr.TasaOCuota = TasaOCuota(d.ValorIsr, "Tasa");
                            Isr.Importe = Decimal.Parse(d.Isr.ToString("0.00"));

                            //SE AGREAN LOS CONCEPTOS EN IMPUESTOS, NO DESGLOSADOS
                            renglonImpuesto = tablaRetenciones.NewRow();
                            renglonImpuesto["CodigoSAT"] = "001";
                            renglonImpuesto["Importe"] = Decimal.Parse(d.Isr.ToString("0.00"));
                            tablaRetenciones.Rows.Add(renglonImpuesto);

                            agregar1 = true;
                            retentions.Add(Isr);
                        }
                        // Retenciones is only set when at least one retention was added, mirroring
                        // the transfer flag above.
                        if (agregar1) concepto.Impuestos.Retenciones = retentions.ToArray();
                        //QUITAR IMPUESTOS DEL CONCEPTO SI NO HAY NADA
                        if (!agregar && !agregar1) concepto.Impuestos = null;


                    }
                    conceptos.Add(concepto);
                }

                // For documents with no desglose lines this is an empty array.
                cfdi.Conceptos = conceptos.ToArray();
                }
            #endregion

            #region "IMPUESTOS GENERALES"

            //si no es pago ni traslado
            if (NombreComplemento != "Pagos" && tipoComprobante != "T")
            {
                //GENERAL
                string impuestoSAT = "";
                string tasaSAT = "";
                string factorSAT = "";
                Decimal BaseSAT = 0;
                Decimal TotalSAT = 0;
                Decimal TotalGeneralTraslado = 0;
                Decimal TotalGeneralRetencion = 0;

                // The summary node is created eagerly and set back to null at the end if neither
                // transfers nor retentions were added.
                cfdi.Impuestos = new ComprobanteImpuestos();

                System.Collections.Generic.List<ComprobanteImpuestosTraslado> Traslados = new System.Collections.Generic.List<ComprobanteImpuestosTraslado>();
                ComprobanteImpuestosTraslado Traslado = new ComprobanteImpuestosTraslado();
                bool agregar = false;
                int entrar = 0;

                // Groups transfer rows by tax code and rate text in repeated passes. The first
                // unprocessed row sets the key; matching rows add their Base and Importe and are
                // marked "1". On reaching the last row the group is emitted, the key is reset, and
                // i becomes -1 so the next pass starts at row 0. For rows IVA 0.160000 (100/16),
                // IEPS 0.080000 (100/8) and IVA 0.160000 (50/8), pass one emits IVA base 150
                // amount 24, and pass two emits IEPS base 100 amount 8.
                for (int i = 0; i < tablaTraslados.Rows.Count; i++)
                {
                    // Rows with Factor "Exento" never enter a group, and the end-of-pass handling
                    // below is also inside this check.
                    if (tablaTraslados.Rows[i]["Factor"].ToString() != "Exento")
                    {
                        if (tablaTraslados.Rows[i]["Procesado"].ToString() == "")
                        {
                            entrar++;
                            if (impuestoSAT == "")
                            {
                                impuestoSAT = tablaTraslados.Rows[i]["CodigoSAT"].ToString();
                                tasaSAT = tablaTraslados.Rows[i]["Tasa"].ToString();
                                factorSAT = tablaTraslados.Rows[i]["Factor"].ToString();
                            }
                            if (impuestoSAT == tablaTraslados.Rows[i]["CodigoSAT"].ToString())
                            {
                                if (tasaSAT == tablaTraslados.Rows[i]["Tasa"].ToString())
                                {
                                    BaseSAT += Decimal.Parse(tablaTraslados.Rows[i]["Base"].ToString());
                                    TotalSAT += Decimal.Parse(tablaTraslados.Rows[i]["Importe"].ToString());
                                    tablaTraslados.Rows[i]["Procesado"] = "1";
                                }
                            }
                            // Reached when the last row was unprocessed at the start of this
                            // iteration: the group it joined or started is emitted here. The tasa
                            // is reformatted to six decimals for TasaOCuota.
                            if (i == tablaTraslados.Rows.Count - 1)
                            {
                                Decimal tasa = Decimal.Parse(tasaSAT);
                                //ESTE AGREAGA LA ULTIMA LINEA
                                Traslado = new ComprobanteImpuestosTraslado();

                                Traslado.Base = Decimal.Parse(BaseSAT.ToString("0.00"));
                                Traslado.Importe = Decimal.Parse(TotalSAT.ToString("0.00"));
                                Traslado.Impuesto = impuestoSAT;
                                Traslado.TipoFactor = factorSAT;

                                Traslado.TasaOCuota = decimal.Parse(tasa.ToString("0.000000"));

                                Traslados.Add(Traslado);
                                TotalGeneralTraslado += TotalSAT;
                                i = -1;
                                tasaSAT = "";
                                impuestoSAT = "";
                                factorSAT = "";
                                BaseSAT = 0;
                                TotalSAT = 0;
                                agregar = true;
                            }
                        }
                        // Reached when the last row was already processed, as in the second pass
                        // of the example. A pending group is emitted the same way. Once every row
                        // is processed, tasaSAT is empty, Decimal.Parse throws FormatException,
                        // and the catch ends the loop by moving i past the last row.
                        if (i == tablaTraslados.Rows.Count - 1)
                        {
                            try
                            {
                                Decimal tasa = Decimal.Parse(tasaSAT);
                                //ESTE AGREAGA LA ULTIMA LINEA
                                Traslado = new ComprobanteImpuestosTraslado();
                                Traslado.Base = Decimal.Parse(BaseSAT.ToString("0.00"));
                                Traslado.Importe = Decimal.Parse(TotalSAT.ToString("0.00"));
                                Traslado.Impuesto = impuestoSAT;
                                Traslado.TipoFactor = factorSAT;

                                Traslado.TasaOCuota = Decimal.Parse(tasa.ToString("0.000000"));

                                Traslados.Add(Traslado);
                                TotalGeneralTraslado += TotalSAT;
                                i = -1;
                                tasaSAT = "";
                                impuestoSAT = "";
                                factorSAT = "";
                                BaseSAT = 0;
                                TotalSAT = 0;
                                agregar = true;
                            }
                            catch
                            {
                                i = tablaTraslados.Rows.Count;
                            }
                        }
                    }
                }
                // Emits any group still holding a base when the loop ends. Each emission inside
                // the loop resets BaseSAT to 0, so this only acts on values left accumulated.
                if (BaseSAT > 0)
                {
                    Decimal tasa = Decimal.Parse(tasaSAT);
                    //ESTE AGREAGA LA ULTIMA LINEA
                    Traslado = new ComprobanteImpuestosTraslado();

                    Traslado.Base = Decimal.Parse(BaseSAT.ToString("0.00"));
                    Traslado.Importe = Decimal.Parse(TotalSAT.ToString("0.00"));
                    Traslado.Impuesto = impuestoSAT;
                    Traslado.TipoFactor = factorSAT;

                    Traslado.TasaOCuota = Decimal.Parse(tasa.ToString("0.000000"));

                    Traslados.Add(Traslado);
                    TotalGeneralTraslado += TotalSAT;
                    tasaSAT = "";
                    impuestoSAT = "";
                    BaseSAT = 0;
                    TotalSAT = 0;
                    agregar = true;
                }
                // The document total is the sum of the unrounded group totals, rounded once to two
                // decimals, so it can differ by a cent from adding the rounded group amounts.
                if (agregar)
                {
                    cfdi.Impuestos.TotalImpuestosTrasladados = Decimal.Parse(TotalGeneralTraslado.ToString("0.00"));
                    cfdi.Impuestos.Traslados = Traslados.ToArray();
                }

                
                // impuestoSAT and TotalSAT are shared with the transfer grouping and are empty and
                // zero here, because every emission above resets them.
                System.Collections.Generic.List<ComprobanteImpuestosRetencion> Retenciones = new System.Collections.Generic.List<ComprobanteImpuestosRetencion>();
                ComprobanteImpuestosRetencion taxRetention = new ComprobanteImpuestosRetencion();
                bool agregar1 = false;

                // Groups retentions by tax code alone, restarting at row 0 after each emission
                // like the transfer loop. A group is only emitted in the loop when the last row is
                // unprocessed as the pass reaches it. Once every row is marked, a pass skips all
                // rows and the loop ends normally, without the exception path used for transfers.
                for (int i = 0; i < tablaRetenciones.Rows.Count; i++)
                {
                    if (tablaRetenciones.Rows[i]["Procesado"].ToString() == "")
                    {
                        if (impuestoSAT == "") 
                        { impuestoSAT = tablaRetenciones.Rows[i]["CodigoSAT"].ToString(); }
                        
                        if (impuestoSAT == tablaRetenciones.Rows[i]["CodigoSAT"].ToString()) 
                        { 
                            TotalSAT += Decimal.Parse(tablaRetenciones.Rows[i]["Importe"].ToString());
                            tablaRetenciones.Rows[i]["Procesado"] = "1";
                        }
                        if (i == tablaRetenciones.Rows.Count - 1)
                        {
                            taxRetention = new ComprobanteImpuestosRetencion();
                            //NO TIENE BASE LAS RETENCIONES
                            taxRetention.Importe = Decimal.Parse(TotalSAT.ToString("0.00"));
                            taxRetention.Impuesto = impuestoSAT;
                            Retenciones.Add(taxRetention);
                            TotalGeneralRetencion += TotalSAT;
                            i = -1;
                            impuestoSAT = "";
                            TotalSAT = 0;
                            agregar1 = true;
                        }
                    }
                }
                // Emits the group left open when the last row already belonged to an earlier
                // group. For rows ISR 10, IVA 5, ISR 3, pass one emits ISR 13, pass two collects
                // IVA 5 but finds the last row processed, and this block emits IVA 5.
                if (TotalSAT > 0)
                {
                    taxRetention = new ComprobanteImpuestosRetencion();
                    taxRetention.Importe = Decimal.Parse(TotalSAT.ToString("0.00"));
                    taxRetention.Impuesto = impuestoSAT;
                    Retenciones.Add(taxRetention);
                    TotalGeneralRetencion += TotalSAT;
                    impuestoSAT = "";
                    TotalSAT = 0;
                    agregar1 = true;
                }
                // Retention totals are summed and rounded the same way as the transfer totals.
                if (agregar1)
                {
                    cfdi.Impuestos.TotalImpuestosRetenidos = Decimal.Parse(TotalGeneralRetencion.ToString("0.00"));
                    cfdi.Impuestos.Retenciones = Retenciones.ToArray();
                }
                

                //QUITAR IMPUESTOS DEL COMPROBANTE SI NO HAY NADA
                if (!agregar && !agregar1) cfdi.Impuestos = null;
            }
            #endregion

            #region "COMPLEMENTOS"
            // The complement is only attached when the CFDI row names a complement and also
            // carries its XML.
            string complemento1="";
            if (datos.documentoCfdi.NombreComplemento != "")
            {
                if (datos.documentoCfdi.XmlComplemento != "")
                {
                    ComprobanteComplemento oComprobanteComplemento = new ComprobanteComplemento();
                    // The stored complement text is parsed on its own and attached as an element,
                    // not serialized from a model.
                    complemento1 = datos.documentoCfdi.XmlComplemento.ToString();

                    #region "OBTENER XML "

                    XmlDocument documentoComplemento = new XmlDocument();

                    XmlReaderSettings oXmlReaderSettings = new XmlReaderSettings();
                    oXmlReaderSettings.NameTable = new NameTable();
                    XmlNamespaceManager oXmlNamespaceManager = new XmlNamespaceManager(oXmlReaderSettings.NameTable);

                    // The parser context pre-declares the complement prefix, so stored XML that
                    // uses pago20: or cartaporte20: without declaring it can still be loaded.
                    if (NombreComplemento == "Pagos")
                        oXmlNamespaceManager.AddNamespace("pago20", "http://www.sat.gob.mx/Pagos20");

                    if (NombreComplemento == "CartaPorte")
                        oXmlNamespaceManager.AddNamespace("cartaporte20", "http://www.sat.gob.mx/CartaPorte20");


                    XmlParserContext oXmlParserContext =
     new XmlParserContext(null, oXmlNamespaceManager, "", XmlSpace.Default);

                    XmlReader oXmlReader = XmlReader.Create
                       (new StringReader(complemento1), oXmlReaderSettings, oXmlParserContext);

                    documentoComplemento.Load(oXmlReader);

                    // Only the root element of the parsed complement goes into Complemento.Any.
                    oComprobanteComplemento.Any = documentoComplemento.DocumentElement;

                    #endregion

                    cfdi.Complemento = oComprobanteComplemento;
                }
            }

            #endregion

            #region "SELLAR"

            //SE SELLA EL XML
            cfdi = sellarXML(sucursal.ArchivoCer, sucursal.ArchivoKey, sucursal.ContrasenaCertificado, cfdi);

            #endregion

            //SE CONVIERTE EN STRING EL XML
            string sCFDI = xmlCfdi40(cfdi, NombreComplemento);

            // The sealed comprobante was just serialized with NombreComplemento, so its root
            // declares the complement prefix. sellarXML computed the seal from a serialization
            // without that prefix; the XSLT output works on element content.
            return sCFDI;

        }

        /// <summary>
        /// Computes the seal. It reads the certificate number, writes it into NoCertificado, and
        /// only then serializes, because the original chain produced by the embedded XSLT is built
        /// from that serialized XML. Certificado and Sello are set afterwards and are not part of
        /// the chain. Changing any field after this call would leave the seal out of date.
        /// </summary>
        private Comprobante sellarXML(string B64ArchivoCer, string B64ArchivoKey, string ContrasenaCertificado, Comprobante cfdi) {
            // The password, certificate and key are stored encrypted on the branch and are
            // decrypted here for the signing.
            string contrasenaCertificado = clsHelpers.desEncriptarAES(ContrasenaCertificado);

            // Certificate and key are Base64 text in the branch record and come back as raw bytes
            // for SelloDigital.
            byte[] xArchivoCer = clsHelpers.desEncriptarB64(B64ArchivoCer, true);
            byte[] xArchivoKey = clsHelpers.desEncriptarB64(B64ArchivoKey, true);

            string numeroCertificado, Serie, Fvigencia, FVigor;
            // Of the certificate values read, only numeroCertificado is written into the
            // comprobante.
            SelloDigital.leerCER(xArchivoCer, out Serie, out Fvigencia, out FVigor, out numeroCertificado);
            string cadenaOriginal = "";

            // The XSLT that produces the original chain is an embedded resource, loaded and
            // compiled on every seal.
            string textoXslt = clsHelpers.cargarHtmEmbebido("htmcadenaoriginal_4_0.xslt", false);
            XmlReader xslReader = clsHelpers.convertirStringXmlReader(textoXslt);
            XslCompiledTransform xslt = new XslCompiledTransform();
            xslt.Load(xslReader);

            //SE AGREGA EL NUMERO DE CERTIFICADO
            cfdi.NoCertificado = numeroCertificado;

            //SE CONVIERTE EN STRING EL XML
            string sCFDI = xmlCfdi40(cfdi, "");

            //SE CONVIERTE EL STRING XML EN XML READER
            XmlReader xmlReader = ToXmlReader(sCFDI);


            // The transform writes with the stylesheet's own output settings, so the chain text
            // keeps the format the stylesheet declares.
            using (StringWriter sw = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(sw, xslt.OutputSettings))
                {
                    //Transform the file.
                    xslt.Transform(xmlReader, writer);

                    cadenaOriginal = sw.ToString();
                }
            }
            //FIRMANDO ESL XML
            SelloDigital oClsSelloDigital = new SelloDigital();
            // Certificado takes the certificate bytes and Sello signs the original chain with the
            // decrypted key and password.
            cfdi.Certificado = oClsSelloDigital.Certificado(xArchivoCer);
            cfdi.Sello = oClsSelloDigital.Sellar(cadenaOriginal, xArchivoKey, contrasenaCertificado);
            return cfdi;
        }

        /// <summary>
        /// Wraps an XML string in a reader with an empty parser context. Read() is called once
        /// before returning, so the reader is already on the first node.
        /// </summary>
        private XmlReader ToXmlReader(string value)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.NameTable = new NameTable();

            XmlNamespaceManager ns = new XmlNamespaceManager(settings.NameTable);
         
            XmlParserContext context =
                new XmlParserContext(null, ns, "", XmlSpace.Default);
       
            XmlReader reader = XmlReader.Create(new StringReader(value), settings, context);
            reader.Read();

            return reader;
        }

        /// <summary>
        /// Sends the sealed XML to TimbrarV4 on the host chosen by tTimbrado. Success returns the
        /// stamped CFDI and stores its UUID. An error whose message contains the previous-stamp
        /// text returns messageDetail instead of throwing. Any other error throws with message and
        /// detail joined by " - ". A status that is neither "success" nor "error" returns an empty
        /// string.
        /// </summary>
        private string timbrarXml(string xmlParaTimbrar, modTimbrarCfdi datos)
        {
            string respuesta = "";

            if (tTimbrado == "Prueba")
            {
                //Generación del token.
                var authentication = new Authentication("http://services.test.sw.com.mx", "usuario@timbrado.example", "<SW_TEST_PASSWORD>");
                authentication.GetToken();

                //Generamos una instancia del Servicio Web para el Timbrado
                var serviceStamp = new SW.Services.Stamp.Stamp("http://services.test.sw.com.mx", "usuario@timbrado.example", "<SW_TEST_PASSWORD>");
                var response = serviceStamp.TimbrarV4(xmlParaTimbrar,false);
                if (response.status == "success") {
                    //Obtenemos los datos del Timbre
                    respuesta = response.data.cfdi;
                    datos.documentoCfdi.Uuid = response.data.uuid;
                }
                else if (response.status == "error") {
                    // In test mode the previous-stamp reply returns messageDetail without changing
                    // documentoCfdi.Uuid.
                    if (response.message.Contains("307. El comprobante contiene un timbre previo."))
                    {
                        respuesta = response.messageDetail;
                    }
                    else {
                        //Lanzamos una excepción
                        throw new Exception(response.message + " - " + response.messageDetail);
                    }
                };
            }
            else
            {
                //Generación del token.
                var authentication = new Authentication("https://services.sw.com.mx", "usuario@timbrado.example", "<SW_PASSWORD>");
                authentication.GetToken();

                //Generamos una instancia del Servicio Web para el Timbrado
                var serviceStamp = new SW.Services.Stamp.Stamp("https://services.sw.com.mx", "usuario@timbrado.example", "<SW_PASSWORD>");
                var response = serviceStamp.TimbrarV4(xmlParaTimbrar,false);
                if (response.status == "success")
                {
                    //Obtenemos los datos del Timbre
                    respuesta = response.data.cfdi;
                    datos.documentoCfdi.Uuid = response.data.uuid;
                }
                else if (response.status == "error")
                {
                    // In production the previous-stamp reply is treated as stamped: messageDetail
                    // is returned and its UUID is taken from it.
                    if (response.message.Contains("307. El comprobante contiene un timbre previo."))
                    {
                        respuesta = response.messageDetail;
                        //de respuesta se puede obtener el uuid
                        string uuidObtenido = clsHelpers.SubstringContenidoEntre(respuesta, "UUID=\"", "\"");
                        datos.documentoCfdi.Uuid = uuidObtenido;
                    }
                    else
                    {
                        //Lanzamos una excepción
                        throw new Exception(response.message + " - " + response.messageDetail);
                    }
                };
            }
            // Holds the stamped CFDI or the previous-stamp detail, and is empty only when the
            // status was neither value checked.
            return respuesta;
        }

        /// <summary>
        /// This cancels a stamped UUID with the branch's certificate, key and password, which are
        /// decrypted first. uuidSustitucion is passed on as given and may be empty.
        /// </summary>
        private string cancelarXml(string uuid, string motivoCancelacion,string uuidSustitucion="")
        {
            //cancelar
            string cerB64 = "";
            // Filled from the session's branch: decrypted certificate and key, decrypted password
            // and issuer RFC.
            string keyB64 = "";
            string contCer = "";
            string rfcEmisor = "";
            string xmlResultado = "";

            //DATOS DEL EMISOR
            clsCuentasUsuarioEmpresas<efSucursales> oSucursal = new clsCuentasUsuarioEmpresas<efSucursales>(conexionesEncriptadas, sesion, false);
            efSucursales sucursal = oSucursal.consultarSucursal(sesion.IdSucursal);

            //elementos desencriptados
            cerB64 = Convert.ToBase64String(clsHelpers.desEncriptarB64(sucursal.ArchivoCer, true));
            keyB64 = Convert.ToBase64String(clsHelpers.desEncriptarB64(sucursal.ArchivoKey, true));
            contCer = clsHelpers.desEncriptarAES(sucursal.ContrasenaCertificado);
            rfcEmisor = sucursal.Rfc;

            // Test mode waits 200 ms before and after the call. On an error status it returns a
            // fixed acuse XML held in the code instead of throwing, so callers cannot tell a test
            // failure from a success by the result.
            if (tTimbrado == "Prueba")
            {
                var cancelation = new SW.Services.Cancelation.Cancelation("http://services.test.sw.com.mx", "usuario@timbrado.example", "<SW_TEST_PASSWORD>");
                Thread.Sleep(200);
                var response = cancelation.CancelarByCSD(cerB64, keyB64, rfcEmisor, contCer,uuid, motivoCancelacion,uuidSustitucion);
                Thread.Sleep(200);

                if (response.status == "success")
                {
                    //Obtenemos el acuse de cancelacion
                    xmlResultado = response.data.acuse;
                }
                else if (response.status == "error")
                {
                    xmlResultado = "<?xml version='1.0' encoding='utf - 8'?><Acuse xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' Fecha='2023-03-09T19:36:41.7675769' RfcEmisor='CACX7605101P8'><Folios xmlns='http://cancelacfd.sat.gob.mx'><UUID>7ccb2873-eb4c-415e-b7b9-b0ad268c4cfb</UUID><EstatusUUID>201</EstatusUUID></Folios><Signature Id='SelloSAT' xmlns='http://www.w3.org/2000/09/xmldsig#'><SignedInfo><CanonicalizationMethod Algorithm='http://www.w3.org/TR/2001/REC-xml-c14n-20010315' /><SignatureMethod Algorithm='http://www.w3.org/2001/04/xmldsig-more#hmac-sha512' /><Reference URI=''><Transforms><Transform Algorithm='http://www.w3.org/TR/1999/REC-xpath-19991116'><XPath>not(ancestor-or-self::*[local-name()='Signature'])</XPath></Transform></Transforms><DigestMethod Algorithm='http://www.w3.org/2001/04/xmlenc#sha512' /><DigestValue>znJEqicH+YRgUDBpLge4ChlnHltdyaDl1a+rAS1fCwRidd0IU67iiALKGiG03j542fMe49bCr1cyHegGd8mvJA==</DigestValue></Reference></SignedInfo><SignatureValue>+odcXMWWsdfSlP9apHnIPG1jAiaDKjo30uOe5EiPXk9WZDc265nCIlNmOHijyjtPu9U4tWvNvux3f93aSRu/zA==</SignatureValue><KeyInfo><KeyName>0000109999922222231</KeyName><KeyValue><RSAKeyValue><Modulus>ujwIJayKWimabqDpHx/Oj10pXzEh2SQhY03y64v9Q0+I+0dGlIrjFJeGrsHqAT3JoYnh48Dxwta98u/7uudh2hOgiZEwRignWRIlOgM1MefBHEyY+hi4vHpZg7Kq/hJVfHf9nOvlb5UgIHMTCEwrDp3qk9O5XtTEycnWwiqleG0c1J9sfbRxC0gYBHsNTH85OEtSXYMkiWNYNnFbIc7B0sgp2y18jUxUCNFBMMTV0tz2sxRF+V4hblajjI75RWmvs9E4lD7MVmW3z7LIlSajuSL8eOqoerSkQhPBABIeQenEPQwRTt3ej3XpVaBsOmagIPZZI3RvOVh+5mckDE5txQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue></KeyValue></KeyInfo></Signature></Acuse>";
                };
            }
            else
            {
                // Production mode makes the same call without pauses and throws on an error
                // status.
                var cancelation = new SW.Services.Cancelation.Cancelation("https://services.sw.com.mx", "usuario@timbrado.example", "<SW_PASSWORD>");
                var response = cancelation.CancelarByCSD(cerB64, keyB64, rfcEmisor, contCer, uuid, motivoCancelacion, uuidSustitucion);

                if (response.status == "success")
                {
                    //Obtenemos el acuse de cancelacion
                    xmlResultado = response.data.acuse;
                }
                else if (response.status == "error")
                {
                    throw new Exception(response.message + " - " + response.messageDetail);
                };
            }
            // Holds the acuse, or an empty string when the status was neither "success" nor
            // "error".
            return xmlResultado;
        }
        /// <summary>
        /// Converts a stored rate to the catalog value. "Cuota" keeps the amount, and any other
        /// type is treated as a percentage and divided by 100. The result is rounded to six
        /// decimals through a string round trip, so 16 as Tasa gives 0.160000 and 8 as Cuota gives
        /// 8.000000, keeping six decimal places.
        /// </summary>
        private decimal TasaOCuota(decimal cantidad, string tipoAplicacion) {
            decimal result;
            if (tipoAplicacion == "Cuota") result = cantidad;
            else {
                result = cantidad / 100;
            }
            return decimal.Parse(result.ToString("0.000000"));
        }
        /// <summary>
        /// Only connections whose IdEmpresa is set and whose Usuario already holds a connection
        /// string (it contains "Initial Catalog") are redirected. The company is loaded through the
        /// admin connection, a missing company throws with its id, and the passed object's Usuario
        /// is replaced with the company's decrypted ConexionBD. The object is changed in place and
        /// also returned.
        /// </summary>
        private modConexiones asignarConexionDeEmpresa(modConexiones conexion) {
            //SI ES DE UNA EMPRESA SE CONSULTA
            if (conexionAleatoria.IdEmpresa != "" && conexion.Usuario.Contains("Initial Catalog"))
            {
                clsAD<efEmpresas> oAd = new clsAD<efEmpresas>(conexionAleatoria.Admin, sesion);
                efEmpresas unaEmpresa = oAd.consultar(conexion.IdEmpresa);
                if (unaEmpresa == null) throw new Exception("No se encontro el registro en la tabla empresas: " + conexion.IdEmpresa);
                conexion.Usuario = clsHelpers.desEncriptarAES(unaEmpresa.ConexionBD);
                return conexion;
            }
            else return conexion;
        }
        #endregion

    }
}
