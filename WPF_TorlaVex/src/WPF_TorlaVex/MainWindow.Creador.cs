/*
 * Builds the main window's tabs and looks up validation ids for new documents. CrearFicha is the
 * single place tabs are added: titles containing "Inicio" or "Listado" are found again and
 * reselected, and all other titles always get a new tab whose Uid is the title. The public
 * crearFicha… methods queue CrearFicha on the UI thread at Background priority with the matching
 * content control. EliminarFicha closes a tab, and when the tab held a ucDocumento it looks
 * through the session's current documents and may save those still in capture. The idValidacion…
 * helpers read the "validaciones" catalog and return the first row's Id for a given filter and
 * order, or "" on any failure.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using libOpravy;
using libTimbradoSelvenix;
using MaterialDesignThemes.Wpf;

namespace WPF_TorlaVex
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Takes the tab title and its content control, and reuses or adds a tab as described for
        /// the whole file.
        /// </summary>
        private async Task CrearFicha(string titulo, object contenido)
        {
            int index = 0;
            foreach (TabItem item in tabDocumento.Items)
            {
                index++;
                // The counter is 1-based, so the match index is index - 1. With tabs "Inicio" and
                // "Listado Clientes", asking for "Listado Clientes" stops with index 2 and selects
                // tab 1.
                if((titulo.Contains("Inicio")||titulo.Contains("Listado")) && (item.Uid == titulo))
                {
                    tabDocumento.SelectedIndex = index - 1;
                    return;
                }
            }
            try 
            {
                // The header uses the "ficha" DataTemplate from this window's resources.
                var tabNueva = new TabItem()
                {
                    HeaderTemplate = (DataTemplate)Resources["ficha"],
                };
                
                // Gives the header template both the title and the tab. EliminarFicha expects the
                // close button's Tag to hold this same TabItem.
                EncabezadoTab encabezado = new EncabezadoTab
                {
                    Titulo = titulo,
                    TabItemObj = tabNueva
                };
                tabNueva.Header = encabezado;
                tabNueva.Content = contenido;
                // The Uid holds the title, which is what the reuse check above compares.
                tabNueva.Uid = titulo;
                tabDocumento.Items.Add(tabNueva);
                tabNueva.Focus();
            }
            catch(Exception ex)
            {
                logger.Error(ex, "mainWindow.CrearFicha");
            }
        }
        private async Task crearFichaCapturarSolicitud()
        {
            // The new request uses idValidacionSolicitudCompra, the lowest Id "requisicion"
            // validation row.
            await Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(async () => await CrearFicha("Solicitud Compra", new ucDocumento("requisicion", idValidacionSolicitudCompra()))));
        }
        public async Task crearFichaCapturarDocumentoGeneral(string tituloFicha, string nombreDocumento, string idValidacion)
        {
            // Background priority queues the work after pending input and rendering on the UI
            // thread, and the new tab takes focus once it is added.
            await Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(async () => await CrearFicha(tituloFicha, new ucDocumento(nombreDocumento, idValidacion))));
        }
        public async Task crearFichaCapturarDocumentoClienteVisitado(string tituloFicha, string nombreDocumento, string idValidacion, efClientes cliente)
        {
            await Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(async () => await CrearFicha(tituloFicha, new ucDocumento(nombreDocumento, idValidacion, cliente))));
        }
        public async Task crearFichaCapturarMultiDocumento(string tituloFicha, string nombreDocumento, string idValidacion, List<efClientes> clientes)
        {
            await Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(async () => await CrearFicha(tituloFicha, new ucDocumento(nombreDocumento, idValidacion, clientes))));
        }
        private async Task crearFichaHome()
        {
            // Passes winPadre to the home control as well as this window.
            await Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(async () => await CrearFicha("Inicio", new ucInicio(this, winPadre))));
        }
        private async Task crearFichaHomeCE()
        {
            await Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(async () => await CrearFicha("Inicio", new ucInicioCE(this))));
        }
        private async Task crearFichaVistaImpresion()
        {
            await Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(async () => await CrearFicha("Vista Impresion", new ucListado())));
        }
        public async Task crearFichaGeneralListado(string tituloListado, string nombreListado, MainWindow main)
        {
            // The prefix makes every listing title contain "Listado", so asking for an open
            // listing again selects its tab instead of adding another. For example, "Clientes"
            // becomes "Listado Clientes".
            tituloListado = "Listado " + tituloListado;
            await Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(async () => await CrearFicha(tituloListado, new ucListado(nombreListado, main))));
        }
        private async Task descargaInicial()
        {
            // Sets the sync flag before downloading, so timer syncs and logging out wait.
            iniciarSincronizacion();

            MostrarSnackBar("Descargando datos..");
            try
            {
                await sync.descargarDatos();

                MostrarSnackBar("Datos descargados");
            }
            catch (Exception ex)
            {
                // A failed download is shown only as the exception text. Execution then falls
                // through, so the flag is cleared in both cases.
                MostrarSnackBar(ex.Message);
            }
            
            terminarSincronizacion();
            asignarItems();
        }
        private async void EliminarFicha(object sender)
        {
            try
            {
                var btn = sender as Button;
                var tab = btn.Tag as TabItem;
                // The content's text is captured before the content is cleared below, because the
                // ucDocumento check further down still needs it.
                string contenido = tab.Content.ToString();

                // Clicking the close button of a tab that is not selected only selects that tab. A
                // second click closes it.
                if(!tab.IsSelected)
                {
                    tab.IsSelected = true;
                    return;
                }

                int index = _TabItemIndex;

                // Clears content, header and button content and hides the tab before removing it.
                // UpdateLayout then applies the new layout at once.
                tab.Content = null;
                tab.Header = null;
                btn.Content = null;
                tab.Visibility = Visibility.Collapsed;
                tab.Width = 0 ;
                tabDocumento.Items.Remove(tab);
                tabDocumento.UpdateLayout();

                // Only tabs that held a ucDocumento go on to the pending-document check.
                if (!(contenido.Contains("ucDocumento")))
                    return;

                bool documentosEnCaptura = false;
                // App.SessionDocumentosActuales is shared session state. Each entry with a
                // non-empty Id and Estatus -1 is changed to Estatus 0 and counted as still in
                // capture.
                List<efDocumento> documentosActuales = App.SessionDocumentosActuales;
                foreach (efDocumento documento in documentosActuales)
                {
                    if (documento.Id != "" && documento.Estatus == -1)
                    {
                        documento.Estatus = 0;
                        documentosEnCaptura = true;
                    }
                }

                if(documentosEnCaptura)
                {
                    var popup = new ucPopups.ucPopupPregunta("¿Quieres conservar los documentos para capturarlos mas tarde?", "ELIMINARLOS", "CONTINUARLOS MAS TARDE");
                    await DialogHostEx.ShowDialog(this, popup);
                    // When the question is not accepted, the whole current list is saved. This
                    // runs only after at least one match, so documentosActuales[0] exists and its
                    // NombreTabla is used as the table.
                    if (!popup.aceptado)
                    {
                        clsDocumentos<efDocumento> bd = new clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
                        bd.guardarDocumentos(documentosActuales, documentosActuales[0].NombreTabla, false, false);
                    }

                }
                
            }
            catch(Exception ex)
            {
                logger.Error(ex, "mainWindow.EliminarFicha");
            }
        }
        public string idValidacion(string nombreDocumento)
        {
            
            try
            {
                clsCatalogos<efValidaciones> bd = new clsCatalogos<efValidaciones>(App.SessionConexiones, App.SessionModeloSesion);
                // Single quotes in the name are doubled so it fits in the SQL literal, for example
                // "o'x" becomes "o''x". "Id DESC" returns the highest Id first. An empty result
                // makes [0] throw, which the catch turns into "".
                List<efValidaciones> validaciones = bd.consultar("validaciones", "NombreDocumento = '" + nombreDocumento?.Replace("'", "''") + "'", "Id DESC");
                return validaciones[0].Id;
            }
            catch (Exception) 
            {
                return "";
            }

        }
        private string idValidacionPedidoCompra()
        {
            
            try
            {
                clsCatalogos<efValidaciones> bd = new clsCatalogos<efValidaciones>(App.SessionConexiones, App.SessionModeloSesion);
                // Sorted by Id ascending, so this returns the lowest Id "compra" row.
                List<efValidaciones> validaciones = bd.consultar("validaciones", "NombreDocumento = 'compra'", "Id");
                return validaciones[0].Id;
               
            }
            catch (Exception) 
            {
                return "";
            }
        }
        private string idValidacionSalida()
        {

            try
            {
                clsCatalogos<efValidaciones> bd = new clsCatalogos<efValidaciones>(App.SessionConexiones, App.SessionModeloSesion);
                // Returns the highest Id "salida" row. F2 in the main window uses it for new
                // "Pedido" tabs.
                List<efValidaciones> validaciones = bd.consultar("validaciones", "NombreDocumento = 'salida'", "Id DESC");
                return validaciones[0].Id;

            }
            catch (Exception)
            {
                return "";
            }
        }
        private string idValidacionCotizacionCompra()
        {
            try
            {
                clsCatalogos<efValidaciones> bd = new clsCatalogos<efValidaciones>(App.SessionConexiones, App.SessionModeloSesion);
                // Same filter as idValidacionSolicitudCompra but in descending order, so this
                // returns the highest Id "requisicion" row rather than the lowest.
                List<efValidaciones> validaciones = bd.consultar("validaciones", "NombreDocumento = 'requisicion'", "Id DESC");
                return validaciones[0].Id;

            }
            catch (Exception)
            {
                return "";
            }
        }
        private string idValidacionSolicitudCompra()
        {
            try
            {
                clsCatalogos<efValidaciones> bd = new clsCatalogos<efValidaciones>(App.SessionConexiones, App.SessionModeloSesion);
                List<efValidaciones> validaciones = bd.consultar("validaciones", "NombreDocumento = 'requisicion'", "Id ASC");
                return validaciones[0].Id;

            }
            catch (Exception)
            {
                return "";
            }
        }
        private string idValidacionValidadoCompra()
        {
            try
            {
                clsCatalogos<efValidaciones> bd = new clsCatalogos<efValidaciones>(App.SessionConexiones, App.SessionModeloSesion);
                // Matches on part of the Id rather than the document name, and returns the lowest
                // matching Id.
                List<efValidaciones> validaciones = bd.consultar("validaciones", "Id LIKE '%C04%'", "Id ASC");
                return validaciones[0].Id;

            }
            catch (Exception)
            {
                return "";
            }
        }
        private string idValidacionRechazo()
        {
            try
            {
                clsCatalogos<efValidaciones> bd = new clsCatalogos<efValidaciones>(App.SessionConexiones, App.SessionModeloSesion);
                // Returns the lowest Id "rechazo" row, or "" when there is none.
                List<efValidaciones> validaciones = bd.consultar("validaciones", "NombreDocumento = 'rechazo'", "Id ASC");
                return validaciones[0].Id;
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
