/*
 * Shows a grid of label rows for the given ids and prints them through an embedded WebView2
 * browser. The constructor reads the two label format settings first, because cargarReporte uses
 * those values as report ids to load the two report definitions; it then hooks the parent popup's
 * accept button and fills the grid. Grid data comes from obtenerDatosImprimir, which joins the ids
 * with commas, picks a print mode from a stored setting and runs the report, leaving only the
 * Copias column editable. On accept, the grid's current rows are rendered to HTML with the chosen
 * report and loaded into the browser, and window.print() runs once navigation has been awaited.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using libOpravy;
namespace WPF_TorlaVex.ucPopups
{
    /// <summary>
    /// Interaction logic for ucEtiquetas.xaml
    /// </summary>
    public partial class ucEtiquetas : UserControl
    {
        /// <summary>
        /// Parent popup window: its accept button triggers printing, and its manejoError receives
        /// exceptions from the click handlers.
        /// </summary>
        winPopUp winPadre;
        List<string> ids = new List<string>();
        string idReporte = string.Empty;
        string nombreDocumento = string.Empty;
        string peso = string.Empty;
        /// <summary>
        /// Put in front of the first row's description when peso is not empty.
        /// </summary>
        decimal totalPeso = 0;
        /// <summary>
        /// Report definitions loaded once in the constructor for the first and second label
        /// formats; imprimirVistaPrevia picks between them by comparing the requested id with
        /// formatoImpresionEtiquetaListado.
        /// </summary>
        efReportes reporte;
        efReportes reporte2;
        modConexionPlc PLC = new modConexionPlc();

        bool inicializarNavegador = false;
        /// <summary>
        /// True only while inicializarConfiguraciones is filling the settings controls.
        /// </summary>
        bool inicializandoConfiguraciones;

        string formatoImpresionEtiquetaListado;
        string numeroCopiasEtiquetasListado;

        string formatoImpresionEtiquetaListado2;
        string numeroCopiasEtiquetasListado2;
        public ucEtiquetas(List<string> _ids,
                        string _idReporte,
                        winPopUp winPadre,
                        string _nombreDocumento = "",
                        string _peso = "",
                        decimal _totalPeso = 0)
        {
            InitializeComponent();
            // Must run before cargarReporte below, since the format ids it reads from
            // configuration are the report ids that get loaded there.
            inicializarConfiguraciones();
            this.winPadre = winPadre;
            // Subscribing to the parent's button makes the popup's accept action print from this
            // control.
            winPadre.btnAceptar.Click += BtnAceptar_Click;
            ids = _ids;
            idReporte = _idReporte;
            reporte = cargarReporte(formatoImpresionEtiquetaListado);
            reporte2 = cargarReporte(formatoImpresionEtiquetaListado2);
            nombreDocumento = _nombreDocumento;
            peso = _peso;
            totalPeso = _totalPeso;
            // An exception while loading is caught inside llenarListados, so the constructor still
            // completes and the grid is left without rows.
            llenarListados();
        }

        void ocultarScrolls()
        {
            scrollCodigo.Visibility = Visibility.Collapsed;
            scrollDiseno.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Exactly one of the two scroll areas ends up visible: the code view when mostrarCodigo is
        /// true, the design view otherwise.
        /// </summary>
        void vistaHtml(bool mostrarCodigo)
        {
            ocultarScrolls();
            if (mostrarCodigo)
            {
                scrollCodigo.Visibility = Visibility.Visible;
            }
            else
            {
                scrollDiseno.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// EnsureCoreWebView2Async is awaited first so CoreWebView2 exists before the page is
        /// loaded and the print script is run.
        /// </summary>
        private async Task imprimirVistaPrevia(modCondicionesReporte condiciones, DbDataReader datosDesglose, string idReporte)
        {
            await navegadorWeb.EnsureCoreWebView2Async(null);
            clsReportes<efReportes> bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            string resultado = string.Empty;
            // An id equal to the first format renders with reporte and format None; any other id
            // renders with reporte2 and Impresion_2.
            if(idReporte == formatoImpresionEtiquetaListado)
                resultado = bd.formatoImpresionHtml(reporte, condiciones, enumFormatosImpresionDocumentos.None, datosDesglose);
            else
                resultado = bd.formatoImpresionHtml(reporte2, condiciones, enumFormatosImpresionDocumentos.Impresion_2, datosDesglose);
            // The wait is obtained before NavigateToString and awaited after it, so window.print()
            // runs only after the helper reports the navigation finished.
            var navegacion = dirLibrerias.clsHelpersWpf.esperarNavegacion(navegadorWeb);
            navegadorWeb.NavigateToString(resultado);
            await navegacion;
            await navegadorWeb.CoreWebView2.ExecuteScriptAsync("window.print();");
        }
        async Task aceptar(string idReporte)
        {
            DataTable tabla = new DataTable();
            // Rows are read back from the grid's DataView, so copy counts the user typed into the
            // Copias column are part of what is printed.
            tabla = ((DataView)gridArticulosImprimir.ItemsSource).ToTable();
            DbDataReader datosDesglose = tabla.CreateDataReader();
            // A new, empty condition object is passed; the rows to print come from datosDesglose.
            modCondicionesReporte condiciones = new modCondicionesReporte();
            await imprimirVistaPrevia(condiciones, datosDesglose, idReporte);
        }

        async Task imprimir(string idReporte)
        {
            // Switches to the design view before the page is rendered and printed.
            vistaHtml(false);
            await aceptar(idReporte);
        }

        /// <summary>
        /// The setting key depends on whether a document name was given; the returned Valor is only
        /// compared with "1" by obtenerDatosImprimir.
        /// </summary>
        string cargarConfiguracionImpresion()
        {
            clsCuentasUsuarioEmpresas<efConfiguraciones> bd = new clsCuentasUsuarioEmpresas<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion, true);
            efConfiguraciones modelo = new efConfiguraciones();
            modelo.Id = "ConfiguracionImpresionEtiquetas";
            if (nombreDocumento != "")
                modelo.Id = "ConfiguracionImpresionEtiquetasDocumento";
            modelo = bd.consultarConfiguracion(modelo);
            return modelo.Valor;
        }
        /// <summary>
        /// Joins the ids with commas and no trailing separator, unquoted: ["7","12","30"] gives
        /// "7,12,30", and an empty list gives an empty string.
        /// </summary>
        string crearCondicion(List<string> ids)
        {
            string condicion = string.Empty;
            for (int i = 0; i < ids.Count; i++)
            {
                condicion += $"{ids[i]}";
                if (i < ids.Count - 1)
                    condicion += ",";
            }
            return condicion;
        }

        /// <summary>
        /// Print mode: setting "1" without a document name gives "InventarioGeneral", "1" with a
        /// document name gives "Cantidad", and any other setting value keeps "1".
        /// </summary>
        DataTable obtenerDatosImprimir(List<string> ids)
        {
            string condicion = crearCondicion(ids);
            string configuracionImpresion = cargarConfiguracionImpresion();
            string idImpresion = "1";
            if (configuracionImpresion == "1" && nombreDocumento == "")
                idImpresion = "InventarioGeneral";
            if (configuracionImpresion == "1" && nombreDocumento != "")
                idImpresion = "Cantidad";
            clsReportes<efReportes> bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            // This local reporte is looked up per user by idReporte and is separate from the
            // reporte and reporte2 fields.
            efReportes reporte = bd.consultarReportePorUsuario(idReporte);
            modCondicionesReporte condiciones = bd.condicionesEtiquetas(condicion, idReporte, idImpresion);
            // With a document name the conditions are built again, passing the name, and replace
            // the first result.
            if(nombreDocumento != "")
                condiciones = bd.condicionesEtiquetas(condicion, idReporte, idImpresion, nombreDocumento);
            DbDataReader datosDesglose = bd.ejecutarReporte(reporte, condiciones);
            DataTable dt = new DataTable();
            dt.Load(datosDesglose);
            // Only the first row changes, so at least one row is expected: with Codigo "A10", peso
            // "05" and totalPeso 3, Codigo becomes "A1005" and Descripcion becomes "3  " followed
            // by the old text.
            if(peso != "")
            {
                dt.Rows[0]["Codigo"] = dt.Rows[0]["Codigo"].ToString() + peso;
                dt.Rows[0]["Descripcion"] = totalPeso.ToString() + "  " + dt.Rows[0]["Descripcion"].ToString();
            }
            // Locks every column except Copias, so the grid allows editing only the number of
            // copies.
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                if (dt.Columns[i].ColumnName != "Copias")
                    dt.Columns[i].ReadOnly = true;
            }
            return dt;
        }

        void llenarListados()
        {
            try
            {
                DataTable dt = new DataTable();
                dt = obtenerDatosImprimir(ids);
                gridArticulosImprimir.ItemsSource = dt.DefaultView;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// If the stored report has an empty FormatoImpresion, the embedded HTML template named
        /// "htmformato" followed by its Categoria is used instead.
        /// </summary>
        efReportes cargarReporte(string idReporte)
        {
            clsReportes<efReportes> bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            efReportes reporte = bd.consultar(idReporte);
            if (reporte.FormatoImpresion == "")
                reporte.FormatoImpresion = clsHelpers.cargarHtmEmbebido($"htmformato{reporte.Categoria}");
            return reporte;
        }

        /// <summary>
        /// Each setting is read with the second argument as its default, then shown in the text box
        /// and copy-count combo of its format.
        /// </summary>
        void inicializarConfiguraciones()
        {
            inicializandoConfiguraciones = true;
            clsCatalogos<efConfiguraciones> cnf = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
            formatoImpresionEtiquetaListado = cnf.consultarConfiguracion("FormatoImpresionEtiquetaListado", "ImpresionEtiquetasArticulos");
            numeroCopiasEtiquetasListado = cnf.consultarConfiguracion("NumeroCopiasEtiquetasListado", "1");
            formatoImpresionEtiquetaListado2 = cnf.consultarConfiguracion("FormatoImpresionEtiquetaListado2", "ImpresionEtiquetasArticulos2");
            numeroCopiasEtiquetasListado2 = cnf.consultarConfiguracion("NumeroCopiasEtiquetasListado2", "1");

            txtFormatoImpresionEtiqueta.Text = formatoImpresionEtiquetaListado;
            // The combo lists the values of enumCopiasEtiquetas, and the stored copy count selects
            // one of them.
            cmbNumeroCopiasEtiquetas.ItemsSource = clsHelpers.valoresEnum<enumCopiasEtiquetas>();
            cmbNumeroCopiasEtiquetas.SelectedValue = numeroCopiasEtiquetasListado;

            txtFormatoImpresionEtiqueta2.Text = formatoImpresionEtiquetaListado2;
            cmbNumeroCopiasEtiquetas2.ItemsSource = clsHelpers.valoresEnum<enumCopiasEtiquetas>();
            cmbNumeroCopiasEtiquetas2.SelectedValue = numeroCopiasEtiquetasListado2;
            inicializandoConfiguraciones = false;
        }

        /// <summary>
        /// Prints whatever page is already loaded in the browser again, without rendering the grid
        /// again.
        /// </summary>
        private async void btnVistaPreviaImpresion_Click(object sender, RoutedEventArgs e)
        {
            try
                {
                    await navegadorWeb.CoreWebView2.ExecuteScriptAsync("window.print();");
                }
                catch (Exception ex)
                {
                    winPadre.manejoError(ex, sender, e);
                }
        }

        #region BOTONES DEL POPUP
        /// <summary>
        /// Accept always passes the first label format, so printing goes through reporte with
        /// format None.
        /// </summary>
        private async void BtnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await imprimir(formatoImpresionEtiquetaListado);
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        #endregion
        private void btnEditarFormatoImpresionEtiqueta2_Click(object sender, RoutedEventArgs e)
        {// no borrar, deja de marcar error
        }

        private void btnEditarFormatoImpresionEtiqueta_Click(object sender, RoutedEventArgs e)
        {// no borrar, deja de marcar error
        }

        private void cmbNumeroCopiasEtiquetas2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {// no borrar, deja de marcar error
        }

        private void cmbNumeroCopiasEtiquetas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {// no borrar, deja de marcar error
        }

        private void cmbPLCTipoEtiquetaComparacion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {// no borrar, deja de marcar error
        }

        private void cmbPLCCriterioEtiqueta_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {// no borrar, deja de marcar error
        }
        private void txtPLCTextoCopiado_TextChanged(object sender, TextChangedEventArgs e)
        {// no borrar, deja de marcar error

        }
        private void txtPLCTiempoCadaLectura_TextChanged(object sender, TextChangedEventArgs e)
        {// no borrar, deja de marcar error
        }
        private void txtPLCTiempoEsperaLecturaNueva_TextChanged(object sender, TextChangedEventArgs e)
        {// no borrar, deja de marcar error
        }

        private void txtPLCNombreEtiquetaComparacion_TextChanged(object sender, TextChangedEventArgs e)
        {// no borrar, deja de marcar error
        }
        private void txtPLCValorEtiquetaComparacion_TextChanged(object sender, TextChangedEventArgs e)
        {// no borrar, deja de marcar error
        }
        private void txtFormatoImpresionEtiqueta2_TextChanged(object sender, TextChangedEventArgs e)
        {// no borrar, deja de marcar error
        }
        private void txtFormatoImpresionEtiqueta_TextChanged(object sender, TextChangedEventArgs e)
        {// no borrar, deja de marcar error
        }
    }
}
