/*
 * Lists the rows of a configured report for a catalog or document type, and lets the user search,
 * page, filter, export, print and delete those rows or open them in capture windows. Report mode
 * is a separate path that shows formatted report output instead. The constructors load the report
 * definition and its per-report settings, then build the filter panel. Searches, filters and
 * paging all change the shared condicionesActuales object. consultarDatos runs that object against
 * reporteActual on a background task, then either binds the resulting reader to the grid or sends
 * it to an export file. Row actions check session permissions, fall back to
 * winPadre.verificarPermiso, and then open windows hosted by winPadre.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Data;
using System.Data.Common;
using libOpravy;
using MaterialDesignThemes.Wpf;
using dirLibrerias;
using Newtonsoft.Json;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
namespace ucMDI
{
    /// <summary>
    /// Lógica de interacción para ucListados.xaml
    /// </summary>
    public partial class ucListados : UserControl
    {

        #region Propiedades Globales

        /// <summary>
        /// Host window. It opens, reuses and refreshes child windows, shows snackbars and loading
        /// overlays, checks permissions, and receives every error caught by the event handlers.
        /// </summary>
        private readonly WPF_TorlaVex.winPrincipal winPadre;
        private readonly ucDocumentos? ucDocumentosPadre;
        /// <summary>
        /// When true, choosing an Inventario or Cita row creates a new document from the selected
        /// rows' report text instead of opening the row. For Cita lists it also changes the label
        /// of the facturar button.
        /// </summary>
        private bool crearDocumento = false;
        /// <summary>
        /// Filled when Enter is pressed in picker mode (desdeListado false), so a caller hosting
        /// this control can read which rows were chosen.
        /// </summary>
        public List<string>? idsSeleccionados;
        /// <summary>
        /// Set by a double-click in picker mode with the Id of the row that has the current cell.
        /// </summary>
        public string? idSeleccionado;
        public bool aceptado = false;
        public bool elementosedicion;
        //variables para los listados
        private string? idReporte = "";
        /// <summary>
        /// Used only in report mode. While false, consultarDatos opens the conditions popup instead
        /// of producing output. A search or the Ejecutar button sets it to true.
        /// </summary>
        private bool reporteEjecutado = false;
        /// <summary>
        /// Set only through the report-execution constructor. It routes consultarDatos to the
        /// formatted report output, makes Regresar reopen the report list, and turns off scroll
        /// paging.
        /// </summary>
        private bool esReporte = false;
        /// <summary>
        /// An empty Id is the code's marker for a report that has not been loaded yet. Both
        /// initialisers test for it before querying the database.
        /// </summary>
        private efReportes reporteActual = new();
        /// <summary>
        /// Working list of ids for a catalog delete. It is filled and then cleared again around
        /// each delete.
        /// </summary>
        List<string> seleccionIds = new List<string>();
        /// <summary>
        /// Together with nombreDocumentoConsultado, this decides which permission is checked and
        /// which window opens for a row. The branches test each one separately.
        /// </summary>
        private enumCatalogo? nombreCatalogoConsultado;
        private enumDocumento? nombreDocumentoConsultado;
        private DbDataReader? resultadoAnterior = null;
        /// <summary>
        /// Receives the reader for the next page when scroll paging asks consultarDatos not to
        /// rebind the grid; scrollEnListado appends its rows afterwards.
        /// </summary>
        private DbDataReader? resultadoActual = null;

        //variables para condiciones
        private bool inicializandoConfiguraciones = false;
        private bool inicializandoValores = false;
        /// <summary>
        /// Loaded can fire more than once for a UserControl. This flag limits the automatic query
        /// to the first load.
        /// </summary>
        private bool formularioCargadoCorrectamente = false;
        private int numeroElementos = 0;
        /// <summary>
        /// Row count seen at the last bottom-of-scroll event. ScrollViewer_ScrollChanged compares
        /// it with the current count to detect an empty grid.
        /// </summary>
        private decimal cantidadEnListado = 0;
        /// <summary>
        /// The one conditions object passed to every report execution. The search text, the filter
        /// panel and the paging buttons all write into it, and configurarCondiciones replaces it
        /// entirely.
        /// </summary>
        private modCondicionesReporte condicionesActuales = new();
        private WPF_TorlaVex.ucFiltrosReporte? ucFiltros;


        //variables para buscar Avanzado

        private bool buscarAvanzado = false;
        /// <summary>
        /// Given a 5-second interval during initialisation. mostrarBuscarAvanzado starts it, and
        /// its tick switches the buttons back to normal search.
        /// </summary>
        private DispatcherTimer timerBuscarAvanzado = new();
        /// <summary>
        /// True means rows open capture or consult windows. False makes the control act as a picker
        /// that only stores the chosen ids in its public fields.
        /// </summary>
        private bool desdeListado = true;
        private bool mostrarFormularioAvanzadoArticulos = false;
        private bool edicionAvanzada = false;
        private bool edicion = false;
        private bool eliminar = false;
        //variables para los menus de los reportes
        private string ultimaCondicionUtilizada = "";
        /// <summary>
        /// Any value other than ninguno or AGENDA makes consultarDatos write an export file instead
        /// of filling the grid. For report output, Html and Dbase3 mean that the generated file is
        /// opened externally.
        /// </summary>
        private enumExtensionesArchivo extensionArchivoReporte;

        /// <summary>
        /// Reused popup that btnEjecutar_Click prepares as a loading window and btnBuscar_Click
        /// closes in its finally block.
        /// </summary>
        private WPF_TorlaVex.winPopUp winpopup = new WPF_TorlaVex.winPopUp("ACEPTAR");
        private string rutaGuardarExcel = "";
        private string rutaGuardarXml = "";
        private string rutaGuardarDbase = "";
        private string rutaGuardarTxt = "";
        /// <summary>
        /// Column separator setting, passed as an int to the exporter and saved under
        /// SeparadorColumnas.
        /// </summary>
        private decimal separadorColumnas = 9;
        private bool exportarEncabezados = false;
        private string? idReporteTarjeta;
        /// <summary>
        /// Zero keeps the table report idReporte. Any other value loads the card report
        /// idReporteTarjeta and sets the card grid to that many columns.
        /// </summary>
        private decimal numeroColumnasListado = 0;
        /// <summary>
        /// Page size read from configuration with a default of 20. guardarConfiguracion copies it
        /// into condicionesActuales.RegistrosPorPagina.
        /// </summary>
        private decimal registrosPorPagina;
        #endregion
        #region Constructores
        /// <summary>
        /// Enables the abonar button and, together with edicion and eliminar, the row action panel.
        /// </summary>
        private bool abonar = false;
        /// <summary>
        /// Constructor for document lists that may create documents. Preset conditions replace the
        /// default empty ones before the controls are built.
        /// </summary>
        public ucListados(WPF_TorlaVex.winPrincipal winPadre, string idReporte, enumDocumento nombreDocumentoConsultado, bool crearDocumento, modCondicionesReporte? condicionesReporte = null)
        {


            this.winPadre = winPadre;
            this.idReporte = idReporte;
            this.nombreDocumentoConsultado = nombreDocumentoConsultado;
            if (condicionesReporte != null)
                condicionesActuales = condicionesReporte;
            this.crearDocumento = crearDocumento;
            // InitializeComponent must run before inicializarValores, because that method writes
            // to named XAML controls such as txtBuscar and gridListado.
            InitializeComponent();
            // With a single string argument this call resolves to the synchronous
            // inicializarValores(string busqueda). C# prefers the overload that needs no default
            // parameters, so no query is run here.
            inicializarValores("");
            gridListado.BeginningEdit += (s, ss) => ss.Cancel = true; // Bloquea edición


        }
        /// <summary>
        /// General constructor for catalog or document lists. busqueda pre-fills the search, and
        /// the edicion, eliminar and abonar flags control which row buttons stay visible.
        /// </summary>
        public ucListados(WPF_TorlaVex.winPrincipal winPadre, string idReporte, enumCatalogo? nombreCatalogoConsultado = null, enumDocumento? nombreDocumentoConsultado = null, string busqueda = "", bool desdeListado = true, bool edicion = false, bool eliminar = false, bool abonar = false)
        {


            this.winPadre = winPadre;
            this.idReporte = idReporte;
            this.nombreCatalogoConsultado = nombreCatalogoConsultado;
            this.nombreDocumentoConsultado = nombreDocumentoConsultado;
            this.desdeListado = desdeListado;
            this.edicion = edicion;
            this.eliminar = eliminar;
            this.abonar = abonar;
            InitializeComponent();
            inicializarValores(busqueda);
            gridListado.BeginningEdit += (s, ss) => ss.Cancel = true; // Bloquea edición
            // A list of sales to invoice first asks the host window to synchronise data.
            if (idReporte == "ListadoVentasFacturar")
                winPadre.sincronizarDatos();


        }
        /// <summary>
        /// Report-execution constructor. It takes idReporte before winPadre, which keeps it apart
        /// from the overload above, and the title shows the raw report id.
        /// </summary>
        public ucListados(string idReporte, WPF_TorlaVex.winPrincipal winPadre, enumCatalogo? nombreCatalogoConsultado = null, enumDocumento? nombreDocumentoConsultado = null)
        {

            InitializeComponent();
            this.idReporte = idReporte;
            this.winPadre = winPadre;
            this.nombreCatalogoConsultado = nombreCatalogoConsultado;
            this.nombreDocumentoConsultado = nombreDocumentoConsultado;
            txtTituloListado.Text = idReporte;


            // Not awaited. The constructor returns while the asynchronous initialisation continues
            // on the UI thread, and any exception stays inside the returned Task.
            inicializarEjecucionReporte(idReporte);




        }
        #endregion
        #region ProcedimientosAlmacenados
        /// <summary>
        /// Public entry point that only forwards to mostrarListado.
        /// </summary>
        public async Task ListarReporte()
        {
            await mostrarListado();
        }
        /// <summary>
        /// Duplicates the single selected document as a new document of the destination type, then
        /// opens the copy in a window titled with the destination type's name. Selecting more than
        /// one row throws.
        /// </summary>
        private async Task convertirDocumento(enumDocumento documentoOrigen, enumDocumento documentoDestino)
        {
            if (gridListado.SelectedItems.Count > 1)
                throw new Exception("Solo Puedes Convertir un Documento a la Vez");
            string idOrigen = consultarElementoSeleccionado();
            clsDocumentos<libOpravy.efDocumento> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);

            string idDestino = bd.duplicarDocumento(idOrigen, documentoOrigen, documentoDestino);
            ucDocumentos contenido = new ucDocumentos(documentoDestino, winPadre!, documentoDestino.ToString(), idDestino, false, false);
            winPadre.crearVentana(documentoDestino.ToString(), contenido);


        }
        /// <summary>
        /// Builds a document from the selected rows. The report is run as a table for those ids,
        /// merged with the grid's breakdown values, converted to delimited text, and the server
        /// creates the document from that text. The new document then opens in a window named after
        /// its type.
        /// </summary>
        private void crearDocumentodesdeFaltantes(enumDocumento tipoDocumento)
        {
            List<string> ids = clsHelpersWpf.idsSeleccionados(gridListado);
            clsReportes<efReportes> bdReportes = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            DataTable dtDatos = bdReportes.ejecutarReporteTabla(ids, tipoDocumento);
            DataTable dt = clsHelpersWpf.datosdesglose(gridListado, dtDatos);
            string texto = clsHelpers.convertirTablaTexto(dt, 9, true);
            clsDocumentos<efDocumento> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            string id = bd.crearDocumentoDesdeTexto(texto, tipoDocumento);
            ucDocumentos contenido = new(tipoDocumento, winPadre!, tipoDocumento.ToString(), id, false, false);
            winPadre.crearVentana(tipoDocumento.ToString(), contenido);

        }
        /// <summary>
        /// Shorter version of the flow above: the report produces the text for the selected ids
        /// directly, with no merge with grid values.
        /// </summary>
        private void crearDocumentoDesdeTexto(enumDocumento tipoDocumento)
        {
            List<string> ids = clsHelpersWpf.idsSeleccionados(gridListado);
            clsReportes<efReportes> bdReportes = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            string texto = bdReportes.ejecutarReporteTexto(ids, tipoDocumento);
            clsDocumentos<efDocumento> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            string id = bd.crearDocumentoDesdeTexto(texto, tipoDocumento);
            ucDocumentos contenido = new(tipoDocumento, winPadre!, tipoDocumento.ToString(), id, false, false);
            winPadre.crearVentana(tipoDocumento.ToString(), contenido);

        }
        /// <summary>
        /// Lets the user change the validation of an inventory document. It returns false only when
        /// the permission is refused. A cancelled popup still returns true, so the caller goes on
        /// to open the document.
        /// </summary>
        private async Task<bool> cambiarValidacion(string id)
        {
            if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.InventariosValidacion)
            {
                if (!await verificarPermiso("InventariosValidacion"))
                    return false;
            }
            clsDocumentos<efDocumento> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);


            modDocumento documento = bd.consultar(id, enumDocumento.Inventario);
            WPF_TorlaVex.winPopUp ventana = new("ACEPTAR");
            List<string> ids = new() { documento.documento.Id };
            var contenidoValidacion = new WPF_TorlaVex.ucPopups.ucCambiarValidacion(ventana, ids, enumDocumento.Inventario, documento.documento.NombreValidacion);
            ventana.crearVentana("Cambiar Validacion", contenidoValidacion);
            ventana.ShowDialog();
            if (contenidoValidacion.aceptado)
            {
                // An empty validation Id leaves the stored name unchanged, but the document is
                // still saved.
                if (contenidoValidacion.validacion.Id != "")
                    documento.documento.NombreValidacion = contenidoValidacion.validacion.Id;
                bd.editar(documento.documento);

            }
            return true;

        }

        #endregion
        #region procedimientos a todos los reportes
        /// <summary>
        /// Opens the article label popup for every selected row id.
        /// </summary>
        private void imprimirEtiquetas()
        {
            List<string> ids = consultarElementosSeleccionados();
            WPF_TorlaVex.winPopUp popUp = new("ACEPTAR");
            var contenido = new WPF_TorlaVex.ucPopups.ucEtiquetas(ids, "ImpresionEtiquetasArticulos", popUp, "", "", 0);
            popUp.crearVentana("Etiquetas", contenido);
            popUp.ShowDialog();
        }
        /// <summary>
        /// Printing only does something for the article list, where it prints labels. Every other
        /// report ignores the button.
        /// </summary>
        private void imprimir()
        {
            if (reporteActual.Id == "ListadoArticulos")
                imprimirEtiquetas();

        }
        /// <summary>
        /// Re-reads the current report definition and opens it in the HTML format editor popup.
        /// </summary>
        private void consultarFormatoImpresion()
        {
            WPF_TorlaVex.winPopUp popUp = new("ACEPTAR");
            clsReportes<efReportes> bdReportes = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            efReportes reporte = bdReportes.consultar(reporteActual.Id);
            var contenido = new WPF_TorlaVex.ucEditorHtml(reporte, popUp);
            popUp.crearVentana("Detalle Formato", contenido);
            popUp.ShowDialog();
        }
        /// <summary>
        /// Loads the cash-cut print report for the current user, builds conditions for the given id
        /// and shows a print preview. It awaits nothing, so it runs synchronously.
        /// </summary>
        private async Task prepararImpresionCorteCaja(string id)
        {

            clsReportes<efReportes> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            efReportes reporte = bd.consultarReportePorUsuario("Impresioncortecaja");
            modCondicionesReporte condiciones = bd.configurarCondiciones(id, reporte.Id);
            WPF_TorlaVex.winPopUp popUp = new("ACEPTAR");
            var contenido = new WPF_TorlaVex.ucVistaImpresion(reporte, condiciones, popUp);
            popUp.crearVentana("vistaImpresion", contenido);
            popUp.ShowDialog();



        }
        /// <summary>
        /// Shows the print preview of a document. It returns silently when the document has no
        /// breakdown lines or is not active. The format name comes from a per-type setting,
        /// FormatoImpresion plus the type, whose default is Impresion plus the type's description.
        /// </summary>
        private async Task prepararImpresion(modDocumento? modDocumentoActual, enumDocumento tipoDocumento)
        {
            if (modDocumentoActual.desgloses == null)
                return;
            clsDocumentos<efDocumento> bdDatos = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            if (!bdDatos.esDocumentoActivo(modDocumentoActual))
                return;
            string formatoImpresion = bdDatos.consultarConfiguracion("FormatoImpresion" + tipoDocumento, "Impresion" + clsHelpers.descripcionListadoEnum(tipoDocumento), true);
            clsReportes<efDocumentoSalida> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            efReportes reporte = bd.consultarReportePorUsuario(formatoImpresion);
            modCondicionesReporte condiciones = bd.configurarCondiciones(modDocumentoActual.documento.Id, reporte.Id, tipoDocumento.ToString());
            WPF_TorlaVex.winPopUp popUp = new("ACEPTAR");
            var contenido = new WPF_TorlaVex.ucVistaImpresion(reporte, condiciones, popUp);
            popUp.crearVentana("vistaImpresion", contenido);
            popUp.ShowDialog();



        }
        /// <summary>
        /// Records a payment on the row that has the current cell. The document type is taken from
        /// the row's Documento column: for example "DocumentoVenta" is lower-cased and stripped to
        /// "venta" before being parsed as enumDocumento.
        /// </summary>
        private async void abonarDocumento()
        {
            string id = consultarElementoSeleccionado();
            var filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
            string? tipoDocumento = filaSeleccionada["Documento"].ToString();
            tipoDocumento = tipoDocumento.ToLower();
            tipoDocumento = tipoDocumento.Replace("documento", "");
            enumDocumento enumDoc = clsHelpers.convertir<enumDocumento>(tipoDocumento).Value;
            clsDocumentos<efDocumento> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            modDocumento modDocumentoConsultado = bd.consultar(id, enumDoc);
            WPF_TorlaVex.winPopUp popUp = new("ACEPTAR");
            ucCobros contenido = new ucCobros(modDocumentoConsultado, enumDoc, popUp);
            // The popup is new, so this check only guards against the popup already holding a
            // window with the same name.
            if (!popUp.existeVentana("abonar"))
                popUp.crearVentana("abonar", contenido);
            popUp.ShowDialog();
            if (contenido.aceptado)
            {
                // The document is saved only after the payment popup is accepted. It is then
                // offered for printing, and any positive change is shown in its own popup.
                bd.guardarDocumento(modDocumentoConsultado);
                await prepararImpresion(modDocumentoConsultado, enumDoc);
                if (contenido.cambio > 0)
                {
                    WPF_TorlaVex.winPopUp popUpCambio = new("ACEPTAR");
                    WPF_TorlaVex.ucMostrarCambio contenidoCambio = new WPF_TorlaVex.ucMostrarCambio(contenido.cambio.ToString(), popUpCambio);
                    popUpCambio.crearVentana("Cambio", contenidoCambio);
                    popUpCambio.ShowDialog();
                }

            }



        }
        /// <summary>
        /// Produces the formatted report output on a background task, then shows it. For Html and
        /// Dbase3 the returned string is a file path that Windows opens with the associated
        /// program. Otherwise the string is HTML rendered in the embedded WebView2, and the grid
        /// and paging panel are hidden.
        /// </summary>
        private async Task mostrarReporteador()
        {
            clsReportes<efReportes> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            WPF_TorlaVex.clsRegistro registro = new();
            // The stored session token is passed to the formatter together with the API routes.
            string ultimoToken = registro.obtenerUltimoToken("", "");
            string datos = string.Empty;
            await Task.Run(() =>
            {

                datos = bd.formatoImpresionReporte(reporteActual, condicionesActuales, ultimoToken, WPF_TorlaVex.App.SessionRutasApi, extensionArchivoReporte, WPF_TorlaVex.App.SessionDirectorioDatos);
            });

            if (extensionArchivoReporte == enumExtensionesArchivo.Html || extensionArchivoReporte == enumExtensionesArchivo.Dbase3)
            {

                var psi = new ProcessStartInfo
                {
                    FileName = datos,
                    UseShellExecute = true // Para que Windows lo abra con la aplicación asociada
                };

                // Abre el archivo con la aplicación asociada
                Process.Start(psi);
                return;

            }

            // The WebView2 core must be ready before NavigateToString or CoreWebView2 can be used.
            await navegadorWeb.EnsureCoreWebView2Async();
            try
            {
                navegadorWeb.NavigateToString(datos);
            }
            catch
            {
                // If the HTML cannot be rendered directly from the string, it is saved to a file
                // in the data directory and the browser navigates to that file instead.
                string rutaArchivo = clsHelpers.guardarArchivoHtml(datos, "", WPF_TorlaVex.App.SessionDirectorioDatos);
                navegadorWeb.CoreWebView2.Navigate(rutaArchivo);
            }


            gridListado.Visibility = Visibility.Hidden;
            panelPaginacion.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Returns the buttons to the normal search state and stops the timer, so each start of the
        /// timer produces one tick.
        /// </summary>
        private void ocultarBuscarAvanzado()
        {
            buscarAvanzado = false;
            timerBuscarAvanzado.Stop();
            btnBuscar.Visibility = Visibility.Visible;
            btnBuscarAvanzado.Visibility = Visibility.Collapsed;
            btnEjecutar.Visibility = Visibility.Visible;
            btnEjecutarAvanzado.Visibility = Visibility.Collapsed;
        }
        #endregion
        #region procedimientos Generales Busquedas

        /// <summary>
        /// Asynchronous initialiser used by the report-execution constructor. It loads the report
        /// definition if none is loaded, reads the settings, builds an empty filter panel and, when
        /// asked, runs consultarDatos. In report mode that opens the conditions popup, because
        /// reporteEjecutado is still false.
        /// </summary>
        private async Task inicializarValores(string idReporte = "", bool ejecutarConsulta = true)
        {

            // Nothing to load when no id is given and no report is loaded yet.
            if (idReporte == "" && reporteActual.Id == "")
                return;
            inicializandoValores = true;
            if (nombreDocumentoConsultado != null)
                gridListado.SelectionUnit = DataGridSelectionUnit.FullRow;
            timerBuscarAvanzado.Tick += timerBuscarAvanzado_Tick;
            timerBuscarAvanzado.Interval = new TimeSpan(0, 0, 0, 5);

            clsReportes<efReportes> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            // The report must be loaded before inicializarConfiguraciones, because several setting
            // defaults use reporteActual.Nombre and reporteActual.Id.
            if (reporteActual.Id == "")
                reporteActual = bd.consultarReportePorUsuario(idReporte);

            txtNombreReporte.Text = reporteActual.Nombre;
            modCondicionesReporte condicionesReporte = new();
            inicializarConfiguraciones();

            // The filter panel is built from the idReporte parameter, not the field, and starts
            // with new empty conditions that limpiarCondiciones then clears.
            ucFiltros = new WPF_TorlaVex.ucFiltrosReporte(idReporte, condicionesReporte);
            divFiltrosReporte.Children.Add(ucFiltros);
            limpiarCondiciones(ucFiltros);
            clsReportes<efReportesCampos> bdReportesCampos = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            List<efReportesCampos> reportesCampos = bdReportesCampos.consultarCampos(reporteActual.Id);
            if (ejecutarConsulta)
                await consultarDatos();


            inicializandoValores = false;


        }
        private async Task inicializarEjecucionReporte(string idReporte)
        {

            esReporte = true;
            await inicializarValores(idReporte, true);
        }
        /// <summary>
        /// Deletes the document with the given id after the permission for its type is confirmed.
        /// Types other than Venta, Devolucion, Compra and Pago are not checked here. On success the
        /// list is searched again. A failed delete throws, so the calling handler reports it.
        /// </summary>
        private async Task eliminarDocumentos(string id)
        {
            if (nombreDocumentoConsultado == enumDocumento.Venta)
            {
                if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.VentasEliminar)
                {
                    if (!await verificarPermiso("VentasEliminar"))
                        return;
                }
            }
            if (nombreDocumentoConsultado == enumDocumento.Devolucion)
            {
                if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.DevolucionesEliminar)

                {

                    if (!await verificarPermiso("DevolucionesEliminar"))
                        return;
                }
            }
            if (nombreDocumentoConsultado == enumDocumento.Compra)
            {
                if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.ComprasEliminar)
                {
                    if (!await verificarPermiso("ComprasEliminar"))
                        return;
                }
            }
            if (nombreDocumentoConsultado == enumDocumento.Pago)
            {
                if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.PagosEliminar)
                {
                    if (!await verificarPermiso("PagosEliminar"))
                        return;
                }
            }
            clsDocumentos<libOpravy.efDocumento> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            // nombreDocumentoConsultado.Value requires a document list; eliminarElemento only
            // calls this method when that field is set.
            modDocumento documentoConsultado = bd.consultar(id, nombreDocumentoConsultado.Value);
            bool boolEliminado = bd.eliminar(documentoConsultado.documento);
            if (boolEliminado)
            {
                seleccionIds.Clear();
                winPadre.mostrarSnackBar("Documento Eliminado");

                boderElementosDeseleccionados.Visibility = Visibility.Visible;
                await buscarDatos();
            }
            else
            {
                throw new Exception("No se pudo eliminar el documento");
            }


        }
        /// <summary>
        /// Deletes the catalog element after the permission for its catalog is confirmed. The id
        /// goes through seleccionIds, and the catalog enum passed to eliminarElementosDeCatalogo
        /// picks the target catalog, whatever the generic type of the helper.
        /// </summary>
        private async Task eliminarCatalogos(string id)
        {
            if (nombreCatalogoConsultado == enumCatalogo.Articulo)
            {
                if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.ArticulosEliminar)
                {
                    if (!await verificarPermiso("ArticulosEliminar"))
                        return;

                }
            }
            if (nombreCatalogoConsultado == enumCatalogo.Cliente)
            {
                if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.ClientesEliminar)
                {
                    if (!await verificarPermiso("ClientesEliminar"))
                        return;

                }
            }
            if (nombreCatalogoConsultado == enumCatalogo.Proovedor)
            {
                if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.ProveedoresEliminar)
                {
                    if (!await verificarPermiso("ProveedoresEliminar"))
                        return;
                }
            }
            if (nombreCatalogoConsultado == enumCatalogo.Usuario)
            {
                if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.UsuariosEliminar)
                {
                    if (!await verificarPermiso("UsuariosEliminar"))
                        return;
                }
            }
            if (nombreCatalogoConsultado == enumCatalogo.Reporte)
            {
                if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.ReportesEliminar)
                {
                    if (!await verificarPermiso("reporteseliminar"))
                        return;
                }
            }

            seleccionIds.Add(id);
            clsCatalogos<efArticulos> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            bd.eliminarElementosDeCatalogo(seleccionIds, nombreCatalogoConsultado.Value);

            // The list is searched again before seleccionIds is cleared and the snackbar is shown.
            await buscarDatos();
            seleccionIds.Clear();
            winPadre.mostrarSnackBar("Catalogo Eliminado");
        }
        /// <summary>
        /// Deletes the row that has the current cell (CurrentItem), not necessarily the selected
        /// row. The catalog branch and the document branch are independent, so both run if both
        /// enums are set.
        /// </summary>
        private async Task eliminarElemento()
        {
            var filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
            string? id;
            id = filaSeleccionada["Id"].ToString();
            if (id == null)
                throw new Exception("Falta el campo Id en este listado");

            if (nombreCatalogoConsultado != null)
            {
                await eliminarCatalogos(id);
            }
            if (nombreDocumentoConsultado != null)
            {
                await eliminarDocumentos(id);
            }
        }

        /// <summary>
        /// Passes the named permission to the host window. Every caller aborts its action when this
        /// returns false.
        /// </summary>
        private async Task<bool> verificarPermiso(string nombrePermiso)
        {
            return await winPadre!.verificarPermiso(nombrePermiso);
        }

        /// <summary>
        /// Synchronous initialiser used by the first two constructors. The search hint joins both
        /// enum names, and a null enum prints as empty, so an article catalog shows "Buscar
        /// Articulo".
        /// </summary>
        private void inicializarValores(string busqueda)
        {

            txtBuscar.SetValue(MaterialDesignThemes.Wpf.HintAssist.HintProperty, "Buscar " + nombreCatalogoConsultado + "" + nombreDocumentoConsultado);
            if (reporteActual.Id == "")
                cargarReporte();
            elementosedicion = false;
            timerBuscarAvanzado.Tick += timerBuscarAvanzado_Tick;
            timerBuscarAvanzado.Interval = new TimeSpan(0, 0, 0, 5);
            inicializarConfiguraciones();
            modCondicionesReporte? condiciones;
            // The saved JSON may omit properties; a null result means nothing was saved and falls
            // back to empty conditions.
            condiciones = JsonConvert.DeserializeObject<modCondicionesReporte>(ultimaCondicionUtilizada, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });
            if (condiciones == null)
                condiciones = new modCondicionesReporte();
            // A preset search builds condicionesActuales through configurarCondiciones, shows them
            // in the filter panel and repeats the text in the search box. With no preset search
            // the panel shows the last saved conditions.
            if (busqueda != "")
            {
                configurarCondiciones(busqueda);
                ucFiltros = new WPF_TorlaVex.ucFiltrosReporte(idReporte, condicionesActuales);
                txtBuscar.Text = busqueda;

            }
            else
            {
                ucFiltros = new WPF_TorlaVex.ucFiltrosReporte(idReporte, condiciones);

            }
            divFiltrosReporte.Children.Add(ucFiltros);

            // Sales lists show the button that invoices the selected sales.
            if (nombreDocumentoConsultado == enumDocumento.Venta)
            {
                btnFacturarVentas.Visibility = Visibility.Visible;
            }
            // Cita lists reuse the same button to turn a Cita into an Entrada
            // (finalizarSeleccionDocumentos); when crearDocumento is set only the label changes.
            if (nombreDocumentoConsultado == enumDocumento.Cita && !crearDocumento)
            {
                btnFacturarVentas.Visibility = Visibility.Visible;
                TextBlock textoBoton = (TextBlock)btnFacturarVentas.Content;
                textoBoton.Inlines.Clear();
                textoBoton.Inlines.Add(new Run("CREAR ENTRADA") { Foreground = Brushes.White });
            }
            if (nombreDocumentoConsultado == enumDocumento.Cita && crearDocumento)
            {
                btnFacturarVentas.Visibility = Visibility.Visible;
                TextBlock textoBoton = (TextBlock)btnFacturarVentas.Content;
                textoBoton.Inlines.Clear();
                textoBoton.Inlines.Add(new Run("SOLICITUD ENTRADA") { Foreground = Brushes.White });
            }
        }
        /// <summary>
        /// Reads every per-report setting, each with a default, while the guard flag keeps the
        /// combo handlers quiet. Most keys are a setting name followed by idReporte. The page size
        /// key uses reporteActual.Id, and edicionAvanzada is a single global setting.
        /// </summary>
        private void inicializarConfiguraciones()
        {
            inicializandoConfiguraciones = true;
            clsCatalogos<efConfiguraciones> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            // Rewrites the idReporte field itself. It becomes the configured listing id for
            // IdReporteListado plus the old id, with the old id as default, and the lines below
            // build their keys from the rewritten value.
            idReporte = bd.consultarConfiguracion("IdReporteListado" + idReporte, idReporte);
            registrosPorPagina = bd.consultarConfiguracion<decimal>("RegistrosPorPagina" + reporteActual.Id, 20);
            // With no stored value, the card report id is idReporte followed by "Tarjeta", for
            // example "ListadoArticulosTarjeta".
            idReporteTarjeta = bd.consultarConfiguracion<string>("IdReporteListado" + idReporte + "Tarjeta", idReporte + "Tarjeta");
            ultimaCondicionUtilizada = bd.consultarConfiguracion("UltimaCondicionUtilizada" + idReporte, "");
            extensionArchivoReporte = bd.consultarConfiguracion<enumExtensionesArchivo>("ExtensionArchivoReporte" + idReporte, "ninguno", false);
            rutaGuardarExcel = bd.consultarConfiguracion("RutaGuardarExcel" + idReporte, WPF_TorlaVex.App.SessionDirectorioDatos + reporteActual.Nombre, false);
            rutaGuardarXml = bd.consultarConfiguracion("RutaGuardarXml" + idReporte, WPF_TorlaVex.App.SessionDirectorioDatos + reporteActual.Nombre, false);
            rutaGuardarDbase = bd.consultarConfiguracion("RutaGuardarDbase" + idReporte, WPF_TorlaVex.App.SessionDirectorioDatos + reporteActual.Nombre, false);
            rutaGuardarTxt = bd.consultarConfiguracion("RutaGuardarTxt" + idReporte, WPF_TorlaVex.App.SessionDirectorioDatos + reporteActual.Nombre, false);
            separadorColumnas = bd.consultarConfiguracion("SeparadorColumnas" + idReporte, 9m, false);
            exportarEncabezados = bd.consultarConfiguracion("ExportarEncabezados" + idReporte, false, false);
            numeroColumnasListado = bd.consultarConfiguracion("NumeroColumnasListado" + idReporte, 0m);
            clsCatalogos<efConfiguraciones> bdConfiguraciones = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            edicionAvanzada = bdConfiguraciones.consultarConfiguracion("edicionAvanzada", false);

            cmbRegistrosPorPagina.ItemsSource = clsHelpers.descripcionesEnum<enumRegistrosPorPagina>();
            // Setting SelectedValue raises SelectionChanged; because inicializandoConfiguraciones
            // is still true, that handler neither saves nor queries.
            cmbRegistrosPorPagina.SelectedValue = registrosPorPagina;

            //configuracion para los campos

            cmbExtensionArchivoReporte.ItemsSource = clsHelpers.descripcionesEnum<enumExtensionesArchivo>();
            cmbExtensionArchivoReporte.SelectedValue = extensionArchivoReporte;
            inicializandoConfiguraciones = false;
        }
        /// <summary>
        /// Each call copies the page size and the export extension from their combos into the
        /// fields and into condicionesActuales. It then stores only the setting named by the
        /// argument, under that name plus reporteActual.Id. A name with no matching branch only
        /// refreshes the fields.
        /// </summary>
        private void guardarConfiguracion(string nombreConfiguracion)
        {
            if (inicializandoConfiguraciones)
                return;
            registrosPorPagina = clsHelpers.convertirDecimal(cmbRegistrosPorPagina.SelectedValue);
            // The decimal page size is truncated to int for the conditions.
            condicionesActuales.RegistrosPorPagina = (int)registrosPorPagina;

            extensionArchivoReporte = clsHelpers.convertir<enumExtensionesArchivo>(cmbExtensionArchivoReporte.SelectedValue).Value;
            clsCatalogos<efConfiguraciones> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            if (nombreConfiguracion == "ExtensionArchivoReporte")
                bd.editarConfiguracion(nombreConfiguracion + reporteActual.Id, extensionArchivoReporte, false);
            if (nombreConfiguracion == "RegistrosPorPagina")
                bd.editarConfiguracion(nombreConfiguracion + reporteActual.Id, registrosPorPagina);
            if (nombreConfiguracion == "RutaGuardarExcel")
                bd.editarConfiguracion(nombreConfiguracion + reporteActual.Id, rutaGuardarExcel, false);
            if (nombreConfiguracion == "RutaGuardarXml")
                bd.editarConfiguracion(nombreConfiguracion + reporteActual.Id, rutaGuardarXml, false);
            if (nombreConfiguracion == "RutaGuardarDbase")
                bd.editarConfiguracion(nombreConfiguracion + reporteActual.Id, rutaGuardarDbase, false);
            if (nombreConfiguracion == "RutaGuardarTxt")
                bd.editarConfiguracion(nombreConfiguracion + reporteActual.Id, rutaGuardarTxt, false);
            if (nombreConfiguracion == "SeparadorColumnas")
                bd.editarConfiguracion(nombreConfiguracion + reporteActual.Id, separadorColumnas, false);
            if (nombreConfiguracion == "ExportarEncabezados")
                bd.editarConfiguracion(nombreConfiguracion + reporteActual.Id, exportarEncabezados, false);
        }
        /// <summary>
        /// The central query step. In report mode it shows the formatted output or the conditions
        /// popup. Otherwise it runs the report on a background task and either exports the reader,
        /// keeps it for scroll paging (cargarGridListado false), or binds it to the grid. It then
        /// selects and focuses the first row, updates the page labels and switches to the advanced
        /// search buttons.
        /// </summary>
        private async Task consultarDatos(bool cargarGridListado = true)
        {

            if (inicializandoConfiguraciones)
                return;
            if (esReporte)
            {
                if (reporteEjecutado)
                {
                    await mostrarReporteador();

                }
                else
                    await mostrarTarjetaReporteador();

                return;

            }


            // Shows the progress state on the advanced search button. Every calling handler calls
            // terminarConsultaDatos in its finally block to undo it.
            iniciarConsultaDatos();

            DbDataReader? resultado = null;
            clsReportes<efReportes> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            await Task.Run(() =>
            {
                // buscarAvanzado stays true for 5 seconds after the previous query, so a search
                // repeated within that time takes the overload that also receives the API routes.
                if (buscarAvanzado)
                    resultado = bd.ejecutarReporte(reporteActual, condicionesActuales, WPF_TorlaVex.App.SessionRutasApi, "");
                else
                    resultado = bd.ejecutarReporte(reporteActual, condicionesActuales, false);

            });
            if (extensionArchivoReporte != enumExtensionesArchivo.ninguno && extensionArchivoReporte != enumExtensionesArchivo.AGENDA)
                exportarDatos(resultado);
            else
            if (!cargarGridListado)
                resultadoActual = resultado;
            else
            {

                // A DbDataReader enumerates as DbDataRecord objects, which is why the row handlers
                // cast grid items to DbDataRecord and read columns by name.
                gridListado.ItemsSource = resultado;

                if (gridListado.Items.Count > 0)
                    gridListado.ScrollIntoView(gridListado.Items[0]);
                else
                    throw new Exception("No se encontro coincidencia");
            }

            gridListado.SelectedItem = null;
            // Reads Items[0] on every path, so this step expects the grid to hold at least one
            // row.
            var item = gridListado.Items[0];
            gridListado.SelectedItem = item;
            gridListado.UpdateLayout(); // Asegura que genera el contenedor

            // The row container exists only after the layout pass above. The focus goes to the
            // cell in column index 2, so the grid needs at least three columns.
            if (gridListado.ItemContainerGenerator.ContainerFromIndex(0) is DataGridRow row)
            {
                // Obtener la celda dentro de la fila

                if (gridListado.Columns[2].GetCellContent(row).Parent is DataGridCell cell)
                {
                    cell.Focus();
                }
            }


            // TotalPaginas is shown as set on the conditions by the report execution.
            txtNumeroPagina.Text = condicionesActuales.NumeroPagina.ToString();
            txtTotalPaginas.Text = condicionesActuales.TotalPaginas.ToString();

            // After every grid query the control enters advanced search mode, and the timer leaves
            // that mode 5 seconds later.
            mostrarBuscarAvanzado();

        }
        /// <summary>
        /// Exports the query result to the folder configured for the chosen extension: Dbase3 and
        /// Dbase4 use the Dbase folder, XML and XML_AGENDA the XML folder, txt the text folder, and
        /// any other extension the Excel folder. The written file is then copied to the clipboard.
        /// </summary>
        private void exportarDatos(object datos)
        {
            string ruta = rutaGuardarExcel;
            if (extensionArchivoReporte == enumExtensionesArchivo.Dbase3 ||
                extensionArchivoReporte == enumExtensionesArchivo.Dbase4)
                ruta = rutaGuardarDbase;
            else if (extensionArchivoReporte == enumExtensionesArchivo.XML_AGENDA ||
                extensionArchivoReporte == enumExtensionesArchivo.XML)
                ruta = rutaGuardarXml;
            else if (extensionArchivoReporte == enumExtensionesArchivo.txt)
                ruta = rutaGuardarTxt;
            clsReportes<efReportes> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            string rutaArchivo = bd.exportar(extensionArchivoReporte, reporteActual.Id, datos, ruta, (int)separadorColumnas, exportarEncabezados);
            dirLibrerias.clsHelpersWpf.copiarArchivoPortapapeles(rutaArchivo);
            winPadre.mostrarSnackBar("Se copio el archivo al portapapeles " + rutaArchivo);
        }
        /// <summary>
        /// Loads the table report when numeroColumnasListado is 0 and the card report otherwise,
        /// and shows its name as the title.
        /// </summary>
        private void cargarReporte()
        {

            clsReportes<efReportes> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            if (numeroColumnasListado == 0)
                reporteActual = bd.consultarReportePorUsuario(idReporte);
            else
                reporteActual = bd.consultarReportePorUsuario(idReporteTarjeta);
            txtTituloListado.Text = reporteActual.Nombre;
        }
        /// <summary>
        /// Only document lists use advanced search. It is not started during initialisation or
        /// while it is already active.
        /// </summary>
        private void mostrarBuscarAvanzado()
        {
            if (nombreDocumentoConsultado == null)
                return;
            if (inicializandoConfiguraciones)
                return;
            if (buscarAvanzado)
                return;

            buscarAvanzado = true;
            btnBuscar.Visibility = Visibility.Collapsed;
            btnBuscarAvanzado.Visibility = Visibility.Visible;
            btnEjecutar.Visibility = Visibility.Collapsed;
            btnEjecutarAvanzado.Visibility = Visibility.Visible;
            timerBuscarAvanzado.Start();

        }
        private void iniciarConsultaDatos()
        {
            ButtonProgressAssist.SetIsIndeterminate(btnBuscarAvanzado, true);
            btnBuscarAvanzado.IsEnabled = false;
        }
        private void terminarConsultaDatos()
        {
            ButtonProgressAssist.SetIsIndeterminate(btnBuscarAvanzado, false);
            btnBuscarAvanzado.IsEnabled = true;
        }
        /// <summary>
        /// Does not close this control; it only makes sure a return window exists. Report mode
        /// recreates the report list window; other lists open the named window, or "Principal" by
        /// default.
        /// </summary>
        private void Regresar(string nombreVentana = "")
        {

            if (esReporte)
            {
                if (!winPadre!.existeVentana("Ejecucion de Reportes"))
                    winPadre?.crearVentana("Ejecucion de Reportes", new ucListados(winPadre!, "ListadoEjecutarReportes", enumCatalogo.Reporte));
            }
            else
            {
                if (nombreVentana == "")
                    nombreVentana = "Principal";
                if (!winPadre!.existeVentana(nombreVentana))
                    winPadre.crearVentana(nombreVentana, new ucPrinicipal(winPadre!));
            }

        }
        /// <summary>
        /// Applies the chosen column count to the first UniformGrid inside the card list, then
        /// reloads the report, so any non-zero count switches to the card report.
        /// </summary>
        private void cambiarDisenoListado()
        {
            ItemsControl itemsControl = gridListadoTarjeta;
            var wrapPanel = FindVisualChild<UniformGrid>(itemsControl);
            if (wrapPanel != null)
                wrapPanel.Columns = (int)numeroColumnasListado;
            cargarReporte();
            // No branch in guardarConfiguracion matches this name, so this call only refreshes the
            // page size and extension fields.
            guardarConfiguracion("NumeroColumnasListado");
        }
        #endregion
        #region procedimientos-Filtros
        /// <summary>
        /// Picker-mode version: it only records the Id of the row that has the current cell in
        /// idSeleccionado.
        /// </summary>
        private async Task consultarElemento(bool desdeListado)
        {
            var filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
            string? id;
            id = filaSeleccionada["Id"].ToString();
            if (id == null)
                throw new Exception("Falta el campo Id en este listado");

            idSeleccionado = id;
        }
        /// <summary>
        /// List-mode version: it opens the capture window for the current row's Id. With no host
        /// window and a parent documents control set, it records the Id, marks the selection
        /// accepted and calls Regresar.
        /// </summary>
        private async Task consultarElemento()
        {
            var filaSeleccionada = (DbDataRecord)gridListado.CurrentItem;
            string? id;
            id = filaSeleccionada["Id"].ToString();
            if (id == null)
                throw new Exception("Falta el campo Id en este listado");

            if (winPadre != null)
                await mostrarVentanaCaptura(id);
            else if (ucDocumentosPadre != null)
            {
                string titulo = "ucDocumentosPadre.titulo";
                idSeleccionado = id;
                aceptado = true;
                Regresar(titulo);

            }
        }
        /// <summary>
        /// Opens the window that fits the list type for the given id; an empty id means creating a
        /// new element and a non-empty id means editing one. Each branch first checks the create,
        /// modify or consult permission in the session and otherwise asks through verificarPermiso,
        /// aborting on refusal. The branches are independent ifs keyed on the catalog or document
        /// enum.
        /// </summary>
        private async Task mostrarVentanaCaptura(string id = "")
        {
            string nombreElemento = string.Empty;
            if (nombreCatalogoConsultado != null)
                nombreElemento = nombreCatalogoConsultado.ToString();
            if (nombreDocumentoConsultado != null)
                nombreElemento = nombreDocumentoConsultado.ToString();
            // For example, a client with id 42 gives the title "Editando Cliente: 42". Articles
            // use the fixed title "Datos Articulo".
            string nombreVentana = $"Editando {nombreElemento}: {id}";
            clsCatalogos<efConfiguraciones> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            mostrarFormularioAvanzadoArticulos = bd.consultarConfiguracion("edicionAvanzada", false);
            if (nombreCatalogoConsultado == enumCatalogo.Articulo)
            {
                if (id != "")
                {
                    if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.ArticulosModificar)
                        if (!await verificarPermiso("articulosmodificar"))
                            return;
                }
                else
                {
                    if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.ArticulosCrear)
                        if (!await verificarPermiso("articuloscrear"))
                            return;
                }

                winPadre.crearVentana("Datos Articulo", new WPF_TorlaVex.ucDatosArticuloBasico(winPadre!, id));
            }
            if (nombreCatalogoConsultado == enumCatalogo.Cliente)
            {
                if (id != "")
                {
                    if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.ClientesModificar)
                        if (!await verificarPermiso("clientesmodificar"))
                            return;
                }
                else
                {
                    if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.ClientesCrear)
                        if (!await verificarPermiso("clientescrear"))
                            return;
                }
                winPadre.crearVentana(nombreVentana, new WPF_TorlaVex.ucDatosCliente(winPadre!, "cliente", id));
            }
            if (nombreCatalogoConsultado == enumCatalogo.Proovedor)
            {
                if (id != "")
                {
                    if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.ProveedoresModificar)
                        if (!await verificarPermiso("proveedoresmodificar"))
                            return;
                }
                else
                {
                    if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.ProveedoresCrear)
                        if (!await verificarPermiso("proveedorescrear"))
                            return;
                }
                winPadre.crearVentana(nombreVentana, new WPF_TorlaVex.ucDatosCliente(winPadre!, "proveedor", id));
            }
            // For reports the flag combination decides the action. With both edicion and eliminar
            // set, the report definition opens for editing. With neither set, the report is
            // executed in a new ucListados titled with its id. A mixed combination does nothing.
            if (nombreCatalogoConsultado == enumCatalogo.Reporte)
            {
                if (edicion && eliminar)
                {
                    if (id != "")
                    {
                        if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.ReportesModificar)
                            if (!await verificarPermiso("reportesmodificar"))
                                return;
                    }
                    else
                    {
                        if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.ReportesModificar)
                            if (!await verificarPermiso("reportesmodificar"))
                                return;
                    }
                    winPadre.crearVentana(nombreVentana, new WPF_TorlaVex.ucDatosReporte(winPadre!, id));
                }
                else if (!edicion && !eliminar)
                {
                    if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.ReportesConsultar)
                        if (!await verificarPermiso("reportesconsultar"))
                            return;
                    winPadre.crearVentana(id, new ucListados(id, winPadre!, enumCatalogo.Reporte));
                }
            }
            if (nombreCatalogoConsultado == enumCatalogo.Usuario)
            {
                if (id != "")
                {
                    if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.UsuariosModificar)
                    {
                        if (!await verificarPermiso("usuariosmodificar"))
                            return;
                    }
                    winPadre.crearVentana(nombreVentana, new ucPopups.ucDatosPermisosUsuario(winPadre!, id));

                }
                else
                {
                    if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.UsuariosCrear)
                    {
                        if (!await verificarPermiso("usuariosCrear"))
                            return;
                    }

                    // Creating a user first shows the registration popup without its accept
                    // button. If registration completes, the permission window opens for the id of
                    // the newly registered user.
                    WPF_TorlaVex.winPopUp popUp = new("ACEPTAR");
                    WPF_TorlaVex.clsRegistro registro = new();
                    popUp.btnAceptar.Visibility = Visibility.Collapsed;
                    WPF_TorlaVex.ucRegistroUsuario contenido = new(popUp);
                    popUp.crearVentana("RegistrarUsuario", contenido);
                    popUp.ShowDialog();
                    if (contenido.aceptado)
                    {
                        id = registro.obtenerIdPermiso(WPF_TorlaVex.App.SessionUsuarioRegistrado);
                        ucPopups.ucDatosPermisosUsuario contenidoPermisos = new(winPadre!, id);
                        winPadre.crearVentana("Permisos Usuario", contenidoPermisos);
                    }

                }
            }
            if (nombreCatalogoConsultado == enumCatalogo.CorteCaja)
            {
                if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.CortesCajaCrear)
                    if (!await verificarPermiso("cortescajacrear"))
                        return;
                await prepararImpresionCorteCaja(id);
            }
            if (nombreDocumentoConsultado == enumDocumento.Venta)
            {
                if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.VentasConsultar)
                    if (!await verificarPermiso("ventasconsultar"))
                        return;
                // Consult windows share the title "Consultando". An existing one is refreshed with
                // the new content instead of being opened a second time.
                ucDocumentos contenido = new ucDocumentos(enumDocumento.Venta, winPadre!, "Consultando", id, false, false);
                if (!winPadre.existeVentana("Consultando"))
                    winPadre.crearVentana("Consultando", contenido);
                else
                    winPadre.actualizarVentana("Consultando", contenido);

            }
            if (nombreDocumentoConsultado == enumDocumento.Devolucion)

            {
                if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.DevolucionesConsultar)
                    if (!await verificarPermiso("DevolucionesConsultar"))
                        return;
                ucDocumentos contenido = new ucDocumentos(enumDocumento.Devolucion, winPadre!, "Consultando", id, false, false);
                if (!winPadre.existeVentana("Consultando"))
                    winPadre.crearVentana("Consultando", contenido);
                else
                    winPadre.actualizarVentana("Consultando", contenido);
            }
            if (nombreDocumentoConsultado == enumDocumento.Compra)
            {
                if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.ComprasConsultar)
                    if (!await verificarPermiso("ComprasConsultar"))
                        return;
                ucDocumentos contenido = new(enumDocumento.Compra, winPadre!, "Consultando", id, false, false);
                if (!winPadre.existeVentana("Consultando"))
                    winPadre.crearVentana("Consultando", contenido);
                else
                    winPadre.actualizarVentana("Consultando", contenido);

            }
            if (nombreDocumentoConsultado == enumDocumento.Factura)
            {
                if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.FacturasConsultar)
                    if (!await verificarPermiso("FacturasConsultar"))
                        return;
                ucDocumentos contenido = new(enumDocumento.Factura, winPadre!, "Consultando", id, false, false);
                if (!winPadre.existeVentana("Consultando"))
                    winPadre.crearVentana("Consultando", contenido);
                else
                    winPadre.actualizarVentana("Consultando", contenido);
            }
            // In creation mode, choosing an inventory row builds a new inventory document from the
            // selected rows instead of opening the row.
            if (crearDocumento && nombreDocumentoConsultado == enumDocumento.Inventario)
            {
                crearDocumentoDesdeTexto(enumDocumento.Inventario);
            }
            if (nombreDocumentoConsultado == enumDocumento.Inventario && !crearDocumento)
            {
                if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.InventariosConsultar)
                    if (!await verificarPermiso("InventariosConsultar"))
                        return;
                // Opening an existing inventory first goes through the validation popup. A refused
                // permission there stops the window from opening.
                if (id != "")
                    if (!await cambiarValidacion(id))
                        return;
                var contenido = new ucDocumentos(enumDocumento.Inventario, winPadre!, enumDocumento.Inventario.ToString(), id, false, false);
                if (!winPadre.existeVentana(enumDocumento.Inventario.ToString()))
                    winPadre.crearVentana(enumDocumento.Inventario.ToString(), contenido);
                else
                    winPadre.actualizarVentana(enumDocumento.Inventario.ToString(), contenido);

            }
            if (nombreDocumentoConsultado == enumDocumento.Cita && crearDocumento)
            {
                crearDocumentoDesdeTexto(enumDocumento.Cita);


            }
            if (nombreDocumentoConsultado == enumDocumento.Cita && !crearDocumento)
            {
                if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.EntradasConsultar)

                    if (!await verificarPermiso("EntradasConsultar"))
                        return;

                var contenido = new ucDocumentos(enumDocumento.Cita, winPadre!, enumDocumento.Cita.ToString(), id, false, false);
                if (!winPadre.existeVentana(enumDocumento.Cita.ToString()))
                    winPadre.crearVentana(enumDocumento.Cita.ToString(), contenido);
                else
                    winPadre.actualizarVentana(enumDocumento.Cita.ToString(), contenido);

            }
            if (nombreDocumentoConsultado == enumDocumento.Entrada)
            {
                if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.EntradasConsultar)
                    if (!await verificarPermiso("EntradasConsultar"))
                        return;
                var contenido = new ucDocumentos(enumDocumento.Entrada, winPadre!, enumDocumento.Entrada.ToString(), id, false, false);
                if (!winPadre.existeVentana(enumDocumento.Entrada.ToString()))
                    winPadre.crearVentana(enumDocumento.Entrada.ToString(), contenido);
                else
                    winPadre.actualizarVentana(enumDocumento.Entrada.ToString(), contenido);
            }
            if (nombreDocumentoConsultado == enumDocumento.Salida)
            {
                if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.SalidasConsultar)
                    if (!await verificarPermiso("SalidasConsultar"))
                        return;
                var contenido = new ucDocumentos(enumDocumento.Salida, winPadre!, enumDocumento.Salida.ToString(), id, false, false);
                if (!winPadre.existeVentana(enumDocumento.Salida.ToString()))
                    winPadre.crearVentana(enumDocumento.Salida.ToString(), contenido);
                else
                    winPadre.actualizarVentana(enumDocumento.Salida.ToString(), contenido);
            }
            if (nombreCatalogoConsultado == enumCatalogo.Promocion)
            {
                if (id != "")
                {
                    if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.PromocionesModificar)
                        if (!await verificarPermiso("promocionesmodificar"))
                            return;
                }
                else
                {
                    if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.PromocionesCrear)
                        if (!await verificarPermiso("promocionesCrear"))
                            return;
                }
                winPadre.crearVentana(nombreVentana, new WPF_TorlaVex.ucDatosPromociones(winPadre!, "promociones", id));
            }
            if (nombreCatalogoConsultado == enumCatalogo.Sucursal)
            {
                if (id != "")
                {
                    if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.SucursalesModificar)
                        if (!await verificarPermiso("sucursalesmodificar"))
                            return;
                }
                else
                {
                    if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.SucursalesCrear)
                        if (!await verificarPermiso("sucursalesCrear"))
                            return;
                }
                winPadre.crearVentana(nombreVentana, new WPF_TorlaVex.ucDatosSucursal(winPadre!, "sucursal", id));
            }
        }
        /// <summary>
        /// Opens the Excel import window for this catalog or document type. If a window with that
        /// name already exists, nothing happens.
        /// </summary>
        private void importarDatos()
        {
            string nombreElemento = string.Empty;
            if (nombreCatalogoConsultado != null)
                nombreElemento = nombreCatalogoConsultado.ToString();
            if (nombreDocumentoConsultado != null)
                nombreElemento = nombreDocumentoConsultado.ToString();
            string nombreVentana = $"Importando {nombreElemento}";
            if (winPadre!.existeVentana(nombreVentana))
                return;
            winPadre.crearVentana(nombreVentana, new WPF_TorlaVex.ucImportarExcel(winPadre!, nombreCatalogoConsultado, nombreDocumentoConsultado));

        }
        private void exportarDatos()
        {
            exportarDatosModelo(enumExtensionesArchivo.XML_AGENDA);

        }
        /// <summary>
        /// Copies an exported template of the selected rows to the clipboard. Only the report
        /// catalog produces a template; for other lists the copied text stays empty.
        /// </summary>
        private void exportarDatosModelo(enumExtensionesArchivo extension)
        {
            string plantilla = string.Empty;
            List<string> ids = clsHelpersWpf.idsSeleccionados(gridListado);
            clsCatalogos<efReportes> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            if (nombreCatalogoConsultado == enumCatalogo.Reporte)
                plantilla = bd.exportarModelo(ids, new modReporte(), extension);
            Clipboard.SetText(plantilla);
            winPadre!.mostrarSnackBar("Datos copiados al portapapeles");
        }
        /// <summary>
        /// Turns the search box text into conditions. Text containing "SELECT " replaces the
        /// report's SQL and leaves no filter text. UPDATE, DELETE, INSERT INTO and ALTER TABLE
        /// statements are executed directly, but only for users with ConfiguracionesAvanzadas. The
        /// checks are case-sensitive, so "select " in lower case is treated as ordinary search
        /// text.
        /// </summary>
        private void configurarCondiciones(string filtro, string filtro2 = "", string valorVariable = "")
        {
            if (filtro.Contains("SELECT "))
            {

                reporteActual.InstruccionSql = filtro;
                filtro = "";
            }
            clsReportes<efReportesCampos> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            if ((filtro.Contains("UPDATE ") || filtro.Contains("DELETE ") || filtro.Contains("INSERT INTO ") || filtro.Contains("ALTER TABLE ")) && WPF_TorlaVex.App.SessionPermisosUsuarioActual.ConfiguracionesAvanzadas)
            {
                bd.escribir(filtro);
                filtro = "";
            }


            // Replaces condicionesActuales with a new object, so page numbers and filter values
            // from earlier searches are not carried over.
            condicionesActuales = bd.configurarCondiciones(filtro, reporteActual.Id, valorVariable, filtro2);




        }
        /// <summary>
        /// Works out the page from the button name: first, previous, next, last, or, for any other
        /// name, the number typed in txtNumeroPagina, which Convert.ToInt16 throws on when it is
        /// not a 16-bit number. A page of 0 or less is reset to 1 without querying. For example,
        /// "previous" on page 1 gives 0 and leaves the grid unchanged.
        /// </summary>
        private async Task funcionPaginacion(string nombreBoton = "", bool paginacion = true)
        {
            txtBuscar.Focus();
            if (nombreBoton == "btnPaginaInicial")
                condicionesActuales.NumeroPagina = 1;
            else if (nombreBoton == "btnPaginaAnterior")
                condicionesActuales.NumeroPagina -= 1;
            else if (nombreBoton == "btnPaginaSiguiente")
                condicionesActuales.NumeroPagina += 1;
            else if (nombreBoton == "btnPaginaFinal")
                condicionesActuales.NumeroPagina = condicionesActuales.TotalPaginas;
            else
                condicionesActuales.NumeroPagina = Convert.ToInt16(txtNumeroPagina.Text);
            if (condicionesActuales.NumeroPagina > 0)
            {
                txtNumeroPagina.Text = condicionesActuales.NumeroPagina.ToString();
                await consultarDatos(paginacion);

            }
            else
                condicionesActuales.NumeroPagina = 1;
            // Scroll paging (paginacion false) keeps the new page's reader in resultadoActual
            // instead of binding it, then appends it to the rows already shown.
            if (!paginacion)
                scrollEnListado();
        }
        /// <summary>
        /// Copies the current grid rows into a list. When there are at least 20, it reads
        /// resultadoActual through a temporary DataGrid and appends those rows, then binds the
        /// combined list. For example, 20 rows on screen plus a page of 20 gives 40 rows.
        /// </summary>
        private void scrollEnListado()
        {
            List<object> elementos = gridListado.Items.Cast<object>().ToList();
            if (elementos.Count >= 20)
            {
                DataGrid nuevoDataGrid = new DataGrid();
                nuevoDataGrid.ItemsSource = resultadoActual;
                List<object> elementosAnteriores = nuevoDataGrid.Items.Cast<object>().ToList();
                elementos.AddRange(elementosAnteriores);
            }

            gridListado.ItemsSource = elementos;
        }
        /// <summary>
        /// Resets every input of the filter panel; index -1 means no selection.
        /// </summary>
        private void limpiarCondiciones(WPF_TorlaVex.ucFiltrosReporte seccionFiltros)
        {

            seccionFiltros.dpFechaInicio.Text = "";
            seccionFiltros.dpFechaFin.Text = "";
            seccionFiltros.cmbCondicion1.SelectedIndex = -1;
            seccionFiltros.cmbCriterio1.SelectedIndex = -1;
            seccionFiltros.txtValor1.Text = "";
            seccionFiltros.cmbCondicion2.SelectedIndex = -1;
            seccionFiltros.cmbCriterio2.SelectedIndex = -1;
            seccionFiltros.txtValor2.Text = "";
            seccionFiltros.cmbAgruparPor.SelectedIndex = -1;
            seccionFiltros.cmbOrdenarPor.SelectedIndex = -1;
            seccionFiltros.cmbFormaOrdenar.SelectedIndex = -1;
            seccionFiltros.cmbVariable1.SelectedIndex = -1;
            seccionFiltros.txtValorVariable1.Text = "";
        }
        /// <summary>
        /// Clears the search text and its search terms, so only the filter panel conditions apply,
        /// then loads those conditions and runs the query. In report mode it also marks the report
        /// as executed, so output is produced.
        /// </summary>
        private async Task ejecutarReporte()
        {

            txtBuscar.Text = "";
            condicionesActuales.busquedas.Clear();
            await cargarCondiciones();
            if (esReporte)
                reporteEjecutado = true;
            await consultarDatos();
        }
        /// <summary>
        /// Copies the filter panel into condicionesActuales. Criterio, OrdenarPor, FormaOrdenar and
        /// Variable1 keep their previous values when their combo has no selection, while both
        /// conditions and AgruparPor are reset on every call.
        /// </summary>
        private async Task cargarCondiciones()
        {
            clsReportes<efReportesCampos> bd = new(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            // Casting an empty SelectedDate throws, and the exception is swallowed. An empty start
            // date therefore leaves both dates and CondicionFecha unchanged, and an empty end date
            // keeps the previous end date and CondicionFecha.
            try
            {
                condicionesActuales.FechaInicio = (DateTime)ucFiltros.dpFechaInicio.SelectedDate;
                condicionesActuales.FechaFin = (DateTime)ucFiltros.dpFechaFin.SelectedDate;
                condicionesActuales.CondicionFecha = ucFiltros.condicionesReporte.CondicionFecha;
            }
            catch (Exception) { }
            // Report execution always sends a page size of 0.
            condicionesActuales.RegistrosPorPagina = 0;
            condicionesActuales.Condicion1 = new();
            if (ucFiltros.cmbCondicion1.SelectedIndex > -1)
            {
                string idCampo = ucFiltros.cmbCondicion1.SelectedValue.ToString();
                efReportesCampos condicion = bd.consultar(idCampo);
                condicionesActuales.Condicion1 = condicion;
            }
            if (ucFiltros.cmbCriterio1.SelectedIndex > -1)
                condicionesActuales.Criterio1 = ucFiltros.cmbCriterio1.SelectedValue.ToString();
            condicionesActuales.Valor1 = ucFiltros.txtValor1.Text;
            condicionesActuales.Condicion2 = new();
            if (ucFiltros.cmbCondicion2.SelectedIndex > -1)
            {
                string idCampo = ucFiltros.cmbCondicion2.SelectedValue.ToString();
                efReportesCampos condicion = bd.consultar(idCampo);
                condicionesActuales.Condicion2 = condicion;
            }
            if (ucFiltros.cmbCriterio2.SelectedIndex > -1)
                condicionesActuales.Criterio2 = ucFiltros.cmbCriterio2.SelectedValue.ToString();
            condicionesActuales.Valor2 = ucFiltros.txtValor2.Text;
            condicionesActuales.AgruparPor = "";
            if (ucFiltros.cmbAgruparPor.SelectedIndex > -1)
                condicionesActuales.AgruparPor = ucFiltros.cmbAgruparPor.SelectedValue.ToString();
            if (ucFiltros.cmbOrdenarPor.SelectedIndex > -1)
                condicionesActuales.OrdenarPor = ucFiltros.cmbOrdenarPor.SelectedValue.ToString();
            if (ucFiltros.cmbFormaOrdenar.SelectedIndex > -1)
                condicionesActuales.FormaOrdenar = ucFiltros.cmbFormaOrdenar.SelectedValue.ToString();
            if (ucFiltros.cmbVariable1.SelectedIndex > -1)
            {
                string idCampo = ucFiltros.cmbVariable1.SelectedValue.ToString();
                efReportesCampos condicion = bd.consultar(idCampo);
                condicionesActuales.Variable1 = condicion;
            }
            condicionesActuales.ValorVariable1 = ucFiltros.txtValorVariable1.Text;
        }
        private async Task capturarNuevoElemento()
        {
            await mostrarVentanaCaptura("");
        }
        /// <summary>
        /// Action of the facturar button. In the list of sales to invoice it invoices the selected
        /// sales and refreshes the list. In a Cita list that is not creating documents it converts
        /// the selected Cita into an Entrada.
        /// </summary>
        private async Task finalizarSeleccionDocumentos()
        {
            if (reporteActual.Id == "ListadoVentasFacturar")
            {
                var lista = obtenerVentasFacturar();
                if (lista.Count == 0)
                    return;
                await facturarVentas(lista);
                await consultarDatos();
            }
            if (nombreDocumentoConsultado == enumDocumento.Cita && !crearDocumento)
                await convertirDocumento(enumDocumento.Cita, enumDocumento.Entrada);
        }
        /// <summary>
        /// Returns the Ids of the selected sales only if they all share NombreEmpresa. For example,
        /// with rows for clients A, A and B it shows a snackbar and returns an empty list. A first
        /// row with an empty name leaves the reference empty, so the next row's name becomes the
        /// reference.
        /// </summary>
        private List<string> obtenerVentasFacturar()
        {
            List<string> ids = new();
            string cliente = string.Empty;
            if (gridListado.SelectedItems.Count == 0)
                return new List<string>();
            else
            {
                for (int i = 0; i < gridListado.SelectedItems.Count; i++)
                {
                    var fila = (DbDataRecord)gridListado.SelectedItems[i];
                    string? idVenta = fila["Id"].ToString();
                    string? nombreEmpresa = fila["NombreEmpresa"].ToString();
                    if (cliente == "")
                        cliente = nombreEmpresa;
                    if (nombreEmpresa != cliente)
                    {
                        winPadre.mostrarSnackBar("Solo puedes seleccionar notas de un mismo cliente");
                        return new List<string>();
                    }

                    ids.Add(idVenta);
                }
                return ids;
            }
        }
        /// <summary>
        /// Invoices the given sales in a modal task popup. If it finishes accepted, the first
        /// document it created opens in the shared "Consultando" window, after a check of the
        /// permission to consult invoices.
        /// </summary>
        public async Task facturarVentas(List<string> ids)
        {
            if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.FacturasCrear)
            {
                bool autorizado = await verificarPermiso("FacturasCrear");
                if (!autorizado)
                    return;
            }
            WPF_TorlaVex.winPopUp popUp = new("ACEPTAR");
            var contenido = new ucPopups.ucTareaAsincrona(popUp, ids, enumTablaDesglose.VentaFacturar);
            popUp.crearVentana("Facturando...", contenido);
            // ShowDialog blocks until the popup closes, so contenido.aceptado and idsDocumentos
            // are final when they are read below.
            Dispatcher.Invoke(() =>
            {
                popUp.ShowDialog();
            });


            if (!contenido.aceptado)
                return;
            if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.FacturasConsultar)
                if (!await verificarPermiso("FacturasConsultar"))
                    return;
            ucDocumentos contenido2 = new ucDocumentos(enumDocumento.Factura, winPadre!, "Consultando", contenido.idsDocumentos[0], false, false);
            if (!winPadre.existeVentana("Consultando"))
                winPadre.crearVentana("Consultando", contenido2);
            else
                winPadre.actualizarVentana("Consultando", contenido2);

        }
        private void btnImprimir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                imprimir();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        /// <summary>
        /// In list mode, Escape always brings focus back to the search box.
        /// </summary>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {

                if (e.Key == Key.Escape)
                {
                    if (desdeListado)
                    {
                        if (!txtBuscar.IsFocused)
                            txtBuscar.Focus();

                    }

                }
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        private void btnFormatoImpresion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                consultarFormatoImpresion();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        private void gridListado_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            try
            {
                clsHelpersWpf.formatoColumnas(e);
            }
            catch (Exception ex)
            {
                winPadre.mostrarSnackBar(ex.Message);
            }
        }
        private void btnAbonar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                abonarDocumento();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        /// <summary>
        /// The Loaded handlers of the row buttons hide each button whose flag was not given to the
        /// constructor.
        /// </summary>
        private void btnAbonar_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Button senderItem = (Button)sender;
                if (!abonar)
                {
                    senderItem.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        /// <summary>
        /// The chosen export extension is stored for this report. During initialisation the guard
        /// flag makes this call return without saving.
        /// </summary>
        private void cmbExtensionArchivoReporte_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                guardarConfiguracion("ExtensionArchivoReporte");
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        /// <summary>
        /// Fires once, 5 seconds after an advanced search starts, and returns to normal search
        /// mode.
        /// </summary>
        private async void timerBuscarAvanzado_Tick(object? sender, EventArgs e)
        {
            try
            {
                ocultarBuscarAvanzado();
            }
            catch (Exception ex)
            {
                winPadre.mostrarSnackBar(ex.Message);
            }
        }
        private void btnEliminar_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Button senderItem = (Button)sender;
                if (!eliminar)
                {
                    senderItem.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        private void btnEditar_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Button senderItem = (Button)sender;
                if (!edicion)
                {
                    senderItem.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        /// <summary>
        /// Editing only opens the row in list mode; in picker mode the button does nothing.
        /// </summary>
        private async void btnEditar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (desdeListado)
                {
                    await consultarElemento();
                }
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        private async void btnEliminar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (desdeListado)
                {
                    await eliminarElemento();
                }
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        /// <summary>
        /// Uses SelectedItem, the first selected row, whereas consultarElemento and
        /// eliminarElemento use the row that has the current cell.
        /// </summary>
        private string consultarElementoSeleccionado()
        {
            var filaSeleccionada = (DbDataRecord)gridListado.SelectedItem;
            string? id;
            id = filaSeleccionada["Id"].ToString();
            if (id == null)
                throw new Exception("Falta el campo Id en este listado");
            return id;

        }
        #endregion
        #region Eventos
        /// <summary>
        /// Switches between the table grid and the card list; only the visibility changes, no query
        /// is run.
        /// </summary>
        private void Button_Click_CambiarVista(object sender, RoutedEventArgs e)
        {
            numeroElementos = 0;
            if (gridListado.Visibility == Visibility.Visible)
            {
                gridListado.Visibility = Visibility.Collapsed;
                gridListadoTarjeta.Visibility = Visibility.Visible;
            }
            else
            {
                gridListado.Visibility = Visibility.Visible;
                gridListadoTarjeta.Visibility = Visibility.Collapsed;
            }


        }
        private void Button_Click_AbrirConfiguraciones(object sender, RoutedEventArgs e)
        {
            popUpConfiguraciones.IsOpen = true;
        }
        /// <summary>
        /// Ticks the checkbox cell of every row in the column shown first. Each row is brought into
        /// view and laid out first, because with virtualisation GetCellContent returns nothing for
        /// rows that were never generated. Rows whose cell is not a CheckBox are skipped.
        /// </summary>
        private void checkboxTodos_Seleccionar(object sender, RoutedEventArgs e)
        {
            var checkHeader = sender as CheckBox;
            var columnaChecksSeleccionados = gridListado.Columns.OfType<DataGridColumn>().FirstOrDefault(c => c.DisplayIndex == 0);

            if (checkHeader == null || columnaChecksSeleccionados == null || gridListado?.Items == null)
                return;

            foreach (var item in gridListado.Items)
            {
                gridListado.UpdateLayout();  // Asegura que la fila esté cargada
                gridListado.ScrollIntoView(item);

                if (columnaChecksSeleccionados.GetCellContent(item) is not CheckBox celdaSeleccionado)
                    continue;

                celdaSeleccionado.IsChecked = true;
            }
            Debug.WriteLine("Seleccionados");
        }
        /// <summary>
        /// Mirror of the handler above, clearing every row's checkbox.
        /// </summary>
        private void checkboxTodos_Deseleccionar(object sender, RoutedEventArgs e)
        {
            var checkHeader = sender as CheckBox;
            var columnaChecksSeleccionados = gridListado.Columns.OfType<DataGridColumn>().FirstOrDefault(c => c.DisplayIndex == 0);

            if (checkHeader == null || columnaChecksSeleccionados == null || gridListado?.Items == null)
                return;

            foreach (var item in gridListado.Items)
            {
                gridListado.UpdateLayout();
                gridListado.ScrollIntoView(item);

                if (columnaChecksSeleccionados.GetCellContent(item) is not CheckBox celdaSeleccionado)
                    continue;

                celdaSeleccionado.IsChecked = false;


            }
            Debug.WriteLine("DesSeleccionado");
        }
        /// <summary>
        /// Returns the first descendant of the requested type in depth-first order, or null when
        /// none is found or the start object is null.
        /// </summary>
        public static childItem FindVisualChild<childItem>(DependencyObject obj)
        where childItem : DependencyObject
        {
            foreach (childItem child in FindVisualChildren<childItem>(obj))
            {
                return child;
            }

            return null;
        }

        /// <summary>
        /// Walks the visual tree recursively and yields each matching node before its own
        /// descendants. A null start yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject? depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T t) yield return t;

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Shows the message in the MaterialDesign DialogHost that encloses this control and waits
        /// until it is closed.
        /// </summary>
        private async Task mostrarPopupMensaje(string textoMensaje)
        {
            var mensaje = new WPF_TorlaVex.ucMensaje
            {
                Message = { Text = textoMensaje }
            };

            await DialogHostEx.ShowDialog(this, mensaje);
        }
        /// <summary>
        /// The finally block always closes the shared popup and clears the progress state of the
        /// advanced search button, whether or not the search failed.
        /// </summary>
        private async void btnBuscar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await buscarDatos();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
            finally
            {
                winpopup.Close();
                terminarConsultaDatos();
            }
        }
        /// <summary>
        /// In report mode, before the first run, this opens the conditions popup and puts focus on
        /// the execute button instead of querying.
        /// </summary>
        private async Task mostrarTarjetaReporteador()
        {

            cmbCondiciones.IsPopupOpen = true;
            btnEjecutar.Focus();

        }
        /// <summary>
        /// Enter runs the text search. On failure the text is selected again so the user can retype
        /// it.
        /// </summary>
        private async void txtBuscar_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                try
                {
                    await buscarDatos();
                }
                catch (Exception ex)
                {
                    txtBuscar.Focus();
                    txtBuscar.SelectAll();
                    winPadre.manejoError(ex, sender, e);
                }
                finally
                {
                    terminarConsultaDatos();
                }

            }

        }
        /// <summary>
        /// Replaces every tab with one new tab holding the given content and focuses it.
        /// </summary>
        private async Task CrearFicha(object contenido)
        {
            tabListados.Items.Clear();
            TabItem tabNueva = new TabItem
            {
                Content = contenido
            };
            tabListados.Items.Add(tabNueva);
            tabNueva.Focus();
        }

        /// <summary>
        /// Queues the tab rebuild at Background priority, so it runs after pending layout and input
        /// work; here the new tab is empty.
        /// </summary>
        private async Task mostrarListado()
        {
            await Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(async () =>
            {
                await CrearFicha(null); // Asegurarse de esperar la tarea
            }));
        }


        private void btnRegresar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (desdeListado)
                    Regresar();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        /// <summary>
        /// The button's content is the column count; for example, "3" gives a three-column card
        /// grid and loads the card report.
        /// </summary>
        private void btnNumeroColumnas_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button botonSeleccionado = (Button)sender;
                numeroColumnasListado = Convert.ToDecimal(botonSeleccionado.Content);
                cambiarDisenoListado();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        /// <summary>
        /// ContainerFromItem gives null for items that have no container yet. FindVisualChild then
        /// returns null, so those items are skipped.
        /// </summary>
        private void checkBoxTodosGrilla_Checked(object sender, RoutedEventArgs e)
        {
            foreach (var item in gridListadoTarjeta.Items)
            {
                var element = gridListadoTarjeta.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
                var checkBox = FindVisualChild<CheckBox>(element);

                if (checkBox != null && checkBox.IsChecked == false)
                {
                    checkBox.IsChecked = true;

                }
            }
        }
        private void checkBoxTodosGrilla_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (var item in gridListadoTarjeta.Items)
            {
                var element = gridListadoTarjeta.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
                var checkBox = FindVisualChild<CheckBox>(element);

                if (checkBox != null && checkBox.IsChecked == true)
                {
                    checkBox.IsChecked = false;
                }
            }
        }
        /// <summary>
        /// Text search: it builds conditions from the search box and runs the query. In report mode
        /// it also marks the report as executed, so output is produced.
        /// </summary>
        private async Task buscarDatos()
        {
            configurarCondiciones(txtBuscar.Text);
            if (esReporte)
                reporteEjecutado = true;
            await consultarDatos();
        }
        #region Eventos3
        /// <summary>
        /// The first load runs the initial query. A failure puts focus back on the search box with
        /// its text selected and is then reported.
        /// </summary>
        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {

                if (!formularioCargadoCorrectamente)
                {
                    await consultarDatos();
                }
                formularioCargadoCorrectamente = true;
            }
            catch (Exception ex)
            {
                txtBuscar.Focus();
                txtBuscar.SelectAll();
                winPadre.manejoError(ex, sender, e);
            }
        }
        /// <summary>
        /// Only double-clicks on a cell act: list mode opens the row, picker mode records its Id.
        /// </summary>
        private async void gridListado_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {

                if (desdeListado)
                {
                    if (clsHelpersWpf.esCeldaDataGrid(e))
                        await consultarElemento();
                }
                else
                {
                    if (clsHelpersWpf.esCeldaDataGrid(e))
                        await consultarElemento(desdeListado);
                }
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }

        }
        private void btnImportar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                importarDatos();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        private void btnExportar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                exportarDatos();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        /// <summary>
        /// Scroll paging for non-report lists, triggered when the scroll offset exactly reaches the
        /// bottom. If the row count is below the page size or not a multiple of it, the last page
        /// is already shown and the grid scrolls back to the first row. For example, with 20 per
        /// page, 40 rows fetch the next page and 35 rows do not.
        /// </summary>
        private async void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                if (esReporte)
                    return;

                if (e.VerticalOffset + e.ViewportHeight == e.ExtentHeight)
                {

                    decimal NoPaginas = Convert.ToDecimal(cmbRegistrosPorPagina.SelectedValue);
                    int reportes = gridListado.Items.Count;

                    // Two bottom events in a row with an empty grid reset the counter and only
                    // attempt a scroll.
                    if (cantidadEnListado == reportes && reportes == 0)
                    {
                        cantidadEnListado = 0;
                        await ScrollIntoViewAsync(gridListado, 0);
                    }
                    else
                    {
                        cantidadEnListado = reportes;
                        if (NoPaginas > reportes)
                        {
                            await ScrollIntoViewAsync(gridListado, 0);
                        }
                        else if (reportes % NoPaginas != 0)
                        {
                            await ScrollIntoViewAsync(gridListado, 0);
                        }

                        else
                        {
                            await funcionPaginacion("btnPaginaSiguiente", false);
                        }
                    }



                }

            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        /// <summary>
        /// The 1 ms delay yields to the dispatcher so the grid can update before scrolling. Errors
        /// such as an empty grid with no item 0 are swallowed.
        /// </summary>
        private async Task ScrollIntoViewAsync(DataGrid grid, int index)
        {
            try
            {
                await Task.Delay(1);
                grid.ScrollIntoView(grid.Items[index]);
            }
            catch
            {

            }


        }
        /// <summary>
        /// The name of the pressed button selects the paging action in funcionPaginacion.
        /// </summary>
        private async void btnPaginacion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button? btnPresionado = (Button)sender;
                await funcionPaginacion(btnPresionado.Name);
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        private async void btnLimpiar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                limpiarCondiciones(ucFiltros);
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
        }
        /// <summary>
        /// Prepares the shared popup as a bare loading window and closes the conditions popup in
        /// advanced mode. It then runs the report behind the host's loading overlay, which is
        /// hidden both in the catch block and in the finally block.
        /// </summary>
        private async void btnEjecutar_Click(object sender, RoutedEventArgs e)
        {

            ucPopups.ucVentanaCarga ventanaEspera = new ucPopups.ucVentanaCarga();
            winpopup.crearVentana("VentanaCarga", ventanaEspera);
            winpopup.btnAceptar.Visibility = Visibility.Collapsed;
            winpopup.btnCancelar.Visibility = Visibility.Collapsed;
            winpopup.btnAbrirConfiguracionespopup.Visibility = Visibility.Collapsed;
            winpopup.lblTitulo.Visibility = Visibility.Collapsed;
            if (buscarAvanzado)
            {
                cmbCondiciones.IsPopupOpen = false;
            }
            try
            {
                winPadre.mostrarVentanaCarga();
                await ejecutarReporte();
            }
            catch (Exception ex)
            {
                winPadre.ocultarVentanaCarga();
                winPadre.manejoError(ex, sender, e);
            }
            finally
            {
                winPadre.ocultarVentanaCarga();
                terminarConsultaDatos();
            }


        }
        /// <summary>
        /// Saves the new page size and queries again. While initialisation sets the combo, both
        /// calls return without acting.
        /// </summary>
        private async void cmbRegistrosPorPagina_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                guardarConfiguracion("RegistrosPorPagina");
                await consultarDatos();
            }
            catch (Exception ex)
            {
                await mostrarPopupMensaje(ex.Message);
            }
            finally
            {
                terminarConsultaDatos();
            }

        }
        private async void btnAgregarNuevo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await capturarNuevoElemento();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        /// <summary>
        /// Enter on the grid opens the current row in list mode. In picker mode it publishes all
        /// selected Ids for the caller.
        /// </summary>
        private async void gridListado_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                try
                {

                    if (desdeListado)
                    {
                        await consultarElemento();
                    }
                    else
                    {
                        idsSeleccionados = consultarElementosSeleccionados();
                    }
                }
                catch (Exception ex)
                {
                    winPadre.manejoError(ex, sender, e);
                }
            }


        }

        /// <summary>
        /// Collects the Id of every selected row in selection order, skipping null rows.
        /// </summary>
        public List<string> consultarElementosSeleccionados()
        {
            List<string> ids = new List<string>();
            for (int i = 0; i < gridListado.SelectedItems.Count; i++)
            {
                var filaSeleccionada = (DbDataRecord)gridListado.SelectedItems[i];

                if (filaSeleccionada == null) continue;

                string? id = filaSeleccionada["Id"].ToString();
                if (id == null) continue;

                ids.Add(id);

            }
            return ids;
        }


        private void txtBuscar_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                txtBuscar.SelectAll();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        /// <summary>
        /// The row action panel is shown when at least one of edicion, eliminar or abonar was
        /// given.
        /// </summary>
        private void stackPaneledicion_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is StackPanel senderItem)
                {
                    if (edicion || eliminar || abonar)
                        senderItem.Visibility = Visibility.Visible;
                    else
                        senderItem.Visibility = Visibility.Collapsed;

                }

            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        /// <summary>
        /// Runs the invoicing or conversion chosen by finalizarSeleccionDocumentos for the current
        /// list.
        /// </summary>
        private async void btnFacturarVentas_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await finalizarSeleccionDocumentos();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }

        }
        #endregion

    }

}
