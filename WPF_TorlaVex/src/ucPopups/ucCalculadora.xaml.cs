/*
 * An on-screen calculator inside a winPopUp that builds a quantity from button clicks, typed keys
 * or a scale reading, and leaves it in cantidad. Typed characters become clicks on the matching
 * buttons. Those clicks bubble to two grid handlers: one appends digits and a single decimal point
 * to txtResultado, and the other stores operands and operators in parallel arrays and, on "=",
 * folds them left to right into a result. Two shared flags link the handlers: limpiarPantalla
 * makes the next digit start a fresh number, and seUsoLector marks digits that arrive less than 15
 * ms apart. F3 or the scale button fill the display with a weight when a scale port is configured
 * for the terminal.
 */
using libOpravy;
using MaterialDesignThemes.Wpf;
using System;
using System.IO.Ports;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WPF_TorlaVex;

namespace ucPopups
{
    /// <summary>
    /// Lógica de interacción para ucCalculadora.xaml
    /// </summary>
    public partial class ucCalculadora : UserControl
    {
        /// <summary>
        /// Set after an operator or "=" so that the next digit click empties the display and starts
        /// a new number instead of appending to the old one.
        /// </summary>
        bool limpiarPantalla = false;
        /// <summary>
        /// Operands and operators are parallel arrays filled from index 1, and slot 0 is never
        /// written. Operador[i] joins Operando[i] to Operando[i+1], and NoOperacion is the last
        /// filled index.
        /// </summary>
        double[] Operando = new double[10];

        string[] Operador = new string[10];

        /// <summary>
        /// Written on the serial port's event thread and read back on the UI thread by the lambda
        /// dispatched in Bascula_DataReceived.
        /// </summary>
        string peso;
        /// <summary>
        /// Time of the previous accepted digit click. It stays DateTime.MinValue until the first
        /// click, which is why the interval check is skipped then.
        /// </summary>
        DateTime TiempoUltimoPresionado;

        int NoOperacion = 0;

        /// <summary>
        /// Becomes true once two digit clicks arrive less than 15 ms apart, and only "C" clears it
        /// again.
        /// </summary>
        public bool seUsoLector = false;

        /// <summary>
        /// The final value, public so code holding the control can read it. It is set on Enter, on
        /// "=", and by btnIgual_Click.
        /// </summary>
        public string cantidad = string.Empty;

        /// <summary>
        /// Replaced by the constructor argument before any handler can run.
        /// </summary>
        winPopUp winPadre = new winPopUp("ACEPTAR");

        SerialPort bascula = new SerialPort();
        public ucCalculadora(winPopUp winPadre)
        {
            InitializeComponent();
            this.winPadre = winPadre;

            // This handler takes keystrokes typed while focus is elsewhere in the parent popup;
            // with focus inside, Calculadora_PreviewTextInput takes them.
            this.winPadre.PreviewTextInput += WinPadre_PreviewTextInput;
        }

        private void WinPadre_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // PreviewTextInput tunnels from the window down to this control, so with focus inside,
            // both handlers would see the same key. Returning here keeps each key from being
            // applied twice.
            if (IsKeyboardFocusWithin) return;
            string digito = e.Text;

            // Each recognized character raises Click on its button, so typed input takes the same
            // path as mouse clicks; any other character is ignored.
            switch (digito)
            {
                case "1":
                    btn1.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "2":
                    btn2.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "3":
                    btn3.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "4":
                    btn4.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "5":
                    btn5.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "6":
                    btn6.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "7":
                    btn7.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "8":
                    btn8.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "9":
                    btn9.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "0":
                    btn0.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case ".":
                    btnPunto.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "C":
                case "c":
                    btnC.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "+":
                    btnSumar.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "-":
                    btnRestar.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "*":
                    btnMultiplicar.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "/":
                    btnDividir.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "=":
                    btnIgual.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    // By the time RaiseEvent returns, the grid handler has replaced the display
                    // with the evaluated result, so cantidad receives that value.
                    cantidad = txtResultado.Text;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The setting key carries the terminal id, as in clsDocumento, so each terminal has its own
        /// scale port. A null Valor means no scale has been chosen.
        /// </summary>
        private string obtenerPuertoBascula()
        {
            clsCatalogos<efConfiguraciones> cataConfiguraciones = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
            efConfiguraciones configuracion = new efConfiguraciones();

            configuracion.Id = "ConfiguracionPuertoBascula" + App.SessionModeloSesion.IdTerminal;
            // The returned object's Valor is the port setting, or null when none is chosen. For
            // terminal 3, for example, the key is "ConfiguracionPuertoBascula3".
            configuracion = cataConfiguraciones.consultarConfiguracion(configuracion);
            return configuracion.Valor;
        }

        private void gridDigitos_Click(object sender, RoutedEventArgs e)
        {
            // The handler sits on the grid, so e.OriginalSource is the clicked button. Buttons are
            // told apart by Tag: integer tags append a digit, and "." appends at most once.
            if (e.OriginalSource is Button btnDigito)
            {
                if(TiempoUltimoPresionado > DateTime.MinValue)
                {
                    // A click 10 ms after the previous one sets seUsoLector; a click 20 ms after
                    // it does not.
                    if (DateTime.Now.Subtract(TiempoUltimoPresionado).TotalMilliseconds < 15)
                        seUsoLector = true;
                }

                int valor = 0;
                bool resultado = false;

                resultado = int.TryParse(btnDigito.Tag.ToString(), out valor);
                if (resultado)
                {
                    // The first digit after an operator replaces the operand on screen. With "12"
                    // shown, pressing "+" and then 5 shows "5", not "125".
                    if (limpiarPantalla == true)
                    {
                        txtResultado.Text = "";
                        limpiarPantalla = false;
                    }

                    txtResultado.Text += btnDigito.Tag.ToString();
                }
                else
                {
                    if (btnDigito.Tag.ToString() == ".")
                    {
                        // A second decimal point is dropped, and the early return also leaves
                        // TiempoUltimoPresionado unchanged.
                        if (txtResultado.Text.IndexOf(".") >= 0)
                        {
                            return;
                        }
                        else
                        {
                            txtResultado.Text += ".";
                        }
                    }
                }

                // Updated only for accepted digits and points, so the next interval is measured
                // from the last accepted click.
                TiempoUltimoPresionado = DateTime.Now;
            }
        }

        private void gridOperadores_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is Button btnOperador)
            {
                // "C" clears only the display and seUsoLector; the stored operands, operators and
                // NoOperacion keep their values.
                if (btnOperador.Tag.ToString() == "C")
                {
                    txtResultado.Text = "";
                    seUsoLector = false;
                    SystemSounds.Exclamation.Play();
                    return;
                }
                if (btnOperador.Tag.ToString() != "=")
                {
                    double operando;
                    // Operators are accepted only while NoOperacion is below 8, so at most 8 are
                    // stored and "=" can still place its final operand at index 9. An empty or
                    // unparsable display turns the operator into a no-op.
                    if (NoOperacion >= Operando.Length - 2 || !double.TryParse(this.txtResultado.Text, out operando))
                        return;
                    NoOperacion++;
                    Operando[NoOperacion] = operando;
                    Operador[NoOperacion] = btnOperador.Tag.ToString();
                    limpiarPantalla = true;
                    return;
                }

                // When seUsoLector is set, the display is forced to "0" before evaluation, so zero
                // becomes the last operand.
                if (seUsoLector)
                    txtResultado.Text = "0";
                try
                {
                    // The display is converted first so that non-numeric text throws before
                    // NoOperacion advances; the empty catch then leaves the display as it was.
                    double resultado = Convert.ToDouble(txtResultado.Text);
                    NoOperacion++;
                    Operando[NoOperacion] = Convert.ToDouble(this.txtResultado.Text);
                    // Evaluation runs strictly left to right with no precedence. For "5 + 3 =",
                    // Operando holds 5 and 3 at indexes 1 and 2 and Operador[1] is "+", giving 8.
                    // Likewise "2 + 3 * 4 =" gives 20, not 14.
                    resultado = Operando[1];
                    for (int i = 1; i <= NoOperacion; i++)
                    {
                        //Los "ifs" determinan que operador se ocupa por operando, e imprimen un resultado de las operaciones anteriores
                        if (Operador[i] == "+") resultado = resultado + Operando[i + 1];
                        else
                            if (Operador[i] == "-") resultado = resultado - Operando[i + 1];
                        else
                            if (Operador[i] == "*") resultado = resultado * Operando[i + 1];
                        else
                            if (Operador[i] == "/")
                        {
                            // A zero divisor skips that step and keeps the running result, so "6 /
                            // 0 =" yields 6.
                            if (Operando[i + 1] != 0)
                                resultado = resultado / Operando[i + 1];
                        }
                    }
                    txtResultado.Text = resultado.ToString();
                    cantidad = txtResultado.Text;
                    // Records in shared session state that the dialog was accepted, before the
                    // close command runs.
                    App.SessionBotonDialogo = "Aceptar";
                    btnCerrar.Command.Execute(null);

                }
                catch
                {
                }
                finally
                {
                    // Runs even after a failed conversion, so the next digit still starts a fresh
                    // number.
                    limpiarPantalla = true;
                }


            }
        }

        /// <summary>
        /// Handles characters typed while focus is inside the calculator, using the same
        /// character-to-button mapping as WinPadre_PreviewTextInput.
        /// </summary>
        private void Calculadora_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string digito = e.Text;

            switch (digito)
            {
                case "1":
                    btn1.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "2":
                    btn2.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "3":
                    btn3.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "4":
                    btn4.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "5":
                    btn5.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "6":
                    btn6.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "7":
                    btn7.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "8":
                    btn8.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "9":
                    btn9.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "0":
                    btn0.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case ".":
                    btnPunto.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "C":
                case "c":
                    btnC.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "+":
                    btnSumar.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "-":
                    btnRestar.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "*":
                    btnMultiplicar.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "/":
                    btnDividir.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case "=":
                    btnIgual.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    cantidad = txtResultado.Text;
                    break;
                default:
                    break;
            }
        }

        private void Calculadora_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter takes the display exactly as shown, without evaluating pending operators,
                // and closes the enclosing DialogHost.
                if (e.Key == Key.Enter)
                {
                    cantidad = txtResultado.Text;
                    DialogHost.CloseDialogCommand.Execute(this, this);
                }

                if (e.Key == Key.Delete)
                {
                    btnC.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
                // F3 reads the scale just as btnBascula does. Exceptions from any key action are
                // swallowed inside this handler.
                if(e.Key== Key.F3)
                {
                    pesar();
                }
            }
            catch (Exception)
            {

            }
        }

        private void btnBascula_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                pesar();
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// obtenerPuertoBascula only decides whether a scale is configured. The reading itself
        /// comes from clsDocumento.obtenerPeso, and its string goes straight into the display.
        /// </summary>
        private void pesar()
        {
            string puertoBascula = obtenerPuertoBascula();
            if (puertoBascula != null)
            {
                string resultado = string.Empty;

                var documentosModelo = new clsDocumento();

                resultado = documentosModelo.obtenerPeso();

                try
                {
                    txtResultado.Text = resultado;
                }
                catch
                {
                    txtResultado.Text = "0";
                }
            }
            else
            {
                MessageBox.Show("Seleccione la bascula a utlizar.");
            }
        }
        /// <summary>
        /// Opens this control's own serial port and sends "P"; WriteLine adds SerialPort.NewLine
        /// after the given text. The reply is handled asynchronously in Bascula_DataReceived, not
        /// returned here.
        /// </summary>
        public void obtenerPeso()
        {
            bascula.DataReceived += Bascula_DataReceived;
            try
            {
                bascula.Open();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error al abrir la bascula." + ex.Message);
            }

            // If Open threw, the port is still closed, so this second message is shown after the
            // error message.
            if (bascula.IsOpen)
            {
                bascula.WriteLine("P\r\n");
            }
            else
            {
                MessageBox.Show("Revice que la bascula este bien conectada y encendida.");
            }
        }

        /// <summary>
        /// SerialPort raises DataReceived on a secondary thread, so the display is updated through
        /// the dispatcher rather than directly.
        /// </summary>
        private void Bascula_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (bascula.IsOpen)
            {
                peso = bascula.ReadExisting();

                // An empty read shows "0" and leaves the port open. Otherwise every "kg\r" is
                // removed, so "12.5kg\r" becomes "12.5", and the port is closed.
                if (peso == "")
                    peso = "0";
                else
                {
                    peso = peso.Replace("kg\r", "");
                    bascula.Close();
                }

                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => txtResultado.Text = peso));
            }
        }

        /// <summary>
        /// As the button's own handler, this runs before the grid's bubbling handler, which then
        /// stores the computed result in cantidad.
        /// </summary>
        private void btnIgual_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Takes the display as it stands before the grid handler evaluates. Any failure is
                // passed to the parent popup's manejoError.
                cantidad = txtResultado.Text;
                this.winPadre.Close();
            }
            catch (Exception ex)
            {
                this.winPadre.manejoError(ex, sender, e);
            }
        }
    }
}
