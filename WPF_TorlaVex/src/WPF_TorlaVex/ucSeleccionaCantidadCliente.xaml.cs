/*
 * A WPF user control shows a grid of rows, each with a CantidadCapturada cell where the user types
 * a quantity. It has two modes, chosen by the constructor. Given documents and an article, it
 * fills the grid either from a query joining output documents to their clients (when the first
 * document's NombreTabla is "salida") or from the documents' own properties plus an empty quantity
 * column. Given breakdown records, it enters edit mode and adds each row's company name and client
 * Adicional1. On accept, edit mode writes each typed quantity back to its stored breakdown; the
 * other mode copies the grid into the public cantidad table for the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.EntityFrameworkCore.Infrastructure;
using libOpravy;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for ucSeleccionaCantidadCliente.xaml
    /// </summary>
    public partial class ucSeleccionaCantidadCliente : UserControl
    {

        clsRegistro registro = new clsRegistro();


        List<efDocumento> documentos = new List<efDocumento>();
        List<efDesglose> desglose = new List<efDesglose>();
        efArticulos articulo = new efArticulos();
       /// <summary>
       /// Filled only by aceptar outside edit mode, as a detached copy of the grid rows made by
       /// DataView.ToTable, with CantidadCapturada holding the text the user typed.
       /// </summary>
       public DataTable cantidad { get; set; } = new DataTable();
        /// <summary>
        /// Set only by the breakdown constructor; it decides which branch aceptar takes.
        /// </summary>
        bool editar = false;

        /// <summary>
        /// Creation mode. cargarTabla reads documentos[0] inside its try, so an empty list throws
        /// there, the exception is swallowed and the grid stays empty.
        /// </summary>
        public ucSeleccionaCantidadCliente(List<efDocumento> _doc, efArticulos _art)
        {
            InitializeComponent();
            documentos = _doc;
            articulo = _art;
            txtDescripcion.Text = articulo.Descripcion;
            cargarTabla();
            // The first row is selected and seleccionarColumna then moves focus into it, so the
            // user can start typing at once.
            lstListaArticulos.SelectedIndex = 0;
            seleccionarColumna();
           
        }

        /// <summary>
        /// Edit mode. desglose[0] is read here outside any try, so an empty list makes the
        /// constructor itself throw.
        /// </summary>
        public ucSeleccionaCantidadCliente(List<efDesglose> _doc)
        {
            InitializeComponent();
            editar = true;
            desglose = _doc;
            txtDescripcion.Text = desglose[0].Descripcion;
            editarDesgloses();
            lstListaArticulos.SelectedIndex = 0;
            seleccionarColumna();
            
        }


        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                aceptar();
                App.SessionBotonDialogo = "Aceptar";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// Set on key down and consumed on key up, so focus moves only after the Enter key has been
        /// fully handled by the list.
        /// </summary>
        bool enfocarAceptar = false;
        private void lstListaArticulos_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter triggers the jump only when the last row is selected; on earlier rows it is
            // left to the list's own handling.
            if (lstListaArticulos.SelectedIndex == lstListaArticulos.Items.Count - 1)
                if (e.Key == Key.Enter)
                    enfocarAceptar = true;
           
        }

        private void lstListaArticulos_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (enfocarAceptar)
                {
                    enfocarAceptar = false;
                    // Selection returns to the first row before focus moves to Accept, so a later
                    // return to the grid starts at the top.
                    lstListaArticulos.SelectedIndex = 0;
                    seleccionarColumna();
                    btnAceptar.Focus();
                   
                   
                }
            }
            catch
            {

            }
        }

        private void seleccionarColumna()
        {
            try
            {
                lstListaArticulos.Focus();
                // Focus goes to the list first, then MoveFocus(Next) steps to the next focusable
                // element inside it, which places the caret in the grid rather than on the list
                // frame.
                lstListaArticulos.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
              
            }
            catch (Exception ex)
            {

            }
        }

       


        /// <summary>
        /// Both branches cast ItemsSource to DataView. If loading failed before ItemsSource was
        /// assigned, the cast yields null and ToTable throws. btnAceptar_Click catches that, shows
        /// the message and leaves SessionBotonDialogo unset.
        /// </summary>
        private void aceptar()
        {
            if (editar)
            {
                DataView view = (DataView)lstListaArticulos.ItemsSource;
                DataTable nuevaTabla = view.ToTable();

                clsDocumentos<efDesglose> objetoDesglose = new clsDocumentos<efDesglose>(App.SessionConexiones, App.SessionModeloSesion);

                for (int i = 0; i < nuevaTabla.Rows.Count; i++)
                {
                    string idDesglose = nuevaTabla.Rows[i]["Id"].ToString();
                    string nombreTabla = nuevaTabla.Rows[i]["NombreTabla"].ToString();
                    string cantidadCapturada = nuevaTabla.Rows[i]["CantidadCapturada"].ToString();

                    efDesglose des = new efDesglose
                    {
                        Id = idDesglose,
                        NombreTabla = nombreTabla,
                    };
                    // The breakdown is read back by Id and NombreTabla, so only CantidadCapturada
                    // changes in the saved record and other cells edited in the grid are not
                    // written.
                    des = objetoDesglose.consultar(des);
                    try
                    {
                        // A blank or non-numeric entry makes Convert.ToDecimal throw
                        // FormatException, and the row is skipped without saving. For example, ""
                        // leaves the stored quantity unchanged, while "12" saves 12.
                        des.CantidadCapturada = Convert.ToDecimal(cantidadCapturada);
                        objetoDesglose.editar(des);
                    }
                    catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                    {

                    }
                }
            }
            else
            {
                DataView view = (DataView)lstListaArticulos.ItemsSource;
                DataTable nuevaTabla = view.ToTable();
                cantidad = nuevaTabla;
            }
        }

        private void editarDesgloses()
        {
            try
            {
                // Columns mirror efDesglose's properties; IdDocumento and NombreTabla must be
                // among them because the loop below reads them.
                DataTable dt = toDataTable(desglose);
                dt.Columns.Add("NombreEmpresa");
                dt.Columns.Add("Adicional1");

                clsDocumentos<efDocumento> objetoDocumento = new clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    efDocumento doc = new efDocumento
                    {
                        Id = dt.Rows[i]["IdDocumento"].ToString(),
                        NombreTabla = dt.Rows[i]["NombreTabla"].ToString()
                    };
                    doc = objetoDocumento.consultar(doc);
                    dt.Rows[i]["NombreEmpresa"] = doc.NombreEmpresa;
                    // Reads Adicional1 from the clientes table for the row whose Id equals the
                    // document's IdEmpresa. Single quotes are doubled so a value such as O'Neil
                    // stays inside the literal; a null IdEmpresa gives the condition Id = ''.
                    string idProvCli = objetoDocumento.consultar("Adicional1", "clientes", "Id = '" + doc.IdEmpresa?.Replace("'", "''") + "'", "Id"); ;
                    dt.Rows[i]["Adicional1"] = idProvCli;
                }

                // The view is bound only after every row is enriched; any exception above leaves
                // ItemsSource unset.
                lstListaArticulos.ItemsSource = dt.DefaultView;
            }
            catch (Exception ex)
            {

            }
        }

        
        private void cargarTabla()
        {
            try
            {
                // Only the first document's table name is checked, so the whole list is treated as
                // one kind.
                if (documentos[0].NombreTabla == "salida")
                {   
                    List<string> ids = new List<string>();
                    foreach (var item in documentos)
                        ids.Add(item.Id);

                    string collation = crearCondicion(ids);

                    // The literal '' CantidadCapturada gives every row an empty quantity cell to
                    // fill. Documents whose Estatus is 0 are dropped, and rows are limited to the
                    // ids passed in.
                    string instruccionSQL = string.Format("SELECT '' CantidadCapturada,d.Id,d.NombreEmpresa,c.Rfc, c.Adicional1 FROM Tabla.DocumentoSalida d INNER JOIN Tabla.Clientes c ON c.Id = d.IdEmpresa WHERE d.Estatus NOT LIKE 0 AND d.Id IN ({0})", collation);

                    List<modConexiones> credenciales = App.SessionConexiones;
                    List<modConexiones> conexiones = clsHelpers.desencriptarConexiones(credenciales);
                    // The first decrypted connection's Usuario is used for the query.
                    clsAD<efDesgloseFacturaCompra> conexion = new clsAD<efDesgloseFacturaCompra>(conexiones[0].Usuario, App.SessionModeloSesion, false);
                    DbDataReader datos = conexion.lectura(instruccionSQL);
                    DataTable dt = new DataTable(); 
                    // Load copies every row into the table, so the grid does not depend on the
                    // reader afterwards.
                    dt.Load((IDataReader)datos);

                    lstListaArticulos.ItemsSource = dt.DefaultView;
                }
                else
                {
                    DataTable dt = toDataTable(documentos);
                    // Added as an untyped column that is empty for every row, for the user to fill
                    // in.
                    dt.Columns.Add("CantidadCapturada");
                    lstListaArticulos.ItemsSource = dt.DefaultView;
                }
                  
            }
            catch (Exception ex)
            {

            }
         
        }

        /// <summary>
        /// Builds one column per efDocumento property, typed like the property, and adds one row
        /// per item in list order. A single values array is reused for every row, because Rows.Add
        /// copies the values into the new row.
        /// </summary>
        private DataTable toDataTable(List<efDocumento> data)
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
            foreach (efDocumento item in data)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = props[i].GetValue(item);
                }
                table.Rows.Add(values);
            }
            return table;
        }

        /// <summary>
        /// Same conversion as the efDocumento overload, applied to efDesglose.
        /// </summary>
        private DataTable toDataTable(List<efDesglose> data)
        {
            PropertyDescriptorCollection props =
                TypeDescriptor.GetProperties(typeof(efDesglose));
            DataTable table = new DataTable();
            for (int i = 0; i < props.Count; i++)
            {
                PropertyDescriptor prop = props[i];
                table.Columns.Add(prop.Name, prop.PropertyType);
            }
            object[] values = new object[props.Count];
            foreach (efDesglose item in data)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = props[i].GetValue(item);
                }
                table.Rows.Add(values);
            }
            return table;
        }

        /// <summary>
        /// Joins quoted ids with commas for an IN list, doubling single quotes. For example,
        /// ["A1","B'2"] becomes 'A1','B''2'.
        /// </summary>
        private string crearCondicion(List<string> ids)
        {
            string resultado = string.Empty;
            for (int i = 0; i < ids.Count; i++)
            {
                resultado += string.Format("'{0}'", ids[i]?.Replace("'", "''"));
                if (i < ids.Count - 1)
                    resultado += ",";
            }
            return resultado;
        }
    }
}
