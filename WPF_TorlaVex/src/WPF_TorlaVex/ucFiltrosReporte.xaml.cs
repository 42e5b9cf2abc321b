/*
 * Builds a report-filter panel from the fields of one report, loaded through clsReportes. That
 * single field list feeds the condition, sort, group and variable combo boxes, and enum
 * descriptions feed the criteria and sort-direction boxes. The conditions object gets its date
 * field set and becomes the DataContext for the XAML bindings. When a winPopUp hosts the panel,
 * its accept button sets aceptado and closes the window, and aceptado and condicionesReporte are
 * left in public fields.
 */
using libOpravy;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for ucFiltrosReporte.xaml
    /// </summary>
    public partial class ucFiltrosReporte : UserControl
    {
        /// <summary>
        /// Stays false unless the popup's accept button is clicked, and the constructor without a
        /// window never sets it.
        /// </summary>
        public bool aceptado;
        public modCondicionesReporte condicionesReporte;
        winPopUp winPadre = null;

        public ucFiltrosReporte(string idReporte, modCondicionesReporte condiciones)
        {
            InitializeComponent();
            inicializarValores(idReporte, condiciones);
        }

        public ucFiltrosReporte(winPopUp winPadre, string idReporte, modCondicionesReporte condiciones)
        {
            InitializeComponent();

            this.winPadre = winPadre;
            // Only this constructor wires the accept button, so aceptado can become true only when
            // a parent window is given.
            this.winPadre.btnAceptar.Click += BtnAceptar_Click;
            inicializarValores(idReporte, condiciones);
        }

        private void inicializarValores(string idReporte, modCondicionesReporte condiciones)
        {
            clsReportes<efReportesCampos> reportesHandler = new clsReportes<efReportesCampos>(App.SessionConexiones, App.SessionModeloSesion);
            List<efReportesCampos> campos = reportesHandler.consultarCampos(idReporte);

            cmbCondicion1.ItemsSource = campos;
            cmbCondicion2.ItemsSource = campos;

            IEnumerable<KeyValuePair<string, string>> criterios = clsHelpers.descripcionesEnum<enumCriterioReporte>();

            cmbCriterio1.ItemsSource = criterios;
            cmbCriterio2.ItemsSource = criterios;

            cmbOrdenarPor.ItemsSource = campos;
            cmbFormaOrdenar.ItemsSource = clsHelpers.descripcionesEnum<enumFormaOrdenarReporte>();
            cmbAgruparPor.ItemsSource = campos;

            cmbVariable1.ItemsSource = campos;

            // List.Find returns the first field whose TipoCampo is "Fechas", or null when the
            // report has no such field.
            condiciones.CondicionFecha = campos.Find(x => x.TipoCampo == "Fechas");

            condicionesReporte = condiciones;

            this.DataContext = condicionesReporte;
        }

        private void BtnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                aceptado = true;
                winPadre.Close();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e, "", "");
            }
        }
    }
}
