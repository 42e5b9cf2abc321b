/*
 * Confirmation control for a Material Design dialog host: its accept button records "Aceptar" in a
 * shared App field, then closes the enclosing dialog.
 */
using MaterialDesignThemes.Wpf;
using System.Windows;
using System.Windows.Controls;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for ucConfirmacion.xaml
    /// </summary>
    public partial class ucConfirmacion : UserControl
    {
        public ucConfirmacion()
        {
            InitializeComponent();            
        }

        public ucConfirmacion(double size)
        {
            InitializeComponent();
            // Message exists only after InitializeComponent has loaded the markup, so the font
            // size is set afterwards.
            Message.FontSize = size;
        }

        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {            
            App.SessionBotonDialogo = "Aceptar";
            // Executed with this control as the target, so the close command routes up to the
            // enclosing DialogHost.
            DialogHost.CloseDialogCommand.Execute(this, this);
        }
    }
}
