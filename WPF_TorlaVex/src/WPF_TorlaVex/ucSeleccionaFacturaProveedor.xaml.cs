/*
 * Shows a list of read mails and lets the user pick one: the Accept button, a double-click on a
 * grid cell or the Enter key all call aceptar. aceptar stores the selected row index in a static
 * field, closes the enclosing DialogHost and sets App.SessionBotonDialogo to "Aceptar". The caller
 * reads the choice afterwards through the static obtenerIndex, so every instance shares that
 * value.
 */
using MaterialDesignThemes.Wpf;
using NLog;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for ucSeleccionaFacturaProveedor.xaml
    /// </summary>
    public partial class ucSeleccionaFacturaProveedor : UserControl
    {
        /// <summary>
        /// Static, so it outlives the control and holds the index from the most recent aceptar call
        /// on any instance.
        /// </summary>
        private static int index;
        private clsRegistro registro = new clsRegistro();
        private static Logger logger = LogManager.GetCurrentClassLogger();
                
        public ucSeleccionaFacturaProveedor(List<libOpravy.modCorreoLeido> correos)
        {
            InitializeComponent();
            lstListaClientes.ItemsSource = correos;
        }

        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            aceptar();
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
        }

        private void lstListaClientes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Walks up the visual tree from the clicked element to the nearest Control. Only a
            // DataGridCell accepts, so a double-click on a header or empty space does nothing.
            var originalSource = (DependencyObject)e.OriginalSource;
            while ((originalSource != null) && !(originalSource is Control))
            {
                originalSource = VisualTreeHelper.GetParent(originalSource);
            }

            var controlTypeName = originalSource.GetType().Name;
            if (controlTypeName == "DataGridCell")
            {
                aceptar();
            }
        }

        private void lstListaClientes_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                aceptar();
        }

        private void aceptar()
        {
            try
            {
                // The index is stored before the check. With no selection, SelectedIndex is -1,
                // the dialog stays open, and obtenerIndex then returns -1.
                index = lstListaClientes.SelectedIndex;
                if (index < 0) return;
                DialogHost.CloseDialogCommand.Execute(this, this);
                App.SessionBotonDialogo = "Aceptar";
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns 0 before any aceptar call (static int default), -1 after an attempt with no
        /// selection, and the chosen row otherwise.
        /// </summary>
        public static int obtenerIndex()
        {
            return index;
        }

    }
}
