/*
 * Prepares and sends an email that carries a document export. The constructor requires a non-empty
 * id, hooks the host popup's accept button and fills the form. nombreListado decides which
 * document type is loaded by id as the data context, and configuration entries named after it
 * supply the subject and body formats. On accept, the recipient and body are copied into the
 * shared modCorreoElectronico, whose subject was set at load, and enviarExcelPorCorreo is called;
 * the host's snackbar then shows either success or the error.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using libOpravy;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Lógica de interacción para ucEnviarCorreo.xaml
    /// </summary>
    public partial class ucEnviarCorreo : UserControl
    {
        
        efDocumento efdocumento = new efDocumento();
        efDocumentoRequisicion documento = new efDocumentoRequisicion();
        efDocumentoCompra documentoCompra = new efDocumentoCompra();
        efDocumentoRechazo documentoRechazo = new efDocumentoRechazo();
        modCorreoElectronico correo = new modCorreoElectronico();
        winPopUp winPadre;
        string id = "";
        string nombreListado = "";
        string extensionArchivo = "";

        public ucEnviarCorreo(winPopUp winPadre, string _id, string _nombreListado, string _extensionArchivo)
        {
            InitializeComponent();
            this.winPadre = winPadre;
            // The handler is attached before the id check, so when the constructor throws, the
            // popup's button is already subscribed to this instance.
            winPadre.btnAceptar.Click += BtnAceptar_Click;
            id = _id;
            if (id == "") throw new Exception("No hay datos para enviar");
            nombreListado = _nombreListado;
            extensionArchivo = _extensionArchivo;
            llenarValores();
        }

        /// <summary>
        /// Contains no await, so the whole send runs before the returned task completes. "Correo
        /// Enviado" appears only if enviarExcelPorCorreo returns without throwing.
        /// </summary>
        async private Task enviarCorreo()
        {

            clsDocumentos<efDesgloseRequisicion> bdu = new clsDocumentos<efDesgloseRequisicion>(App.SessionConexiones, App.SessionModeloSesion);
            correo.Para = txtPara.Text;
            correo.Cuerpo = txtCuerpo.Text;
            bdu.enviarExcelPorCorreo(correo, nombreListado, id, App.SessionDirectorioDatos);
            winPadre.mostrarSnackBar("Correo Enviado");
        }

        private void llenarValores()
        {

            // Used only to read the subject and body configuration, whatever document type is
            // loaded below.
            clsDocumentos<efDocumentoRequisicion> bd = new clsDocumentos<efDocumentoRequisicion>(App.SessionConexiones, App.SessionModeloSesion);
            // An unmatched name loads no document and leaves DataContext unchanged, but the
            // subject, body and attachment name are still built.
            if (nombreListado == "Excelcompra")
            {
                clsDocumentos<efDocumentoCompra> bdc = new clsDocumentos<efDocumentoCompra>(App.SessionConexiones, App.SessionModeloSesion);
                documentoCompra = bdc.consultar(id);
                DataContext = documentoCompra;
            }
            else if (nombreListado == "Excelrequisicion")
            {
                clsDocumentos<efDocumentoRequisicion> bdr = new clsDocumentos<efDocumentoRequisicion>(App.SessionConexiones, App.SessionModeloSesion);
                documento = bdr.consultar(id);
                DataContext = documento;
            }
            else if (nombreListado == "Excelrechazo")
            {
                clsDocumentos<efDocumentoRechazo> bdz = new clsDocumentos<efDocumentoRechazo>(App.SessionConexiones, App.SessionModeloSesion);
                documentoRechazo = bdz.consultar(id);
                DataContext = documentoRechazo;
            }
            else if (nombreListado == "Excelsolicitudentrada")
            {
                clsDocumentos<efDocumentoSolicitudEntrada> bdz = new clsDocumentos<efDocumentoSolicitudEntrada>(App.SessionConexiones, App.SessionModeloSesion);
                efdocumento = bdz.consultar(id);
                DataContext = efdocumento;
            }


            // Example: "Excelcompra" with id "15" gives texto "compra" and the key
            // "AsuntoExcelcompra". With the default format the subject is "compra:15 " followed by
            // the session company name.
            string texto = nombreListado.Replace("Excel", "");
            string formatoCorreo = bd.consultarConfiguracion("Asunto" + nombreListado, "{0}:{1} {2}", true);
            correo.Asunto = string.Format(formatoCorreo, texto,id, App.SessionNombreEmpresa);

            formatoCorreo = bd.consultarConfiguracion("Cuerpo" + nombreListado, "{0}:{1} {2}", true);
            txtCuerpo.Text = string.Format(formatoCorreo, texto, id, App.SessionNombreEmpresa);

            // With extension ".xlsx", the example above gives the attachment label
            // "compra15.xlsx".
            txtAdjuntos.Text = texto + id + extensionArchivo;
        }

        private async void BtnAceptar_Click(object sender, RoutedEventArgs e)
        {
            // The send runs on the UI thread; a failure while sending is caught and shown
            // in the snackbar.
            try
            {
                await enviarCorreo();
            }
            catch (Exception ex)
            {
                winPadre.mostrarSnackBar(ex.Message);
            }
        }
    }

}
