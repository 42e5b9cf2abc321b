/*
 * Edits one report field record inside a dialog, creating a new one or updating an existing one
 * through the catalog. Each constructor fills the combo boxes and sets IdReporte on the current
 * campos object. consultarRegistro then replaces campos with the stored record when the id is not
 * empty and rebinds DataContext. Save errors appear in the control's snackbar instead of closing
 * the dialog, and aceptado tells the caller whether a save happened.
 */
using libOpravy;
using MaterialDesignThemes.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;

namespace WPF_TorlaVex
{
    public partial class ucReporteCampos : UserControl
    {
        /// <summary>
        /// The field is static, so every instance shares it; mostrarSnackBar points it at this
        /// control's snackbar.
        /// </summary>
        public static Snackbar Snackbar = new Snackbar();
        private string id = string.Empty;
        public efReportesCampos campos { get; set; } = new efReportesCampos();
        public bool aceptado { get; set; } = false;

        public ucReporteCampos(string idReporte)
        {
            InitializeComponent();
            inicializarValores(idReporte);
            this.DataContext = campos;
        }
        public ucReporteCampos(string idReporte, string id)
        {
            InitializeComponent();
            inicializarValores(idReporte);
            this.DataContext = campos;
            this.id = id;
            consultarRegistro(id);
        }
        public ucReporteCampos(efReportesCampos campo)
        {
            InitializeComponent();
            // The passed object becomes campos, so inicializarValores rewrites its IdReporte with
            // its own value. DataContext is set inside consultarRegistro.
            campos = campo;
            inicializarValores(campos.IdReporte);
            consultarRegistro(campos.Id);
        }

        private void inicializarValores(string idReporte)
        {
            // Inicializar
            cmbSeccionReporte.Items.Add("Condicion");
            cmbSeccionReporte.Items.Add("Orden");
            cmbSeccionReporte.Items.Add("Grupo");
            cmbSeccionReporte.Items.Add("Valor");

            // The type combo lists the descriptions of enumTipoCampoReporte produced by
            // clsHelpers.
            var destinoDatos = clsHelpers.descripcionesEnum<enumTipoCampoReporte>();
            cmbTipoCampo.ItemsSource = destinoDatos;

            campos.IdReporte = idReporte;
        }
        private void aceptar()
        {
            clsCatalogos<efReportesCampos> catalogoReportes
                = new clsCatalogos<efReportesCampos>(App.SessionConexiones, App.SessionModeloSesion);

            // A new record takes the id returned by agregar, so accepting the same object again
            // edits it instead of adding a duplicate.
            if (campos.Id == "") campos.Id = catalogoReportes.agregar(campos);
            else catalogoReportes.editar(campos);

            // These lines run only after agregar or editar returned. If either throws,
            // btnAceptar_Click catches it, the dialog stays open and aceptado stays unchanged.
            DialogHost.CloseDialogCommand.Execute(this, this);
            aceptado = true;
        }

        private void consultarRegistro(string id)
        {
            if (id == "")
            {
                this.DataContext = campos;
            }
            else
            {
                clsCatalogos<efReportesCampos> catalogoReportes
                    = new clsCatalogos<efReportesCampos>(App.SessionConexiones, App.SessionModeloSesion);

                // The loaded record replaces campos, so whatever consultar returns supersedes the
                // IdReporte assigned in inicializarValores.
                campos = catalogoReportes.consultar(id);
                this.DataContext = campos;
            }
        }
        private void mostrarSnackBar(string Mensaje)
        {
            try
            {
                // When the message queue is null nothing is shown. Any exception here is
                // swallowed, so reporting an error cannot throw again.
                ListadoSnackbar.MessageQueue?.Enqueue(Mensaje);
                Snackbar = ListadoSnackbar;
            }
            catch
            {
            }
        }

        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                aceptar();
            }
            catch (Exception err)
            {
                mostrarSnackBar(err.Message);
            }
        }
        private void btnCancelar_Click(object sender, RoutedEventArgs e) { }
    }
}
