/*
 * Lets the user pick a new validation state for one or more payment or inventory documents and
 * saves that state on every listed document. The constructor fills the list with the validation
 * names stored for the document type, then selects the state of the first document. Accept runs
 * from the button, Enter or a double click. Accept writes the chosen state into each document in
 * turn and closes the hosting dialog.
 */
using libOpravy;
using MaterialDesignThemes.Wpf;
using NLog;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;


namespace WPF_TorlaVex
{
    /// <summary>
    /// Lógica de interacción para ucCambiarEstado.xaml
    /// </summary>
    public partial class ucCambiarEstado: UserControl
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        clsRegistro registro = new clsRegistro();
        /// <summary>
        /// Ids of the documents to update; the first one decides which state is preselected.
        /// </summary>
        List<string> id = new List<string>();
        /// <summary>
        /// State of the first document when the control opened, used by aceptar to skip saving when
        /// the selection has not changed.
        /// </summary>
        string estadoActual = string.Empty;
        efDocumentoPago pagoActual = new efDocumentoPago();
        efDocumentoInventario inventarioActual = new efDocumentoInventario();
        string documento = string.Empty;

        /// Constructor de la clase
        /// Se agrega la información necesaria para mostrar la ventana
        /// Se llenan los listados
        /// Se seleccionan los elementos indicados por el documento
        /// <param name="idPago"> Id del documento a editar </param>
        /// <param name="_documento"> Tipo de documento enviado a editar </param>
        public ucCambiarEstado(List<string> idPago, string _documento)
        {
            // The list control must exist before it is filled, and it must be filled before
            // seleccionarEstadoActual selects a value, so these calls keep this order.
            InitializeComponent();
            id = idPago;
            documento = _documento;
            llenarListados();
            seleccionarEstadoActual();
        }

        /// Llama proceso aceptar en caso de dar click a aceptar
        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                aceptar();
            }
            catch (Exception ex)
            {
                // Clears the "Aceptar" marker that aceptar sets on entry, so a failed change is
                // not reported as accepted.
                App.SessionBotonDialogo = string.Empty;
                logger.Error(ex, "Error al cambiar el estado del documento");
                MessageBox.Show("No se pudo cambiar el estado: " + ex.Message, "Cambiar estado", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// Cancelar la ventana
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {

        }

        /// Llama proceso aceptar en caso de dar doble click a un item del listado
        private void lstListaClientes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The click source is usually a visual inside a template, so the loop climbs the
                // visual tree to the nearest Control to learn what was clicked.
                DependencyObject dep = (DependencyObject)e.OriginalSource;
                while ((dep != null) && !(dep is Control))
                {
                    dep = VisualTreeHelper.GetParent(dep);
                }

                string name = dep.GetType().Name;
                // Only a double click on a grid cell counts as acceptance; clicks on headers or
                // empty space are ignored.
                if (name != "DataGridCell")
                    return;

                aceptar();
            }
            catch (Exception)
            {

            }
        }

        /// Llama proceso aceptar en caso de dar enter en un item del listado
        private void lstListaClientes_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handled in the preview event so Enter accepts before the list reacts to the key
            // itself.
            if (e.Key == Key.Enter)
            {
                try
                {
                    aceptar();
                }
                catch (Exception)
                {

                }
            }
        }

        /// Llena el listado con los estados de validación del documento
        private void llenarListados()
        {
            clsCatalogos<efValidaciones> cat = new clsCatalogos<efValidaciones>(App.SessionConexiones, App.SessionModeloSesion);
            // Single quotes are doubled for the filter text, so o'k becomes NombreDocumento =
            // 'o''k'; a null type gives an empty name.
            string filtro = string.Format("NombreDocumento = '{0}'", (documento ?? string.Empty).Replace("'", "''"));
            var list = cat.consultar("Validaciones", filtro, "Id");

            foreach (efValidaciones item in list)
            {
                lstEstados.Items.Add(item.Id);
            }
        }

        /// Seleccionar elemento dependiendo del documento enviado y guarda el estado actual
        private void seleccionarEstadoActual()
        {
            if (documento == "pago")
            {
                clsDocumentos<efDocumentoPago> client = new clsDocumentos<efDocumentoPago>(App.SessionConexiones, App.SessionModeloSesion);
                // Requires idPago to hold at least one id; otherwise the indexer throws from the
                // constructor.
                pagoActual = client.consultar(id[0]);
                lstEstados.SelectedItem = pagoActual.NombreValidacion;
                estadoActual = pagoActual.NombreValidacion;
            }
            else if (documento == "inventario")
            {
                clsDocumentos<efDocumentoInventario> client = new clsDocumentos<efDocumentoInventario>(App.SessionConexiones, App.SessionModeloSesion);
                inventarioActual = client.consultar(id[0]);
                lstEstados.SelectedItem = inventarioActual.NombreValidacion;
                estadoActual = inventarioActual.NombreValidacion;
            }
        }

        /// Aceptar cambio de estado
        private void aceptar()
        {
            App.SessionBotonDialogo = "Aceptar";
            // Compares object references, not text. On a match it returns without editing anything
            // or closing the dialog, though the "Aceptar" marker stays set.
            if ((object)estadoActual == lstEstados.SelectedItem)
                return;

            // Document types other than "pago" and "inventario" edit nothing, but the dialog still
            // closes below.
            if (documento == "pago")
            {
                clsDocumentos<efDocumentoPago> documentos = new clsDocumentos<efDocumentoPago>(App.SessionConexiones, App.SessionModeloSesion);

                foreach(string item in id)
                {
                    pagoActual = new efDocumentoPago();
                    pagoActual = documentos.consultar(item);
                    // Needs a selected item; with none, ToString throws before any document is
                    // edited.
                    pagoActual.NombreValidacion = lstEstados.SelectedItem.ToString();
                    // Each document is saved on its own, so if a later edit throws, the earlier
                    // ones stay saved.
                    documentos.editar(pagoActual);
                }
            }

            if (documento == "inventario")
            {
                clsDocumentos<efDocumentoInventario> documentos = new clsDocumentos<efDocumentoInventario>(App.SessionConexiones, App.SessionModeloSesion);

                foreach (string item in id)
                {
                    inventarioActual = new efDocumentoInventario();
                    inventarioActual = documentos.consultar(item);
                    inventarioActual.NombreValidacion = lstEstados.SelectedItem.ToString();
                    documentos.editar(inventarioActual);
                }
            }

            // Closes the enclosing dialog only after every edit has succeeded.
            DialogHost.CloseDialogCommand.Execute(this, this);
        }

        /// Llama proceso aceptar en caso de dar doble click en algun elemento del listado
        private void lstEstados_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DependencyObject dep = (DependencyObject)e.OriginalSource;
                while ((dep != null) && !(dep is Control))
                {
                    dep = VisualTreeHelper.GetParent(dep);
                }

                string name = dep.GetType().Name;
                // Only a double click on an actual list item accepts; clicks on the scrollbar or
                // empty area return early.
                if (name != "ListBoxItem")
                    return;

                aceptar();
            }
            catch (Exception ex)
            {
                App.SessionBotonDialogo = string.Empty;
                logger.Error(ex, "Error al cambiar el estado del documento");
                MessageBox.Show("No se pudo cambiar el estado: " + ex.Message, "Cambiar estado", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
