/*
 * Lets a user set a new password from a popup. On accept, the entered password is sent to the API
 * with the stored user id and the latest saved token, and local user records are refreshed when
 * the server confirms. The popup is then closed, while any exception is handed to the popup's
 * error handler and the popup is not closed from here.
 */
using libOpravy;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace WPF_TorlaVex
{
    public partial class ucOlvidePassword : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Host popup, closed after a successful accept and used to report errors.
        /// </summary>
        winPopUp winPadre;
        string idUsuario = string.Empty;
        public ucOlvidePassword(string id, winPopUp winPadre)
        {
            InitializeComponent();
            idUsuario = id;
            this.winPadre = winPadre;
        }

        private async void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await aceptar();
                // The popup closes only if aceptar completes without throwing. A non-"true" result
                // still closes it.
                winPadre.Close();
            }
            catch(Exception ex)
            {
                winPadre.manejoError(ex,sender,e);
            }
        }

        private async Task<string> aceptar()
        {
            clsClienteApi<efUsuarios> api = new clsClienteApi<efUsuarios>(App.SessionRutasApi);
            string resultado= string.Empty;
            clsRegistro registro = new clsRegistro();
            string token = registro.obtenerUltimoToken(string.Empty,string.Empty);
            // The password is read here on the UI thread, because WPF controls cannot be touched
            // from the worker thread below.
            string contrasena = txtPassword.Password;

            // The blocking API call runs on a thread-pool thread so the window stays responsive
            // while it waits.
            await Task.Run(async () =>
            {
                resultado=api.forzarCambioContrasena(token,idUsuario,contrasena);
            });

            // Local user records are refreshed only when the server returns exactly "true". Any
            // other text skips the refresh.
            if (resultado=="true")
            {
                await Task.Run(() =>
                {
                    registro.actualizarUsuarios();
                });
            }
            return resultado;
        }

    }
}
