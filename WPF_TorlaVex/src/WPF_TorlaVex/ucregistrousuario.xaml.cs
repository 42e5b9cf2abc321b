/*
 * Registers a new user from a pop-up window. The passwords are checked first, then the user is
 * sent to the server with a token obtained from the current session's credentials. After that,
 * local user and permission data are refreshed on a background task. The public aceptado flag
 * reports success to whoever opened the window; it becomes true only after every step completes.
 * Any exception goes to the parent window's error handler.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using libOpravy;

namespace WPF_TorlaVex
{
    public partial class ucRegistroUsuario : UserControl
    {
        // Variables generales
        private winPopUp winPadre;
        /// <summary>
        /// Set to true only by a completed registrarUsuario and reset to false when registration
        /// fails.
        /// </summary>
        public bool aceptado = false;
        public ucRegistroUsuario(winPopUp winPadre)
        {
            InitializeComponent();
            // inicializar variables
            txtIdEmpresa.Text = App.SessionIdEmpresa;
            // The company id is shown read-only, and registrarUsuario reads it from
            // App.SessionIdEmpresa, not from this textbox.
            txtIdEmpresa.IsEnabled = false;
            this.winPadre = winPadre;
        }

        /* **********************************************************************
           <summary>
                Verifica contraseñas
                Si no coinciden regresa false
           </summary>
        ********************************************************************** */
        private bool verificarPasswords()
        {
            // This is a plain equality test, so two empty password boxes count as matching.
            if (txtContraseña.Password != txtContraseñaConfirmar.Password) return false;
            else return true;
        }

        /* **********************************************************************
           <summary>
              Ejecuta el registro de usuarios
           </summary>
        ********************************************************************** */
        private async Task registrarUsuario()
        {
            // Verificar
            if (!verificarPasswords()) throw new Exception("Las contraseñas no coinciden");

            // NUEVO - Crear registro
            clsRegistro registro = new clsRegistro();
            
            // nuevo usuario
            efUsuarios nuevoUsuario = new efUsuarios();

            nuevoUsuario.IdEmpresa = App.SessionIdEmpresa;
            // The username is lower-cased and trimmed, e.g. " Ana " becomes "ana"; the same
            // normalized value goes into SessionUsuarioRegistrado below.
            nuevoUsuario.Usuario = txtUsuario.Text.ToLower().Trim();
            nuevoUsuario.Contrasena = txtContraseña.Password.ToString();
            nuevoUsuario.UsuarioCreacion = App.SessionUsuarioActual;
            nuevoUsuario.NumeroLicencia = App.SessionNumeroLicencia;

            // obtener token y registrar usuario
            string token = await registro.obtenerTokenAsync(App.SessionUsuarioActual,
                                                            App.SessionContrasenaActual, "");
            // If the token or registration call throws, the success message, the session values
            // and aceptado are all left unset.
            await registro.registrarUsuario(token, nuevoUsuario);

            // mensaje de registro exitoso
            App.SessionResultadoDialogo = "Usuario registrado exitosamente";
            App.SessionUsuarioRegistrado = txtUsuario.Text.ToLower().Trim();

            // actualizar usuarios y permisos
            await Task.Run(() =>
            {
                // These run off the UI thread but are awaited, so the window closes only after
                // both refreshes finish.
                registro.actualizarUsuarios();
                registro.actualizarPermisos();
            });

            // aceptado True
            aceptado = true;
        }

        /* **********************************************************************
           <summary>
              Evento del boton aceptar
              Parametros:
              sender = valor del objeto que dispara el evento
              e = argumentos del evento
           </summary>
        ********************************************************************** */
        private async void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await registrarUsuario();
                // The window closes only when registrarUsuario completed without throwing.
                winPadre.Close();
            }
            catch (Exception err)
            {
                winPadre.manejoError(err, sender, e);
                aceptado = false;
            }
        }
    }
}
