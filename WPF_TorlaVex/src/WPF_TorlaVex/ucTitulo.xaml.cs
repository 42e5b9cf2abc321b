/*
 * Shows a fixed title, because the constructor's text is written once into txtTitulo.
 */
using System.Windows.Controls;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for ucTitulo.xaml
    /// </summary>
    public partial class ucTitulo : UserControl
    {
        public ucTitulo(string titulo)
        {
            InitializeComponent();
            this.txtTitulo.Text = titulo;
        }
    }
}
