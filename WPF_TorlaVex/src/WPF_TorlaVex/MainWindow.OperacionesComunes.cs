/*
 * Common operations of the main window: switching the theme, queueing snackbar messages, running
 * the sync services, opening document and print-preview tabs, and importing catalogs from
 * headquarters. The import buttons call sincronizarDesdeSucursal once per table, then refresh the
 * matching local registry data, with the sync flag set for the whole run. Import dialogs report
 * back through App.SessionBotonDialogo and App.SessionResultadoDialogo, which are read and then
 * reset here.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WPF_TorlaVex.ucPopups;

namespace WPF_TorlaVex
{
    public partial class MainWindow : Window
    {
        private void ModifyTheme(bool isDarkTheme)
        {
            PaletteHelper paletteHelper = new PaletteHelper();
            ITheme theme = paletteHelper.GetTheme();

            // Changes only the base theme. The other palette settings come from the current theme
            // and are written back unchanged.
            theme.SetBaseTheme(isDarkTheme ? Theme.Dark : Theme.Light);
            paletteHelper.SetTheme(theme);
        }
        public void MostrarSnackBar(String Mensaje)
        {
            try
            {
                // Messages queue and show one after another. Without a message queue, nothing is
                // shown and no error is raised.
                MainSnackbar.MessageQueue?.Enqueue(Mensaje);
                Snackbar = MainSnackbar;
            }
            catch
            {

            }
        }
        private async Task sincronizarCorreos()
        {
        }
        private async Task sincronizarDatos()
        {
            // Uploads local data first and then downloads, so the download brings back the state
            // after this terminal's changes.
            await sync.SincronizarDatos();
            await sync.descargarDatos();
        }
        private async Task sincronizarSoloArticulos() 
        {
            await sync.sincronizarSoloArticulos();
        }
        public async Task consultarDocumentos(string nombreDocumento, List<string> listaId)
        {
            foreach (string id in listaId)
                await CrearFicha(nombreDocumento + " " + id, new ucDocumento(nombreDocumento, id, true));
        }
        public async Task consultarDocumentos(string nombreDocumento, List<List<libOpravy.efDocumento>> gruposDocumentos)
        {
            foreach (var grupo in gruposDocumentos)
                await CrearFicha(nombreDocumento, new ucDocumento(grupo));
        }
        public async Task crearFichaImpresion(List<string> _ids, string _idReporte, string _nombreDocumento = "")
        {
            // Not deduplicated: each call adds a new print-preview tab.
            await CrearFicha("Impresión de etiquetas", new ucImpresionPrevia(_ids, _idReporte, _nombreDocumento));
        }
        private void DemoItemsSearchBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var menu = new List<string>();
        }
        private async void BtnSincronizarArticulosMatriz_Click(object sender, RoutedEventArgs e)
        {
            iniciarSincronizacion();
            try
            {
                await sincronizarDesdeSucursal("articulos");
                // The local registry refresh runs only if the import did not throw.
                Registro.actualizarArticulos(false);
            }
            catch (Exception)
            {
            }
            terminarSincronizacion();
        }
        private async void BtnSincronizarClientesMatriz_Click(object sender, RoutedEventArgs e)
        {
            iniciarSincronizacion();
            try
            {
                await sincronizarDesdeSucursal("clientes");
                Registro.actualizarClientes();
            }
            catch (Exception)
            {
            }
            terminarSincronizacion();
        }
        private async void BtnSincronizarProveedoresMatriz_Click(object sender, RoutedEventArgs e)
        {
            iniciarSincronizacion();
            try
            {
                await sincronizarDesdeSucursal("proveedores");
                Registro.actualizarProveedores();
            }
            catch (Exception)
            {
            }
            terminarSincronizacion();
        }
        private async void BtnSincronizarDatosMatriz_Click(object sender, RoutedEventArgs e)
        {
            iniciarSincronizacion();
            try
            {
                // Each table opens its own authentication dialog, in order. The three registry
                // refreshes run only after all three imports finish without an exception.
                await sincronizarDesdeSucursal("articulos");
                await sincronizarDesdeSucursal("clientes");
                await sincronizarDesdeSucursal("proveedores");
                Registro.actualizarArticulos(false);
                Registro.actualizarClientes();
                Registro.actualizarProveedores();
            }
            catch (Exception)
            {
            }
            terminarSincronizacion();
        }
        private async Task sincronizarDesdeSucursal(string nombreTabla)
        {
            libOpravy.modSesion sesion = new libOpravy.modSesion();
            ucUsuarioAutenticacion importacion = new ucUsuarioAutenticacion(sesion, nombreTabla);
            await DialogHostEx.ShowDialog(this, importacion);
            // An empty button value means the dialog closed without a choice, so no message is
            // shown and the fields are left as they are.
            if (App.SessionBotonDialogo == "") return;

            // Any result other than the text "false" counts as success. Both outcomes clear the
            // two session fields for the next dialog.
            if (App.SessionResultadoDialogo != "false")
            {
                MostrarSnackBar("Datos importados correctamente");
                App.SessionResultadoDialogo = "";
                App.SessionBotonDialogo = "";
            }
            else
            {
                MostrarSnackBar("No se pudieron importar los datos");
                App.SessionResultadoDialogo = "";
                App.SessionBotonDialogo = "";
            }
        }
    }
}
