using dirLibrerias;
using libOpravy;
using MaterialDesignThemes.Wpf;
using NLog;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WPF_TorlaVex;


namespace ucMDI
{
    /// <summary>
    /// Lógica de interacción para ucRegistrarme.xaml
    /// </summary>
    public partial class ucRegistrarme : UserControl
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        #region Declaracion de variables globales


        private readonly winIniciarSesion winPadre;
        private static Snackbar? Snackbar;
        clsRegistro registro = new clsRegistro();


        #endregion
        #region Constructor del control ucIniciarSesion
        public ucRegistrarme(winIniciarSesion winPadre)
        {
            InitializeComponent();
            this.winPadre = winPadre;
        }
        #endregion

        #region Metodos y Eventos

        /// <summary>
        /// Invoca el metodo para el registro de empresas nuevas hacia AdminPro
        /// </summary>
        async Task registroEmpresa(string token)
        {
            try
            {
                var nuevaEmpresa = new modRegistroEmpresaNueva()
                {

                    NombreComercial = txtNombreComercial.Text,
                    Correo = txtCorreo.Text,
                    Telefono = txtTelefono.Text,
                    Usuario = txtUsuarioEmpresa.Text,
                    Contrasena = txtContraseñaEmpresa.Password.ToString(),
                    NumeroLicencia = App.SessionNumeroLicencia.ToString()
                };

                
                var registroEmpresa = await registrarEmpresa(token, nuevaEmpresa);
                txtNombreComercial.Text = "";
                txtCorreo.Text = "";
                txtTelefono.Text = "";
                txtUsuarioEmpresa.Text = "";
                txtContraseñaEmpresa.Password = "";
                winPadre.mostrarSnackBar("Empresa registrada correctamente");
            }
            catch (Exception ex)
            {
                // An authorisation refusal is detected only by "403" appearing in the exception
                // text. Every other failure shows its raw message.
                if (ex.Message.Contains("403"))
                    winPadre.mostrarSnackBar("Usuario NO Autorizado");
                else
                    winPadre.mostrarSnackBar(ex.Message);
            }
        }

        
        /// <summary>
        /// The API call is synchronous, so it runs on a worker thread to keep the UI responsive.
        /// The result is captured through the closure.
        /// </summary>
        async Task<string> registrarEmpresa(string token, modRegistroEmpresaNueva nuevaEmpresa)
        {
            string resultado = string.Empty;
            clsClienteApi<efEmpresas> api = new clsClienteApi<efEmpresas>(App.SessionRutasApi);
            await Task.Run(() =>
            {
                resultado = api.registrarEmpresa(token, nuevaEmpresa);
            });
            return resultado;
        }

        /// <summary>
        /// Obtiene el token con las credenciales de la licencia y registra la empresa.
        /// </summary>
        async Task RegistrarEmpresaVerificada()
        {
            // Resets the dialog result so a stale "Cancelar" cannot affect a later run.
            App.SessionBotonDialogo = "";
            string token = registro.obtenerToken(App.SessionUsuario, App.SessionContrasena, App.SessionNumeroLicencia);
            App.SessionContrasena = "";
            App.SessionUsuario = "";
            await registroEmpresa(token);
        }

        /// <summary>
        /// Invoca al endpoint de registro para añadir los datos de la nueva empresa.
        /// </summary>
        async Task registrarEmpresa()
        {
            try
            {
                var nuevaEmpresa = new modRegistroEmpresaNueva()
                {
                    NombreComercial = txtNombreComercial.Text,
                    Correo = txtCorreo.Text,
                    Telefono = txtTelefono.Text,
                    Usuario = txtUsuarioEmpresa.Text,
                    Contrasena = txtContraseñaEmpresa.Password.ToString(),
                };
                // Checks the form before the dialog opens, so invalid input never triggers the
                // licence prompt. NumeroLicencia is not set in this model.
                clsHelpersWpf.verificarFormularioRegistro(nuevaEmpresa);

                var nuevaEmpresaCorreo = txtCorreo.Text;
                ucLicenciaAutenticacion popup = new ucLicenciaAutenticacion(nuevaEmpresaCorreo);
                await DialogHostEx.ShowDialog(this, popup);

                // The dialog reports its outcome only through App.SessionBotonDialogo. A cancel
                // becomes an exception so the catch below shows it as a snackbar.
                if (App.SessionBotonDialogo == "Cancelar") throw new Exception("El usuario cancelo el registro de la empresa nueva.");
                // The sign-in screen is loaded before registration finishes. The later clearing of
                // the fields acts on this control after it has been swapped out.
                winPadre.cargarucIniciarSesion();
                await RegistrarEmpresaVerificada();
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("403"))
                    winPadre.mostrarSnackBar("Usuario NO Autorizado");
                else
                    winPadre.mostrarSnackBar(ex.Message);
            }
        }

        private async void btnAcceder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await registrarEmpresa();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        #endregion

        #region Mostrar Mensajes al usuario

        private void MostrarSnackBar(string Mensaje)
        {
            try
            {
                // The Snackbar field is never read in this class. Any error while enqueueing is
                // swallowed, so the message is simply lost.
                SesionSnackbar.MessageQueue.Enqueue(Mensaje);
                Snackbar = SesionSnackbar;
            }
            catch (Exception)
            {
                
            }
        }
        #endregion

        private void ToggleShowPasswordRegistrame_Checked(object sender, RoutedEventArgs e)
        {
            // Copies the password into a read-only TextBox as plain text to show it. The Unchecked
            // handler empties that copy again.
            txtRegistrarPassword.Text = txtContraseñaEmpresa.Password;
            txtRegistrarPassword.Visibility = Visibility.Visible;
            txtContraseñaEmpresa.Visibility = Visibility.Hidden;
        }

        private void ToggleShowPasswordRegistrarme_Unchecked(object sender, RoutedEventArgs e)
        {
            txtRegistrarPassword.Text = string.Empty;
            txtRegistrarPassword.Visibility = Visibility.Hidden;
            txtContraseñaEmpresa.Visibility = Visibility.Visible;
        }

        private void ToggleShowPasswordConfirmar_Checked(object sender, RoutedEventArgs e)
        {
                txtConfirmarPassword.Text = ConfirmarContraseña.Password;
                txtConfirmarPassword.Visibility = Visibility.Visible;
                ConfirmarContraseña.Visibility = Visibility.Hidden;
        }

        private void ToggleShowPasswordConfirmar_Unchecked(object sender, RoutedEventArgs e)
        {
                txtConfirmarPassword.Text = string.Empty;
                txtConfirmarPassword.Visibility = Visibility.Hidden;
                ConfirmarContraseña.Visibility = Visibility.Visible;
        }
        
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            winPadre.cargarucIniciarSesion();
        }
    }
}
