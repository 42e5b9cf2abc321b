/*
 * Holds the main window's menu-list handlers, the sync flag helpers, permission checks, closing
 * and password-change flows, and the check for articles that cannot be supplied after a document
 * sync. Each list handler first ignores releases that end a scroll-bar drag, then acts on the
 * list's SelectedIndex and closes the side menu. Permission checks and password changes read the
 * results that dialogs leave in App.SessionBotonDialogo and App.SessionResultadoDialogo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Threading;
using Control = System.Windows.Controls.Control;
using ListBox = System.Windows.Controls.ListBox;
using libOpravy;
using libTimbradoSelvenix;
using MaterialDesignThemes.Wpf;
using WPF_TorlaVex.ucPopups;
using System.Runtime;
using System.Windows.Markup;

namespace WPF_TorlaVex
{
    public partial class MainWindow : Window
    {
        private void asignarItems()
        {
        }

        private async void lstCompras_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A release after dragging a ScrollBar inside the list must not close the menu, so
                // the walk up the visual tree stops the handler when it finds one.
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
                MenuToggleButton.IsChecked = false;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "mainWindow.UIElement_OnPreviewMouse");
            }
        }

        private async void lstFinanzas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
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
                MenuToggleButton.IsChecked = false;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "mainWindow.UIElement_OnPreviewMouse");
            }
        }

        private async void lstCatalogos_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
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

                // Maps the catalog list by position: 0 articles, 1 clients, 2 suppliers, 3
                // settings, 4 users, 5 reports, 6 report fields, 7 branches. Entries 5 and 6 both
                // require ReportesConsultar. Any other index leaves the menu open.
                if (lstCatalogos.SelectedIndex == 0)
                {
                    await crearFichaGeneralListado("Articulos", "ListadoArticulos",this);
                }
                else if (lstCatalogos.SelectedIndex == 1)
                {
                    if (false == App.SessionPermisosUsuarioActual.ClientesConsultar)
                    {
                        var autorizado = await verificarPermiso("ClientesConsultar");
                        if (!autorizado) return;
                    }
                    await crearFichaGeneralListado("Clientes", "ListadoClientes", null);
                }
                else if (lstCatalogos.SelectedIndex == 2)
                {
                    if (false == App.SessionPermisosUsuarioActual.ProveedoresConsultar)
                    {
                        var autorizado = await verificarPermiso("ProveedoresConsultar");
                        if (!autorizado) return;
                    }
                    await crearFichaGeneralListado("Proveedores", "ListadoProveedores", null);
                }
                else if (lstCatalogos.SelectedIndex == 3)
                {
                    if (false == App.SessionPermisosUsuarioActual.ConfiguracionesAvanzadas)
                    {
                        var autorizado = await verificarPermiso("ConfiguracionesAvanzadas");
                        if (!autorizado) return;
                    }

                    await crearFichaGeneralListado("Configuraciones", "ListadoConfiguraciones", null);
                }
                else if (lstCatalogos.SelectedIndex == 4)
                {
                    if (false == App.SessionPermisosUsuarioActual.UsuariosConsultar)
                    {
                        var autorizado = await verificarPermiso("UsuariosConsultar");
                        if (!autorizado) return;
                    }

                    await crearFichaGeneralListado("Usuarios", "ListadoPermisos", null);
                }
                else if (lstCatalogos.SelectedIndex == 5)
                {
                    if (false == App.SessionPermisosUsuarioActual.ReportesConsultar)
                    {
                        var autorizado = await verificarPermiso("ReportesConsultar");
                        if (!autorizado) return;
                    }

                    await crearFichaGeneralListado("Reportes", "ListadoReportes", null);
                }
                else if (lstCatalogos.SelectedIndex == 6)
                {
                    if (false == App.SessionPermisosUsuarioActual.ReportesConsultar)
                    {
                        var autorizado = await verificarPermiso("ReportesConsultar");
                        if (!autorizado) return;
                    }

                    await crearFichaGeneralListado("Reportes Campos", "ListadoReportesCampos", null);
                }
                else if (lstCatalogos.SelectedIndex == 7)
                {
                    if (false == App.SessionPermisosUsuarioActual.SucursalesConsultar)
                    {
                        var autorizado = await verificarPermiso("SucursalesConsultar");
                        if (!autorizado) return;
                    }
                    await crearFichaGeneralListado("Sucursales", "ListadoSucursales", null);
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

        private async void lstProspeccionesCompra_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                clsCatalogos<efValidaciones> bd = new clsCatalogos<efValidaciones>(App.SessionConexiones, App.SessionModeloSesion);
                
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

                MenuToggleButton.IsChecked = false;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "mainWindow.UIElement_OnPreviewMouse");
            }
        }

        private async void lstExtrasCompra_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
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
                MenuToggleButton.IsChecked = false;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "mainWindow.UIElement_OnPreviewMouse");
            }
        }

        private async void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Cancels closing while a sync runs, so a transfer is not cut off by closing the
                // window.
                if (sincronizando)
                {
                    e.Cancel = true;
                    MessageBox.Show("Sincronizando datos, espere un momento");
                }
            }
            catch(Exception ex)
            {
                logger.Error(ex, "mainWindows.Window_closing");
            }
        }


        /// <summary>
        /// iniciarSincronizacion and terminarSincronizacion must be called in pairs. Between them
        /// the flag blocks other syncs and btnSincronizarDatos is disabled.
        /// </summary>
        private void iniciarSincronizacion()
        {
            sincronizando = true;
            btnSincronizarDatos.IsEnabled = false;
        }

        private void terminarSincronizacion()
        {
            sincronizando = false;
            btnSincronizarDatos.IsEnabled = true;
        }

        private async void lstInventarios_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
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

                MenuToggleButton.IsChecked = false;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "mainWindow.UIElement_OnPreviewMouse");
            }
        }

        private async void btnCapturarVenta_Click(object sender, RoutedEventArgs e)
        {
            var mensaje = new ucMensaje
            {
                Message = { Text = "Captura de envios en construccion..."}
            };
            await DialogHost.Show(mensaje, "RootDialog");
        }

        private void txtPLCIp_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private async Task<bool> verificarPermiso(string nombrePermiso)
        {
            ucUsuarioAutenticacion popUp = new ucUsuarioAutenticacion(nombrePermiso, nombrePermiso + " permiso necesario");
            await DialogHostEx.ShowDialog(this, popUp);
            // Access is granted only when the dialog's result is exactly "1" and the button is not
            // "Cancelar". A refusal clears both fields and shows which permission was missing. A
            // grant leaves them as the dialog set them.
            if (App.SessionResultadoDialogo != "1" || App.SessionBotonDialogo == "Cancelar")
            {
                App.SessionResultadoDialogo = "";
                App.SessionBotonDialogo = "";
                MostrarSnackBar("No tienes permiso de " + nombrePermiso);
                return false;
            }

            return true;
        }

        private async void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // PreviewKeyDown reaches the window before the focused control, so F2 works from
                // anywhere in it. The "Pedido" title never matches the reuse rule, so each press
                // opens a new tab.
                if(e.Key == Key.F2)
                    await crearFichaCapturarDocumentoGeneral("Pedido", "salida", idValidacionSalida());
            }
            catch(Exception ex)
            {
                logger.Error(ex, "Window_PreviewKeyDown, MainWindow");
            }
        }

        private async void btnCambiarContrasena_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await cambiarContrasena();
            }
            catch(Exception ex)
            {
                logger.Error(ex, "btnCambiarContrasena_Click, MainWindow");
            }
        }

        private async Task cambiarContrasena()
        {
            ucCambioContrasena popup = new ucCambioContrasena();
            await DialogHostEx.ShowDialog(this, popup);
            // After a successful change, the session is ended and the login window opens.
            if(App.SessionBotonDialogo == "Exito")
            {
                App.SessionBotonDialogo = "";
                winInicioSesion winsesion = new winInicioSesion();
                Close();
                winsesion.Show();
            }
        }

        public async Task sincronizarDocumentoActual(List<libOpravy.efDocumento> documentoActual)
        {
            try
            {
                clsDocumento clDoc = new clsDocumento();
                // The report check runs only when clsDocumento reports a successful sync.
                var sincronizado = await clDoc.sincronizarDocumentoActual(documentoActual);
                if(sincronizado)
                {
                    clsReportes<efReportes> bdReportes = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
                    foreach (libOpravy.efDocumento documento in documentoActual)
                    {
                        // Runs "ListadoArticulosNoSurtidos" for each document in turn. The first
                        // document whose result has rows shows one warning and stops the loop.
                        var reporte = bdReportes.consultar("ListadoArticulosNoSurtidos");
                        var condiciones = bdReportes.configurarCondiciones(documento.Id, "ListadoArticulosNoSurtidos");
                        var datos = bdReportes.ejecutarReporte(reporte, condiciones);
                        if(datos.HasRows) 
                        {
                            MostrarSnackBar("Uno o más artículos no se podrán surtir");
                            return;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                logger.Error(ex, "sincronizarDocumentoActual, MainWindow");
            }
        }

        private async void btnListadoReportesCE_Click(object sender, RoutedEventArgs e)
        {
            var mensaje = new ucMensaje
            {
                Message = { Text = "Reporteador en construccion..."}
            };
            await DialogHost.Show(mensaje, "RootDialog");
        }

        private async void btnCapturarClientesCE_Click(object sender, RoutedEventArgs e)
        {
            // Same permission gate as entry 2 of the shipping menu, followed by the same client
            // dialog.
            if (false == App.SessionPermisosUsuarioActual.ClientesModificar)
            {
                var autorizado = await verificarPermiso("ClientesModificar");
                if (!autorizado) return;
            }

            ucDatosClienteCE registro = new ucDatosClienteCE("cliente", "");
            await DialogHostEx.ShowDialog(this, registro);
        }
    }
}
