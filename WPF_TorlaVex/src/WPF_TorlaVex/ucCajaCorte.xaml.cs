/*
 * Runs the summary step of a cash cut inside a parent winPopUp. The constructor hooks the parent's
 * Aceptar and Cancelar buttons, totals the cash from the denomination counts stored on the shared
 * efCorteCaja and shows that total in txtEfectivo. On Aceptar, the till is closed with the counted
 * total, the cut is shown for printing in a modal preview, and then the parent closes. On
 * Cancelar, the handlers are detached and the parent shows the tabulator step again with the same
 * efCorteCaja. That object is also the DataContext.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Windows.Media.Effects;
using libOpravy;

namespace WPF_TorlaVex
{
    public partial class ucCajaCorte
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        private winPopUp winPadre;
        public string tituloVentana;
        private clsRegistro registro = new clsRegistro();
        private List<string> id = new List<string>();
        private string estadoActual = string.Empty;

        private efDocumentoPago pagoActual = new efDocumentoPago();
        private efDocumentoInventario inventarioActual = new efDocumentoInventario();
        private string documento = string.Empty;

        /// <summary>
        /// The same efCorteCaja passes between the tabulator and this summary, and it receives the
        /// counted total before the till is closed.
        /// </summary>
        private efCorteCaja corte;

        public ucCajaCorte(winPopUp winPadre, efCorteCaja _corte)
        {
            this.winPadre = winPadre;
            this.InitializeComponent();
            // inicializarValores runs before corte is assigned and works on the parameter. The
            // handlers it attaches read the field, which is set before any click can reach them.
            inicializarValores(_corte);

            corte = _corte;
            DataContext = corte;
        }

        #region Public Methods

        private void inicializarValores(efCorteCaja corte)
        {
            // The tabulator step collapses Aceptar, so it is shown again here.
            winPadre.btnAceptar.Visibility = Visibility.Visible;

            // The parent window keeps its Aceptar and Cancelar buttons across steps. Each summary
            // attaches its handlers and btnRegresar_Click detaches them, so only the summary on
            // screen answers.
            winPadre.btnAceptar.Click += BtnAceptar_Click;
            winPadre.btnCancelar.Click += btnRegresar_Click;

            clsDocumentos<efCorteCaja> bd = new clsDocumentos<efCorteCaja>(App.SessionConexiones, App.SessionModeloSesion);
            // The starting figure is the total computed from the denomination counts the tabulator
            // stored on corte, and the user may overwrite it in the box.
            decimal conteoEfectivo = bd.calcularTabuladorEfectivo(corte);
            txtEfectivo.Text = conteoEfectivo.ToString();
            // Called for its effect; nothing it returns is read here.
            bd.calcularGastosCaja(corte);

        }
        #endregion Public Methods

        #region Commands

        private async void BtnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Order matters: the till is closed before the cut is printed, and the parent
                // closes only after the modal preview is dismissed. Any exception skips the rest
                // and leaves the window open.
                await cerrarCaja();
                await prepararImpresion();
                winPadre.Close();
            }
            catch (Exception ex)
            {
                string mensaje = "";
                // Only this exact DBNull cast message becomes the message asking for at least one
                // sale. Any other error is passed on with an empty message.
                if (ex.Message == "Object cannot be cast from DBNull to other types.")
                    mensaje = "Necesita capturar al menos una venta ";
                winPadre.manejoError(ex, sender, e, mensaje);
            }
        }
        //====================================================================================
        private async Task cerrarCaja()
        {
            clsDocumentos<efCorteCaja> bd = new clsDocumentos<efCorteCaja>(App.SessionConexiones, App.SessionModeloSesion);
            decimal conteoEfectivo = 0;

            // An empty or non-numeric box leaves the count at 0, which then differs from any
            // nonzero denomination sum.
            try { conteoEfectivo = Convert.ToDecimal(txtEfectivo.Text); }
            catch { }
            decimal suma = bd.calcularTabuladorEfectivo(corte);
            // Example: the denominations add up to 1500 but the box reads 1400. All ten counts are
            // set to 0 and 1400 is stored, so the saved breakdown does not disagree with the typed
            // total.
            if (conteoEfectivo != suma)
                reiniciarTabulador();

            corte.ConteoEfectivo = conteoEfectivo;
            corte.ConteoEfectivoTotal = conteoEfectivo;

            // If this throws, the session till id is not cleared and the error reaches
            // BtnAceptar_Click.
            bd.cerrarCaja(corte);
            //Después se cierra siempre.
            App.SessionIdCaja = "";
        }

        //====================================================================================
        private void reiniciarTabulador()
        {
            // Zeroes all ten denomination counts on corte, from 1000 down to 1.
            corte.Moneda1000 = 0;
            corte.Moneda500 = 0;
            corte.Moneda200 = 0;
            corte.Moneda100 = 0;
            corte.Moneda50 = 0;
            corte.Moneda20 = 0;
            corte.Moneda10 = 0;
            corte.Moneda5 = 0;
            corte.Moneda2 = 0;
            corte.Moneda1 = 0;
        }
        //====================================================================================
        private void esNumerico(object sender, TextCompositionEventArgs e) { try { e.Handled = dirLibrerias.clsHelpersWpf.esNumerico(sender, e); } catch { } }
        //====================================================================================
        private void esEntero(object sender, TextCompositionEventArgs e) { try { e.Handled = dirLibrerias.clsHelpersWpf.esEntero(e); } catch { } }
        //====================================================================================
        private void txt_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all text lets a typed digit replace the current value instead of being
            // appended to it.
            TextBox txt = sender as TextBox;
            txt.SelectAll();
        }
        //====================================================================================
        private void txt_ChangeFocus(object sender, KeyEventArgs e)
        {
            try
            {
                TextBox txt = sender as TextBox;
                if (e.Key == Key.Enter)
                {
                    // Enter on an empty box writes 0 before moving to the next control.
                    if (txt.Text == "")
                        txt.Text = "0";
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Comando_KeyPress_UcDocumento");
            }
        }
        //====================================================================================
        private async Task imprimirCorteCaja(string idCorteCaja)
        {
            //===>
            clsReportes<efReportes> bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            // Uses the same report lookup as prepararImpresion, but for an explicit cut id and
            // rendered as PDF.
            efReportes reporteImprimir = bd.consultarReportePorUsuario("Impresioncortecaja");
            modCondicionesReporte condicionesImprimir = bd.configurarCondiciones(idCorteCaja, reporteImprimir.Id);
            //===>
            winPopUp ventana = new winPopUp("ACEPTAR");
            ucVistaImpresion popUp = new ucVistaImpresion(reporteImprimir, condicionesImprimir, ventana, libOpravy.enumFormatosImpresionDocumentos.PDF, true);
            ventana.crearVentana("vistaImpresion", popUp);
            ventana.ShowDialog();
        }
        //=================================================================================================================
        private async Task prepararImpresion()
        {
            clsReportes<efReportes> bd = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            // The report is looked up by its key for the current user, and the conditions tie it
            // to this cut's Id.
            efReportes reporte = bd.consultarReportePorUsuario("Impresioncortecaja");
            modCondicionesReporte condiciones = bd.configurarCondiciones(corte.Id, reporte.Id);
            winPopUp popUp = new winPopUp("ACEPTAR");
            ucVistaImpresion contenido = new ucVistaImpresion(reporte, condiciones, popUp, libOpravy.enumFormatosImpresionDocumentos.Impresión);
            popUp.crearVentana("vistaImpresion", contenido);
            // ShowDialog blocks until the preview closes, so the awaiting caller continues only
            // then.
            popUp.ShowDialog();
        }
        //=================================================================================================================
        private async Task<bool> cargarConfiguracionImprimirDocumentoDirecto()
        {
            clsCatalogos<efConfiguraciones> empresa = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
            efConfiguraciones configuracion = new efConfiguraciones();
            // The key is the fixed prefix plus the lowercased user name. For example, user ADMIN
            // gives ConfiguracionImprimirDocumentoDirectoadmin.
            configuracion.Id = "ConfiguracionImprimirDocumentoDirecto" + App.SessionUsuarioActual.ToLower();
            configuracion = empresa.consultarConfiguracion(configuracion);

            // An empty value means the setting has not been stored yet, so a default of false
            // (show the preview) is written and saved.
            if (configuracion.Valor == "")
            {
                configuracion.Dato = "ConfiguracionImpresionDirectaDocumento";
                configuracion.Valor = "false";
                configuracion.Usuario = App.SessionUsuarioActual;
                configuracion.UsuarioCreacion = App.SessionUsuarioActual;
                configuracion.FechaCreacion = DateTime.Now;
                configuracion.Referencia = "true: Impresión directa, false; muestra la vista previa";

                List<efConfiguraciones> lista = new List<efConfiguraciones>();
                lista.Add(configuracion);
                empresa.editar(lista);
            }

            // Convert.ToBoolean accepts only true or false, ignoring case, and throws on any other
            // stored value.
            bool activo = Convert.ToBoolean(configuracion.Valor);
            return activo;
        }

        private void btnRegresar_Click(object sender, RoutedEventArgs e)
        {
            // Acts only when the tabulator is not already the current view.
            if (winPadre.tituloVentanaActual != "Tabulador de dinero en efectivo")
            {
                // Detaching both handlers stops this summary from reacting after the tabulator
                // replaces it. The next summary attaches its own.
                winPadre.btnAceptar.Click -= BtnAceptar_Click;
                winPadre.btnCancelar.Click -= btnRegresar_Click;
                tituloVentana = "";
                // The same corte goes back, so the tabulator works on the counts already stored on
                // it.
                ucCajaTabulador ucFormaPago = new ucCajaTabulador(winPadre, corte);
                if (winPadre.existeVentana("Tabulador de dinero en efectivo"))
                    winPadre.actualizarVentana("Tabulador de dinero en efectivo", ucFormaPago);
                else
                    winPadre.actualizarVentana("Tabulador de dinero en efectivo", ucFormaPago);
            }
        }
        #endregion Commands
    }
}
