/*
 * Imports supplier invoice XML files sent by email into purchase or rejection documents.
 * obtenerCorreosConXml loads the document, asks libOpravy for matching emails, and remembers the
 * document id in a field. imprtarCorreoXml then reads the attachments using that id, so the two
 * calls have to be made in that order on the same instance.
 */
using System.Collections.Generic;


using libOpravy;
using Newtonsoft.Json.Linq;
using System.Dynamic;
using System.Web;
using System.Data.Common;
using libTimbradoSelvenix;
using WPF_TorlaVex;
using System.Windows.Documents;
using System.Windows.Controls;

namespace WPF_TorlaVex
{
    class clsImportarXML
    {

        /// <summary>
        /// Accessor for purchase documents built when the instance is created; only
        /// imprtarCorreoXml uses it, because obtenerCorreosConXml declares its own local accessors.
        /// </summary>
        private libOpravy.clsDocumentos<libOpravy.efDocumentoCompra> bd = new libOpravy.clsDocumentos<efDocumentoCompra>(App.SessionConexiones,App.SessionModeloSesion);
        
        /// <summary>
        /// Document id kept between the two calls.
        /// </summary>
        private string id = string.Empty;
        /// <summary>
        /// Any document name other than "compra" or "rechazo" gives an empty list, though the id is
        /// still stored.
        /// </summary>
        public List<modCorreoLeido> obtenerCorreosConXml(string idCompra,string nombreDocumento = "compra")
        {
            id = idCompra;
            if (nombreDocumento == "compra")
            {
                libOpravy.clsDocumentos<libOpravy.efDocumentoCompra> bd = new libOpravy.clsDocumentos<efDocumentoCompra>(App.SessionConexiones,App.SessionModeloSesion);
                libOpravy.efDocumentoCompra documento = bd.consultar(idCompra);
                List<modCorreoLeido> correosEncontrados = bd.importarXmlDesdeCorreo(documento, idCompra, "FacturaProveedor", "C:\\Opravy\\Opravy\\");
                return correosEncontrados;
            }
            else if (nombreDocumento == "rechazo")
            {
                libOpravy.clsDocumentos<libOpravy.efDocumentoRechazo> bd = new libOpravy.clsDocumentos<efDocumentoRechazo>(App.SessionConexiones,App.SessionModeloSesion);
                efDocumentoRechazo documento = bd.consultar(idCompra);
                List<modCorreoLeido> correosEncontrados = bd.importarXmlDesdeCorreo(documento, idCompra, "FacturaProveedor", "C:\\Opravy\\Opravy\\");
                return correosEncontrados;
            }

            return new List<modCorreoLeido>();
        }

        /// <summary>
        /// Returns false only when a rejection's attachment read reports "error"; in that case
        /// nothing is written to the rejection.
        /// </summary>
        public bool imprtarCorreoXml(List<modCorreoLeido> correos, efDocumentoCompra compra, string documento = "compra",bool tieneFolio = false,string folio = "")
        {
            string compraRechazo = "";
            if (documento == "rechazo")
                compraRechazo = id;
            if (tieneFolio == false)
            {
                string xmlFacturado = bd.leerArchivoXmlAdjunto(correos, compra, documento, App.SessionDirectorioDatos,false,"",id);
                if (documento == "rechazo")
                {
                    if (xmlFacturado == "error")
                        return false;
                    libOpravy.clsDocumentos<libOpravy.efDocumentoRechazo> idv = new libOpravy.clsDocumentos<libOpravy.efDocumentoRechazo>(App.SessionConexiones, App.SessionModeloSesion);

                    libOpravy.efDocumentoRechazo rechazo = idv.consultar(id);
                    // The value returned by the attachment read is stored as the rejection's
                    // IdFactura.
                    rechazo.IdFactura = xmlFacturado;
                    idv.editar(rechazo);
                    return true;
                }
                    
            }
            else
            {
                // With a folio, the folio is passed and the stored id is not used, and the result
                // is ignored.
                bd.leerArchivoXmlAdjunto(correos, compra, documento, App.SessionDirectorioDatos,true,folio,"");
                return true;
            }
            return true;
        }
        

    }
}
