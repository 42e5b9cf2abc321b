/*
 * Lets the user create or edit one compound-item record inside a popup window, choosing its
 * modifier group from a combo box. The constructor hooks the popup's accept button and loads the
 * modifier groups that belong to the parent item. If an id is given, it loads that record;
 * otherwise it starts a new one carrying idArticulo. Choosing a combo entry copies the group's id
 * into the record. Accept saves the record, puts a new parent-item details view into the main
 * window's "edicionAvanzada" area and closes the popup, while errors go to the popup's
 * manejoError.
 */
using dirLibrerias;
using System.Windows.Controls;
using System.Windows;
using libOpravy;
using System;
using System.Linq;

namespace ucMDI
{
    /// <summary>
    /// Lógica de interacción para ucArticulosCompuestos.xaml
    /// </summary>
    public partial class ucArticulosCompuestos : UserControl
    {
        string id = string.Empty;
        string idArticuloPadre = string.Empty;
        string idArticulo = string.Empty;
        /// <summary>
        /// The record being edited and bound as DataContext; inicializarValores replaces this
        /// instance when an existing id is loaded.
        /// </summary>
        efArticulosCompuestos articuloCompuesto = new efArticulosCompuestos();

        WPF_TorlaVex.winPopUp winPadre;
        WPF_TorlaVex.winPrincipal winPrincipal;

        public ucArticulosCompuestos(string id, string idArticuloPadre, WPF_TorlaVex.winPopUp winPadre, WPF_TorlaVex.winPrincipal winPrincipal, string idArticulo = "")
        {
            InitializeComponent();

            this.id = id;
            this.idArticuloPadre = idArticuloPadre;
            this.idArticulo = idArticulo;
            this.winPadre = winPadre;
            this.winPrincipal = winPrincipal;

            // Each construction adds another handler to the popup's accept button, so every
            // control built on the same popup reacts to its clicks.
            winPadre.btnAceptar.Click += BtnAceptar_Click;
            inicializarValores();
        }

        void obtenerValorCombo()
        {
            object? idSeleccionado = cmbGruposModificadores.SelectedValue;
            // A null selection stores null, because casting null to string succeeds; a non-string
            // value throws InvalidCastException, which the SelectionChanged handler passes to
            // manejoError.
            articuloCompuesto.idGrupoModificadorProducto = (string)idSeleccionado!;
        }

        void editarArticuloCompuesto()
        {
            // Reads the bound record back from DataContext, so values changed through the XAML
            // bindings are the ones saved.
            articuloCompuesto = (efArticulosCompuestos)DataContext;

            clsCatalogos<efArticulosCompuestos> objArticulosCompuestos = new(WPF_TorlaVex.App.SessionConexiones!, WPF_TorlaVex.App.SessionModeloSesion!);

            // A record whose Id is the empty string is added; any other Id is updated in place.
            if (articuloCompuesto.Id != "")
                objArticulosCompuestos.editar(articuloCompuesto);
            else
                objArticulosCompuestos.agregar(articuloCompuesto);

            // After saving, a new details control for the parent item replaces the
            // "edicionAvanzada" view of the main window.
            WPF_TorlaVex.ucDatosArticulo detallesArticulo = new(winPrincipal, idArticuloPadre, false);
            winPrincipal.actualizarVentana("edicionAvanzada", detallesArticulo);
        }

        void inicializarValores()
        {
            winPadre.btnAceptar.Visibility = Visibility.Visible;

            clsCatalogos<efGruposModificadoresProductos> objCatalogoGruposModificadores = new(WPF_TorlaVex.App.SessionConexiones!, WPF_TorlaVex.App.SessionModeloSesion!);
            // Doubles each single quote so the value stays inside the quoted literal: a parent id
            // of A'1 becomes idArticulo = 'A''1'; a null id yields idArticulo = ''.
            string filtro = $"idArticulo = '{idArticuloPadre?.Replace("'", "''")}'";
            var gruposModificadores = objCatalogoGruposModificadores.consultar("GruposModificadoresProductos", filtro);

            cmbGruposModificadores.ItemsSource = gruposModificadores;

            // An empty id means a new record; any other value is looked up in the catalogue.
            if (id != "")
            {
                clsCatalogos<efArticulosCompuestos> objArticulosCompuestos = new(WPF_TorlaVex.App.SessionConexiones!, WPF_TorlaVex.App.SessionModeloSesion!);
                articuloCompuesto = objArticulosCompuestos.consultar(id);
                DataContext = articuloCompuesto;

                // If no group has a matching Id, FirstOrDefault returns null and the combo is left
                // with no selection; a match raises SelectionChanged, which writes the id back.
                var grupoModificador = gruposModificadores.FirstOrDefault(artCompuesto => artCompuesto.Id == articuloCompuesto.idGrupoModificadorProducto);
                cmbGruposModificadores.SelectedItem = grupoModificador;
            }
            else
            {
                // A new record takes the item id passed to the constructor, which is empty unless
                // the caller supplies one.
                articuloCompuesto.idArticulo = idArticulo;
                DataContext = articuloCompuesto;
            }
        }

        private void cmbGruposModificadores_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                obtenerValorCombo();
            }
            catch (System.Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void BtnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The popup closes only when saving succeeds; on an exception it stays open and
                // the error is handled by the popup.
                editarArticuloCompuesto();
                winPadre.Close();
            }
            catch (System.Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
    }
}
