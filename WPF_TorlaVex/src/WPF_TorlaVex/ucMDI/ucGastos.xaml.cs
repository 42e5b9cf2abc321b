/*
 * Takes a cash payment for a document inside a winPopUp window. The constructor hooks the window's
 * Accept button, and the cash text box keeps abono1 in step with what is typed. Accept runs
 * abonar, which validates the input and records the payment through clsDocumentos; outside capture
 * mode it also updates and saves the document's received amount, change, amount paid and balance.
 * Every handler passes its errors to the window's manejoError.
 */
using libOpravy;

using System;





using System.Windows;

using System.Windows.Controls;




namespace WPF_TorlaVex.ucMDI

{
    /// <summary>

    /// Interaction logic for ucGastos.xaml

    /// </summary>

    public partial class ucGastos : UserControl

    {

        ////////////////////

        //////////////VARIABLES//////////////////



        public bool aceptado = false;

        /// <summary>
        /// Sum of the values returned by crearPago. It is only ever added to, never reset, and is
        /// copied into documento.Cambio when above zero.
        /// </summary>
        public Decimal cambio = 0;

        enumDocumento tipoDocumento;

        private modDocumento modDocumentoActualCobro;

        private winPopUp winPadre;

        private decimal saldoActual = 0;

        /// <summary>
        /// Only abono1 is assigned here, from the cash box; abono2 to abono5 stay zero but are
        /// still summed in abonar.
        /// </summary>
        private Decimal abono1;

        private Decimal abono2;

        private Decimal abono3;

        private Decimal abono4;

        private Decimal abono5;

        /// <summary>
        /// When true, observations are required and the document's totals and balance are neither
        /// changed nor saved.
        /// </summary>
        private bool esCaptura = false;

        //////FIN VARIABLES///////////////////////

        //////////////////

        //////////////////

        public ucGastos(enumDocumento tipoDocumento, winPopUp winPadre, bool esCaptura)

        {

            InitializeComponent();

            inicializarValores(tipoDocumento,winPadre,esCaptura);

        }

        void abonar()

        {
            if(esCaptura)
            {
                if(txtObservaciones.Text=="")
                {
                    throw new Exception("Tienes que Agregar las observaciones");
                }
            }
            modDocumentoActualCobro.documento.Observaciones = txtObservaciones.Text;
            decimal abonoTotal = abono1+ abono2+ abono3+ abono4+ abono5;
            // The full-balance check applies only to documents whose IdEmpresa is "000000"; any
            // other document may be paid partially.
            if (abonoTotal < modDocumentoActualCobro.documento.Saldo && modDocumentoActualCobro.documento.IdEmpresa == "000000") throw new Exception("Este monto no cubre el saldo del documento");
            clsDocumentos<efDocumento> bdDocumentos = new clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
            clsDocumento objDocumento = new clsDocumento();
            // This fails when verificarCajaActiva returns an empty string, before any payment is
            // created.
            if (objDocumento.verificarCajaActiva() == "") throw new Exception("Selecciona 'Abrir Caja' en Menu Lateral");
            if (!esCaptura)modDocumentoActualCobro.documento.TotalRecibido = abonoTotal;
            if (abono1 > 0) this.cambio+=bdDocumentos.crearPago(modDocumentoActualCobro, "01-Efectivo", abono1, esCaptura, abonoTotal, App.SessionIdCaja);
            if (cambio > 0)
            {
                modDocumentoActualCobro.documento.Cambio = cambio;
            }
            if (!esCaptura)
            {
                // Example: TotalRecibido 500 and Cambio 120 give Abono 380, so a Saldo of 380
                // drops to 0.
                modDocumentoActualCobro.documento.Abono = modDocumentoActualCobro.documento.TotalRecibido - modDocumentoActualCobro.documento.Cambio;
                modDocumentoActualCobro.documento.Saldo = modDocumentoActualCobro.documento.Saldo - modDocumentoActualCobro.documento.Abono;

                bdDocumentos.editar(modDocumentoActualCobro.documento);
            }
        }

        void inicializarValores(enumDocumento tipoDocumento, winPopUp winPadre, bool esCaptura)

        {

            this.winPadre = winPadre;



            this.tipoDocumento = tipoDocumento;

            this.esCaptura = esCaptura;
            // This subscription is what makes the window's Accept button run abonar.
            this.winPadre.btnAceptar.Click += BtnAceptar_Click;


            modDocumentoActualCobro = new modDocumento();
            modDocumentoActualCobro.documento.NombreTabla = tipoDocumento.ToString();
        }

        private void txtPagoEfectivo_TextChanged(object sender, TextChangedEventArgs e)

        {

            try

            {

                // Empty text or a lone point would make Convert.ToDecimal throw, so both count as
                // zero. Any other text that cannot be parsed throws, goes to manejoError and
                // leaves abono1 at its previous value.
                if (txtPagoEfectivo.Text == "" || txtPagoEfectivo.Text == ".")

                {

                    abono1 = 0;

                }

                else

                {

                    abono1 = Convert.ToDecimal(txtPagoEfectivo.Text);

                }

            }

            catch (Exception ex)

            {

                this.winPadre.manejoError(ex, sender, e);

            }

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)

        {

            txtPagoEfectivo.Focus();

        }



        private void BtnAceptar_Click(object sender, RoutedEventArgs e)

        {

            try

            {

                this.abonar();
                this.winPadre.Close();
                // If abonar or Close throws, this line is skipped, so aceptado stays false.
                aceptado = true;

            }

            catch (Exception ex)

            {

                this.winPadre.manejoError(ex, sender, e);

            }
        }

        private void txtPagoEfectivo_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // This fills the box with saldoActual only while no amount has been entered, then
                // selects the text so typing replaces it.
                if (abono1 == 0) txtPagoEfectivo.Text = this.saldoActual.ToString();
                txtPagoEfectivo.SelectAll();
            }
            catch (Exception ex)

            {

                this.winPadre.manejoError(ex, sender, e);

            }
        }
    }

}
