/*
 * Lists documents in a grid and removes the selected ones. Removal gathers the IdEmpresa of each
 * selected row and sets Estatus 0 on every listed document with one of those values. Documents
 * with a non-empty Id are also deleted through clsDocumentos, and the grid is then rebound to the
 * documents whose Estatus is not 0. The list is a public static field, so the constructor and each
 * removal replace the one list that every instance shares. A successful removal sets
 * App.SessionBotonDialogo to "Aceptar". Enter or a double-click on a cell closes the enclosing
 * DialogHost.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using libOpravy;
using MaterialDesignThemes.Wpf;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Lógica de interacción para ucEliminarClientesDocumento.xaml
    /// </summary>
    public partial class ucEliminarClientesDocumento : UserControl
    {
        private clsRegistro registro = new clsRegistro();
        /// <summary>
        /// Static and public, so it outlives the control and still holds the last filtered list.
        /// </summary>
        public static List<efDocumento> documentos = new List<efDocumento>();
        public ucEliminarClientesDocumento(List<efDocumento> _doc)
        {
            InitializeComponent();
            documentos = new List<efDocumento>();
            // Keeps the caller's list by reference, so the Estatus changes in eliminar show on the
            // caller's objects. Filtering later assigns a new list and leaves the caller's list
            // unchanged.
            documentos = _doc;
            cargarDataTable();
        }

        private void barAvance_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnBuscarArticulo_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
        }

        private void lstListaArticulos_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                seleccionarArticulo();
        }

        private void lstListaArticulos_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Climbs from the clicked element to its nearest Control ancestor; only a DataGridCell
        /// closes the dialog, so double-clicks on headers or empty grid space are ignored.
        /// </summary>
        private void lstListaArticulos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DependencyObject parent = (DependencyObject)(e.OriginalSource);
            while (!(parent is Control)) 
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            
            string tagType = parent.GetType().Name;
            if (tagType != "DataGridCell") return;

            this.seleccionarArticulo();        
        }

        private void txtBuscarArticulo_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void txtBuscarArticulo_KeyUp(object sender, KeyEventArgs e)
        {

        }


        /// <summary>
        /// Makes one column per public property of efDocumento, using each property's name and
        /// type, and one row per item. The values array can be reused because Rows.Add copies the
        /// values into the new row.
        /// </summary>
        public DataTable toDataTable(List<efDocumento> data)
        {
            PropertyDescriptorCollection props =
                TypeDescriptor.GetProperties(typeof(efDocumento));
            DataTable table = new DataTable();
            for (int i = 0; i < props.Count; i++)
            {
                PropertyDescriptor prop = props[i];
                table.Columns.Add(prop.Name, prop.PropertyType);
            }
            object[] values = new object[props.Count];
            foreach (var item in data)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = props[i].GetValue(item);
                }
                table.Rows.Add(values);
            }
            return table;
        }


        private void cargarDataTable()
        {
            try
            {
                // The grid keeps this list as its source; eliminar replaces the field and
                // rebinds the grid to the new list.
                lstListaArticulos.ItemsSource = documentos;

            }
            catch (Exception ex)
            {
            }

        }

        private void seleccionarArticulo()
        {
            // Closes the nearest DialogHost, with this control as both the command parameter and
            // the target.
            DialogHost.CloseDialogCommand.Execute(this, this);
        }

        private void btnEliminarSeleccionados_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                eliminar();
                // Reached only when eliminar throws nothing; any exception is reported and the
                // flag stays unset.
                App.SessionBotonDialogo = "Aceptar";

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Example: if the selected rows carry IdEmpresa "A" and "B", every listed document with
        /// "A" or "B" gets Estatus 0, not only the selected rows. Those with an empty Id leave the
        /// list without any database call.
        /// </summary>
        private void eliminar()
        {
            clsDocumentos<efDocumento> bd = new clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);

            List<string> idEmpresa = new List<string>();

            // Duplicates are kept, so an IdEmpresa selected twice is processed twice and its
            // documents reach bd.eliminar twice.
            for (int i = 0; i < lstListaArticulos.SelectedItems.Count; i++)
            {
                efDocumento doc = (efDocumento)lstListaArticulos.SelectedItems[i];
                string _idemp = doc.IdEmpresa;
                idEmpresa.Add(_idemp);
                
            }
            
            foreach (string _dt in idEmpresa)
            {
                // Only the items are changed during enumeration, not the list itself, so the
                // foreach can run safely.
                foreach (efDocumento in_doc in documentos)
                {
                    if (in_doc.IdEmpresa == _dt)
                    {
                        {
                            in_doc.Estatus = 0;
                            if (in_doc.Id != "")
                                bd.eliminar(in_doc);
                        }
                        
                    }
                }
            }

            List<efDocumento> _doc = new List<efDocumento>();

            // Keeps every document not marked 0, whether or not it came from the selection.
            foreach (efDocumento _d in documentos)
            {
                if (_d.Estatus != 0)
                    _doc.Add(_d);
            }

            documentos = new List<efDocumento>();
            documentos = _doc;
            lstListaArticulos.ItemsSource = documentos;
        }
    }

}
