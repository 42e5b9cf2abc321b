/*
 * Home menu variant whose client buttons are guarded by permissions, while the remaining buttons
 * show "under construction" messages in "RootDialog". If the current user's session flag is false,
 * verificarPermiso shows an authentication popup and reads its outcome from App session values. A
 * denial is reported through a snackbar on the MainWindow. A granted client listing is opened
 * through the MainWindow as well.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for ucInicioCE.xaml
    /// </summary>
    public partial class ucInicioCE : UserControl
    {
        private readonly MainWindow ucPadre;

        public ucInicioCE(MainWindow _ucPadre)
        {
            InitializeComponent();
            ucPadre = _ucPadre;
        }

        //Botones del menu
        private async void btnReportes_Click(object sender, RoutedEventArgs e)
        {
            ucMensaje msg = new ucMensaje
            {
                Message = { Text = "Reporteador en construccion..." }
            };
            await DialogHost.Show(msg, "RootDialog");
        }

        //Botones ventanas del menu
        private async void btnCapturaClientesCE_Click(object sender, RoutedEventArgs e)
        {
            // The popup is shown only when the user's own flag is false; otherwise the form opens
            // directly.
            if (!App.SessionPermisosUsuarioActual.ClientesModificar)
            {
                bool autorizado = await verificarPermiso("ClientesModificar");
                if (!autorizado) return;
            }

            ucDatosClienteCE registro = new ucDatosClienteCE("cliente", "");
            await DialogHostEx.ShowDialog(this, registro);
        }

        /// <summary>
        /// Returns true only if the popup left App.SessionResultadoDialogo at "1" and
        /// App.SessionBotonDialogo not equal to "Cancelar".
        /// </summary>
        private async Task<bool> verificarPermiso(string nombrePermiso)
        {
            // The permission name is used both as the key and as the start of the prompt, for
            // example "ClientesModificar permiso necesario".
            ucUsuarioAutenticacion popUp = new ucUsuarioAutenticacion(nombrePermiso, nombrePermiso + " permiso necesario");
            await MaterialDesignThemes.Wpf.DialogHostEx.ShowDialog(this, popUp);
            if (App.SessionResultadoDialogo != "1" || App.SessionBotonDialogo == "Cancelar")
            {
                // Both session values are cleared on denial so the next check starts from empty
                // values.
                App.SessionResultadoDialogo = "";
                App.SessionBotonDialogo = "";
                // The message goes through the MainWindow instance kept in ucPadre.
                ucPadre.MostrarSnackBar("No tienes permiso de " + nombrePermiso);
                return false;
            }

            return true;
        }

        private async void btnListadoClientesCE_Click(object sender, RoutedEventArgs e)
        {
            if (!App.SessionPermisosUsuarioActual.ClientesConsultar)
            {
                bool autorizado = await verificarPermiso("ClientesConsultar");
                if (!autorizado) return;
            }

            // Passes the two strings to the main window, which builds the listing; nothing happens
            // here if the permission check failed.
            await ucPadre.crearFichaGeneralListado("Remitentes", "ListadoClientes");
        }

        private async void btnListadoEnviosCE_Click(object sender, RoutedEventArgs e)
        {
            ucMensaje msg = new ucMensaje
            {
                Message = { Text = "Listado de envios en construccion..." }
            };
            await DialogHost.Show(msg, "RootDialog");
        }

        private async void btnCapturaEnviosCE_Click(object sender, RoutedEventArgs e)
        {
            ucMensaje msg = new ucMensaje
            {
                Message = { Text = "Captura de envios en construccion..." }
            };
            await DialogHost.Show(msg, "RootDialog");
        }
    }
}
