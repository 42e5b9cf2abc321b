/*
 * A password-change dialog: the accept handler checks that both password boxes are filled and
 * disables the buttons with a progress indicator. It then awaits cambiarContrasena, which sends
 * the old and new passwords through an API client on a worker thread and then runs
 * actualizarUsuarios on another. On success it sets App.SessionBotonDialogo to "Exito" and closes
 * the DialogHost dialog; on failure it logs the error and shows a message box.
 */
using libOpravy;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace WPF_TorlaVex
{
   public partial class ucCambioContrasena : UserControl
   {
      static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
      public ucCambioContrasena(){
         InitializeComponent();
      }
      private void btnCancelar_Click(object sender, RoutedEventArgs e)
      {
      }
      private async void btnAceptar_Click(object sender, RoutedEventArgs e){
         try{
            // Returns before the buttons are disabled, so an empty field leaves the dialog
            // unchanged.
            if ((txtContraseñaAnterior.Password.ToString() == "" || txtContraseñaNueva.Password.ToString() == ""))
               return;
            MaterialDesignThemes.Wpf.ButtonProgressAssist.SetIsIndeterminate(btnAceptar, true);
            btnAceptar.IsEnabled = false;
            btnCancelar.IsEnabled = false;
            await cambiarContrasena();
            App.SessionBotonDialogo = "Exito";
            MaterialDesignThemes.Wpf.DialogHost.CloseDialogCommand.Execute(this, this);
         } catch (Exception ex){
            logger.Error(ex, "btnAceptar_Click, ucCambioContrasena");
            MessageBox.Show("No se pudo cambiar la contraseña: " + ex.Message, "Cambiar contraseña", MessageBoxButton.OK, MessageBoxImage.Error);
         }
         // Runs after success and after an error alike, so the buttons are always restored; after
         // an error the dialog stays open.
         MaterialDesignThemes.Wpf.ButtonProgressAssist.SetIsIndeterminate(btnAceptar, false);
         btnAceptar.IsEnabled = true;
         btnCancelar.IsEnabled = true;
      }
      private async Task cambiarContrasena(){
         clsClienteApi<efUsuarios> api = new clsClienteApi<efUsuarios>(App.SessionRutasApi);
         clsRegistro registro = new clsRegistro();
         string token = registro.obtenerUltimoToken("", "");
         // Passwords are read here on the UI thread, because the Task.Run lambdas below cannot
         // touch the PasswordBox controls.
         string anterior = txtContraseñaAnterior.Password, nueva = txtContraseñaNueva.Password;
         await Task.Run(() => {
            api.cambiarContrasena(token, anterior, nueva);
         });
         clsRegistro clregistro = new clsRegistro();
         // Runs only if the password call did not throw; an exception there skips this step and
         // reaches the click handler's catch.
         await Task.Run(() => {
            clregistro.actualizarUsuarios();
         });
      }
   }
}
