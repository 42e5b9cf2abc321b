/*
 * Edits one report field in a popup. The form binds to campos, which is either the field passed in
 * or a new one tied to idReporte. The popup's accept button saves through clsCatalogos, adding the
 * record when its Id is empty and editing it otherwise. It then rebuilds the main window's view of
 * that report with a fresh ucDatosReporte and closes the popup. Failures go to the popup's
 * manejoError and leave the popup open.
 */
using libOpravy;
using MaterialDesignThemes.Wpf;
using System;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using WPF_TorlaVex;

namespace ucPopups
{
    /// <summary>
    /// Lógica de interacción para ucCamposReporte.xaml
    /// </summary>
    public partial class ucCamposReporte : UserControl
    {
        private winPopUp winPadre;
        public efReportesCampos campos { get; set; } = new efReportesCampos();

        winPrincipal winPrincipal;

        public ucCamposReporte(string idReporte,winPopUp winPadre, winPrincipal winPrincipal, efReportesCampos campoConsultado = null)
        {
            InitializeComponent();
            this.winPadre = winPadre;
            this.winPadre.btnAceptar.Click += BtnAceptar_Click;
            this.inicializarValores(idReporte, campoConsultado);
            // DataContext is set after inicializarValores because that call may swap campos for
            // the consulted object; binding earlier would target the discarded default.
            this.DataContext = campos;
            this.winPrincipal = winPrincipal;
        }

        private void editarCampoReporte()
        {
            var cataReportes = new clsCatalogos<efReportesCampos>(App.SessionConexiones, App.SessionModeloSesion);

            // An empty Id means a new field: agregar returns its key, which is stored back so that
            // campos holds it.
            if (campos.Id=="")
                campos.Id = cataReportes.agregar(campos);
            else
                cataReportes.editar(campos);

            // For a report "R1" the title reads "Editando Reportes: R1".
            string titulo = string.Format("Editando {0}: {1}", enumCatalogo.Reportes.ToString(), campos.IdReporte);
            ucDatosReporte actualizarControl = new ucDatosReporte(this.winPrincipal, campos.IdReporte);
            this.winPrincipal.actualizarVentana(titulo, actualizarControl);
        }

        private void inicializarValores(string idReporte, efReportesCampos campoConsultado = null)
        {
            // The section choices are fixed strings, while the field types come from the
            // enumTipoCampoReporte descriptions.
            this.cmbSeccionReporte.Items.Add("Condicion");
            this.cmbSeccionReporte.Items.Add("Orden");
            this.cmbSeccionReporte.Items.Add("Grupo");
            this.cmbSeccionReporte.Items.Add("Valor");
            var Tipos = clsHelpers.descripcionesEnum<enumTipoCampoReporte>();
            cmbTipoCampo.ItemsSource = Tipos;
            if (campoConsultado != null)
                this.campos = campoConsultado;
            else
                this.campos.IdReporte = idReporte;
        }

        private void BtnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If the save throws, Close is skipped and the popup stays open with the entered
                // values.
                this.editarCampoReporte();
                this.winPadre.Close();
            }
            catch (Exception ex)
            {
                this.winPadre.manejoError(ex, sender, e);
            }
        }
    }
}
