/*
 * Hosts a WebView2 browser inside a popup for two jobs. The first constructor renders a report as
 * HTML, optionally prints it without a dialog or opens the print preview, and makes the popup's
 * accept button print and then close. The second constructor shows a payment page prefilled with
 * the charge and the company's contact data; when the page posts a message without "ERROR", it
 * activates the new license and reveals the accept button, which then only closes. When the
 * WebView2 runtime is missing, both paths hide accept and show an install panel that downloads and
 * starts the runtime installer, then closes the popup after 35 seconds.
 */
using libOpravy;
using Microsoft.Web.WebView2.Core;
using System;
using System.Data.Common;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Web.WebView2.Wpf;
using MaterialDesignThemes.Wpf;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for ucVistaImpresion.xaml
    /// </summary>
    public partial class ucVistaImpresion : UserControl
    {

        /// <summary>
        /// Set only by the report constructor; in payment mode these stay unset.
        /// </summary>
        private readonly efReportes reporte;
        private readonly modCondicionesReporte condiciones;
        private readonly winPopUp ucPadre;
        private enumFormatosImpresionDocumentos tipoFormato;
        
        
        public ucVistaImpresion(efReportes reporte, modCondicionesReporte condiciones, winPopUp ucPadre,enumFormatosImpresionDocumentos tipoFormato = enumFormatosImpresionDocumentos.PAPEL_CARTA, bool vistaPreviaImpresion = false, bool imprimeDirecto = false) {
            InitializeComponent();
            this.reporte = reporte;
            this.condiciones = condiciones;
            this.ucPadre = ucPadre;
            this.tipoFormato = tipoFormato;

            // The handler is attached before the runtime check, but accept is hidden when the
            // runtime is missing.
            ucPadre.btnAceptar.Click += BtnAceptar_Click;

            webView2Instalado = instalarWebView();
            // Ticket format widens the popup body to 1000.
            if (tipoFormato == enumFormatosImpresionDocumentos.PAPEL_TICKER) ucPadre.gridCuerpo.Width = 1000;
            if (webView2Instalado)
            {
                cargarVista(vistaPreviaImpresion, imprimeDirecto);
            }
            else
            {
                ucPadre.btnAceptar.Visibility = Visibility.Hidden;
                instalarWebView2.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// imprimirAceptar starts true so accept prints in report mode; a successful payment
        /// message sets it false so accept only closes.
        /// </summary>
        private bool webView2Instalado = false;
        private efLicencias licenciaNueva = new efLicencias();
        private bool imprimirAceptar = true;

        public ucVistaImpresion(winPopUp ucPadre, modCargoOpenPay modCargoOpenPay, efLicencias licenciaNueva)
        {
            InitializeComponent();
            this.ucPadre = ucPadre;
            this.licenciaNueva = licenciaNueva;
            // Accept stays hidden until the payment page reports success, and the report print
            // panel is hidden in this mode.
            ucPadre.btnAceptar.Visibility = Visibility.Collapsed;
            panelImprimirReporte.Visibility = Visibility.Hidden;
            ucPadre.btnAceptar.Click += BtnAceptar_Click;
            navegadorWeb.Width = 600;
            navegadorWeb.VerticalAlignment = VerticalAlignment.Top;
            
            webView2Instalado = instalarWebView();
            if (webView2Instalado)
            {
                // Not awaited, so the constructor returns while the browser is still being
                // prepared.
                vistaOpenPay(modCargoOpenPay);
            }
            this.licenciaNueva = licenciaNueva;
        }

        private async void cargarVista(bool vistaPreviaImpresion, bool imprimeDirecto)
        {
            try
            {
                // Direct print and normal loading are alternatives; either way the page is loaded
                // before the optional preview, which needs a rendered document to print.
                if (imprimeDirecto) await imprimirDirecto();
                else await inicializarValores();

                if (vistaPreviaImpresion) await vistaImpresion();
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }

        private bool instalarWebView()
        {
            // Also updates the webView2Instalado field, which both constructors then overwrite
            // with the return value.
            webView2Instalado = dirLibrerias.clsHelpersWpf.IsWebView2Installed();
            if (!webView2Instalado)
            {
                ucPadre.btnAceptar.Visibility = Visibility.Hidden;
                instalarWebView2.Visibility = Visibility.Visible;
            }
            return webView2Instalado;
        }

        private async Task imprimir()
        {
            await navegadorWeb.CoreWebView2.ExecuteScriptAsync("window.print();");
        }

        private void consultarDatos()
        {
            clsReportes<efReportes> bdReportes = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);

            // The report layer builds the full HTML from the report, its conditions and the paper
            // format, and NavigateToString loads it without a file or server.
            string html = bdReportes.formatoImpresionHtml(reporte, condiciones,tipoFormato);
            
            navegadorWeb.NavigateToString(html);
        }

        private async Task inicializarValores()
        {
            await navegadorWeb.EnsureCoreWebView2Async();
            // The helper's task is obtained before consultarDatos starts the navigation and
            // awaited after it, so the navigation it tracks is the report load.
            var navegacion = dirLibrerias.clsHelpersWpf.esperarNavegacion(navegadorWeb);
            consultarDatos();
            await navegacion;
        }

        private async Task vistaImpresion()
        {
            await navegadorWeb.EnsureCoreWebView2Async();
            // With the default environment, window.print() opens the browser's print dialog.
            await navegadorWeb.CoreWebView2.ExecuteScriptAsync("window.print();");
        }
        private async Task imprimirDirecto()
        {
            // The Chromium switch --kiosk-printing makes window.print() go to the default printer
            // without showing a dialog.
            var opts = new CoreWebView2EnvironmentOptions()
            {
                AdditionalBrowserArguments = "--kiosk-printing"
            };
            var env = await CoreWebView2Environment.CreateAsync("", "", opts);
            // The custom environment has to be supplied when the core is first initialized for the
            // switch to apply.
            await navegadorWeb.EnsureCoreWebView2Async(env);
            var navegacion = dirLibrerias.clsHelpersWpf.esperarNavegacion(navegadorWeb);
            consultarDatos();
            await navegacion;
            await navegadorWeb.CoreWebView2.ExecuteScriptAsync("window.print();");
        }

        private async Task mostrarPopupMensaje(string textoMensaje)
        {
            ucMensaje mensaje = new ucMensaje()
            {
                Message = { Text = textoMensaje },
            };
            // DialogHostEx finds the dialog host that contains this control to show the message.
            await DialogHostEx.ShowDialog(this, mensaje);
        }
        private async Task vistaOpenPay(modCargoOpenPay modCargoOpenPay)
        {
            clsCuentasUsuarioEmpresas<efEmpresas> cEmpresa = new clsCuentasUsuarioEmpresas<efEmpresas>(App.SessionConexiones, App.SessionModeloSesion);
            // The company's phone and email prefill the customer, and the name is left blank.
            efEmpresas empresa = cEmpresa.consultarEmpresa(App.SessionIdEmpresa);

            efCustomer cliente = new efCustomer();
            cliente.name = "";
            cliente.phone = empresa.Telefono;
            cliente.email = empresa.Correo;
            modCargoOpenPay.customer = cliente;

            // Each value is JavaScript-string-encoded before it is placed in single quotes, so
            // quotes or backslashes in the data cannot break the script. The array order is
            // amount, description, name, email, phone, and the amount uses the current culture, so
            // 199.5 may become '199.5' or '199,5'.
            string scriptVariables = $"const datos = ['{HttpUtility.JavaScriptStringEncode(Convert.ToString(modCargoOpenPay.amount))}', '{HttpUtility.JavaScriptStringEncode(modCargoOpenPay.description)}', '{HttpUtility.JavaScriptStringEncode(modCargoOpenPay.customer.name)}', '{HttpUtility.JavaScriptStringEncode(modCargoOpenPay.customer.email)}', '{HttpUtility.JavaScriptStringEncode(modCargoOpenPay.customer.phone)}'];";

            await navegadorWeb.EnsureCoreWebView2Async();
            // Clears stored browsing data so each payment session starts without cookies or
            // storage from earlier ones.
            await navegadorWeb.CoreWebView2.Profile.ClearBrowsingDataAsync();
            // Registered before Navigate, so datos already exists when the page's own scripts run.
            await navegadorWeb.CoreWebView2.AddScriptToExecuteOnDocumentCreatedAsync(scriptVariables);
            
            navegadorWeb.CoreWebView2.Navigate("https://payments.example/openpay/");
            navegadorWeb.WebMessageReceived += webView2_WebMessageReceived;
        }

        private void webView2_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs args)
        {
            String contenido  = args.TryGetWebMessageAsString();
            // Any message that does not contain "ERROR" counts as success; for example "ERROR:
            // declined" leaves accept hidden and nothing activated.
            if (!contenido.Contains("ERROR")) 
            {
                clsRegistro clsRegistro = new clsRegistro();
                string token = clsRegistro.obtenerToken("", "", App.SessionNumeroLicencia);

                clsCatalogosCuentas<efEmpresas> clsAdministracionEmpresas = new clsCatalogosCuentas<efEmpresas>(App.SessionConexiones, App.SessionModeloSesion);
                // A token for the session's license number is used to activate licenciaNueva
                // through the API.
                clsAdministracionEmpresas.activarLicencia(licenciaNueva, token, App.SessionRutasApi);
                ucPadre.btnAceptar.Visibility = Visibility.Visible;
                imprimirAceptar = false;
            }
        }

        private async void BtnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try { 
                
                // In report mode accept opens printing first; after a successful payment the flag
                // is false and accept only closes.
                if(imprimirAceptar)
                    await vistaImpresion();

                ucPadre.Close();
            }
            catch (Exception ex)
            {
                // If printing throws, Close is skipped and the popup's own error handling takes
                // over.
                ucPadre.manejoError(ex, sender, e);
            }
        }

        private async void btnVistaPreviaImpresion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await vistaImpresion();
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }

        private async void btnMostrarListadoReportes_Click(object sender, RoutedEventArgs e)
        {
            try
            {   
                
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }

        private async void btnImprimirDirecto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Errors from printing are ignored.
                await imprimir();
            }
            catch (Exception)
            {
                 
            }
        }
        private async Task instalarWebview()
        {
           WebClient client = new WebClient();
            // The installer is saved as edge.exe in the application's data directory and then
            // started.
            string ruta = App.SessionDirectorioDatos+ "\\edge.exe";

            // DownloadFile blocks until the whole installer has been written to disk.
            client.DownloadFile("https://go.microsoft.com/fwlink/p/?LinkId=2124703", ruta);

            System.Diagnostics.Process.Start(ruta);
        }

        private async void BtnInstalarWebView_Click(object sender, RoutedEventArgs e)
        {
            // Shows the progress bar and disables the install button so a second download cannot
            // start.
            controles();
                 await instalarWebview();
            await finalizar();
        }
         private async Task controles() {
            progressBar.Visibility = Visibility.Visible;
            BtnInstalarWebView.IsEnabled = false;
        }
        private async Task finalizar() {
            // Waits 35000 ms (35 seconds) after launching the installer, then closes the popup
            // whether or not installation has finished.
            await Task.Delay(35000);
            ucPadre.Close();
        }
    }
}
