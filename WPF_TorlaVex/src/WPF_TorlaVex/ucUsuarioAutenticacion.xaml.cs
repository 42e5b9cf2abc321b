/*
 * Prompts for a user name and password and, on Accept, uses them for one of four actions chosen by
 * the constructor: registering a terminal, registering a user, importing matrix article data, or
 * checking a named permission. The chosen mode lives in the static datoGuardar, so the most
 * recently constructed instance sets it for all of them. aceptar first copies the lowercased,
 * trimmed user and the password into the App session. It then runs the branch for the current mode
 * and writes that branch's outcome to App.SessionResultadoDialogo. Afterwards the dialog closes
 * either its parent winPopUp or the DialogHost.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for ucUsuarioAutenticacion.xaml
    /// </summary>
    public partial class ucUsuarioAutenticacion : UserControl
    {
        /// <summary>
        /// Static and shared. The parameterless constructor does not reset it, so a new instance
        /// keeps the previous instance's mode.
        /// </summary>
        static string datoGuardar = "";
        static staticEfTerminales term;
        private string usuario = "";
        private string contrasena = "";
        private string _datosDescargar = string.Empty;
        private libOpravy.modSesion _sesion;
        private clsRegistro registro = new clsRegistro();
        private string nombrePermiso = string.Empty;
        private winPopUp winPadre;

        public ucUsuarioAutenticacion()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only "terminales" and "usuarios" change the mode; any other value leaves datoGuardar as
        /// it was.
        /// </summary>
        public ucUsuarioAutenticacion(string guardar)
        {
            InitializeComponent();
            // En base al parametro se sabe que información guardar
            if (guardar == "terminales")
            {
                datoGuardar = "terminales";
            }
            if (guardar == "usuarios")
            {
                datoGuardar = "usuarios";
            }
        }

        /// <summary>
        /// With a winPadre, Accept closes that window instead of the DialogHost, and errors from
        /// aceptar are passed to its manejoError.
        /// </summary>
        public ucUsuarioAutenticacion(string _nombrePermiso, string mensaje, winPopUp winPadre)
        {
            InitializeComponent();
            datoGuardar = "permiso";
            this.nombrePermiso = _nombrePermiso;
            this.winPadre = winPadre;
        }

        public ucUsuarioAutenticacion(string _nombrePermiso, string mensaje)
        {
            InitializeComponent();
            datoGuardar = "permiso";
            this.nombrePermiso = _nombrePermiso;
        }

        /// <summary>
        /// Prefills the user name with the last user saved after a successful matrix
        /// synchronization.
        /// </summary>
        public ucUsuarioAutenticacion(libOpravy.modSesion sesion, string datosDescargar)
        {
            InitializeComponent();
            datoGuardar = "datosMatriz";
            _sesion = sesion;
            this._datosDescargar = datosDescargar;
            txtUsuario.Text = registro.obtenerUltimoUsuarioSincronizacionMatriz();
        }

        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            // If aceptar throws, neither close path runs and the control stays shown. The error is
            // only reported when a parent window was given.
            try
            {
                aceptar();
                if (winPadre != null) winPadre.Close();
                else DialogHost.CloseDialogCommand.Execute(this, this);
            }
            catch (Exception ex)
            {
                winPadre?.manejoError(ex, sender, e, String.Empty, String.Empty);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            DialogHost.CloseDialogCommand.Execute(this, this);
        }

        /// <summary>
        /// Makes Enter behave like Tab between fields. Setting Handled stops the key from being
        /// processed further once focus has moved.
        /// </summary>
        private void Tabulador(object sender, KeyEventArgs e)
        {
            var uiElement = e.OriginalSource as UIElement;
            // Key.Enter for Return !!! for tabs is key.Tab
            if (e.Key == Key.Enter)
            {
                e.Handled = true;
                uiElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Selecting all on focus means typing replaces the previous value rather than appending to
        /// it.
        /// </summary>
        private void txtContraseña_GotFocus(object sender, RoutedEventArgs e)
        {
            txtContraseña.SelectAll();
        }

        private void txtUsuario_GotFocus(object sender, RoutedEventArgs e)
        {
            txtUsuario.SelectAll();
        }

        private void aceptar()
        {
            // These are set for every mode before the mode checks, so the session holds the typed
            // credentials even for the permission check.
            App.SessionUsuario = txtUsuario.Text.ToLower().Trim();
            App.SessionContrasena = txtContraseña.Password.ToString();
            // The terminal to register comes from the static members of staticEfTerminales. A
            // token is requested with the typed credentials and an empty third argument and then
            // used for the registration. Any exception from either call sets the error text
            // instead of the success text.
            if (datoGuardar == "terminales")
            {
                try
                {
                    App.SessionUsuario = txtUsuario.Text.ToLower().Trim();
                    App.SessionContrasena = txtContraseña.Password.ToString();
                    libOpravy.efTerminales terminal = new libOpravy.efTerminales();
                    terminal.Id = staticEfTerminales.IdTerminal;
                    terminal.Nombre = staticEfTerminales.NombreTerminal;
                    terminal.MacAdress = staticEfTerminales.MacTerminal;
                    clsRegistro reg = new clsRegistro();
                    string token = reg.obtenerToken(txtUsuario.Text.ToLower().Trim(), txtContraseña.Password.ToString(), String.Empty);
                    reg.registrarTerminal(token, terminal);
                    App.SessionResultadoDialogo = "Terminal registrada correctamente"; 
                }
                catch (Exception)
                {
                    App.SessionResultadoDialogo = "Error al registrar terminal"; 
                }
            }
            if (datoGuardar == "usuarios")
            {
                try
                {
                    App.SessionUsuario = txtUsuario.Text.ToLower().Trim();
                    App.SessionContrasena = txtContraseña.Password.ToString();
                    // The account being created comes from staticEfUsuarios. The typed user is
                    // recorded as its creator, and the license number comes from the session.
                    libOpravy.efUsuarios usuario = new libOpravy.efUsuarios();
                    usuario.Usuario = staticEfUsuarios.usuario;
                    usuario.Contrasena = staticEfUsuarios.contrasena;
                    usuario.IdEmpresa = staticEfUsuarios.idEmpresa;
                    usuario.UsuarioCreacion = txtUsuario.Text.ToLower().Trim();
                    usuario.NumeroLicencia = App.SessionNumeroLicencia;
                    clsRegistro reg = new clsRegistro();
                    string token = reg.obtenerToken(txtUsuario.Text.ToLower().Trim(), txtContraseña.Password.ToString(), String.Empty);
                    reg.registrarUsuario(token, usuario);
                    App.SessionResultadoDialogo = "Terminal registrada correctamente";
                }
                catch (Exception)
                {
                    App.SessionResultadoDialogo = "Error al registrar terminal";
                }
            }
            if(datoGuardar == "datosMatriz")
            {
                clsImportacionMatriz _clsImportacionMatriz;
                // Writes the typed credentials into the session object given to the constructor
                // before it is handed to clsImportacionMatriz.
                this._sesion.Usuario = txtUsuario.Text.ToLower().Trim();
                this._sesion.Contrasena = txtContraseña.Password.ToString();

                _clsImportacionMatriz = new clsImportacionMatriz(_sesion);
                try
                {
                    string resultado = _clsImportacionMatriz.actualizarArticulosMatriz(this._datosDescargar);
                    // Saved only when the import returns without throwing; on an exception
                    // SessionResultadoDialogo holds "false", as a failed import returns.
                    registro.guardarUltimoUsuarioSincronizarMatriz(txtUsuario.Text.ToLower().Trim());
                    App.SessionResultadoDialogo = resultado;
                }
                catch (Exception ex)
                {
                    App.SessionResultadoDialogo = "false";
                }
            }
            if (datoGuardar == "permiso")
            {
                // Starts at "0", so a failed local authentication or a failed permission lookup
                // leaves "0" as the result.
                string permiso = "0";
                try
                {
                    libOpravy.efUsuarios usuario = this.verificarUsuarioLocal(txtUsuario.Text.ToLower().Trim(), txtContraseña.Password.ToString());
                    libOpravy.clsCuentasUsuarioEmpresas<libOpravy.efPermisos> _usuario = new libOpravy.clsCuentasUsuarioEmpresas<libOpravy.efPermisos>(App.SessionConexiones, App.SessionModeloSesion, false);
                    permiso = _usuario.verificarPermiso(nombrePermiso, usuario.Usuario);
                }
                catch (Exception ex)
                {
                }
                App.SessionResultadoDialogo = permiso;               
            }

            // Set after every mode, including when a branch reported an error, so the caller must
            // inspect SessionResultadoDialogo for the outcome.
            App.SessionBotonDialogo = "Aceptar"; 

        }



        /// <summary>
        /// Authenticates the name and password against the local accounts from the session
        /// connections and returns the user object that usuarioAutenticado produces.
        /// </summary>
        private libOpravy.efUsuarios verificarUsuarioLocal(string nombreUsuario, string contrasena)
        {
            libOpravy.efUsuarios usuario = new libOpravy.efUsuarios();

            libOpravy.clsCuentasUsuarioEmpresas<libOpravy.efUsuarios> _usuario = new libOpravy.clsCuentasUsuarioEmpresas<libOpravy.efUsuarios>(App.SessionConexiones, App.SessionModeloSesion, true);
            usuario = _usuario.usuarioAutenticado(nombreUsuario, contrasena);
            return usuario;
        }
    }
}
