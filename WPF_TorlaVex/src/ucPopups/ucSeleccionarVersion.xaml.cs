/*
 * Lets the user choose the system version from the descriptions of enumVersionesMandarina and
 * keeps the choice in the "VersionSistema" configuration entry. On load the stored value,
 * defaulting to "PV", is selected in the combo. guardarVersionSistema, a routed-event handler,
 * writes the selected value back through the reports catalog.
 */
using libOpravy;
using System.Windows;
using System.Windows.Controls;
using WPF_TorlaVex;

namespace ucPopups
{
    public partial class ucSeleccionarVersion : UserControl
    {
        efConfiguraciones configuraciones = new efConfiguraciones();
        /// <summary>
        /// Default used when the stored configuration comes back empty.
        /// </summary>
        public string _versionSistema { get; set; } = "PV";

        public ucSeleccionarVersion()
        {
            InitializeComponent();
            inicializarValores();
        }

        private void inicializarValores()
        {
            cmbNombreVersion.ItemsSource = libOpravy.clsHelpers.descripcionesEnum<enumVersionesMandarina>();
            var op = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
            string versionAuxiliar = op.consultarConfiguracion("VersionSistema", "PV");

            // An empty string leaves the "PV" default in place.
            if (versionAuxiliar != "")
            {
                _versionSistema = versionAuxiliar;
            }

            cmbNombreVersion.SelectedValue = _versionSistema;
        }

        private void guardarVersionSistema(object sender, RoutedEventArgs e)
        {
            var op = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            _versionSistema = cmbNombreVersion.SelectedValue.ToString();

            op.editarConfiguracion("VersionSistema", _versionSistema);
        }
    }
}
