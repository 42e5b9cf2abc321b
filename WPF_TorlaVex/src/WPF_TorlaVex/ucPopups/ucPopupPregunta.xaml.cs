/*
 * Question popup with a configurable message and button captions; pressing accept sets aceptado to
 * true, and the caller reads it afterwards to learn the answer.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPF_TorlaVex.ucPopups
{
    public partial class ucPopupPregunta : UserControl
    {
        /// <summary>
        /// False by default; in this class only the accept button sets it, to true.
        /// </summary>
        public bool aceptado { get; set; }
        public ucPopupPregunta(string textoMensaje = "¿Deseas continuar?", string textoCancelar = "CANCELAR", string textoAceptar = "ACEPTAR")
        {
            InitializeComponent();
            inicializarValores(textoMensaje, textoCancelar, textoAceptar);
        }

        private void inicializarValores(string textoMensaje, string textoCancelar, string textoAceptar)
        {
            txtMensaje.Text = textoMensaje;
            btnCancelar.Content = textoCancelar;
            btnAceptar.Content = textoAceptar;
        }
        void aceptar()
        {
            aceptado = true;
        }
        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            aceptar();
        }
    }
}
