/*
 * Shows a grid of report rows for a list of ids and, on accept, prints them one by one through the
 * navegadorWeb WebView2 control. The constructor stores the ids, report id and optional document
 * name, then fills the grid from a report whose format id depends on a stored print setting. On
 * accept, each grid row's id and quantity cells become the conditions for one HTML rendering,
 * which is loaded into the browser and passed to window.print() before the next row starts.
 */
using Microsoft.Web.WebView2.Wpf;
using NLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for ucImpresionPrevia.xaml
    /// </summary>
    public partial class ucImpresionPrevia : UserControl
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private readonly ucListado ucPadre;
        private clsRegistro registro = new clsRegistro();
        private List<string> ids = new();
        private string idReporte = string.Empty;
        /// <summary>
        /// An empty value selects label mode; any other value picks the document print setting and
        /// is passed on to the report conditions.
        /// </summary>
        private string nombreDocumento = string.Empty;

        public ucImpresionPrevia(List<string> _ids, string _idReporte, string _nombreDocumento = "")
        {
            InitializeComponent();
            ids = _ids;
            idReporte = _idReporte;
            nombreDocumento = _nombreDocumento;
            // Runs after the fields are set, because the query reads ids, idReporte and
            // nombreDocumento.
            llenarListados();
        }

        private void llenarListados()
        {
            try
            {  
                DataTable dtImprimir = obtenerDatosImprimir(ids);
                // The grid is bound to the table's DefaultView, and aceptar relies on this when it
                // casts ItemsSource back to DataView.
                gridArticulosImprimir.ItemsSource = dtImprimir.DefaultView;                
            }
            catch(Exception ex)
            {

            }
        }

        private DataTable obtenerDatosImprimir(List<string> ids)
        {
            string condiciones = crearCondicion(ids);
            // Returns the value of one of two stored settings, chosen by whether a document name
            // was given.
            string configuracionImpresion = cargarConfiguracionImpresion();
            string idFormato = "1";//No. formato etiqueta o documento

            // With setting "1" and no document name the format is "InventarioGeneral"; with "1"
            // and a name it is "Cantidad"; any other setting keeps "1".
            if (configuracionImpresion == "1" && nombreDocumento == "")
                idFormato = "InventarioGeneral";

            if (configuracionImpresion == "1" && nombreDocumento != "")
                idFormato = "Cantidad";

            var bdReportes = new libOpravy.clsReportes<libOpravy.efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            var reporte = bdReportes.consultarReportePorUsuario(idReporte);//Numero de reporte            
            var condicionesReportes = bdReportes.condicionesEtiquetas(condiciones, idReporte, idFormato, "");
            // In document mode the conditions are built again with the document name, and the
            // first result is discarded.
            if (nombreDocumento != "")
                condicionesReportes = bdReportes.condicionesEtiquetas(condiciones, idReporte, idFormato, nombreDocumento);

            var etiquetasReporte = bdReportes.ejecutarReporte(reporte, condicionesReportes, false);            
            DataTable dtDatos = new DataTable();
            dtDatos.Load(etiquetasReporte);
            // Every column except "Copias" becomes read-only, so the copy count is the only value
            // the user can change in the grid.
            for (int i = 0; i < dtDatos.Columns.Count; i++)
            {
                if(dtDatos.Columns[i].ColumnName != "Copias")
                    dtDatos.Columns[i].ReadOnly = true;
            }
            return dtDatos;
        }

        /// <summary>
        /// Joins the ids with commas and no spaces, for example ["7","12","30"] gives "7,12,30"; an
        /// empty list gives an empty string.
        /// </summary>
        private string crearCondicion(List<string> ids)
        {
            string condicion = string.Empty;
            for (int i = 0; i < ids.Count; i++)
            {
                condicion += string.Format("{0}", ids[i]);
                if (i < (ids.Count - 1))
                    condicion += ",";
            }
            return condicion;
        }

        private string cargarConfiguracionImpresion()
        {
            var bdPermisos = new libOpravy.clsCuentasUsuarioEmpresas<libOpravy.efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion, true);
            if (nombreDocumento == "")
                return bdPermisos.consultarConfiguracion("ConfiguracionImpresionEtiquetas", "", false);//Etiquetas
            else
                return bdPermisos.consultarConfiguracion("ConfiguracionImpresionEtiquetasDocumento", "", false);//Documentos
        }

        private async void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await aceptar();
            }
            catch (Exception ex)
            {

            }
        }

        private async Task aceptar()
        {
            var bdReportes = new libOpravy.clsReportes<libOpravy.efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            var reporte = bdReportes.consultarReportePorUsuario(idReporte);//Numero de reporte            
            int numero = 0;
            DataTable tabla = new DataTable();
            tabla = ((DataView)gridArticulosImprimir.ItemsSource).ToTable();
            foreach (var item in gridArticulosImprimir.Items)
            {
                // DataGrid virtualizes its rows, so a row that is off screen may have no
                // container; scrolling it into view and forcing layout creates one before its
                // cells are read.
                DataGridRow row = (DataGridRow)gridArticulosImprimir.ItemContainerGenerator.ContainerFromItem(item);
                if (row == null)
                {
                    gridArticulosImprimir.ScrollIntoView(item);
                    gridArticulosImprimir.UpdateLayout();
                    row = (DataGridRow)gridArticulosImprimir.ItemContainerGenerator.ContainerFromItem(item);
                }
                // Reads the displayed text of columns 0 and 3, so it depends on the column order
                // and on those cells being TextBlocks rather than cells in edit mode.
                string id = ((TextBlock)gridArticulosImprimir.Columns[0].GetCellContent(row)).Text;
                string cantidad = ((TextBlock)gridArticulosImprimir.Columns[3].GetCellContent(row)).Text;

                var condicionesReportes = new libOpravy.modCondicionesReporte();
                if(nombreDocumento == "")
                    condicionesReportes = bdReportes.condicionesEtiquetas(id, idReporte, cantidad, "");
                else
                    condicionesReportes = bdReportes.condicionesEtiquetas(id, idReporte, cantidad, nombreDocumento);
                if (numero == 0)
                {
                    await imprimirVistaPrevia(reporte, condicionesReportes);
                }
                else
                {
                    await imprimirVistaPrevia(reporte, condicionesReportes);
                }
                numero++;
            }
        }

        /// <summary>
        /// Renders the report as label HTML, shows it in the browser as a preview, and opens the
        /// print dialog once loading has finished.
        /// </summary>
        private async Task imprimirVistaPrevia(libOpravy.efReportes reporte, libOpravy.modCondicionesReporte condicionesReportes)
        {
            try
            {
                var bdReportes = new libOpravy.clsReportes<libOpravy.efReportes>(App.SessionConexiones, App.SessionModeloSesion);
                string datosFormato = bdReportes.formatoImpresionHtml(reporte, condicionesReportes, libOpravy.enumFormatosImpresionDocumentos.Etiqueta, null, null, false);
                // The wait is obtained before NavigateToString is called, so a navigation that
                // finishes quickly is still observed.
                var navegacion = dirLibrerias.clsHelpersWpf.esperarNavegacion(navegadorWeb);
                navegadorWeb.NavigateToString(datosFormato);//Vista previa de impresion
                await navegacion;
                // Requires CoreWebView2 to be initialized; the print runs on the page just loaded.
                await navegadorWeb.CoreWebView2.ExecuteScriptAsync("window.print();");
            }
            catch (Exception ex)
            {

            }

        }



    }
}
