/*
 * Creates a cash-register opening record when the host popup's accept button is clicked. The
 * constructor hooks the popup's accept button, and the click handler reads the starting balance,
 * stamps the session user and current time, stores the record, keeps the returned identifier in
 * App.SessionIdCaja and then closes the popup.
 */
using libOpravy;
using System;
using System.Windows.Controls;
using System.Windows.Input;
using dirLibrerias;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for ucAbrirCaja.xaml
    /// </summary>
    public partial class ucAbrirCaja : UserControl
    {
        private winPopUp winPadre;
        private clsRegistro registro = new clsRegistro();
        private System.Collections.Generic.List<string> id = new System.Collections.Generic.List<string>();
        private string estadoActual = string.Empty;
        private efDocumentoPago pagoActual = new efDocumentoPago();
        private efDocumentoInventario inventarioActual = new efDocumentoInventario();
        private string documento = string.Empty;
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();


        public ucAbrirCaja(string _documento, winPopUp winPadre)
        {
            InitializeComponent();
            this.winPadre = winPadre;
            documento = _documento;
            inicializarValores();
        }

        private void inicializarValores()
        {
            // The accept button belongs to the popup, so the same click that closes the popup is
            // what triggers saving the opening record.
            winPadre.btnAceptar.Click += BtnAceptar_Click;
        }

        private void BtnAceptar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The record is saved before Close; if crearCaja throws, Close is never reached and
            // the popup stays open.
            crearCaja();
            winPadre.Close();

        }

        public void crearCaja() {
            efCorteCaja caja = new efCorteCaja();
            decimal aux = 0;
            // A blank or non-numeric entry makes Convert.ToDecimal throw and the catch falls back
            // to zero. For example "abc" gives 0, while "150.50" gives 150.50 under a culture
            // whose decimal separator is a dot.
            try
            {
                caja.SaldoInicial = Convert.ToDecimal(txtSaldoInicial.Text);
            }
            catch (Exception)
            {
                caja.SaldoInicial = aux;
            }
            // The opening user is stored in lower case.
            caja.UsuarioApertura = App.SessionModeloSesion.Usuario.ToLower();
            caja.FechaApertura = DateTime.Now;

            clsDocumentos<efCorteCaja> bdCajas = new clsDocumentos<efCorteCaja>(App.SessionConexiones, App.SessionModeloSesion);

            var res= bdCajas.agregar(caja);
            // Whatever agregar returns becomes the session-wide current register identifier.
            App.SessionIdCaja = res;

        }

        private void esNumerico(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Setting Handled to true stops the typed text from being entered; if the helper
                // throws, Handled stays false and the character is accepted.
                e.Handled = clsHelpersWpf.esNumerico(sender, e);
            }
            catch { }
        }

        private void txt_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // Selecting everything on focus lets the next keystrokes replace the old value instead
            // of appending to it.
            tb.SelectAll();

        }
    }
}
