/*
 * Edits one article in a WPF user control. The constructor loads the article, its inventory row
 * and its non-deleted image files into a modArticulo that serves as the DataContext, then fills
 * the modifier-group and composite-product grids from named reports. Image changes stay in memory,
 * with removed saved files held in archivosEliminados, until Accept calls aceptar; that method
 * adds or edits the article and inventory and then persists the images through guardarImagenes.
 * Composite products and modifier groups are edited in separate winPopUp dialogs but deleted from
 * the database at once. Event handlers pass exceptions to winPadre.manejoError, except cancel and
 * the switch's unchecked handler, which discard them.
 */
using libOpravy;
using ucMDI;
using ucPopups;
using WPF_TorlaVex.ucPopups;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Lógica de interacción para ucDatosArticulo.xaml
    /// </summary>
    public partial class ucDatosArticulo : UserControl
    {
        /// <summary>
        /// Public result flags for the code hosting this control; cancel sets cancelado to true
        /// before closing.
        /// </summary>
        public bool aceptado { get; set; } = false;
        public bool cancelado { get; set; } = false;
        /// <summary>
        /// Holds the "mostrarFormularioAvanzadoArticulos" setting read when an existing article is
        /// loaded; actualizarVentana resets it to false and stores that value under
        /// "edicionAvanzada".
        /// </summary>
        public bool valorconfiguracionModificada { get; set; } = false;
        public bool configuracionModificada { get; set; } = false;
        /// <summary>
        /// Single model behind the bindings: article, inventory and image list. Methods replace its
        /// parts and then reassign DataContext instead of notifying per property.
        /// </summary>
        private modArticulo modArticulo = new modArticulo();
        /// <summary>
        /// Saved files (non-empty Id) removed in the UI, kept here until guardarImagenes writes
        /// their status change and clears the list.
        /// </summary>
        private List<efArticulosArchivos> archivosEliminados = new List<efArticulosArchivos>();
        private winPrincipal winPadre;
        /// <summary>
        /// When true, turning the switch on does nothing, so the basic editor is not reopened.
        /// </summary>
        private bool desdeBasicas = false;

        /// <summary>
        /// An empty id means a new article. Order matters: InitializeComponent creates the named
        /// grids and text boxes, consultarRegistro sets modArticulo.articulo, and
        /// inicializarValores needs that article's Id to run the reports.
        /// </summary>
        public ucDatosArticulo(winPrincipal winPadre, string id = "",bool desdeBasicas = false)
        {
            this.winPadre = winPadre;
            this.desdeBasicas = desdeBasicas;
            InitializeComponent();
            llenarCombos();
            consultarRegistro(id);
            inicializarValores();
        }
        /// <summary>
        /// Only files that already have an Id are queued for a database update. A file added in
        /// this session and never saved is just dropped from the list.
        /// </summary>
        private void eliminarArchivo(int posicion)
        {
            var archivoEliminado = modArticulo.archivos[posicion];
            if (!string.IsNullOrEmpty(archivoEliminado.Id))
            {
                // Estatus 0 keeps the saved picture out of the loaded list once the article is saved.
                archivoEliminado.Estatus = 0;
                archivosEliminados.Add(archivoEliminado);
            }
            modArticulo.archivos.RemoveAt(posicion);
            // Reasigna el DataContext para actualizar la interfaz
            this.DataContext = null;
            this.DataContext = modArticulo;
        }
        /// <summary>
        /// The popup's Accept button is hidden, so the choice comes only from the options control's
        /// opcion. "Editar" reopens the file dialog and replaces the picture at the same position;
        /// "Eliminar" removes it.
        /// </summary>
        private void opcionesImagen(libOpravy.efArticulosArchivos archivo, int posicion)
        {
            winPopUp winOpcionesImagen = new winPopUp("ACEPTAR");
            winOpcionesImagen.btnAceptar.Visibility = Visibility.Collapsed;
            ucOpcionesArchivo opcionesImagen = new ucOpcionesArchivo(winOpcionesImagen, archivo);
            winOpcionesImagen.crearVentana("Opciones Imagen", opcionesImagen);
            winOpcionesImagen.ShowDialog();

            if (opcionesImagen.opcion != string.Empty)
            {
                if (opcionesImagen.opcion == "Editar") agregarArchivo(archivo, posicion);
                if (opcionesImagen.opcion == "Eliminar") eliminarArchivo(posicion);
            }
        }
        /// <summary>
        /// Decides each file's write by its state. An empty Id means new, so it is linked to the
        /// article's Id and added. A saved file is edited only when Estatus is -1, which
        /// agregarArchivo sets on replacement, so untouched pictures are not rewritten. Queued
        /// deletions are written afterwards.
        /// </summary>
        private void guardarImagenes()
        {
            // Guardar Imagenes
            clsCatalogos<efArticulosArchivos> bdArchivosingreso = new clsCatalogos<efArticulosArchivos>(App.SessionConexiones, App.SessionModeloSesion);

            if (modArticulo.archivos.Count>0)
            {
                foreach (var item in modArticulo.archivos)
                {
                    if(item.Id != "") 
                    { 
                        if (item.Estatus == -1) bdArchivosingreso.editar(item); 
                    }
                    else
                    {
                        item.IdElemento = modArticulo.articulo.Id;
                        bdArchivosingreso.agregar(item);
                    }
                    
                }
            }
            foreach (var item in archivosEliminados) bdArchivosingreso.editar(item);
            // Clearing prevents a second Accept from sending the same deletions again.
            archivosEliminados.Clear();
        }
        /// <summary>
        /// With no arguments it appends a new picture. With a file and its list position it
        /// replaces that entry's content and marks it with Estatus -1 so guardarImagenes will edit
        /// it.
        /// </summary>
        private void agregarArchivo(efArticulosArchivos archivo = null, int posicion = -1)
        {
            // Crear un cuadro de diálogo para seleccionar una imagen
            Microsoft.Win32.OpenFileDialog fileDialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "Archivos de imagen|*.jpg;*.jpeg;*.png;*.gif;*.bmp|Todos los archivos|*.*"
            };

            // Mostrar el cuadro de diálogo y verificar si se seleccionó una imagen
            if (fileDialog.ShowDialog() == true)
            {
                string imagePath = fileDialog.FileName;
                string extension =Path.GetExtension(imagePath);

                // Convertir la imagen a base64
                byte[] imageBytes = File.ReadAllBytes(imagePath);
                // Every picture is passed through redimensionarImagen with 500 by 500 before
                // encoding, so stored files are not the raw bytes from disk.
                byte[] imageBytes_Resized = clsHelpers.redimensionarImagen(imageBytes, 500, 500);

                
                // The extension read from the chosen path, for example ".png", is passed along
                // with the bytes to the encoder.
                string base64String = clsHelpers.encriptarB64(imageBytes_Resized, extension);
                if (archivo != null)
                {
                    archivo.Archivo = base64String;
                    archivo.Estatus = -1;
                    modArticulo.archivos[posicion] = archivo;
                }
                else
                {
                    var archivos = new libOpravy.efArticulosArchivos();
                    archivos.Archivo = base64String;
                    modArticulo.archivos.Add(archivos);
                }
                
            }
            // Runs even when the dialog was cancelled. Setting DataContext to null first makes WPF
            // rebind everything, because assigning the same instance again would not raise a
            // change.
            this.DataContext = null;
            this.DataContext = modArticulo;
        }
        /// <summary>
        /// Deletes the composite-product record in the database at once, independent of Accept,
        /// then re-runs the report so the grid no longer shows it.
        /// </summary>
        private void eliminarProductoCompuesto(string idArticulo)
        {
            clsCatalogos<libOpravy.efArticulosCompuestos> bd = new clsCatalogos<libOpravy.efArticulosCompuestos>(App.SessionConexiones, App.SessionModeloSesion);
            var eArticulo = bd.consultar(idArticulo);
            bd.eliminar(eArticulo);
            dataGridProductosCompuestos.ItemsSource = consultarArticulosCompuestos();
        }
        /// <summary>
        /// Looks up the "ProductosCompuestos" report definition, builds its conditions from the
        /// current article's Id, and returns the open reader that the grid binds to as its rows.
        /// </summary>
        private DbDataReader consultarArticulosCompuestos()
        {
            clsReportes<efReportes> bdReportesLegales = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            var eReporte = bdReportesLegales.consultar("ProductosCompuestos");

            modCondicionesReporte condiciones = bdReportesLegales.configurarCondiciones(modArticulo.articulo.Id, eReporte.Id, "", "");
            var res = bdReportesLegales.ejecutarReporte(eReporte, condiciones);
            return res;
        }
        /// <summary>
        /// Same pattern as consultarArticulosCompuestos, using the "GrupoModificadoresProducto"
        /// report to list this article's modifier groups.
        /// </summary>
        private DbDataReader ConsultarGrupos()
        {
            clsReportes<efReportes> bdReportesLegales = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            var eReporte = bdReportesLegales.consultar("GrupoModificadoresProducto");

            modCondicionesReporte condiciones = bdReportesLegales.configurarCondiciones(modArticulo.articulo.Id, eReporte.Id, "", "");
            var res = bdReportesLegales.ejecutarReporte(eReporte, condiciones);
            return res;
        }
        private bool contieneProductosCompuestos(string id)
        {
            return false;
        }
        /// <summary>
        /// Checks the group first and throws before any database call if the check succeeds.
        /// Otherwise it deletes the group at once and re-runs the group report for the grid.
        /// </summary>
        private void eliminarGrupoModificador(string idGrupo)
        {
            if (contieneProductosCompuestos(idGrupo)) throw new Exception("Este Grupo tiene productos Relaciondos");

            clsCatalogos<efGruposModificadoresProductos> bd = new clsCatalogos<efGruposModificadoresProductos>(App.SessionConexiones, App.SessionModeloSesion);
            var eGrupoModificador = bd.consultar(idGrupo);
            bd.eliminar(eGrupoModificador);
            dataGridModificadores.ItemsSource = ConsultarGrupos();
        }
        /// <summary>
        /// Builds a fresh basic-edit control for the same article and shows it in winPadre's
        /// "edicionBasica" window, creating that window the first time and replacing its content
        /// afterwards.
        /// </summary>
        private void edicionBasica()
        {
            
            WPF_TorlaVex.ucDatosArticuloBasico datosUserControl = new ucDatosArticuloBasico(winPadre, modArticulo.articulo.Id);
            if (!winPadre.existeVentana("edicionBasica"))
            {
                winPadre.crearVentana("edicionBasica", datosUserControl);
            }
            else
            {
                winPadre.actualizarVentana("edicionBasica", datosUserControl);
            }
        }
        /// <summary>
        /// Builds the default scheme from the barcode length. For a 7-character CodigoBarras,
        /// caracteres is 7, caracteres + 1 is 8 and caracteres + 3 is 10, giving "1-7;8-2;10-2".
        /// </summary>
        private string esquemaCodigoSeriesPredeterminado()
        {
            int caracteres = modArticulo.articulo.CodigoBarras.Length;

            string esquema = $"1-{caracteres.ToString()};{(caracteres + 1).ToString() }-2;{(caracteres + 3).ToString()}-2";
            return esquema;
        }
        /// <summary>
        /// Grid rows are DbDataRecord items because the ItemsSource is a DbDataReader. With no row
        /// selected, CurrentItem is null and reading fila["Id"] throws; the calling handler reports
        /// that through manejoError.
        /// </summary>
        private string consultarProductoCompuesto()
        {
            var fila = (DbDataRecord)dataGridProductosCompuestos.CurrentItem;
            var vIdArticulo = fila["Id"];

            if (vIdArticulo == null)
            {
                throw new Exception("Falta el campo Id en este listado");
            }

            string idArticulo = vIdArticulo.ToString();

            return idArticulo;
        }
        /// <summary>
        /// An empty id opens the quick search instead of the editor. The search list is named by
        /// the "reporteBusquedaRapida" setting "ListadoBusquedaArticulos", and the current
        /// article's Id is passed along. A given id opens ucArticulosCompuestos for that record.
        /// Both run in a modal popup with its Accept button hidden.
        /// </summary>
        private void editarArticuloCompuesto(string idConsultado = "")
        {
            winPopUp winArticulosCompuestos = new winPopUp("ACEPTAR");
            winArticulosCompuestos.btnAceptar.Visibility = Visibility.Collapsed;
            if (idConsultado == "")
            {
                clsCatalogos<efConfiguraciones> bd = new clsCatalogos<efConfiguraciones>(App.SessionConexiones,App.SessionModeloSesion);
                string configuracionBusquedaLibre = bd.consultarConfiguracion("reporteBusquedaRapida", "ListadoBusquedaArticulos");
                ucBusquedaRapida busquedaRapida = new ucBusquedaRapida(configuracionBusquedaLibre, winArticulosCompuestos, "", "", false, modArticulo.articulo.Id, winPadre);
                if (!winArticulosCompuestos.existeVentana("Busqueda Articulo")) winArticulosCompuestos.crearVentana("Busqueda Articulo", busquedaRapida);

                winArticulosCompuestos.ShowDialog();
            }
            else
            {
                ucArticulosCompuestos ucArticulosCompuestos = new ucArticulosCompuestos(idConsultado, modArticulo.articulo.Id, winArticulosCompuestos, winPadre, "");
                if (!winArticulosCompuestos.existeVentana("ArticuloCompuesto")) winArticulosCompuestos.crearVentana("ArticuloCompuesto", ucArticulosCompuestos);

                winArticulosCompuestos.ShowDialog();
            }
        }
        /// <summary>
        /// Same lookup as consultarProductoCompuesto, applied to the modifier-group grid.
        /// </summary>
        private string consultarGrupoModificador()
        {
            var fila = (DbDataRecord)dataGridModificadores.CurrentItem;
            var vIdGrupo = fila["Id"];

            if (vIdGrupo == null)
            {
                throw new Exception("Falta el campo Id en este listado");
            }

            string idGrupo = vIdGrupo.ToString();

            return idGrupo;
        }
        /// <summary>
        /// An empty id is passed through for a new group. The article's Id ties the group to this
        /// article, and the popup is modal.
        /// </summary>
        private void editarGrupoModificador(string id, string idArticulo)
        {
            winPopUp winArticulosCompuestos = new winPopUp("ACEPTAR");
            ucGruposModificadores ucGruposModificadores = new ucGruposModificadores(id, idArticulo, winArticulosCompuestos, winPadre);
            if (!winArticulosCompuestos.existeVentana("GrupoModificador")) winArticulosCompuestos.crearVentana("GrupoModificador", ucGruposModificadores);

            winArticulosCompuestos.ShowDialog();
        }
        private void inicializarValores()
        {
            // A new article has an empty Id, and the reports are keyed on it, so both grids stay
            // empty until the article exists.
            if (modArticulo.articulo.Id == "") return;

            // Setting ItemsSource to null before assigning the new reader makes the grid drop the
            // old rows.
            dataGridModificadores.ItemsSource = null;
            dataGridModificadores.ItemsSource = ConsultarGrupos();

            dataGridProductosCompuestos.ItemsSource = null;
            dataGridProductosCompuestos.ItemsSource = consultarArticulosCompuestos();
        }
        /// <summary>
        /// Called when the switch is checked. It stores false under "edicionAvanzada", then opens
        /// or replaces the basic editor for this article, as edicionBasica does.
        /// </summary>
        private void actualizarVentana()
        {
            if (desdeBasicas) return;
            valorconfiguracionModificada = false;
            guardarConfiguracion("edicionAvanzada", valorconfiguracionModificada);
            WPF_TorlaVex.ucDatosArticuloBasico datosUserControl = new ucDatosArticuloBasico(winPadre, modArticulo.articulo.Id);
            if (!winPadre.existeVentana("edicionBasica"))
            {
                winPadre.crearVentana("edicionBasica", datosUserControl);
            }
            else
            {
                winPadre.actualizarVentana("edicionBasica", datosUserControl);
            }
        }

        /// <summary>
        /// The default scheme is filled in only for weighed sales that have a barcode but no scheme
        /// yet. A new article is added first and its returned id becomes the inventory row's Id,
        /// which keeps the two records keyed alike. Images are saved last; new files take their
        /// IdElemento from modArticulo.articulo.Id.
        /// </summary>
        private void aceptar()
        {
            clsCatalogos<efArticulos> bd = new clsCatalogos<efArticulos>(App.SessionConexiones, App.SessionModeloSesion);
            clsCatalogos<efArticulosInventario> bdInventario = new clsCatalogos<efArticulosInventario>(App.SessionConexiones, App.SessionModeloSesion);

            if (modArticulo.articulo.VentaPorPesada && modArticulo.articulo.EsquemaCodigoSeries == "" && modArticulo.articulo.CodigoBarras!="") modArticulo.articulo.EsquemaCodigoSeries = esquemaCodigoSeriesPredeterminado();

            
            if (modArticulo.articulo.Id == "")
            {
                var id = bd.agregar(modArticulo.articulo);
                modArticulo.inventario.Id =id;
                bdInventario.agregar(modArticulo.inventario);
            }
            else
            {
                bd.editar(modArticulo.articulo);
                bdInventario.editar(modArticulo.inventario);
            }
            guardarImagenes();
        }
        private void consultarRegistro(string id)
        {
            // A new article gets empty article and inventory objects, and the image list keeps the
            // model's own initial value.
            if (id == "")
            {
                modArticulo.articulo = new libOpravy.efArticulos();
                modArticulo.inventario = new libOpravy.efArticulosInventario();
                this.DataContext = modArticulo;

            }
            else
            {

                clsCatalogos<efArticulos> bd = new clsCatalogos<efArticulos>(App.SessionConexiones, App.SessionModeloSesion);
                modArticulo.articulo = bd.consultar(id);
               

                try
                {
                    clsCatalogos<efArticulosInventario> bdInventario = new clsCatalogos<efArticulosInventario>(App.SessionConexiones, App.SessionModeloSesion);
                    modArticulo.inventario = bdInventario.consultar(id);

                    // Consultar Archivos
                    clsCatalogos<libOpravy.efArticulosArchivos> bdArchivos = new clsCatalogos<libOpravy.efArticulosArchivos>(App.SessionConexiones, App.SessionModeloSesion);
                    // Quotes inside the Id are doubled for the SQL literal, for example O'N
                    // becomes O''N. Files with Estatus 0 are left out, which is how removals saved
                    // by guardarImagenes stay hidden.
                    string condiciones = $"IdElemento = '{modArticulo.articulo.Id?.Replace("'", "''")}' AND Estatus NOT LIKE 0";
                    modArticulo.archivos = bdArchivos.consultar("articulosarchivos", condiciones);
                }
                catch (Exception)
                {
                }
                valorconfiguracionModificada = bd.consultarConfiguracion("mostrarFormularioAvanzadoArticulos", convertir: false,true);                
                this.DataContext = modArticulo;


            }
        }
        private void llenarCombos()
        {
        }

        /// <summary>
        /// The general inventory box becomes editable only when the
        /// "actualizarTodosCamposarticulos" setting is true; otherwise it stays read-only with an
        /// explanatory tooltip.
        /// </summary>
        private void activarModificacionExistencias()
        {

            clsCatalogos<efArticulos> bd = new clsCatalogos<efArticulos>(App.SessionConexiones, App.SessionModeloSesion);
            bool permitirSobreescribirExistencia = bd.consultarConfiguracion("actualizarTodosCamposarticulos", false);

            txtInventarioGeneral.IsReadOnly = !permitirSobreescribirExistencia;
            txtInventarioGeneral.ToolTip = "Se habilita según la configuracion 'actualizarTodosCampos' en el popup de importacion";
        }

        /// <summary>
        /// Whatever nombreVentana holds, the method ends by executing DialogHost's
        /// CloseDialogCommand with this control as parameter and target.
        /// </summary>
        private void regresar(string nombreVentana = "")
        {
            ucListados ucListados = new ucListados(winPadre, "ListadoArticulos", libOpravy.enumCatalogo.ninguno, default(enumDocumento?), "");
            var res = winPadre.existeVentana("Listado de Articulos");
            // Opened as a dialog (no listing window to go back to) it closes its DialogHost.
            MaterialDesignThemes.Wpf.DialogHost.CloseDialogCommand.Execute(this, this);
        }

        /// <summary>
        /// Only the "edicionAvanzada" name is written; any other name is ignored without an error.
        /// </summary>
        private void guardarConfiguracion(string nombreConfiguracion, bool valorConfiguracion = false)
        {
            clsCatalogos<efConfiguraciones> bd = new clsCatalogos<efConfiguraciones>(App.SessionConexiones,App.SessionModeloSesion);
            if (nombreConfiguracion == "edicionAvanzada") bd.editarConfiguracion(nombreConfiguracion, valorConfiguracion);

        }

        /// <summary>
        /// The clicked Image's DataContext is the file object it displays. Its index in
        /// modArticulo.archivos is what later edits or removals use to find the entry.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image img = sender as Image;
                libOpravy.efArticulosArchivos archivo = img?.DataContext as libOpravy.efArticulosArchivos;
                
                int posicion = modArticulo.archivos.IndexOf(archivo);
                
                if (archivo != null)
                {
                    opcionesImagen(archivo, posicion);
                }
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        private void btnAgregarImagen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                agregarArchivo();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        private void btnEditarArticuloCompuesto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string consultarProductoCompuestoId = consultarProductoCompuesto();
                editarArticuloCompuesto(consultarProductoCompuestoId);
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        private void btnEditarGrupo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string id = consultarGrupoModificador();
                editarGrupoModificador(id, modArticulo.articulo.Id);
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        private void btnAbrirConfiguraciones_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                popoverPopup.IsOpen = true;
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        private void btnEliminarArticuloCompuesto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string consultarProductoCompuestoId = consultarProductoCompuesto();
                eliminarProductoCompuesto(consultarProductoCompuestoId);
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        private void btnEliminarGrupo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string id = consultarGrupoModificador();
                eliminarGrupoModificador(id);
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        private void dataGridProductosCompuestos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string id = consultarProductoCompuesto();
                editarArticuloCompuesto(id);
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        private void btnAgregarProductoCompuesto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                editarArticuloCompuesto("");
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        
        private void dataGridModificadores_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string id = consultarGrupoModificador();
                editarGrupoModificador(id, modArticulo.articulo.Id);
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        private void btnAgregarModficador_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                editarGrupoModificador("", modArticulo.articulo.Id);
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
       
        /// <summary>
        /// If aceptar throws, regresar is skipped, so the dialog stays open with the error reported
        /// and the edits still in memory.
        /// </summary>
        private async void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                aceptar();
                regresar();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        /// <summary>
        /// Closes without saving; any exception from closing is discarded.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                cancelado = true;

                regresar();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Checking the switch persists the setting change and shows the basic editor, unless
        /// desdeBasicas is set.
        /// </summary>
        private void switchButton_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                actualizarVentana();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// Unchecking only shows the basic editor, without changing the stored setting; errors are
        /// discarded.
        /// </summary>
        private void switchButton_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                edicionBasica();
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Opens the basic editor for the same article, like unchecking the switch, but errors here
        /// are reported through manejoError.
        /// </summary>
        private void btnDetallesBasicos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                edicionBasica();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
    }
}
