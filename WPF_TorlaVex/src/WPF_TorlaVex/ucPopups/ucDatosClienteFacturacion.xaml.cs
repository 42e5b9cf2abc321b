using System.Windows.Controls;
using libOpravy;

namespace WPF_TorlaVex.ucPopups
{
    /// <summary>
    /// Lógica de interacción para ucDatosClienteFacturacion.xaml
    /// </summary>
    public partial class ucDatosClienteFacturacion : UserControl
    {
        /// <summary>
        /// The new customer's invoicing data, filled by the bindings; the caller reads it after the
        /// popup closes and saves it.
        /// </summary>
        public efClientes cliente { get; } = new efClientes();

        public ucDatosClienteFacturacion()
        {
            InitializeComponent();
            llenarCombosFiscales(cmbRegimenFiscal, cmbUsoCfdi, cmbFormaPago, cmbMetodoPago);
            this.DataContext = cliente;
        }

        /// <summary>
        /// The SAT catalogues as "clave-descripción" texts, the form in which the documents and the
        /// stamping store them. The combos are editable, so a stored text that is not in the list
        /// is kept.
        /// </summary>
        public static void llenarCombosFiscales(ComboBox cmbRegimenFiscal, ComboBox cmbUsoCfdi, ComboBox cmbFormaPago, ComboBox cmbMetodoPago)
        {
            cmbRegimenFiscal.ItemsSource = clsHelpers.descripcionesEnum<c_RegimenFiscal>();
            cmbUsoCfdi.ItemsSource = clsHelpers.descripcionesEnum<c_UsoCFDI>();
            cmbFormaPago.ItemsSource = clsHelpers.descripcionesEnum<c_FormaPago>();
            cmbMetodoPago.ItemsSource = clsHelpers.descripcionesEnum<c_MetodoPago>();
        }
    }
}
