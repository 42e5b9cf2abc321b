/*
 * Lets the user search the rows of a stored report and pick one or more of them inside a dialog
 * host. The constructor loads the report definition by id, runs it with the starting text and
 * binds the result to the grid; later searches (button, Enter in the box, F3) rerun it with the
 * current text. After each query a web-download button appears until the five-second timer hides
 * it; pressing it synchronizes remote records and queries again. Accepting by button, Enter in the
 * grid or a cell double-click collects the selected Id values, sets aceptado and closes the
 * dialog, while handler errors appear in a snackbar.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using libOpravy;
using MaterialDesignThemes.Wpf;
using System.Windows;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for ucBusquedas.xaml
    /// </summary>
    public partial class ucBusquedas : UserControl
    {   
        /// <summary>
        /// Loaded once in inicializarValores and reused by every query and by the web
        /// synchronization.
        /// </summary>
        private efReportes reporte;
        private bool esBaseDatosGeneral;
        private string valorVariable;
        /// <summary>
        /// Limits how long the web-download button stays visible after a query.
        /// </summary>
        private DispatcherTimer timerBuscarAvanzado = new DispatcherTimer();

        /// <summary>
        /// Callers read aceptado and elementosSeleccionados after the dialog closes;
        /// elementosSeleccionados stays null until an accept happens.
        /// </summary>
        public bool aceptado { get; set; } = false;
        public List<string> elementosSeleccionados { get; set; } 

        /// <summary>
        /// Static, so it is shared by every instance; mostrarSnackBar replaces it with the snackbar
        /// of whichever instance last showed a message.
        /// </summary>
        public static Snackbar Snackbar = new Snackbar();

        public ucBusquedas(string idReporte, string textoBusqueda, string valorVariable = "", bool esBaseDatosGeneral = false)
        {
            InitializeComponent();
            inicializarValores(idReporte, textoBusqueda, valorVariable,esBaseDatosGeneral);
        }

        private void inicializarValores(string idReporte, string textoBusqueda, string valorVariable, bool esBaseDatosGeneral)
        {
            // An empty report id skips all setup, leaving reporte null, the grid empty and the
            // timer without a handler.
            if (idReporte == "") return;
            this.esBaseDatosGeneral = esBaseDatosGeneral;
            this.valorVariable = valorVariable;
            timerBuscarAvanzado.Tick += timerBuscarAvanzado_Tick;
            // With a five-second interval, the first Tick after Start hides the button.
            timerBuscarAvanzado.Interval = new TimeSpan(0, 0, 0, 5);

            clsReportes<efReportes> bdReportes = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            reporte = bdReportes.consultar(idReporte);
            txtBuscar.Text = textoBusqueda;
            consultarDatos();
        }

        private void consultarDatos()
        {
            clsReportes<efReportes> reporte = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            
            // The grid is bound directly to the reader returned for the current search text,
            // valorVariable and database choice.
            DbDataReader res = reporte.ejecutarReporte(this.reporte, txtBuscar.Text, valorVariable, esBaseDatosGeneral);
            gridListado.ItemsSource = res;

            mostrarBuscarAvanzado();

            // Selecting and focusing the search text lets the user type a new search over the old
            // one right away.
            txtBuscar.SelectAll();
            txtBuscar.Focus();

        }

        private void mostrarBuscarAvanzado() {
            timerBuscarAvanzado.Start();
            btnBuscarAvanzado.Visibility = Visibility.Visible;
        }
        private void ocultarBuscarAvanzado() {
            timerBuscarAvanzado.Stop();
            btnBuscarAvanzado.Visibility = Visibility.Collapsed;
        }

        private void descargarDatosWeb()
        {
            clsCatalogosCuentas<efUsuarios> cClientes = new clsCatalogosCuentas<efUsuarios>(App.SessionConexiones, App.SessionModeloSesion);
            // Synchronization uses the current search text, and the local query then reruns so
            // downloaded rows appear in the grid.
            cClientes.sincronizar(reporte,txtBuscar.Text, esBaseDatosGeneral, App.SessionRutasApi);
            consultarDatos();
            // Must follow consultarDatos, which shows the button again; reversing the two calls
            // would leave the button visible.
            ocultarBuscarAvanzado();
        }

        private void llenarElementosSeleccionados()
        {
            // A new list on each call, so the result reflects only the current selection. Each
            // selected row is read as a DbDataRecord and its Id column is taken as text.
            elementosSeleccionados = new List<string>();
            foreach(object o in gridListado.SelectedItems)
            {
                DbDataRecord a = (DbDataRecord)o;

                string id = a["Id"].ToString();
                string descripcion = a["Descripcion"].ToString();

                elementosSeleccionados.Add(id);
            }
        }

        private void mostrarSnackBar(string Mensaje)
        {
            try {
                // If the snackbar has no message queue, the null-conditional drops the message;
                // any exception is swallowed so that reporting an error cannot raise another one.
                ListadoSnackbar.MessageQueue?.Enqueue(Mensaje);
                Snackbar = ListadoSnackbar;
            }
            catch
            {

            }
        }

        private void aceptar()
        {
            llenarElementosSeleccionados();
            aceptado = true;
            // The selection and flag are set before the close command, so code reacting to the
            // dialog closing already sees them.
            DialogHost.CloseDialogCommand.Execute(this, this);
        }

        private void btnBuscar_Click(object sender, RoutedEventArgs e)
        {
            try {
                consultarDatos();

            } catch (Exception ex) { mostrarSnackBar(ex.Message); }
        }

        private void gridListado_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only double-clicks that the helper recognizes as being on a data cell accept;
                // others are ignored.
                if (dirLibrerias.clsHelpersWpf.esCeldaDataGrid(e))
                    aceptar();
            }
            catch (Exception ex) { mostrarSnackBar(ex.Message); }
        }

        private void txtBuscar_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                    consultarDatos();
            }
            catch (Exception ex) { mostrarSnackBar(ex.Message); }
        }

        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                aceptar();
            }
            catch (Exception ex) { mostrarSnackBar(ex.Message); }
        }

        private void gridListado_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if(e.Key == Key.Enter)
                    aceptar();
            }
            catch (Exception ex) { mostrarSnackBar(ex.Message); }
        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.F3)
                    consultarDatos();
            }
            catch (Exception ex) { mostrarSnackBar(ex.Message); }
        }

        private void btnBuscarAvanzado_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                descargarDatosWeb();
            }
            catch (Exception ex) { mostrarSnackBar(ex.Message); }
        }

        private void timerBuscarAvanzado_Tick(object sender, EventArgs e)
        {
            try
            {
                // Each tick hides the button and stops the timer, so it fires once per query.
                ocultarBuscarAvanzado();
            }
            catch (Exception ex) { mostrarSnackBar(ex.Message); }
        }
    }
}
