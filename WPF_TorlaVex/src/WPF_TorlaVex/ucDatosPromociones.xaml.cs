/*
 * Edits a single promotion. The constructor fills the combo box choice lists, then loads the
 * promotion with the given id through clsCatalogos, or keeps a new one when the id is empty, and
 * binds it as DataContext. The day-of-week combo is not bound: it is translated to DayOfWeek when
 * the record loads and back when it is accepted. Accepting adds the record when its Id is empty
 * and edits it otherwise. Both buttons pass any exception to the parent window's manejoError.
 */
using libOpravy;
using ucMDI;
using System;
using System.Windows;
using System.Windows.Controls;

namespace WPF_TorlaVex
{
    /// <summary>
    ///     Lógica de interacción para ucDatosPromociones.xaml
    /// </summary>
    public partial class ucDatosPromociones : UserControl
    {
        private readonly winPrincipal winPadre;
        /// <summary>
        /// Set to true only by the cancel button; it is public, so code that holds this control can
        /// read whether the edit was cancelled.
        /// </summary>
        public bool cancelado { get; set; } = false;
        private String listado = "";
        private efPromociones promocion = new efPromociones();
        public ucDatosPromociones(winPrincipal winPadre, String _listado, String id = "")
        {

            InitializeComponent();

            this.winPadre = winPadre;
            listado = _listado;

            // The lists must be filled before consultarRegistro sets cmbDiaSemana.SelectedIndex,
            // so that the index it picks points at one of the seven day entries.
            llenarValoresPromociones();
            consultarRegistro(id);
        }

        /// <summary>
        /// Carga la promocion (una nueva si no hay id) como DataContext; cmbDiaSemana empieza en
        /// lunes, y DayOfWeek en domingo.
        /// </summary>
        private void consultarRegistro(string id)
        {
            // With an empty id, the promotion created by the field initializer stays in use.
            if (id != "") promocion = new clsCatalogos<efPromociones>(App.SessionConexiones, App.SessionModeloSesion).consultar(id);
            // Example: Sunday (0) gives (0+6)%7 = 6, the seventh entry, and Monday (1) gives 0.
            cmbDiaSemana.SelectedIndex = ((int)promocion.DiaSemana + 6) % 7;
            DataContext = promocion;
        }

        private void aceptar()
        {
            // This reverses the load mapping: index 6 gives 7%7 = 0 (Sunday), and index 0 gives 1
            // (Monday).
            promocion.DiaSemana = (DayOfWeek)((cmbDiaSemana.SelectedIndex + 1) % 7);
            clsCatalogos<efPromociones> catalogo = new clsCatalogos<efPromociones>(App.SessionConexiones, App.SessionModeloSesion);
            // An empty Id marks a record that has not been stored, so it is inserted; any other Id
            // updates the existing record.
            if (promocion.Id == "") catalogo.agregar(promocion); else catalogo.editar(promocion);
            regresar("");
        }

        public void llenarValoresPromociones()
        {
            String[] opcionesPromociones = { "Porcentaje de descuento", "Descuento", "Promoción", "2 x 1", "Artículo de regalo", "3 x 2" };
            String[] opcionesTipoPromocion = { "Pieza", "Precio" };
            String[] diasSemana = { "Lunes", "Martes", "Miercoles", "Jueves", "Viernes", "Sábado", "Domingo" };
            String[] grupos = { "Comida", "Productos de limpieza" };
            String[] rutas = { "Ruta 1", "Ruta 2", "Ruta 3" };

            foreach (String promocion in opcionesPromociones)
            {
                cmbPromociones.Items.Add(promocion);
            }
            foreach (String promocion in opcionesTipoPromocion)
            {
                cmbTipoPromocion.Items.Add(promocion);
            }
            foreach (String dia in diasSemana)
            {
                cmbDiaSemana.Items.Add(dia);
            }
            // Days of the month are added as integers from 1 to 31, not as text.
            for (int i = 1; i <= 31; i++)
            {
                cmbDiaMes.Items.Add(i);
            }
            foreach (String grupo in grupos)
            {
                cmbGrupo.Items.Add(grupo);
            }
            foreach (String ruta in rutas)
            {
                cmbRuta.Items.Add(ruta);
            }
        }

        private void regresar(String nombreVentana = "")
        {
            ucListados ucListados = new ucListados(winPadre, "ListadoPromociones", enumCatalogo.Promociones);
            bool existe = winPadre.existeVentana("Listado Promociones");
        }


        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                aceptar();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                cancelado = true;
                regresar("");
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
    }
}
