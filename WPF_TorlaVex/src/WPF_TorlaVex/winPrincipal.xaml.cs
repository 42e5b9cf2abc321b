/*
 * Runs the main shell window. It loads startup settings, resolves the user's branch and
 * permissions, and then turns side-menu clicks into views placed in the central grid or into modal
 * popups. Views are kept in a list keyed by title, and existeVentana, crearVentana and
 * actualizarVentana each put one in gridCuerpo and move the current title into the previous one.
 * Most menu options read a permission flag from the session and, when it is false, ask for
 * authorization through verificarPermiso before going on. A timer and a menu item run a background
 * sync guarded by the sincronizando flag, and imprimir loads HTML into a WebView2 whose
 * NavigationCompleted handler sends it to the printer configured for that document format.
 */
using dirLibrerias;
using libOpravy;
using MaterialDesignThemes.Wpf;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json.Linq;
using NLog;
using ucMDI;
using ucPopups;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace WPF_TorlaVex
{
/// <summary>
    /// Lógica de interacción para winPrincipal.xaml
    /// </summary>
    public partial class winPrincipal : Window
    {
        /// <summary>
        /// Menu option read from the "ventanaPrincipal" setting in inicializarConfiguraciones and
        /// replayed through accionMenu at startup. Its enum name is the text the Contains tests
        /// match, so the default menuAbrirTurno opens the open-cash dialog.
        /// </summary>
        libOpravy.enumopcionMenu ventanaPrincipal;

        //Ventana para utilizar un snackbar en todas las ventanas
        static Snackbar snackBar;

        /// <summary>
        /// Receives sync progress at Info level, the sync start and end markers, and the errors
        /// reported by manejoError and the sync handlers.
        /// </summary>
        Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Open views in insertion order, each a title and its content. Lookups scan from the start
        /// and stop at the first matching title, so titles act as keys even though the list itself
        /// accepts repeats.
        /// </summary>
        List<ventana> ventanas = new List<ventana>();
        /// <summary>
        /// True only while inicializarConfiguraciones runs. guardarConfiguracion returns early
        /// while it is set.
        /// </summary>
        bool inicializandoConfiguraciones;
        /// <summary>
        /// Both titles are updated together by crearVentana, actualizarVentana and existeVentana,
        /// so after each switch the previous title holds what was current just before.
        /// </summary>
        public string tituloVentanaAnterior;
        public string tituloVentanaActual;

        /// <summary>
        /// One loading popup shared by mostrarVentanaCarga and ocultarVentanaCarga for the life of
        /// the window.
        /// </summary>
        winPopUp popUpCarga = new winPopUp("ACEPTAR");
        /// <summary>
        /// Its interval and Tick handler are set in inicializarConfiguraciones, and each tick tries
        /// to start a sync.
        /// </summary>
        private DispatcherTimer timerSincronizacion = new DispatcherTimer();
        /// <summary>
        /// Minutes between automatic syncs, read from the "IntervaloSincronizacion" setting with 20
        /// as the default.
        /// </summary>
        private decimal minutosSincronizacion;
        /// <summary>
        /// Set by iniciarSincronizacion and cleared by terminarSincronizacion. subirDatos,
        /// sincronizarDatos and the timer tick return at once while it is true, so a new sync does
        /// not start on top of a running one.
        /// </summary>
        bool sincronizando = false;

        /// <summary>
        /// Written by imprimir before navigating and read in the NavigationCompleted handler to
        /// build the printer setting key.
        /// </summary>
        enumFormatosImpresionDocumentos formatoDocumentos;
        /// <summary>
        /// Set by imprimir and read by the NavigationCompleted handler, which prints each completed
        /// navigation while it is true.
        /// </summary>
        bool impresion = false;
        /// <summary>
        /// Lets imprimir create the WebView2 environment only on the first print.
        /// </summary>
        bool navegadorInicializado = false;
      
        public winPrincipal()
        {
            // Must run first, because gridCuerpo, navegadorWebDocumentos and the menu controls
            // used below are created from the XAML here.
            InitializeComponent();
            // This is async void, so its synchronous part runs inside the constructor: reading
            // settings, resolving the branch and showing the main view. Only the work after its
            // first real await continues later on the dispatcher.
            inicializarValores();
            // The handler prints only while impresion is set, so navigations before any call to
            // imprimir are ignored.
            navegadorWebDocumentos.NavigationCompleted += NavegadorWebDocumentos_NavigationCompleted;
        }

        private async void NavegadorWebDocumentos_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            //Verifico si es para imprimir
            if(impresion == true)
            {
                // Fallback value: when no printer is stored for this format, the Windows default
                // printer is used.
                string impresoraPredeterminada = clsHelpersWpf.nombreImpresoraPredeterminada();

                //Obtengo la impresora que tengo configurda en el sistema
                clsCatalogos<efConfiguraciones> bd = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
                // The key is the format's enum name appended to "nombreImpresora". For a format
                // value X the setting read is "nombreImpresoraX".
                string configuracionImpresora= bd.consultarConfiguracion("nombreImpresora" + formatoDocumentos, impresoraPredeterminada, false);

                CoreWebView2PrintSettings printSettings = asignarImpresora(configuracionImpresora);
                // Prints the page that just finished loading without showing a print dialog, using
                // the printer chosen above.
                await navegadorWebDocumentos.CoreWebView2.PrintAsync(printSettings);
            }
        }

        //Mostrar espera de carga en un boton
        public void ocultarVentanaCarga()
        {
            // Hides rather than closes, because a closed WPF window cannot be shown again and
            // mostrarVentanaCarga reuses this instance.
            popUpCarga.Hide();
        }

        public void mostrarVentanaCarga()
        {
            // Strips the popup down to a bare message by collapsing the cancel button, the
            // settings button and the footer before the content is set.
            popUpCarga.btnCancelar.Visibility = Visibility.Collapsed;
            popUpCarga.btnAbrirConfiguracionespopup.Visibility = Visibility.Collapsed;
            popUpCarga.gridPie.Visibility = Visibility.Collapsed;
            // A new loading control is created on every call and replaces the previous content of
            // the shared popup.
            ucVentanaCarga ventanaCarga = new ucVentanaCarga();
            popUpCarga.crearVentana("Cargando...", ventanaCarga);
            // Uses Show, not ShowDialog, so the caller keeps running while the popup is visible
            // and must call ocultarVentanaCarga afterwards.
            popUpCarga.Show();
        }
        /// <summary>
        /// Queues an HTML document for printing. The browser is set up on first use, then the flag
        /// and format are stored before NavigateToString so the NavigationCompleted handler can
        /// read them. The returned task completes once navigation has been started, not when the
        /// page has printed.
        /// </summary>
        public async Task imprimir(string impresionHtml, enumFormatosImpresionDocumentos tipoFormatoImpresion)
        {
            if (!navegadorInicializado)
                await inicializarNavegador();

            impresion = true;
            formatoDocumentos = tipoFormatoImpresion;
            navegadorWebDocumentos.NavigateToString(impresionHtml);
        }

        /// <summary>
        /// Drops the first view whose title matches, and later entries with the same title stay.
        /// Only the list changes, so gridCuerpo keeps its current content unless the winPrincipal
        /// branch below runs. With winPrincipal true it shows the Principal view, building a new
        /// ucPrinicipal only when none is stored.
        /// </summary>
        public void eliminarVentana(string titulo, bool winPrincipal=false) {

            foreach (var ventana in ventanas)
            {
                if(ventana.titulo == titulo)
                {
                    // The break right after Remove is required, because continuing the foreach
                    // over a list that has just changed would throw InvalidOperationException.
                    ventanas.Remove(ventana);
                    break;
                }
            }

            if(winPrincipal==true)
            {
                // existeVentana also puts the Principal view on screen when it finds one, so both
                // outcomes end with it displayed.
                if(existeVentana("Principal")==false)
                crearVentana("Principal", new ucPrinicipal(this));
            }
        }

        /// <summary>
        /// Replaces whatever is in gridCuerpo and appends a new entry without checking for an
        /// existing title, which is why callers test existeVentana first. contenido must be a
        /// UIElement, and any other object makes the cast throw before the list or the titles
        /// change.
        /// </summary>
        public void crearVentana(string titulo, Object contenido)
        {
            gridCuerpo.Children.Clear();
            gridCuerpo.Children.Add((UIElement)contenido);

            // Titles shift before the entry is stored. Going from "Principal" to "Listado Compras"
            // leaves tituloVentanaAnterior = "Principal" and tituloVentanaActual = "Listado
            // Compras".
            tituloVentanaAnterior = tituloVentanaActual;
            tituloVentanaActual = titulo;

            ventana ventana = new ventana() { titulo = titulo, contenido = contenido };
            ventanas.Add(ventana);
        }

        /// <summary>
        /// Swaps the content of every entry with this title, since the loop does not stop at the
        /// first match, and shows it. With no matching title nothing changes, neither the grid nor
        /// the titles.
        /// </summary>
        public void actualizarVentana(string titulo, Object contenidoNuevo)
        {
            foreach(var ventana in ventanas)
            {
                if(ventana.titulo == titulo)
                {
                    ventana.contenido = contenidoNuevo;
                    gridCuerpo.Children.Clear();
                    gridCuerpo.Children.Add((UIElement)(ventana.contenido));

                    tituloVentanaAnterior = tituloVentanaActual;
                    tituloVentanaActual = titulo;
                }
            }
        }

        /// <summary>
        /// Besides answering, a match also displays the stored view and updates both titles.
        /// Callers therefore write "if (!existeVentana(t)) crearVentana(t, ...)" to mean "show it,
        /// creating it if needed". For example, clicking Compras twice builds the listing once, and
        /// the second click only shows it again.
        /// </summary>
        public bool existeVentana(string titulo)
        {
            foreach (var ventana in ventanas)
            {
                if (ventana.titulo == titulo)
                {
                    gridCuerpo.Children.Clear();
                    gridCuerpo.Children.Add((UIElement)(ventana.contenido));

                    tituloVentanaAnterior = tituloVentanaActual;
                    tituloVentanaActual = titulo;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs every branch whose marker appears in nombreOpcion. Because matching uses Contains,
        /// longer names such as "menuCapturarIngresoFinanzas" or "menuCapturarGastoCompras" land in
        /// the Ingreso and Gasto branches. One winPopUp is created up front and used by whichever
        /// branch runs, and each branch shows it modally, so the method waits until the dialog
        /// closes before reading its result.
        /// </summary>
        public async Task crearPopup(string nombreOpcion)
        {
            winPopUp popUp = new winPopUp("ACEPTAR");

            //Abrir caja
            if (nombreOpcion.Contains("menuAbrirTurno", StringComparison.OrdinalIgnoreCase))
            {
                // This permission pattern repeats below. When the session flag is false the user
                // must authorize through verificarPermiso, and a denial returns before any dialog
                // is opened.
                if (App.SessionPermisosUsuarioActual.CortesCajaCrear == false)
                {
                    bool autorizado = await verificarPermiso("CortesCajaCrear");
                    if (!autorizado) return;
                }

                //Verifico que no exista una caja abierta
                clsDocumento documentos = new clsDocumento();
                // A non-empty result describes the cash box already open and is appended to the
                // warning. Only an empty string lets a new one be opened.
                string cajaAbierta = documentos.verificarCajaActiva();

                if(cajaAbierta != "")
                {
                    mostrarSnackBar("Ya hay una caja abierta\n" + cajaAbierta);
                    return;
                }

                ucAbrirCaja contenido = new ucAbrirCaja("",popUp);
                
                popUp.crearVentana("Abrir Caja", contenido);
                popUp.ShowDialog();
            }

            //Dinero en efectivo
            if (nombreOpcion.Contains("menuCerrarTurno", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.CortesCajaModificar == false)
                {
                    bool autorizado = await verificarPermiso("CortesCajaModificar");
                    if (!autorizado) return;
                }

                clsDocumentos<efCorteCaja> bd = new clsDocumentos<efCorteCaja>(App.SessionConexiones, App.SessionModeloSesion);
                // The tabulator receives whatever cash box verificarCajaActiva reports as active.
                efCorteCaja cajaActiva = bd.verificarCajaActiva();

                ucCajaTabulador contenido = new ucCajaTabulador(popUp, cajaActiva);

                popUp.crearVentana("Tabulador de dinero en efectivo", contenido);
                popUp.ShowDialog();
            }

            //Venta Nueva
            if (nombreOpcion.Contains("menuCapturarVenta", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.VentasCrear == false)
                {
                    bool autorizado = await verificarPermiso("VentasCrear");
                    if (!autorizado) return;
                }
                // Id of the newest sale left with Estatus -1, so the capture resumes that sale
                // instead of starting a new one.
                string id = verificarDocumentoActivo(enumTablaDocumento.Ventas);

                ucDocumentos contenido = new ucDocumentos(enumDocumento.Ventas, this,id);

                popUp.crearVentana("Capturar venta", contenido);
                popUp.ShowDialog();

                if(popUp.aceptado == true)
                mostrarSnackBar("prueba aceptada");
            }

            //Crear Ingreso
            if (nombreOpcion.Contains("menuCapturarIngreso", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.CobrosCrear == false)
                {
                    bool autorizado = await verificarPermiso("CobrosCrear");
                    if (!autorizado) return;
                }
                // The income and expense branches build the same control with the same flag. Only
                // the document type differs: Ventas for income and Compras for an expense.
                ucMDI.ucGastos contenido = new ucMDI.ucGastos(enumDocumento.Ventas, popUp, true);
                popUp.crearVentana("Capturar Ingreso", contenido);
                popUp.ShowDialog();
            }

            //Crear gasto
            if (nombreOpcion.Contains("menuCapturarGasto", StringComparison.OrdinalIgnoreCase))
            {
                // Expenses are guarded by CobrosCrear, the same flag as income.
                if (App.SessionPermisosUsuarioActual.CobrosCrear == false)
                {
                    bool autorizado = await verificarPermiso("CobrosCrear");
                    if (!autorizado) return;
                }
                ucMDI.ucGastos contenido = new ucMDI.ucGastos(enumDocumento.Compras, popUp, true);
                popUp.crearVentana("Gastos", contenido);
                popUp.ShowDialog();
            }

            //Menu Faltantes
            if (nombreOpcion.Contains("menuConsultarFaltantes", StringComparison.OrdinalIgnoreCase))
            {
                // Filters are collected first, and the listing opens only if the filter control
                // reports acceptance after the dialog closes.
                ucFiltrosReporte contenido = new ucFiltrosReporte(popUp, "ListadoFaltantesSucursal", new modCondicionesReporte());
                popUp.crearVentana("Faltantes", contenido);
                popUp.ShowDialog();

                if (contenido.aceptado == true)
                {
                    ucListados listadosDocumentos = new ucListados(this, "ListadoFaltantesSucursal", enumDocumento.SolicitudEntradas, true, contenido.condicionesReporte);
                    // Stored under the enum name "SolicitudEntradas". crearVentana is called
                    // directly, so the listing replaces whatever the grid showed.
                    this.crearVentana(enumDocumento.SolicitudEntradas.ToString(), listadosDocumentos);
                }
            }

            //Comprar Licencia
            if (nombreOpcion.Contains("menuComprarLicencia", StringComparison.OrdinalIgnoreCase))
            {
                ucComprarLicencia contenido = new ucComprarLicencia(popUp);
                popUp.crearVentana("Adquirir licencia", contenido);
                popUp.ShowDialog();
            }
        }

        //Manejo y registro de errores
        public void manejoError(Exception ex, object sender, RoutedEventArgs e = null)
        {
            // Shows the message and logs it with context. The inner exception's message is put in
            // front of the outer one with no separator, so inner "Timeout." and outer "Save
            // failed" give "Timeout.Save failed".
            string problema = ex.Message;

            if (ex.InnerException != null)
                problema = ex.InnerException.Message + problema;

            mostrarSnackBar(problema);
            // Context is added only to the logged text, while the snackbar above shows just the
            // messages. When e is null the event part is empty, so the line ends in "_".
            problema = problema + " - " + sender.ToString() + "_" + e?.RoutedEvent.Name;
            logger.Error(problema);
        }

        //Mostrar snackbar en todas las ventanas
        public void mostrarSnackBar(string Mensaje)
        {
            // Any exception while queuing is swallowed, so reporting a message never throws back
            // into a caller's own error handling.
            try
            {
                
                this.snackBarGeneral.MessageQueue.Enqueue(Mensaje);
                snackBar = snackBarGeneral;
            }

            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Uploads local documents in the background. The flag check and iniciarSincronizacion run
        /// on the UI thread before the Task starts, so a second call from the timer or the menu
        /// returns at once.
        /// </summary>
        public async Task subirDatos()
        {
            if (sincronizando == true)
                return;

            iniciarSincronizacion();
            mostrarSnackBar("Subiendo datos..");

            // Progress<T> captures the UI SynchronizationContext here, so reports raised on the
            // pool thread reach reportarProgresoSincronizacion back on the dispatcher.
            IProgress<string> reportarProgreso = new Progress<string>(reportarProgresoSincronizacion);

            #pragma warning disable CS4014
            // The blocking upload runs on a pool thread, and the await returns to the UI thread
            // for the snackbar that follows.
            await Task.Run(() =>
            {
                clsDocumentos<efDocumento> bd = new clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
                bd.sincronizarSubir(App.SessionRutasApi, reportarProgreso);
            });

            mostrarSnackBar("Datos descargados");
        }

        /// <summary>
        /// Progress strings go only to the log; nothing on screen changes as the sync advances.
        /// </summary>
        private void reportarProgresoSincronizacion(string avance)
        {
            logger.Info(avance);
        }

        /// <summary>
        /// Looks up the current user in the permissions table and returns their branch id, and also
        /// replaces the session permissions when the user's row loads. Any exception is swallowed,
        /// and the method then returns whatever idSucursal held, which is "" if the first query
        /// failed.
        /// </summary>
        public string obtenerIdSucursal()
        {
            string idSucursal ="";

            try
            {
                //Obtengo la sucursal a la que pertenece el usuario actual
                clsCatalogos<efPermisos> bd = new clsCatalogos<efPermisos>(App.SessionConexiones, App.SessionModeloSesion);
                // Single quotes are doubled before the name goes into the LIKE clause, so ab'c
                // becomes Usuario LIKE 'ab''c'. With no current user the ?. yields null and the
                // clause becomes Usuario LIKE ''.
                string condiciones = string.Format("Usuario LIKE '{0}'", App.SessionUsuarioActual?.Replace("'", "''"), StringComparison.OrdinalIgnoreCase);
                idSucursal = bd.consultar("idSucursal", "permisos", condiciones,"");

                //Obtengo los permisos del usuario
                string idUsuario = bd.consultar("id", "permisos", condiciones,"");
                efPermisos usuario = bd.consultar(idUsuario);

                // If the lookup yields no user, the permissions already in the session are kept.
                if (usuario != null)
                    App.SessionPermisosUsuarioActual = usuario;
            }
            catch (Exception)
            {
            }

            return idSucursal;
        }

        /// <summary>
        /// Needs an initialized CoreWebView2, which holds because it is called only from the
        /// NavigationCompleted handler. Backgrounds are printed, and the browser's header and
        /// footer lines are left off.
        /// </summary>
        private CoreWebView2PrintSettings asignarImpresora(string printerName)
        {
          
            CoreWebView2PrintSettings printSettings =  navegadorWebDocumentos.CoreWebView2.Environment.CreatePrintSettings();

            printSettings.ShouldPrintBackgrounds = true;
            printSettings.ShouldPrintHeaderAndFooter=false;
            printSettings.PrinterName = printerName;

            return printSettings;
        }

        /// <summary>
        /// The login window is shown before this one closes, so a window stays open. Under WPF's
        /// default OnLastWindowClose shutdown mode, closing first would end the application.
        /// </summary>
        private async Task cerrarSesion()
        {
             winIniciarSesion main = new winIniciarSesion();
             main.Show();
             this.Close();
        }

        /// <summary>
        /// Downloads in two sequential steps on one pool thread: the articles catalog first, then
        /// documents. terminarSincronizacion here runs only if both steps finish; on an exception
        /// it is skipped, and the callers' finally blocks clear the flag instead.
        /// </summary>
        public async Task sincronizarDatos()
        {
            if (sincronizando == true)
                return;

            iniciarSincronizacion();

            mostrarSnackBar("Sincronizando datos..");

            IProgress<string> reportarProgreso = new Progress<string>(reportarProgresoSincronizacion);
            
            #pragma warning disable CS4014
            // Both bd objects are created inside the lambda, so their work and their database
            // access stay on the pool thread. Only progress reports come back to the UI.
            await Task.Run(() =>
            {
                clsCatalogos<efArticulos> bd = new clsCatalogos<efArticulos>(App.SessionConexiones, App.SessionModeloSesion);
                bd.sincronizar(App.SessionRutasApi, reportarProgreso);

                clsDocumentos<efDocumento> bd2 = new clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
                bd2.sincronizar(App.SessionRutasApi, reportarProgreso);

            });
            
            terminarSincronizacion();
            mostrarSnackBar("Datos Descargados");
        }

        //Verifica si hay un documento para recontinuar
        private string verificarDocumentoActivo(enumTablaDocumento tablaConsultada)
        {
            clsDocumentos<efDocumento> datos = new clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
            // Selects documents with Estatus = -1 sorted by id descending, so the most recently
            // created pending document of that table comes first.
            string consulta = datos.consultar("id", tablaConsultada.ToString(), "Estatus = -1","id DESC");

            return consulta;
        }

        /// <summary>
        /// The result is read from the global session fields filled in by the authentication
        /// dialog, not from a return value. Only "1" counts as authorised, and pressing "Cancelar"
        /// overrides it. The result is cleared before the dialog, so closing it with Esc denies.
        /// </summary>
        public async Task<bool> verificarPermiso(string nombrePermiso)
        {
            winPopUp winPopUp = new winPopUp("ACEPTAR");
            // The popup's own accept button is hidden; the outcome comes only from what
            // ucUsuarioAutenticacion writes into the session fields.
            winPopUp.btnAceptar.Visibility = Visibility.Collapsed;
            ucUsuarioAutenticacion popUp = new ucUsuarioAutenticacion(nombrePermiso, nombrePermiso + " permiso necesario", winPopUp);
            winPopUp.crearVentana(nombrePermiso + " permiso necesario", popUp);
            App.SessionResultadoDialogo = "";
            // ShowDialog blocks until the dialog closes, so the session fields are checked only
            // after the authentication control has set them.
            winPopUp.ShowDialog();
            if (App.SessionResultadoDialogo != "1" || App.SessionBotonDialogo == "Cancelar")
            {
                //Limpio variables globales de permisos
                App.SessionResultadoDialogo = "";
                // Both fields are cleared on denial so the next check starts empty; on success
                // they are left as the dialog set them.
                App.SessionBotonDialogo = "";
                mostrarSnackBar("No tienes permiso de " + nombrePermiso);
                return false;
            }

            return true;
        }

        private async Task inicializarNavegador()
        {
            // CreateAsync(null) uses the default WebView2 runtime and user data location.
            // EnsureCoreWebView2Async must complete before CoreWebView2 or NavigateToString can be
            // used.
            CoreWebView2Environment environment = await CoreWebView2Environment.CreateAsync(null);
            await navegadorWebDocumentos.EnsureCoreWebView2Async(environment);
            // Set only after both awaits succeed, so a failed setup is tried again on the next
            // print.
            navegadorInicializado = true;
        }

        //Inicializar la pantalla principal
        private async void inicializarValores()
        {
            // Settings are read first because ventanaPrincipal, used at the end of this method,
            // comes from them.
            inicializarConfiguraciones();

            //Obtengo la sucursal a la que pertenece el usuario y es la principal
            App.SessionModeloSesion.IdSucursal = staticEfUsuarios.idSucursal = obtenerIdSucursal();

            // The Principal view is placed first, so it is the first entry in ventanas and what
            // shows behind any popup opened at startup.
            if (existeVentana("Principal") == false)
                crearVentana("Principal", new ucPrinicipal(this));

            // Replays the configured option as if its menu item had been clicked. With the default
            // menuAbrirTurno this opens the open-cash dialog over the Principal view.
            await accionMenu(null, ventanaPrincipal.ToString());
        }
          
        private void inicializarConfiguraciones()
        {
            //Verifico que ya se hayan leido las configuraciones para realizar inicializaciones necesarias
            inicializandoConfiguraciones = true;

            //Inicializo los valores tipo configurables
            clsCatalogos<efConfiguraciones> bd = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
            // The decimal default 20m means the setting is read as a decimal count of minutes.
            minutosSincronizacion = bd.consultarConfiguracion("IntervaloSincronizacion", 20m, false);
            ventanaPrincipal = bd.consultarConfiguracion<enumopcionMenu>("ventanaPrincipal", enumopcionMenu.menuAbrirTurno, true);


            //Verifico las configuraciones
            //En caso de cambiar el tiempo del timer
            timerSincronizacion.Tick += new EventHandler(timerSincronizacion_Tick);
            // Convert.ToInt16 rounds to the nearest whole number with ties to even (2.5 becomes 2,
            // 20 stays 20) and throws OverflowException above 32767. TimeSpan accepts more than 59
            // minutes, so 90 gives 1 h 30 min.
            timerSincronizacion.Interval = new TimeSpan(0, Convert.ToInt16(minutosSincronizacion), 0);
            // Enabling starts the timer, so the first automatic sync comes one interval after
            // startup, not immediately.
            timerSincronizacion.IsEnabled = true;

            inicializandoConfiguraciones = false;
        }
          
        private void guardarConfiguracion(string nombreConfiguracion)
        {
            //Para verifica si es la inicializacion del sistema las configuraciones
            if (inicializandoConfiguraciones==true)
            {
                return;
            }      
        }
     
        /// <summary>
        /// Dispatches a menu choice by name. An explicit opcion wins; otherwise the sender must be
        /// the clicked StackPanel and its Name is used, so any other sender type throws
        /// InvalidCastException, which menu_MouseLeftButtonDown reports through manejoError. Popup
        /// options go to crearPopup first, and then every block below is tested in turn against the
        /// same name.
        /// </summary>
        private async Task accionMenu(object sender, string opcion = "")
        {
            //Nombre del menu presionado
            string nombreOpcion = string.Empty;

            if (opcion != "")
                nombreOpcion = opcion;
            else
            {
                StackPanel elementoMenu = (StackPanel)sender;
                nombreOpcion = elementoMenu.Name;
            }

            //Si es una de estas opciones se crea el popup
            if (nombreOpcion.Contains("menuAbrirTurno", StringComparison.OrdinalIgnoreCase) ||
                nombreOpcion.Contains("menuCapturarIngreso", StringComparison.OrdinalIgnoreCase) ||
                nombreOpcion.Contains("menuCapturarGasto", StringComparison.OrdinalIgnoreCase) ||
                nombreOpcion.Contains("menuCerrarTurno", StringComparison.OrdinalIgnoreCase)||
                nombreOpcion.Contains("menuCapturarIngreso2", StringComparison.OrdinalIgnoreCase)||
                nombreOpcion.Contains("menuCapturarGastoCompras", StringComparison.OrdinalIgnoreCase) ||
                nombreOpcion.Contains("menuCapturarIngresoFinanzas", StringComparison.OrdinalIgnoreCase)||
                nombreOpcion.Contains("menuCapturarGastoFinanzas", StringComparison.OrdinalIgnoreCase)||
                nombreOpcion.Contains("menuConsultarFaltantes", StringComparison.OrdinalIgnoreCase)||
                nombreOpcion.Contains("menuComprarLicencia", StringComparison.OrdinalIgnoreCase))
            {
                // crearPopup returns only after its modal dialog closes, so the view blocks below
                // are tested afterwards.
                await crearPopup(nombreOpcion);
            }

            //Ventana para actualizar todo y resumen de importes
            if (nombreOpcion.Contains("menuInicio", StringComparison.OrdinalIgnoreCase))
            {
                // menuInicio only shows or recreates the Principal view, and no permission is
                // checked.
                if (existeVentana("Principal") == false)
                    crearVentana("Principal", new ucPrinicipal(this));
            }

            //Menu Articulos
            if (nombreOpcion.Contains("menuArticulos", StringComparison.OrdinalIgnoreCase))
            {
                // A denial returns from accionMenu entirely, so none of the later blocks are
                // tested for this click.
                if (App.SessionPermisosUsuarioActual.ArticulosConsultar == false)
                {
                    bool autorizado = await verificarPermiso("ArticulosConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado de Articulos") == false)
                    crearVentana("Listado de Articulos", new ucListados(this, "ListadoArticulos", enumCatalogo.Articulos, null, "", true, true, true, false));
            }

            //Menu Facturar Ventas
            if (nombreOpcion.Equals("menuFacturarVentas", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.FacturasCrear == false)
                {
                    bool autorizado = await verificarPermiso("FacturasCrear");
                    if (!autorizado) return;
                }
                // Unlike most blocks, an existing listing is rebuilt. existeVentana first shows
                // the old one, then actualizarVentana swaps in a new ucListados, so the list
                // reloads on every click.
                if (existeVentana("Listado de Ventas Facturar") == false)
                    crearVentana("Listado de Ventas Facturar", new ucListados(this, "ListadoVentasFacturar", null, enumDocumento.Ventas, "", true, false, false, false));
                else
                    actualizarVentana("Listado de Ventas Facturar", new ucListados(this, "ListadoVentasFacturar", null, enumDocumento.Ventas, "", true, false, false, false));
            }

            //Menu Ejecutar Reporte
            if (nombreOpcion.Contains("menuEjecutarReporte", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.ReportesConsultar == false)
                {
                    bool autorizado = await verificarPermiso("ReportesConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Ejecucion de Reportes") == false)
                    crearVentana("Ejecucion de Reportes", new ucListados(this, "ListadoEjecutarReportes", enumCatalogo.Reportes, null, "", true, false, false, false));
            }

            //Menu Modificadores
            if (nombreOpcion.Contains("menuModificadores", StringComparison.OrdinalIgnoreCase))
            {
                // No permission check guards this listing.
                if (existeVentana("Listado Modificadores") == false)
                    crearVentana("Listado Modificadores", new ucListados(this, "ListadoModificadores", enumCatalogo.Articulos, null, "", true, false, false, false));
            }

            #region Menu de clientes
            // The blocks are not else-if. Tests whose name is part of a longer menu name
            // ("menuCobrarVentas" in "menuCobrarVentasFinanzas") use Equals, so one click runs one
            // block.
            if (nombreOpcion.Contains("menuClientesConsultar", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.ClientesConsultar == false)
                {
                    bool autorizado = await verificarPermiso("ClientesConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado de Clientes") == false)
                    crearVentana("Listado de Clientes", new ucListados(this, "ListadoClientes", enumCatalogo.Clientes, null, "", true, true, true, false));
            }
            #endregion

            #region Menu de ventas
            if (nombreOpcion.Contains("menuCapturarVenta", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.VentasCrear == false)
                {
                    bool autorizado = await verificarPermiso("VentasCrear");
                    if (!autorizado) return;
                }

                // The cash box query is skipped when the session already holds a cash id.
                // Otherwise the database is asked for an active one, and the sale stops if there
                // is none.
                if (App.SessionIdCaja == "")
                {
                    clsDocumento doc = new clsDocumento();
                    string caja = doc.verificarCajaActiva();
                    if (caja == "")
                    {
                        mostrarSnackBar("Selecciona 'Abrir Caja' en Menu Lateral");
                        return;
                    }
                }

                //Verifico si no hay una venta activa, para continuar con ella y no crear una nueva
                string id = verificarDocumentoActivo(enumTablaDocumento.Ventas);

                // The title is the fixed enum name "Ventas", so while that view exists a click
                // shows it unchanged. The id found above is used only when the view is first
                // built.
                if (existeVentana(enumDocumento.Ventas.ToString()) == false)
                    crearVentana(enumDocumento.Ventas.ToString(), new ucDocumentos(enumDocumento.Ventas, this, enumDocumento.Ventas.ToString(), id));
            }

             if (nombreOpcion.Contains("menuCapturarDevolucion", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.DevolucionesCrear == false)
                {
                    bool autorizado = await verificarPermiso("DevolucionesCrear");
                    if (!autorizado) return;
                }
                if (App.SessionIdCaja == "")
                {
                    clsDocumento doc = new clsDocumento();
                    string caja = doc.verificarCajaActiva();
                    if (caja == "")
                    {
                        mostrarSnackBar("No hay Caja Activa");
                        return;
                    }
                }

                //Verifico si no hay una devolucion activa, para continuar con ella y no crear una nueva
                string id = verificarDocumentoActivo(enumTablaDocumento.Devoluciones);

                // The pending id is part of the title, so each pending return gets its own entry:
                // id "57" gives "Devolucion57". The same title is passed into ucDocumentos.
                string ventana = "Devolucion" + id;

                 if (existeVentana(ventana) == false)
                    crearVentana(ventana, new ucDocumentos(enumDocumento.Devoluciones, this,ventana,id));
            }

            if (nombreOpcion.Contains("menuConsultarVentas", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.VentasConsultar == false)
                {
                    bool autorizado = await verificarPermiso("VentasConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado de Ventas") == false)
                    crearVentana("Listado de Ventas", new ucListados(this, "ListadoVentas", null, enumDocumento.Ventas, "", true, true, true, false));
            }

            if (nombreOpcion.Equals("menuCobrarVentas", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.CobrosCrear == false)
                {
                    bool autorizado = await verificarPermiso("CobrosCrear");
                    if (!autorizado) return;
                }
                // menuCobrarVentasFinanzas uses the same title with the last flag false. Whichever
                // option runs first builds the view, and the other one only shows it.
                if (existeVentana("Listado de Ventas Por Cobrar") == false)
                    crearVentana("Listado de Ventas Por Cobrar", new ucListados(this, "ListadoPagarVentas", null, enumDocumento.Ventas, "", true, false, false, true));
            }

            if (nombreOpcion.Equals("menuConsultarDevolucion", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.DevolucionesConsultar == false)
                {
                    bool autorizado = await verificarPermiso("DevolucionesConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado Devoluciones de Cliente") == false)
                    crearVentana("Listado Devoluciones de Cliente", new ucListados(this, "ListadoDevoluciones", null, enumDocumento.Devoluciones, "", true, true, true, false));
            }
            #endregion

             #region menu proveedores
              if (nombreOpcion.Contains("menuCatalogoProveedores", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.ProveedoresConsultar == false)
                {
                    bool autorizado = await verificarPermiso("ProveedoresConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado Proveedores") == false)
                    crearVentana("Listado Proveedores", new ucListados(this, "ListadoProveedores", enumCatalogo.Proveedores, null, "", true, true, true, false));
            }
            #endregion
           
            #region menu compras
            if (nombreOpcion.Contains("menuCapturarCompra", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.ComprasCrear == false)
                {
                    bool autorizado = await verificarPermiso("ComprasCrear");
                    if (!autorizado) return;
                }
                //Verifico si no hay una compra activa, para continuar con ella y no crear una nueva
                string id = verificarDocumentoActivo(enumTablaDocumento.Compras);
                // As with returns, the title carries the id, so "Compras" plus id "12" gives
                // "Compras12", and each pending purchase has its own entry.
                string ventana = enumDocumento.Compras.ToString() + id;

                if (existeVentana(ventana) == false)
                    crearVentana(ventana, new ucDocumentos(enumDocumento.Compras, this, ventana, id));
            }

            if (nombreOpcion.Contains("menuConsultarCompras", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.ComprasConsultar == false)
                {
                    bool autorizado = await verificarPermiso("ComprasConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado Compras") == false)
                    crearVentana("Listado Compras", new ucListados(this, "ListadoCompras", null, enumDocumento.Compras, "", true, true, true, false));
            }

            if (nombreOpcion.Contains("menuPagarCompras", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.PagosCrear == false)
                {
                    bool autorizado = await verificarPermiso("PagosCrear");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado Pagar Compras") == false)
                    crearVentana("Listado Pagar Compras", new ucListados(this, "ListadoPagarCompras", null, enumDocumento.Compras, "", true, false, false, true));
            }

            #endregion
            
            #region Menu de devolucion proveedor

            if (nombreOpcion.Contains("menuDevolucionProveedor", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.RechazosCrear == false)
                {
                    bool autorizado = await verificarPermiso("RechazosCrear");
                    if (!autorizado) return;
                }
                //Verifico si no hay un rechazo activo, para continuar con ella y no crear una nueva
                string id = verificarDocumentoActivo(enumTablaDocumento.Rechazos);

                // Supplier returns follow the same id-in-title scheme under the "Rechazo" prefix.
                string ventana = "Rechazo" + id;

                if (existeVentana(ventana) == false)
                    crearVentana(ventana, new ucDocumentos(enumDocumento.Rechazos, this, ventana, id));
            }

            if (nombreOpcion.Contains("menuConsultarDevolucionProveedor", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.RechazosConsultar == false)
                {
                    bool autorizado = await verificarPermiso("RechazosConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado Devoluciones Proveedor") == false)
                    crearVentana("Listado Devoluciones Proveedor", new ucListados(this, "ListadoRechazos", null, enumDocumento.Rechazos, "", true, true, true, false));
            }
            #endregion

            #region menu Financiero
            if (nombreOpcion.Contains("menuCobrarVentasFinanzas", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.CobrosCrear == false)
                {
                    bool autorizado = await verificarPermiso("CobrosCrear");
                    if (!autorizado) return;
                }
                // Same title as the menuCobrarVentas block, so this one only builds the listing if
                // that block has not built it first.
                if (existeVentana("Listado de Ventas Por Cobrar") == false)
                    crearVentana("Listado de Ventas Por Cobrar", new ucListados(this, "ListadoPagarVentas", null, enumDocumento.Ventas, "", true, false, false, false));
            }

            if (nombreOpcion.Contains("menuConsultarCobros", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.CobrosConsultar == false)
                {
                    bool autorizado = await verificarPermiso("CobrosConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado de Cobros") == false)
                    crearVentana("Listado de Cobros", new ucListados(this, "ListadoCobros", null, enumDocumento.Cobros, "", true, false, true, false));
            }

            if (nombreOpcion.Contains("menuCosultarPagos", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.PagosConsultar == false)
                {
                    bool autorizado = await verificarPermiso("PagosConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado Pagos") == false)
                    crearVentana("Listado Pagos", new ucListados(this, "ListadoPagos", null, enumDocumento.Pagos, "", true, false, true, false));
            }

            //Caja
            if (nombreOpcion.Contains("menuConsultarCortesCaja", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.CortesCajaConsultar == false)
                {
                    bool autorizado = await verificarPermiso("CortesCajaConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado CortesCaja") == false)
                    crearVentana("Listado CortesCaja", new ucListados(this, "ListadoCortesCaja", enumCatalogo.Cajas, null, "", true, false, false, false));
            }

            #endregion

            #region menu de facturacion
            if (nombreOpcion.Contains("menuCrearFactura", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.FacturasCrear == false)
                {
                    bool autorizado = await verificarPermiso("FacturasCrear");
                    if (!autorizado) return;
                }
                // Built without the pending-document lookup that sales, returns and purchases use.
                if (existeVentana("Factura") == false)
                    crearVentana("Factura", new ucDocumentos(enumDocumento.Facturas, this, "Factura"));
            }

            if (nombreOpcion.Contains("menuFacturarVentasFacturacion", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.FacturasCrear == false)
                {
                    bool autorizado = await verificarPermiso("FacturasCrear");
                    if (!autorizado) return;
                }
                // Shares its title with menuFacturarVentas but, unlike that block, only shows an
                // existing view instead of reloading it.
                if (existeVentana("Listado de Ventas Facturar") == false)
                    crearVentana("Listado de Ventas Facturar", new ucListados(this, "ListadoVentasFacturar", null, enumDocumento.Ventas, "", true, false, false, false));
            }

            if (nombreOpcion.Contains("menuConsultarFacturas", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.FacturasConsultar == false)
                {
                    bool autorizado = await verificarPermiso("FacturasConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado Facturas") == false)
                    crearVentana("Listado Facturas", new ucListados(this, "ListadoFacturasVentas", null, enumDocumento.Facturas, "", true, false, false, false));
            }

            //Nota de Credito
            if (nombreOpcion.Contains("menuCrearNotaCredito", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.CreditosCrear == false)
                {
                    bool autorizado = await verificarPermiso("CreditosCrear");
                    if (!autorizado) return;
                }
                // Credit notes reuse the Devoluciones document type under their own title "Nota de
                // Credito".
                if (existeVentana("Nota de Credito") == false)
                    crearVentana("Nota de Credito", new ucDocumentos(enumDocumento.Devoluciones, this, "Nota de Credito"));
            }

            if (nombreOpcion.Contains("menuConsultarCredito", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.CreditosConsultar == false)
                {
                    bool autorizado = await verificarPermiso("CreditosConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado Notas de Credito") == false)
                    crearVentana("Listado Notas de Credito", new ucListados(this, "ListadoNotasCredito", null, enumDocumento.Devoluciones, "", true, false, false, false));
            }
            #endregion

            #region menu de inventarios
            //Crear Auditoria o Inventario
            if (nombreOpcion.Contains("menuCapturarInventario", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.InventariosCrear == false)
                {
                    bool autorizado = await verificarPermiso("InventariosCrear");
                    if (!autorizado) return;
                }

                // Each click rebuilds the inventory listing and replaces the stored content when
                // the view already exists.
                if (existeVentana(enumDocumento.Inventarios.ToString()) == true)
                    actualizarVentana(enumDocumento.Inventarios.ToString(), new ucListados(this, "ListadoArticulos", enumDocumento.Inventarios, true));
                else
                    crearVentana(enumDocumento.Inventarios.ToString(), new ucListados(this, "ListadoArticulos", enumDocumento.Inventarios, true));
            }

            if (nombreOpcion.Contains("menuConsultarInventarios", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.InventariosConsultar == false)
                {
                    bool autorizado = await verificarPermiso("InventariosConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado Inventarios") == false)
                    crearVentana("Listado Inventarios", new ucListados(this, "ListadoInventarios", null, enumDocumento.Inventarios, "", true, false, false, false));
            }
            //Entradas o salidas
            if (nombreOpcion.Contains("menuConsultarSolicitudEntrada", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.EntradasConsultar == false)
                {
                    bool autorizado = await verificarPermiso("EntradasConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado Solicitud Entradas") == false)
                    crearVentana("Listado Solicitud Entradas", new ucListados(this, "ListadoSolicitudEntradas", null, enumDocumento.SolicitudEntradas, "", true, false, false, false));
            }

            if (nombreOpcion.Contains("menuCapturarEntrada", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.EntradasCrear == false)
                {
                    bool autorizado = await verificarPermiso("EntradasCrear");
                    if (!autorizado) return;
                }
                if (existeVentana(enumDocumento.Entradas.ToString()) == false)
                    crearVentana(enumDocumento.Entradas.ToString(), new ucDocumentos(enumDocumento.Entradas, this, enumDocumento.Entradas.ToString()));

            }

            // This test has no StringComparison, so it is a case-sensitive ordinal match, unlike
            // the blocks around it; the same holds for menuConsultarSalidas.
            if (nombreOpcion.Contains("menuConsultarEntradas"))
            {
                if (App.SessionPermisosUsuarioActual.EntradasConsultar == false)
                {
                    bool autorizado = await verificarPermiso("EntradasConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado Entradas") == false)
                    crearVentana("Listado Entradas", new ucListados(this, "ListadoEntradas", null, enumDocumento.Entradas, "", true, false, false, false));
            }

            if (nombreOpcion.Contains("menuCapturarSalida", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.SalidasCrear == false)
                {
                    bool autorizado = await verificarPermiso("SalidasCrear");
                    if (!autorizado) return;
                }
                if (existeVentana(enumDocumento.Salidas.ToString()) == false)
                    crearVentana(enumDocumento.Salidas.ToString(), new ucDocumentos(enumDocumento.Salidas, this, enumDocumento.Salidas.ToString()));

            }

            if (nombreOpcion.Contains("menuConsultarSalidas"))
            {
                if (App.SessionPermisosUsuarioActual.SalidasConsultar == false)
                {
                    bool autorizado = await verificarPermiso("SalidasConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado Salidas") == false)
                    crearVentana("Listado Salidas", new ucListados(this, "ListadoSalidas", null, enumDocumento.Salidas, "", true, false, false, false));
            }

            if (nombreOpcion.Contains("menuListadoFaltantes", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.EntradasConsultar == false)
                {
                    bool autorizado = await verificarPermiso("EntradasConsultar");
                    if (!autorizado) return;
                }
                // A separate title from "Listado Entradas" but the same listing source and
                // document type, so both can be stored as distinct entries.
                if (existeVentana("Listado Faltantes") == false)
                    crearVentana("Listado Faltantes", new ucListados(this, "ListadoEntradas", null, enumDocumento.Entradas, "", true, false, false, false));
            }
            #endregion

            #region menu Configuraciones
            //Menu de Configuraciones
            if (nombreOpcion.Contains("menuConfigurarGenerales", StringComparison.OrdinalIgnoreCase))
            {
                // Both configuration options are guarded by ConfiguracionesAvanzadas.
                if (App.SessionPermisosUsuarioActual.ConfiguracionesAvanzadas == false)
                {
                    bool autorizado = await verificarPermiso("ConfiguracionesAvanzadas");
                    if (!autorizado) return;
                }
                if (existeVentana("ConfiguracionesGenerales") == false)
                    crearVentana("ConfiguracionesGenerales", new ucConfiguracionGeneral(this));
            }

            //Menu configuraciones
            if (nombreOpcion.Contains("menuConfiguraciones", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.ConfiguracionesAvanzadas == false)
                {
                    bool autorizado = await verificarPermiso("ConfiguracionesAvanzadas");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado Configuraciones") == false)
                    crearVentana("Listado Configuraciones", new ucListados(this, "ListadoConfiguraciones", enumCatalogo.Configuraciones, null, "", true, false, false, false));
            }

            //Menu Reportes
            if (nombreOpcion.Contains("menuConfigurarReportes", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.ReportesConsultar == false)
                {
                    bool autorizado = await verificarPermiso("ReportesConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado Reportes") == false)
                    crearVentana("Listado Reportes", new ucListados(this, "ListadoReportes", enumCatalogo.Reportes, null, "", true, true, true, false));
            }

            //Menu Usuarios
            if (nombreOpcion.Contains("menuUsuarios", StringComparison.OrdinalIgnoreCase))
            {
                if (App.SessionPermisosUsuarioActual.UsuariosConsultar == false)
                {
                    bool autorizado = await verificarPermiso("UsuariosConsultar");
                    if (!autorizado) return;
                }
                if (existeVentana("Listado Usuarios") == false)
                    crearVentana("Listado Usuarios", new ucListados(this, "ListadoPermisos", enumCatalogo.Permisos, null, "", true, false, false, false));
            }

            //Validaciones
            if (nombreOpcion.Contains("menuValidaciones", StringComparison.OrdinalIgnoreCase))
            {
                // Validaciones, Promociones and Sucursales open without any permission check.
                if (existeVentana("Listado Validaciones") == false)
                    crearVentana("Listado Validaciones", new ucListados(this, "ListadoValidaciones", enumCatalogo.Validaciones, null, "", true, false, false, false));
            }

            //Promociones
            if (nombreOpcion.Contains("menuPromociones", StringComparison.OrdinalIgnoreCase))
            {
                if (existeVentana("Listado Promociones") == false)
                    crearVentana("Listado Promociones", new ucListados(this, "ListadoPromociones", enumCatalogo.Promociones, null, "", true, false, false, false));
            }

            //Sucursales
            if (nombreOpcion.Contains("menuSucursales", StringComparison.OrdinalIgnoreCase))
            {
                if (existeVentana("Listado Sucursales") == false)
                    crearVentana("Listado Sucursales", new ucListados(this, "ListadoSucursales", enumCatalogo.Sucursales, null, "", true, false, false, false));
            }
            #endregion
          
        }

        private void iniciarSincronizacion()
        {
            // Disables the sync menu item for the duration. terminarSincronizacion is the only
            // place in this class that enables it again.
            sincronizando = true;
            menuSincronizar.IsEnabled = false;
            logger.Info("Sincronizacion iniciada por el usuario");
        }

        private void terminarSincronizacion()
        {
            // Clears the flag checked by subirDatos, sincronizarDatos and the timer, so the next
            // sync can start.
            sincronizando = false;
            menuSincronizar.IsEnabled = true;
            menuSincronizar.Opacity = 100;
            logger.Info("Sincronizacion terminada");
        }

        private async Task comprarLicencia()
        {
            //Verifico que exista una caja seleccionada
            clsDocumentos<efCorteCaja> bd = new clsDocumentos<efCorteCaja>(App.SessionConexiones, App.SessionModeloSesion);
            efCorteCaja cajaActiva = bd.verificarCajaActiva();

            winPopUp popUp = new winPopUp("ACEPTAR");
            ucCajaTabulador contenido = new ucCajaTabulador(popUp, cajaActiva);

            popUp.crearVentana("Tabulador de dinero en efectivo", contenido);
        }

        private async void timerSincronizacion_Tick(object sender, EventArgs e)
        {
            // The early return sits outside the try, so its finally does not run. A tick during a
            // running sync therefore leaves the flag and the menu state alone.
            if (sincronizando == true)
                return;

            try
            {
                await sincronizarDatos();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "winPrincipal.timerSincronizacion_Tick");
                mostrarSnackBar(ex.Message);
            }
            finally
            {
                // Runs after success or failure, so an exception in the background work still
                // clears sincronizando and the next tick can try again.
                terminarSincronizacion();
            }
        }

        private async void menuComprar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                await comprarLicencia();
            }
            catch (Exception ex)
            {
                manejoError(ex, sender, e);
            }
        }

        private async void menuCerrarSesion_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                await cerrarSesion();
            }
            catch (Exception ex)
            {
                manejoError(ex, sender, e);
            }
        }

        private async void menuSincronizar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                    // The menu item is disabled while a sync runs, so a click normally starts a
                    // new one. The finally re-enables it even if the download throws.
                    await sincronizarDatos();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "MainWindow.btnSincronizarDatos_Click");
                mostrarSnackBar(ex.Message);
            }
            finally
            {
                terminarSincronizacion();
            }
        }

        private void btnCrearCaja(ucAbrirCaja contenido, RoutedEventArgs e)
        {
            contenido.crearCaja();
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                // The scroll logic lives in clsHelpersWpf; failures are reported through
                // manejoError instead of escaping the event.
                clsHelpersWpf.ponerScroll(sender, e);
            }
            catch (Exception ex)
            {
                manejoError(ex, sender, e);
            }
        }

       
        private async void menu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The drawer closes only after accionMenu finishes, including any modal popup it
                // opened. If accionMenu throws, the drawer stays open and the error is shown.
                await accionMenu(sender);
                drawerHostMenuLateral.IsLeftDrawerOpen = false;
                drawerHostMenuLateral.OverlayBackground = null;
            }
            catch (Exception ex)
            {
                manejoError(ex, sender, e);
            }
        }

    }

}
