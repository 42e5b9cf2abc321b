/*
 * Home menu control. Buttons for unfinished sections show a message in the "RootDialog" dialog
 * host, and the add buttons open data-entry forms as dialogs placed from this control. The
 * article, client and supplier buttons have empty handlers.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for ucInicio.xaml
    /// </summary>
    public partial class ucInicio : UserControl
    {
        private readonly MainWindow ucPadre;
        /// <summary>
        /// Passed to the article and client forms opened from this menu.
        /// </summary>
        private readonly winPrincipal winPadre;

        public ucInicio(MainWindow _ucPadre, winPrincipal winPadre)
        {
            InitializeComponent();
            ucPadre = _ucPadre;
            this.winPadre = winPadre;
        }

        //Botones del menu

        private async void btnReportes_Click(object sender, RoutedEventArgs e)
        {
            ucMensaje msg = new ucMensaje
            {
                Message = {  Text ="Reporteador en construccion..."}
            };
            // Requires a DialogHost with the identifier "RootDialog" in the window; the call
            // completes when the message is closed.
            await DialogHost.Show(msg, "RootDialog");
        }

        private void btnArticulos_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnClientes_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btnProveedores_Click(object sender, RoutedEventArgs e)
        {
        }

        private async void btnCompras_Click(object sender, RoutedEventArgs e)
        {
            ucMensaje msg = new ucMensaje
            {
                Message = { Text = "Compras en construccion..." }
            };
            await DialogHost.Show(msg, "RootDialog");
        }

        //Boton inferior derecho
        private async void btnAgregarArticulo_Click(object sender, RoutedEventArgs e)
        {
            ucDatosArticulo registro = new ucDatosArticulo(winPadre, "", false);
            // DialogHostEx.ShowDialog finds the dialog host that contains this control, and the
            // handler waits until the form is closed.
            await DialogHostEx.ShowDialog(this, registro);
        }

        private async void btnAgregarCliente_Click(object sender, RoutedEventArgs e)
        {
            // The same client form serves both buttons, with "cliente" or "proveedor" as the
            // second argument.
            ucDatosCliente registro = new ucDatosCliente(winPadre, "cliente", "");
            await DialogHostEx.ShowDialog(this, registro);
        }

        private async void btnAgregarProveedor_Click(object sender, RoutedEventArgs e)
        {
            ucDatosCliente registro = new ucDatosCliente(winPadre, "proveedor", "");
            await DialogHostEx.ShowDialog(this, registro);
        }

        private async void btnAgregarPromocion_Click(object sender, RoutedEventArgs e)
        {
            // Opens the promotion form with an empty string as its only argument.
            ucPromociones registro = new ucPromociones("");
            await DialogHostEx.ShowDialog(this, registro);
        }

        private async void btnCrearRequision_Click(object sender, RoutedEventArgs e)
        {
            ucMensaje msg = new ucMensaje
            {
                Message = { Text = "Requisiciones en construccion..." }
            };
            await DialogHost.Show(msg, "RootDialog");
        }

    }
}
