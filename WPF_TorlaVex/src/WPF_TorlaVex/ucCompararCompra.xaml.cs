/*
 * Lets the user match the lines of a purchase with the lines of the supplier invoices linked to
 * it, so each invoice line gets an article and each purchase line and article gets the supplier's
 * code. On construction it first copies codes already in the article catalog onto the purchase
 * lines, then fills both grids from SQL readers. It then tries an automatic match by description
 * words, total and quantity, and refills the grids. Manual matching takes the selected row of each
 * grid. Both grids show only rows still unmatched, so any change followed by a refill removes the
 * matched rows.
 */
using libOpravy;

using System;
using System.Data.Common;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Linq;
using System.Collections.Generic;
using System.Printing;
using System.Runtime.CompilerServices;
using libTimbradoSelvenix;
using NLog;
using System.Net.NetworkInformation;
using WPF_TorlaVex;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Lógica de interacción para ucCompararCompra.xaml
    /// </summary>
    /// 
    public partial class ucCompararCompra : UserControl
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Id of the purchase document; every query and update in this control is limited to it.
        /// </summary>
        string id;
        clsRegistro registro = new clsRegistro();

        //METODOS INICIALES DEL COMPONENTE
        public ucCompararCompra(string idCompra)
        {
            InitializeComponent();
            id = idCompra;

            // Runs before the grids are filled, so purchase lines whose article already carries a
            // supplier code receive it and are not listed as unmatched.
            verificarCodigosProveedor(idCompra);

            //Mientras TANTO
            lstDesgloseCompra.Visibility = Visibility.Hidden;
            // The grids stay hidden while relacionarAutomaticamente moves SelectedIndex through
            // every purchase row, and are shown again once it has refilled them.
            lstDesgloseFacturaCompra.Visibility = Visibility.Hidden;

            llenarListados();
            // Needs llenarListados first, because it walks the rows currently bound to
            // lstDesgloseCompra.
            relacionarAutomaticamente();

            //Mientras TANTO
            lstDesgloseCompra.Visibility = Visibility.Visible;
            lstDesgloseFacturaCompra.Visibility = Visibility.Visible;


        }
        //Aceptar de la ventana
        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            aceptar();
        }
        //CANCELAR DE LA VENTANA
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
        }
        //DOBLE CLICK A UNA FILA DEL LISTADO
        private void lstListaClientes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Climbs the visual tree from the clicked element to the nearest Control, so a double
            // click on a cell's inner text resolves to its DataGridCell; clicks on headers or
            // other parts resolve to another type and are ignored.
            DependencyObject dep = (DependencyObject)e.OriginalSource;
            while (!(dep is Control))
            {
                dep = VisualTreeHelper.GetParent(dep);
            }


            string name = dep.GetType().Name;
            if (name != "DataGridCell")
                return;
            aceptar();
        }
        private void lstListaClientes_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the list triggers the same accept as a double click on a cell.
            if (e.Key == Key.Enter)
                aceptar();
        }

        //METODOS DE COMPORTAMIENTO

        //LLENA TODOS LOS GRIDS
        private void llenarListados()
        {
            // Both methods return open readers that are bound directly as ItemsSource; each query
            // applies its search box's text as a filter.
            var desgloseCompra = obtenerDesgloseCompra(id);
            var desgloseFacturaCompra = obtenerDesgloseFacturaCompra(id);

            lstDesgloseCompra.ItemsSource = desgloseCompra;
            lstDesgloseFacturaCompra.ItemsSource = desgloseFacturaCompra;

            //Cuando los listados estan llenos pero sin concidencias
            if (lstDesgloseCompra.Items.Count == 0 && lstDesgloseFacturaCompra.Items.Count == 0)
            {
                App.SessionResultadoDialogo = "Todos los artículos ya están relacioanados";
            }
        }

        //Metodo aceptar de la ventana
        private void aceptar()
        {
        }

        //Crea codigosProveedor por documento que no tengan 
        private void verificarCodigosProveedor(string idCompra)
        {
            // For each line of the purchase with no supplier code, looks up its article and, if
            // the article has codes, re-reads the line by Id and saves the codes on it. The loop
            // returns at the first line that already has a code, and any exception is swallowed so
            // the constructor goes on.
            try
            {
                var dcProcedimientos = new clsDocumentos<efDesgloseCompra>(App.SessionConexiones, App.SessionModeloSesion);
                string condicion = $"IdDocumento = '{escaparLiteral(idCompra)}'";
                var desglose = dcProcedimientos.consultar("desgloseCompra", condicion, "");
                var catalogoArticulos = new clsCatalogos<efArticulos>(App.SessionConexiones, App.SessionModeloSesion);
                for (int i = 0; i < desglose.Count; i++)
                {
                    if (desglose[i].CodigosProveedor != "") return;
                    var idArticulo = desglose[i].IdArticulo;
                    var articulo = catalogoArticulos.consultar(idArticulo);
                    if (articulo.CodigosProveedor != "")
                    {
                        var itemDesglose = dcProcedimientos.consultar(desglose[i].Id);
                        itemDesglose.CodigosProveedor = articulo.CodigosProveedor;
                        dcProcedimientos.editar(itemDesglose);
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }

        //Obtiene dataRow de desglose de compra 
        private DbDataReader obtenerDesgloseCompra(string id)
        {
            //Sacamos las conexiones 
            List<modConexiones> conexiones = App.SessionConexiones;
            //Desencriptamos la contraseña de la base de datos
            List<modConexiones> _conexiones = clsHelpers.desencriptarConexiones(conexiones);
            // Uses the user of the first connection after decryption.
            var dcProcedimientos = new clsAD<efDesgloseFacturaCompra>(_conexiones[0].Usuario, App.SessionModeloSesion);

            //Consulta que regresa el listado completo
            string script = $"SELECT d.id,idArticulo,a.Descripcion,d.CodigosProveedor FROM Tabla.DesgloseCompra d INNER JOIN Tabla.articulos a ON a.Id = d.IdArticulo WHERE IdDocumento = '{escaparLiteral(id)}' AND d.CodigosProveedor=''   AND a.Descripcion LIKE '%{escaparLiteral(txtBuscarCompra.Text)}%' ORDER BY a.Descripcion ASC, d.CodigosProveedor DESC";

            // Lists the purchase's lines whose CodigosProveedor is still empty and whose article
            // description contains the text of txtBuscarCompra, ordered by description; an empty
            // search box gives LIKE '%%', which keeps every line.
            var dataRow = dcProcedimientos.lectura(script);
            return dataRow;
        }

        //Obtiene dataRow de desglose de facturacompra 
        private DbDataReader obtenerDesgloseFacturaCompra(string id)
        {
            //Sacamos las conexiones 
            List<modConexiones> conexiones = App.SessionConexiones;
            //Desencriptamos la contraseña de la base de datos
            List<modConexiones> _conexiones = clsHelpers.desencriptarConexiones(conexiones);
            var dcProcedimientos = new clsAD<efDesgloseFacturaCompra>(_conexiones[0].Usuario, App.SessionModeloSesion);

            //Consulta que regresa el listado completo
            string script = $"SELECT dc.Id,CodigosProveedor,Descripcion FROM Tabla.DocumentoFacturaCompra d INNER JOIN Tabla.DesgloseFacturaCompra dc ON dc.IdDocumento = d.Id AND d.IdVentaCompra = '{escaparLiteral(id)}' WHERE IdArticulo='' AND dc.Descripcion LIKE '%{escaparLiteral(txtBuscarFactura.Text)}%' ORDER BY Descripcion";

            // Returns lines of every invoice document whose IdVentaCompra is this purchase and
            // whose IdArticulo is still empty, filtered by txtBuscarFactura in the same way.
            var dataRow = dcProcedimientos.lectura(script);
            return dataRow;
        }

        // relaciona en lasListas seleccionadas
        private void btnRelacionarArticulos_Click(object sender, RoutedEventArgs e)
        {

            // Any failure is swallowed; edits already saved before the failure stay saved.
            try
            {
                relacionarArticulos();
            }catch(Exception)
            {

            }
        }

        //Metodo para realizar la relacion de los artículos
        private void relacionarArticulos()
        {
            //Obtenemos los valores dubplicacos del listado desgloseCompra
            var ar1 = (DbDataRecord)lstDesgloseCompra.SelectedItem;
            // The cast and the column reads throw if either grid has no selected row, and the
            // click handler catches that.
            string idArticulo = ar1["IdArticulo"].ToString();
            string idDesgloseCompra = ar1["Id"].ToString();

            //Obtenemos los valores dubplicacos del listado desgloseFacturaCompra
            var ar2 = (DbDataRecord)lstDesgloseFacturaCompra.SelectedItem;
            // The invoice line's supplier code is what gets copied to the article and to the
            // purchase line.
            string CodigosProveedor = ar2["CodigosProveedor"].ToString();
            string idDesgloseFacturaCompra = ar2["Id"].ToString();

            //Manipulacion del articulo
            var dcProcedimientos = new clsCatalogos<efArticulos>(App.SessionConexiones, App.SessionModeloSesion);
            var articulo = dcProcedimientos.consultar(idArticulo);

            //Manipulacion en Desglose de la factura compra 
            var dcCompra = new clsDocumentos<efDesgloseFacturaCompra>(App.SessionConexiones, App.SessionModeloSesion);
            var desgloseFacturaCompra = dcCompra.consultar(idDesgloseFacturaCompra);
            // Assigning the article removes this invoice line from its grid, whose query keeps
            // only rows with an empty IdArticulo.
            desgloseFacturaCompra.IdArticulo = idArticulo;

            //Sumamos el codigo al articulo
            articulo.CodigosProveedor = articulo.CodigosProveedor + CodigosProveedor+",";

            // Saves the article with the code appended after its existing ones plus a comma; with
            // 'A1,' already stored and code B7, the field becomes 'A1,B7,'.
            dcProcedimientos.editar(articulo);

            dcCompra.editar(desgloseFacturaCompra);

            //Manipulacion para desglose de compra 
            var desgloseCompra = new clsDocumentos<efDesgloseCompra>(App.SessionConexiones, App.SessionModeloSesion);
            var dg = desgloseCompra.consultar(idDesgloseCompra);
            // The purchase line gets the bare code without a comma, which removes it from
            // lstDesgloseCompra after the refill.
            dg.CodigosProveedor = CodigosProveedor;

            //Editar documentoCompra
            desgloseCompra.editar(dg);

            // Refills both grids so the pair just related disappears.
            llenarListados();

        }


        /// <summary>
        /// Re-runs only the purchase query with the current search text; the invoice grid is left
        /// as it is.
        /// </summary>
        private void btnBuscarCompra_Click(object sender, RoutedEventArgs e)
        {
            var desgloseCompra = obtenerDesgloseCompra(id);
            lstDesgloseCompra.ItemsSource = desgloseCompra;
        }

        /// <summary>
        /// Re-runs only the invoice query with the current search text.
        /// </summary>
        private void btnBuscarFactura_Click(object sender, RoutedEventArgs e)
        {
            var desgloseFacturaCompra = obtenerDesgloseFacturaCompra(id);
            lstDesgloseFacturaCompra.ItemsSource = desgloseFacturaCompra;
        }


        /// <summary>
        /// Matching runs in two phases. First, each purchase row sends an UPDATE that gives its
        /// article to invoice lines of the same purchase that still have no article. Those lines
        /// must share a description word with the row, and their total and quantity must start with
        /// the row's values; only rows whose counted article is 1 are kept. Then the codes of the
        /// newly matched invoice lines are copied to purchase lines, and from there to articles.
        /// </summary>
        private void relacionarAutomaticamente()
        {

            //Manipulacion para desglose de compra 
            var desgloseCompra = new clsDocumentos<efDesgloseCompra>(App.SessionConexiones, App.SessionModeloSesion);


            //Sacamos las conexiones 
            List<modConexiones> conexiones = App.SessionConexiones;
            //Desencriptamos la contraseña de la base de datos
            List<modConexiones> _conexiones = clsHelpers.desencriptarConexiones(conexiones);
            // lectura runs the UPDATE statements below as well as the reads.
            var dcProcedimientos = new clsAD<efDesgloseFacturaCompra>(_conexiones[0].Usuario, App.SessionModeloSesion);
            // The purchase id is escaped once and reused in every script.
            string idDocumento = escaparLiteral(id);

            for (int i = 0; i < lstDesgloseCompra.Items.Count; i++)
            {
                // Selecting each index in turn is how the row's record is read through
                // SelectedItem.
                lstDesgloseCompra.SelectedIndex = i;
                //Obtenemos los valores dubplicacos del listado desgloseCompra
                var ar1 = (DbDataRecord)lstDesgloseCompra.SelectedItem;
                string descripcion = ar1["Descripcion"].ToString();
                string idDesgloseCompra = ar1["Id"].ToString();
                var dg = desgloseCompra.consultar(idDesgloseCompra);
                // Quantity and total come from the stored line, not the grid, and are matched as
                // prefixes with LIKE, so a total of 150.5 also accepts 150.50 or 150.55.
                string cantidad = escaparLiteral(dg.Cantidad.ToString());
                string total = escaparLiteral(dg.Total.ToString());
                // Splits on single spaces, so doubled spaces produce an empty word.
                string[] Palabras = descripcion.Split(" ");
                string f = crearCondicion(Palabras);
                string script = $"UPDATE Tabla.desglosefacturacompra SET IdArticulo = documento.Articulo FROM( SELECT dsfc.Id IdDesglose,dsc.IdArticulo Articulo, COUNT(dsc.IdArticulo) Cantidad, dsfc.CodigosProveedor CodigoP FROM Tabla.desglosecompra dsc INNER JOIN Tabla.documentocompra dc ON dc.Id = dsc.IdDocumento INNER JOIN Tabla.DocumentoFacturaCompra dfc ON dfc.Idventacompra = dc.Id INNER JOIN Tabla.DesgloseFacturaCompra dsfc ON dsfc.IdDocumento = dfc.Id WHERE ({f}) AND dsfc.Total LIKE '{total}%' AND dsfc.Cantidad LIKE '{cantidad}%' AND dsc.Total LIKE '{total}%' AND dsc.Cantidad LIKE '{cantidad}%'  AND dsc.IdDocumento='{idDocumento}' AND dsfc.IdArticulo = '') documento WHERE documento.Cantidad = 1 AND  Tabla.desglosefacturacompra.Id = documento.IdDesglose";
                try
                {
                    // Each row's UPDATE has its own try, so a failing statement does not stop the
                    // remaining rows.
                    dcProcedimientos.lectura(script);
                }
                catch (Exception)
                {

                }
            }
            try {
                // Copies each matched invoice line's code, with a trailing comma, into lines of
                // this purchase that share its article and still have no code.
                string script1 = $"UPDATE Tabla.desglosecompra SET CodigosProveedor = (documento.CodigoP || ',') FROM( SELECT dsfc.CodigosProveedor CodigoP, dsc.Id IdDesglose FROM Tabla.desglosecompra dsc INNER JOIN Tabla.documentocompra dc ON dc.Id = dsc.IdDocumento INNER JOIN Tabla.DocumentoFacturaCompra dfc ON dfc.Idventacompra = dc.Id INNER JOIN Tabla.DesgloseFacturaCompra dsfc ON dsfc.IdDocumento = dfc.Id AND dsfc.IdArticulo = dsc.IdArticulo WHERE dsc.IdArticulo = dsfc.IdArticulo AND dsc.IdDocumento='{idDocumento}' AND dsc.CodigosProveedor = '') documento WHERE Tabla.desglosecompra.IdDocumento = '{idDocumento}' AND Tabla.desglosecompra.Id = documento.IdDesglose";

                // Appends each purchase line's code to its article's list unless the list already
                // contains it, so a code is not listed twice.
                string script2 = $"UPDATE Tabla.articulos SET CodigosProveedor = (Tabla.articulos.CodigosProveedor || documento.CodigoP) FROM( SELECT dsc.CodigosProveedor CodigoP, IdArticulo FROM Tabla.desglosecompra dsc WHERE dsc.IdDocumento='{idDocumento}' AND dsc.CodigosProveedor NOT LIKE '' ) documento WHERE Tabla.articulos.CodigosProveedor NOT LIKE ('%' || documento.CodigoP || '%') AND Tabla.Articulos.Id = documento.IdArticulo ";
                // script1 runs before script2 because script2 reads the codes that script1 writes
                // into desglosecompra.
                dcProcedimientos.lectura(script1);
                dcProcedimientos.lectura(script2);
            }catch (Exception)
            {

            }
            // Refills so the rows related here drop out of both grids.
            llenarListados();

        }

        //Duplica las comillas simples de un valor que va dentro de un literal SQL
        private static string escaparLiteral(string valor)
        {
            // Null becomes empty; for example TUBO 1/2' becomes TUBO 1/2''.
            return (valor ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Builds the description filter placed inside ({f}): each word must appear in both
        /// descriptions, and the words are joined with OR. For ['TUBO','COBRE'] it gives
        /// dsfc.Descripcion LIKE '%TUBO%' AND dsc.Descripcion LIKE '%TUBO%' OR (the same pair for
        /// COBRE); since AND binds tighter than OR, the first pair needs no parentheses.
        /// </summary>
        private string  crearCondicion(string[] palabras)
        {
            string a = string.Empty;
            List<string> x = palabras.ToList();
            // An empty word, from an empty description or doubled spaces, becomes '%%' and matches
            // any description; an empty array returns an empty string.
            if(x.Count==1)
            {
                string palabra = palabras[0].Replace("'", "''");
                a = $"dsfc.Descripcion LIKE '%{palabra}%' AND dsc.Descripcion LIKE '%{palabra}%'";
            }else if(x.Count>1)
            {
                string palabra = palabras[0].Replace("'", "''");
                a = $"dsfc.Descripcion LIKE '%{palabra}%' AND dsc.Descripcion LIKE '%{palabra}%' ";
                for (int i= 1;i<x.Count;i++)
                {
                    string siguiente = palabras[i].Replace("'", "''");
                    a += $"OR (dsfc.Descripcion LIKE '%{siguiente}%' AND dsc.Descripcion LIKE '%{siguiente}%') ";
                }
            }
            return a;
        }
    }
}
