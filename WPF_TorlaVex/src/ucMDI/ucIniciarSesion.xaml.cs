/*
 * A WPF login control that, when built, loads connection lists, API URLs, the file directory and
 * the MAC address, then fills the user box with the stored last user. When loaded, it syncs the
 * user catalogue in the background. Sign-in, by button or by Enter in the password box,
 * authenticates locally on a worker thread and writes the results into static App session
 * properties. It then downloads company data, and documents too when a terminal is registered for
 * this MAC, before it opens the main window and closes the parent. Errors in every handler are
 * passed to the parent window's manejoError.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using libOpravy;
using dirLibrerias;

namespace ucMDI
{
    /// <summary>
    /// Lógica de interacción para ucIniciarSesion.xaml
    /// </summary>
    public partial class ucIniciarSesion : UserControl
    {
        private readonly WPF_TorlaVex.winIniciarSesion winPadre;
        /// <summary>
        /// Set while the stored user is copied into txtUsuario, so that guardarConfiguracion writes
        /// nothing back during loading.
        /// </summary>
        private bool inicializandoConfiguraciones;
        /// <summary>
        /// Last user name, read from or written to the "UltimoUsuario" configuration.
        /// </summary>
        private string ultimoUsuario;
        public ucIniciarSesion(WPF_TorlaVex.winIniciarSesion winPadre)
        {
            this.winPadre = winPadre;
            InitializeComponent();
            // InitializeComponent has to run first, because inicializarValores writes to nombreMac
            // and txtUsuario.
            inicializarValores();
        }

        private void inicializarValores()
        {
            clsHelpersWpf.cargarListaConexionesBaseDatos("");
            clsHelpersWpf.cargarListaUrlApi();
            clsHelpersWpf.crearDirectorioArchivos();
            nombreMac.ToolTip = clsHelpersWpf.cargarMacAdress();
            inicializarConfiguraciones();
        }


        /// <summary>
        /// Only the sync call runs on a thread-pool thread; the await resumes on the UI thread, so
        /// both snackbar calls touch the window safely. If the sync throws, the finish message is
        /// skipped and the exception reaches the caller.
        /// </summary>
        public async Task sincronizarDatos()
        {
            winPadre.mostrarSnackBar("Sincronizando usuarios...");
            await Task.Run(() =>
            {
                var catalogosUsuarios = new clsCatalogosCuentas<efUsuarios>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
                catalogosUsuarios.sincronizar(WPF_TorlaVex.App.SessionRutasApi, null);
            });
            winPadre.mostrarSnackBar("Sincronizacion terminada.");
        }

        private void inicializarConfiguraciones()
        {
            inicializandoConfiguraciones = true;
            var catalogosConfiguraciones = new clsCatalogosCuentas<efConfiguraciones>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            ultimoUsuario = catalogosConfiguraciones.consultarConfiguracion("UltimoUsuario", "", false);

            //Actualizar IU
            txtUsuario.Text = ultimoUsuario;

            inicializandoConfiguraciones = false;
        }

        private void guardarConfiguracion(string nombreConfiguracion)
        {
            // Returns early while inicializarConfiguraciones is filling the controls.
            if (inicializandoConfiguraciones) return;

            ultimoUsuario = txtUsuario.Text;

            var catalogosConfiguraciones = new clsCatalogosCuentas<efConfiguraciones>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            // Any other name still updates ultimoUsuario but persists nothing.
            if (nombreConfiguracion == "UltimoUsuario") catalogosConfiguraciones.editarConfiguracion(nombreConfiguracion, ultimoUsuario, false);

        }

        /// <summary>
        /// Realiza la autenticación y acceso a la BD con los datos proporcionados
        /// </summary>
        private async Task iniciarSesion()
        {
            // The button stays disabled until the callers' finally blocks turn it back on, whether
            // or not sign-in succeeds.
            iniciarAutenticacionUsuario();

            // Both values are read here on the UI thread, because the worker below must not touch
            // WPF controls.
            string usuario = txtUsuario.Text;
            string contrasena = txtContrasena.Password.ToString();

            // Progress is created on the UI thread, so reports sent from the worker run
            // mostrarSnackBar back on the UI thread.
            IProgress<string> reportarProgreso = new Progress<string>(winPadre.mostrarSnackBar);
            await Task.Run(() =>
            {
                var catalogosUsuarios = new clsCatalogosCuentas<efUsuarios>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
                // Replaces the session model, so every object built after this line uses the
                // signed-in user's model.
                WPF_TorlaVex.App.SessionModeloSesion = catalogosUsuarios.iniciarSesionLocal(usuario, contrasena, WPF_TorlaVex.App.SessionRutasApi);
                // The company id goes into the first connection before the company and document
                // downloads that use these connections.
                WPF_TorlaVex.App.SessionConexiones[0].IdEmpresa = WPF_TorlaVex.App.SessionModeloSesion.IdEmpresa;

                WPF_TorlaVex.App.SessionNumeroLicencia = WPF_TorlaVex.App.SessionModeloSesion.NumeroLicencia;

                var cuentasEmpresa = new clsCuentasUsuarioEmpresas<efTerminales>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion, false);
                cuentasEmpresa.descargaInicial(WPF_TorlaVex.App.SessionRutasApi, reportarProgreso);
                WPF_TorlaVex.App.SessionModeloSesion.IdTerminal = cuentasEmpresa.consultarIdTerminalRegistrada(WPF_TorlaVex.App.SessionDireccionMac);

                // Documents are downloaded only when a terminal id came back for this MAC address.
                if (WPF_TorlaVex.App.SessionModeloSesion.IdTerminal != "")
                {
                    var catalogosDocumentos = new clsDocumentos<efDocumento>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
                    bool resultadoDescarga = catalogosDocumentos.descargaInicial(WPF_TorlaVex.App.SessionRutasApi, reportarProgreso);
                }
            });
            // Back on the UI thread here, with the session model already filled by the worker.
            WPF_TorlaVex.App.SessionUsuarioActual = WPF_TorlaVex.App.SessionModeloSesion.Usuario;
            WPF_TorlaVex.App.SessionContrasenaActual = contrasena;

            WPF_TorlaVex.App.SessionIdEmpresa = WPF_TorlaVex.App.SessionModeloSesion.IdEmpresa.ToString();

            // With no registered terminal, the typed credentials are kept for the registration
            // view, which is loaded. The throw then stops the main window from opening, and the
            // caller's catch reports the message.
            if (WPF_TorlaVex.App.SessionModeloSesion.IdTerminal == "")
            {
                WPF_TorlaVex.App.SessionUsuario = txtUsuario.Text;
                WPF_TorlaVex.App.SessionContrasena = txtContrasena.Password.ToString();
                winPadre.cargarucRegistrarTerminal();
                throw new Exception("La terminal no esta registrada");
            }

            clsHelpersWpf.actualizarReportes();

            //Mostrar el Formulario de Ventas
            var ventanaPrincipal = new WPF_TorlaVex.winPrincipal();
            // The main window is shown before the parent is closed. The last user is saved only
            // after a successful sign-in.
            ventanaPrincipal.Show();
            winPadre.Close();
            guardarConfiguracion("UltimoUsuario");
        }

        private void iniciarAutenticacionUsuario()
        {
            btnIniciarSesion.IsEnabled = false;
        }

        private void terminarAutenticacionUsuario()
        {
            btnIniciarSesion.IsEnabled = true;
        }

        #region Eventos del Control
        /// <summary>
        /// Async void handler: the catch here keeps exceptions from reaching the dispatcher, and
        /// finally re-enables the button.
        /// </summary>
        private async void txtContrasena_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Enter starts a sign-in, and not while one is already running.
            if (e.Key != Key.Enter || !btnIniciarSesion.IsEnabled) return;
            try
            {
                {
                    await iniciarSesion();
                }
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
            finally
            {
                terminarAutenticacionUsuario();
            }
        }



        private void click_RucuperarContrasena(object sender, RoutedEventArgs e)
        {
            try
            {
                // The user typed in txtUsuario gets a new password through ucOlvidePassword, as
                // the user screen does it.
                var cuentas = new clsCuentasUsuarioEmpresas<efUsuarios>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion, true);
                // Matches the trimmed text against each user name, ignoring case. When nothing
                // matches, the throw sends the message to manejoError and no dialog opens.
                efUsuarios usuario = cuentas.consultar("usuarios", "", "").Find(u => string.Equals(u.Usuario, txtUsuario.Text.Trim(), StringComparison.OrdinalIgnoreCase))
                    ?? throw new Exception("No se encontro el usuario");
                var ventana = new WPF_TorlaVex.winPopUp("ACEPTAR");
                // The popup's own accept button is hidden, and the popup is handed to
                // ucOlvidePassword.
                ventana.btnAceptar.Visibility = Visibility.Hidden;
                ventana.crearVentana("Cambiar Contraseña", new WPF_TorlaVex.ucOlvidePassword(usuario.Id, ventana));
                ventana.ShowDialog();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void btnRegistrarme_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                winPadre.cargarucRegistrarEmpresa();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        /// <summary>
        /// Loaded can fire more than once in WPF, for example when the control is added again, so
        /// the sync may run on each load.
        /// </summary>
        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await sincronizarDatos();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// Same flow as pressing Enter. No IsEnabled check is needed here, since a disabled button
        /// raises no Click.
        /// </summary>
        private async void btnIniciarSesion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await iniciarSesion();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
            finally
            {
                terminarAutenticacionUsuario();
            }
        }

        private void ToggleShowPassword_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the password as plain text by copying it into a text box and swapping which
            // box is visible.
            txtVisiblePassword.Text = txtContrasena.Password;
            txtVisiblePassword.Visibility = Visibility.Visible;
            txtContrasena.Visibility = Visibility.Hidden;
        }

        private void ToggleShowPassword_Unchecked(object sender, RoutedEventArgs e)
        {
            // Clears the plain-text copy, so the password does not stay in the hidden text box.
            txtVisiblePassword.Text = string.Empty;
            txtVisiblePassword.Visibility = Visibility.Hidden;
            txtContrasena.Visibility = Visibility.Visible;
        }
        #endregion
    }
}
