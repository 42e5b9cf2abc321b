using System.Windows.Controls;

namespace ucPopups
{
    /// <summary>
    /// Lógica de interacción para ucVentanaCarga.xaml
    /// </summary>
    public partial class ucVentanaCarga : UserControl
    {
        public ucVentanaCarga()
        {
            // Named elements like progresBarCarga stay null until this call runs.
            InitializeComponent();
        }

    }
}
