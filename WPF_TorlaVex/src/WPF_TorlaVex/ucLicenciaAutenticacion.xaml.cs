/*
 * Collects a license number inside a MaterialDesign DialogHost and also lets the user request a
 * trial license. Accepting stores non-empty text in App.SessionNumeroLicencia, records the pressed
 * button in App.SessionBotonDialogo and closes the dialog. The trial link hides itself and shows a
 * progress bar. It then gets a token on a background thread, requests a trial license for the
 * email given to the constructor, and shows a result message.
 */
using libOpravy;
using MaterialDesignThemes.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading.Tasks;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Lógica de interacción para ucLicenciaAutenticacion.xaml
    /// </summary>
    public partial class ucLicenciaAutenticacion : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Email used for the trial license request; it stays empty when the parameterless
        /// constructor is used.
        /// </summary>
        private string email = string.Empty;
        public ucLicenciaAutenticacion()
        {
            InitializeComponent();
        }

        public ucLicenciaAutenticacion(string email)
        {
            this.email = email;
            InitializeComponent();
        }

        private async void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            await aceptar();
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // Code that opens the dialog reads this session value after closing to tell a cancel
            // from an accept.
            App.SessionBotonDialogo = "Cancelar";
            DialogHost.CloseDialogCommand.Execute(this, this);
        }

        private void Tabulador(object sender, KeyEventArgs e)
        {
            UIElement keyDownedElement = e.OriginalSource as UIElement;
            // Enter acts like Tab here: focus moves to the next control, and marking the key
            // handled stops any other handling of it.
            if (e.Key == Key.Enter)
            {
                e.Handled = true;
                keyDownedElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void txtLicencia_GotFocus(object sender, RoutedEventArgs e)
        {
            txtLicencia.SelectAll();
        }

        private async Task aceptar()
        {
            ButtonProgressAssist.SetIsIndeterminate(btnAceptar, true);
            String numeroLicencia = txtLicencia.Text;

            // Empty text leaves whatever license number the session already held.
            if (numeroLicencia.Length > 0)
                App.SessionNumeroLicencia = numeroLicencia;

            App.SessionBotonDialogo = "Aceptar";
            DialogHost.CloseDialogCommand.Execute(this, this);
            ButtonProgressAssist.SetIsIndeterminate(btnAceptar, false);

        }

        private async void Hyperlink_RequestNavigate(object sender, RoutedEventArgs e)
        {
            txtHyperlink.Visibility = Visibility.Hidden;

            lblAvisoPrueba.Visibility= Visibility.Visible;
            progressBar.Visibility = Visibility.Visible;

            string response = "";
            // The API calls run on a worker thread so the UI stays responsive, and only the local
            // string is written there. Controls are updated after the await, back on the UI
            // thread.
            await Task.Run(() =>
            {
                try
                {
                    clsClienteApi<efUsuarios> api = new clsClienteApi<efUsuarios>(App.SessionRutasApi);

                    string token = api.obtenerToken(
                        clsHelpers.desEncriptarAES("Mgf8ydnpvC/YZB1LrfyvKQ=="),
                        clsHelpers.desEncriptarAES("Y+E7f45JR0pZygei3DATBQ=="),
                        "0");

                    response = api.crearLicenciaPrueba(token, email);
                    // Whatever the API returns, a completed request shows this fixed confirmation.
                    response = "El número de licencia se envió al correo electrónico";
                }
                catch (Exception)
                {
                    // Any exception from the token or license call ends in this generic retry
                    // message.
                    response = "Ocurrió un error intentelo de nuevo mas tarde";
                }
            });    

            progressBar.Visibility = Visibility.Hidden;
            lblAvisoPrueba.Text = response;
        }
    }
}
