/*
 * Prints labels for a set of records, either once from an editable grid or repeatedly whenever a
 * PLC tag meets a configured condition. The list constructor loads the report rows into the grid,
 * where only Copias can be edited. Printing builds report conditions from the first grid row,
 * renders the report as HTML in a WebView2 and calls window.print(). The PLC constructor leaves
 * ids empty, loads per-terminal settings into the editing controls and sets up two timers, so the
 * same print button starts and stops polling instead. Polling alternates between the read timer
 * and the pause timer; on a match it imports a new article from a text template, runs the report
 * for it and prints it.
 */
using libOpravy;
using MaterialDesignThemes.Wpf;
using Microsoft.Web.WebView2.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace WPF_TorlaVex
{
    public partial class ucImprimirEtiquetas : UserControl
    {
        /// <summary>
        /// True once the WebView2 control has been initialized with the kiosk-printing environment;
        /// it is set only at the end of a completed print, so a print that fails earlier leaves it
        /// false.
        /// </summary>
        private bool impresionConfigurada;
        /// <summary>
        /// Record ids whose labels are printed. Only the list constructor fills it; in PLC mode it
        /// stays empty, and imprimir uses that emptiness to choose polling over a one-off print.
        /// </summary>
        private List<string> ids = new List<string>();
        private string idReporte = string.Empty;
        private string nombreDocumento = string.Empty;
        /// <summary>
        /// Report loaded in the constructor. imprimirVistaPrevia and lecturaPLC read this field,
        /// while aceptar and obtenerDatosImprimir fetch a per-user copy into a local of the same
        /// name.
        /// </summary>
        private efReportes reporte;
        /// <summary>
        /// Default connection, replaced by the one passed to the PLC constructor.
        /// </summary>
        private modConexionPlc PLC = new modConexionPlc();

        /// <summary>
        /// Read timer: each tick runs one lecturaPLC, and while it runs alone polling is active.
        /// </summary>
        private DispatcherTimer timerImprimir = new DispatcherTimer();
        /// <summary>
        /// Pause timer: started while a read is handled and left running after a print. Its tick
        /// restarts the read timer, so a matched read is followed by a gap of
        /// PLCTiempoEsperaLecturaNueva milliseconds before the next read.
        /// </summary>
        private DispatcherTimer timerPausaImprimir = new DispatcherTimer();

        /// <summary>
        /// Settings used in PLC mode. Each Id is the setting name plus
        /// App.SessionModeloSesion.IdTerminal, so every terminal stores its own values.
        /// </summary>
        efConfiguraciones cnfPLCTextoCopiado = new efConfiguraciones();
        efConfiguraciones cnfPLCTiempoCadaLectura = new efConfiguraciones();
        efConfiguraciones cnfPLCTiempoEsperaLecturaNueva = new efConfiguraciones();
        efConfiguraciones cnfPLCNombreEtiquetaComparacion = new efConfiguraciones();
        efConfiguraciones cnfPLCTipoEtiquetaComparacion = new efConfiguraciones();
        efConfiguraciones cnfPLCCriterioEtiqueta = new efConfiguraciones();
        efConfiguraciones cnfPLCValorEtiquetaComparacion = new efConfiguraciones();

        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// List mode: the ids are printed once from the grid. A non-empty nombreDocumento switches
        /// both the print configuration key and the quantity argument (see obtenerDatosImprimir).
        /// </summary>
        public ucImprimirEtiquetas(List<string> _ids, string _idReporte, string _nombreDocumento = "")
        {
            InitializeComponent();

            ids = _ids;
            idReporte = _idReporte;

            var bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            reporte = bd.consultar(_idReporte);

            // With no stored print format, the embedded htm named after the category is loaded;
            // for example, Categoria "Etiquetas" gives "htmformatoEtiquetas".
            if (reporte.FormatoImpresion == "")
                clsHelpers.cargarHtmEmbebido($"htmformato{reporte.Categoria}");

            nombreDocumento = _nombreDocumento;

            // Must run after nombreDocumento is assigned, because obtenerDatosImprimir and
            // cargarConfiguracionImpresion branch on it.
            llenarListados();
        }

        /// <summary>
        /// PLC mode: ids stays empty and the grid is not filled, so the print button toggles
        /// polling of the given connection.
        /// </summary>
        public ucImprimirEtiquetas(modConexionPlc PLC, string idReporte)
        {
            InitializeComponent();

            this.idReporte = idReporte;

            var bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            reporte = bd.consultar(idReporte);

            if (reporte.FormatoImpresion == "")
                clsHelpers.cargarHtmEmbebido($"htmformato{reporte.Categoria}");

            this.PLC = PLC;

            // Must precede inicializarValores, because the timer intervals are parsed from the
            // loaded settings.
            cargarConfiguraciones();
            inicializarValores();
        }

        /// <summary>
        /// Errors while loading are swallowed and ItemsSource stays unset; a later print then fails
        /// on Items[0], and that failure is swallowed too.
        /// </summary>
        private void llenarListados()
        {
            try
            {
                DataTable tablaEtiquetas = obtenerDatosImprimir(ids);

                gridArticulosImprimir.ItemsSource = tablaEtiquetas.DefaultView;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each setting first gets a default, then consultarConfiguracion is called with its Id and
        /// that default, and the result becomes the Valor used. The defaults are 5000 ms between
        /// reads, 30000 ms of pause, an empty tag name, type Int8, criterion "=" and comparison
        /// value "0".
        /// </summary>
        private void cargarConfiguraciones()
        {
            var bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);

            cnfPLCTextoCopiado.Id = $"PLCTextoCopiado{App.SessionModeloSesion.IdTerminal}";
            cnfPLCTextoCopiado.Dato = "PLCTextoCopiado";
            // Default import template: a tab-separated header line and one value line whose
            // bracketed entries pair a name with a type. lecturaPLC hands it unchanged to
            // importarTexto.
            cnfPLCTextoCopiado.Valor = $"Id\tCodigo\tDescripcion\tInventarioGeneral\tAdicional1\tAdicional2\tAdicional3\tAdicional4\tEsquemaCodigoSeries\r\n\t[ETISELLO,String]\t[ETIPRODUCTO,String]\t[ETIPESO,Int8]\t[ETICARGADOR,String]\t[ETITURNO,String]\t[ETIRESPONSABLE,String]\t[ETIOPERARIO,String]\t5-6;1-4;0-0";
            cnfPLCTextoCopiado.Valor = bd.consultarConfiguracion(cnfPLCTextoCopiado.Id, cnfPLCTextoCopiado.Valor);

            cnfPLCTiempoCadaLectura.Id = $"PLCTiempoCadaLectura{App.SessionModeloSesion.IdTerminal}";
            cnfPLCTiempoCadaLectura.Dato = "PLCTiempoCadaLectura";
            cnfPLCTiempoCadaLectura.Valor = "5000";
            cnfPLCTiempoCadaLectura.Valor = bd.consultarConfiguracion(cnfPLCTiempoCadaLectura.Id, cnfPLCTiempoCadaLectura.Valor);

            cnfPLCTiempoEsperaLecturaNueva.Id = $"PLCTiempoEsperaLecturaNueva{App.SessionModeloSesion.IdTerminal}";
            cnfPLCTiempoEsperaLecturaNueva.Dato = "PLCTiempoEsperaLecturaNueva";
            cnfPLCTiempoEsperaLecturaNueva.Valor = "30000";
            cnfPLCTiempoEsperaLecturaNueva.Valor = bd.consultarConfiguracion(cnfPLCTiempoEsperaLecturaNueva.Id, cnfPLCTiempoEsperaLecturaNueva.Valor);

            cnfPLCNombreEtiquetaComparacion.Id = $"PLCNombreEtiquetaComparacion{App.SessionModeloSesion.IdTerminal}";
            cnfPLCNombreEtiquetaComparacion.Dato = "PLCNombreEtiquetaComparacion";
            cnfPLCNombreEtiquetaComparacion.Valor = $"";
            cnfPLCNombreEtiquetaComparacion.Valor = bd.consultarConfiguracion(cnfPLCNombreEtiquetaComparacion.Id, cnfPLCNombreEtiquetaComparacion.Valor);

            cnfPLCTipoEtiquetaComparacion.Id = $"PLCTipoEtiquetaComparacion{App.SessionModeloSesion.IdTerminal}";
            cnfPLCTipoEtiquetaComparacion.Dato = $"PLCTipoEtiquetaComparacion";
            cnfPLCTipoEtiquetaComparacion.Valor = $"Int8";
            cnfPLCTipoEtiquetaComparacion.Valor = bd.consultarConfiguracion(cnfPLCTipoEtiquetaComparacion.Id, cnfPLCTipoEtiquetaComparacion.Valor);

            cnfPLCCriterioEtiqueta.Id = $"PLCCriterioEtiqueta{App.SessionModeloSesion.IdTerminal}";
            cnfPLCCriterioEtiqueta.Dato = "PLCCriterioEtiqueta";
            cnfPLCCriterioEtiqueta.Valor = $"=";
            cnfPLCCriterioEtiqueta.Valor = bd.consultarConfiguracion(cnfPLCCriterioEtiqueta.Id, cnfPLCCriterioEtiqueta.Valor);

            cnfPLCValorEtiquetaComparacion.Id = $"PLCValorEtiquetaComparacion{App.SessionModeloSesion.IdTerminal}";
            cnfPLCValorEtiquetaComparacion.Dato = "PLCValorEtiquetaComparacion";
            cnfPLCValorEtiquetaComparacion.Valor = $"0";
            cnfPLCValorEtiquetaComparacion.Valor = bd.consultarConfiguracion(cnfPLCValorEtiquetaComparacion.Id, cnfPLCValorEtiquetaComparacion.Valor);

            // Copies the loaded values into the editing controls, so the user sees and edits the
            // values polling uses.
            asignarConfiguraciones();
        }

        private void asignarConfiguraciones()
        {
            txtPLCTextoCopiado.Text = cnfPLCTextoCopiado.Valor;
            txtPLCTiempoCadaLectura.Text = cnfPLCTiempoCadaLectura.Valor;
            txtPLCTiempoEsperaLecturaNueva.Text = cnfPLCTiempoEsperaLecturaNueva.Valor;
            txtPLCNombreEtiquetaComparacion.Text = cnfPLCNombreEtiquetaComparacion.Valor;
            cmbPLCTipoEtiquetaComparacion.Text = cnfPLCTipoEtiquetaComparacion.Valor;
            cmbPLCCriterioEtiqueta.Text = cnfPLCCriterioEtiqueta.Valor;
            txtPLCValorEtiquetaComparacion.Text = cnfPLCValorEtiquetaComparacion.Valor;
        }

        /// <summary>
        /// Called with the name of the control that changed. It copies that control's value into
        /// the matching setting and stores it under the setting's Id; unlisted names are ignored.
        /// Tag, criterion and template are read on every poll, so edits to them take effect on the
        /// next read.
        /// </summary>
        private void guardarConfiguraciones(string nombreConfiguracion)
        {
            var bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);

            switch (nombreConfiguracion)
            {
                case "txtPLCTextoCopiado":
                    cnfPLCTextoCopiado.Valor = txtPLCTextoCopiado.Text;
                    bd.editarConfiguracion(cnfPLCTextoCopiado.Id, cnfPLCTextoCopiado.Valor);
                    break;

                case "txtPLCTiempoCadaLectura":
                    // The interval is applied only in inicializarValores, so a new value is saved
                    // here but reaches the timer only when the control is built again.
                    cnfPLCTiempoCadaLectura.Valor = txtPLCTiempoCadaLectura.Text;
                    bd.editarConfiguracion(cnfPLCTiempoCadaLectura.Id, cnfPLCTiempoCadaLectura.Valor);
                    break;

                case "txtPLCTiempoEsperaLecturaNueva":
                    cnfPLCTiempoEsperaLecturaNueva.Valor = txtPLCTiempoEsperaLecturaNueva.Text;
                    bd.editarConfiguracion(cnfPLCTiempoEsperaLecturaNueva.Id, cnfPLCTiempoEsperaLecturaNueva.Valor);
                    break;

                case "txtPLCNombreEtiquetaComparacion":
                    cnfPLCNombreEtiquetaComparacion.Valor = txtPLCNombreEtiquetaComparacion.Text;
                    bd.editarConfiguracion(cnfPLCNombreEtiquetaComparacion.Id, cnfPLCNombreEtiquetaComparacion.Valor);
                    break;

                case "cmbPLCTipoEtiquetaComparacion":
                    // SelectedValue is null when nothing is selected, and ToString then throws;
                    // the SelectionChanged handler logs the error and shows its message.
                    cnfPLCTipoEtiquetaComparacion.Valor = cmbPLCTipoEtiquetaComparacion.SelectedValue.ToString();
                    bd.editarConfiguracion(cnfPLCTipoEtiquetaComparacion.Id, cnfPLCTipoEtiquetaComparacion.Valor);
                    break;

                case "cmbPLCCriterioEtiqueta":
                    cnfPLCCriterioEtiqueta.Valor = cmbPLCCriterioEtiqueta.SelectedValue.ToString();
                    bd.editarConfiguracion(cnfPLCCriterioEtiqueta.Id, cnfPLCCriterioEtiqueta.Valor);
                    break;

                case "txtPLCValorEtiquetaComparacion":
                    cnfPLCValorEtiquetaComparacion.Valor = txtPLCValorEtiquetaComparacion.Text;
                    bd.editarConfiguracion(cnfPLCValorEtiquetaComparacion.Id, cnfPLCValorEtiquetaComparacion.Valor);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Intervals are in milliseconds; for example, "5000" gives a 5-second read interval. A
        /// setting that is not an integer makes Convert.ToInt32 throw here, inside the PLC
        /// constructor.
        /// </summary>
        private void inicializarValores()
        {
            timerImprimir.Tick += timerImprimir_Tick;
            timerImprimir.Interval = new TimeSpan(0, 0, 0, 0, Convert.ToInt32(cnfPLCTiempoCadaLectura.Valor));

            timerPausaImprimir.Tick += timerPausaImprimir_Tick;
            timerPausaImprimir.Interval = new TimeSpan(0, 0, 0, 0, Convert.ToInt32(cnfPLCTiempoEsperaLecturaNueva.Valor));
        }

        /// <summary>
        /// Prints the grid as it stands. The DataView is copied to a table, so edited Copias values
        /// are included, and a reader over that table becomes the report's detail rows. Id and
        /// quantity come only from the first row's cells in columns 0 and 3, read as TextBlocks; an
        /// empty grid makes Items[0] throw.
        /// </summary>
        private async Task aceptar()
        {
            efReportes reporte;
            var bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            reporte = bd.consultarReportePorUsuario(idReporte, null);

            DataTable tabla = new DataTable();
            tabla = ((DataView)gridArticulosImprimir.ItemsSource).ToTable();
            DbDataReader datosDesglose = tabla.CreateDataReader();

            var item = gridArticulosImprimir.Items[0];
            string id = ((TextBlock)gridArticulosImprimir.Columns[0].GetCellContent(item)).Text;
            string cantidad = ((TextBlock)gridArticulosImprimir.Columns[3].GetCellContent(item)).Text;

            modCondicionesReporte condiciones = new modCondicionesReporte();
            if (nombreDocumento == "")
                condiciones = bd.condicionesEtiquetas(id, idReporte, cantidad, "");
            else
                condiciones = bd.condicionesEtiquetas(id, idReporte, cantidad, nombreDocumento);

            await imprimirVistaPrevia(condiciones, datosDesglose);
        }

        /// <summary>
        /// The WebView2 environment is created only on the first call; --kiosk-printing makes
        /// Chromium print without showing the print dialog. The navigation wait is taken before
        /// NavigateToString so its completion cannot be missed, and window.print() runs only after
        /// the report HTML has loaded.
        /// </summary>
        private async Task imprimirVistaPrevia(modCondicionesReporte condiciones, DbDataReader datosDesglose)
        {
            if (!impresionConfigurada)
            {
                var opts = new CoreWebView2EnvironmentOptions
                {
                    AdditionalBrowserArguments = "--kiosk-printing"
                };
                CoreWebView2Environment env = await CoreWebView2Environment.CreateAsync("", "", opts);
                await navegadorWeb.EnsureCoreWebView2Async(env);
            }

            var bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            string resultado = bd.formatoImpresionHtml(reporte, condiciones, enumFormatosImpresionDocumentos.tabla, datosDesglose);
            var navegacion = dirLibrerias.clsHelpersWpf.esperarNavegacion(navegadorWeb);
            navegadorWeb.NavigateToString(resultado);
            await navegacion;
            await navegadorWeb.CoreWebView2.ExecuteScriptAsync("window.print();");
            impresionConfigurada = true;
        }

        /// <summary>
        /// Runs the report for all ids and returns its rows for the grid. cantidadTexto is the
        /// quantity argument for condicionesEtiquetas: "1" unless the print configuration returns
        /// "1". In that case it is "Cantidad" when a document name is given and "InventarioGeneral"
        /// otherwise; for example, configuration "1" with an empty nombreDocumento gives
        /// "InventarioGeneral".
        /// </summary>
        private DataTable obtenerDatosImprimir(List<string> ids)
        {
            var condicion = crearCondicion(ids);
            var cantidad = cargarConfiguracionImpresion();
            string cantidadTexto = "1";

            if (cantidad == "1" && nombreDocumento == "")
                cantidadTexto = "InventarioGeneral";

            if (cantidad == "1" && nombreDocumento != "")
                cantidadTexto = "Cantidad";

            var bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);

            efReportes reporte;
            reporte = bd.consultarReportePorUsuario(idReporte, null);
            var condiciones = bd.condicionesEtiquetas(condicion, idReporte, cantidadTexto, "");
            if (nombreDocumento != "")
                condiciones = bd.condicionesEtiquetas(condicion, idReporte, cantidadTexto, nombreDocumento);

            DbDataReader resultado = bd.ejecutarReporte(reporte, condiciones);
            DataTable tabla = new DataTable();
            tabla.Load(resultado);

            // Every column except Copias is made read-only, so the copy count is the only value
            // the grid lets the user edit.
            for (int indice = 0; indice < tabla.Columns.Count; indice++)
            {
                if (tabla.Columns[indice].ColumnName != "Copias")
                    tabla.Columns[indice].ReadOnly = true;
            }

            return tabla;
        }

        /// <summary>
        /// Joins the ids with commas and no spaces: ["7","12","30"] gives "7,12,30", a single id
        /// gives just that id, and an empty list gives an empty string.
        /// </summary>
        private string crearCondicion(List<string> ids)
        {
            string condicion = string.Empty;

            for (int indice = 0; indice < ids.Count; indice++)
            {
                condicion += $"{ids[indice]}";

                if (indice < ids.Count - 1)
                    condicion += ",";
            }

            return condicion;
        }

        /// <summary>
        /// Reads the setting that chooses the quantity mode; records printed for a document use a
        /// separate key from plain records.
        /// </summary>
        private string cargarConfiguracionImpresion()
        {
            var configuracion = "ConfiguracionImpresionEtiquetas";

            if (nombreDocumento != "")
                configuracion = "ConfiguracionImpresionEtiquetasDocumento";

            var bd = new clsCuentasUsuarioEmpresas<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion, true);
            return bd.consultarConfiguracion(configuracion);
        }

        /// <summary>
        /// With no ids the button starts or stops polling depending on the timers. With ids it
        /// shows the design view and prints the list.
        /// </summary>
        private async Task imprimir()
        {
            if(ids.Count == 0)
            {
                // Polling is still active during the pause, when only the pause timer runs; a
                // click in that window stops polling as well.
                if(timerImprimir.IsEnabled || timerPausaImprimir.IsEnabled)
                    await pararLecturaPLC();
                else
                    await iniciarLecturaPLC();

                return;
            }

            vistaHtml(false);
            await aceptar();
        }

        /// <summary>
        /// Collapses both views, then shows the code view or the design view, so exactly one is
        /// visible afterwards.
        /// </summary>
        private void vistaHtml(bool mostrarCodigo)
        {
            ocultarScrolls();

            if (mostrarCodigo)
                scrollCodigo.Visibility = Visibility.Visible;
            else
                scrollDiseno.Visibility = Visibility.Visible;
        }

        private void ocultarScrolls()
        {
            scrollCodigo.Visibility = Visibility.Collapsed;
            scrollDiseno.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the message in the DialogHost named "ucDialogo" and completes only when that
        /// dialog is closed.
        /// </summary>
        private async Task mostrarMensaje(string mensaje)
        {
            ucMensaje msj = new ucMensaje();
            msj.Message.Text = mensaje;
            await DialogHost.Show(msj, "ucDialogo");
        }

        /// <summary>
        /// One poll. The read timer is stopped and the pause timer started first, so no further
        /// tick starts a second read while this one is handled. If anything below throws, polling
        /// still resumes when the pause timer fires.
        /// </summary>
        private async Task lecturaPLC()
        {
            await pausarLecturaPLC();

            modEtiquetaPlc etiqueta = new modEtiquetaPlc();
            etiqueta.Nombre = cnfPLCNombreEtiquetaComparacion.Valor;
            etiqueta.Tipo = cnfPLCTipoEtiquetaComparacion.Valor;

            // No match: polling resumes at once with the read timer, without waiting for the
            // pause.
            if (!clsHelpers.validarEtiquetaPLC(PLC, etiqueta, cnfPLCCriterioEtiqueta.Valor, cnfPLCValorEtiquetaComparacion.Valor))
            {
                await iniciarLecturaPLC();
                return;
            }

            // Only the ListadoArticulos report is handled in this flow; with any other report the
            // first match stops polling without printing.
            if (reporte.Id != "ListadoArticulos")
            {
                await pararLecturaPLC();
                return;
            }

            var bd = new clsDocumentos<efArticulos>(App.SessionConexiones, App.SessionModeloSesion);

            string textoCopiado = cnfPLCTextoCopiado.Valor;
            // Imports the template over the PLC connection in the mode that only adds new records.
            // The last article is then taken as the one to print, and its Codigo drives the report
            // conditions.
            bd.importarTexto(textoCopiado, "articulos", "Solo agregar nuevos registros", PLC);
            efArticulos dato = bd.consultarUltimo("articulos");
            var bdReporte = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);

            modCondicionesReporte condiciones = bdReporte.configurarCondiciones(dato.Codigo, reporte.Id, "", "");
            DbDataReader datosDesglose = bdReporte.ejecutarReporte(reporte, condiciones);

            vistaHtml(false);
            // The pause timer started at the top is still running, so after this print the next
            // read waits for the pause interval.
            await imprimirVistaPrevia(condiciones, datosDesglose);
        }

        /// <summary>
        /// Running state: read timer on, pause timer off, and the button shows DETENER with an
        /// indeterminate progress indicator.
        /// </summary>
        private async Task iniciarLecturaPLC()
        {
            timerImprimir.Start();
            timerPausaImprimir.Stop();
            btnAceptar.Content = "DETENER";
            ButtonProgressAssist.SetIsIndeterminate(btnAceptar, true);
        }

        /// <summary>
        /// Paused state: only the pause timer runs, and the button keeps its running look.
        /// </summary>
        private async Task pausarLecturaPLC()
        {
            timerImprimir.Stop();
            timerPausaImprimir.Start();
        }

        /// <summary>
        /// Stopped state: both timers off and the button back to INICIAR.
        /// </summary>
        private async Task pararLecturaPLC()
        {
            timerImprimir.Stop();
            timerPausaImprimir.Stop();
            btnAceptar.Content = "INICIAR";
            ButtonProgressAssist.SetIsIndeterminate(btnAceptar, false);
        }

        #region EVENTOS

        /// <summary>
        /// Any error from a print or a polling toggle is swallowed here, so such failures leave
        /// neither a message nor a log entry.
        /// </summary>
        private async void btnAceptar_Click(object sender, RoutedEventArgs e)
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
        /// Stops polling; in list mode it only resets the button.
        /// </summary>
        private async void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            await pararLecturaPLC();
        }

        /// <summary>
        /// F5 prints. The dialog close command runs after every key, not only F5, and also after a
        /// failed print.
        /// </summary>
        private async void lstListaClientes_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.F5)
                    await imprimir();
            }
            catch (Exception)
            {
            }

            DialogHost.CloseDialogCommand.Execute(this, this);
        }

        /// <summary>
        /// Saves the setting tied to the TextBox that raised the event, chosen by its Name.
        /// Failures, including a sender that is not a TextBox, are logged and shown.
        /// </summary>
        private async void configuraciones_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var control = sender as TextBox;
                guardarConfiguraciones(control.Name);
            }
            catch(Exception ex)
            {
                logger.Error(ex, "configuraciones_TextChanged");
                await mostrarMensaje(ex.Message);
            }
        }

        /// <summary>
        /// Same as the TextBox handler, for the ComboBox settings.
        /// </summary>
        private async void configuraciones_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var control = sender as ComboBox;
                guardarConfiguraciones(control.Name);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "configuraciones_SelectionChanged");
                await mostrarMensaje(ex.Message);
            }
        }

        /// <summary>
        /// Chooses the action by the button's Name. The design button goes through imprimir, so in
        /// PLC mode it toggles polling rather than printing.
        /// </summary>
        private async void btnVistas_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var btn = sender as Button;

                switch (btn.Name)
                {
                    case "btnCodigoHtml":
                        vistaHtml(true);
                        break;

                    case "btnDiseñoHtml":
                        await imprimir();
                        break;

                    case "btnHTML":
                        // Opens the HTML editor for the loaded report as a dialog.
                        ucEditorHtml editor = new ucEditorHtml(reporte);
                        await DialogHost.Show(editor, "ucDialogo");
                        break;

                    default:
                        break;
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Errors from a poll are logged and shown, and the pause timer left running by lecturaPLC
        /// then restarts polling.
        /// </summary>
        private async void timerImprimir_Tick(object sender, EventArgs e)
        {
            try
            {
                await lecturaPLC();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "timerImprimir_Tick");
                await mostrarMensaje(ex.Message);
            }
        }

        /// <summary>
        /// Ends a pause by returning to the running state.
        /// </summary>
        private async void timerPausaImprimir_Tick(object sender, EventArgs e)
        {
            try
            {
                await iniciarLecturaPLC();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "timerPausaImprimir_Tick");
                await mostrarMensaje(ex.Message);
            }
        }
        #endregion
    }
}
