/*
 * Lets the user pick a license length and a number of devices, and shows the price per device and
 * the total as either one changes. Each change to the slider or the device box updates numMeses or
 * numTerminales and calls calcularTotal, which also refills licenciaNueva and cargo. Accepting
 * adds the company's phone and email to cargo, closes the host popup and opens a new one with
 * ucVistaImpresion built from cargo and licenciaNueva.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using libOpravy;

namespace WPF_TorlaVex
{
    public partial class ucComprarLicencia : UserControl
    {
        /// <summary>
        /// Host popup; its accept button is shown and wired in IniciarValores.
        /// </summary>
        winPopUp winPadre;

        int numMeses = 1;
        int numTerminales = 1;
        /// <summary>
        /// Price per device by tier: 1 device, 2 to 5, 6 to 10, and 11 or more.
        /// </summary>
        readonly decimal primerPlan = 499m;
        readonly decimal segundoPlan = 390m;
        readonly decimal tercerPlan = 320m;
        readonly decimal cuartoPlan = 260m;
        decimal Total = 0m;
        decimal precio = 0m;
        string descripcion = string.Empty;
        string colHexadecimal = "#F4F7FE";
        /// <summary>
        /// Both objects are kept up to date by calcularTotal and passed to ucVistaImpresion on
        /// accept.
        /// </summary>
        efLicencias licenciaNueva = new efLicencias();
        modCargoOpenPay cargo = new modCargoOpenPay();

        //METODOS INICIALES DEL COMPONENTE
        public ucComprarLicencia(winPopUp winPadre)
        {
            this.winPadre = winPadre;
            InitializeComponent();
            IniciarValores();
        }

        //ACEPTAR DE LA VENTANA
        private void BtnAceptar_Click(object sender, RoutedEventArgs e)
        {
            // Loads the current company through the accounts catalog to fill the phone and email
            // of the charge's customer.
            var cuentas = new clsCuentasUsuarioEmpresas<efEmpresas>(App.SessionConexiones, App.SessionModeloSesion, true);
            var empresa = cuentas.consultar(App.SessionModeloSesion.IdEmpresa);
            efCustomer cliente = new efCustomer();
            cliente.phone = empresa.Telefono;
            cliente.email = empresa.Correo;
            cargo.customer = cliente;
            // The host is closed before the next popup opens as a modal dialog.
            winPadre.Close();

            winPopUp ventana = new winPopUp("ACEPTAR");
            ucVistaImpresion vista = new ucVistaImpresion(ventana, cargo, licenciaNueva);
            ventana.crearVentana("", vista);
            ventana.ShowDialog();
        }

        private void IniciarValores()
        {
            // Hooks this control's accept handler onto the host's button.
            winPadre.btnAceptar.Visibility = Visibility.Visible;
            winPadre.btnAceptar.Click += BtnAceptar_Click;

            // Only these lengths can be chosen: the slider snaps to ticks, and its minimum and
            // maximum come from the first and last entries.
            double[] meses = { 1, 3, 6, 9, 12 };
            sldMeses.Minimum = meses[0];
            sldMeses.Maximum = meses[meses.Length - 1];
            sldMeses.Value = meses[0];
            sldMeses.IsSnapToTickEnabled = true;
            foreach (double mes in meses)
            {
                sldMeses.Ticks.Add(mes);
            }

            // Setting the text raises TextChanged, which computes the first total; MaxLength 3
            // caps the count at 999.
            txtTerminales.Text = "1";
            txtTerminales.MaxLength = 3;
        }

        //Calcula el precio por terminal y el total de la licencia
        private void calcularTotal()
        {
            descripcion = string.Empty;
            precio = 0m;
            Total = 0m;

            // The null checks cover events raised while InitializeComponent is still creating the
            // named controls.
            if (txtCostoTerminal != null) txtCostoTerminal.Text = "$ ";

            // Picks the tier price; for example, 7 devices falls in 6 to 10 and costs 320 each.
            if (numTerminales == 1)
            {
                precio = primerPlan;
                if (txtCostoTerminal != null) txtCostoTerminal.Text += primerPlan.ToString();
            }
            else if (numTerminales >= 2 && numTerminales <= 5)
            {
                precio = segundoPlan;
                if (txtCostoTerminal != null) txtCostoTerminal.Text += segundoPlan.ToString();
            }
            else if (numTerminales >= 6 && numTerminales <= 10)
            {
                precio = tercerPlan;
                if (txtCostoTerminal != null) txtCostoTerminal.Text += tercerPlan.ToString();
            }
            else
            {
                precio = cuartoPlan;
                if (txtCostoTerminal != null) txtCostoTerminal.Text += cuartoPlan.ToString();
            }

            // Twelve months are billed as ten: 3 devices for 12 months is 390 × 10 × 3 = 11700,
            // while 1 device for 6 months is 499 × 6 = 2994.
            Total = numMeses == 12 ? precio * 10 * numTerminales : precio * numMeses * numTerminales;
            // 'Licencia Mono' applies only to 12 months with 1 device; every other combination is
            // 'Licencia Mensual'.
            descripcion = (numMeses == 12 && numTerminales == 1) ? "Licencia Mono" : "Licencia Mensual";

            if (txtLicencia != null) txtLicencia.Content = descripcion;
            if (lblTotal != null) lblTotal.Text = "$ " + Total.ToString();

            licenciaNueva.IdEmpresa = App.SessionIdEmpresa;
            licenciaNueva.NumeroLicencia = App.SessionNumeroLicencia;
            licenciaNueva.Descripcion = $"{descripcion} {numMeses} Meses {numTerminales} Dispositivo(s) ";
            licenciaNueva.TerminalesContratadas = numTerminales;
            licenciaNueva.PrecioTerminal = precio;
            licenciaNueva.MesesContratados = numMeses;

            // The charge amount is the total in its default string form.
            cargo.amount = Total.ToString();
            cargo.description = descripcion;
        }

        private void sldMeses_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            numMeses = Convert.ToInt32(e.NewValue);
            // A zero month count is ignored, which leaves the last total shown.
            if (numMeses == 0) return;
            if (msgMeses != null) msgMeses.Text = plMeses(numMeses);
            calcularTotal();
        }

        private string plMeses(int option)
        {
            if (option == 1) return "1 mes";
            return option.ToString() + " meses";
        }

        /// <summary>
        /// Label for the tier; for example, 7 maps to tier 3 and returns '6 a 10 dispositivos'.
        /// </summary>
        private string plTerminales(int opcion)
        {
            opcion = convPlanTerminales(opcion);
            switch (opcion)
            {
                case 1:
                    return "1 dispositivo";
                case 2:
                    return "2 a 5 dispositivos";
                case 3:
                    return "6 a 10 dispositivos";
                case 4:
                    return "11 o más dispositivos";
                default:
                    return "1 dispositivo";
            }
        }

        /// <summary>
        /// Maps a device count to tier 1 to 4; zero or negative counts fall back to tier 1.
        /// </summary>
        private int convPlanTerminales(int opcion)
        {
            if (opcion == 1) return opcion;
            if (opcion >= 2 && opcion <= 5) return 2;
            if (opcion >= 6 && opcion <= 10) return 3;
            if (opcion >= 11) return 4;
            return 1;
        }

        private void txtTerminales_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects a typed 0 when the box is empty, so the count cannot start with zero, and
            // rejects any input containing a non-digit.
            if (e.Text == "0" && string.IsNullOrEmpty(txtTerminales.Text))
            {
                e.Handled = true;
            }
            else
            {
                foreach (char caracter in e.Text)
                {
                    if (!char.IsDigit(caracter))
                    {
                        e.Handled = true;
                        break;
                    }
                }
            }
        }

        private void txtTerminales_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter moves focus to the next control and is marked handled so the box does not
                // process it.
                txtTerminales.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
            }
        }

        private void txtTerminales_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty box keeps the previous count and total.
            if (txtTerminales.Text == "") return;
            numTerminales = Convert.ToInt32(txtTerminales.Text);
            if (msgTerminales != null) msgTerminales.Text = plTerminales(numTerminales);
            calcularTotal();
        }
    }
}
