/*
 * A WPF user control lets the user pick a client or supplier. Search queries the table named by
 * listado for Id, Codigo and NombreEmpresa, and a double click on a grid cell shows that record's
 * details, preferred price and seller code. Accept and Cancel both store the chosen validation
 * name. The chosen id and validation name live in static fields, so callers read them through the
 * static getters after the control closes, and the values carry over to later instances until
 * overwritten.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using libOpravy;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for ucSeleccionaCliente.xaml
    /// </summary>
    public partial class ucSeleccionaCliente : UserControl
    {
        /// <summary>
        /// Static, so the value outlives the control and is shared by all instances; it is written
        /// only by a double click on a grid cell.
        /// </summary>
        static string idSeleccionado = "";
        /// <summary>
        /// Written by both Accept and Cancel, so obtenerNombreValidacion returns the combo text
        /// whichever button closed the dialog.
        /// </summary>
        static string nombreValidacion = string.Empty;
        static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Serves both as the table name in the search query and as the switch in
        /// llenarDatosCliente, where "proveedores" selects the supplier lookup and any other value
        /// the client lookup.
        /// </summary>
        string listado = "";

        clsRegistro registro = new clsRegistro();

        public ucSeleccionaCliente()
        {
            InitializeComponent();
        }


        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            App.SessionBotonDialogo = "Aceptar";
            nombreValidacion = CmbNombreValidacion.Text;
        }

        /// <summary>
        /// The details text is hidden before each search so old details are not shown beside new
        /// results. obtenerProveedores runs synchronously, and its errors are only logged.
        /// </summary>
        private async void btnBuscarElemento_Click(object sender, RoutedEventArgs e)
        {
            txtDatosCliente.Visibility = Visibility.Hidden;
            try
            {
                obtenerProveedores(txtBuscarElemento.Text);

            }
            catch (Exception ex)
            {
                logger.Error("Error al cargar la lista de clientes", "ucSeleccionaCliente");
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            nombreValidacion = CmbNombreValidacion.Text;
        }

        private void CmbNombreValidacion_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void CmbNombreValidacion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbPrecioPreferente_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbRuta_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void cmbRuta_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void CmbVerificarExistencias_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void CmbVerificarExistencias_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void lstListaClientes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            { 
                // Walks up from the clicked element to its nearest Control ancestor. The handler
                // goes on only if that is a DataGridCell, so clicks elsewhere in the grid do
                // nothing. If no Control is found, dep is null and the exception is swallowed
                // below.
                DependencyObject dep = (DependencyObject)e.OriginalSource;

                // iteratively traverse the visual tree
                while ((dep != null) && !(dep is Control))
                {
                    dep = VisualTreeHelper.GetParent(dep);
                }

                string type = dep.GetType().Name;
                if (type != "DataGridCell")
                    return;
                // Items are DbDataRecord because obtenerProveedores binds a list of records.
                // Ordinals 0, 1 and 2 follow the SELECT order Id, Codigo, NombreEmpresa, so
                // changing that order changes what is read here.
                var row = (System.Data.Common.DbDataRecord)lstListaClientes.SelectedItem;

                string id = row.GetString(0);
                idSeleccionado = id;
                string codigo = row.GetString(1);
                string nombre = row.GetString(2);

                lstListaClientes.Visibility = Visibility.Collapsed ;
                llenarDatosCliente(id, codigo, nombre);
                txtDatosCliente.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {

            }
        }

        private void lstListaClientes_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }
        private void txtBuscarElemento_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            
        }
         
        private void txt_GotFocus(object sender, RoutedEventArgs e)
        {
           
        }

        private void txtVendedor_GotFocus(object sender, RoutedEventArgs e)
        {
           
        }

        /// <summary>
        /// The search text is selected and focused, so typing replaces the previous search.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            llenarCombos();
            txtBuscarElemento.SelectAll();
            txtBuscarElemento.Focus();
        }

        private void llenarCombos()
        {
            // Preferred price levels 1 to 5; llenarDatosCliente selects one of them by the
            // record's PrecioPreferente value.
            cmbPrecioPreferente.Items.Add(1);
            cmbPrecioPreferente.Items.Add(2);
            cmbPrecioPreferente.Items.Add(3);
            cmbPrecioPreferente.Items.Add(4);
            cmbPrecioPreferente.Items.Add(5);

            CmbNombreValidacion.Items.Add("C01 - Requisicion");
            CmbNombreValidacion.Items.Add("C02 - Cotizacion");
        }

        private void llenarDatosCliente(string id, string codigo, string nombre)
        {
            try
            {
                // Both branches show id, code and name on three lines; they differ only in which
                // lookup supplies the price level and seller code.
                if (listado == "proveedores")
                {
                    txtDatosCliente.Text = id + Environment.NewLine + codigo + Environment.NewLine + nombre;
                    efProveedores proveedor = registro.obtenerProveedorSeleccionado(id);
                    cmbPrecioPreferente.SelectedItem = proveedor.PrecioPreferente;
                    txtVendedor.Text = proveedor.CodigoVendedor;
                }
                else
                {
                    txtDatosCliente.Text = id + Environment.NewLine + codigo + Environment.NewLine + nombre;
                    efClientes clientes = registro.obtenerClienteSeleccionado(id);
                    cmbPrecioPreferente.SelectedItem = clientes.PrecioPreferente;
                    txtVendedor.Text = clientes.CodigoVendedor;
                }
                    
            }
            catch (Exception ex)
            {
                logger.Error("Error al cargar los datos de un cliente seleccionado");
            }
        }

        private void obtenerProveedores(string filtro)
        {
            clsRegistro registro = new clsRegistro();

            // Connections are looked up by the session company id, and the first decrypted entry's
            // Usuario is used.
            List<modConexiones> credenciales = clsComun.conexion(App.SessionIdEmpresa);
            List<modConexiones> conexiones = clsHelpers.desencriptarConexiones(credenciales);

            string condicion = String.Format("WHERE NombreEmpresa LIKE '%{0}%' OR Codigo LIKE '%{0}%'", filtro);
            
            // Non-empty search text is turned into a NombreEmpresa LIKE clause with single quotes
            // doubled; if listado is neither "clientes" nor "proveedores", the filter is dropped.
            // Empty text leaves filtro "", so every row is returned.
            if (filtro != "")
            {
                if (listado == "clientes")
                    filtro = String.Format("WHERE NombreEmpresa LIKE '%{0}%'", filtro?.Replace("'", "''"));

                else if (listado == "proveedores")
                    filtro = String.Format("WHERE NombreEmpresa LIKE '%{0}%'", filtro?.Replace("'", "''"));
                else
                    filtro = "";
                    
                                    
            }

            string prefijo = "Tabla.";
            clsAD<efPermisos> conexion = new clsAD<efPermisos>(conexiones[0].Usuario, App.SessionModeloSesion, false);
            // For example, listado "clientes" and the text "Ana" give SELECT Id,Codigo,
            // NombreEmpresa FROM Tabla.clientes WHERE NombreEmpresa LIKE '%Ana%'.
            string instruccionSQL = String.Format("SELECT Id,Codigo, NombreEmpresa FROM {0}{1} {2}", prefijo, listado, filtro);
            using System.Data.Common.DbDataReader datos = conexion.lectura(instruccionSQL);
            
            // The rows are copied before the reader, and with it its connection, is closed.
            lstListaClientes.ItemsSource = datos.Cast<System.Data.Common.DbDataRecord>().ToList();
            lstListaClientes.Visibility = Visibility.Visible;
        }
       
        /// <summary>
        /// Returns the id from the most recent grid double click in any instance, or "" if none has
        /// happened since the class was loaded.
        /// </summary>
        public static string obtenerIdSeleccionado()
        {
            
            return idSeleccionado;
        }

       
        /// <summary>
        /// Returns the combo text stored by the last Accept or Cancel in any instance, or an empty
        /// string if neither has run.
        /// </summary>
        public static string obtenerNombreValidacion()
        {

            return nombreValidacion;
        }
    }
}
