/*
 * Edits a report definition and its list of fields. On construction, the category list is filled
 * and the field list is read when an id is given. The report is then loaded, or a new one kept,
 * and bound as DataContext, with its fields shown in gridCamposReportes. Pressing F3 in the SQL
 * box opens search popups: the first writes a SELECT template for a chosen table, and the second
 * replaces its asterisk with the chosen fields. Saving uses idInicial to choose between adding and
 * editing. Fields are added, edited or deleted through popups and clsReportes, and every handler
 * sends exceptions to the parent's manejoError.
 */
using dirLibrerias;
using libOpravy;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using WPF_TorlaVex.ucPopups;

namespace WPF_TorlaVex
{
    public partial class ucDatosReporte : UserControl
    {
        /// <summary>
        /// Because this is static, one Snackbar instance is shared by every ucDatosReporte.
        /// </summary>
        public static Snackbar Snackbar = new Snackbar();
        private bool inicializandoConfiguraciones = false;
        private readonly winPrincipal winPadre;
        private efReportes reporte = new efReportes();
        private List<efReportesCampos> listaReportesCampos = new List<efReportesCampos>();
        /// <summary>
        /// Empty while the report has not been stored. guardar replaces it with the id returned by
        /// agregar, after which saves become edits and the field popups receive a real id.
        /// </summary>
        private string idInicial = string.Empty;
        /// <summary>
        /// Set by the table search and passed to the field search. It stays empty when no table was
        /// picked in this control, for example when an existing report is opened.
        /// </summary>
        private string nombreTabla = string.Empty;

        public ucDatosReporte(winPrincipal winPadre, string id = "")
        {
            this.winPadre = winPadre;
            idInicial = id;
            InitializeComponent();
            inicializarValores();
        }

        private void consultarFormatoImpresion()
        {
            winPopUp popup = new winPopUp("ACEPTAR");
            clsReportes<efReportes> clsReportes = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            // Reads the report again from the database by its Id and hands that copy, not the
            // bound instance, to the HTML editor.
            efReportes tempReporte = clsReportes.consultar(reporte.Id);

            ucEditorHtml contenido = new ucEditorHtml(tempReporte, popup);
            popup.crearVentana("Detalle Formato", contenido);
            popup.ShowDialog();
        }

        private void inicializarConfiguraciones()
        {
            inicializandoConfiguraciones = true;
            txtNombreReporte.Text = reporte.Nombre;

            inicializandoConfiguraciones = false;
        }

        private void inicializarValores()
        {
            cmbCategoria.Items.Add("Reportes");
            cmbCategoria.Items.Add("Impresiones");
            cmbCategoria.Items.Add("Etiquetas");
            cmbCategoria.Items.Add("Listados");
            cmbCategoria.Items.Add("Busquedas");

            // Fields are only queried for an existing report; a new report starts with the empty
            // list.
            if (idInicial != "")
            {
                clsReportes<efReportesCampos> clsReportes = new clsReportes<efReportesCampos>(App.SessionConexiones, App.SessionModeloSesion);
                listaReportesCampos = clsReportes.consultarCampos(idInicial);
            }

            // consultarRegistro must run first, because inicializarConfiguraciones reads
            // reporte.Nombre from the loaded record.
            consultarRegistro(idInicial);
            inicializarConfiguraciones();

            // Clearing ItemsSource before assigning the same list again makes the grid rebuild its
            // rows, since a plain List raises no change notifications.
            gridCamposReportes.ItemsSource = null;
            gridCamposReportes.ItemsSource = listaReportesCampos;
        }

        private void aceptar()
        {
            // If guardar throws, regresar is not reached and the exception goes to the click
            // handler.
            this.guardar();
            this.regresar("Listado Reportes");
        }

        private void guardar()
        {
            clsCatalogos<efReportes> clsCatalogos = new clsCatalogos<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            if (idInicial == "")
                idInicial = clsCatalogos.agregar(reporte);
            else
                clsCatalogos.editar(reporte);
        }

        private void consultarRegistro(string id)
        {
            if (id == "")
            {
                DataContext = reporte;
            }
            else
            {
                clsCatalogos<efReportes> clsCatalogos = new clsCatalogos<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
                reporte = clsCatalogos.consultar(id);
                DataContext = reporte;
            }
        }

        private async Task buscarTablasCampos()
        {
            // F3 works in two steps. With empty SQL text it offers tables and writes a query
            // template; once text exists, it offers the fields of nombreTabla.
            if (txtInstruccionSql.Text == "")
                await busquedaTablasReportes();
            else await busquedaCamposReportes();
        }

        private async Task busquedaTablasReportes()
        {
            winPopUp winPopUp = new winPopUp("ACEPTAR");
            ucBusquedas popUp = new ucBusquedas("BusquedaTablasReportes", "", "");
            winPopUp.crearVentana("vistaImpresion", popUp);
            winPopUp.ShowDialog();

            if (popUp.aceptado)
            {
                winPopUp.Close();
                // Only the first selected table is used.
                if (popUp.elementosSeleccionados.Count > 0)
                {
                    nombreTabla = popUp.elementosSeleccionados[0];
                    // Example: picking Clientes gives "SELECT [CAMPOAGRUPAR] * FROM Clientes WHERE
                    // Estatus=1 ...", with the bracketed placeholders left in the text.
                    this.txtInstruccionSql.Text = "SELECT [CAMPOAGRUPAR] * FROM " + nombreTabla + " WHERE Estatus=1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]";
                }
            }
        }

        private async Task busquedaCamposReportes()
        {
            winPopUp winPopUp = new winPopUp("ACEPTAR");
            ucBusquedas popUp = new ucBusquedas("BusquedaCamposReportes", "", nombreTabla);
            winPopUp.crearVentana("vistaImpresion", popUp);
            winPopUp.ShowDialog();
            string campos = string.Empty;

            if (popUp.aceptado)
            {
                winPopUp.Close();
                foreach (string campo in popUp.elementosSeleccionados)
                    campos = campos + campo + ",";
            }

            // Example: selecting Id and Nombre builds "Id,Nombre,", the last comma is cut, and
            // every "*" in the text becomes "Id,Nombre". If nothing is selected or the popup is
            // not accepted, the text is unchanged.
            if (campos.Length > 0)
                this.txtInstruccionSql.Text = this.txtInstruccionSql.Text.Replace("*", campos.Substring(0, campos.Length - 1));
        }

        private async Task agregarCampoReporte()
        {
            // A new report is saved first, so the field popup receives the id that agregar
            // returned.
            if (idInicial == "")
                guardar();

            winPopUp popup = new winPopUp("ACEPTAR");
            global::ucPopups.ucCamposReporte contenido = new global::ucPopups.ucCamposReporte(idInicial, popup, this.winPadre);
            if (!popup.existeVentana("reportesCampos"))
                popup.crearVentana("reportesCampos", contenido);
            popup.ShowDialog();
        }

        private async Task editarCampoReporte()
        {
            // With no row selected, SelectedIndex is -1 and the list indexer throws; the calling
            // handler passes that exception to manejoError.
            int idSeleccionado = gridCamposReportes.SelectedIndex;
            efReportesCampos datoEdicion = listaReportesCampos[idSeleccionado];
            winPopUp popup = new winPopUp("ACEPTAR");
            global::ucPopups.ucCamposReporte contenido = new global::ucPopups.ucCamposReporte(idInicial, popup, this.winPadre, datoEdicion);
            if (!popup.existeVentana("reportesCampos"))
                popup.crearVentana("reportesCampos", contenido);
            popup.ShowDialog();
        }

        private void eliminarCampoReporte()
        {
            int idEliminar = gridCamposReportes.SelectedIndex;
            efReportesCampos registroEliminar = listaReportesCampos[idEliminar];
            clsReportes<efReportesCampos> bdReportesCampos = new clsReportes<efReportesCampos>(App.SessionConexiones, App.SessionModeloSesion);
            // The record is deleted in the database before it leaves the local list. The grid is
            // then rebound the same way as in inicializarValores.
            bdReportesCampos.eliminar(registroEliminar);
            listaReportesCampos.Remove(registroEliminar);
            gridCamposReportes.ItemsSource = null;
            gridCamposReportes.ItemsSource = listaReportesCampos;
        }

        private void regresar(string nombreVentana = "")
        {
            // An empty name falls back to the parent window's tituloVentanaAnterior.
            if (nombreVentana == "")
                nombreVentana = winPadre.tituloVentanaAnterior;
            bool existe = this.winPadre.existeVentana(nombreVentana);
        }

        private void buttonConfiguraciones_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                popUpConfiguraciones.IsOpen = true;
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

        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                aceptar();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private async void txtInstruccionSql_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only F3 starts the search; other keys are not handled here.
                if (e.Key == Key.F3)
                    await buscarTablasCampos();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private async void gridCamposReportes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The editor opens only for double-clicks that esCeldaDataGrid accepts as being on
                // a cell.
                if (clsHelpersWpf.esCeldaDataGrid(e))
                    await editarCampoReporte();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private async void btnAgregarCampoReporte_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await agregarCampoReporte();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private async void btnEditarCampoReporte_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await editarCampoReporte();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void btnEliminarCampoReporte_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                eliminarCampoReporte();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void btnRegresar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                regresar("Listado Reportes");
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
    }
}
