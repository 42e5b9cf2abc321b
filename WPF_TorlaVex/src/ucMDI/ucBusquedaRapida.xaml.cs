/*
 * Runs a stored report with the typed search text and lists its rows in a grid inside a popup,
 * reading results from each row's "Id" column. The constructor calls inicializarValores, which
 * loads the report, hooks the accept button and the timer, and runs the first query. Every query
 * shows an advanced-search button that the timer hides after five seconds. Clicking that button
 * synchronises data from the web API and queries again. Accepting records the ids of the selected
 * rows and marks the popup as accepted. A double-click either does the same and closes the popup,
 * or, when a parent item id was given, opens a compound-item popup for the clicked row.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using dirLibrerias;
using libOpravy;
using MaterialDesignThemes.Wpf;
using WPF_TorlaVex;

namespace ucMDI
{
    /// <summary>
    /// Lógica de interacción para ucBusquedaRapida.xaml
    /// </summary>
    public partial class ucBusquedaRapida : UserControl
    {
        /// <summary>
        /// Null until the first accept, then replaced by a new list holding the "Id" of every
        /// selected row.
        /// </summary>
        public List<string>? idSeleccionados;
        /// <summary>
        /// This field and the ones after it, up to winPadre, are assigned only in
        /// inicializarValores and only when idReporte is non-empty.
        /// </summary>
        private efReportes reporteConsultado;
        private bool esBDGeneral;
        private string valorVariable;
        private winPopUp winPadre;
        private winPrincipal winPrincipal;
        /// <summary>
        /// Hides the advanced-search button again once its interval passes after a query.
        /// </summary>
        System.Windows.Threading.DispatcherTimer tiempoBusquedaAvanzado = new();
        string idArticuloPadre = string.Empty;

        public ucBusquedaRapida(string idReporte, winPopUp winPadre, string textoBuscado, string valorVariable = "", bool esBDGeneral = false, string idArticuloPadre = "", winPrincipal? winPrincipal = null)
        {
            InitializeComponent();
            this.idArticuloPadre = idArticuloPadre;
            // Only the compound-item path uses winPrincipal, so callers that never pass
            // idArticuloPadre can leave it null.
            this.winPrincipal = winPrincipal!;
            inicializarValores(idReporte, winPadre, textoBuscado, valorVariable, esBDGeneral);
        }

        string consultarElementoSeleccionado()
        {
            // Uses the grid's current row, the one that has focus, which is the row just
            // double-clicked; rows are DbDataRecord items produced by the report query.
            DbDataRecord recordSeleccionado = (DbDataRecord)gridListado.CurrentItem;
            string? valor = recordSeleccionado["Id"].ToString();

            if (valor is null)
                throw new System.Exception("Falta el campo Id en este listado");

            return valor;
        }

        void editarArticuloCompuesto()
        {
            // The clicked row's id becomes idArticulo of a new compound item; the empty first
            // argument makes ucArticulosCompuestos create rather than edit.
            string idArticulo = consultarElementoSeleccionado();
            // Only one compound-item window is opened at a time; if one exists, no new control is
            // created.
            if (winPadre.existeVentana("ArticuloCompuesto"))
                return;

            ucArticulosCompuestos articuloCompuesto = new ucArticulosCompuestos("", idArticuloPadre, winPadre, winPrincipal, idArticulo);
            winPadre.crearVentana("ArticuloCompuesto", articuloCompuesto);
        }

        void descargarDatosWeb()
        {
            clsCatalogosCuentas<efUsuarios> objCatalogosCuentas = new(App.SessionConexiones!, App.SessionModeloSesion!);
            // The report, the search text and the database flag decide what is synchronised; the
            // grid is then re-queried so downloaded rows appear, and the button is hidden.
            objCatalogosCuentas.sincronizar(reporteConsultado, txtBuscar.Text, esBDGeneral, App.SessionRutasApi!);
            consultarDatos();
            ocultarBuscarAvanzado();
        }

        void ocultarBuscarAvanzado()
        {
            // Stopping the timer as well keeps a pending tick from acting after the button has
            // already been hidden by a download.
            tiempoBusquedaAvanzado.Stop();
            btnBuscarAvanzado.Visibility = Visibility.Hidden;
        }

        private void tiempoBusquedaAvanzado_Tick(object? sender, EventArgs e)
        {
            ocultarBuscarAvanzado();
        }

        void aceptar()
        {
            llenarElementosSeleccionados();
            // This only sets the popup's flag and does not close it; the double-click path closes
            // the popup itself.
            winPadre.aceptado = true;
        }

        void llenarElementosSeleccionados()
        {
            // A new list each time, so ids from an earlier accept are dropped.
            idSeleccionados = new();

            foreach (var elemento in gridListado.SelectedItems)
            {
                DbDataRecord recordSeleccionado = (DbDataRecord)elemento;
                string idSeleccionado = recordSeleccionado["Id"].ToString()!;
                idSeleccionados.Add(idSeleccionado);
            }
        }

        void mostrarBuscarAvanzado()
        {
            tiempoBusquedaAvanzado.Start();
            btnBuscarAvanzado.Visibility = Visibility.Visible;
        }

        void consultarDatos()
        {
            clsReportes<efReportes> objReportes = new(App.SessionConexiones!, App.SessionModeloSesion!);
            // The query result is bound straight to the grid; valorVariable and esBDGeneral come
            // from construction and do not change.
            var data = objReportes.ejecutarReporte(reporteConsultado, txtBuscar.Text, valorVariable, esBDGeneral);
            gridListado.ItemsSource = data;

            mostrarBuscarAvanzado();
        }

        void inicializarValores(string idReporte, winPopUp winPadre, string textoBuscado, string valorVariable, bool esBDGeneral)
        {
            //Comprobamos que haya datos en la variable de clases
            if (idReporte == "")
                return;

            winPadre.btnAceptar.Click += BtnAceptar_Click;
            tiempoBusquedaAvanzado.Tick += tiempoBusquedaAvanzado_Tick;
            // Five seconds: the advanced-search button stays visible for this long after each
            // query.
            tiempoBusquedaAvanzado.Interval = new TimeSpan(0, 0, 5);
            this.esBDGeneral = esBDGeneral;
            this.winPadre = winPadre;
            this.valorVariable = valorVariable;

            clsReportes<efReportes> objConsultarReporte = new(App.SessionConexiones!, App.SessionModeloSesion!);
            reporteConsultado = objConsultarReporte.consultar(idReporte);

            txtBuscar.Text = textoBuscado;

            consultarDatos();
        }

        private void btnBuscarAvanzado_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                descargarDatosWeb();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void BtnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Accept with no selected rows does nothing, leaving idSeleccionados and aceptado
                // unchanged.
                if (gridListado.SelectedItems.Count > 0)
                    aceptar();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void btnBuscar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                consultarDatos();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void gridListado_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Double-clicks outside a data cell, such as on headers, are ignored.
                if (clsHelpersWpf.esCeldaDataGrid(e))
                {
                    //Aceptamos y cerramos la ventana
                    if (idArticuloPadre != "")
                    { 
                        // The search popup stays open here so the user can pick further rows.
                        editarArticuloCompuesto();
                    }
                    else
                    { 
                        aceptar();
                        winPadre.Close();
                    }

                }
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
    }
}
