/*
 * Lets the user split a document's payment across cash, credit card, debit card, vouchers and one
 * "other" method chosen from a combo box, and records those payments when the parent popup's
 * Aceptar button is pressed. Each amount box's TextChanged handler parses its text into one of
 * abono1..abono5 and calls actualizarSaldo, which shows what is still owed. Aceptar runs abonar,
 * which saves each positive amount once through crearPago, sums what those calls return into
 * cambio and, outside capture mode, updates and saves the document. The caller reads aceptado,
 * cambio and facturarVenta after the popup closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using dirLibrerias;
using libOpravy;
using libTimbradoSelvenix;
using WPF_TorlaVex;

namespace ucMDI
{
    public partial class ucCobros : UserControl
    {
        enumDocumento tipoDocumento;
        public bool aceptado = false;
        public decimal cambio = 0;
        decimal saldoActual = 0;
        /// <summary>
        /// abono1..abono5 hold cash, credit card, debit card, vouchers and the "other" method, in
        /// that order; pagosGuardados uses the same order.
        /// </summary>
        decimal abono1 = 0, abono2 = 0, abono3 = 0, abono4 = 0, abono5 = 0;
        /// <summary>
        /// A payment's flag is set only after its crearPago call returns, so if a later step throws
        /// and the user presses Aceptar again, payments already saved are not created a second
        /// time.
        /// </summary>
        bool[] pagosGuardados = new bool[5];
        winPopUp winPadre;
        bool esCaptura = false;
        public bool facturarVenta = false;
        modDocumento modDocumentoActualCobro;
        public ucCobros(modDocumento modDocumentoActualCobro, enumDocumento tipoDocumento, winPopUp winPadre)
        {
            InitializeComponent();
            inicializarValores(modDocumentoActualCobro, tipoDocumento, winPadre);
        }
        
        public ucCobros(enumDocumento tipoDocumento,winPopUp winPadre, bool esCaptura)
        {
            InitializeComponent();
            inicializarValores(tipoDocumento, winPadre, esCaptura);
        }

        public ucCobros(modDocumento documento, string v, winPopUp popUp)
        {
        }

        void abonar()
        {
            if (esCaptura)
            {
                if(txtObservaciones.Text == "")
                {
                    throw new Exception("Tienes que Agregar las observaciones");
                }
            }

            // This is read before anything is saved. With no combo item selected and abono5 above
            // zero, it throws, and nothing is recorded.
            string descripcionOtrosCobros = abono5 > 0 ? ((ComboBoxItem)comboBoxOtrosCobros.SelectedItem).Tag.ToString() : "";
            decimal totalRecibido = abono1 + abono2 + abono3 + abono4 + abono5;
            // The amount must cover the whole balance only when IdEmpresa is "000000". Otherwise a
            // partial payment is accepted.
            if(totalRecibido < modDocumentoActualCobro.documento.Saldo && modDocumentoActualCobro.documento.IdEmpresa == "000000")
                throw new Exception("Este monto no cubre el saldo del documento");
            clsDocumentos<efDocumento> bdDocumentos = new clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
            clsDocumento bdEspecificoDocumento = new clsDocumento();

            bdEspecificoDocumento.verificarCajaActiva();

            // In capture mode the document's TotalRecibido, Abono and Saldo are left as they are,
            // and only the payments are created.
            if(!esCaptura)
                modDocumentoActualCobro.documento.TotalRecibido = totalRecibido;
            //guardar abonos
            if (abono1 > 0 && !pagosGuardados[0]) { cambio += bdDocumentos.crearPago(modDocumentoActualCobro, "01-Efectivo", abono1, esCaptura, totalRecibido, App.SessionIdCaja); pagosGuardados[0] = true; }
            if (abono2 > 0 && !pagosGuardados[1]) { cambio += bdDocumentos.crearPago(modDocumentoActualCobro, "04-Tarjeta de Credito", abono2, esCaptura, totalRecibido, App.SessionIdCaja); pagosGuardados[1] = true; }
            if (abono3 > 0 && !pagosGuardados[2]) { cambio += bdDocumentos.crearPago(modDocumentoActualCobro, "28-Tarjeta de débito", abono3, esCaptura, totalRecibido, App.SessionIdCaja); pagosGuardados[2] = true; }
            if (abono4 > 0 && !pagosGuardados[3]) { cambio += bdDocumentos.crearPago(modDocumentoActualCobro, "08-Vales de despensa", abono4, esCaptura, totalRecibido, App.SessionIdCaja); pagosGuardados[3] = true; }
            if (abono5 > 0 && !pagosGuardados[4]) { cambio += bdDocumentos.crearPago(modDocumentoActualCobro, descripcionOtrosCobros, abono5, esCaptura, totalRecibido, App.SessionIdCaja); pagosGuardados[4] = true; }
            // When the total returned is zero, the document keeps whatever Cambio it already had.
            if(cambio > 0)
            {
                modDocumentoActualCobro.documento.Cambio =  cambio;
            }
            
            if (!esCaptura)
            {
                // For example, with Saldo 100, TotalRecibido 150 and Cambio 50, Abono is 100 and
                // Saldo becomes 0.
                modDocumentoActualCobro.documento.Abono = modDocumentoActualCobro.documento.TotalRecibido - modDocumentoActualCobro.documento.Cambio;
                modDocumentoActualCobro.documento.Saldo = modDocumentoActualCobro.documento.Saldo - modDocumentoActualCobro.documento.Abono;
                bdDocumentos.editar(modDocumentoActualCobro.documento);
            }
            
            if (chkFacturarVenta.IsChecked.Value) facturarVenta = true;
        }

        private void actualizarSaldo()
        {
            // The remaining balance is the document's Saldo minus every entered amount, floored at
            // zero. With Saldo 100, 60 cash and 50 card, -10 is shown as 0.
            if (modDocumentoActualCobro != null) {
                saldoActual = modDocumentoActualCobro.documento.Saldo - abono1 - abono2 - abono3 - abono4 - abono5;
                if (saldoActual < 0) saldoActual = 0;
                txtSaldoDocumento.Text = saldoActual.ToString ();
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            txtPagoEfectivo.Focus();
        }

        /// <summary>
        /// Capture mode starts from a new, empty modDocumento whose NombreTabla is the enum's name.
        /// It sets no DataContext and does not call actualizarSaldo, so saldoActual stays 0 until
        /// an amount changes.
        /// </summary>
        void inicializarValores(enumDocumento tipoDocumento, winPopUp winPadre, bool esCaptura)
        {
            this.winPadre = winPadre;
            this.tipoDocumento = tipoDocumento;
            this.esCaptura = esCaptura;
            // The handler is attached to the parent popup's button, so this control reacts to
            // Aceptar without owning that button.
            winPadre.btnAceptar.Click += BtnAceptar_Click;
            modDocumentoActualCobro = new modDocumento();
            modDocumentoActualCobro.documento.NombreTabla = tipoDocumento.ToString();
        }
        /// <summary>
        /// Binds the control to the given document and shows its starting balance right away.
        /// </summary>
        void inicializarValores(modDocumento modDocumentoActualCobro, enumDocumento tipoDocumento, winPopUp winPadre)
        {
            this.winPadre = winPadre;
            this.tipoDocumento = tipoDocumento;
            this.modDocumentoActualCobro = modDocumentoActualCobro;
            winPadre.btnAceptar.Click += BtnAceptar_Click;
            DataContext = modDocumentoActualCobro;
            actualizarSaldo();
        }

        private void txtOtrosCobros_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // An empty box or a lone "." counts as zero, so the user can clear a box or start
                // typing a decimal. Other text that fails to parse goes to manejoError, and abono5
                // keeps its previous value.
                if (txtOtrosCobros.Text == "" || txtOtrosCobros.Text == ".") abono5 = 0; else abono5 = Convert.ToDecimal(txtOtrosCobros.Text);
                actualizarSaldo();
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        private void txtOtrosCobros_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty method is prefilled with the remaining balance. That raises
                // TextChanged, which brings the balance to zero. For example, with 100 owed and 30
                // in cash, entering this box fills it with 70. SelectAll lets typing replace the
                // suggested amount.
                if (abono5 == 0) txtOtrosCobros.Text = saldoActual.ToString();
                txtOtrosCobros.SelectAll();
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        /// <summary>
        /// The popup closes only if abonar completes. On an exception, manejoError reports it, the
        /// popup stays open and aceptado stays false.
        /// </summary>
        private void BtnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                abonar();
                winPadre.Close();
                aceptado = true;
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        /// <summary>
        /// The voucher box gets the same prefill-and-select behavior as the other methods.
        /// </summary>
        private void txtPagoVales_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (abono4 == 0) txtPagoVales.Text = saldoActual.ToString();
                txtPagoVales.SelectAll();
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        /// <summary>
        /// Parses the voucher box into abono4, with empty text or "." counting as zero.
        /// </summary>
        private void txtPagoVales_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (txtPagoVales.Text == "" || txtPagoVales.Text == ".") abono4 = 0; else abono4 = Convert.ToDecimal(txtPagoVales.Text);
                actualizarSaldo();
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        /// <summary>
        /// The debit card box gets the same prefill-and-select behavior as the other methods.
        /// </summary>
        private void txtPagoTDebito_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (abono3 == 0) txtPagoTDebito.Text = saldoActual.ToString();
                txtPagoTDebito.SelectAll();
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        /// <summary>
        /// Parses the debit card box into abono3, with empty text or "." counting as zero.
        /// </summary>
        private void txtPagoTDebito_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (txtPagoTDebito.Text == "" || txtPagoTDebito.Text == ".") abono3 = 0; else abono3 = Convert.ToDecimal(txtPagoTDebito.Text);
                actualizarSaldo();
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        /// <summary>
        /// The credit card box gets the same prefill-and-select behavior as the other methods.
        /// </summary>
        private void txtPagoTCredito_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (abono2 == 0) txtPagoTCredito.Text = saldoActual.ToString();
                txtPagoTCredito.SelectAll();
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        /// <summary>
        /// Parses the credit card box into abono2, with empty text or "." counting as zero.
        /// </summary>
        private void txtPagoTCredito_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (txtPagoTCredito.Text == "" || txtPagoTCredito.Text == ".") abono2 = 0; else abono2 = Convert.ToDecimal(txtPagoTCredito.Text);
                actualizarSaldo();
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        /// <summary>
        /// Once the balance is covered, Enter jumps to Aceptar. Otherwise it moves to the next
        /// field through clsHelpersWpf.tabulacion.
        /// </summary>
        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    if (saldoActual <= 0) winPadre.btnAceptar.Focus();
                    else clsHelpersWpf.tabulacion(e);
                }
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        /// <summary>
        /// Keystrokes are blocked when clsHelpersWpf.esNumerico returns true. If that check throws,
        /// the exception is swallowed and the keystroke goes through.
        /// </summary>
        private void esNumerico(object sender, TextCompositionEventArgs e)
        {
            try
            {
                e.Handled = clsHelpersWpf.esNumerico(sender, e);
            }
            catch {}
        }

        private void txtPagoEfectivo_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (abono1 == 0) txtPagoEfectivo.Text = saldoActual.ToString();
                txtPagoEfectivo.SelectAll();
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        /// <summary>
        /// Parses the cash box into abono1, with empty text or "." counting as zero.
        /// </summary>
        private void txtPagoEfectivo_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (txtPagoEfectivo.Text == "" || txtPagoEfectivo.Text == ".") abono1 = 0; else abono1 = Convert.ToDecimal(txtPagoEfectivo.Text);
                actualizarSaldo();
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        /// <summary>
        /// Opens the cash expander when it is created, which fits with the cash box receiving focus
        /// on Loaded.
        /// </summary>
        private void Expander_Initialized(object sender, EventArgs e)
        {
            try
            {
                ExpanderEfectivo.IsExpanded = true;
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender); }
        }
    }
}
