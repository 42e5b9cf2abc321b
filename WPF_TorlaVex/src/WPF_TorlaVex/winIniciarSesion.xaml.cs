/*
 * Login window that shows one of three user controls in gridCuerpo: sign-in, company registration
 * or terminal registration. Each loader creates its control only on first use and reuses it after
 * that. It clears the grid before adding the control, so only one is ever shown. The window also
 * offers a reusable loading popup and reports errors through a snackbar and NLog. Construction
 * runs the configuration setup and then shows the sign-in control.
 */
using libOpravy;
using MaterialDesignThemes.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for winIniciarSesion.xaml
    /// </summary>
    public partial class winIniciarSesion : Window
    {
        /// <summary>
        /// A single popup instance is shown and hidden repeatedly rather than recreated.
        /// </summary>
        winPopUp popUpCarga = new winPopUp("ACEPTAR");
        NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        static Snackbar snackBar;
        bool inicializandoConfiguraciones;

        public winIniciarSesion()
        {
            InitializeComponent();
            inicializarValores();
        }

        #region ventana de carga logica

        public void ocultarVentanaCarga()
        {
            popUpCarga.Hide();
        }

        public void mostrarVentanaCarga()
        {
            // Hides the buttons and title so only the loading content is visible. A new
            // ucVentanaCarga is placed in the popup on every call.
            popUpCarga.btnAceptar.Visibility = Visibility.Hidden;
            popUpCarga.btnCancelar.Visibility = Visibility.Hidden;
            popUpCarga.lblTitulo.Visibility = Visibility.Hidden;

            global::ucPopups.ucVentanaCarga ucCarga = new global::ucPopups.ucVentanaCarga();
            popUpCarga.crearVentana("", ucCarga);
            popUpCarga.Show();
        }

        #endregion ventana de carga logica

        //VENTANA MODAL CONFIGURAR EMPRESA
        global::ucMDI.ucRegistrarme ucRegistrarme;
        public void cargarucRegistrarEmpresa()
        {
            if (ucRegistrarme == null)
                ucRegistrarme = new global::ucMDI.ucRegistrarme(this);
            gridCuerpo.Children.Clear();
            gridCuerpo.Children.Add(ucRegistrarme);
        }

        global::ucMDI.ucIniciarSesion ucIniciarSesion;
        public void cargarucIniciarSesion()
        {
            if (ucIniciarSesion == null)
                ucIniciarSesion = new global::ucMDI.ucIniciarSesion(this);
            gridCuerpo.Children.Clear();
            gridCuerpo.Children.Add(ucIniciarSesion);
            // The sign-in control is reused, so the old password is cleared and focus placed there
            // each time it is shown.
            ucIniciarSesion.txtContrasena.Password = "";
            ucIniciarSesion.txtContrasena.Focus();
        }

        ucRegistroTerminal ucRegistroTerminal;
        public void cargarucRegistrarTerminal()
        {
            if (this.ucRegistroTerminal == null)
                this.ucRegistroTerminal = new ucRegistroTerminal(this);
            gridCuerpo.Children.Clear();
            gridCuerpo.Children.Add(this.ucRegistroTerminal);
        }

        public void manejoError(Exception ex, object sender, RoutedEventArgs e)
        {
           
            // The inner message is prepended with no separator, e.g. inner "Timeout" and outer
            // "Failed" give "TimeoutFailed". The logged text additionally gets " - " plus the
            // sender and the routed event name.
            string mensajeAlUsuario = ex.Message;
            if (ex.InnerException != null)
                mensajeAlUsuario = ex.InnerException.Message + mensajeAlUsuario;

            mostrarSnackBar(mensajeAlUsuario);

            #region log
            mensajeAlUsuario += " - " + sender.ToString() + "_" + e.RoutedEvent.Name;
            logger.Error(mensajeAlUsuario);
            #endregion log
        }

        #region snackBar
        /// <summary>
        /// Any exception while enqueuing is ignored so that displaying a message cannot raise a
        /// further error. The static field keeps the last snackbar used.
        /// </summary>
        public void mostrarSnackBar(string Mensaje)
        {
            try
            {

                snackBarGeneral.MessageQueue.Enqueue(Mensaje);
                snackBar = snackBarGeneral;
            }
            catch { }
        }
        #endregion snackBar

        private void inicializarValores()
        {
            inicializarConfiguraciones();
            cargarucIniciarSesion();
        }

        private void inicializarConfiguraciones()
        {
            // The flag is true only between these two statements, and guardarConfiguracion returns
            // immediately while it is true.
            inicializandoConfiguraciones = true;
            inicializandoConfiguraciones = false;
        }

        private void guardarConfiguracion(string nombreConfiguracion)
        {
            if (inicializandoConfiguraciones) return;
           
            
        }

    }
}
