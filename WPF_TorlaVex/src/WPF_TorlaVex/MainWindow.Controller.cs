/*
 * Hosts the main window's constructor and most of its event handlers, turning clicks, menu picks,
 * key presses, timer ticks and settings edits into calls to the helper methods in the other parts
 * of this class. The constructor sets up session data, starts the first data download and sets the
 * theme toggle, then loads the stored settings. Document and listing handlers follow one pattern:
 * if the session user lacks a permission, verificarPermiso asks for another user's authorisation,
 * and only then does a crearFicha… method open a tab. Sync handlers share the sincronizando flag
 * through iniciarSincronizacion and terminarSincronizacion, so a timer tick cannot start a second
 * run while one is under way. The system version setting ("CE" or anything else) picks which menus
 * and home tab are shown.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using WPF_TorlaVex.ucPopups;
using System.Windows.Input;
using System.Windows.Media;
using MaterialDesignThemes.Wpf;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Control = System.Windows.Controls.Control;
using System.Diagnostics.Contracts;
using Microsoft.Win32;

namespace WPF_TorlaVex
{
    public partial class MainWindow : Window
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly winPrincipal winPadre;
        /// <summary>
        /// Public and static, so code outside the window can reach the snackbar. The constructor
        /// and every MostrarSnackBar call point it at this window's MainSnackbar.
        /// </summary>
        public static Snackbar Snackbar = new Snackbar();
        /// <summary>
        /// Static, so it is shared by every MainWindow instance. It holds the index of the selected
        /// tab, which tabDocumento_SelectionChanged writes and the next/previous navigation reads.
        /// </summary>
        private static int _TabItemIndex = 0;
        /// <summary>
        /// Drives the periodic sync. Its interval and Tick handler are set in
        /// AsignarMinutosSincronizacion when the sync-interval combo changes.
        /// </summary>
        DispatcherTimer Temporizador = new DispatcherTimer();
        clsSincronizar sync = new clsSincronizar();
        clsRegistro Registro = new clsRegistro();
        List<string> menuItems = new List<string>();
        /// <summary>
        /// Set only through iniciarSincronizacion and terminarSincronizacion. It is true while a
        /// sync runs and blocks timer syncs, history syncs, logging out and closing the window.
        /// </summary>
        bool sincronizando = false;
        public MainWindow()
        {
            InitializeComponent();
            // Branch and terminal ids come from clsRegistro and are stored on static fields of
            // staticEfUsuarios before anything else runs.
            staticEfUsuarios.idSucursal = Registro.obtenerIdSucursal();
            staticEfUsuarios.idTerminal = Registro.obtenerIdTerminal();
            // Index 2 is the third entry, "10 Minutos", of the list that timeToSyncCombo_Loaded
            // supplies. Changes to the selection are what start the sync timer.
            timeToSyncCombo.SelectedIndex = 2;
            // Must come first: it fills App.SessionModeloSesion and App.SessionConexiones, which
            // the download, the settings read and the version lookups all use.
            cargaInicial();
            // Not awaited. It sets sincronizando, and the constructor goes on once
            // sync.descargarDatos first yields, so the download can still be running when the
            // window appears.
            descargaInicial();
            asignarItems();
            // Puts the current user name in NLog's configuration variables, so log layouts that
            // refer to "authenticateUser" can include it.
            NLog.LogManager.Configuration.Variables["authenticateUser"] = App.SessionUsuarioActual;
            PaletteHelper paletteHelper = new PaletteHelper();
            ITheme theme = paletteHelper.GetTheme();

            // The toggle starts by showing whether the current base theme is dark.
            DarkModeToggleButton.IsChecked = theme.GetBaseTheme() == BaseTheme.Dark;

            IThemeManager themeManager = paletteHelper.GetThemeManager();
            if (themeManager != null)
            {
                // Keeps the toggle matching theme changes made anywhere, including ModifyTheme. A
                // null NewTheme makes the comparison false and unchecks it.
                themeManager.ThemeChanged += (_, e) => DarkModeToggleButton.IsChecked = e.NewTheme?.GetBaseTheme() == BaseTheme.Dark;
            }

            Snackbar = MainSnackbar;
            // Returns a Task that is not awaited. The database reads run on the thread pool and
            // the text boxes are filled later through the Dispatcher.
            cargarConfiguraciones();
        }
        private async void btnCapturarCompra_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs only when the session user lacks EntradasCrear. A false result ends the
                // handler, and verificarPermiso has already shown the refusal message.
                if (false == App.SessionPermisosUsuarioActual.EntradasCrear)
                {
                    var autorizado = await verificarPermiso("EntradasCrear");
                    if (!autorizado) return;
                }

                // idValidacion("entrada") picks the highest Id validation row for "entrada", or ""
                // when none is found, and the new document tab is created with it.
                await crearFichaCapturarDocumentoGeneral("Entrada mercancia", "entrada", idValidacion("entrada"));
            }
            catch (Exception ex)
            {
                logger.Error(ex, "btnCapturarCompra_Click");
                MostrarSnackBar(ex.Message);
            }
        }
        private async void btnCapturarRequisicion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (false == App.SessionPermisosUsuarioActual.SalidasCrear)
                {
                    var autorizado = await verificarPermiso("SalidasCrear");
                    if (!autorizado) return;
                }

                await crearFichaCapturarSolicitud();
            }
            catch (Exception ex) { }
        }
        private void btnEditarFormatoImpresion_Click(object sender, RoutedEventArgs e)
        {

        }
        private async void btnHome_Click(object sender, RoutedEventArgs e)
        {
            // The version is read again from the configuration table on every click, so a change
            // made since startup takes effect here.
            llenarVersionSistema();
            try
            {
                // "CE" opens the ucInicioCE home tab. Any other value, including an empty one,
                // opens ucInicio. Both use the title "Inicio", so an open home tab is reused.
                if (cnfVersionSistema.Valor == "CE") await crearFichaHomeCE();
                else await crearFichaHome();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "btnHome_Click");
                MostrarSnackBar(ex.Message);
            }
        }
        private async void btnImportarTextoPedidosProveedor_Click(object sender, RoutedEventArgs e)
        {
            // Shown as a modal dialog over this window. The handler resumes when the dialog
            // closes.
            ucImportarExcel registro = new ucImportarExcel("desgloseCompra", "000000");
            await DialogHostEx.ShowDialog(this, registro);
        }
        private async void btnListadoArticulos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await crearFichaGeneralListado("Artículos", "ListadoArticulos", null);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "btnListadoArticulos_Click");
                MostrarSnackBar(ex.Message);
            }
        }
        private async void btnListadoClientes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (false == App.SessionPermisosUsuarioActual.ClientesConsultar)
                {
                    var autorizado = await verificarPermiso("ClientesConsultar");
                    if (!autorizado) return;
                }
                // Passes this window as the listing's main argument, unlike the "Proveedores" and
                // "Artículos" buttons, which pass null.
                await crearFichaGeneralListado("Clientes Visitados", "ListadoClientesVisitados", this);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "btnListadoClientes_Click");
                MostrarSnackBar(ex.Message);
            }
        }
        private async void btnListadoClientesCE_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (false == App.SessionPermisosUsuarioActual.ClientesConsultar)
                {
                    var autorizado = await verificarPermiso("ClientesConsultar");
                    if (!autorizado) return;
                }
                await crearFichaGeneralListado("Remitentes", "ListadoClientes", this);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "btnListadoClientesCE_Click");
                MostrarSnackBar(ex.Message);
            }
        }
        private async void btnListadoComparaCotizaciones_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await crearFichaGeneralListado("Compara cotizaciones", "ListadoComparaCotizaciones", null);
            }
            catch (Exception ex)
            {
            }
        }
        private async void btnListadoFaltantes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await crearFichaGeneralListado("Faltantes", "ListadoFaltantes", null);
            }
            catch (Exception ex)
            {
            }
        }
        private async void btnListadoProveedores_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (false == App.SessionPermisosUsuarioActual.ProveedoresConsultar)
                {
                    var autorizado = await verificarPermiso("ProveedoresConsultar");
                    if (!autorizado) return;
                }
                await crearFichaGeneralListado("Proveedores", "ListadoProveedores", null);
            }
            catch (Exception ex) 
            {
                logger.Error(ex, "btnListadoProveedores_Click");
                MostrarSnackBar(ex.Message);
            }
        }
        private void btnNextItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // siguienteItem returns without change on the last tab or when the stored index is
                // negative.
                siguienteItem();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "btnNextItem_Click");
                MostrarSnackBar(ex.Message);
            }
        }
        private void btnPreviousItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                anteriorItem();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "btnPreviousItem_Click");
                MostrarSnackBar(ex.Message);
            }
        }
        private void btnSeleccionaLogo_Click(object sender, RoutedEventArgs e)
        {
            
        }
        private async void btnSincronizarCorreos_Click(object sender, RoutedEventArgs e)
        {
            await sincronizarCorreos();
        }
        private async void btnSincronizarDatos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Disables btnSincronizarDatos until the finally block enables it again. The
                // finally also runs after a failure, so "Sincronización terminada" follows the
                // error message.
                iniciarSincronizacion();
                await sincronizarDatos();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "btnSincronizarDatos_Click");
                MostrarSnackBar(ex.Message);
            }
            finally
            {
                terminarSincronizacion();
                MostrarSnackBar("Sincronización terminada");
            }
        }
        private async void btnSincronizarArticulos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                iniciarSincronizacion();
                // Only the articles are synced here, not the full upload and download that
                // sincronizarDatos does.
                await sincronizarSoloArticulos();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "btnSincronizarArticulos_Click");
                MostrarSnackBar(ex.Message);
            }
            finally
            {
                terminarSincronizacion();
                MostrarSnackBar("Sincronización terminada");
            }
        }
        private void cerrarSesion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // cerrarSesion throws while a sync is running, and that message reaches the user
                // through the catch below.
                cerrarSesion();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "cerrarSesion_Click");
                MostrarSnackBar(ex.Message);
            }
        }
        private void cmbAbrirCajon_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        private void cmbBascula_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        private void cmbEstiloFuente_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }
        private void cmbFontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        private void cmbImpresoraCajon_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        private void EliminarFicha_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // EliminarFicha is async void and catches its own errors, so this catch only sees
                // failures raised before its first await.
                EliminarFicha(sender);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "mainWindow.EliminarFicha_Click");
            }
        }
        private void MenuDarkModeButton_Click(object sender, RoutedEventArgs e)
            => ModifyTheme(DarkModeToggleButton.IsChecked == true);
        private void MenuToggleButton_OnClick(object sender, RoutedEventArgs e)
        {
            
        }
        private void OnCopy(object sender, ExecutedRoutedEventArgs e)
        {
            // Only a string command parameter is copied. Anything else ends the handler with no
            // clipboard change.
            if (e.Parameter is not string rtb)
                return;

            try
            {
                Clipboard.SetDataObject(rtb);
            }
            catch (Exception ex)
            {
                
                // Clipboard access can fail while another process holds the clipboard. The failure
                // is written to Trace only and not shown to the user.
                Trace.WriteLine(ex.ToString());
            }
        }
        private void OnSelectedItemChanged(object sender, DependencyPropertyChangedEventArgs e)
            => MainScrollViewer.ScrollToHome();
        private async void SyncHistorico_Click(object sender, RoutedEventArgs e)
        {
            // Skips the request while any sync is running, so it cannot overlap a timer sync.
            // Unlike the sync button, it shows no "terminada" message.
            if (sincronizando) return;
            try
            {
                iniciarSincronizacion();
                await sincronizarDatos();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "SyncHistorico_Click");
                MostrarSnackBar(ex.Message);
            }
            finally
            {
                terminarSincronizacion();
            }
        }
        private void tabDocumento_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectionChanged bubbles up from selectors nested inside the tabs, such as combo
                // boxes. Only events raised by tabDocumento itself may update the stored tab
                // index.
                if (e.OriginalSource == tabDocumento) 
                {
                    _TabItemIndex = tabDocumento.SelectedIndex;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "winMaster.tabDocumentos_SelectionChanged");
            }
        }
        private async void Temporizador_Tick(object sender, EventArgs e)
        {
            // A tick that arrives during a running sync is dropped. The timer keeps running, so
            // the next tick tries again.
            if (sincronizando) return;
            try
            {
                iniciarSincronizacion();
                await sincronizarDatos();
            }
            catch (Exception ex)
            {
                // Errors from background syncs are logged only, so the user is not interrupted
                // every interval.
                logger.Error(ex, "Temporizador_Tick");
            }
            finally
            {
                terminarSincronizacion();
            }
        }
        private void timeToSyncCombo_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each entry is "<minutes> Minutos". timeToSyncCombo_SelectionChanged relies on
                // that format and reads the number before the first space.
                List<string> diccionario= new List<string>();
                diccionario.Add("3 Minutos");
                diccionario.Add("5 Minutos");
                diccionario.Add("10 Minutos");
                diccionario.Add("30 Minutos");
                diccionario.Add("60 Minutos");
                diccionario.Add("120 Minutos");
                diccionario.Add("240 Minutos");

                ComboBox comboBox = sender as ComboBox;
                // The items are supplied when the combo loads, so the list exists only after the
                // Loaded event.
                comboBox.ItemsSource = diccionario; 
            }
            catch (Exception ex)
            {
                logger.Error(ex, "MainWindow.timeToSyncCombo_Loaded");
            }
        }
        private void timeToSyncCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // For example, "30 Minutos" splits into ["30", "Minutos"], and "30" becomes a
                // 30-minute timer interval. A null SelectedItem throws here and is only logged.
                string[] intervaloSeleccionado = timeToSyncCombo.SelectedItem.ToString().Split(" ");
                string intervaloSincronizacion = intervaloSeleccionado[0];
                AsignarMinutosSincronizacion(intervaloSincronizacion);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "winMaster.timeToSyncCombo_SelectionChanged");
            }
        }
        private void txtTiempoEsperaImpresionPDF_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        private async void UIElement_OnPreviewMouseLeftButtonUpCE(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Walks up the visual tree from the element holding mouse capture. Any ScrollBar
                // ancestor means the user was dragging the list's scroll bar, so no menu action
                // runs. With no capture, item is null and the walk is skipped.
                var item = Mouse.Captured as DependencyObject;
                while (item != null)
                {
                    if ((item is ScrollBar))
                        return;
                    else
                    {
                        var parent = VisualTreeHelper.GetParent(item);
                        item = parent;
                    }
                }

                // Maps the shipping-side menu by position: 0 home, 1 senders listing, 2 new client
                // dialog, 3 to 5 "under construction" messages. Any other index, including -1,
                // returns with the drawer left open.
                if (DemoItemsListBoxCE.SelectedIndex == 0)
                {
                    await crearFichaHomeCE();
                }
                else if (DemoItemsListBoxCE.SelectedIndex == 1)
                {
                    if (false == App.SessionPermisosUsuarioActual.ClientesConsultar)
                    {
                        var autorizado = await verificarPermiso("ClientesConsultar");
                        if (!autorizado) return;
                    }
                    await crearFichaGeneralListado("Remitentes", "ListadoClientes", null);
                }
                else if (DemoItemsListBoxCE.SelectedIndex == 2)
                {
                    if (false == App.SessionPermisosUsuarioActual.ClientesModificar)
                    {
                        var autorizado = await verificarPermiso("ClientesModificar");
                        if (!autorizado) return;
                    }

                    // The client dialog opens with "cliente" and an empty second argument.
                    ucDatosClienteCE registro = new ucDatosClienteCE("cliente", "");
                    await DialogHostEx.ShowDialog(this, registro);
                }
                else if (DemoItemsListBoxCE.SelectedIndex == 3)
                {
                    var mensaje = new ucMensaje
                    {
                        Message = { Text = "Listado de envios en construccion..."}
                    };
                    // Shown in the DialogHost identified as "RootDialog".
                    await DialogHost.Show(mensaje, "RootDialog");
                }
                else if (DemoItemsListBoxCE.SelectedIndex == 4)
                {
                    var mensaje = new ucMensaje
                    {
                        Message = { Text = "Captura de envios en construccion..."}
                    };
                    await DialogHost.Show(mensaje, "RootDialog");
                }
                else if (DemoItemsListBoxCE.SelectedIndex == 5)
                {
                    var mensaje = new ucMensaje
                    {
                        Message = { Text = "Reporteador en construccion..."}
                    };
                    await DialogHost.Show(mensaje, "RootDialog");
                }
                else
                    return;
                // Closes the side menu only after a recognised entry has been handled.
                MenuToggleButton.IsChecked = false;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "mainWindow.UIElement_OnPreviewMouse");
            }
        }
        private async void UIElement_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Same scroll-bar check as the shipping menu: releasing the mouse after dragging a
                // ScrollBar must not count as picking an item.
                var item = Mouse.Captured as DependencyObject;
                while (item != null)
                {
                    if ((item is ScrollBar))
                        return;
                    else
                    {
                        var parent = VisualTreeHelper.GetParent(item);
                        item = parent;
                    }
                }

                // Maps the point-of-sale menu by position, 0 to 9. Each entry except home (0) and
                // articles (1) first checks its matching consultation permission. Unmatched
                // indexes return with the drawer left open.
                if (DemoItemsListBoxPV.SelectedIndex == 0)
                {
                    await crearFichaHome();
                }
                else if (DemoItemsListBoxPV.SelectedIndex == 1)
                {
                    await crearFichaGeneralListado("Artículos", "ListadoArticulos", this);
                }

                else if (DemoItemsListBoxPV.SelectedIndex == 2)
                {
                    if (false == App.SessionPermisosUsuarioActual.ClientesConsultar)
                    {
                        var autorizado = await verificarPermiso("ClientesConsultar");
                        if (!autorizado) return;
                    }
                    await crearFichaGeneralListado("Clientes", "ListadoClientes", null);
                }

                else if (DemoItemsListBoxPV.SelectedIndex == 3)
                {
                    if (false == App.SessionPermisosUsuarioActual.ProveedoresConsultar)
                    {
                        var autorizado = await verificarPermiso("ProveedoresConsultar");
                        if (!autorizado) return;
                    }
                    await crearFichaGeneralListado("Proveedores", "ListadoProveedores", null);
                }
                else if (DemoItemsListBoxPV.SelectedIndex == 4)
                {
                    if (false == App.SessionPermisosUsuarioActual.ClientesConsultar)
                    {
                        var autorizado = await verificarPermiso("ClientesConsultar");
                        if (!autorizado) return;
                    }
                    await crearFichaGeneralListado("Clientes Visitados", "ListadoClientesVisitados", this);
                }
                else if (DemoItemsListBoxPV.SelectedIndex == 5)
                {
                    if (false == App.SessionPermisosUsuarioActual.SalidasConsultar)
                    {
                        var autorizado = await verificarPermiso("SalidasConsultar");
                        if (!autorizado) return;
                    }
                    await crearFichaGeneralListado("Salidas", "ListadoSalidas", this);
                }
                else if (DemoItemsListBoxPV.SelectedIndex == 6)
                {
                    if (false == App.SessionPermisosUsuarioActual.EntradasConsultar)
                    {
                        var autorizado = await verificarPermiso("EntradasConsultar");
                        if (!autorizado) return;
                    }
                    await crearFichaGeneralListado("Entradas", "ListadoEntradas", this);
                }
                else if (DemoItemsListBoxPV.SelectedIndex == 7)
                {
                    if (false == App.SessionPermisosUsuarioActual.InventariosConsultar)
                    {
                        var autorizado = await verificarPermiso("InventariosConsultar");
                        if (!autorizado) return;
                    }
                    await crearFichaGeneralListado("Inventarios", "ListadoInventarios", this);
                }
                else if (DemoItemsListBoxPV.SelectedIndex == 8)
                {
                    if (false == App.SessionPermisosUsuarioActual.CotizacionesConsultar)
                    {
                        var autorizado = await verificarPermiso("CotizacionesConsultar");
                        if (!autorizado) return;
                    }
                    await crearFichaGeneralListado("Cotizaciones", "ListadoCotizaciones", this);
                }
                else if (DemoItemsListBoxPV.SelectedIndex == 9)
                {
                    if (false == App.SessionPermisosUsuarioActual.ArticulosConsultar)
                    {
                        var autorizado = await verificarPermiso("ArticulosConsultar");
                        if (!autorizado) return;
                    }
                    await crearFichaGeneralListado("Artículos no surtidos", "ListadoArticulosNoSurtidos", this);
                }
                else
                    return;
                MenuToggleButton.IsChecked = false;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "mainWindow.UIElement_OnPreviewMouse");
            }
        }
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Maximises the window before the version choice. seleccionarVersion may open a dialog
            // and then the first tab.
            WindowState = WindowState.Maximized;
            seleccionarVersion();
        }
        private void configuraciones_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // One handler serves several settings boxes. The box's Name selects the setting,
                // and every text change writes that setting to the database.
                var txt = sender as TextBox;
                guardarConfiguraciones(txt.Name);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "configuraciones_TextChanged");
                MostrarSnackBar(ex.Message);
            }
        }
        private async Task cargarConfiguraciones()
        {
            // The database reads run on the thread pool so the window stays responsive. The cnf…
            // objects are filled there, before the UI thread copies them into the text boxes.
            await Task.Run(() =>
            {
                libOpravy.clsReportes<libOpravy.efReportes> consultasPLC = new libOpravy.clsReportes<libOpravy.efReportes>(App.SessionConexiones, App.SessionModeloSesion);
                libOpravy.modConexionPlc configPLC = consultasPLC.configurarPLC();

                var versionSistema = consultasPLC.consultarConfiguracion("VersionSistema");

                // Each PLC setting's Id is its key plus the terminal id, for example "PLCIp" +
                // IdTerminal, so each terminal keeps its own values. Dato holds the bare key.
                cnfPLCIp.Id = "PLCIp" + App.SessionModeloSesion.IdTerminal;
                cnfPLCIp.Dato = "PLCIp";
                cnfPLCIp.Valor = configPLC.Ip;

                cnfPLCPath.Id = "PLCPath" + App.SessionModeloSesion.IdTerminal;
                cnfPLCPath.Dato = "PLCPath";
                cnfPLCPath.Valor = configPLC.Path;

                cnfPLCTimeOut.Id = "PLCTimeOut" + App.SessionModeloSesion.IdTerminal;
                cnfPLCTimeOut.Dato = "PLCTimeOut";
                cnfPLCTimeOut.Valor = configPLC.TimeOut.ToString();

                // Only Dato and Valor are set for the version. Its Id is left unchanged.
                cnfVersionSistema.Dato = "VersionSistema";
                cnfVersionSistema.Valor= versionSistema;

                // WPF controls may only be touched on their own thread. Invoke runs
                // asignarConfiguraciones there and blocks the worker until it returns.
                Dispatcher.Invoke(() => asignarConfiguraciones());
            });
        }
        private async Task asignarConfiguraciones()
        {
            // Shows the PLC values read in cargarConfiguraciones.
            txtPLCIp.Text = cnfPLCIp.Valor;
            txtPLCPath.Text = cnfPLCPath.Valor;
            txtPLCTimeOut.Text = cnfPLCTimeOut.Valor;
        }
        private void guardarConfiguraciones(String nombreConfiguracion)
        {
            libOpravy.clsReportes<libOpravy.efReportes> guardarConfiguracion = new libOpravy.clsReportes<libOpravy.efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            // Copies the edited box's text into its cnf… object, then saves it under that object's
            // terminal-specific Id. Names that match no case save nothing.
            switch (nombreConfiguracion)
            {
                case "txtPLCIp":
                    cnfPLCIp.Valor = txtPLCIp.Text;
                    guardarConfiguracion.editarConfiguracion(cnfPLCIp.Id, cnfPLCIp.Valor);
                    break;
                case "txtPLCPath":
                    cnfPLCPath.Valor = txtPLCPath.Text;
                    guardarConfiguracion.editarConfiguracion(cnfPLCPath.Id, cnfPLCPath.Valor);
                    break;
                case "txtPLCTimeOut":
                    cnfPLCTimeOut.Valor = txtPLCTimeOut.Text;
                    guardarConfiguracion.editarConfiguracion(cnfPLCTimeOut.Id, cnfPLCTimeOut.Valor);
                    break;

            }
        }

        private async void seleccionarVersion()
        {
            // Reads VersionSistema fresh, so the choice below reflects the stored value.
            llenarVersionSistema();

            // When no version is stored, the user picks one in ucSeleccionarVersion, and its
            // _versionSistema becomes the in-memory value.
            if (cnfVersionSistema.Valor == "")
            {
                global::ucPopups.ucSeleccionarVersion popUp = new global::ucPopups.ucSeleccionarVersion();
                await DialogHostEx.ShowDialog(this, popUp);
                cnfVersionSistema.Valor = popUp._versionSistema;
            }

            // "CE" shows the shipping menus and their home tab. Any other value shows the
            // point-of-sale menus and home tab. Only one pair is made visible.
            if (cnfVersionSistema.Valor == "CE")
            {
                menuCasaEnvio.Visibility = Visibility.Visible;
                menuLateralCasaEnvios.Visibility = Visibility.Visible;
                await crearFichaHomeCE();
            }
            else
            {
                menuPuntoVenta.Visibility = Visibility.Visible;
                menuLateralPuntoVenta.Visibility = Visibility.Visible;
                await crearFichaHome();
            }

        }
    }
}
