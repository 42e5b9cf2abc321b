/*
 * Runs the first step of a cash cut: the user enters how many pieces of each of ten denominations,
 * from 1000 down to 1, are in the till. Siguiente parses every box into the matching count on the
 * shared efCorteCaja and then shows, or replaces, the Corte de caja summary in the parent
 * winPopUp, passing the same object. Cancelar closes the parent. Both buttons check the parent's
 * current title and do nothing while the summary is showing.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using libOpravy;

namespace WPF_TorlaVex
{
    public partial class ucCajaTabulador
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        private winPopUp winPadre;
        private clsRegistro registro = new clsRegistro();
        private List<string> id = new List<string>();
        private string estadoActual = string.Empty;

        private efDocumentoPago pagoActual = new efDocumentoPago();
        private efDocumentoInventario inventarioActual = new efDocumentoInventario();
        private string documento = string.Empty;

        private List<ventana> ventanas = new List<ventana>();
        private efCorteCaja corte;
        public ucCajaTabulador(winPopUp winPadre, efCorteCaja _corte)
        {
            this.winPadre = winPadre;
            this.InitializeComponent();
            inicializarValores(_corte);

            corte = _corte;
            DataContext = corte;
        }

        #region Public Methods

        private void inicializarValores(efCorteCaja corte)
        {
            // This step advances with its own Siguiente button. ucCajaCorte makes Aceptar visible
            // again.
            winPadre.btnAceptar.Visibility = Visibility.Collapsed;
        }
        #endregion Public Methods

        private void btnSiguiente_Click(object sender, RoutedEventArgs e)
        {
            // When the summary is already the current view, the click does nothing.
            if (winPadre.tituloVentanaActual != "Corte de caja")
            {
                // Every box must hold an integer. An empty or non-numeric box shows a message and the
                // step does not advance. Enter on an empty box fills in 0 to avoid this.
                try
                {
                // Boxes are read in order from 1000 down to 1. If one fails, the counts read
                // before it are already written to corte.
                corte.Moneda1000 = Convert.ToInt32(txt1000.Text);
                corte.Moneda500 = Convert.ToInt32(txt500.Text);
                corte.Moneda200 = Convert.ToInt32(txt200.Text);
                corte.Moneda100 = Convert.ToInt32(txt100.Text);
                corte.Moneda50 = Convert.ToInt32(txt50.Text);
                corte.Moneda20 = Convert.ToInt32(txt20.Text);
                corte.Moneda10 = Convert.ToInt32(txt10.Text);
                corte.Moneda5 = Convert.ToInt32(txt5.Text);
                corte.Moneda2 = Convert.ToInt32(txt2.Text);
                corte.Moneda1 = Convert.ToInt32(txt1.Text);
                }
                catch (FormatException ex)
                {
                    logger.Warn(ex, "btnSiguiente_Click");
                    MessageBox.Show("Capture una cantidad entera en cada casilla.");
                    return;
                }

                // Each pass builds a fresh summary with the same corte. That summary attaches its
                // own handlers to the parent's buttons and recomputes the cash total from the
                // counts just stored.
                ucCajaCorte ucFormaPago = new ucCajaCorte(winPadre, corte);
                // An existing Corte de caja view is replaced rather than a second one being
                // created.
                if (winPadre.existeVentana("Corte de caja"))
                    winPadre.actualizarVentana("Corte de caja", ucFormaPago);
                else
                    winPadre.crearVentana("Corte de caja", ucFormaPago);
            }
        }

        public void BtnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling closes the whole popup, except while the summary step is showing.
            if (winPadre.tituloVentanaActual != "Corte de caja")
                winPadre.Close();
        }

        #region Commands

        //====================================================================================
        private void esNumerico(object sender, TextCompositionEventArgs e) { try { e.Handled = dirLibrerias.clsHelpersWpf.esNumerico(sender, e); } catch { } }
        //====================================================================================
        private void esEntero(object sender, TextCompositionEventArgs e) { try { e.Handled = dirLibrerias.clsHelpersWpf.esEntero(e); } catch { } }
        //====================================================================================
        private void txt_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all text lets a typed digit replace the current count instead of being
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
                    // Enter on an empty box writes 0, so Siguiente can parse it, before moving to
                    // the next control.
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
        #endregion Commands
    }

}
