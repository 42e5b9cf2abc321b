/*
 * Puts a ucSeleccionaClientes search control inside this window, built with the
 * "ListadoBuscarArticulos" key and the caller's current documents. The control's eveCerrar_Click
 * event is wired to btnCerrar_Click, which closes the window.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using libOpravy;
using WPF_TorlaVex;

namespace ucPopups
{
    /// <summary>
    /// Interaction logic for frmBusqueda.xaml
    /// </summary>
    public partial class frmBusqueda : Window
    {
        public frmBusqueda(List<efDocumento> documentosActuales)
        {
            InitializeComponent();

            ucSeleccionaClientes miControl = new ucSeleccionaClientes("ListadoBuscarArticulos", null, documentosActuales);
            miControl.eveCerrar_Click += btnCerrar_Click;
            contenidoBusqueda.Children.Add(miControl);
        }

        private void btnCerrar_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
