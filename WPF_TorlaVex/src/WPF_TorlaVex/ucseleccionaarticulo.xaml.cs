/*
 * Lets the user pick an article from search results in a dialog. buscarArticulo binds the list to
 * a data reader returned by clsRegistro.articulosBuscados. The accept button, Enter in the list
 * and a double-click on a row all go through seleccionarArticulo. It stores the first column of
 * the selected row in a static field and closes the dialog. Callers read the choice through
 * idArticuloSeleccionado, with App.SessionBotonDialogo set to "Aceptar" only when a row was read
 * successfully.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MaterialDesignThemes.Wpf;
using System.Data.Common;
using System.Windows.Input;
using System.Windows.Media;

namespace WPF_TorlaVex
{
    public partial class ucSeleccionaArticulo : UserControl
    {
        clsRegistro registro = new clsRegistro();
        /// <summary>
        /// The field is static, so the value outlives the control and keeps the last successful
        /// selection even if a later read fails.
        /// </summary>
        private static string idSeleccionado;
        public ucSeleccionaArticulo(string busqueda)
        {
            InitializeComponent();
            txtBuscarArticulo.Text = busqueda;
            buscarArticulo(busqueda);

            barAvance.Visibility = Visibility.Hidden;
        }

        private void barAvance_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            seleccionarArticulo();
        }

        private void btnBuscarArticulo_Click(object sender, RoutedEventArgs e)
        {
            // The search runs synchronously on the UI thread, so the bar is shown and hidden
            // within this same handler.
            barAvance.Visibility = Visibility.Visible;
            buscarArticulo(txtBuscarArticulo.Text);
            barAvance.Visibility = Visibility.Hidden;
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {

        }

        private void lstListaArticulos_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter) seleccionarArticulo();
        }

        private void lstListaArticulos_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        private void lstListaArticulos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Capturar el campo de la fila seleccionada
            DependencyObject dep = (DependencyObject)e.OriginalSource;
            // Walks up from the clicked element to the first Control ancestor. Only a click inside
            // a ListViewItem selects, so double-clicks on headers or empty space are ignored.
            while ((dep != null) && !(dep is Control))
            {
                dep = VisualTreeHelper.GetParent(dep);
            }
            if (dep == null || dep.GetType().Name != "ListViewItem") return;

            seleccionarArticulo();
        }

        private void txtBuscarArticulo_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void txtBuscarArticulo_KeyUp(object sender, KeyEventArgs e)
        {

        }

        private void buscarArticulo(string busqueda)
        {
            // A null result leaves the current list unchanged.
            DbDataReader datos = registro.articulosBuscados(busqueda);
            if (datos != null)
            {
                this.lstListaArticulos.ItemsSource = datos;
                this.lstListaArticulos.Visibility = Visibility.Visible;
                // The first row is preselected so Enter or accept works without clicking a row
                // first.
                this.lstListaArticulos.SelectedIndex = 0;
            }
        }

        private void seleccionarArticulo()
        {
            try
            {
                // With nothing selected, item is null and GetString throws; a first column that is
                // not a string also throws. Either case clears the button value.
                DbDataRecord item = (DbDataRecord)lstListaArticulos.SelectedItem;
                idSeleccionado = item.GetString(0);
                App.SessionBotonDialogo = "Aceptar";
            }
            catch (Exception)
            {
                App.SessionBotonDialogo = "";
            }
            // The dialog closes in both cases, so SessionBotonDialogo is what tells a real choice
            // from a failed read.
            DialogHost.CloseDialogCommand.Execute(this, this);
        }
        public static string idArticuloSeleccionado()
        {
            return idSeleccionado;
        }
    }
}
