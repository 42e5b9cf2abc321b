/*
 * Edits a promotion record in a dialog. The constructor fills the combo boxes, then either binds a
 * new empty promotion or loads an existing one by id, and the accept button saves it through the
 * catalog and closes the dialog. The weekday combo is not data-bound: its selected index is copied
 * to and from DiaSemana by hand. That works only because its items are listed in DayOfWeek order,
 * starting at Sunday.
 */
using libOpravy;
using MaterialDesignThemes.Wpf;
using System;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;

namespace WPF_TorlaVex
{
    public partial class ucPromociones : UserControl
    {
        private efPromociones promocion = new efPromociones();

        public ucPromociones(string id = "")
        {
            InitializeComponent();

            // agregarItems must run before consultarRegistro, because loading a record sets
            // cmbDiaSemana.SelectedIndex, which needs the seven weekday items to already exist.
            agregarItems();
            consultarRegistro(id);
        }

        private void aceptar()
        {
            try
            {
                // The combo index maps straight onto DayOfWeek, e.g. index 3 ("Miercoles") becomes
                // DayOfWeek.Wednesday.
                promocion.DiaSemana = (DayOfWeek)cmbDiaSemana.SelectedIndex;
                clsCatalogos<efPromociones> catalogo
                    = new clsCatalogos<efPromociones>(App.SessionConexiones, App.SessionModeloSesion);

                // An empty Id means the promotion has not been stored yet, so it is added;
                // otherwise the existing record is edited.
                if (promocion.Id == "") catalogo.agregar(promocion); else catalogo.editar(promocion);
            }
            catch (Exception ex)
            {
                // When the save throws, the error is shown and the method returns early, so the
                // dialog stays open.
                MessageBox.Show(ex.Message);
                return;
            }

            // Closing the dialog and setting SessionBotonDialogo to "Aceptar" happen after the try
            // block, so they run only when the save did not throw.
            DialogHost.CloseDialogCommand.Execute(this, this);
            App.SessionBotonDialogo = "Aceptar";
        }

        private void agregarItems()
        {
            cmbTipoPromocion.Items.Add("Descuento");
            cmbTipoPromocion.Items.Add("2x1");
            cmbTipoPromocion.Items.Add("2+1");
            cmbTipoPromocion.Items.Add("Descuento General");
            cmbTipoPromocion.Items.Add("Precio Especial");

            cmbTipoVenta.Items.Add("Pieza");
            cmbTipoVenta.Items.Add("Importe");

            cmbTipoDescuento.Items.Add("Porcentaje");
            cmbTipoDescuento.Items.Add("ImportePieza");
            cmbTipoDescuento.Items.Add("ImporteTotal");

            cmbDiaSemana.Items.Add("Domingo");
            cmbDiaSemana.Items.Add("Lunes");
            cmbDiaSemana.Items.Add("Martes");
            cmbDiaSemana.Items.Add("Miercoles");
            cmbDiaSemana.Items.Add("Jueves");
            cmbDiaSemana.Items.Add("Viernes");
            cmbDiaSemana.Items.Add("Sabado");
            cmbDiaSemana.SelectedIndex = 0;
        }

        private void consultarRegistro(string id)
        {
            if (id == "")
            {
                this.DataContext = promocion;
            }
            else
            {
                clsCatalogos<efPromociones> catalogo
                    = new clsCatalogos<efPromociones>(App.SessionConexiones, App.SessionModeloSesion);

                promocion = catalogo.consultar(id);
                this.DataContext = promocion;
                // This is the reverse of the mapping in aceptar: the stored weekday becomes the
                // combo index, e.g. Friday (5) selects "Viernes".
                cmbDiaSemana.SelectedIndex = (int)promocion.DiaSemana;
            }
        }

        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            aceptar();
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
