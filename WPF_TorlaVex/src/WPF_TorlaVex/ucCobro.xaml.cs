/*
 * Records supplier payments against one purchase or requisition document, or spreads one payment
 * across several such documents. A constructor loads the balance of the document or documents into
 * _total and the first amount box; up to three amount boxes, each with a payment-method combo, are
 * read by abonar when Aceptar is pressed. With one document, crearPago draws down the
 * _saldoRestante field, writes one payment record per method and collects any excess in _cambio.
 * With several, crearMultiPago walks the documents in FechaCreacion order and splits each amount
 * across their stored balances. Every record created through one instance shares folioGrupo as its
 * folio, and the change is returned through App.SessionResultadoDialogo.
 */
using libOpravy;
using MaterialDesignThemes.Wpf;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using NLog;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace WPF_TorlaVex
{
    /// <summary>
    /// Lógica de interacción para ucCobro.xaml
    /// </summary>
    public partial class ucCobro : UserControl
    {
        /*   VARIABLES  */
        string _idDocumento = string.Empty;
        /// <summary>
        /// Compared with "compra" or "requisicion" when one document is shown, and with
        /// "DocumentoCompra" or "DocumentoRequisicion" when several are, so the caller must pass
        /// the form that matches the constructor it uses.
        /// </summary>
        string _tipoDocumento = string.Empty;
        /// <summary>
        /// These placeholders are replaced in cargarDatosDocumento by the loaded record; crearPago
        /// later reads IdEmpresa from whichever one matches _tipoDocumento to look up the supplier.
        /// </summary>
        efDocumentoRequisicion documentoRequisicion = new efDocumentoRequisicion();
        efDocumentoCompra documentoCompra = new efDocumentoCompra();
        efDocumentoRechazo documentoRechazo = new efDocumentoRechazo();
        /// <summary>
        /// Balance loaded at construction (one document's Saldo, or the sum over several);
        /// actualizarSaldo subtracts the three typed amounts from it to show what is still owed.
        /// </summary>
        decimal _total = 0;
        /// <summary>
        /// Running balance for the single-document path: set to _total on load and reduced by each
        /// crearPago call until it reaches 0.
        /// </summary>
        public decimal _saldoRestante = 0;
        /// <summary>
        /// Amount paid beyond the balance; abonar and crearMultiPago copy it into
        /// App.SessionResultadoDialogo when it ends up above 0.
        /// </summary>
        public decimal _cambio = 0;
        List<string> _idsDocumento = new List<string>();
        /// <summary>
        /// Chooses the path in abonar: false sends the amounts to crearPago, true sends the id list
        /// to crearMultiPago.
        /// </summary>
        bool _multiples = false;
        /// <summary>
        /// Empty until the first payment record is inserted; that record's new id then becomes the
        /// folio of every later record created by this control instance.
        /// </summary>
        string folioGrupo = string.Empty;
        string nombreDocumento = string.Empty;
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Supplier catalog used by agregarMultipago for each document's supplier lookup.
        /// </summary>
        clsCatalogos<efProveedores> proveedorBD = new clsCatalogos<efProveedores>(App.SessionConexiones, App.SessionModeloSesion);

        /***************/
        //constructor
        public ucCobro(string idDocumento, string tipoDocumento)
        {
            // InitializeComponent runs first because cargarDatosDocumento writes to labelFolio,
            // txtTotal and txtSaldo, which exist only after the XAML is built.
            InitializeComponent();
            _idDocumento = idDocumento;
            _tipoDocumento = tipoDocumento;
            cargarDatosDocumento();
            fechaCobroDatepicker.SelectedDate = DateTime.Today;
            horaTimePicker.SelectedTime = DateTime.Now;
            // The first amount box holds the full balance, so it is focused and selected; typing
            // replaces the whole amount instead of appending digits to it.
            txtTotal.Focus();
            txtTotal.SelectAll();
        }

        public ucCobro(List<string> idDocumento, string tipoDocumento)
        {
            InitializeComponent();
            _tipoDocumento = tipoDocumento;
            _idsDocumento = idDocumento;
            // Marks the instance for crearMultiPago; _idDocumento stays empty in this form.
            _multiples = true;
            fechaCobroDatepicker.SelectedDate = DateTime.Today;
            horaTimePicker.SelectedTime = DateTime.Now;
            // Fills txtTotal and _total from the sum of the listed documents; _saldoRestante is
            // not set here because the multi-document path tracks each document's balance
            // separately.
            cargarVariosDocumentos();
        }

        private void draMensajes_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {

        }

        private void draMensajes_FocusableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        private void draMensajes_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        private void draMensajes_LayoutUpdated(object sender, EventArgs e)
        {

        }

        private void draMensajes_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {

        }

        private void draMensajes_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        private void tglMostrarBotonesBilletes_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void gridDigitos_Click(object sender, RoutedEventArgs e)
        {

        }

        private void gridOperadores_Click(object sender, RoutedEventArgs e)
        {

        }

        private void txt_GotFocus(object sender, RoutedEventArgs e)
        {
            // Shared GotFocus handler: selecting all the text lets a new amount overwrite the old
            // one. The sender is expected to be a TextBox, since the cast result is used directly.
            var txt = sender as TextBox;
            txt.SelectAll();
        }

        private void Tabulador(object sender, KeyEventArgs e)
        {

        }

        private void tipoCobro3ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void txtTotal_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        private void txtTotal_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void tipoCobro2ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void TabuladorArribaAbajo(object sender, KeyEventArgs e)
        {
            // Recomputes txtSaldo on each key event it is wired to, so the shown remainder follows
            // the typed amounts.
            actualizarSaldo();
        }


        private void txtTotal_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void tipoCobroComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbTipoAbono_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {

        }

        private void txtTotal3_KeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Any exception is logged and shown, and the dialog result is cleared. Payment records
        /// already inserted before the failure are not rolled back here.
        /// </summary>
        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                abonar();
            }
            catch (Exception ex)
            {
                App.SessionBotonDialogo = string.Empty;
                logger.Error(ex.Message);
                MessageBox.Show("No se pudo registrar el cobro: " + ex.Message, "Cobro", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnAceptar_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        private string idValidacionEnviadoPago()
        {
            // Looks up the validation row whose NombreDocumento is 'pago', lowest Id first; every
            // payment record stores this Id in NombreValidacion.
            clsCatalogos<efValidaciones> validacion = new clsCatalogos<efValidaciones>(App.SessionConexiones, App.SessionModeloSesion);
            List<efValidaciones> condicion = validacion.consultar("validaciones", "NombreDocumento = 'pago'", "Id ASC");
            // With no matching row, indexing [0] throws; the exception reaches btnAceptar_Click,
            // which logs and shows it.
            return condicion[0].Id;
        }

        void abonar()
        {
            // This is set before any record is written; btnAceptar_Click clears it again if a later
            // step throws.
            App.SessionBotonDialogo = "Aceptar";
            decimal montoPago1 = 0;
            decimal montoPago2 = 0;
            decimal montoPago3 = 0;
            // Each of the three combos needs a selected ComboBoxItem with a Tag, or the cast or
            // ToString throws; this happens before any record is written.
            string codigoFormaPago = ((ComboBoxItem)tipoCobroComboBox.SelectedItem).Tag.ToString();
            string codigoFormaPago2 = ((ComboBoxItem)tipoCobro2ComboBox.SelectedItem).Tag.ToString();
            string codigoFormaPago3 = ((ComboBoxItem)tipoCobro3ComboBox.SelectedItem).Tag.ToString();
            string formaPago = tipoCobroComboBox.Text;
            string formaPago2 = tipoCobro2ComboBox.Text;
            string formaPago3 = tipoCobro3ComboBox.Text;

            // Empty or non-numeric text is parsed with the current culture, throws, and leaves the
            // amount at 0, which makes the checks below skip that payment method.
            try//montoPago1
            {
                montoPago1 = Convert.ToDecimal(txtTotal.Text);
            }
            catch (Exception e)
            {
                //No es necesario hacer nada aqui si es null.
            }
            try//montoPago2
            {
                montoPago2 = Convert.ToDecimal(txtTotal2.Text);
            }
            catch (Exception e)
            {
                //No es necesario hacer nada aqui, si es null.
            }
            try//montoPago3
            {
                montoPago3 = Convert.ToDecimal(txtTotal3.Text);
            }
            catch (Exception e)
            {
                //No es necesario hacer nada aqui, si es null.
            }

            // The amount reading above is used only by the single-document path; crearMultiPago
            // reads the boxes again itself.
            if (_multiples == false)
            {
                // Amounts are applied in the order third, second, first, so the first box is the
                // one capped when the total exceeds the balance. Example with balance 100, first
                // box 60, second 50, third empty: the second records 50 (balance 50), the first
                // records 50 and sets _cambio to 10.
                if (montoPago3 > 0) crearPago(codigoFormaPago3, montoPago3, formaPago3);
                if (montoPago2 > 0) crearPago(codigoFormaPago2, montoPago2, formaPago2);
                if (montoPago1 > 0) crearPago(codigoFormaPago, montoPago1, formaPago);
                // In the example above _cambio is 10, so "10" is handed back to the caller as the
                // change to give.
                if (_cambio > 0)
                {
                    App.SessionResultadoDialogo = _cambio.ToString();
                }
            }
            else
            {
                crearMultiPago(_idsDocumento);
            }
        }
        void crearPago(string codigoFormaPago, decimal abono, string formaPago)
        {
            string idProveedor = string.Empty;
            // Writes one payment record of at most the remaining balance for one method, reducing
            // _saldoRestante and moving any excess into _cambio.
            clsDocumentos<efDocumentoPago> pagoBD = new clsDocumentos<efDocumentoPago>(App.SessionConexiones, App.SessionModeloSesion);
            efDocumentoPago pago = new efDocumentoPago();
            // Links the payment to the document through the field that matches its kind:
            // IdVentaCompra for a purchase, IdCotizacionRequisicion for a requisition.
            if (_tipoDocumento == "compra")
            {
                pago.IdVentaCompra = _idDocumento;
                idProveedor = documentoCompra.IdEmpresa;
            }
            else if (_tipoDocumento == "requisicion")
            {
                pago.IdCotizacionRequisicion = _idDocumento;
                idProveedor = documentoRequisicion.IdEmpresa;
            }

            clsCatalogos<efProveedores> bdProveedores = new clsCatalogos<efProveedores>(App.SessionConexiones, App.SessionModeloSesion);
            // Supplier id comes from the document loaded in cargarDatosDocumento; name and mail
            // are copied into the payment so the record carries them directly.
            efProveedores proveedor = bdProveedores.consultar(idProveedor);

            pago.IdEmpresa = proveedor.Id;
            pago.NombreEmpresa = proveedor.NombreEmpresa;
            pago.Correo = proveedor.Correo;
            // Overwritten below by the combo's display text, so the stored FormaPago is that text,
            // not the Tag code.
            pago.FormaPago = codigoFormaPago;
            pago.Observaciones = txtObservaciones.Text;

            // An amount that fits the balance is recorded whole. Example: balance 100, amount 40
            // gives Saldo 40 and leaves 60.
            if (abono <= _saldoRestante)
            {
                pago.Saldo = abono;
                _saldoRestante -= abono;
            }
            else
            {
                // Si el Saldo es 0 y el abono no se modifica el _cambio, mostrando pago completo.
                if (_saldoRestante == 0){
                    _cambio += abono;
                    return; // Esto es para no mostrar en 0, cuando el pago ya llego a 0.
                }
                // Partial cover: with 30 left and an amount of 50, the record gets Saldo 30,
                // _cambio becomes 20 and the balance drops to 0. _cambio is assigned here, not
                // added to.
                pago.Saldo = _saldoRestante;
                _cambio = abono - _saldoRestante;
                _saldoRestante = 0;
            }
            // Validation id and Total are filled only when a record is written; Total always
            // equals the amount applied (Saldo).
            pago.NombreValidacion = idValidacionEnviadoPago();
            pago.FormaPago = formaPago;
            pago.Total = pago.Saldo;
            // The record is inserted first because its id exists only afterwards; it is then
            // edited to store the folio, which is that id for the first record and folioGrupo for
            // the rest.
            string id = pagoBD.agregar(pago);
            if (folioGrupo == "") folioGrupo = id;
            pago.Folio = folioGrupo;
            pagoBD.editar(pago);
        }
        void crearMultiPago(List<string> listaId)
        {
            string idProveedor = string.Empty;
            clsDocumentos<efDocumentoPago> pagoBD = new clsDocumentos<efDocumentoPago>(App.SessionConexiones, App.SessionModeloSesion);
            // Produces an "Id IN (...)" filter so one query returns all selected documents.
            string condicion = crearCondicion(listaId);
            List<efDocumentoCompra> listaDocumentoCompra = new List<efDocumentoCompra>();
            List<efDocumentoRequisicion> listaDocumentoRequisicion = new List<efDocumentoRequisicion>();

            // The purchase and requisition branches repeat the same allocation and differ only in
            // the document table and the id field set on the payment.
            if (_tipoDocumento == "DocumentoCompra")
            {
                clsDocumentos<efDocumentoCompra> documentoBD = new clsDocumentos<efDocumentoCompra>(App.SessionConexiones, App.SessionModeloSesion);
                clsCatalogos<efProveedores> proveedorBD = new clsCatalogos<efProveedores>(App.SessionConexiones, App.SessionModeloSesion);
                // Documents come back in FechaCreacion order, which decides which ones receive
                // money first when the amounts do not cover everything.
                listaDocumentoCompra = documentoBD.consultar("DocumentoCompra", condicion, "FechaCreacion");
                decimal montoPago1 = 0;
                decimal montoPago2 = 0;
                decimal montoPago3 = 0;
                string codigoFormaPago = ((ComboBoxItem)tipoCobroComboBox.SelectedItem).Tag.ToString();
                string codigoFormaPago2 = ((ComboBoxItem)tipoCobro2ComboBox.SelectedItem).Tag.ToString();
                string codigoFormaPago3 = ((ComboBoxItem)tipoCobro3ComboBox.SelectedItem).Tag.ToString();
                try//montoPago1
                {
                    montoPago1 = Convert.ToDecimal(txtTotal.Text);
                }
                catch (Exception e)
                {
                    //No es necesario hacer nada aqui si es null.
                }
                try//montoPago2
                {
                    montoPago2 = Convert.ToDecimal(txtTotal2.Text);
                }
                catch (Exception e)
                {
                    //No es necesario hacer nada aqui, si es null.
                }
                try//montoPago3
                {
                    montoPago3 = Convert.ToDecimal(txtTotal3.Text);
                }
                catch (Exception e)
                {
                    //No es necesario hacer nada aqui, si es null.
                }
                decimal montoPago3Restante = montoPago3;
                decimal montoPago2Restante = montoPago2;
                decimal montoPago1Restante = montoPago1;
                string formaPago = tipoCobroComboBox.Text;
                string formaPago2 = tipoCobro2ComboBox.Text;
                string formaPago3 = tipoCobro3ComboBox.Text;
                // _cambio starts as the whole amount typed and loses each applied Saldo, so after
                // the loop it holds whatever was not allocated. Example: documents of 30 and 50,
                // first box 100: 100 - 30 - 50 leaves 20.
                _cambio = montoPago1 + montoPago2 + montoPago3;
                foreach (var item in listaDocumentoCompra)
                {
                    // This local hides the field of the same name; each document starts from its
                    // own stored Saldo and the field is left unchanged.
                    decimal _saldoRestante = item.Saldo;
                    // Within one document the third amount is used first, then the second, then
                    // the first, each only while both it and the document still have money left.
                    if (montoPago3 > 0 && montoPago3Restante > 0 && _saldoRestante > 0)
                    {
                        efDocumentoPago pago = new efDocumentoPago();
                        // Either the document is settled and the amount keeps the rest (balance
                        // 30, amount 100: Saldo 30, 70 left) or the amount is used up and the
                        // document keeps a remainder.
                        if (_saldoRestante <= montoPago3Restante)
                        {
                            pago.Saldo = _saldoRestante;
                            montoPago3Restante -= pago.Saldo;
                            _saldoRestante = 0;
                        }
                        else
                        {
                            pago.Saldo = montoPago3Restante;
                            _saldoRestante -= montoPago3Restante;
                            montoPago3Restante = 0;
                        }
                        _cambio -= pago.Saldo;
                        pago.IdVentaCompra = item.Id;
                        idProveedor = item.IdEmpresa;
                        // Fills supplier, validation, method code, Total and notes before the
                        // insert-then-edit that sets the folio.
                        pago = agregarMultipago(idProveedor, pago, codigoFormaPago3, formaPago3);
                        string id = pagoBD.agregar(pago);
                        if (folioGrupo == "") folioGrupo = id;
                        pago.Folio = folioGrupo;
                        pagoBD.editar(pago);
                    }
                    if (montoPago2 > 0 && montoPago2Restante > 0 && _saldoRestante > 0)
                    {
                        efDocumentoPago pago = new efDocumentoPago();
                        if (_saldoRestante <= montoPago2Restante)
                        {
                            pago.Saldo = _saldoRestante;
                            montoPago2Restante -= pago.Saldo;
                            _saldoRestante = 0;
                        }
                        else
                        {
                            pago.Saldo = montoPago2Restante;
                            _saldoRestante -= montoPago2Restante;
                            montoPago2Restante = 0;
                        }
                        _cambio -= pago.Saldo;
                        pago.IdVentaCompra = item.Id;
                        idProveedor = item.IdEmpresa;
                        pago = agregarMultipago(idProveedor, pago, codigoFormaPago2, formaPago2);
                        string id = pagoBD.agregar(pago);
                        if (folioGrupo == "") folioGrupo = id;
                        pago.Folio = folioGrupo;
                        pagoBD.editar(pago);
                    }
                    if (montoPago1 > 0 && montoPago1Restante > 0 && _saldoRestante > 0)
                    {
                        efDocumentoPago pago = new efDocumentoPago();
                        if (_saldoRestante <= montoPago1Restante)
                        {
                            pago.Saldo = _saldoRestante;
                            montoPago1Restante -= pago.Saldo;
                            _saldoRestante = 0;
                        }
                        else
                        {
                            pago.Saldo = montoPago1Restante;
                            _saldoRestante -= montoPago1Restante;
                            montoPago1Restante = 0;
                        }
                        _cambio -= pago.Saldo;
                        pago.IdVentaCompra = item.Id;
                        idProveedor = item.IdEmpresa;
                        pago = agregarMultipago(idProveedor, pago, codigoFormaPago, formaPago);
                        string id = pagoBD.agregar(pago);
                        if (folioGrupo == "") folioGrupo = id;
                        pago.Folio = folioGrupo;
                        pagoBD.editar(pago);
                    }
                }
            }
            // Same allocation as the purchase branch, but the payments point at requisitions
            // through IdCotizacionRequisicion.
            if (_tipoDocumento == "DocumentoRequisicion") {


                clsDocumentos<efDocumentoRequisicion> docRequisicionBD = new clsDocumentos<efDocumentoRequisicion>(App.SessionConexiones, App.SessionModeloSesion);
                clsCatalogos<efProveedores> proveedorBD = new clsCatalogos<efProveedores>(App.SessionConexiones, App.SessionModeloSesion);
                // Requisitions are also walked in FechaCreacion order.
                listaDocumentoRequisicion = docRequisicionBD.consultar("DocumentoRequisicion", condicion, "FechaCreacion");
                decimal montoPago1 = 0;
                decimal montoPago2 = 0;
                decimal montoPago3 = 0;
                string codigoFormaPago = ((ComboBoxItem)tipoCobroComboBox.SelectedItem).Tag.ToString();
                string codigoFormaPago2 = ((ComboBoxItem)tipoCobro2ComboBox.SelectedItem).Tag.ToString();
                string codigoFormaPago3 = ((ComboBoxItem)tipoCobro3ComboBox.SelectedItem).Tag.ToString();
                try//montoPago1
                {
                    montoPago1 = Convert.ToDecimal(txtTotal.Text);
                }
                catch (Exception e) { /*No es necesario hacer nada aqui si es null. */ }
                try//montoPago2
                {
                    montoPago2 = Convert.ToDecimal(txtTotal2.Text);
                }
                catch (Exception e) { /*No es necesario hacer nada aqui, si es null.*/ }
                try//montoPago3
                {
                    montoPago3 = Convert.ToDecimal(txtTotal3.Text);
                }
                catch (Exception e) { /*No es necesario hacer nada aqui, si es null.*/}
                decimal montoPago3Restante = montoPago3;
                decimal montoPago2Restante = montoPago2;
                decimal montoPago1Restante = montoPago1;
                string formaPago = tipoCobroComboBox.Text;
                string formaPago2 = tipoCobro2ComboBox.Text;
                string formaPago3 = tipoCobro3ComboBox.Text;
                // As in the purchase branch, _cambio starts at the typed total and ends as the
                // unallocated part.
                _cambio = montoPago1 + montoPago2 + montoPago3;
                foreach (var item in listaDocumentoRequisicion)
                {
                    decimal _saldoRestante = item.Saldo;
                    // Third amount first, then second, then first, each limited by what is left of
                    // it and of the document.
                    if (montoPago3 > 0 && montoPago3Restante > 0 && _saldoRestante > 0)
                    {
                        efDocumentoPago pago = new efDocumentoPago();
                        if (_saldoRestante <= montoPago3Restante)
                        {
                            pago.Saldo = _saldoRestante;
                            montoPago3Restante -= pago.Saldo;
                            _saldoRestante = 0;
                        }
                        else
                        {
                            pago.Saldo = montoPago3Restante;
                            _saldoRestante -= montoPago3Restante;
                            montoPago3Restante = 0;
                        }
                        _cambio -= pago.Saldo;
                        pago.IdCotizacionRequisicion = item.Id;
                        idProveedor = item.IdEmpresa;
                        // The insert-then-edit below gives every payment the shared folio.
                        pago = agregarMultipago(idProveedor, pago, codigoFormaPago3, formaPago3);
                        string id = pagoBD.agregar(pago);
                        if (folioGrupo == "") folioGrupo = id;
                        pago.Folio = folioGrupo;
                        pagoBD.editar(pago);
                    }
                    if (montoPago2 > 0 && montoPago2Restante > 0 && _saldoRestante > 0)
                    {
                        efDocumentoPago pago = new efDocumentoPago();
                        if (_saldoRestante <= montoPago2Restante)
                        {
                            pago.Saldo = _saldoRestante;
                            montoPago2Restante -= pago.Saldo;
                            _saldoRestante = 0;
                        }
                        else
                        {
                            pago.Saldo = montoPago2Restante;
                            _saldoRestante -= montoPago2Restante;
                            montoPago2Restante = 0;
                        }
                        _cambio -= pago.Saldo;
                        pago.IdCotizacionRequisicion = item.Id;
                        idProveedor = item.IdEmpresa;
                        pago = agregarMultipago(idProveedor, pago, codigoFormaPago2, formaPago2);
                        string id = pagoBD.agregar(pago);
                        if (folioGrupo == "") folioGrupo = id;
                        pago.Folio = folioGrupo;
                        pagoBD.editar(pago);
                    }
                    if (montoPago1 > 0 && montoPago1Restante > 0 && _saldoRestante > 0)
                    {
                        efDocumentoPago pago = new efDocumentoPago();
                        if (_saldoRestante <= montoPago1Restante)
                        {
                            pago.Saldo = _saldoRestante;
                            montoPago1Restante -= pago.Saldo;
                            _saldoRestante = 0;
                        }
                        else
                        {
                            pago.Saldo = montoPago1Restante;
                            _saldoRestante -= montoPago1Restante;
                            montoPago1Restante = 0;
                        }
                        _cambio -= pago.Saldo;
                        pago.IdCotizacionRequisicion = item.Id;
                        idProveedor = item.IdEmpresa;
                        pago = agregarMultipago(idProveedor, pago, codigoFormaPago, formaPago);
                        string id = pagoBD.agregar(pago);
                        if (folioGrupo == "") folioGrupo = id;
                        pago.Folio = folioGrupo;
                        pagoBD.editar(pago);
                    }
                }
            }

            // With every document covered and money left over, the leftover is returned as change;
            // when the amounts fall short it ends at 0 and nothing is set.
            if (_cambio > 0)
            {
                App.SessionResultadoDialogo = _cambio.ToString();
            }
        }
        efDocumentoPago agregarMultipago(string idEmpresa, efDocumentoPago pago, string codigoFormaPago, string descripcionPago)
        {
            // Uses the shared proveedorBD field; each call looks up the supplier of the document
            // being paid.
            efProveedores proveedor = proveedorBD.consultar(idEmpresa);
            pago.IdEmpresa = proveedor.Id;
            pago.NombreEmpresa = proveedor.NombreEmpresa;
            pago.Correo = proveedor.Correo;
            pago.NombreValidacion = idValidacionEnviadoPago();
            // FormaPago receives the code passed in, the combo item's Tag.
            pago.FormaPago = codigoFormaPago;
            // Total mirrors Saldo, so Saldo must already hold the allocated amount before this
            // call.
            pago.Total = pago.Saldo;
            pago.Observaciones = txtObservaciones.Text;
            return pago;
        }

        string crearCondicion(List<string> lista)
        {
            // Builds the filter text one element at a time. Example: ["7", "O'x"] gives Id IN
            // ('7','O''x').
            string condicion = "Id IN (";
            for (int i = 0; i < lista.Count; i++)
            {
                // Single quotes are doubled so an id containing one stays inside its SQL string
                // literal; a null entry becomes ''.
                string valor = (lista[i] ?? string.Empty).Replace("'", "''");
                // The closing parenthesis is added only with the last element, so the list needs
                // at least one id.
                if (i == lista.Count - 1) condicion += $"'{valor}')";
                else condicion += $"'{valor}',";
            }
            return condicion;
        }

        void cargarDatosDocumento()
        {
            // Appends the document id to the label's existing content.
            labelFolio.Content += _idDocumento;
            if (_tipoDocumento == "compra")
            {
                clsDocumentos<efDocumentoCompra> docBD = new clsDocumentos<efDocumentoCompra>(App.SessionConexiones, App.SessionModeloSesion);
                // The loaded record replaces the placeholder field and is what crearPago later
                // reads IdEmpresa from.
                documentoCompra = docBD.consultar(_idDocumento);
                txtTotal.Text = documentoCompra.Saldo.ToString();
                _total = documentoCompra.Saldo;
            }
            else if (_tipoDocumento == "requisicion")
            {
                clsDocumentos<efDocumentoRequisicion> requiBD = new clsDocumentos<efDocumentoRequisicion>(App.SessionConexiones, App.SessionModeloSesion);
                documentoRequisicion = requiBD.consultar(_idDocumento);
                txtTotal.Text = documentoRequisicion.Saldo.ToString();
                _total = documentoRequisicion.Saldo;
            }

            // The running balance starts equal to the loaded balance; crearPago then reduces it.
            _saldoRestante = _total;
            // With the whole balance in the first box and the others at 0, the shown remainder
            // starts at 0.
            actualizarSaldo();
        }


        void cargarVariosDocumentos()
        {
            labelFolio.Content += _idDocumento;
            // Sum of the Saldo values of every listed document.
            decimal saldoTotal = 0;
            if (_tipoDocumento == "DocumentoCompra")
            {
                List<efDocumentoCompra> listaCompra = new List<efDocumentoCompra>();
                clsDocumentos<efDocumentoCompra> documentoBD = new clsDocumentos<efDocumentoCompra>(App.SessionConexiones, App.SessionModeloSesion);
                for (int i = 0; i < _idsDocumento.Count; i++)
                {
                    efDocumentoCompra compra = documentoBD.consultar(_idsDocumento[i]);
                    listaCompra.Add(compra);
                    // Each document is fetched by id on its own query; the collected list is not
                    // kept after this method.
                    saldoTotal += compra.Saldo;
                }
            }
            else if (_tipoDocumento == "DocumentoRequisicion")
            {
                List<efDocumentoRequisicion> listaRequisicion = new List<efDocumentoRequisicion>();
                clsDocumentos<efDocumentoRequisicion> documentoBD = new clsDocumentos<efDocumentoRequisicion>(App.SessionConexiones, App.SessionModeloSesion);
                for (int i = 0; i < _idsDocumento.Count; i++)
                {
                    efDocumentoRequisicion requisicion = documentoBD.consultar(_idsDocumento[i]);
                    listaRequisicion.Add(requisicion);
                    saldoTotal += requisicion.Saldo;
                }
            }

            // The combined balance goes into the first box and _total, so accepting without edits
            // pays every document in full.
            txtTotal.Text = saldoTotal.ToString();
            _total = saldoTotal;
            actualizarSaldo();
        }

        void actualizarSaldo()
        {
            decimal valor1 = 0, valor2 = 0, valor3 = 0;
            // All three boxes are parsed in sequence before txtSaldo is written, so if any one is
            // empty or not a number the display keeps its previous value.
            try
            {
                valor1 = Convert.ToDecimal(txtTotal.Text);
                valor2 = Convert.ToDecimal(txtTotal2.Text);
                valor3 = Convert.ToDecimal(txtTotal3.Text);
                // Example: _total 100 with 60, 25 and 0 typed shows 15; a negative result means
                // the amounts exceed the balance.
                txtSaldo.Text = (_total - valor1 - valor2 - valor3).ToString();
            }
            catch (Exception ex)
            {
                //No es necesario hacer nada aqui, si es null.
            }

        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
