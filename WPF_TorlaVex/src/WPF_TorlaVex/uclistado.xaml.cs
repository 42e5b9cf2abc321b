/*
 * Shows one configurable report as a paged data grid and sends row actions to capture, print,
 * export, import and payment dialogs. A constructor or listarReportes puts the report definition
 * in the reporte field, inicializarValores fills the filter combos from its fields and calls
 * consultarDatos, and consultarDatos binds the returned DbDataReader to gridListado, which is why
 * every handler reads rows as DbDataRecord. The reporte and condiciones fields are shared state:
 * the search box, the filter panel and the pager each change condiciones and then rerun
 * consultarDatos. Most behaviour branches on the report Id string, and permission-gated actions go
 * through verificarPermiso, which reads results that dialogs leave in App session globals. Button
 * and grid events wrap these methods and turn exceptions into a popup, a snackbar or a log entry.
 */
using libOpravy;
using libTimbradoSelvenix;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for ucListado.xaml
    /// </summary>
    public partial class ucListado : UserControl
    {

        /// <summary>
        /// Static, so one logger serves every instance; handlers that show nothing to the user
        /// record their exceptions here.
        /// </summary>
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Host window whose consultarDocumentos and crearFicha methods open documents; the
        /// constructors without a parent argument create a new MainWindow for this.
        /// </summary>
        private readonly MainWindow ucPadre;
        /// <summary>
        /// True when the grid rows are themselves reports, so a double click loads the chosen
        /// report into this same control instead of opening a capture window.
        /// </summary>
        private bool esReporte;
        /// <summary>
        /// Set once a report has been picked from the report list; while it and esReporte are both
        /// true, consultarDatos returns without querying.
        /// </summary>
        private bool reporteEjecutado;
        private readonly winPrincipal winPrincipal;
        /// <summary>
        /// Current report definition; its Id string selects nearly every branch below, and
        /// inicializarValores treats an empty Id as no report loaded yet.
        /// </summary>
        efReportes reporte = new efReportes();
        modSesion sesion = new modSesion();
        List<modConexiones> conexiones = new List<modConexiones>();
        /// <summary>
        /// Filters, sort, grouping and paging passed to each report run; configurarCondiciones
        /// replaces it whole, while cargarCondiciones and the pager change single members.
        /// </summary>
        modCondicionesReporte condiciones = new modCondicionesReporte();
        /// <summary>
        /// Holds the last saved rows-per-page value, so the combo handler writes the setting only
        /// when the choice differs from it.
        /// </summary>
        efConfiguraciones registrosPorPagina = new efConfiguraciones();
        /// <summary>
        /// Label printer connection; a non-empty Ip makes imprimir open the PLC label dialog
        /// instead of printing the selected rows.
        /// </summary>
        modConexionPlc PLC = new modConexionPlc();
        /// <summary>
        /// Static, so every listing shares this one reference, which MostrarSnackBar points at
        /// whichever control last showed a message.
        /// </summary>
        public static Snackbar Snackbar = new Snackbar();

        //Creador cuando se manda a llamar a otro listado
        public ucListado(string idReporte, MainWindow ucPadre)
        {
            InitializeComponent();
            this.ucPadre = ucPadre;
            // inicializarValores looks up the report by idReporte only while reporte.Id is empty.
            inicializarValores(idReporte);
        }
        public ucListado(efReportes reporte, modCondicionesReporte condiciones, MainWindow ucPadre)
        {
            InitializeComponent();
            // A report passed in keeps its Id, so inicializarValores skips the lookup and only
            // builds the filter lists and runs the query.
            this.reporte = reporte;
            this.condiciones = condiciones;
            this.ucPadre = ucPadre;
            inicializarValores();
        }

        //Creador cuando se crea el listado mediante el constructor MDI para mejorar los tiempos de reacción de los listados
        public ucListado()
        {
            InitializeComponent();
            // With no parent window given, a fresh MainWindow is created so document actions still
            // have a target.
            ucPadre = new MainWindow();
            // Starts in report-list mode; the returned task is not awaited, so the constructor
            // finishes while mostrarListado is still queued on the dispatcher.
            listarReportes();
        }
        //Creador cuando se crea el listado mediante el constructor MDI para mejorar los tiempos de reacción de los listados principalmente para poder usar el componente SQlOperativo
        public ucListado(efReportes reporte, modCondicionesReporte condiciones)
        {
            InitializeComponent();
            this.reporte = reporte;
            this.condiciones = condiciones;
            ucPadre = new MainWindow();
            // Marks the rows as reports before inicializarValores; reporteEjecutado is still
            // false, so the first query runs.
            esReporte = true;
            inicializarValores();
        }
        

        public async Task listarReportes()
        {
            // esReporte is cleared while loading so that consultarDatos runs for ListadoReportes;
            // it is set again afterwards so a double click on a row loads that report through
            // consultarElemento.
            esReporte = false;
            // Emptying the Id forces inicializarValores to look up ListadoReportes instead of
            // keeping a report loaded earlier.
            reporte.Id = "";
            string idReporte = "ListadoReportes";
            inicializarValores(idReporte);
            esReporte = true;
            reporteEjecutado = false;
            // Makes the grid and pager visible after the tab rebuild has been queued.
            await mostrarListado();
        }

        private void inicializarValores(string idReporte = "")
        {
            // Nothing to load when no Id was passed and no report is set.
            if (idReporte == "" && reporte.Id == "")
                return;

            clsReportes<efReportes> bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            // A report that already has an Id is kept; the lookup runs only when reporte.Id is
            // empty, so a caller that wants another report must reset reporte first, as
            // consultarElemento does.
            if (reporte.Id == "")
                reporte = bd.consultarReportePorUsuario(idReporte);

            // When no report matches, the controls are left as they are and no query runs.
            if (reporte == null)
                return;

            txtFormatoImpresion.Text = reporte.Id;
            // Rows per page are stored per report under a key made of RegistrosPorPagina and the
            // Id, with 20 when none is stored; for ListadoClientes the key is
            // RegistrosPorPaginaListadoClientes.
            cmbRegistrosPorPagina.Text = bd.consultarConfiguracion("RegistrosPorPagina" + reporte.Id, "20");

            HintAssist.SetHint(txtBuscar, "Buscar en " + reporte.Nombre);

            clsReportes<efReportesCampos> bdRA = new clsReportes<efReportesCampos>(App.SessionConexiones, App.SessionModeloSesion);
            List<efReportesCampos> campos = bdRA.consultarCampos(reporte.Id);
            // Each field goes to the combos for its SeccionReporte as an Id/name pair, and
            // cargarCondiciones later reads the selected value back as a field Id; fields with any
            // other section are not offered.
            foreach (efReportesCampos campo in campos)
            {
                // The first field of type Fechas becomes the date condition only while
                // CondicionFecha has an empty Id, so a date condition supplied by the caller is
                // kept.
                if (campo.TipoCampo == "Fechas" && condiciones.CondicionFecha.Id == "")
                    condiciones.CondicionFecha = campo;

                if (campo.SeccionReporte == "Condicion")
                {
                    // Condition fields go into both condition rows, so the user can filter on two
                    // fields at once.
                    cmbCondicion1.Items.Add(new KeyValuePair<string, string>(campo.Id, campo.NombreCampo));
                    cmbCondicion2.Items.Add(new KeyValuePair<string, string>(campo.Id, campo.NombreCampo));
                }
                else if (campo.SeccionReporte == "Orden")
                    cmbOrdenarPor.Items.Add(new KeyValuePair<string, string>(campo.Id, campo.NombreCampo));
                else if (campo.SeccionReporte == "Grupo")
                    cmbAgruparPor.Items.Add(new KeyValuePair<string, string>(campo.Id, campo.NombreCampo));
                else if (campo.SeccionReporte == "Valor")
                    cmbVariable1.Items.Add(new KeyValuePair<string, string>(campo.Id, campo.NombreCampo));
            };
            
            // The PLC configuration is reloaded with every report load, and it decides how
            // imprimir behaves.
            PLC = bd.configurarPLC();
            // The query runs last so it uses the report and conditions set above.
            consultarDatos();
        }
        private void buscarDatos()
        {
            // Free text replaces the whole condition set before the query; filter panel values are
            // not combined with it.
            configurarCondiciones(txtBuscar.Text);
            consultarDatos();
        }

        private void ejecutarReporte()
        {
            // The search box is cleared so that what is on screen matches the panel-driven
            // conditions that cargarCondiciones builds.
            txtBuscar.Text = "";
            cargarCondiciones();
            consultarDatos();
        }

        private void limpiarCondiciones()
        {
            // Only the controls are reset; condiciones keeps its values until the next
            // ejecutarReporte or search.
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
        private async Task capturarNuevoElemento()
        {

            // Entries, exits and quotes open a document capture tab in the parent window, keyed by
            // the highest validation Id for that document type; every other report opens its own
            // capture dialog with an empty Id.
            if (reporte.Id == "ListadoEntradas")
            {
                // When the session user lacks the flag, another user can authorize through
                // verificarPermiso; a refusal ends here and nothing opens.
                if (!App.SessionPermisosUsuarioActual.EntradasCrear)
                {
                    bool autorizado = await verificarPermiso("EntradasCrear");
                    if (!autorizado) return;
                }
                await ucPadre.crearFichaCapturarDocumentoGeneral("Entrada de mercancía", "entrada", ucPadre.idValidacion("entrada"));
            }
            else if (reporte.Id == "ListadoSalidas")
            {
                if (!App.SessionPermisosUsuarioActual.SalidasCrear)
                {
                    bool autorizado = await verificarPermiso("SalidasCrear");
                    if (!autorizado) return;
                }
                await ucPadre.crearFichaCapturarDocumentoGeneral("Salida de mercancía", "salida", ucPadre.idValidacion("salida"));
            }
            else if (reporte.Id == "ListadoCotizaciones")
            {
                if (!App.SessionPermisosUsuarioActual.CotizacionesCrear)
                {
                    bool autorizado = await verificarPermiso("CotizacionesCrear");
                    if (!autorizado) return;
                }
                await ucPadre.crearFichaCapturarDocumentoGeneral("Cotizacion", "cotizacion", ucPadre.idValidacion("cotizacion"));

            }
            else
                await mostrarVentanaCaptura();
        }

        private async Task exportarDatos()
        {
            clsReportes<efReportes> bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);

            // Excel is the default, and only ListadoSalidas reads the stored export mode: "0"
            // keeps .xlsx, any other value switches to tab-separated .txt files.
            string modoExportacion =   ".xlsx";
            if (this.reporte.Id == "ListadoSalidas")
            {
              modoExportacion = obtenerConfiguracionModoExportacion();
                if (modoExportacion == "0")
                    modoExportacion = ".xlsx";
                else
                    modoExportacion = ".txt";
            }
         
            string resultado =string.Empty;
                // The Excel path exports the current report with the current conditions, then
                // opens the returned path with the shell.
                if (modoExportacion == ".xlsx")
                  resultado = bd.exportarReporteExcel(reporte, condiciones, App.SessionDirectorioDatos);
                else
                {
                    clsDocumentos<efDocumento> bdDocumento = new clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
                    // The text export runs a separate report, ListadoExportacionPedidos; this
                    // local and the condiciones local below shadow the fields, so the listing's
                    // own report and filters stay as they were.
                    efReportes reporte = bd.consultar("ListadoExportacionPedidos");
                    if (reporte.Id == "" || reporte == null)
                        return;
                    List<string> ids = new List<string>();
                    // One file is written per selected grid row; with no selection nothing is
                    // exported and no message is shown.
                    ids = obtenerIdsSeleccionados();

                    if (ids.Count == 0)
                        return;

                    foreach (string item in ids)
                    {
                        // Each selected Id gets its own condition set, so the export report runs
                        // once per document.
                        modCondicionesReporte condiciones = bd.configurarCondiciones(item, reporte.Id);
                        DbDataReader datos = bd.ejecutarReporte(reporte, condiciones);
                        DataTable tabla = new DataTable();
                        tabla.Load(datos);
                        efDocumento documento = new efDocumento() { Id = item, NombreTabla = "salida"};
                        documento = bdDocumento.consultar(documento);
                        // The file name joins the document's IdEmpresa and Id; for company 7 and
                        // document 120 it is PedidoTxt_7_120.txt in the data directory.
                        string nombreArchivo = "PedidoTxt_" + documento.IdEmpresa + "_" + item;
                        string info = string.Empty;
                        // Opened in append mode, so exporting the same document twice adds its
                        // lines to the existing file again.
                        StreamWriter file = new StreamWriter(App.SessionDirectorioDatos + nombreArchivo + ".txt", true);
                        // Fields are tab separated and each row ends with a newline after its last
                        // column; a row holding X and 5 becomes X, a tab, 5 and a line break.
                        for (int i = 0; i < tabla.Rows.Count ; i++)
                        {
                            for (int j = 0; j < tabla.Columns.Count; j++)
                            {
                                if (j == tabla.Columns.Count - 1)
                                    info += tabla.Rows[i][j].ToString() + "\n";
                                else
                                {
                                    info += tabla.Rows[i][j].ToString() + "\t";
                                }
                            }
                        }
                        file.Write(info);
                        file.Close();
                    }
                    // Once every file is written, a snackbar confirms the export and abrirRuta
                    // opens the data folder after its delay.
                    MostrarSnackBarExportacion("Datos exportados");
                    abrirRuta();
                    return;
                }
            string ruta= resultado;
            ruta = resultado.Replace(@"\\", @"\");
            // UseShellExecute lets the operating system open the exported file with its associated
            // program.
            ProcessStartInfo psi = new ProcessStartInfo() { FileName = resultado, UseShellExecute = true };
            Process.Start(psi);
        }

        private async Task mostrarPopupImportacion()
        {          
            // The import type comes from the report Id, lowercased with listado removed;
            // ListadoArticulos gives articulos.
            string listadoImportacion = reporte.Id.ToLower();
            listadoImportacion = listadoImportacion.Replace("listado", "");
            ucImportarExcel popup = new ucImportarExcel(listadoImportacion);
            await DialogHostEx.ShowDialog(this, popup);
        }

        private async Task imprimir()
        {
            // Label printing applies only to the article listing.
            if (reporte.Id != "ListadoArticulos")
                return;

            // Nothing happens when no row is selected, unless a PLC is configured.
            if ( gridListado.SelectedItems.Count == 0 && PLC.Ip == "")
                  return;

            // With a PLC address, the label dialog gets the PLC connection and the grid selection
            // is ignored.
            if (PLC.Ip != "")
            {
                await DialogHostEx.ShowDialog(this, new ucImprimirEtiquetas( PLC, "ListadoArticulos"));
                return;
            }
            List<string> listaId = new List<string>();
            // Otherwise the Id of each selected row is collected and passed with the
            // ImpresionEtiquetasArticulos format.
            for (int i = 0; i < gridListado.SelectedItems.Count; i++)
            {
                DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.SelectedItems[i];
                string id = filaSeleccionada["Id"].ToString();
                listaId.Add(id);
            }

            string documento = reporte.Id;
             ucImprimirEtiquetas imprimir = new ucImprimirEtiquetas(listaId, "ImpresionEtiquetasArticulos");
            await DialogHostEx.ShowDialog(this, imprimir);
        }

        private async Task editarVistaImpresion()
        {
            // The HTML editor works on the current report definition.
            ucEditorHtml popup = new ucEditorHtml(reporte);
            await DialogHostEx.ShowDialog(this, popup);
        }

        private void configurarPaginacion(string nombreBoton = "")
        {
            txtBuscar.Focus();
            // Pager buttons are told apart by their XAML Name, and any other caller, such as Enter
            // in the page box, uses the typed number; from page 3, btnPaginaSiguiente gives 4 and
            // btnPaginaFinal gives TotalPaginas. A non-numeric entry makes Convert.ToInt16 throw,
            // and the calling handler shows that in a popup.
            if (nombreBoton == "btnPaginaInicial")
                condiciones.NumeroPagina = 1;
            else if (nombreBoton == "btnPaginaAnterior")
                condiciones.NumeroPagina -= 1;
            else if (nombreBoton == "btnPaginaSiguiente")
                condiciones.NumeroPagina += 1;
            else if (nombreBoton == "btnPaginaFinal")
                condiciones.NumeroPagina = condiciones.TotalPaginas;
            else
                condiciones.NumeroPagina = Convert.ToInt16(txtNumeroPagina.Text);
            // The page box is written before the query, and consultarDatos writes it again
            // afterwards.
            txtNumeroPagina.Text = condiciones.NumeroPagina.ToString();
            consultarDatos();
        }

        private void guardarRegistrosPorPagina()
        {
            // Returns while no stored value is held, when nothing is selected, or when the choice
            // equals the stored value, so picking the same count again writes nothing.
            if (registrosPorPagina.Valor == "")
                return;

            if (cmbRegistrosPorPagina.SelectedValue == null)
                return;

            if (registrosPorPagina.Valor == cmbRegistrosPorPagina.SelectedValue.ToString())
                return;

            clsCatalogos<efConfiguraciones> bd = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
            // The new count is saved under the Id held in registrosPorPagina and copied to
            // condiciones; it applies from the next query, because no query runs here.
            registrosPorPagina.Valor = cmbRegistrosPorPagina.SelectedValue.ToString();
            bd.editarConfiguracion(registrosPorPagina.Id, registrosPorPagina.Valor);
            condiciones.RegistrosPorPagina = Convert.ToInt16(registrosPorPagina.Valor);
        }

        private async Task consultarElemento()
        {
            // Works on the grid's current item, which is the double-clicked row, and reads its Id
            // column.
            DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
            string id = filaSeleccionada["Id"].ToString();

            // In report-list mode the row's Id is a report Id: reporte is reset so
            // inicializarValores looks it up, and reporteEjecutado is set first so the
            // consultarDatos call inside returns without querying. Otherwise the row opens in this
            // report's capture window.
            if (esReporte)
            {
                reporte = new efReportes();
                reporteEjecutado = true;
                limpiarCondiciones();
                inicializarValores(id);
            }
            else
                await mostrarVentanaCaptura(id);
        }

        private async void elementosSeleccionados()
        {
            // Recomputes the total of the selected rows on every selection change, with one
            // database read for each selected row.
            decimal total;
            total = new decimal();
            // Pending purchases mix purchases and requisitions, told apart by the Documento
            // column, and the Saldo of each is summed; rows with any other Documento value add
            // nothing.
            if (reporte.Id == "ListadoPagarCompras")
            {
                if (gridListado.SelectedItems.Count > 0)
                {
                    clsDocumentos<efDocumentoCompra> bdCompra = new clsDocumentos<efDocumentoCompra>(App.SessionConexiones, App.SessionModeloSesion);
                    clsDocumentos<efDocumentoRequisicion> bdRequisicion = new clsDocumentos<efDocumentoRequisicion>(App.SessionConexiones, App.SessionModeloSesion);
                    for (int i = 0; i < gridListado.SelectedItems.Count; i++)
                    {
                        DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.SelectedItems[i];
                        string documento = filaSeleccionada["Documento"].ToString();
                        string idDocumento = filaSeleccionada["Id"].ToString();

                        if (documento == "DocumentoCompra")
                        {
                            efDocumentoCompra compra = bdCompra.consultar(idDocumento);
                            total += compra.Saldo;
                        }
                        else if (documento == "DocumentoRequisicion")
                        {
                            efDocumentoRequisicion requisicion = bdRequisicion.consultar(idDocumento);
                            total += requisicion.Saldo;
                        }
                    }
                    // The total is refreshed only while something is selected, so clearing the
                    // selection leaves the last total on screen.
                    await actualizarTotales(total);
                }
            }

            // Payments and inventory documents add up Total rather than Saldo.
            if (reporte.Id == "ListadoPagos")
            {
                if (gridListado.SelectedItems.Count > 0)
                {
                    clsDocumentos<efDocumentoPago> bdPago = new clsDocumentos<efDocumentoPago>(App.SessionConexiones, App.SessionModeloSesion);
                    for (int i = 0; i < gridListado.SelectedItems.Count; i++)
                    {
                        DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.SelectedItems[i];
                        string nombreValidacion = filaSeleccionada["NombreValidacion"].ToString();
                        string idDocumento = filaSeleccionada["Id"].ToString();

                            efDocumentoPago compra = bdPago.consultar(idDocumento);
                            total += compra.Total;
                        
                    }
                    actualizarTotales(total);
                }
            }

            if (reporte.Id == "ListadoCambiarEstadoInventarios")
            {
                if (gridListado.SelectedItems.Count > 0)
                {
                    clsDocumentos<efDocumentoInventario> bd = new clsDocumentos<efDocumentoInventario>(App.SessionConexiones, App.SessionModeloSesion);
                    for (int i = 0; i < gridListado.SelectedItems.Count; i++)
                    {
                        DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.SelectedItems[i];
                        string nombreValidacion = filaSeleccionada["NombreValidacion"].ToString();
                        string idDocumento = filaSeleccionada["Id"].ToString();

                        efDocumentoInventario compra = bd.consultar(idDocumento);
                        total += compra.Total;
                    }
                    actualizarTotales(total);
                }
            }
        }
      
        private void cargarCondiciones()
        {
            clsReportes<efReportesCampos> bd = new clsReportes<efReportesCampos>(App.SessionConexiones, App.SessionModeloSesion);
            // Both date pickers must hold a date, because SelectedDate.Value throws when either is
            // empty; btnEjecutar_Click shows that exception in a popup.
            condiciones.FechaInicio = dpFechaInicio.SelectedDate.Value;
            condiciones.FechaFin = dpFechaFin.SelectedDate.Value;
            // Each condition is reset to an empty field first, so clearing its combo removes that
            // condition from the next run.
            condiciones.Condicion1 = new efReportesCampos();

                if (cmbCondicion1.SelectedIndex > -1)
                {
                    // The combo's selected value is a field Id, which a lookup turns back into the
                    // full field definition.
                    string idCondicion1 = cmbCondicion1.SelectedValue.ToString();
                    efReportesCampos campoCondicion1 = bd.consultar(idCondicion1);
                    condiciones.Condicion1 = campoCondicion1;
                }

                // Criteria, grouping and sort are overwritten only when something is selected, so
                // a cleared combo leaves the earlier value in condiciones.
                if (cmbCriterio1.SelectedIndex > -1)
                    condiciones.Criterio1 = cmbCriterio1.SelectedValue.ToString();

                // Values are copied as typed, even when empty.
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
                    efReportesCampos variable1 = bd.consultar(idVariable1);
                    condiciones.Variable1 = variable1;
                }

                condiciones.ValorVariable1 = txtValorVariable1.Text;
            
        }

        private void consultarDatos()
        {
            // Skips the query while a report picked from the report list is being set up.
            if (esReporte && reporteEjecutado)
                return;
            clsReportes<efReportes> bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            // The live reader is bound directly as the grid source, so every row the grid hands
            // back is a DbDataRecord; this is why every handler casts selected items to that type.
            DbDataReader datos = bd.ejecutarReporte(reporte, condiciones);
            gridListado.ItemsSource = datos;
            // The page labels are read from condiciones after the report has run.
            txtNumeroPagina.Text = condiciones.NumeroPagina.ToString();
            txtTotalPaginas.Text = condiciones.TotalPaginas.ToString();
        }

        private async Task abrirRuta()
        {
            // Any failure to open the folder is ignored.
            try
            {
                // FileName is the data directory itself, so the shell opens the folder rather than
                // a file.
                ProcessStartInfo psi = new ProcessStartInfo()
                {
                    FileName = App.SessionDirectorioDatos,
                    UseShellExecute = true
                };

                // Waits three seconds on a pool thread, which keeps the UI responsive, before the
                // folder opens.
                await Task.Run(() => { Thread.Sleep(3000); });
                Process.Start(psi);
            }
            catch (Exception)
            {
            }
        }

        private async Task<bool> ImportarFacturaProveedor(string id)
        {
            try
            {
                clsImportarXML importar = new clsImportarXML();
                clsDocumentos<efDocumentoCompra> bd = new clsDocumentos<efDocumentoCompra>(App.SessionConexiones, App.SessionModeloSesion);
                efDocumentoCompra compra = new efDocumentoCompra();

                // Only reports whose Id contains Compras load the purchase; for any other report
                // compra stays a new object.
                if (reporte.Id.Contains("Compras"))
                      compra = bd.consultar(id);



                string documento = "compra";
                // Reports whose Id contains Rechazos import as rechazo, all others as compra.
                if (reporte.Id.Contains("Rechazos"))
                    documento = "rechazo";

                // The mails with XML attached are fetched for this Id and document kind.
                List<modCorreoLeido> correos = importar.obtenerCorreosConXml(id, documento);
                // A purchase that already has an IdFactura imports all the mails found, together
                // with that invoice Id; this is the only call that passes true as the fourth
                // argument.
                if (documento == "compra" && compra.IdFactura != "" && correos.Count > 0)
                {
                    bool importacion = importar.imprtarCorreoXml(correos, compra, documento, true, compra.IdFactura);
                    // A false import result is shown as a credit-note total mismatch, but the
                    // method still returns true, so importarXml goes on to the relate-articles
                    // popup.
                    if (!importacion)
                    {
                        MostrarSnackBar("El total de nota de credito es diferente al documento");
                        return true;
                    }
                    MostrarSnackBar("Datos importados correctamente");                                                           
                    return true;
                }

                // Exactly one mail is imported directly, several open a chooser, and none reports
                // that the supplier has no mail and returns false.
                if (correos.Count == 1)
                {
                    bool importacion = importar.imprtarCorreoXml(correos, compra, documento, false, "");
                    if (!importacion)
                    {
                        MostrarSnackBar("El total de nota de credito es diferente al documento");
                        return true;
                    }
                    MostrarSnackBar("Datos importados correctamente");

                    return true;
                }
                else if (correos.Count > 1)
                {
                    ucSeleccionaFacturaProveedor listaCorreos = new ucSeleccionaFacturaProveedor(correos);
                    await DialogHostEx.ShowDialog(this, listaCorreos);

                    // The chooser leaves its button in App.SessionBotonDialogo and its choice in a
                    // static index; only Aceptar imports the chosen mail, and any other button
                    // ends in the final return false.
                    if (App.SessionBotonDialogo == "Aceptar")
                    {
                        // Cleared at once so a later dialog does not see a leftover Aceptar.
                        App.SessionBotonDialogo = "";
                        int indice = ucSeleccionaFacturaProveedor.obtenerIndex();
                        List<modCorreoLeido> correoSeleccionado = new List<modCorreoLeido>();
                        correoSeleccionado.Add(correos[indice]);
                        bool importacion = importar.imprtarCorreoXml(correoSeleccionado, compra, documento, false, "");
                        if (!importacion)
                        {
                            MostrarSnackBar("El total de nota de credito es diferente al documento");
                            return true;
                        }
                        MostrarSnackBar("Datos importados correctamente");
                        return true;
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
                // An exception whose message contains refere is reported as a missing issuer RFC;
                // any other shows its own message.
                if (ex.Message.Contains("refere"))
                    MostrarSnackBar("No se encontró el RFC del emisor");
                else
                    MostrarSnackBar(ex.Message);
                return false;
            }

            // Reached when the chooser is closed without Aceptar.
            return false;
        }

        private async Task mostrarPopUpRelacionarArticulos(string id)
        {
            ucCompararCompra relacionarArticulos = new ucCompararCompra(id);
            // The check runs after ucCompararCompra is constructed and before it is shown; when
            // the global holds exactly this text the dialog is skipped, the user gets a message
            // and the global is cleared. The compared text must match the stored value character
            // for character.
            if (App.SessionResultadoDialogo == "Todos los artículos ya están relacioanados")
            {
                MostrarSnackBar("Todos los artículos ya están relacionados");
                App.SessionResultadoDialogo = "";
                return;
            }
            await DialogHostEx.ShowDialog(this, relacionarArticulos);
        }
        private async void compararCompraFactura()
        {    
            // Same check as in mostrarPopUpRelacionarArticulos, but for the current grid row; any
            // exception, including one from having no current row, shows Error al cargar
            // desgloses.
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

        private void configurarCondiciones(string filtro)
        {

            // Search text containing SELECT followed by a space (case-sensitive) becomes the
            // report's SQL statement, and no free-text filter is left.
            if (filtro.Contains("SELECT "))
            {
                reporte.InstruccionSql = filtro;
                filtro = "";
            }

            clsReportes<efReportesCampos> bd = new clsReportes<efReportesCampos>(App.SessionConexiones, App.SessionModeloSesion);

            // UPDATE or DELETE text is passed to bd.escribir only for users with
            // ConfiguracionesAvanzadas; for other users it stays as ordinary filter text.
            if ((filtro.Contains("UPDATE ") ||
                 filtro.Contains("DELETE ")) && App.SessionPermisosUsuarioActual.ConfiguracionesAvanzadas)
            {
                bd.escribir(filtro);
                filtro = "";
            }

            // The returned object replaces condiciones entirely, so page, sort and dates are
            // whatever that object carries.
            condiciones = bd.configurarCondiciones(filtro, reporte.Id);
        }

        private async Task cargarConfiguracionImpresion()
        {
            clsCatalogos<efConfiguraciones> bd = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);

            // The stored label-print mode is the combo index, with 0 when none is stored.
            cmbModoImpresionEtiquetas.SelectedIndex = (int)bd.consultarConfiguracion("ConfiguracionImpresionEtiquetas", 0);
        }
        private async Task cambiarConfiguracionEtiquetas()
        {
            clsCatalogos<efConfiguraciones> bd = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);

            // The combo index itself is saved as the setting.
            bd.editarConfiguracion("ConfiguracionImpresionEtiquetas", cmbModoImpresionEtiquetas.SelectedIndex);
        }
        public string idValidacion(string nombreDocumento)
        {
            try
            {
                clsCatalogos<efValidaciones> bd = new clsCatalogos<efValidaciones>(App.SessionConexiones, App.SessionModeloSesion);
                // Single quotes in the name are doubled before it goes into the filter text, so
                // salida gives NombreDocumento = 'salida'; sorting by Id descending puts the
                // highest Id first.
                List<efValidaciones> validaciones = bd.consultar("validaciones", "NombreDocumento = '" + nombreDocumento.Replace("'", "''") + "'", "Id DESC");
                return validaciones[0].Id;
            }
            catch (Exception )
            {
                // Any failure, including no matching validation, gives an empty Id.
                return "";
            }
        }

        private async Task<bool> verificarPermiso(string nombrePermiso)
        {
            // Another user authenticates for the named permission in a dialog that reports back
            // through App session globals.
            ucUsuarioAutenticacion popUp = new ucUsuarioAutenticacion(nombrePermiso, nombrePermiso + " permiso necesario");
            await DialogHostEx.ShowDialog(this, popUp);
            // Granted only when the dialog leaves result 1 and the button is not Cancelar; on
            // refusal both globals are cleared so the next dialog starts empty, while on success
            // they are left as set.
            if (App.SessionResultadoDialogo != "1" || App.SessionBotonDialogo == "Cancelar")
            {
                App.SessionResultadoDialogo = "";
                App.SessionBotonDialogo = "";
                MostrarSnackBar("No tienes permiso de " + nombrePermiso);
                return false;
            }
            return true;
        }
        private async Task CrearFicha(object contenido)
        {
            // Existing tabs are cleared first, so the control shows at most one tab;
            // mostrarListado passes null content.
            tabReporte.Items.Clear();
            TabItem tabNueva = new TabItem
            {
                Content = contenido
            };

            tabReporte.Items.Add(tabNueva);
            tabNueva.Focus();
        }

        private string crearCondicion(List<string> ids)
        {
            // Wraps each Id in single quotes and separates them with commas; Ids A and B give
            // 'A','B', and an empty list gives an empty string.
            string condiciones = string.Empty;

            for (int i = 0; i < ids.Count; i++)
            {
                condiciones += string.Format("'{0}'", ids[i]);
                if (i < ids.Count - 1)
                    condiciones += ",";
            }

            return condiciones;
        }

        private List<string> obtenerIdsSeleccionados()
        {
            // Returns the Id column of each selected row in selection order, or an empty list when
            // nothing is selected.
            List<string> listaId = new List<string>();
            if (gridListado.SelectedItems.Count > 0)
            {
                for (int i = 0; i < gridListado.SelectedItems.Count; i++)
                {
                    DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.SelectedItems[i];
                    string id = filaSeleccionada["Id"].ToString();
                    listaId.Add(id);
                }
            }
            return listaId;
        }

        private void inicializarPlantillaGrid()
        {
            // Thrown when no report was resolved; UserControl_Loaded only logs it.
            if (reporte == null)
                throw new Exception("No se especifico un reporte para este listado");

            // These extra grid columns stay hidden unless the report Id matches one of these exact
            // values.
            if (reporte.Id == "ListadoCompras" || reporte.Id == "ListadoRechazos")
                dataCell.Visibility = Visibility.Visible;
            if (reporte.Id == "ListadoComprasFacturadas")
                templateCompararCompra.Visibility = Visibility.Visible;

            // Reports that work on several documents at once select whole rows, which the total,
            // payment, state and label actions read through SelectedItems; all of them except the
            // article list also show the payment panel.
            if (reporte.Id == "ListadoPagarCompras" ||
                reporte.Id == "ListadoPagos" ||
                reporte.Id == "ListadoCambiarEstadoInventarios" ||
                reporte.Id == "ListadoArticulos" ||
                reporte.Id == "ListadoSalidas")
            {
                gridListado.SelectionUnit = DataGridSelectionUnit.FullRow;
                if (reporte.Id != "ListadoArticulos")
                    panelCobranza.Visibility = Visibility.Visible;
            }
        }
        private async Task mostrarListado()
        {

            // Queued at Background priority so the tab is rebuilt after pending higher-priority UI
            // work; the grid and pager are made visible afterwards.
            await Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
             new Action(async () => await CrearFicha(null)));

            gridListado.Visibility = Visibility.Visible;
            panelPaginacion.Visibility = Visibility.Visible;
        }
        private async Task mostrarPopupMensaje(string textoMensaje)
        {
            ucMensaje mensaje = new ucMensaje();
            mensaje.Message.Text = textoMensaje;
            // Shown in the dialog host named RootDialog, which the error handlers use for
            // exception messages.
            await DialogHost.Show(mensaje, "RootDialog");
        }
        private void MostrarSnackBar(string Mensaje)
        {
            try
            {
                // Enqueues only when the snackbar has a message queue, then points the shared
                // static Snackbar at this control's snackbar; any exception is swallowed, so
                // showing a message never throws to the caller.
                ListadoSnackbar.MessageQueue?.Enqueue(Mensaje);
                Snackbar = ListadoSnackbar;
            }
            catch
            {

            }
        }

        private void MostrarSnackBarExportacion(string Mensaje)
        {
            try
            {
                // Behaves the same as MostrarSnackBar; exportarDatos uses it to confirm a text
                // export.
                ListadoSnackbar.MessageQueue?.Enqueue(Mensaje);
                Snackbar = ListadoSnackbar;
            }
            catch
            {

            }
        }



        private async Task mostrarVentanaCaptura(string id = "")
        {

            // Branches are tested in order and the Contains tests ignore case, so an earlier
            // partial match wins: an Id containing both campo and reporte opens the field editor,
            // and ListadoPermisos is taken by its exact test before the later permisos test. An Id
            // that matches no branch does nothing.
            if (reporte.Id.Contains("articulo", StringComparison.OrdinalIgnoreCase))
            {
                if (!App.SessionPermisosUsuarioActual.ArticulosModificar)
                {
                    bool autorizado = await verificarPermiso("ArticulosModificar");
                    if (!autorizado) return;
                }
                // The id is passed on as given, and it is empty when capturarNuevoElemento calls
                // this.
                ucDatosArticulo registro = new ucDatosArticulo(winPrincipal, id);
                await DialogHostEx.ShowDialog(this, registro);
            }
            else if (reporte.Id == "ListadoPermisos")
            {
                if (!App.SessionPermisosUsuarioActual.UsuariosModificar)
                {
                    bool autorizado = await verificarPermiso("UsuariosModificar");
                    if (!autorizado) return;
                }
                ucPermisosUsuarios registro = new ucPermisosUsuarios( id);
                await DialogHostEx.ShowDialog(this, registro);
            }
            else if (reporte.Id == "ListadoClientes")
            {
                if (!App.SessionPermisosUsuarioActual.ClientesModificar)
                {
                    bool autorizado = await verificarPermiso("ClientesModificar");
                    if (!autorizado) return;
                }
                ucDatosClienteCE registro = new ucDatosClienteCE("cliente", id);
                await DialogHostEx.ShowDialog(this, registro);
            }
            else if (reporte.Id.Contains("proveedor", StringComparison.OrdinalIgnoreCase))
            {
                if (!App.SessionPermisosUsuarioActual.ProveedoresModificar)
                {
                    bool autorizado = await verificarPermiso("ProveedoresModificar");
                    if (!autorizado) return;
                }
                ucDatosCliente registro = new ucDatosCliente(winPrincipal, "proveedor", id);
                await DialogHostEx.ShowDialog(this, registro);
            }
            else if (reporte.Id.Contains("promocion", StringComparison.OrdinalIgnoreCase))
            {
                if (!App.SessionPermisosUsuarioActual.PromocionesModificar)
                {
                    bool autorizado = await verificarPermiso("PromocionesModificar");
                    if (!autorizado) return;
                }
                ucPromociones registro = new ucPromociones(id);
                await DialogHostEx.ShowDialog(this, registro);
            }
            else if (reporte.Id.Contains("campo", StringComparison.OrdinalIgnoreCase))
            {
                if (!App.SessionPermisosUsuarioActual.ReportesModificar)
                {
                    bool autorizado = await verificarPermiso("ReportesModificar");
                    if (!autorizado) return;
                }
                ucReporteCampos registro = new ucReporteCampos( id);
                await DialogHostEx.ShowDialog(this, registro);
            }
            else if (reporte.Id.Contains("reporte", StringComparison.OrdinalIgnoreCase))
            {
                if (!App.SessionPermisosUsuarioActual.ReportesModificar)
                {
                    bool autorizado = await verificarPermiso("ReportesModificar");
                    if (!autorizado) return;
                }
            }
            else if (reporte.Id == "ListadoCompras")
            {
                // Purchases and requisitions share this listing; the Documento column of the
                // current row chooses the document kind and the permission it needs, and any other
                // kind opens nothing.
                DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
                string documento = filaSeleccionada["Documento"].ToString();

                List<string> listaId = new List<string>();
                listaId.Add(id);

                if (documento == "DocumentoCompra")
                {
                    if (!App.SessionPermisosUsuarioActual.ComprasModificar)
                    {
                        bool autorizado = await verificarPermiso("ComprasModificar");
                        if (!autorizado) return;
                    }
                    // The parent window opens documents from a list of Ids, so the single Id is
                    // wrapped in a list.
                    await ucPadre.consultarDocumentos("compra", listaId);
                }
                else if (documento == "DocumentoRequisicion")
                {
                    if (!App.SessionPermisosUsuarioActual.RequisicionesModificar)
                    {
                        bool autorizado = await verificarPermiso("RequisicionesModificar");
                        if (!autorizado) return;
                    }
                    await ucPadre.consultarDocumentos("requisicion", listaId);
                }

            }
            else if (reporte.Id.Contains("ListadoSalidas"))
            {
                // The ListadoSalidas test is a case-sensitive Contains, so a longer Id that
                // includes it also lands here when no earlier branch caught it.
                if (!App.SessionPermisosUsuarioActual.SalidasModificar)
                {
                    bool autorizado = await verificarPermiso("SalidasModificar");
                    if (!autorizado) return;
                }
                List<string> listaId = new List<string>();
                listaId.Add(id);
                await ucPadre.consultarDocumentos("salida", listaId);
            }
            else if (reporte.Id == "ListadoCotizaciones")
            {
               
                if (!App.SessionPermisosUsuarioActual.CotizacionesModificar)
                {
                    bool autorizado = await verificarPermiso("CotizacionesModificar");
                    if (!autorizado) return;
                }
                List<string> listaId = new List<string>();
                listaId.Add(id);
                await ucPadre.consultarDocumentos("cotizacion", listaId);
            }
             else if (reporte.Id == "ListadoEntradas")
            {
                if (!App.SessionPermisosUsuarioActual.EntradasModificar)
                {
                    bool autorizado = await verificarPermiso("EntradasModificar");
                    if (!autorizado) return;
                }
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

                // Rejections open without a permission check.
                List<string> listaId = new List<string>();
                listaId.Add(id);
                await ucPadre.consultarDocumentos("rechazo", listaId);
            }
         
            else if (reporte.Id == "ListadoPagarCompras")
            {
                DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
                string documento = filaSeleccionada["Documento"].ToString();
                return;
            }
            else if (reporte.Id == "ListadoCambiarEstadoInventarios")
            {
                List<string> listaId = new List<string>();
                listaId.Add(id);
                await ucPadre.consultarDocumentos( "inventario", listaId);
               
            }
            else if (reporte.Id == "ListadoClientesVisitados")
            {
                // A visited client starts a new Pedido exit document for the client in the current
                // row, so this branch asks for SalidasCrear rather than a modify permission.
                if (!App.SessionPermisosUsuarioActual.SalidasCrear)
                {
                    bool autorizado = await verificarPermiso("SalidasCrear");
                    if (!autorizado) return;
                }
                DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
                string idSeleccionado = filaSeleccionada["Id"].ToString();
                clsCatalogos<efClientes> bd = new clsCatalogos<efClientes>(App.SessionConexiones, App.SessionModeloSesion);

                efClientes cliente = bd.consultar(idSeleccionado);
               await  ucPadre.crearFichaCapturarDocumentoClienteVisitado("Pedido", "salida", idValidacion("salida"), cliente);
            }

            else if (reporte.Id == "ListadoSucursales")
            {
                if (!App.SessionPermisosUsuarioActual.SucursalesModificar)
                {
                    bool autorizado = await verificarPermiso("SucursalesModificar");
                    if (!autorizado) return;
                }

                DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
                // A new winPrincipal is created on each call and passed to the branch dialog as
                // its parent.
                winPrincipal winPadre = new winPrincipal();
                ucDatosSucursal popUp = new ucDatosSucursal(winPadre ,"",id);
            
                await DialogHostEx.ShowDialog(this, popUp);
            }

                

        }
        private async Task actualizarTotales(decimal total)
        {
            // Writes a dollar sign, a space and the decimal in the current culture's format;
            // 1250.5 gives $ 1250.5.
            TotalTxt.Text = "$ " + total.ToString();
            
            if (TotalTxt.Text == "" || TotalTxt.Text == "$0.0")
            {
                TotalTxt.Text = "$ 0.00";
               
            }
        }

        private async void cobrar()
        {

            string tipoDocumento = string.Empty;
            string empresa = string.Empty;
            List<string> listaId = new List<string>();

            // Every selected row must share the Documento type and NombreEmpresa of the first row;
            // two purchases from different suppliers stop at the second row with a message and no
            // dialog. With an empty selection the payment dialog still opens, with no Ids.
            for (int i = 0; i < gridListado.SelectedItems.Count; i++)
            {
                DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.SelectedItems[i];
                string documento = filaSeleccionada["Documento"].ToString();
                string nombreEmpresa = filaSeleccionada["NombreEmpresa"].ToString();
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

            // A non-empty dialog result is the change to hand back; it is shown, cleared, and then
            // the listing and the total are reloaded.
            if (App.SessionResultadoDialogo != "")
            {
                ucMensaje mensaje = new ucMensaje(25);
                mensaje.Message.Text = "Su cambio: \n\n$" + App.SessionResultadoDialogo;
                await DialogHost.Show(mensaje, "RootDialog");

                App.SessionResultadoDialogo = "";
                // Since reporte.Id is not empty, inicializarValores keeps this report and reruns
                // its query.
                inicializarValores(reporte.Id);
                actualizarTotales(Convert.ToDecimal( 0.0));
            }

        }

        private async void cambiarEstado()
        {
            string nombreValidacion = string.Empty;
            string empresa = string.Empty;
            List<string> listaId = new List<string>();

            // All selected documents must share the NombreValidacion of the first row.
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

            // The dialog's document kind comes from the report Id: ListadoPagos gives pago,
            // ListadoCambiarEstadoInventarios gives inventario, and any other Id is passed
            // unchanged.
            string documento = reporte.Id;
            if (documento.Contains("pago", StringComparison.OrdinalIgnoreCase))
                 documento = "pago";
            else if (documento.Contains("inventario", StringComparison.OrdinalIgnoreCase))
                documento= "inventario";

            ucCambiarEstado cambiarEstado = new ucCambiarEstado(listaId, documento);
            await DialogHostEx.ShowDialog(this, cambiarEstado);

            // Any button left in App.SessionBotonDialogo triggers a reload and a zero total; the
            // global is not cleared here.
            if (App.SessionBotonDialogo != "")
            {
                inicializarValores(reporte.Id);
                actualizarTotales(Convert.ToDecimal(0.0));
            }

        }

        private void finalizarSeleccionDocumentos()
        {
            // The pay button collects payment for pending purchases and changes the state of
            // payments and inventories; other reports do nothing.
            if (reporte.Id == "ListadoPagarCompras")
                cobrar();
            if (reporte.Id == "ListadoPagos")
                cambiarEstado();
            if (reporte.Id == "ListadoCambiarEstadoInventarios")
                cambiarEstado();
        }

        private void cargarConfiguracionModoExpotacion()
        {
            clsCatalogos<efConfiguraciones> bd = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);

            // The export mode is stored as the combo index, read here as a number with 0 when
            // missing, and read as text by obtenerConfiguracionModoExportacion, whose result
            // exportarDatos compares with "0".
            cmbModoExportacion.SelectedIndex = (int)bd.consultarConfiguracion("ConfiguracionModoExportacion", 0);
        }

        private string obtenerConfiguracionModoExportacion()
        {
            clsCatalogos<efConfiguraciones> bd = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);

            return bd.consultarConfiguracion("ConfiguracionModoExportacion", "");
        }
        private void cambiarConfiguracionModoExportacion()
        {
            clsCatalogos<efConfiguraciones> bd = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);

            // The selected index is saved as the new export mode.
            bd.editarConfiguracion("ConfiguracionModoExportacion", cmbModoExportacion.SelectedIndex);
        }


        private async Task importarXml()
        {
            DbDataRecord filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;

            string documento = filaSeleccionada["Documento"].ToString();
            // Only purchase and rejection rows can receive XML; the thrown message reaches the
            // user through the snackbar in btnImportarXML_Click.
            if (documento != "DocumentoCompra" && documento != "DocumentoRechazo")
                throw new Exception("No puedes importar XML a requisiciones");

            string id = filaSeleccionada["Id"].ToString();
            bool facturaImportada = await ImportarFacturaProveedor(id);
            // Only a successful import in the purchases listing goes on to relating the invoice's
            // articles.
            if (facturaImportada && reporte.Id == "ListadoCompras")
                await mostrarPopUpRelacionarArticulos(id);
        }

        private async void btnBuscar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Exceptions from the search, including those from running the query, are shown in
                // a popup.
                buscarDatos();
            }
            catch(Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }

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

        private async void btnAgregar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await capturarNuevoElemento();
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

        private async void btnImprimir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await imprimir();
            }
            catch (Exception ex)
            {
                // Printing errors are only logged, and the user sees no message.
                logger.Error(ex, "btnImprimir_Click");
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

        private async void btnPaginacion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // One handler serves every pager button; the button's Name tells
                // configurarPaginacion which move to make.
                Button btnPresionado = (Button)sender;
                configurarPaginacion(btnPresionado.Name);
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }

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

        private async void txtNumeroPagina_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Enter jumps to the typed page.
                if (e.Key == Key.Enter)
                    configurarPaginacion();
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }

        private async void txtBuscar_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                    buscarDatos();
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }

        private async void gridListado_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Walks up the visual tree from the clicked element to the nearest Control, so a
                // double click on a cell's text reaches its DataGridCell, while a header or
                // scrollbar gives a different control and is ignored.
                DependencyObject src = (DependencyObject)e.OriginalSource;

                while ((src is Control) == false)
                {
                    src = VisualTreeHelper.GetParent(src);
                }

                string nombreElemento = src.GetType().Name;
                if (nombreElemento == "DataGridCell")
                    await consultarElemento();
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }

        private async void gridListado_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Selection changes refresh the running total shown in the payment panel.
                elementosSeleccionados();
            }
            catch(Exception ex)
            {
                MostrarSnackBar(ex.Message);
            }
        }
        private async void SnackbarMessage_ActionClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The snackbar action opens the data folder after the same three-second delay.
                await abrirRuta();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "SnackbarMessage_ActionClick");
            }
        }
        private void btnCompararCompra_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // compararCompraFactura catches its own errors and shows them in a snackbar.
                compararCompraFactura();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "btnCompararCompra_Click");
            }
        }

        private async void btnImportarXML_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await importarXml();
            }
            catch (Exception ex)
            {
                MostrarSnackBar(ex.Message);
                logger.Error(ex, "UserControl_Loaded");
            }
        }
        private async void btnCobrar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sends the pay button to payment or state change according to the report Id.
                finalizarSeleccionDocumentos();
            }
            catch (Exception ex)
            {
                MostrarSnackBar(ex.Message);
            }
        }

        private async void modoImpresionEtiquetas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                await cambiarConfiguracionEtiquetas();
            }
            catch (Exception ex)
            {
                MostrarSnackBar(ex.Message);
            }
        }

        private async void modoImpresionEtiquetas_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Loads the stored label mode into the combo when the combo appears.
                await cargarConfiguracionImpresion();
            }
            catch (Exception ex)
            {
                MostrarSnackBar(ex.Message);
            }
        }

        private void cmbModoExportacion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Export mode errors are only logged.
                cambiarConfiguracionModoExportacion();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "cmbModoExportacion_SelectionChanged");
            }
        }

        private void cmbModoExportacion_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Loads the stored export mode into the combo when it appears; errors are only
                // logged.
                cargarConfiguracionModoExpotacion();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "cmbModoExportacion_Loaded");
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Every constructor resolves reporte before returning, so it is in place by
                // Loaded; a failed lookup that left it null throws here and is only logged.
                inicializarPlantillaGrid();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "UserControl_Loaded");
            }
        }
    }
}
