/*
 * Loads the general point-of-sale settings into the controls and writes each one back as soon as
 * the user changes it. The constructor stores the parent window and runs
 * inicializarConfiguraciones, which reads stored values with defaults and fills the combos, text
 * boxes and checkbox while the loading flag is set. Each change handler passes one setting name to
 * guardarConfiguracion, which refreshes every cached field from the controls and stores only that
 * setting. The drawer button and the format button act on the cached values, and every event
 * handler sends its exceptions to winPadre.manejoError.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using dirLibrerias;
using libOpravy;
using WPF_TorlaVex;

namespace ucMDI
{
    public partial class ucConfiguracionGeneral : UserControl
    {
        winPrincipal winPadre;

        /// <summary>
        /// Cached copies of the stored settings, rewritten from the controls on every save and read
        /// by abrirCajon and the format button.
        /// </summary>
        decimal minutosSincronizacion;
        string impresoraCajon;
        string codigoAperturaCajon;
        string puertoBascula;
        string formatoImpresionCorteCaja;
        bool cortarPapel;
        /// <summary>
        /// True only while inicializarConfiguraciones is filling the controls.
        /// </summary>
        bool inicializandoConfiguraciones = false;
        public ucConfiguracionGeneral(winPrincipal winPadre)
        {
            InitializeComponent();
            inicializarValores(winPadre);
        }

        void llenarVistas()
        {
            
        }

        /// <summary>
        /// Saves the one named setting, but first refreshes every cached field from the controls.
        /// Terminal-specific settings get IdTerminal appended to the key; the interval and the cut
        /// format are shared across terminals.
        /// </summary>
        void guardarConfiguracion(string nombreConfiguracion)
        {
            // Setting SelectedValue in inicializarConfiguraciones raises SelectionChanged; this
            // guard keeps loading from writing the same values back.
            if (inicializandoConfiguraciones) return;
            minutosSincronizacion = clsHelpers.convertirDecimal(cmbTiempoSincronizacion.SelectedValue);
            formatoImpresionCorteCaja = txtFormatoImpresionCorteCaja.Text;
            impresoraCajon = txtImpresoraCajon.Text;
            codigoAperturaCajon = txtCodigoAperturaCajon.Text;
            // With no port selected, SelectedValue is null, and so is puertoBascula.
            puertoBascula = (string)cmbPuertosSerial.SelectedValue;
            cortarPapel = chckCortePapel.IsChecked.Value;

            clsCatalogos<efConfiguraciones> BD = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
            // A name that matches none of the branches writes nothing, although the cached fields
            // above have already been refreshed.
            if (nombreConfiguracion == "IntervaloSincronizacion")
                BD.editarConfiguracion(nombreConfiguracion, minutosSincronizacion,false);
            else if (nombreConfiguracion == "FormatoImpresionCorteCaja")
                BD.editarConfiguracion(nombreConfiguracion, formatoImpresionCorteCaja,true);
            else if (nombreConfiguracion == "ImpresoraCajon")
                BD.editarConfiguracion(nombreConfiguracion + App.SessionModeloSesion.IdTerminal, impresoraCajon);
            else if (nombreConfiguracion == "CodigoAperturaCajon")
                BD.editarConfiguracion(nombreConfiguracion + App.SessionModeloSesion.IdTerminal, codigoAperturaCajon);
            else if (nombreConfiguracion == "ConfiguracionPuertoBascula")
                BD.editarConfiguracion(nombreConfiguracion + App.SessionModeloSesion.IdTerminal, puertoBascula);
            else if (nombreConfiguracion == "CortarPapel")
                BD.editarConfiguracion(nombreConfiguracion + App.SessionModeloSesion.IdTerminal, cortarPapel);
        }

        void regresar()
        {
            // If a Principal window already exists, nothing is created, and this control is not
            // closed in either case.
            if (!winPadre.existeVentana("Principal")) winPadre.crearVentana("Principal", new ucPrinicipal(winPadre));
        }

        /// <summary>
        /// Runs synchronously up to ShowDialog, which blocks until the popup closes; the report is
        /// looked up by the cached format name.
        /// </summary>
        async Task consultarFormatoImpresion(string formatoImpresion)
        {
            winPopUp popUp = new winPopUp("ACEPTAR");
            clsReportes<efReportes> bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            efReportes reporte = bd.consultar(formatoImpresion);
            ucEditorHtml contenido = new ucEditorHtml(reporte, popUp);
            popUp.crearVentana("DetalleFormato", contenido);
            popUp.ShowDialog();
        }

        /// <summary>
        /// Uses the cached printer and code from load or the last save; each edit of the text
        /// boxes saves them.
        /// </summary>
        void abrirCajon()
        {
            clsHelpers.posAbrirCajon(impresoraCajon, codigoAperturaCajon);          
        }

        void seleccionarImpresora()
        {
            // Setting the text raises TextChanged, which saves ImpresoraCajon, so choosing a
            // printer also stores it.
            string impresora = clsHelpersWpf.seleccionarImpresora();
            txtImpresoraCajon.Text = impresora;
        }

        void inicializarConfiguraciones()
        {
            // Must stay true until every control has been filled, or the change handlers would
            // save half-loaded values.
            inicializandoConfiguraciones = true;
            clsCatalogos<efConfiguraciones> BD = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
            // Sync interval defaults to 20 minutes when not stored; printer, code and scale port
            // default to empty, and paper cutting to false.
            minutosSincronizacion = BD.consultarConfiguracion("IntervaloSincronizacion", 20m,false);
            impresoraCajon = BD.consultarConfiguracion("ImpresoraCajon" + App.SessionModeloSesion.IdTerminal, "");
            codigoAperturaCajon = BD.consultarConfiguracion("CodigoAperturaCajon" + App.SessionModeloSesion.IdTerminal, "");
            puertoBascula = BD.consultarConfiguracion("ConfiguracionPuertoBascula" + App.SessionModeloSesion.IdTerminal, "");
            // The cut format defaults to "Impresioncortecaja" when nothing is stored.
            formatoImpresionCorteCaja = BD.consultarConfiguracion("FormatoImpresionCorteCaja", "Impresioncortecaja",true);
            // Paper cutting is stored per terminal under CortarPapel plus IdTerminal.
            cortarPapel = BD.consultarConfiguracion("CortarPapel" + App.SessionModeloSesion.IdTerminal,false);

            cmbTiempoSincronizacion.ItemsSource = clsHelpers.descripcionesEnum<enumIntervaloSincronizacion>();
            // Assigned after ItemsSource so the stored value can match an item; a value missing
            // from the list leaves nothing selected.
            cmbTiempoSincronizacion.SelectedValue = minutosSincronizacion;
            // This combo gets only its item list; no stored value is selected or saved for it
            // here.
            cmbTipoImpresora.ItemsSource = clsHelpers.descripcionesEnum<enumAperturaCajon>();

            cmbPuertosSerial.ItemsSource = clsHelpersWpf.obtenerPuertosDisponibles();
            // A stored port not among the ports currently available selects nothing, and the saved
            // value stays as stored until the user picks one.
            cmbPuertosSerial.SelectedValue = puertoBascula;

            // These assignments raise TextChanged, but the flag makes guardarConfiguracion return
            // without saving.
            txtFormatoImpresionCorteCaja.Text = formatoImpresionCorteCaja;
            txtImpresoraCajon.Text = impresoraCajon ;
            txtCodigoAperturaCajon.Text = codigoAperturaCajon;
            // Setting IsChecked from code does not raise Click, so this line never triggers a
            // save.
            chckCortePapel.IsChecked = cortarPapel;
            // From here on, every user change to a bound control is saved immediately.
            inicializandoConfiguraciones = false;
        }

        void inicializarValores(winPrincipal winPadre)
        {
            this.winPadre = winPadre;
            // Called only from the constructor; settings are not reloaded while the control stays
            // open.
            inicializarConfiguraciones();
        }

        private void cmbPuertosSerial_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Also fires when the selection is set during loading, and the guard in
                // guardarConfiguracion skips that save.
                guardarConfiguracion("ConfiguracionPuertoBascula");
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        private void cmbTiempoSincronizacion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The interval is stored under its bare name, shared by all terminals.
                guardarConfiguracion("IntervaloSincronizacion");
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        /// <summary>
        /// Handles Click rather than Checked or Unchecked, so only a user toggle saves CortarPapel.
        /// </summary>
        private void chckCortePapel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                guardarConfiguracion("CortarPapel");
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        private void txtImpresoraCajon_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // TextChanged fires on each keystroke, so every character typed writes the printer
                // setting again.
                guardarConfiguracion("ImpresoraCajon");
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        private void txtCodigoAperturaCajon_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Each edit also refreshes codigoAperturaCajon, which abrirCajon reads the next
                // time the drawer is opened.
                guardarConfiguracion("CodigoAperturaCajon");
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        private void txtFormatoImpresionCorteCaja_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Saving here also updates formatoImpresionCorteCaja, the name the format button
                // uses to look up its report.
                guardarConfiguracion("FormatoImpresionCorteCaja");
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        private void btnRegresar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                regresar();
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        private async void btnFormatoImpresionCorteCaja_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the report named by the cached value, so an edit made in the text box
                // shows on the next click.
                await consultarFormatoImpresion(formatoImpresionCorteCaja);
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        private void btnAbrirCajon_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Works even with empty cached values, since these are the defaults when nothing
                // is stored.
                abrirCajon();
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        private void btnImpresoraCajon_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The printer picked here is saved through the text box's TextChanged handler.
                seleccionarImpresora();
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }
    }
}
