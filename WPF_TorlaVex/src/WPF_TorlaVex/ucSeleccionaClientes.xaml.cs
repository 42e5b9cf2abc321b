/*
 * Shows a paged, searchable grid built from a report definition loaded by id, and lets the user
 * pick clients, suppliers or articles, open a row for editing, or act on several selected
 * documents (pay them, change their state, import supplier invoice XML, print labels). Each
 * constructor calls inicializarValores, which loads the report, its page size and its condition
 * fields, then consultarDatos runs the report through clsReportes and binds the reader to
 * gridListado. Search, paging and the condition panel all rewrite the shared condiciones object
 * before consultarDatos runs again. Picked clients collect in the static listaClientes, which
 * callers read through obtenerClientesSeleccionados after aceptar sets App.SessionBotonDialogo to
 * "Aceptar" and closes the dialog. Many pop-ups pass their result back through
 * App.SessionBotonDialogo and App.SessionResultadoDialogo, which this code clears after reading in
 * most places.
 */
using libOpravy;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using Microsoft.Web.WebView2.Wpf;
using System.Windows.Documents;
using Microsoft.Web.WebView2.Core;
using Microsoft.EntityFrameworkCore;
using WPF_TorlaVex;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Lógica de interacción para ucSeleccionaClientes.xaml
    /// </summary>
    public partial class ucSeleccionaClientes : UserControl
    {
        /// <summary>
        /// Shared by every instance: MostrarSnackBar points it at the ListadoSnackbar of whichever
        /// instance last showed a message.
        /// </summary>
        public static Snackbar Snackbar = new Snackbar();

        /// <summary>
        /// Main window used to open documents and start new ones; only the two constructors that
        /// receive a MainWindow set it, and the constructor that receives a ucDocumento leaves it
        /// null.
        /// </summary>
        private readonly MainWindow ucPadre;
        /// <summary>
        /// Set only by the constructor that is opened from a document screen.
        /// </summary>
        private readonly ucDocumento _ucDocumento;
        /// <summary>
        /// Static, so every instance shares one list; each constructor replaces it, which means
        /// obtenerClientesSeleccionados returns the picks of the most recently built control.
        /// agregarClientes adds to it and skips any Id that is already present.
        /// </summary>
        private static List<efClientesProveedores> listaClientes = new List<efClientesProveedores>();
        /// <summary>
        /// Current report definition. inicializarValores loads a definition only while reporte.Id
        /// is empty, so listarReportes and consultarElemento clear or replace it before switching
        /// to another report.
        /// </summary>
        private efReportes reporte = new efReportes();
        private readonly modSesion sesion = new modSesion();
        private List<modConexiones> conexiones = new List<modConexiones>();
        /// <summary>
        /// Query state passed to clsReportes.ejecutarReporte: page number, total pages, page size
        /// and filters. configurarCondiciones replaces the whole object, while paging,
        /// cargarCondiciones and guardarRegistrosPorPagina change it in place.
        /// </summary>
        private modCondicionesReporte condiciones = new modCondicionesReporte();
        /// <summary>
        /// guardarRegistrosPorPagina writes the page size to the database only when this setting's
        /// Valor is non-empty and differs from the combo selection.
        /// </summary>
        private readonly efConfiguraciones registrosPorPagina = new efConfiguraciones();
        /// <summary>
        /// Filled by bd.configurarPLC during inicializarValores; imprimir checks its Ip to choose
        /// which label dialog to open.
        /// </summary>
        private modConexionPlc PLC = new modConexionPlc();
        /// <summary>
        /// True while the grid lists report definitions (set by listarReportes), so that opening a
        /// row loads that report instead of an edit dialog.
        /// </summary>
        private bool esReporte = false;
        /// <summary>
        /// Set when a report is opened from the report list; while both this and esReporte are
        /// true, consultarDatos calls mostrarReporteador instead of querying again.
        /// </summary>
        private bool reporteEjecutado = false;
        /// <summary>
        /// Passed as the first argument to the article and client edit dialogs in
        /// mostrarVentanaCaptura.
        /// </summary>
        private readonly winPrincipal winPadre;
        /// <summary>
        /// Target documents received from a document screen. cargarDatosDesglose builds the new
        /// line against documento[0] and uses the count to choose between the single-document and
        /// multi-document flows.
        /// </summary>
        private List<efDocumento> documento = new List<efDocumento>();

        /// <summary>
        /// Opens the selector from the main window for the given report id. inicializarValores runs
        /// the first query before the title and selection settings below are applied.
        /// </summary>
        public ucSeleccionaClientes(string idReporte, MainWindow ucPadre)
        {
            InitializeComponent();
            this.ucPadre = ucPadre;
            inicializarValores(idReporte);
            // Search reports select whole rows so that SelectedItems holds data records, which
            // agregarClientes and aceptar read. The client test uses Contains with
            // OrdinalIgnoreCase, so any id that contains "ListadoBuscarClientes" in any case
            // matches; the article and supplier ids must match exactly.
            if (idReporte.Contains("ListadoBuscarClientes", StringComparison.OrdinalIgnoreCase) || idReporte == "ListadoBuscarArticulos" || idReporte == "ListadoBuscarProveedores")
                gridListado.SelectionUnit = DataGridSelectionUnit.FullRow;
            if (idReporte == "ListadoBuscarArticulos")
            {
                // Article search has no list of chosen rows; a double click or Enter on a row
                // sends the article straight to cargarDatosDesglose, so the selected grid and its
                // add button are hidden.
                titulo.Text = "Selecciona artículos";
                gridClientesSeleccionados.Visibility = Visibility.Collapsed;
                btnAgregarSeleccionados.Visibility = Visibility.Collapsed;
            }
            if (idReporte == "ListadoBuscarProveedores")
                titulo.Text = "Selecciona Proveedores";
            // Starting from an empty shared list means a new search does not show the picks left
            // behind by an earlier instance.
            listaClientes = new List<efClientesProveedores>();
            // Selecting and focusing the search box lets the user start typing right away.
            txtBuscar.SelectAll();
            txtBuscar.Focus();
        }

        /// <summary>
        /// Opens the selector from a document screen; the documents passed in become the targets
        /// for the article lines that cargarDatosDesglose adds.
        /// </summary>
        public ucSeleccionaClientes(string idReporte, ucDocumento ucPadre, List<efDocumento> _des)
        {
            InitializeComponent();
            _ucDocumento = ucPadre;
            inicializarValores(idReporte);
            // Assigned after inicializarValores, which does not read documento, so the order does
            // not affect the first query.
            documento = _des;
            if (idReporte.Contains("ListadoBuscarClientes", StringComparison.OrdinalIgnoreCase) || idReporte == "ListadoBuscarArticulos" || idReporte == "ListadoBuscarProveedores")
                gridListado.SelectionUnit = DataGridSelectionUnit.FullRow;
            if (idReporte == "ListadoBuscarArticulos")
            {
                titulo.Text = "Selecciona artículos";
                gridClientesSeleccionados.Visibility = Visibility.Collapsed;
                btnAgregarSeleccionados.Visibility = Visibility.Collapsed;
            }
            if (idReporte == "ListadoBuscarProveedores")
                titulo.Text = "Selecciona Proveedores";
            listaClientes = new List<efClientesProveedores>();
            txtBuscar.SelectAll();
            txtBuscar.Focus();
        }

        //OPCION DE COBRAR NOTAS Y PAGAR COMPRAS
        public ucSeleccionaClientes(string idReporte, MainWindow ucPadre, List<efClientesProveedores> clientes)
        {
            InitializeComponent();
            this.ucPadre = ucPadre;
            inicializarValores(idReporte);
            if (idReporte == "ListadoPagarCompras" || idReporte == "ListadoPagos" || idReporte == "ListadoCambiarEstadoInventarios" || idReporte == "ListadoArticulos" || idReporte == "ListadoClientes")
            {
                gridListado.SelectionUnit = DataGridSelectionUnit.FullRow;
                if (idReporte != "ListadoArticulos" && idReporte != "ListadoClientes")
                    panelCobranza.Visibility = Visibility.Visible;
            }
            if (idReporte == "ListadoBuscarArticulos")
            {
                titulo.Text = "Selecciona artículos";
                gridClientesSeleccionados.Visibility = Visibility.Collapsed;
                btnAgregarSeleccionados.Visibility = Visibility.Collapsed;
            }
            if (idReporte == "ListadoBuscarProveedores")
                titulo.Text = "Selecciona Proveedores";
            listaClientes = new List<efClientesProveedores>();
            // The caller's list object itself becomes the shared static list, so agregarClientes
            // later adds to that same object and the caller sees the additions.
            listaClientes = clientes;
            gridSeleccionados.ItemsSource = listaClientes;
            txtBuscar.SelectAll();
            txtBuscar.Focus();
        }

        /// <summary>
        /// Switches the control to the list of report definitions. reporte.Id is cleared so
        /// inicializarValores loads "ListadoReportes", and esReporte stays false during that load
        /// so consultarDatos runs a normal query. Afterwards esReporte is true and reporteEjecutado
        /// false, so opening a row loads the chosen report.
        /// </summary>
        public async Task listarReportes()
        {
            esReporte = false;
            reporte.Id = "";
            string idReporte = "ListadoReportes";
            await inicializarValores(idReporte);
            esReporte = true;
            reporteEjecutado = false;
            await mostrarListado();
        }

        /// <summary>
        /// Builds a string of the folio values stored in DocumentoFacturaCompra for one purchase,
        /// each followed by a comma: folios A1 and A2 give "A1,A2,", and no rows give an empty
        /// string. The query uses the Usuario of the first decrypted session connection.
        /// </summary>
        private string obtenerFoliosFacturas(string idCompra)
        {
            string resultado = string.Empty;
            List<modConexiones> conexionDescifrada = App.SessionConexiones;
            List<modConexiones> conexionDecFrontEnd = clsHelpers.desencriptarConexiones(conexionDescifrada);
            clsAD<efDesgloseFacturaCompra> bd = new clsAD<efDesgloseFacturaCompra>(conexionDecFrontEnd[0].Usuario, App.SessionModeloSesion, false);
            // A null id becomes an empty string, and each single quote is doubled inside the SQL
            // literal, so O'Hara is sent as O''Hara.
            string sql = string.Format("SELECT folio FROM Tabla.DocumentoFacturaCompra  WHERE IdVentaCompra = '{0}'", (idCompra ?? "").Replace("'", "''"));
            DbDataReader Consulta = bd.lectura(sql);

            while (Consulta.Read())
            {
                resultado = resultado + Consulta.GetString(0) + ",";
            }

            return resultado;
        }

        /// <summary>
        /// Finds mails that carry XML for the document and imports one or all of them, reporting
        /// through the snackbar. It returns true after every import attempt, whether or not the
        /// totals matched, and false when there are no mails, when the user leaves the choice
        /// dialog without accepting, or when an exception occurs.
        /// </summary>
        private async Task<bool> ImportarFacturaProveedor(string id)
        {
            try
            {
                clsImportarXML importar = new clsImportarXML();
                clsDocumentos<efDocumentoCompra> bd = new clsDocumentos<efDocumentoCompra>(App.SessionConexiones, App.SessionModeloSesion);
                efDocumentoCompra compra = new efDocumentoCompra();
                // The purchase is loaded from the database only when the report id contains
                // "Compras" (case-sensitive); otherwise compra stays a new empty object.
                if (reporte.Id.Contains("Compras"))
                    compra = bd.consultar(id);
                string documento = "compra";
                // The document type is "rechazo" when the report id contains "Rechazos"; every
                // other report imports as "compra".
                if (reporte.Id.Contains("Rechazos"))
                    documento = "rechazo";
                List<modCorreoLeido> correos = importar.obtenerCorreosConXml(id, documento);

                //Si es compra, actualizar nota de credito
                if (documento == "compra" && compra.IdFactura != "" && correos.Count > 0)
                {
                    bool importacion = importar.imprtarCorreoXml(correos, compra, documento, true, compra.IdFactura);
                    if (!importacion)
                    {
                        MostrarSnackBar($"El total de nota de credito es diferente al documento");
                        return true;
                    }
                    else
                    {
                        MostrarSnackBar("Datos importados correctamente");
                        return true;
                    }
                }

                // Exactly one mail is imported straight away with no choice dialog.
                if (correos.Count == 1)
                {
                    bool importacion = importar.imprtarCorreoXml(correos, compra, documento, false, "");
                    if (!importacion)
                    {
                        MostrarSnackBar($"El total de nota de credito es diferente al documento");
                        return true;
                    }
                    else
                    {
                        MostrarSnackBar("Datos importados correctamente");
                        return true;
                    }
                }
                else if (correos.Count > 1)
                {
                    // Several mails open a list for the user to pick one. The chosen index comes
                    // from the static ucSeleccionaFacturaProveedor.obtenerIndex after an
                    // "Aceptar", and only that mail is imported; any other button falls through to
                    // the final return false.
                    ucSeleccionaFacturaProveedor listaCorreos = new ucSeleccionaFacturaProveedor(correos);
                    await DialogHostEx.ShowDialog(this, listaCorreos);
                    if (App.SessionBotonDialogo == "Aceptar")
                    {
                        App.SessionBotonDialogo = "";
                        int indice = ucSeleccionaFacturaProveedor.obtenerIndex();
                        List<modCorreoLeido> correoSeleccionado = new List<modCorreoLeido>();
                        correoSeleccionado.Add(correos[indice]);
                        bool importacion = importar.imprtarCorreoXml(correoSeleccionado, compra, documento, false, "");

                        if (!importacion)
                        {
                            MostrarSnackBar($"El total de nota de credito es diferente al documento");
                            return true;
                        }
                        else
                        {
                            MostrarSnackBar("Datos importados correctamente");
                            return true;
                        }
                    }
                }
                else
                {
                    MostrarSnackBar("Este proveedor no tiene correos");
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception message containing "refere" is reported as a missing issuer RFC;
                // every other exception shows its own message.
                if (ex.Message.Contains("refere"))
                    MostrarSnackBar($"No se encontró el RFC del emisor");
                else
                    MostrarSnackBar(ex.Message);
                return false;
            }
            return false;
        }

        /// <summary>
        /// The dialog is built before the check, and App.SessionResultadoDialogo is read right
        /// after construction. When it equals that exact text, spelling included, a snackbar is
        /// shown and the value is cleared instead of opening the dialog.
        /// </summary>
        private async Task mostrarPopUpRelacionarArticulos(string id)
        {
            ucCompararCompra relacionarArticulos = new ucCompararCompra(id);
            if (App.SessionResultadoDialogo == "Todos los artículos ya están relacioanados")
            {
                MostrarSnackBar("Todos los artículos ya están relacionados");
                App.SessionResultadoDialogo = "";
                return;
            }
            await DialogHostEx.ShowDialog(this, relacionarArticulos);
        }
        /// <summary>
        /// Same flow as mostrarPopUpRelacionarArticulos, for the grid's current row. Any exception,
        /// including a missing current row or a missing Id column, shows "Error al cargar
        /// desgloses".
        /// </summary>
        private async void compararCompraFactura()
        {
            try
            {
                DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
                string id = filaSeleccionada["Id"].ToString();

                ucCompararCompra comparar = new ucCompararCompra(id);
                if (App.SessionResultadoDialogo == "Todos los artículos ya están relacioanados")
                {
                    MostrarSnackBar("Todos los artículos ya están relacionados");
                    App.SessionResultadoDialogo = "";
                    return;
                }

                await DialogHostEx.ShowDialog(this, comparar);
            }
            catch (Exception)
            {
                MostrarSnackBar("Error al cargar desgloses");
            }
        }

        /// <summary>
        /// Replaces the whole condiciones object with one built from the search text and the report
        /// id, so anything set earlier by cargarCondiciones or by paging lived only in the object
        /// that is replaced.
        /// </summary>
        private void configurarCondiciones(string filtro)
        {
            clsReportes<efReportesCampos> bd = new clsReportes<efReportesCampos>(App.SessionConexiones, App.SessionModeloSesion);
            condiciones = bd.configurarCondiciones(filtro, reporte.Id);
        }

        /// <summary>
        /// The button name picks the page: on page 3 of 5, btnPaginaAnterior gives 2,
        /// btnPaginaSiguiente gives 4, btnPaginaFinal gives 5 and btnPaginaInicial gives 1. An
        /// empty name, as from the Enter key in txtNumeroPagina, reads the typed page, and
        /// non-numeric text makes Convert.ToInt16 throw, which the calling handler shows in a
        /// message.
        /// </summary>
        private async Task configurarPaginacion(string nombreBoton = "")
        {
            txtBuscar.Focus();
            if (nombreBoton == "btnPaginaInicial")
                condiciones.NumeroPagina = 1;
            else if (nombreBoton == "btnPaginaAnterior")
                condiciones.NumeroPagina--;
            else if (nombreBoton == "btnPaginaSiguiente")
                condiciones.NumeroPagina++;
            else if (nombreBoton == "btnPaginaFinal")
                condiciones.NumeroPagina = condiciones.TotalPaginas;
            else
                condiciones.NumeroPagina = Convert.ToInt16(txtNumeroPagina.Text);

            // Shows the chosen page at once; consultarDatos writes it again from condiciones after
            // the query.
            txtNumeroPagina.Text = condiciones.NumeroPagina.ToString();
            await consultarDatos();
        }

        /// <summary>
        /// Builds a document line for the article in the grid's current row:
        /// clsDocumentos.articuloSeleccionado fills it against documento[0], the quantity is set to
        /// 1, the document id and table are set, and obtenerPrecioCapturado fills the price. With
        /// one target document the line opens in an editor dialog; with several, the user checks
        /// prices, then enters a quantity per client, and guardarMultiDesglose saves the table from
        /// that dialog.
        /// </summary>
        private async Task cargarDatosDesglose()
        {
            DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
            string id = filaSeleccionada["Id"].ToString();

            clsCatalogos<efArticulos> bdArticulos = new clsCatalogos<efArticulos>(App.SessionConexiones, App.SessionModeloSesion);
            efArticulos articulo = bdArticulos.consultar(id);
            efDesglose desglose = new efDesglose
            {
                IdDocumento = documento[0].Id,
                NombreTabla = documento[0].NombreTabla
            };
            clsDocumento claseDoc = new clsDocumento();

            clsDocumentos<efDesglose> bdDoc = new clsDocumentos<efDesglose>(App.SessionConexiones, App.SessionModeloSesion);
            // The line returned here replaces the one built just above, which is why the document
            // id and table are set again after the call.
            desglose = bdDoc.articuloSeleccionado(articulo, documento[0]);
            desglose.CantidadCapturada = 1;
            desglose.IdDocumento = documento[0].Id;
            desglose.NombreTabla = documento[0].NombreTabla;

            desglose = claseDoc.obtenerPrecioCapturado(desglose);

            // documento must hold at least one entry before this point, because documento[0] is
            // read above.
            if (documento.Count == 1)
            {

                ucEditarArticulo popUpDes = new ucEditarArticulo(desglose, true);
                await MaterialDesignThemes.Wpf.DialogHost.Show(popUpDes, "ucDialogo");
            }
            else
            {
                //ventana que muestra los precios de cada articulo
                ucEditarArticulo popUp = new ucEditarArticulo(desglose, "info");
                await MaterialDesignThemes.Wpf.DialogHost.Show(popUp, "ucDialogo");

                // Each dialog result is read from App.SessionBotonDialogo and cleared at once, so
                // the next dialog does not see a stale "Aceptar"; nothing is saved unless both
                // dialogs are accepted.
                if (App.SessionBotonDialogo == "Aceptar")
                {
                    App.SessionBotonDialogo = "";
                    desglose = ucEditarArticulo.obtenerDesglose();
                    ucSeleccionaCantidadCliente popUpCantidad = new ucSeleccionaCantidadCliente(documento, articulo);
                    await MaterialDesignThemes.Wpf.DialogHost.Show(popUpCantidad, "ucDialogo");

                    if (App.SessionBotonDialogo == "Aceptar")
                    {
                        App.SessionBotonDialogo = "";
                        DataTable tabla = popUpCantidad.cantidad;
                        claseDoc.guardarMultiDesglose(articulo, documento, desglose, tabla);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the page size chosen in the combo as this report's setting and applies it to
        /// condiciones. It does nothing when the stored value is empty, when nothing is selected or
        /// when the value did not change, and it does not query again; the new size takes effect on
        /// the next search or page change.
        /// </summary>
        private void guardarRegistrosPorPagina()
        {
            if (registrosPorPagina.Valor == "")
                return;
            if (cmbRegistrosPorPagina.SelectedValue == null)
                return;
            if (registrosPorPagina.Valor == cmbRegistrosPorPagina.SelectedValue.ToString())
                return;

            clsCatalogos<efConfiguraciones> bd = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
            registrosPorPagina.Valor = cmbRegistrosPorPagina.SelectedValue.ToString();
            bd.editarConfiguracion(registrosPorPagina.Id, registrosPorPagina.Valor);
            condiciones.RegistrosPorPagina = Convert.ToInt16(registrosPorPagina.Valor);
        }

        /// <summary>
        /// Raised with a null sender and null args by aceptar and btnCancelar_Click after the
        /// enclosing dialog is closed, so a host that does not show this control as a dialog can
        /// still react to closing.
        /// </summary>
        public event RoutedEventHandler eveCerrar_Click;

        /// <summary>
        /// Copies the condition panel into condiciones. Both date pickers are read through .Value,
        /// so each must have a date or an InvalidOperationException reaches btnEjecutar_Click and
        /// is shown. Condition and variable fields are loaded as full efReportesCampos records by
        /// their selected Id.
        /// </summary>
        private void cargarCondiciones()
        {
            clsReportes<efReportesCampos> bd = new clsReportes<efReportesCampos>(App.SessionConexiones, App.SessionModeloSesion);
            condiciones.FechaInicio = dpFechaInicio.SelectedDate.Value;
            condiciones.FechaFin = dpFechaFin.SelectedDate.Value;
            // Each condition is reset to an empty field first, so clearing its combo removes that
            // filter. The criteria, grouping, ordering and variable values are assigned only when
            // their combo has a selection, so an empty combo keeps the value from the previous
            // run.
            condiciones.Condicion1 = new efReportesCampos();
            if (cmbCondicion1.SelectedIndex > -1)
            {
                string idCondicion1 = cmbCondicion1.SelectedValue.ToString();
                efReportesCampos campoCondicion1 = bd.consultar(idCondicion1);
                condiciones.Condicion1 = campoCondicion1;
            }
            if (cmbCriterio1.SelectedIndex > -1)
                condiciones.Criterio1 = cmbCriterio1.SelectedValue.ToString();
            condiciones.Valor1 = txtValor1.Text;
            condiciones.Condicion2 = new efReportesCampos();
            if (cmbCondicion2.SelectedIndex > -1)
            {
                string idCondicion2 = cmbCondicion2.SelectedValue.ToString();
                efReportesCampos campoCondicion2 = bd.consultar(idCondicion2);
                condiciones.Condicion2 = campoCondicion2;
            }
            if (cmbCriterio2.SelectedIndex > -1)
                condiciones.Criterio2 = cmbCriterio2.SelectedValue.ToString();
            condiciones.Valor2 = txtValor2.Text;
            if (cmbAgruparPor.SelectedIndex > -1)
                condiciones.AgruparPor = cmbAgruparPor.SelectedValue.ToString();
            if (cmbOrdenarPor.SelectedIndex > -1)
                condiciones.OrdenarPor = cmbOrdenarPor.SelectedValue.ToString();
            if (cmbFormaOrdenar.SelectedIndex > -1)
                condiciones.FormaOrdenar = cmbFormaOrdenar.SelectedValue.ToString();
            if (cmbVariable1.SelectedIndex > -1)
            {
                string idVariable1 = cmbVariable1.SelectedValue.ToString();
                efReportesCampos campoVariable1 = bd.consultar(idVariable1);
                condiciones.Variable1 = campoVariable1;
            }
            condiciones.ValorVariable1 = txtValorVariable1.Text;
        }

        /// <summary>
        /// Runs the report with the current condiciones and binds the returned DbDataReader
        /// directly as the grid's ItemsSource, then shows the page number and the total pages read
        /// from condiciones after the call.
        /// </summary>
        private async Task consultarDatos()
        {
            if (esReporte && reporteEjecutado)
            {
                await mostrarReporteador();
            }
            else
            {
                clsReportes<efReportes> bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
                DbDataReader resultado = bd.ejecutarReporte(reporte, condiciones);
                gridListado.ItemsSource = resultado;
                txtNumeroPagina.Text = condiciones.NumeroPagina.ToString();
                txtTotalPaginas.Text = condiciones.TotalPaginas.ToString();
                panelPaginacion.Visibility = Visibility.Visible;
                // The paging bar hides only when the page is not full and there is a single page;
                // for example 7 rows with a page size of 20 and TotalPaginas 1 hide it, while 20
                // rows keep it visible.
                if (gridListado.Items.Count < condiciones.RegistrosPorPagina && condiciones.TotalPaginas == 1)
                    panelPaginacion.Visibility = Visibility.Hidden;
            }
        }

        private async Task CrearFicha(object contenido)
        {
        }

        /// <summary>
        /// Turns the search text into new conditions and runs the query; the Enter key and the
        /// search button both use it.
        /// </summary>
        private async Task buscarDatos()
        {
            configurarCondiciones(txtBuscar.Text);
            await consultarDatos();
        }

        /// <summary>
        /// Clears the search text, reads the condition panel, then queries; an exception from
        /// cargarCondiciones stops it before the query runs.
        /// </summary>
        private void ejecutarReporte()
        {
            txtBuscar.Text = "";
            cargarCondiciones();
            consultarDatos();
        }

        /// <summary>
        /// Opens the grid's current row by its Id column. In report-list mode the Id names a
        /// report, so reporte is replaced by a new one to let inicializarValores load it,
        /// reporteEjecutado is set and the panel is cleared; otherwise the row opens through
        /// mostrarVentanaCaptura.
        /// </summary>
        private async Task consultarElemento()
        {
            DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
            string id = filaSeleccionada["Id"].ToString();

            if (esReporte)
            {
                reporte = new efReportes();
                reporteEjecutado = true;
                limpiarCondiciones();
                await inicializarValores(id);
            }
            else
            {
                await mostrarVentanaCaptura(id);
            }
        }

        /// <summary>
        /// clsReportes writes the current report with its conditions to an Excel file under
        /// App.SessionDirectorioDatos, and the returned path is opened through the shell so the
        /// system's default program for it starts.
        /// </summary>
        private async Task exportarDatos()
        {
            clsReportes<efReportes> bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            string resultado = bd.exportarReporteExcel(reporte, condiciones, App.SessionDirectorioDatos);
            Process.Start(new ProcessStartInfo(resultado) { UseShellExecute = true });
        }

        /// <summary>
        /// Loads the report definition and prepares the control, then runs the first query. It
        /// returns at once only when both idReporte and reporte.Id are empty, and it loads a
        /// definition only while reporte.Id is empty, so once a report is loaded a different
        /// idReporte does not replace it.
        /// </summary>
        private async Task inicializarValores(string idReporte = "")
        {
            if (idReporte == "" && reporte.Id == "")
                return;
            clsReportes<efReportes> bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            if (reporte.Id == "")
                reporte = bd.consultarReportePorUsuario(idReporte);
            // The page size setting key is "RegistrosPorPagina" followed by the report id, for
            // example "RegistrosPorPaginaListadoClientes", with 20 as the default value; the
            // decimal result is cast to int.
            condiciones.RegistrosPorPagina = (int)bd.consultarConfiguracion("RegistrosPorPagina" + reporte.Id, new decimal(20), true);
            cmbRegistrosPorPagina.Text = condiciones.RegistrosPorPagina.ToString();
            HintAssist.SetHint(txtBuscar, "Buscar en " + reporte.Nombre);
            clsReportes<efReportesCampos> bdReportesCampos = new clsReportes<efReportesCampos>(App.SessionConexiones, App.SessionModeloSesion);
            List<efReportesCampos> reportesCampos = bdReportesCampos.consultarCampos(reporte.Id);
            // Each field goes into the combo for its SeccionReporte; fields whose section is none
            // of the four listed are not shown.
            foreach (efReportesCampos campo in reportesCampos)
            {
                // Only the first "Fechas" field becomes the date condition, as long as
                // CondicionFecha has no Id yet.
                if (campo.TipoCampo == "Fechas" && condiciones.CondicionFecha.Id == "")
                    condiciones.CondicionFecha = campo;
                if (campo.SeccionReporte == "Condicion")
                {
                    // Condition fields go into both combos so either condition slot can use any
                    // field; each item keeps the field Id as its key and shows the field name.
                    cmbCondicion1.Items.Add(new KeyValuePair<string, string>(campo.Id, campo.NombreCampo));
                    cmbCondicion2.Items.Add(new KeyValuePair<string, string>(campo.Id, campo.NombreCampo));
                }
                else if (campo.SeccionReporte == "Orden")
                    cmbOrdenarPor.Items.Add(new KeyValuePair<string, string>(campo.Id, campo.NombreCampo));
                else if (campo.SeccionReporte == "Grupo")
                    cmbAgruparPor.Items.Add(new KeyValuePair<string, string>(campo.Id, campo.NombreCampo));
                else if (campo.SeccionReporte == "Valor")
                    cmbVariable1.Items.Add(new KeyValuePair<string, string>(campo.Id, campo.NombreCampo));
            }
            PLC = bd.configurarPLC();
            await consultarDatos();
        }

        /// <summary>
        /// Resets only the panel controls; condiciones keeps its values until cargarCondiciones
        /// reads the panel again, and both dates must then be chosen again before a run.
        /// </summary>
        private void limpiarCondiciones()
        {
            dpFechaInicio.Text = "";
            dpFechaFin.Text = "";
            cmbCondicion1.SelectedIndex = -1;
            cmbCriterio1.SelectedIndex = -1;
            txtValor1.Text = "";
            cmbCondicion2.SelectedIndex = -1;
            cmbCriterio2.SelectedIndex = -1;
            txtValor2.Text = "";
            cmbAgruparPor.SelectedIndex = -1;
            cmbOrdenarPor.SelectedIndex = -1;
            cmbFormaOrdenar.SelectedIndex = -1;
            cmbVariable1.SelectedIndex = -1;
            txtValorVariable1.Text = "";
        }

        private async Task mostrarReporteador()
        {
        }

        /// <summary>
        /// Queues CrearFicha on the dispatcher at Background priority and waits for the queued
        /// operation, then shows the grid and the paging bar.
        /// </summary>
        private async Task mostrarListado()
        {
            await Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(async () => await CrearFicha(null)));
            gridListado.Visibility = Visibility.Visible;
            panelPaginacion.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The import type is the report id in lower case with "listado" removed: ListadoClientes
        /// gives "clientes".
        /// </summary>
        private async Task mostrarPopupImportacion()
        {
            string listadoImportacion = reporte.Id.ToLower();
            listadoImportacion = listadoImportacion.Replace("listado", "");

            ucImportarExcel popup = new ucImportarExcel(listadoImportacion, "");
            await DialogHostEx.ShowDialog(this, popup);
        }

        /// <summary>
        /// Shows text in the dialog host named "RootDialog"; the button handlers use it to show
        /// exception messages.
        /// </summary>
        private async Task mostrarPopupMensaje(string textoMensaje)
        {
            ucMensaje mensaje = new ucMensaje();
            mensaje.Message.Text = textoMensaje;
            await MaterialDesignThemes.Wpf.DialogHost.Show(mensaje, "RootDialog");
        }

        /// <summary>
        /// Queues the message on this control's snackbar when it has a message queue and makes the
        /// shared static Snackbar point at it; any exception here is ignored so that reporting a
        /// message never stops the caller.
        /// </summary>
        private void MostrarSnackBar(string Mensaje)
        {
            try
            {
                ListadoSnackbar.MessageQueue?.Enqueue(Mensaje);
                Snackbar = ListadoSnackbar;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Picks the edit dialog or the document to open from the report id, checking permissions
        /// first. When the user's permission flag is false, verificarPermiso asks for an
        /// authorization and the method returns if it is refused. The tests run in order and
        /// several use case-insensitive Contains, so the first match wins: any id containing
        /// "articulo" goes to the article editor, and an id containing both "campo" and "reporte"
        /// goes to ucReporteCampos. btnAgregar_Click calls it with an empty id.
        /// </summary>
        private async Task mostrarVentanaCaptura(string id = "")
        {
            if (reporte.Id.Contains("articulo", StringComparison.OrdinalIgnoreCase))
            {
                if (!App.SessionPermisosUsuarioActual.ArticulosModificar)
                {
                    bool autorizado = await verificarPermiso("ArticulosModificar");
                    if (!autorizado)
                        return;
                }
                ucDatosArticulo registro = new ucDatosArticulo(winPadre, id, false);
                await DialogHostEx.ShowDialog(this, registro);
            }
            else if (reporte.Id == "ListadoClientes")
            {
                if (!App.SessionPermisosUsuarioActual.ClientesModificar)
                {
                    bool autorizado = await verificarPermiso("ClientesModificar");
                    if (!autorizado)
                        return;
                }
                ucDatosCliente registro = new ucDatosCliente(winPadre, id, "");
                await DialogHostEx.ShowDialog(this, registro);
            }
            else if (reporte.Id.Contains("proveedor", StringComparison.OrdinalIgnoreCase))
            {
                if (!App.SessionPermisosUsuarioActual.ProveedoresModificar)
                {
                    bool autorizado = await verificarPermiso("ProveedoresModificar");
                    if (!autorizado)
                        return;
                }
                ucDatosCliente registro = new ucDatosCliente(winPadre, id, "");
                await DialogHostEx.ShowDialog(this, registro);
            }
            else if (reporte.Id.Contains("promocion", StringComparison.OrdinalIgnoreCase))
            {
                if (!App.SessionPermisosUsuarioActual.PromocionesModificar)
                {
                    bool autorizado = await verificarPermiso("PromocionesModificar");
                    if (!autorizado)
                        return;
                }
                ucPromociones registro = new ucPromociones(id);
                await DialogHostEx.ShowDialog(this, registro);
            }
            else if (reporte.Id.Contains("campo", StringComparison.OrdinalIgnoreCase))
            {
                ucReporteCampos registro = new ucReporteCampos(id);
                await DialogHostEx.ShowDialog(this, registro);
            }
            else if (reporte.Id.Contains("reporte", StringComparison.OrdinalIgnoreCase))
            {
                ucDatosReporte registro = new ucDatosReporte(null, id);
                await DialogHostEx.ShowDialog(this, registro);
            }
            else if (reporte.Id == "ListadoCompras")
            {
                // A row from ListadoCompras opens as "compra" or "requisicion" depending on its
                // Documento column; any other value opens nothing.
                DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
                string documento = filaSeleccionada["Documento"].ToString();
                List<string> listaId = new List<string>();
                listaId.Add(id);
                if (documento == "DocumentoCompra")
                {
                    await ucPadre.consultarDocumentos("compra", listaId);
                }
                else if (documento == "DocumentoRequisicion")
                {
                    await ucPadre.consultarDocumentos("requisicion", listaId);
                }
            }
            else if (reporte.Id == "ListadoSalidas")
            {
                // Salidas, Entradas, rechazos and inventory state changes all hand a one-item Id
                // list to the main window's consultarDocumentos with their own document name.
                if (!App.SessionPermisosUsuarioActual.SalidasModificar)
                {
                    bool autorizado = await verificarPermiso("SalidasModificar");
                    if (!autorizado)
                        return;
                }
                DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
                List<string> listaId = new List<string>();
                listaId.Add(id);

                await ucPadre.consultarDocumentos("salida", listaId);
            }
            else if (reporte.Id == "ListadoEntradas")
            {
                if (!App.SessionPermisosUsuarioActual.EntradasModificar)
                {
                    bool autorizado = await verificarPermiso("EntradasModificar");
                    if (!autorizado)
                        return;
                }
                DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
                List<string> listaId = new List<string>();
                listaId.Add(id);

                await ucPadre.consultarDocumentos("entrada", listaId);
            }
            else if (reporte.Id.Contains("configuraciones", StringComparison.OrdinalIgnoreCase))
            {
                ucDatosConfiguracion configuracion = new ucDatosConfiguracion(id);
                await DialogHostEx.ShowDialog(this, configuracion);
            }
            else if (reporte.Id.Contains("permisos", StringComparison.OrdinalIgnoreCase))
            {
            }
            else if (reporte.Id.Contains("rechazo", StringComparison.OrdinalIgnoreCase))
            {
                DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
                List<string> listaId = new List<string>();
                listaId.Add(id);

                await ucPadre.consultarDocumentos("rechazo", listaId);
            }
            else if (reporte.Id == "ListadoPagarCompras")
            {
                DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
                string documento = filaSeleccionada["Documento"].ToString();
            }
            else if (reporte.Id == "ListadoCambiarEstadoInventarios")
            {
                DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
                List<string> listaId = new List<string>();
                listaId.Add(id);
                await ucPadre.consultarDocumentos("inventario", listaId);
            }
            else if (reporte.Id == "ListadoClientesVisitados")
            {
                // A visited client starts a new "Pedido" sales document for that client, which
                // needs the SalidasCrear permission and uses the newest "salida" validation id
                // from idValidacion.
                if (!App.SessionPermisosUsuarioActual.SalidasCrear)
                {
                    bool autorizado = await verificarPermiso("SalidasCrear");
                    if (!autorizado)
                        return;
                }

                DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
                string idSeleccionado = filaSeleccionada["Id"].ToString();
                clsCatalogos<efClientes> bd = new clsCatalogos<efClientes>(App.SessionConexiones, App.SessionModeloSesion);
                efClientes cliente = bd.consultar(idSeleccionado);
                await ucPadre.crearFichaCapturarDocumentoClienteVisitado("Pedido", "salida", idValidacion("salida"), cliente);
            }
        }

        /// <summary>
        /// Opens the HTML editor for the current report definition.
        /// </summary>
        private async Task editarVistaImpresion()
        {
            ucEditorHtml popup = new ucEditorHtml(reporte);
            await DialogHostEx.ShowDialog(this, popup);
        }

        /// <summary>
        /// Shows the total with a "$ " prefix, formatted with the current culture: 1250.50 becomes
        /// "$ 1250.50".
        /// </summary>
        private void actualizarTotales(decimal total)
        {
            TotalTxt.Text = "$ " + total;
            if (TotalTxt.Text == "" || TotalTxt.Text == "$0.0")
            {
                TotalTxt.Text = "$ 0.00";
            }
        }

        /// <summary>
        /// Pays the selected rows together. Every row must have the same Documento and
        /// NombreEmpresa as the first one; the first mismatch shows a snackbar and nothing is
        /// opened. After the payment dialog, a non-empty App.SessionResultadoDialogo holds the
        /// change, which is shown, cleared, and followed by a reload of the list and a zero total.
        /// </summary>
        private async void cobrar()
        {
            string tipoDocumento = string.Empty;
            string empresa = string.Empty;
            List<string> listaId = new List<string>();
            for (int i = 0; i < gridListado.SelectedItems.Count; i++)
            {
                DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.SelectedItems[i];
                string documento = filaSeleccionada["Documento"].ToString();
                string nombreEmpresa = filaSeleccionada["NombreEmpresa"].ToString();
                // The first row sets the expected document type and company; each later row is
                // compared with them.
                if (tipoDocumento == "")
                    tipoDocumento = documento;
                if (empresa == "")
                    empresa = nombreEmpresa;
                if (documento != tipoDocumento)
                {
                    MostrarSnackBar("Solo puedes seleccionar notas de un mismo tipo de docuemto");
                    return;

                }
                if (nombreEmpresa != empresa)
                {
                    MostrarSnackBar("Solo puedes seleccionar notas de un mismo proveedor");
                    return;
                }
                string id = filaSeleccionada["Id"].ToString();
                listaId.Add(id);
            }
            ucCobro cobro = new ucCobro(listaId, tipoDocumento);
            await DialogHostEx.ShowDialog(this, cobro);
            if (App.SessionResultadoDialogo != "")
            {
                ucMensaje mensaje = new ucMensaje(25);
                mensaje.Message.Text = "Su cambio: \n\n$" + App.SessionResultadoDialogo;
                await MaterialDesignThemes.Wpf.DialogHost.Show(mensaje, "RootDialog");
                App.SessionResultadoDialogo = "";
                inicializarValores(reporte.Id);
                actualizarTotales(Convert.ToDecimal(0));
            }
        }

        /// <summary>
        /// Changes the state of the selected rows, which must all share the NombreValidacion of the
        /// first row. The document type passed on is "pago" or "inventario" when the report id
        /// contains that word in any case, otherwise the report id itself. Any non-empty
        /// App.SessionBotonDialogo after the dialog reloads the list and resets the total.
        /// </summary>
        private async void cambiarEstado()
        {
            string nombreValidacion = string.Empty;
            string empresa = string.Empty;
            List<string> listaId = new List<string>();
            for (int i = 0; i < gridListado.SelectedItems.Count; i++)
            {
                DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.SelectedItems[i];
                string validacion = filaSeleccionada["NombreValidacion"].ToString();
                if (nombreValidacion == "")
                    nombreValidacion = validacion;
                if (validacion != nombreValidacion)
                {
                    MostrarSnackBar("Solo puedes cambiar de estado los documentos con el mismo estado");
                    return;

                }
                string id = filaSeleccionada["Id"].ToString();
                listaId.Add(id);
            }
            string documento = reporte.Id;
            if (documento.Contains("pago", StringComparison.OrdinalIgnoreCase))
                documento = "pago";
            else if (documento.Contains("inventario", StringComparison.OrdinalIgnoreCase))
                documento = "inventario";
            ucCambiarEstado cambiarEstado = new ucCambiarEstado(listaId, documento);
            await DialogHostEx.ShowDialog(this, cambiarEstado);
            if (App.SessionBotonDialogo != "")
            {
                inicializarValores(reporte.Id);
                actualizarTotales(Convert.ToDecimal(0));
            }
        }

        /// <summary>
        /// Recalculates the total label after each selection change by loading every selected
        /// document from the database: purchase payment lists add the Saldo of each purchase or
        /// requisition, while payment and inventory lists add each document's Total. For example,
        /// two purchases with Saldo 100 and 50.25 show 150.25.
        /// </summary>
        private void elementosSeleccionados()
        {
            decimal total = 0;

            if (reporte.Id == "ListadoPagarCompras")
            {
                if (gridListado.SelectedItems.Count > 0)
                {
                    clsDocumentos<efDocumentoCompra> documentosCompra = new clsDocumentos<efDocumentoCompra>(App.SessionConexiones, App.SessionModeloSesion);
                    clsDocumentos<efDocumentoRequisicion> documentosRequisicion = new clsDocumentos<efDocumentoRequisicion>(App.SessionConexiones, App.SessionModeloSesion);

                    for (int i = 0; i < gridListado.SelectedItems.Count; i++)
                    {
                        DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.SelectedItems[i];
                        string documento = filaSeleccionada["Documento"].ToString();
                        string id = filaSeleccionada["Id"].ToString();
                        if (documento == "DocumentoCompra")
                        {
                            efDocumentoCompra compra = documentosCompra.consultar(id);
                            total += compra.Saldo;
                        }
                        else if (documento == "DocumentoRequisicion")
                        {
                            efDocumentoRequisicion requisicion = documentosRequisicion.consultar(id);
                            total += requisicion.Saldo;
                        }
                    }
                    actualizarTotales(total);
                }
            }
            if (reporte.Id == "ListadoPagos")
            {
                if (gridListado.SelectedItems.Count > 0)
                {
                    clsDocumentos<efDocumentoPago> documentosPago = new clsDocumentos<efDocumentoPago>(App.SessionConexiones, App.SessionModeloSesion);

                    for (int i = 0; i < gridListado.SelectedItems.Count; i++)
                    {
                        DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.SelectedItems[i];
                        string estado = filaSeleccionada["NombreValidacion"].ToString();
                        string id = filaSeleccionada["Id"].ToString();
                        efDocumentoPago pago = documentosPago.consultar(id);
                        total += pago.Total;
                    }
                    actualizarTotales(total);

                }
            }
            if (reporte.Id == "ListadoCambiarEstadoInventarios")
            {
                if (gridListado.SelectedItems.Count > 0)
                {
                    clsDocumentos<efDocumentoInventario> documentosInventarios = new clsDocumentos<efDocumentoInventario>(App.SessionConexiones, App.SessionModeloSesion);

                    for (int i = 0; i < gridListado.SelectedItems.Count; i++)
                    {
                        DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.SelectedItems[i];
                        string estado = filaSeleccionada["NombreValidacion"].ToString();
                        string id = filaSeleccionada["Id"].ToString();
                        efDocumentoInventario pago = documentosInventarios.consultar(id);
                        total += pago.Total;
                    }
                    actualizarTotales(total);

                }
            }
        }

        /// <summary>
        /// Action of the pay button: ListadoPagarCompras pays the selected rows, while ListadoPagos
        /// and ListadoCambiarEstadoInventarios change their state.
        /// </summary>
        private void finalizarSeleccionDocumentos()
        {
            if (reporte.Id == "ListadoPagarCompras")
                cobrar();
            if (reporte.Id == "ListadoPagos")
                cambiarEstado();
            if (reporte.Id == "ListadoCambiarEstadoInventarios")
                cambiarEstado();
        }

        /// <summary>
        /// Errors thrown while the condition panel is read, such as an empty date, reach this catch
        /// and are shown in a message.
        /// </summary>
        private async void btnEjecutar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ejecutarReporte();
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }

        private async void btnLimpiar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                limpiarCondiciones();
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }

        private async void cmbCondiciones_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// compararCompraFactura catches and reports its own errors.
        /// </summary>
        private void btnCompararCompra_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                compararCompraFactura();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Shows the XML import column only for ListadoCompras and ListadoRechazos and the compare
        /// template only for ListadoComprasFacturadas; the report ids must match exactly.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (reporte.Id == "ListadoCompras" || reporte.Id == "ListadoRechazos")
                    dataCell.Visibility = Visibility.Visible;
                if(reporte.Id== "ListadoComprasFacturadas")
                    this.templateCompararCompra.Visibility = Visibility.Visible;
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// XML can be imported only for rows whose Documento is DocumentoCompra or
        /// DocumentoRechazo. After an import on ListadoCompras, the user is offered to relate the
        /// invoice articles; every error in this handler is ignored.
        /// </summary>
        private async void btnImportarXML_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
                string documento = filaSeleccionada["Documento"].ToString();
                if (documento != "DocumentoCompra" && documento != "DocumentoRechazo")
                {
                    MostrarSnackBar("No puedes importar XML a requisiciones");
                    return;
                }
                string id = filaSeleccionada["Id"].ToString();

                bool facturaImportada = await ImportarFacturaProveedor(id);
                if (facturaImportada && reporte.Id == "ListadoCompras")
                    await mostrarPopUpRelacionarArticulos(id);


            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Entradas and Salidas start a new document through the main window after checking the
        /// create permission, using the main window's own idValidacion; every other report opens
        /// its capture dialog with an empty id.
        /// </summary>
        private async void btnAgregar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (reporte.Id == "ListadoEntradas")
                {
                    if (!App.SessionPermisosUsuarioActual.EntradasCrear)
                    {
                        bool autorizado = await verificarPermiso("EntradasCrear");
                        if (!autorizado)
                            return;
                    }
                    await ucPadre.crearFichaCapturarDocumentoGeneral("Entrada de mercancía", "entrada", ucPadre.idValidacion("entrada"));

                }
                else if (reporte.Id == "ListadoSalidas")
                {
                    if (!App.SessionPermisosUsuarioActual.SalidasCrear)
                    {
                        bool autorizado = await verificarPermiso("SalidasCrear");
                        if (!autorizado)
                            return;
                    }

                    await ucPadre.crearFichaCapturarDocumentoGeneral("Salida de mercancía", "salida", ucPadre.idValidacion("salida"));
                }
                else
                    await mostrarVentanaCaptura("");
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }


        /// <summary>
        /// Runs the same search as pressing Enter in the search box.
        /// </summary>
        private async void btnBuscar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                buscarDatos();
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }

        private async void btnExportar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await exportarDatos();
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }

        private async void btnImportar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await mostrarPopupImportacion();
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }

        /// <summary>
        /// The pressed button's Name picks the page, so the paging buttons must keep the names that
        /// configurarPaginacion tests; any other name reads the page from txtNumeroPagina.
        /// </summary>
        private async void btnPaginacion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btnPresionado = (Button)sender;
                await configurarPaginacion(btnPresionado.Name);
            }

            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }

        private async void btnEditarFormatoImpresion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await editarVistaImpresion();
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }

        /// <summary>
        /// Saves a changed page size; the grid keeps its rows until the next query.
        /// </summary>
        private async void cmbRegistrosPorPagina_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                guardarRegistrosPorPagina();
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }

        /// <summary>
        /// Acts only when the double click lands inside a grid cell: client search accepts the
        /// selection and article search adds the article as a line; other reports do nothing here,
        /// and errors are ignored.
        /// </summary>
        private async void gridListado_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DependencyObject dep = (DependencyObject)e.OriginalSource;
                // Walks up the visual tree to the first Control ancestor; text inside a cell is
                // not a Control, so the walk stops at the DataGridCell, while a click on a header
                // stops at a different control and returns.
                while ((dep is not Control))
                {
                    dep = VisualTreeHelper.GetParent(dep);
                }
                string nombreElemento = dep.GetType().Name;
                if (nombreElemento != "DataGridCell")
                    return;
                if (reporte.Id.Contains("ListadoBuscarClientes", StringComparison.OrdinalIgnoreCase))
                {
                    if (gridListado.SelectedItems.Count > 0)
                    {
                        await aceptar();
                    }
                }
                else if (reporte.Id == "ListadoBuscarArticulos")
                {
                    await cargarDatosDesglose();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Enter in the search box runs the search.
        /// </summary>
        private async void txtBuscar_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    await buscarDatos();
                }
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }

        /// <summary>
        /// Enter in the page box goes to the typed page, because configurarPaginacion receives no
        /// button name.
        /// </summary>
        private async void txtNumeroPagina_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                    await configurarPaginacion();
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }

        /// <summary>
        /// Every change of grid selection updates the total label; errors are ignored.
        /// </summary>
        private void gridListado_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                elementosSeleccionados();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Errors from paying or changing state are ignored here.
        /// </summary>
        private async void btnCobrar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                finalizarSeleccionDocumentos();
            }
            catch (Exception)
            { }
        }

        private void lstListadoEstadosPagos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Errors while printing labels are ignored.
        /// </summary>
        private async void btnImprimir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await imprimir();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Prints labels only from ListadoArticulos. When the printer settings have an Ip, the
        /// dialog is built from those settings whatever is selected; otherwise at least one row
        /// must be selected and their Ids go to the "ImpresionEtiquetasArticulos" print.
        /// </summary>
        private async Task imprimir()
        {
            if (reporte.Id != "ListadoArticulos")
                return;
            if (gridListado.SelectedItems.Count == 0 && PLC.Ip == "")
                return;
            if (PLC.Ip != "")
            {
                await DialogHostEx.ShowDialog(this, new ucImprimirEtiquetas(PLC, "ListadoArticulos"));

            }
            else
            {
                List<string> listaId = new List<string>();
                for (int i = 0; i < gridListado.SelectedItems.Count; i++)
                {
                    DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.SelectedItems[i];
                    string id = filaSeleccionada["Id"].ToString();
                    listaId.Add(id);
                }
                ucImprimirEtiquetas imprimir = new ucImprimirEtiquetas(listaId, "ImpresionEtiquetasArticulos", "");
                await DialogHostEx.ShowDialog(this, imprimir);
            }

        }

        /// <summary>
        /// Returns the Id of the newest validation for a document name, taking the first row
        /// ordered by Id descending. It returns an empty string when no row exists or the query
        /// fails; single quotes in the name are doubled inside the filter.
        /// </summary>
        public string idValidacion(string nombreDocumento)
        {
            try
            {
            
                clsCatalogos<efValidaciones> bd = new clsCatalogos<efValidaciones>(App.SessionConexiones, App.SessionModeloSesion);
                List<efValidaciones> validaciones = bd.consultar("validaciones", $"NombreDocumento = '{ nombreDocumento?.Replace("'", "''")}'", "Id DESC");

                return validaciones[0].Id;
            }
            catch (Exception)
            {
                return "";
            }

        }

        /// <summary>
        /// Asks for an authorization for the named permission. It succeeds only when
        /// App.SessionResultadoDialogo is "1" and the button was not "Cancelar"; on failure it
        /// clears both session values and shows a snackbar, while on success it leaves them as they
        /// are.
        /// </summary>
        private async Task<bool> verificarPermiso(string nombrePermiso)
        {
            ucUsuarioAutenticacion popUp = new ucUsuarioAutenticacion(nombrePermiso, $"{nombrePermiso} permiso necesario");
            await MaterialDesignThemes.Wpf.DialogHostEx.ShowDialog(this, popUp);
            if (App.SessionResultadoDialogo != "1" || App.SessionBotonDialogo == "Cancelar")
            {
                App.SessionResultadoDialogo = "";
                App.SessionBotonDialogo = "";
                MostrarSnackBar($"No tienes permiso de {nombrePermiso}");
                return false;
            }
            return true;
        }
        private async void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await aceptar();
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// For client and supplier searches the current grid selection is added first, and at least
        /// one chosen row is then required, with a message in the "ucDialogo" host otherwise. Other
        /// reports close directly. Setting "Aceptar" before closing the dialog lets the caller read
        /// the shared list through obtenerClientesSeleccionados.
        /// </summary>
        private async Task aceptar()
        {
            if (reporte.Id.Contains("ListadoBuscarClientes", StringComparison.OrdinalIgnoreCase) || reporte.Id == "ListadoBuscarProveedores")
            {
                agregarClientes();
            }
            if (gridSeleccionados.Items.Count == 0 && (reporte.Id.Contains("ListadoBuscarClientes", StringComparison.OrdinalIgnoreCase) || reporte.Id == "ListadoBuscarProveedores"))
            {
                ucMensaje mensaje = new ucMensaje();
                mensaje.Message.Text = "Debes seleccionar al menos un dato";
                await MaterialDesignThemes.Wpf.DialogHost.Show(mensaje, "ucDialogo");
                return;
            }

            App.SessionBotonDialogo = "Aceptar";
            DialogHost.CloseDialogCommand.Execute(this, this);
            eveCerrar_Click?.Invoke(null, null);
        }

        /// <summary>
        /// Adds the selected grid rows to the shared list, skipping any Id that is already in it
        /// and loading the rest through clsCatalogos&lt;efClientes&gt;. It does nothing when no row
        /// is selected or in article search.
        /// </summary>
        private void agregarClientes()
        {
            if (gridListado.SelectedItems.Count == 0)
                return;
            if (reporte.Id == "ListadoBuscarArticulos")
                return;
            List<string> listaIdClientes = new List<string>();
            for (int i = 0; i < gridListado.SelectedItems.Count; i++)
            {
                bool seAgrega = true;
                DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.SelectedItems[i];
                string id = filaSeleccionada["Id"].ToString();
                foreach (efClientesProveedores cliente in listaClientes)
                {
                    if (cliente.Id == id)
                    {
                        seAgrega = false;
                        break;
                    }
                }
                if (seAgrega)
                    listaIdClientes.Add(id);
            }
            clsCatalogos<efClientes> bd = new clsCatalogos<efClientes>(App.SessionConexiones, App.SessionModeloSesion);
            foreach (string id in listaIdClientes)
            {
                efClientes cliente = bd.consultar(id);
                listaClientes.Add(cliente);
            }
            // The list object does not change and a List does not notify WPF of additions, so the
            // source is cleared and set again to make the grid show the new rows.
            gridSeleccionados.ItemsSource = null;
            gridSeleccionados.ItemsSource = listaClientes;
        }


        private void btnAgregarSeleccionados_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                agregarClientes();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Returns the shared static list itself rather than a copy, so it reflects the most
        /// recently constructed instance and any later additions.
        /// </summary>
        public static List<efClientesProveedores> obtenerClientesSeleccionados()
        {
            List<efClientesProveedores> clientesSeleccionados = listaClientes;
            return clientesSeleccionados;
        }

        /// <summary>
        /// Enter in article search adds the current article as a line; errors are ignored.
        /// </summary>
        private async void gridListado_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {

                try
                {
                    if (reporte.Id == "ListadoBuscarArticulos")
                    {
                        await cargarDatosDesglose();
                        return;
                    }
                }
                catch (Exception ex) { }
            }
        }

        /// <summary>
        /// Enter in client search accepts when rows are selected. In article search it adds the
        /// line, marks the key as handled and moves focus to the next row, so that the key does not
        /// carry on past the grid.
        /// </summary>
        private async void gridListado_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {

                try
                {
                    if (reporte.Id.Contains("ListadoBuscarClientes", StringComparison.OrdinalIgnoreCase))
                    {
                        if (gridListado.SelectedItems.Count > 0)
                        {
                            await aceptar();
                        }
                    }
                    if (reporte.Id == "ListadoBuscarArticulos")
                    {
                        await cargarDatosDesglose();
                        UIElement? uie = e.OriginalSource as UIElement;

                        // Causes the UserControl to not lose focus
                        e.Handled = true;

                        // Moves focus to the control below
                        uie.MoveFocus(
                            new TraversalRequest(FocusNavigationDirection.Down));
                        return;
                    }
                }
                catch (Exception ex) { }
            }
        }

        private async void gridListado_PreviewKeyUp(object sender, KeyEventArgs e)
        {

        }

        private async void gridListado_KeyUp(object sender, KeyEventArgs e)
        {

        }

        private void gridListado_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// F3 from anywhere in the control returns to the search box with its text selected.
        /// </summary>
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.F3)
                {
                    txtBuscar.Focus();
                    txtBuscar.SelectAll();
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Closes without setting "Aceptar" and still raises eveCerrar_Click; the shared client
        /// list keeps whatever was already added to it.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            DialogHost.CloseDialogCommand.Execute(this, this);
            eveCerrar_Click?.Invoke(null, null);
        }
    }
}
