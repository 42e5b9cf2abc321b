/*
 * A WPF control edits one article. It loads the article, its inventory record and its image files
 * whose Estatus is not 0 into one modArticulo object and binds it as DataContext. The user can
 * add, replace or remove images, and on acceptance everything is written back through
 * clsCatalogos. Image changes stay in memory until aceptar calls guardarImagenes. After each
 * change to the image list, DataContext is set to null and back so the bindings refresh. A switch
 * and a button store the "edicionAvanzada" setting and open or refresh an advanced editing window
 * in the parent winPrincipal; unchecking the switch stores false and closes the dialog.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using WPF_TorlaVex.ucPopups;
using libOpravy;
using ucMDI;
using MaterialDesignThemes.Wpf;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Lógica de interacción para ucDatosArticuloBasico.xaml
    /// </summary>
    public partial class ucDatosArticuloBasico : UserControl
    {
        /// <summary>
        /// Parent window, used for error reporting and for creating or refreshing the advanced
        /// editing window.
        /// </summary>
        winPrincipal winPadre;
        public bool aceptado { get; set; } = false;
        /// <summary>
        /// Set to true only by the Cancel button, so the caller can read it after the dialog
        /// closes.
        /// </summary>
        public bool cancelado { get; set; } = false;
        public bool configuracionModificada { get; set; } = false;
        /// <summary>
        /// Last value written to the "edicionAvanzada" setting: true from the switch being checked
        /// or from MasDetalles, false when the switch is unchecked.
        /// </summary>
        public bool valorconfiguracionModificada { get; set; } = false;
        modArticulo modArticulo = new modArticulo();
        /// <summary>
        /// Stored images removed since the last save, already marked with Estatus 0;
        /// guardarImagenes writes them and then clears the list.
        /// </summary>
        List<efArticulosArchivos> archivosEliminados = new List<efArticulosArchivos>();

        // --- Constructor ---
        public ucDatosArticuloBasico(winPrincipal winPadre, string id = "")
        {
            this.winPadre = winPadre;
            InitializeComponent();

            llenarCombos();

            // An empty id starts a new article; otherwise the stored article is loaded.
            consultarRegistro(id);
        }
        /// <summary>
        /// An image with an empty Id was never stored, so it is only dropped from the list. A
        /// stored image is also queued so its Estatus 0 reaches the database on save.
        /// </summary>
        void eliminarArchivo(int posicion)
        {
            var archivoEliminado = modArticulo.archivos[posicion];
            if (archivoEliminado.Id != "")
            {
                archivoEliminado.Estatus = 0;
                archivosEliminados.Add(archivoEliminado);
            }
            modArticulo.archivos.RemoveAt(posicion);

            this.DataContext = null;
            this.DataContext = modArticulo;
        }
        /// <summary>
        /// Aceptar is hidden, so the popup's outcome is read from ucArchivo.opcion after the modal
        /// ShowDialog returns. "Editar" reopens the file picker for the same position, "Eliminar"
        /// removes the image, and any other value does nothing.
        /// </summary>
        void opcionesImagen(efArticulosArchivos archivo, int posicion)
        {
            winPopUp popUpBase = new winPopUp("ACEPTAR");
            popUpBase.btnAceptar.Visibility = Visibility.Collapsed;
            ucOpcionesArchivo ucArchivo = new ucOpcionesArchivo(popUpBase, archivo);
            popUpBase.crearVentana("Opciones Imagen", ucArchivo);
            popUpBase.ShowDialog();

            if (ucArchivo.opcion != string.Empty)
            {
                if (ucArchivo.opcion == "Editar") agregarArchivo(archivo, posicion);
                if (ucArchivo.opcion == "Eliminar") eliminarArchivo(posicion);
            }
        }
        /// <summary>
        /// Must run after the article is saved, because new images take modArticulo.articulo.Id as
        /// their IdElemento. A stored image is updated only when its Estatus is -1, which
        /// agregarArchivo sets on replacement; unchanged stored images are not written.
        /// </summary>
        void guardarImagenes()
        {
            var catArticulosArchivos = new clsCatalogos<efArticulosArchivos>(App.SessionConexiones, App.SessionModeloSesion);
            if (modArticulo.archivos != null && modArticulo.archivos.Count > 0)
            {
                foreach (efArticulosArchivos archivo in modArticulo.archivos)
                {
                    if (archivo.Id != "")
                    {
                        if (archivo.Estatus == -1) catArticulosArchivos.editar(archivo);
                    }
                    else
                    {
                        archivo.IdElemento = modArticulo.articulo.Id;
                        catArticulosArchivos.agregar(archivo);
                    }
                }
            }
            // Stored images removed from the list are saved with Estatus 0 so they are no longer loaded.
            foreach (efArticulosArchivos archivoEliminado in archivosEliminados)
                catArticulosArchivos.editar(archivoEliminado);
            // Clearing keeps a later save from rewriting the same removals.
            archivosEliminados.Clear();
        }
        /// <summary>
        /// Called with no arguments, it appends a new image; called with an archivo and posicion,
        /// it replaces that entry's content. The file is read, resized with a 500 by 500 argument,
        /// and encoded together with its extension into the string stored in Archivo. If the dialog
        /// is cancelled, the list is left as it was but is still rebound.
        /// </summary>
        void agregarArchivo(efArticulosArchivos archivo = null, int posicion = -1)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Archivos de imagen|*.jpg;*.jpeg;*.png;*.gif;*.bmp|Todos los archivos|*.*";
            bool? response = openFileDialog.ShowDialog();

            if (response == true)
            {
                var rutaImagen = openFileDialog.FileName;
                string extension = Path.GetExtension(rutaImagen);
                byte[] imagenByte = File.ReadAllBytes(rutaImagen);
                byte[] imagenByteRedimensionada = clsHelpers.redimensionarImagen(imagenByte, 500, 500);
                string imagenBase64 = clsHelpers.encriptarB64(imagenByteRedimensionada, extension);
                if (archivo != null)
                {
                    archivo.Archivo = imagenBase64;
                    // -1 marks a stored image as changed so guardarImagenes edits it. An image
                    // with an empty Id is inserted whatever its Estatus.
                    archivo.Estatus = -1;
                    modArticulo.archivos[posicion] = archivo;
                }
                else
                {
                    var archivoNuevo = new efArticulosArchivos()
                    {
                        Archivo = imagenBase64
                    };
                    modArticulo.archivos.Add(archivoNuevo);
                }
            }

            this.DataContext = null;
            this.DataContext = modArticulo;
        }
        /// <summary>
        /// Saves "edicionAvanzada" as true and builds a ucDatosArticulo for the current article Id,
        /// which is still "" for an unsaved article. It then creates the named window, or replaces
        /// its content if the window already exists.
        /// </summary>
        void actualizarVentana()
        {
            valorconfiguracionModificada = true;
            guardarConfiguracion("edicionAvanzada", valorconfiguracionModificada);
            ucDatosArticulo ucListado = new ucDatosArticulo(winPadre, modArticulo.articulo.Id, true);
            if (!winPadre.existeVentana("edicionAvanzada")) { winPadre.crearVentana("edicionAvanzada", ucListado); }
            else { winPadre.actualizarVentana("edicionAvanzada", ucListado); }
        }

        // --- Auxiliares ---
        void aceptar()
        {
            var catArticulos = new clsCatalogos<efArticulos>(App.SessionConexiones, App.SessionModeloSesion);
            var catArticulosInventario = new clsCatalogos<efArticulosInventario>(App.SessionConexiones, App.SessionModeloSesion);

            // A weighted-sale article with a barcode but no series schema gets the default schema
            // before it is saved.
            if (modArticulo.articulo.VentaPorPesada && modArticulo.articulo.EsquemaCodigoSeries == "" && modArticulo.articulo.CodigoBarras != "")
                modArticulo.articulo.EsquemaCodigoSeries = esquemaCodigoSeriesPredeterminado();

            // Agregar o editar Articulo
            if (modArticulo.articulo.Id == "")
            {
                string idArticulo = catArticulos.agregar(modArticulo.articulo);
                // The inventory record takes the new article's key, so both share one Id.
                modArticulo.inventario.Id = idArticulo;
                catArticulosInventario.agregar(modArticulo.inventario);
            }
            else
            {
                catArticulos.editar(modArticulo.articulo);
                catArticulosInventario.editar(modArticulo.inventario);
            }

            // Any exception from these saves reaches btnAceptar_Click, which then skips regresar,
            // so the dialog stays open.
            guardarImagenes();
        }

        /// <summary>
        /// The article query sits outside the try, so a failure there propagates to the
        /// constructor. Failures loading the inventory or the files are caught and ignored, and the
        /// finally block still binds whatever was loaded.
        /// </summary>
        void consultarRegistro(string id)
        {
            if (id == "")
            {
                modArticulo.articulo = new efArticulos();
                modArticulo.inventario = new efArticulosInventario();
                this.DataContext = modArticulo;
            }
            else
            {
                var catArticulos = new clsCatalogos<efArticulos>(App.SessionConexiones, App.SessionModeloSesion);
                modArticulo.articulo = catArticulos.consultar(id);

                try
                {
                    var catInventario = new clsCatalogos<efArticulosInventario>(App.SessionConexiones, App.SessionModeloSesion);
                    modArticulo.inventario = catInventario.consultar(id);

                    var catArticulosArchivos = new clsCatalogos<efArticulosArchivos>(App.SessionConexiones, App.SessionModeloSesion);
                    // Single quotes in the Id are doubled so the Id can be placed inside the
                    // quoted condition. Rows with Estatus 0, the removed images, are excluded.
                    string condicionArchivos = $@"IdElemento = '{modArticulo.articulo.Id?.Replace("'", "''")}' AND Estatus NOT LIKE 0";
                    modArticulo.archivos = catArticulosArchivos.consultar("articulosarchivos", condicionArchivos, "");
                }
                catch (Exception) { }
                finally { this.DataContext = modArticulo; }
            }
        }

        void llenarCombos()
        {

        }

        // Llena esquemaCodigoSeries
        string esquemaCodigoSeriesPredeterminado()
        {
            int longitudCodigoBarras = modArticulo.articulo.CodigoBarras.Length;

            string esquemaCodigoSeries = $@"1-{longitudCodigoBarras.ToString()};" +
                $@"{(longitudCodigoBarras + 1).ToString()}-2;{(longitudCodigoBarras + 3).ToString()}-2"; // Para 2 digitos

            return esquemaCodigoSeries;
        }

        async Task buscarClavesProductosServicios()
        {
            // The current text of the field is passed to the search popup, which is awaited inside
            // the DialogHost until it closes.
            var popUp = new ucBusquedas("BusquedaClavesProductosServicios", txtClaveProductoServicio.Text, "", true);
            await DialogHostEx.ShowDialog(this, popUp);
            // The key of the first selected row is used.
            if (popUp.aceptado)
                if (popUp.elementosSeleccionados.Count > 0)
                    txtClaveProductoServicio.Text = popUp.elementosSeleccionados[0];
        }

        void guardarConfiguracion(string nombreConfiguracion, bool valorConfiguracion = false)
        {
            var catConfiguraciones = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
            // Only the "edicionAvanzada" name is written; any other name does nothing.
            if (nombreConfiguracion == "edicionAvanzada")
                catConfiguraciones.editarConfiguracion(nombreConfiguracion, valorConfiguracion, true);
        }

        void regresar(string nombreVentana = "")
        {
            ucListados ucListado = new ucListados(winPadre, "ListadoArticulos");

            winPadre.existeVentana("Listado de Articulos");
            // Opened as a dialog it closes its DialogHost.
            DialogHost.CloseDialogCommand.Execute(this, this);
        }

        // --- Eventos ---
        private void btnAgregarImagen_Click(object sender, RoutedEventArgs e)
        {
            try { agregarArchivo(); }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The clicked image's DataContext is the bound efArticulosArchivos item, and
                // IndexOf gives its position for replacement or removal.
                Image? imagen = sender as Image;
                efArticulosArchivos? archivo = imagen?.DataContext as efArticulosArchivos;
                int posicion = modArticulo.archivos.IndexOf(archivo);
                if (archivo != null) { opcionesImagen(archivo, posicion); }
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }
        private async void btnAgregarKits_Click(object sender, RoutedEventArgs e)
        {
            try { await agregarKits(); }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }
        async Task agregarKits()
        {
        }

        private void switchButton_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                actualizarVentana();
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }
        private void switchButton_Unchecked(object sender, RoutedEventArgs e)
        {
            // This handler has no try block, so an error while saving the setting or closing is
            // not passed to manejoError.
            valorconfiguracionModificada = false;
            guardarConfiguracion("edicionAvanzada", valorconfiguracionModificada);
            regresar("");
        }
        private void btnAbrirConfiguraciones_Click(object sender, RoutedEventArgs e)
        {
            // Opens the popover that holds the configuration controls.
            try { popoverPopup.IsOpen = true; }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The save runs before closing, so a failed save leaves the editor open with its
                // data intact.
                aceptar();
                regresar("");
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                cancelado = true;
                regresar("");
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        private async void txtClaveProductoServicio_KeyDown(object sender, KeyEventArgs e)
        {
            // Only F3 starts the search; other keys pass through unchanged.
            try { if (e.Key == Key.F3) await buscarClavesProductosServicios(); }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }

        private void MasDetalles_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Has the same effect as checking the advanced-editing switch.
                actualizarVentana();
            }
            catch (Exception ex) { winPadre.manejoError(ex, sender, e); }
        }
    }
}
