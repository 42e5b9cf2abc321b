using System.Windows.Controls;

namespace WPF_TorlaVex.ucPopups.Componentes
{
    /// <summary>
    /// Lógica de interacción para txtArticulos.xaml
    /// </summary>
    public partial class txtArticulos : UserControl
    {
        public txtArticulos()
        {
            InitializeComponent();
        }
    }
}
