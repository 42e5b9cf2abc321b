/*
 * A WPF user control for editing one line of a document, held in desgloseConsultado: its quantity,
 * price, discount and, when modifier groups are given, the modifier items attached to it. Each
 * constructor loads the line through clsDocumentos and binds it as the DataContext. Every edit
 * from a text box, button or modifier card changes a field on desgloseConsultado and then rebinds
 * the DataContext to the result of calcularImportes. Chosen modifiers are kept in
 * listaArticulosCompuestos, which the data grid shows, and mandatory groups with no modifier yet
 * are tracked in diccionarioGruposObligatorios. Most handlers pass their exceptions to
 * winPadre.manejoError.
 */
using dirLibrerias;
using libOpravy;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace ucMDI
{
    /// <summary>
    /// Interaction logic for ucDetalle.xaml
    /// </summary>
    public partial class ucDetalle : UserControl
    {
        private List<efGruposModificadoresProductos> gruposModificadores;
        private readonly WPF_TorlaVex.winPrincipal winPadre;
        private enumDocumento tipoDocumento;
        /// <summary>
        /// The line being edited. The constructors replace it, and every recalculation changes this
        /// same instance before the result of calcularImportes is rebound.
        /// </summary>
        public efDesglose desgloseConsultado = new efDesglose();
        private string tituloVentana;
        private string idDocumento;
        public bool editado = false;
        /// <summary>
        /// Maps the Id of each mandatory modifier group to true while that group still has no
        /// modifier and to false once it has one. Adding a modifier clears the flag, and removing a
        /// group's last modifier sets it again.
        /// </summary>
        public Dictionary<string, bool> diccionarioGruposObligatorios = new Dictionary<string, bool>();
        private efArticulos articuloConsultado = new efArticulos();
        
       

        /// <summary>
        /// Opens an existing line: inicializarValores looks it up by idConsultado through
        /// consultarDesglose. No modifier groups are bound in this mode.
        /// </summary>
        public ucDetalle(string idConsultado, enumDocumento nombreDocumento, WPF_TorlaVex.winPrincipal winPadre, string tituloVentana, string idDocumento)
        {
            InitializeComponent();

            this.winPadre = winPadre;
            tipoDocumento = nombreDocumento;
            this.tituloVentana = tituloVentana;
            // Clears any inherited DataContext before inicializarValores sets it to the loaded
            // line.
            DataContext = null;
            inicializarValores(idConsultado, nombreDocumento);
            this.idDocumento = idDocumento;

        }

        /// <summary>
        /// Builds a new line from an article and its parent document through articuloSeleccionado.
        /// The document Id is read from documentoPadre.documento, so that object must not be null.
        /// </summary>
        public ucDetalle(efArticulos articuloConsultado, enumDocumento nombreDocumento, WPF_TorlaVex.winPrincipal winPadre, string tituloVentana, modDocumento documentoPadre)
        {
            InitializeComponent();
            this.winPadre = winPadre;
            tipoDocumento = nombreDocumento;
            this.tituloVentana = tituloVentana;
            DataContext = null;
            idDocumento =  documentoPadre.documento.Id;

            inicializarValores(articuloConsultado, nombreDocumento, documentoPadre);
        }

        /// <summary>
        /// Builds a new line like the previous constructor, and also binds the modifier groups and
        /// the grid of chosen modifiers.
        /// </summary>
        public ucDetalle(efArticulos articuloConsultado, enumDocumento nombreDocumento, WPF_TorlaVex.winPrincipal winPadre, string tituloVentana, modDocumento documentoPadre, List<efGruposModificadoresProductos> gruposModificadores)
        {
            InitializeComponent();
            this.winPadre = winPadre;
            tipoDocumento = nombreDocumento;
            this.tituloVentana = tituloVentana;
            DataContext = null;
            idDocumento = documentoPadre.documento.Id;
            
            inicializarValores(articuloConsultado, nombreDocumento, documentoPadre, gruposModificadores);
        }
        /// <summary>
        /// Runs when txtDescuentoCapturado loads. It only ever disables the box, when the session's
        /// permissions do not allow the discount to be changed, and never enables it.
        /// </summary>
        private void inicializartxtDescuentoCapturado()
        {
            if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.DescuentoDocumentoModificar)
                txtDescuentoCapturado.IsEnabled = false;
        }
        /// <summary>
        /// Runs when txtPrecioCapturado loads. It disables the box when the session's permissions
        /// do not allow the price to be changed.
        /// </summary>
        private void inicializartxtPrecioCapturado()
        {
            if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.PrecioDocumentoModificar)
                txtPrecioCapturado.IsEnabled = false;
        }

        /// <summary>
        /// Searches the visual tree depth first and returns the first element of type T it meets,
        /// checking each child before that child's descendants. It returns null when parent is null
        /// or nothing matches.
        /// </summary>
        private  T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null) return null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is T t)
                {
                    return t;
                }

                T childOfChild = FindChild<T>(child);
                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }

            return null;
        }

        /// <summary>
        /// Handles a click on a modifier card. The card's first TextBlock gives the value used to
        /// look up the group, and a popup search lets the user pick one product of that group. The
        /// pick is then added through validacionProductoCompuesto.
        /// </summary>
        private void agregarProductoCompuesto(object sender)
        {
            var card = sender as FrameworkElement;
            if (card != null)
            {

                // Only the first TextBlock found depth first inside the card is read, so its text
                // must identify the group for consultar.
                TextBlock textBlock = FindChild<TextBlock>(card);
                if (textBlock != null)
                {

                    string grupoModificador = textBlock.Text;

                    clsCatalogos<efGruposModificadoresProductos> grupos = new clsCatalogos<efGruposModificadoresProductos>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
                    var grupo = grupos.consultar(grupoModificador);
                    WPF_TorlaVex.winPopUp ventanaSeleccionarComponente = new WPF_TorlaVex.winPopUp("ACEPTAR");

                    ucBusquedaRapida ucBusquedaRapida = new ucBusquedaRapida("ProductosdelGrupo", ventanaSeleccionarComponente, grupo.Id, "",false,"",null);
                    ventanaSeleccionarComponente.crearVentana("Agregar Modificador", ucBusquedaRapida);


                    ventanaSeleccionarComponente.ShowDialog();
                    // Nothing changes unless the popup closed as accepted.
                    if (ventanaSeleccionarComponente.aceptado)
                    {
                        // The mandatory flag is cleared here, before validacionProductoCompuesto
                        // checks the group maximum.
                        if (diccionarioGruposObligatorios.ContainsKey(grupo.Id))
                            diccionarioGruposObligatorios[grupo.Id] = false;
                        // Only the first selected id is used. It is looked up as a
                        // composite-article record, whose idArticulo then loads the article's
                        // description.
                        var idModificador = ucBusquedaRapida.idSeleccionados;
                        clsCatalogos<efArticulosCompuestos> articulosCompuestos = new clsCatalogos<efArticulosCompuestos>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
                        var articuloCompuesto = articulosCompuestos.consultar(idModificador[0]);
                        clsCatalogos<efArticulos> articulosC = new clsCatalogos<efArticulos>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
                        var articulo = articulosC.consultar(articuloCompuesto.idArticulo);
                        validacionProductoCompuesto(grupo, articuloCompuesto, articulo);
                    }
                }
            }
        }
        /// <summary>
        /// Removes a modifier from the line. It counts how many modifiers of the same group are in
        /// the list, with the one being removed still counted, and uses that count to decide
        /// whether to take the modifier's price off.
        /// </summary>
        private void validarEliminacionProductoCompuesto(modDesgloseCompuesto articuloEliminar)
        {
            int numArticulosGrupoModificador = 0;
            clsDocumentos<efDesglose> metodosDocumentos = new clsDocumentos<efDesglose>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            var grupo = ObtenerGrupoPorId(articuloEliminar.IdGrupoModificador);
            var descripcionArticulo = dirLibrerias.clsHelpersWpf.cadenaModificadores(articuloEliminar.Descripcion);

            // The count includes articuloEliminar itself, because the item is only removed from
            // the list further down.
            foreach (var articulo in listaArticulosCompuestos)
            {
                if (articulo.IdGrupoModificador == grupo.Id)
                {
                    numArticulosGrupoModificador++;
                }
            }
            // A count of 1 means this is the group's last modifier, so a mandatory group becomes
            // pending again.
            if (numArticulosGrupoModificador == 1 && diccionarioGruposObligatorios.ContainsKey(grupo.Id))
                diccionarioGruposObligatorios[grupo.Id] = true;
            // The price comes off only when the group holds more modifiers than it includes in the
            // price. Example: IncluidosEnPrecio 2 with 3 modifiers gives 2 < 3, so the removed
            // item's own PrecioModificador is subtracted. With 2 modifiers the price is left
            // unchanged.
            if (grupo.IncluidosEnPrecio < numArticulosGrupoModificador)
            {
                // Restar el PrecioModificador del artículo eliminado
                desgloseConsultado.PrecioCapturado -= articuloEliminar.PrecioModificador;
                // Recorrer la lista para buscar la cadena descripcionArticulo y eliminarla
                int index = desgloseConsultado.DescripcionExtensa.IndexOf(descripcionArticulo);
                // Only the first occurrence of the modifier's formatted text is cut out of
                // DescripcionExtensa. If the text is not found, the description stays as it is.
                if (index != -1)
                {
                    string nuevaDescripcionExtensa = desgloseConsultado.DescripcionExtensa.Substring(0, index) +
                                                     desgloseConsultado.DescripcionExtensa.Substring(index + descripcionArticulo.Length);
                    desgloseConsultado.DescripcionExtensa = nuevaDescripcionExtensa;
                }
                listaArticulosCompuestos.Remove(articuloEliminar);
                // Setting the DataContext to null and then to the recalculated line makes the
                // bindings refresh even if calcularImportes returns the same instance.
                DataContext = null;
                DataContext = metodosDocumentos.calcularImportes(desgloseConsultado);
            }
            else
            {
                // Within the included quantity the price stays unchanged. Only the description
                // text and the list entry are removed.
                int index = desgloseConsultado.DescripcionExtensa.IndexOf(descripcionArticulo);
                if (index != -1)
                {
                    string nuevaDescripcionExtensa = desgloseConsultado.DescripcionExtensa.Substring(0, index) +
                                                     desgloseConsultado.DescripcionExtensa.Substring(index + descripcionArticulo.Length);
                    desgloseConsultado.DescripcionExtensa = nuevaDescripcionExtensa;
                }
                listaArticulosCompuestos.Remove(articuloEliminar);
                DataContext = null;
                DataContext = metodosDocumentos.calcularImportes(desgloseConsultado);
            }
            
            
        }
        /// <summary>
        /// Loads a modifier group by Id from the catalogue, opening a new clsCatalogos on each
        /// call.
        /// </summary>
        private efGruposModificadoresProductos ObtenerGrupoPorId(string idGrupo)
        {
            clsCatalogos<efGruposModificadoresProductos> grupos = new clsCatalogos<efGruposModificadoresProductos>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            var grupo = grupos.consultar(idGrupo);
            return grupo;
        }
        /// <summary>
        /// Removes whichever row is current in the modifier grid.
        /// </summary>
        private void eliminarProductoCompuesto()
        {
            modDesgloseCompuesto articuloEliminar = (modDesgloseCompuesto)dataGridProductosCompuestos.CurrentItem;
            validarEliminacionProductoCompuesto(articuloEliminar);
        }
        /// <summary>
        /// The chosen modifiers, bound as the grid's ItemsSource. Because it is an
        /// ObservableCollection, Add and Remove show up in the grid without rebinding.
        /// </summary>
        private ObservableCollection<modDesgloseCompuesto> listaArticulosCompuestos = new ObservableCollection<modDesgloseCompuesto>();

        /// <summary>
        /// Adds a chosen modifier to the line. It enforces the group's maximum, adds the modifier's
        /// price once the group's included quantity is used up, and appends the modifier to
        /// DescripcionExtensa.
        /// </summary>
        private void validacionProductoCompuesto(efGruposModificadoresProductos grupo, efArticulosCompuestos articuloCompuesto, efArticulos articulo)
        {
            clsDocumentos<efDesglose> metodosDocumentos = new clsDocumentos<efDesglose>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);

            modDesgloseCompuesto desglose = new modDesgloseCompuesto
            {
                IdGrupoModificador = grupo.Id,
                IdArticulo = articulo.Id,
                Descripcion = articulo.Descripcion,
                PrecioModificador = articuloCompuesto.PrecioModificador
            };

            // Counts the modifiers of this group that are already in the list, without the new
            // one.
            decimal numArticulosGrupoModificador = 0;

            if (listaArticulosCompuestos.Count > 0)
            {
                
                foreach (var articuloLista in listaArticulosCompuestos)
                {
                    if (articuloLista.IdGrupoModificador == grupo.Id)
                    {
                        numArticulosGrupoModificador++;
                    }
                }
                // A Maximos of 0 means the group has no upper limit.
                if (grupo.Maximos != 0)
                {
                    // Example: with Maximos 3 and three modifiers of the group already listed, the
                    // count is 3 and the add is refused. The exception reaches the card handler's
                    // manejoError, and nothing has been added yet.
                    if (numArticulosGrupoModificador == grupo.Maximos) //(controla que no se sobrepase el máximo de modificadores)
                        throw new Exception("Modificadores Maximos");
                    listaArticulosCompuestos.Add(desglose);
                    // Example: IncluidosEnPrecio 2. The first and second modifiers see counts of 0
                    // and 1 and are free. The third sees 2 >= 2 and adds its PrecioModificador to
                    // PrecioCapturado.
                    if (numArticulosGrupoModificador >= grupo.IncluidosEnPrecio)
                        desgloseConsultado.PrecioCapturado += desglose.PrecioModificador;
                    desgloseConsultado.DescripcionExtensa += dirLibrerias.clsHelpersWpf.cadenaModificadores(desglose.Descripcion);
                    calcularImportes(desgloseConsultado);
                }
                else
                {
                    listaArticulosCompuestos.Add(desglose);
                    if (numArticulosGrupoModificador >= grupo.IncluidosEnPrecio)
                        desgloseConsultado.PrecioCapturado += desglose.PrecioModificador;
                    desgloseConsultado.DescripcionExtensa += dirLibrerias.clsHelpersWpf.cadenaModificadores(desglose.Descripcion);
                    calcularImportes(desgloseConsultado);
                }
            }
            else
            {
                // With an empty list the count is 0, so the price is charged only when the group
                // includes nothing in the price, the same rule as count >= IncluidosEnPrecio.
                listaArticulosCompuestos.Add(desglose);
                if (grupo.IncluidosEnPrecio == 0)
                    desgloseConsultado.PrecioCapturado += desglose.PrecioModificador;
                desgloseConsultado.DescripcionExtensa += dirLibrerias.clsHelpersWpf.cadenaModificadores(desglose.Descripcion);
                calcularImportes(desgloseConsultado);
            }
        }

        /// <summary>
        /// Sets up the modifier mode: it creates the line, binds the modifier cards, registers
        /// every mandatory group as pending and binds the grid.
        /// </summary>
        private void inicializarValores(efArticulos articuloConsultado, enumDocumento nombreDocumento, modDocumento documentoPadre, List<efGruposModificadoresProductos> gruposModificadores)
        {
            // In this mode the price and extended description can be changed only through
            // modifiers.
            txtPrecioCapturado.IsEnabled = false;
            txtDescripcionExtensa.IsEnabled = false;
            clsDocumentos<efDesglose> metodosDocumentos = new clsDocumentos<efDesglose>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            desgloseConsultado = metodosDocumentos.articuloSeleccionado(articuloConsultado, documentoPadre.documento);
            DataContext = desgloseConsultado;
            plantillaModificadores.ItemsSource = gruposModificadores;
            // Dictionary.Add throws an ArgumentException if two mandatory groups share an Id.
            foreach (var grupo in gruposModificadores)
            {
                if (grupo.CapturaObligatoria) 
                    diccionarioGruposObligatorios.Add(grupo.Id, true);
            }
            // The ItemsSource is set to null first so the grid rebinds to
            // listaArticulosCompuestos.
            dataGridProductosCompuestos.ItemsSource = null;
            dataGridProductosCompuestos.ItemsSource = listaArticulosCompuestos;
        }

        /// <summary>
        /// Both Escape and the back button come here. The window title is passed to the parent
        /// window's existeVentana.
        /// </summary>
        private void regresar()
        {
            winPadre.existeVentana(tituloVentana);
        }

        /// <summary>
        /// Recalculates the line's amounts through clsDocumentos and rebinds the result. The
        /// DataContext is cleared first so the bindings refresh even when the same object comes
        /// back.
        /// </summary>
        private void calcularImportes(efDesglose desgloseModificado)
        {
            clsDocumentos<efDesglose> metodosDocumentos = new clsDocumentos<efDesglose>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            DataContext = null;
            DataContext = metodosDocumentos.calcularImportes(desgloseModificado);
        }

        /// <summary>
        /// Empty or invalid text parses to 0, so in that case the click sets the quantity to 1.
        /// </summary>
        private void sumarCantidad()
        {
            decimal cantidad = 0;
            decimal.TryParse(txtCantidadCapturada.Text, out cantidad);
            cantidad = cantidad + 1;
            txtCantidadCapturada.Text = cantidad.ToString();
            desgloseConsultado.CantidadCapturada = cantidad;

            calcularImportes(desgloseConsultado);
        }

        /// <summary>
        /// Decreases the quantity by one and recalculates.
        /// </summary>
        private void restarCantidad()
        {
            decimal cantidad = 0;
            decimal.TryParse(txtCantidadCapturada.Text, out cantidad);
            // Nothing changes when the parsed quantity is zero or less, and unparseable text
            // counts as 0.
            if (cantidad <= 0) return;
            cantidad = cantidad - 1;
            txtCantidadCapturada.Text = cantidad.ToString();

            desgloseConsultado.CantidadCapturada = cantidad;

            calcularImportes(desgloseConsultado);
        }

        /// <summary>
        /// Creates a new line from the article and the parent document, without modifier groups.
        /// </summary>
        private void inicializarValores(efArticulos articuloConsultado, enumDocumento nombreDocumento, modDocumento documentoPadre)
        {
            clsDocumentos<efDesglose> metodosDocumentos = new clsDocumentos<efDesglose>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            desgloseConsultado = metodosDocumentos.articuloSeleccionado(articuloConsultado, documentoPadre.documento);
            DataContext = desgloseConsultado;
        }

        /// <summary>
        /// Loads an existing line by its id and document type.
        /// </summary>
        private void inicializarValores(string idConsultado, enumDocumento nombreDocumento)
        {
            clsDocumentos<efDesglose> metodosDocumentos = new clsDocumentos<efDesglose>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            desgloseConsultado = metodosDocumentos.consultarDesglose(idConsultado, nombreDocumento);
            DataContext = desgloseConsultado;
        }

        /// <summary>
        /// Uses the shared helper to decide whether the typed text is rejected. If the helper
        /// throws, Handled stays unset and the text is accepted.
        /// </summary>
        private void esNumerico(object sender, TextCompositionEventArgs e)
        {
            try
            {
                e.Handled = clsHelpersWpf.esNumerico(sender, e);
            }
            catch { }
        }

        private void txtCantidadCapturada_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                txtCantidadCapturada.SelectAll();
            }
            catch (Exception ee)
            {
                winPadre.manejoError(ee, sender, e);
            }
        }

        /// <summary>
        /// Puts focus on the quantity box when the control is shown, so typing starts there.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                txtCantidadCapturada.Focus();
                
            }
            catch (Exception ee)
            {
                winPadre.manejoError(ee, sender, e);
            }
        }

        /// <summary>
        /// Applies the discount permission once the box exists, because it cannot be done in the
        /// constructor before loading.
        /// </summary>
        private void txtDescuentoCapturado_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                inicializartxtDescuentoCapturado();
            }
            catch (Exception ee)
            {
                winPadre.manejoError(ee, sender, e);
            }
        }

        private void txtPrecioCapturado_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                inicializartxtPrecioCapturado();
            }
            catch (Exception ee)
            {
                winPadre.manejoError(ee, sender, e);
            }
        }

        private void txtDescuentoCapturado_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                txtDescuentoCapturado.SelectAll();
            }
            catch (Exception ee)
            {
                winPadre.manejoError(ee, sender, e);
            }
        }

        private void txtPrecioCapturado_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                txtPrecioCapturado.SelectAll();
            }
            catch (Exception ee)
            {
                winPadre.manejoError(ee, sender, e);
            }
        }

        /// <summary>
        /// Enter moves focus to the next control through clsHelpersWpf.tabulacion, except when
        /// btnTotal has focus, where Enter is left to the button. Escape goes back through
        /// regresar.
        /// </summary>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                    if (!btnTotal.IsFocused)
                        clsHelpersWpf.tabulacion(e);
                if (e.Key == Key.Escape)
                    regresar();
            }
            catch (Exception ee)
            {
                winPadre.manejoError(ee, sender, e);
            }
        }

        /// <summary>
        /// Any failure while adding a modifier, including the "Modificadores Maximos" refusal, is
        /// reported through manejoError.
        /// </summary>
        private void Card_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                agregarProductoCompuesto(sender);
            }
            catch (Exception ee)
            {
                winPadre.manejoError(ee, sender, e);
            }
        }

        private void btnEliminar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                eliminarProductoCompuesto();
            }
            catch (Exception ee)
            {
                winPadre.manejoError(ee, sender, e);
            }
        }

        private void btnRegresar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                regresar();
            }
            catch (Exception ee)
            {
                winPadre.manejoError(ee, sender, e);
            }
        }

        private void btnSumarCantidad_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                sumarCantidad();
            }
            catch (Exception ee)
            {
                winPadre.manejoError(ee, sender, e);
            }
        }

        private void btnRestar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                restarCantidad();
            }
            catch (Exception ee)
            {
                winPadre.manejoError(ee, sender, e);
            }
        }

        /// <summary>
        /// Writes the typed quantity to the line and recalculates. Unparseable text becomes 0.
        /// </summary>
        private void txtCantidadCapturada_LostFocus(object sender, RoutedEventArgs e)
        {
            decimal cantidad = 0;
            clsDocumentos<efDesglose> metodosDocumentos = new clsDocumentos<efDesglose>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);

            try
            {
                decimal.TryParse(txtCantidadCapturada.Text, out cantidad);
                desgloseConsultado.CantidadCapturada = cantidad;
                DataContext = null;
                DataContext = metodosDocumentos.calcularImportes(desgloseConsultado);
            }
            catch (Exception ee)
            {
                winPadre.manejoError(ee, sender, e);
            }
        }

        /// <summary>
        /// Writes the typed price to the line and recalculates. Unparseable text becomes 0, and any
        /// exception is caught and dropped without reaching manejoError.
        /// </summary>
        private void txtPrecioCapturado_LostFocus(object sender, RoutedEventArgs e)
        {
            decimal precio = 0;
            clsDocumentos<efDesglose> metodosDocumentos = new clsDocumentos<efDesglose>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);

            try
            {
                decimal.TryParse(txtPrecioCapturado.Text, out precio);

                // Actualizar el DataContext
                desgloseConsultado.PrecioCapturado = precio;
                DataContext = null;
                DataContext = metodosDocumentos.calcularImportes(desgloseConsultado);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the typed discount to the line and recalculates the same way. Unparseable text
        /// becomes 0, and exceptions are caught and dropped.
        /// </summary>
        private void txtDescuentoCapturado_LostFocus(object sender, RoutedEventArgs e)
        {
            decimal descuento = 0;
            clsDocumentos<efDesglose> metodosDocumentos = new clsDocumentos<efDesglose>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);

            try
            {
                decimal.TryParse(txtDescuentoCapturado.Text, out descuento);

                // Actualizar el DataContext
                desgloseConsultado.DescuentoCapturado = descuento;
                DataContext = null;
                DataContext = metodosDocumentos.calcularImportes(desgloseConsultado);
            }
            catch (Exception)
            {
            }
        }
    }
}
