/*
 * Presents one editing panel for whichever model object it is built with: each constructor runs
 * InitializeComponent, then the matching inicializarValores overload reveals that object's scroll
 * panel, fills its catalog combos, stores the object in a property and makes it the DataContext.
 * Two constructors also take the hosting winPopUp window and edit either a CFDI document or a
 * global invoice; when the user accepts, guardarConfiguracion writes their chosen values back to
 * the configuration catalog. Accepting sets aceptado, which callers read once the dialog or window
 * has closed. Pressing F3 in several text boxes opens a ucBusquedas catalog search and copies back
 * the first key chosen.
 */
using dirLibrerias;
using libOpravy;
using MaterialDesignThemes.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;
using ucPopups;
using WPF_TorlaVex;
using System.Threading.Tasks;
using System.Windows.Input;
using NLog;
using System.ComponentModel;

namespace ucPopups
{
    /// <summary>
    /// Lógica de interacción para ucComplementosCapturas.xaml
    /// </summary>
    public partial class ucComplementosCapturas : UserControl
    {
        /// <summary>
        /// True only while inicializarConfiguraciones builds its catalog object.
        /// guardarConfiguracion returns without saving whenever it finds this flag set, and the
        /// flag is cleared again before inicializarConfiguraciones returns.
        /// </summary>
        private bool inicializandoConfiguraciones;
        public CartaPorte cartaPorte { get; set; }
        public CartaPorteUbicacion cartaPorteUbicacion { get; set; }
        public CartaPorteUbicacionDomicilio domicilio { get; set; }

        //Mercancias
        public CartaPorteMercancias CartaPorteMercancias { get; set; }
        public CartaPorteMercanciasMercancia cartaPorteMercanciasMercancia { get; set; }
        public CartaPorteMercanciasMercanciaPedimentos cartaPorteMercanciasMercanciaPedimentos { get; set; }
        public CartaPorteMercanciasMercanciaGuiasIdentificacion cartaPorteMercanciasMercanciaGuiasIdentificacion { get; set; }
        public CartaPorteMercanciasMercanciaCantidadTransporta cartaPorteMercanciasMercanciaCantidadTransporta { get; set; }
        public CartaPorteMercanciasAutotransporte cartaPorteMercanciasAutotransporte { get; set; }

        //Figuras 
        public CartaPorteTiposFiguraPartesTransporte cartaPorteTiposFiguraPartesTransporte { get; set; }
        public CartaPorteTiposFiguraDomicilio cartaPorteTiposFiguraDomicilio { get; set; }

        /// <summary>
        /// Stays false until an accept path has saved the configuration without throwing, so
        /// callers that inspect it after closing can tell acceptance from cancellation.
        /// </summary>
        public bool aceptado { get; set; } = false;

        /// <summary>
        /// Set only by the CFDI path. guardarConfiguracion checks it only after facturaGlobal, so
        /// it matters only when no global invoice is loaded.
        /// </summary>
        public efDocumentoCfdi efDocumentoCfdi { get; set; }
        public efDocumento efDocumento { get; set; }
        /// <summary>
        /// Set only by the global-invoice path. When it is non-null, guardarConfiguracion writes
        /// its settings and ignores efDocumentoCfdi.
        /// </summary>
        public modFacturaGlobal facturaGlobal { get; set; }


        /// <summary>
        /// The carta porte constructors leave winPadre null. In this class only the global-invoice
        /// constructor attaches BtnAceptar_Click, which is the handler that needs winPadre.
        /// </summary>
        public ucComplementosCapturas(CartaPorte cartaPorte)
        {
            InitializeComponent();
            inicializarValores(cartaPorte);
        }
        public ucComplementosCapturas(CartaPorteUbicacion cartaPorteUbicacion)
        {
            InitializeComponent();
            inicializarValores(cartaPorteUbicacion);
        }
        public ucComplementosCapturas(CartaPorteMercanciasMercancia cartaPorteMercanciasMercancia)
        {
            InitializeComponent();
            inicializarValores(cartaPorteMercanciasMercancia);
        }
        public ucComplementosCapturas(CartaPorteMercanciasMercanciaPedimentos cartaPorteMercanciasMercanciaPedimentos)
        {
            InitializeComponent();
            inicializarValores(cartaPorteMercanciasMercanciaPedimentos);
        }
        public ucComplementosCapturas(CartaPorteMercanciasMercanciaGuiasIdentificacion cartaPorteMercanciasMercanciaGuiasIdentificacion)
        {
            InitializeComponent();
            inicializarValores(cartaPorteMercanciasMercanciaGuiasIdentificacion);
        }
        public ucComplementosCapturas(CartaPorteMercanciasMercanciaCantidadTransporta cartaPorteMercanciasMercanciaCantidadTransporta)
        {
            InitializeComponent();
            inicializarValores(cartaPorteMercanciasMercanciaCantidadTransporta);
        }
        public ucComplementosCapturas(CartaPorteMercanciasAutotransporte cartaPorteMercanciasAutotransporte)
        {
            InitializeComponent();
            inicializarValores(cartaPorteMercanciasAutotransporte);
        }
        public ucComplementosCapturas(CartaPorteTiposFigura cartaPorteTiposFigura)
        {
            InitializeComponent();
            inicializarValores(cartaPorteTiposFigura);
        }
        public CartaPorteTiposFigura cartaPorteTiposFigura { get; set; }


        //Documento CFDI
        private readonly winPopUp winPadre;
        /// <summary>
        /// Keeps the hosting popup window for reporting errors and closing. Unlike the
        /// global-invoice constructor, it attaches no handler to that window's accept button.
        /// </summary>
        public ucComplementosCapturas(WPF_TorlaVex.winPopUp winPadre, efDocumentoCfdi efDocumentoCfdi, libOpravy.efDocumento efDocumento)
        {
            InitializeComponent();
            this.winPadre = winPadre;
            inicializarValores(efDocumentoCfdi, efDocumento);
        }
        public ucComplementosCapturas(WPF_TorlaVex.winPopUp winPadre, modFacturaGlobal facturaGlobal)
        {
            InitializeComponent();
            this.winPadre = winPadre;
            // Routes the host window's own accept button to this control, so clicking it saves
            // Periodicidad, Meses and Año and then closes that window.
            winPadre.btnAceptar.Click += BtnAceptar_Click;
            inicializarValores(facturaGlobal);
        }
        /// <summary>
        /// If guardarConfiguracion throws, aceptado stays false and the window stays open, and the
        /// exception goes to winPadre.manejoError.
        /// </summary>
        private void BtnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                guardarConfiguracion("");
                aceptado = true;
                winPadre.Close();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// The enum's TypeDescriptor converter turns the current value into its name as a string.
        /// The combo shows a selection only if that string equals an item in ItemsSource; an
        /// unmatched string selects nothing.
        /// </summary>
        private void inicializarValores(CartaPorte cartaPorte)
        {
            scrollCartaPorte.Visibility = Visibility.Visible;
            cmbTranspInternac.ItemsSource = clsHelpers.ListarValoresEnum<CartaPorteTranspInternac>();
            var tConvert = TypeDescriptor.GetConverter(typeof(CartaPorteTranspInternac));
            cmbTranspInternac.SelectedItem = tConvert.ConvertTo(cartaPorte.TranspInternac, typeof(string));
            this.cartaPorte = cartaPorte;
            DataContext = cartaPorte;

        }
        /// <summary>
        /// Requires cartaPorteUbicacion.Domicilio to be non-null, because its Pais is read before
        /// the object is stored; a null Domicilio makes the constructor throw.
        /// </summary>
        private void inicializarValores(CartaPorteUbicacion cartaPorteUbicacion)
        {
            scrollCartaPorteUbicacion.Visibility = Visibility.Visible;
            cmbTipoEstacion.ItemsSource = clsHelpers.ListarValoresEnum<CartaPorteUbicacionTipoUbicacion>();
            var tConvert = TypeDescriptor.GetConverter(typeof(CartaPorteUbicacionTipoUbicacion));
            cmbTipoEstacion.SelectedItem = tConvert.ConvertTo(cartaPorteUbicacion.TipoUbicacion, typeof(string));
            cmbDomicilioPais.ItemsSource = clsHelpers.ListarValoresEnum<c_Pais>();
            var tConvertPais = TypeDescriptor.GetConverter(typeof(c_Pais));
            cmbDomicilioPais.SelectedItem = tConvertPais.ConvertTo(cartaPorteUbicacion.Domicilio.Pais, typeof(string));
            // A location whose TipoUbicacion renders as Origen has no distance to enter, so the
            // distance box is collapsed. For any other value, such as Destino, this method leaves
            // the box's visibility unchanged.
            if (cartaPorteUbicacion.TipoUbicacion.ToString() == "Origen")
                txtDistanciaRecorrida.Visibility = Visibility.Collapsed;
            this.cartaPorteUbicacion = cartaPorteUbicacion;
            DataContext = cartaPorteUbicacion;

        }
        /// <summary>
        /// Each of the three combos is filled and then preselected from the object's current value
        /// through the same enum-to-name conversion, so the panel opens showing what the object
        /// already holds.
        /// </summary>
        private void inicializarValores(CartaPorteMercanciasMercancia cartaPorteMercanciasMercancia)
        {
            scrollCartaPorteMercancias.Visibility = Visibility.Visible;
            var dd = clsHelpers.ListarValoresEnum<c_ClaveUnidad>();
            cmbClaveUnidad.ItemsSource = dd;
            var tConvert1 = TypeDescriptor.GetConverter(typeof(c_ClaveUnidad));
            cmbClaveUnidad.SelectedItem = tConvert1.ConvertTo(cartaPorteMercanciasMercancia.ClaveUnidad, typeof(string));
            cmbMaterialPeligrosoMercancias.ItemsSource = clsHelpers.ListarValoresEnum<CartaPorteMercanciasMercanciaMaterialPeligroso>();
            var tConvert2 = TypeDescriptor.GetConverter(typeof(CartaPorteMercanciasMercanciaMaterialPeligroso));
            cmbMaterialPeligrosoMercancias.SelectedItem = tConvert2.ConvertTo(cartaPorteMercanciasMercancia.MaterialPeligroso, typeof(string));

            cmbMonedaMercancias.ItemsSource = clsHelpers.ListarValoresEnum<c_Moneda>();
            var tConvert3 = TypeDescriptor.GetConverter(typeof(c_Moneda));
            cmbMonedaMercancias.SelectedItem = tConvert3.ConvertTo(cartaPorteMercanciasMercancia.Moneda, typeof(string));

            this.cartaPorteMercanciasMercancia = cartaPorteMercanciasMercancia;
            DataContext = cartaPorteMercanciasMercancia;
        }
        private void inicializarValores(CartaPorteMercanciasMercanciaPedimentos cartaPorteMercanciasMercanciaPedimentos)
        {
            this.cartaPorteMercanciasMercanciaPedimentos = cartaPorteMercanciasMercanciaPedimentos;
            DataContext = cartaPorteMercanciasMercanciaPedimentos;

        }
        private void inicializarValores(CartaPorteMercanciasMercanciaGuiasIdentificacion cartaPorteMercanciasMercanciaGuiasIdentificacion)
        {
            scrollCartaPorteGuiasIdentificacion.Visibility = Visibility.Visible;
            this.cartaPorteMercanciasMercanciaGuiasIdentificacion = cartaPorteMercanciasMercanciaGuiasIdentificacion;
            DataContext = cartaPorteMercanciasMercanciaGuiasIdentificacion;
        }
        private void inicializarValores(CartaPorteMercanciasMercanciaCantidadTransporta cartaPorteMercanciasMercanciaCantidadTransporta)
        {
            scrollCartaPorteCantidadTransportada.Visibility = Visibility.Visible;
            cmbCvesTransporte.ItemsSource = clsHelpers.ListarValoresEnum<c_CveTransporte>();
            var tConvert = TypeDescriptor.GetConverter(typeof(c_CveTransporte));
            cmbCvesTransporte.SelectedItem = tConvert.ConvertTo(cartaPorteMercanciasMercanciaCantidadTransporta.CvesTransporte, typeof(string));

            this.cartaPorteMercanciasMercanciaCantidadTransporta = cartaPorteMercanciasMercanciaCantidadTransporta;
            DataContext = cartaPorteMercanciasMercanciaCantidadTransporta;

        }
        /// <summary>
        /// Opens the autotransporte panel and then rewrites the object's insurance data before
        /// binding to it.
        /// </summary>
        private void inicializarValores(CartaPorteMercanciasAutotransporte cartaPorteMercanciasAutotransporte)
        {
            scrollCartaPorteAutotransporte.Visibility = Visibility.Visible;
            var tConvert = TypeDescriptor.GetConverter(typeof(c_TipoPermiso));
            cmbCvesTransporte.SelectedItem = tConvert.ConvertTo(cartaPorteMercanciasAutotransporte.PermSCT, typeof(string));
            // Replaces any Seguros the object already had with a new instance holding these fixed
            // texts, so the insurance values are reset every time this panel opens.
            cartaPorteMercanciasAutotransporte.Seguros = new CartaPorteMercanciasAutotransporteSeguros();
            cartaPorteMercanciasAutotransporte.Seguros.AseguraRespCivil = "AseguraRespCivil";
            cartaPorteMercanciasAutotransporte.Seguros.PolizaRespCivil = "PolizaRespCivil";
            this.cartaPorteMercanciasAutotransporte = cartaPorteMercanciasAutotransporte;
            DataContext = cartaPorteMercanciasAutotransporte;
        }
        /// <summary>
        /// Both conversion blocks have empty catches. A missing or unconvertible value leaves the
        /// related combo unselected instead of aborting the constructor.
        /// </summary>
        private void inicializarValores(CartaPorteTiposFigura cartaPorteTiposFigura)
        {
            scrollCartaPorteFiguraTransporte.Visibility = Visibility.Visible;
            cmbTipoFigura.ItemsSource = clsHelpers.ListarValoresEnum<c_FiguraTransporte>();
            try
            {
                var tConvert1 = TypeDescriptor.GetConverter(typeof(c_FiguraTransporte));
                cmbTipoFigura.SelectedItem = tConvert1.ConvertTo(cartaPorteTiposFigura.TipoFigura, typeof(string));
            }
            catch { }

            cmbResidenciaFiscalFigura.ItemsSource = clsHelpers.ListarValoresEnum<c_Pais>();
            cmbPaisFigura.ItemsSource = clsHelpers.ListarValoresEnum<c_Pais>();
            try
            {
                var tConvert2 = TypeDescriptor.GetConverter(typeof(c_Pais));
                cmbResidenciaFiscalFigura.SelectedItem = tConvert2.ConvertTo(cartaPorteTiposFigura.ResidenciaFiscalFigura, typeof(string));
                // If Domicilio is null this line throws after the residence combo has already been
                // set, so residence stays selected while country does not.
                cmbPaisFigura.SelectedItem = tConvert2.ConvertTo(cartaPorteTiposFigura.Domicilio.Pais, typeof(string));
            }
            catch { }


            this.cartaPorteTiposFigura = cartaPorteTiposFigura;
            DataContext = cartaPorteTiposFigura;
        }



        private void inicializarValores(efDocumentoCfdi efDocumentoCfdi, efDocumento efDOcumento)
        {
            scrollefDocumentoCfdi.Visibility = Visibility.Visible;
            // These combos, like the global-invoice ones, list descriptions ("PUE-Pago en una
            // sola exhibicion"); the bound properties take the description, whose code stamping
            // reads before the '-'.
            cmbMetodoPago.ItemsSource = clsHelpers.descripcionesEnum<c_MetodoPago>();
            cmbFormaPago.ItemsSource = clsHelpers.descripcionesEnum<c_FormaPago>();
            cmbUsoCfdi.ItemsSource = clsHelpers.descripcionesEnum<c_UsoCFDI>();
            this.efDocumentoCfdi = efDocumentoCfdi;
            // The parameter's spelling differs from the property only in letter case, so this
            // assignment stores it into the efDocumento property that guardarConfiguracion later
            // updates.
            efDocumento = efDOcumento;
            inicializarConfiguraciones();
            // The date is shown through ToString in the current culture and read back by
            // guardarConfiguracion with Convert.ToDateTime, which also uses the current culture.
            // An edited text that no longer parses makes accepting throw a FormatException.
            txtFechaDocumento.Text = efDocumento.FechaDocumento.ToString();
            DataContext = efDocumentoCfdi;

        }


        private void inicializarValores(modFacturaGlobal facturaGlobal)
        {
            scrollFacturaGlobal.Visibility = Visibility.Visible;
            cmbPeriodicidad.ItemsSource = clsHelpers.descripcionesEnum<c_Periodicidad>();
            cmbMeses.ItemsSource = clsHelpers.descripcionesEnum<c_Meses>();
            this.facturaGlobal = facturaGlobal;
            inicializarConfiguraciones();
            DataContext = facturaGlobal;
        }

        /// <summary>
        /// Raises the guard flag while the configuration catalog is constructed, so any
        /// guardarConfiguracion call made during that construction does nothing.
        /// </summary>
        private void inicializarConfiguraciones()
        {
            inicializandoConfiguraciones = true;
            var catConfig = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
            inicializandoConfiguraciones = false;
        }
        /// <summary>
        /// Writes the edited values through editarConfiguracion, always passing true as the third
        /// argument. The global invoice takes priority when both objects are set, and nothing is
        /// written when neither is set.
        /// </summary>
        private void guardarConfiguracion(string nombreConfiguracion)
        {
            if (inicializandoConfiguraciones) return;
            //Acutliza la configuraciones 
            var catConfig = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
            if (facturaGlobal != null)
            {
                catConfig.editarConfiguracion("Periodicidad", facturaGlobal.periodicidad, true);
                catConfig.editarConfiguracion("Meses", facturaGlobal.meses, true);
                catConfig.editarConfiguracion("Año", facturaGlobal.año, true);
            }
            else if (efDocumentoCfdi != null)
            {
                catConfig.editarConfiguracion("MetodoPago", efDocumentoCfdi.MetodoPago, true);
                catConfig.editarConfiguracion("FormaPago", efDocumentoCfdi.FormaPago, true);
                catConfig.editarConfiguracion("UsoCfdi", efDocumentoCfdi.UsoCfdi, true);
                // Runs after the three settings have already been edited, so a date text that
                // fails to parse throws with those settings written and FechaDocumento unchanged.
                efDocumento.FechaDocumento = Convert.ToDateTime(txtFechaDocumento.Text);
            }
        }
        /// <summary>
        /// Opens the product and service key search, seeded with the box's current text, and awaits
        /// the dialog. Only an accepted search with at least one selection replaces the text, using
        /// the first selected element, so an empty selection never indexes out of range.
        /// </summary>
        private async Task buscarBienesTransp()
        {
            var popUp = new ucBusquedas("BusquedaCPClavesProductosServicios", txtBienesTransp.Text);
            await DialogHostEx.ShowDialog(this, popUp);
            if (popUp.aceptado) if (popUp.elementosSeleccionados.Count > 0) txtBienesTransp.Text = popUp.elementosSeleccionados[0];
        }
        /// <summary>
        /// Same flow as buscarBienesTransp, using the permit-type catalog and txtPermSCT.
        /// </summary>
        private async Task buscarPermSCT()
        {
            var popUp = new ucBusquedas("BusquedaCPTipoPermiso", txtPermSCT.Text);
            await DialogHostEx.ShowDialog(this, popUp);
            if (popUp.aceptado) if (popUp.elementosSeleccionados.Count > 0) txtPermSCT.Text = popUp.elementosSeleccionados[0];
        }
        /// <summary>
        /// Same flow, using the vehicle-configuration catalog and txtConfigVehicular.
        /// </summary>
        private async Task buscarConfigVehicular()
        {
            var popUp = new ucBusquedas("BusquedaCPConfigAutotransporte", txtConfigVehicular.Text);
            await DialogHostEx.ShowDialog(this, popUp);
            if (popUp.aceptado) if (popUp.elementosSeleccionados.Count > 0) txtConfigVehicular.Text = popUp.elementosSeleccionados[0];
        }
        /// <summary>
        /// Same flow, using the trailer subtype catalog and txtSubTipoRem.
        /// </summary>
        private async Task buscarSubTipoRem()
        {
            var popUp = new ucBusquedas("BusquedaCPSubTipoRem", txtSubTipoRem.Text);
            await DialogHostEx.ShowDialog(this, popUp);
            if (popUp.aceptado) if (popUp.elementosSeleccionados.Count > 0) txtSubTipoRem.Text = popUp.elementosSeleccionados[0];
        }
        /// <summary>
        /// Same flow, using the hazardous-material key catalog and txtCveMaterialPeligroso.
        /// </summary>
        private async Task buscarCveMaterialPeligroso()
        {
            var popUp = new ucBusquedas("BusquedaCveMaterialPeligroso", txtCveMaterialPeligroso.Text);
            await DialogHostEx.ShowDialog(this, popUp);
            if (popUp.aceptado) if (popUp.elementosSeleccionados.Count > 0) txtCveMaterialPeligroso.Text = popUp.elementosSeleccionados[0];
        }
        /// <summary>
        /// Same flow, using the packaging catalog and txtEmbalaje.
        /// </summary>
        private async Task buscarEmbalaje()
        {
            var popUp = new ucBusquedas("BusquedaEmbalaje", txtEmbalaje.Text);
            await DialogHostEx.ShowDialog(this, popUp);
            if (popUp.aceptado) if (popUp.elementosSeleccionados.Count > 0) txtEmbalaje.Text = popUp.elementosSeleccionados[0];
        }

        /// <summary>
        /// The order of steps matters: the configuration is saved first, so if it throws, aceptado
        /// stays false, SessionBotonDialogo is unchanged and the dialog stays open.
        /// </summary>
        private void aceptar()
        {
            guardarConfiguracion("");
            // Shared application-wide state, set before closing so that whoever awaits the dialog
            // can read which button ended it.
            App.SessionBotonDialogo = "Aceptar";
            aceptado = true;
            // Executing Material Design's CloseDialogCommand with this control as the source
            // closes the DialogHost dialog that contains it, which lets the awaiting ShowDialog
            // call complete.
            DialogHost.CloseDialogCommand.Execute(this, this);
        }

        #region [EVENTOS]
        /// <summary>
        /// Exceptions from aceptar are logged through App.SessionLoger and swallowed, so a failed
        /// accept leaves the dialog open and shows no message from here.
        /// </summary>
        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                aceptar();
            }
            catch (Exception ex)
            {
                App.SessionLoger.Error(ex, "btnAceptar_Click");
            }
        }
        /// <summary>
        /// The handler is async void so it can await the search. The try/catch keeps exceptions
        /// from reaching the dispatcher and logs them with the class logger. Only F3 starts a
        /// search; other keys are ignored here.
        /// </summary>
        private async void txtBienesTransp_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.F3) await buscarBienesTransp();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "txtBienesTransp_KeyDown");
            }
        }
        /// <summary>
        /// F3 opens the permit-type search; failures are logged and not rethrown.
        /// </summary>
        private async void txtPermSCT_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.F3) await buscarPermSCT();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "txtPermSCT_KeyDown");
            }
        }
        /// <summary>
        /// F3 opens the vehicle-configuration search; failures are logged and not rethrown.
        /// </summary>
        private async void txtConfigVehicular_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.F3) await buscarConfigVehicular();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "txtConfigVehicular_KeyDown");
            }
        }
        /// <summary>
        /// F3 opens the trailer subtype search; failures are logged and not rethrown.
        /// </summary>
        private async void txtSubTipoRem_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.F3) await buscarSubTipoRem();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "txtSubTipoRem_KeyDown");
            }
        }
        /// <summary>
        /// F3 opens the hazardous-material key search; failures are logged and not rethrown.
        /// </summary>
        private async void txtCveMaterialPeligroso_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.F3) await buscarCveMaterialPeligroso();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "txtCveMaterialPeligroso_KeyDown");
            }
        }
        /// <summary>
        /// F3 opens the packaging search; failures are logged and not rethrown.
        /// </summary>
        private async void txtEmbalaje_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.F3) await buscarEmbalaje();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "txtEmbalaje_KeyDown");
            }
        }

        /// <summary>
        /// Shows the packaging and hazardous-material key boxes only when the selected item's text
        /// is exactly Sí. Any other text, such as No, collapses both boxes.
        /// </summary>
        private void alSeleccionarMaterialPeligroso(object sender, SelectionChangedEventArgs e)
        {
            if (cmbMaterialPeligrosoMercancias.SelectedItem.ToString() == "Sí")
            {
                txtEmbalaje.Visibility = Visibility.Visible;
                txtCveMaterialPeligroso.Visibility = Visibility.Visible;
            }
            else
            {
                txtEmbalaje.Visibility = Visibility.Collapsed;
                txtCveMaterialPeligroso.Visibility = Visibility.Collapsed;
            }

        }

        #endregion


        /// <summary>
        /// A single static NLog logger named after this class, used by the KeyDown handlers.
        /// btnAceptar_Click logs through App.SessionLoger instead.
        /// </summary>
        private readonly static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
