/*
 * Shows a change amount, prefixed with "$", inside a winPopUp host window. It hides the host's
 * cancel button and hooks the host's accept button to close the window, passing any error from
 * closing to the window's manejoError.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Lógica de interacción para ucMostrarCambio.xaml
    /// </summary>
    public partial class ucMostrarCambio : System.Windows.Controls.UserControl
    {
        winPopUp winPadre;
        public ucMostrarCambio(string cambio, winPopUp winPadre)
        {
            InitializeComponent();
            this.winPadre = winPadre;
            winPadre.btnAceptar.Click += BtnAceptar_Click;
            winPadre.btnCancelar.Visibility = Visibility.Hidden;
            txtCambio.Text = "$" + cambio;
            // Focus starts on accept, so the keyboard can dismiss the popup right away.
            winPadre.btnAceptar.Focus();
        }

        private void BtnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                winPadre.Close();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
    }
}
