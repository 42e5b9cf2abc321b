/*
 * Edits a report's HTML template in a control with four panels (code, design preview, available
 * fields, SQL), only one of which is shown at a time. Initialisation binds the report as data
 * context, waits for WebView2, and, when the control sits in a winPopUp, hooks that window's
 * accept button so the report is saved through clsCatalogos and the window closed. All view
 * buttons share one click handler that switches on the button's name. Errors raised while
 * switching views are shown in a dialog.
 */
using Microsoft.Win32;
using Microsoft.Web.WebView2.Wpf;
using Microsoft.Web.WebView2.Core;
using System;
using System.Data;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using libOpravy;
using MaterialDesignThemes.Wpf;
using System.Diagnostics;
using System.Configuration;


namespace WPF_TorlaVex

{
    /// <summary>
    /// Lógica de interacción para ucEditorHtml.xaml
    /// </summary>
    public partial class ucEditorHtml : UserControl
    {

        /// <summary>
        /// Host popup; it stays null with the one-argument constructor, and then no save handler is
        /// attached.
        /// </summary>
        winPopUp winPadre;
        public efReportes reporte { get; set; }

        public bool aceptado { get; set; } = false;

        public ucEditorHtml(efReportes reporte)
        {
            InitializeComponent();
            this.inicializarValores(reporte);
        }

        public ucEditorHtml(efReportes reporte, winPopUp winPadre)
        {
            InitializeComponent();
            this.winPadre = winPadre;
            this.inicializarValores(reporte);
        }

        /// <summary>
        /// async void, so the constructor returns before WebView2 is ready; the accept handler is
        /// attached only after EnsureCoreWebView2Async completes, so a click before that does not
        /// save.
        /// </summary>
        private async void inicializarValores(efReportes reporte)
        {
            
            this.reporte = reporte;
            // BtnAceptar_Click later passes this same instance to editar.
            this.DataContext = reporte;

            await navegadorWeb.EnsureCoreWebView2Async();

            if (winPadre != null)
                winPadre.btnAceptar.Click += BtnAceptar_Click;

        }

        /// <summary>
        /// Hides every panel, then shows one. The design panel re-renders from txtCodigoHtml on
        /// each switch, so the preview shows edits made since the last switch.
        /// </summary>
        private void vistaHtml(bool mostrarCodigo)
        {
            this.ocultarScrolls();
            if (mostrarCodigo)
            {
                this.scrollCodigo.Visibility = Visibility.Visible;
            }
            else
            {
                this.scrollDiseno.Visibility = Visibility.Visible;
                navegadorWeb.NavigateToString(txtCodigoHtml.Text);
            }
        }

        private void vistaCamposDisponibles()
        {
            this.ocultarScrolls();
            this.scrollCampos.Visibility = Visibility.Visible;

            clsReportes<efReportes> cls = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            modCondicionesReporte condiciones = new modCondicionesReporte();
            // Page 1 with one record per page, so a single sample row is fetched and the grid's
            // columns show which fields are available.
            condiciones.NumeroPagina = 1;
            condiciones.RegistrosPorPagina = 1;

            DataTable respuesta = cls.camposImpresionHtml(reporte, condiciones);
            gridListado.ItemsSource = respuesta.DefaultView;

        }

        private void vistaInstruccionSql()
        {
            this.ocultarScrolls();
            this.scrollSql.Visibility = Visibility.Visible;

        }

        private void vistaAdjuntarImagen()
        {
            // The connectionStrings indexer returns null for a missing directorioDatos entry, and
            // ToString then throws; btnVistas_Click reports that as a message.
            string directorioDatos = ConfigurationManager.ConnectionStrings["directorioDatos"].ToString();
            directorioDatos = clsHelpers.directorioArchivoHtmlImagenB64(directorioDatos);
            Process process = new Process();
            // With UseShellExecute the path is opened by the shell with its associated program
            // rather than run as an executable.
            process.StartInfo = new ProcessStartInfo(directorioDatos)
            {
                UseShellExecute = true
            };
            process.Start();
        }

        private async Task mostrarMensaje(string? textoMensaje)
        {

            ucMensaje mensaje = new ucMensaje();
            mensaje.Message.Text = textoMensaje;
            await DialogHostEx.ShowDialog(this, mensaje);
        }

        /// <summary>
        /// Hidden, not Collapsed, so hidden panels keep their layout space.
        /// </summary>
        private void ocultarScrolls()
        {
            this.scrollCodigo.Visibility = Visibility.Hidden;
            this.scrollDiseno.Visibility = Visibility.Hidden;
            this.scrollCampos.Visibility = Visibility.Hidden;
            this.scrollSql.Visibility = Visibility.Hidden;

        }

        /// <summary>
        /// Saves the edited report, then closes the host. aceptado becomes true only when both
        /// steps succeed; any failure leaves the window open and goes to the host's error handler.
        /// </summary>
        private void BtnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                clsCatalogos<efReportes> bd = new clsCatalogos<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
                bd.editar(reporte);
                winPadre.Close();
                aceptado = true;
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private async void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
               
            }
            catch (Exception ex)
            {
                await this.mostrarMensaje(ex.Message);
            }

        }
    //================================= inicio Eventos de controles ====================================
    private async void btnVistas_Click(object sender, RoutedEventArgs e)
        {
            try {
                Button btn= sender as Button;
                
                // Dispatches on the clicked button's x:Name; any other name matches no case and
                // nothing happens.
                switch (btn.Name)
                {
                    case "btnCodigoHtml":
                        this.vistaHtml(true);
                        break;
                    case "btnDiseñoHtml":
                        this.vistaHtml(false);
                        break;
                    case "btnAdjuntarImagen":
                        this.vistaAdjuntarImagen();
                        break;
                    case "btnCamposDisponibles":
                        this.vistaCamposDisponibles();
                        break;
                    case "btnInstruccionSql":
                        this.vistaInstruccionSql();
                        break;
                }

            }
            catch (Exception ex)
            {
                await this.mostrarMensaje(ex.Message);
            }

        }

    //================================= fin eventos de controles ====================================



}

}
