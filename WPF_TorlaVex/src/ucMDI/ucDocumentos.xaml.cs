/*
 * A WPF user control that edits one business document (a sale, quote, purchase order, invoice and
 * similar) together with its lines, called desgloses. The constructor either creates a new
 * document or loads one by id into modDocumentoActual through inicializarValores. It then applies
 * per-type, per-user and global settings and binds the header to DataContext and the lines to the
 * grid or the card view. Adding, editing and deleting lines writes through the libOpravy stores.
 * The view is then refreshed in place by actualizarVistaDocumento, or the whole tab is replaced
 * through winPadre with a new ucDocumentos for the same id and title. Charging saves and prints,
 * and can chain into facturarVenta, which opens a new invoice instance whose stamping runs through
 * Btn_Timbrado and timbrarDocumento. Most handlers wrap their action in try/catch and pass errors
 * to winPadre.manejoError; the invoice-specific handlers only log them.
 */
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using MaterialDesignThemes.Wpf;
using System.Linq;
using System;
using System.Windows.Threading;
using System.Timers;
using dirLibrerias;
using System.Windows.Media;
using System.Windows.Input;
using System.Threading.Tasks;

namespace ucMDI
{
    public partial class ucDocumentos : UserControl
    {
        /// <summary>
        /// Class-wide NLog logger. In this control only the invoice paths (stamping, fiscal data,
        /// global invoice data, Carta Porte) write to it; every other handler reports errors
        /// through winPadre.manejoError.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Host window that owns the tabs. Every rebuild of this control goes through its
        /// existeVentana, crearVentana and actualizarVentana, keyed by a title string.
        /// </summary>
        private readonly WPF_TorlaVex.winPrincipal winPadre;
        /// <summary>
        /// Document type chosen at construction; inicializarFacturaLocal can switch it to
        /// facturaventa. It selects the settings keys, the charging rules in cobrarDocumento and
        /// the CFDI-only options.
        /// </summary>
        private libOpravy.enumDocumento tipoDocumento;
        /// <summary>
        /// Tab key in winPadre. Each rebuilt ucDocumentos is passed the same title, so
        /// actualizarVentana replaces this tab instead of opening a second one.
        /// </summary>
        public string tituloVentana;
        private WPF_TorlaVex.clsDocumento helperWPF = new WPF_TorlaVex.clsDocumento();
        /// <summary>
        /// The in-memory document: header (documento), fiscal data (documentocfdi) and lines
        /// (desgloses). actualizarVistaDocumento, btnAceptarCliente and cancelarDocumento replace
        /// the whole object, so code must read it through this field rather than keep older
        /// references.
        /// </summary>
        libOpravy.modDocumento modDocumentoActual = new libOpravy.modDocumento();
        /// <summary>
        /// Separate reference to fiscal data. editarFacturaGlobal first sets it from
        /// modDocumentoActual.documentocfdi, editarefDocumentoCfdi assigns the popup's object to
        /// it, and timbrarDocumento writes the stamped XML to it as well as to the model.
        /// </summary>
        libOpravy.efDocumentoCfdi documentoCfdiActual = new libOpravy.efDocumentoCfdi();
        /// <summary>
        /// Raised while inicializarConfiguraciones assigns combo values. Those assignments fire the
        /// SelectionChanged handlers, and guardarConfiguracion returns early while this is set, so
        /// loaded values aren't written straight back.
        /// </summary>
        bool inicializandoConfiguraciones;
        /// <summary>
        /// Price-breakdown setting. New documents (empty Id) copy it into
        /// documento.DesglosarPrecio; saved documents keep their own value.
        /// </summary>
        private libOpravy.enumTipoDesglose tipoDesglose;
        /// <summary>
        /// Printer chosen for the current print format. It is stored under "nombreImpresora" plus
        /// the format name, so each format type keeps its own printer.
        /// </summary>
        private string nombreImpresora;
        private libOpravy.enumFormatosImpresionDocumentos tipoFormatoImpresion;
        /// <summary>
        /// Rapido inserts a line immediately with quantity 1 or a weighed amount; Detalle opens
        /// ucDetalle and saves only when its total button is pressed.
        /// </summary>
        private libOpravy.enumModoCapturaDocumento modoCaptura;
        /// <summary>
        /// Report name used to find the print layout. It is mirrored in txtFormatoImpresion and
        /// saved per document type.
        /// </summary>
        private string formatoImpresion;

        /// <summary>
        /// Set by the constructor. When true, timbrarDocumento clears periodicity, year and months
        /// and relates the invoice to the ventadirecta document type after stamping.
        /// </summary>
        bool esFacturaLocal = false;
        /// <summary>
        /// When true for a facturaventa, inicializarValores ends by calling ventaFacturada to
        /// capture client and fiscal data.
        /// </summary>
        bool seFacturoDesdeVenta = false;
        /// <summary>
        /// Copied from the charge popup's facturarVenta flag. The F8 and charge-card handlers test
        /// it after cobrarDocumento to decide whether to run facturarVenta. Only the cash types
        /// assign it, so otherwise it keeps its previous value.
        /// </summary>
        public bool facturar = false;
        /// <summary>
        /// Id of the document passed to the charge popup; facturarVenta invoices this id.
        /// </summary>
        public string idActual = string.Empty;

        /// <summary>
        /// Loaded in inicializarConfiguraciones only to set the toggle. prepararImpresion reads the
        /// setting again into a local of the same name each time it prints.
        /// </summary>
        bool impresionDirecta = false;


        /// <summary>
        /// True shows the card list and hides the grid. It is toggled by btnCambiarVista_Click_1
        /// and saved as the global "vistaTarjeta" setting.
        /// </summary>
        bool vistaTarjeta = false;

        /// <summary>
        /// When true, new lines go to verificarDesglose or verificarDesgloses instead of the insert
        /// calls. It is loaded in inicializarConfiguraciones and again when the checkbox loads.
        /// </summary>
        bool acumularDesgloses = false;
        /// <summary>
        /// Column count for the card view's UniformGrid, taken from the clicked button's content.
        /// </summary>
        decimal numeroColumnasDocumento = 0;

        /// <summary>
        /// idDocumento empty creates a new document, and a non-empty id loads an existing one. The
        /// two flags are only used for invoices created from a sale. inicializarValores is async
        /// void, so the constructor can return before the loaded lines reach the grid.
        /// </summary>
        public ucDocumentos(libOpravy.enumDocumento nombreDocumento, WPF_TorlaVex.winPrincipal winPadre, string tituloVentana, string idDocumento = "",bool seFacturoDesdeVenta = false , bool esFacturaLocal = false)
        {
            InitializeComponent();
            // Cancels every in-grid edit, so lines change only through ucDetalle or the delete
            // paths, which write to the database and refresh.
            this.dataGridDocumentos.BeginningEdit += (s, ss) => ss.Cancel = true;
            this.winPadre = winPadre;
            this.tituloVentana = tituloVentana;
            txtTituloVentana.Text = this.tituloVentana;
            this.esFacturaLocal = esFacturaLocal;
            this.seFacturoDesdeVenta = seFacturoDesdeVenta;
            inicializarValores(nombreDocumento,idDocumento);
        }

        /// <summary>
        /// Entry step for an invoice opened from a charged sale: starts inicializarFacturaLocal,
        /// which asks for the client and then the fiscal data.
        /// </summary>
        private void ventaFacturada()
        {
            inicializarFacturaLocal();
        }

        /// <summary>
        /// Shows a calculator in a modal popup for a weighed article. It returns the popup's
        /// cantidad text, which agregarArticuloAsync parses as the line quantity when it is not
        /// empty.
        /// </summary>
        private string capturarPesada()
        {
            WPF_TorlaVex.winPopUp popup = new WPF_TorlaVex.winPopUp("ACEPTAR");
            ucPopups.ucCalculadora contenido = new ucPopups.ucCalculadora(popup);
            popup.crearVentana("Pesada", contenido);
            popup.ShowDialog();
            return contenido.cantidad;
        }

        /// <summary>
        /// Opens the import tab bound to this document's type and Id, so imported rows are attached
        /// to this document.
        /// </summary>
        private void importarTexto()
        {
            WPF_TorlaVex.ucImportarExcel contenido = new WPF_TorlaVex.ucImportarExcel(winPadre,null, tipoDocumento,modDocumentoActual.documento.Id);
            winPadre.crearVentana("Importar Datos", contenido);
        }

        /// <summary>
        /// Opens a modal mail popup for this document. It passes "Excel" joined to the document
        /// type's list description and the name of the docx extension.
        /// </summary>
        private void enviarDocumento()
        {

            WPF_TorlaVex.winPopUp popup = new WPF_TorlaVex.winPopUp("ACEPTAR");
            WPF_TorlaVex.ucEnviarCorreo contenido = new WPF_TorlaVex.ucEnviarCorreo(popup, modDocumentoActual.documento.Id, "Excel" + libOpravy.clsHelpers.descripcionListadoEnum(tipoDocumento),libOpravy.enumExtensionesArchivo.docx.ToString());
            popup.crearVentana("Enviar Solicitud", contenido);
            popup.ShowDialog();
        }

        /// <summary>
        /// Runs on the Down key. When the search box has focus and lines exist, it moves focus into
        /// the first cell of the first row. BeginInvoke defers the lookup until the dispatcher is
        /// free so the row containers can exist; an unrealized row gives null and nothing happens.
        /// </summary>
        private void seleccionarElemento()
        {
            if (this.txtBuscar.IsFocused && modDocumentoActual.desgloses != null && modDocumentoActual.desgloses.Count > 0)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Obtener el primer elemento en el DataGrid
                    var primerFila = this.dataGridDocumentos.ItemContainerGenerator.ContainerFromIndex(0) as DataGridRow;

                    if (primerFila != null)
                    {
                        // Obtener la celda en la fila
                        var cellContent = this.dataGridDocumentos.Columns[0].GetCellContent(primerFila)?.Parent as DataGridCell;

                        if (cellContent != null)
                        {
                            cellContent.Focus();
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Copies periodicity, months and year from the current fiscal data into a modFacturaGlobal
        /// and edits them in a modal popup. On accept it writes them back to documentoCfdiActual,
        /// which was just set from modDocumentoActual.documentocfdi; on cancel nothing changes.
        /// </summary>
        private async void editarFacturaGlobal()
        {
            libOpravy.modFacturaGlobal facturaGlobal = new libOpravy.modFacturaGlobal();
            documentoCfdiActual = modDocumentoActual.documentocfdi;
            facturaGlobal.periodicidad = documentoCfdiActual.Periodicidad;
            facturaGlobal.meses = documentoCfdiActual.Meses;
            facturaGlobal.año = documentoCfdiActual.Año;


            WPF_TorlaVex.winPopUp winPop = new WPF_TorlaVex.winPopUp("ACEPTAR");
            ucPopups.ucComplementosCapturas popup = new ucPopups.ucComplementosCapturas(winPop,facturaGlobal); 
            winPop.crearVentana("Factura global", popup);
            winPop.ShowDialog();

            if (popup.aceptado)
            {
                // The literal texts "Periodicidad" and "Mes" returned by the popup are stored as
                // empty strings.
                if (facturaGlobal.periodicidad == "Periodicidad") facturaGlobal.periodicidad = "";
                if (facturaGlobal.meses == "Mes") facturaGlobal.meses = "";

                documentoCfdiActual.Periodicidad = facturaGlobal.periodicidad;
                documentoCfdiActual.Meses = facturaGlobal.meses;
                documentoCfdiActual.Año = facturaGlobal.año;
            }
        }

        /// <summary>
        /// Stamps the current invoice unless its validation name already contains "Timbrado", then
        /// prints or previews it when imprimir is set. Errors are logged and shown in a dialog
        /// instead of being rethrown.
        /// </summary>
        private async Task Btn_Timbrado(bool imprimir = true)
        {
            // Loads the record of the session's branch (IdSucursal); its name supplies the folio
            // series.
            libOpravy.clsCuentasUsuarioEmpresas<libOpravy.efSucursales> bd = new libOpravy.clsCuentasUsuarioEmpresas<libOpravy.efSucursales>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            libOpravy.efSucursales sucursal = bd.consultar(WPF_TorlaVex.App.SessionModeloSesion.IdSucursal);

            // The series is the first three characters of the branch name, so "Centro" gives
            // "Cen". This line sits before the try, so a name shorter than three characters makes
            // Substring throw out of the method rather than into the dialog below.
            string serie = sucursal.NombreSucursal.Substring(0, 3);

            libOpravy.efDocumento documentoActual = new libOpravy.efDocumento();
            
            documentoActual = modDocumentoActual.documento;
            try
            {
                // When NombreValidacion already contains "Timbrado", stamping is skipped and only
                // the printing step runs. timbrarDocumento sets NombreValidacion from the
                // validacion03 step once the stamped XML is saved.
                if (!documentoActual.NombreValidacion.Contains("Timbrado"))
                {
                    string folioGeneral = documentoActual.Folio;
                    // A folio that is empty or equal to the Id means no fiscal folio has been
                    // assigned. The modal task popup then obtains one for the type and series, and
                    // its folioDocumento becomes folioGeneral. Otherwise the stored folio is
                    // reused.
                    if (documentoActual.Folio == documentoActual.Id || documentoActual.Folio == "")
                    {
                        WPF_TorlaVex.winPopUp popUp = new WPF_TorlaVex.winPopUp("ACEPTAR");
                        ucPopups.ucTareaAsincrona ventanaTimbradoAsi = new ucPopups.ucTareaAsincrona(popUp, libOpravy.clsHelpers.convertir<libOpravy.enumDocumento>(documentoActual.NombreTabla).Value,serie);
                        popUp.crearVentana("Facturando...", ventanaTimbradoAsi);

                        // ShowDialog blocks until the task popup closes, so folioDocumento is read
                        // only after the task has finished.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            popUp.ShowDialog();
                        }));
                        folioGeneral = ventanaTimbradoAsi.folioDocumento;
                    }


                    libOpravy.clsDocumentos<libOpravy.efDesglose> bdg = new libOpravy.clsDocumentos<libOpravy.efDesglose>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);

                    // Header and fiscal data are saved before stamping. timbrarDocumento re-reads
                    // the lines from the database but sends the in-memory header and fiscal data.
                    bdg.editar(documentoActual);

                    bdg.editar(modDocumentoActual.documentocfdi);
                    timbrarDocumento(folioGeneral);
                }
                // Printing has its own try, so a print failure after a successful stamp is logged
                // and shown on its own instead of looking like a stamping error.
                try
                {
                    if (imprimir) await prepararImpresion(false);
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "ucDocumento.btnTimbrar_Click");
                    WPF_TorlaVex.ucMensaje popUp = new WPF_TorlaVex.ucMensaje();
                    popUp.Message.Text = ex.Message;
                    await MaterialDesignThemes.Wpf.DialogHostEx.ShowDialog(this, popUp);
                }


            }
            catch (Exception ex)
            {
                // Any failure in the folio task, the saves or the stamp itself is logged and shown
                // in a MaterialDesign dialog over this control. The view is not refreshed
                // afterwards.
                logger.Error(ex, "btnGuardar_Click, ucDocumento");
                WPF_TorlaVex.ucMensaje popUp = new WPF_TorlaVex.ucMensaje();
                popUp.Message.Text = ex.Message;
                await MaterialDesignThemes.Wpf.DialogHostEx.ShowDialog(this, popUp);
            }
        }

        /// <summary>
        /// Builds the stamping request from the in-memory header and fiscal data plus the active
        /// lines read from DesgloseFacturaVenta, and sends it. It stores the returned XML and then
        /// advances the document's validation. NombreValidacion changes only after the XML is
        /// saved, so if timbrar throws, the name stays unchanged. The folio, already saved at the
        /// first editar, differs from the Id, so the next Btn_Timbrado stamps again with that folio
        /// instead of requesting a new one.
        /// </summary>
        private void timbrarDocumento(string folioGeneral)
        {
            libOpravy.clsDocumentos<libOpravy.efDesglose> bd = new libOpravy.clsDocumentos<libOpravy.efDesglose>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);


            // Selects this document's lines whose Estatus is not 0. Single quotes in the id are
            // doubled so it stays inside the quoted literal.
            string condicioncfdi = String.Format("IdDocumento = '{0}' AND Estatus NOT LIKE 0", modDocumentoActual.documento.Id?.Replace("'", "''"));
            List<libOpravy.efDesglose> desgloses = bd.consultar("DesgloseFacturaVenta", condicioncfdi, "");


            libOpravy.clsDocumentos<libOpravy.efDocumento> bdValidaciones = new libOpravy.clsDocumentos<libOpravy.efDocumento>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);

            var fechaActual = modDocumentoActual.documento.FechaDocumento;
            modDocumentoActual.documento.FechaDocumento = fechaActual;
            modDocumentoActual.documento.Folio = folioGeneral;

            // These fixed table name, payment condition and voucher type values are applied on
            // every stamp, overwriting whatever the fiscal-data popup captured.
            modDocumentoActual.documentocfdi.NombreTabla = "facturaventa";
            modDocumentoActual.documento.CondicionPago = "30D";
            modDocumentoActual.documentocfdi.TipoComprobante = "I";

            // An invoice created from a local sale carries no global-invoice periodicity, year or
            // months.
            if (esFacturaLocal)
            {
                modDocumentoActual.documentocfdi.Periodicidad = "";
                modDocumentoActual.documentocfdi.Año = "";
                modDocumentoActual.documentocfdi.Meses = "";
            }


            libOpravy.modTimbrarCfdi modTimbrar = new libOpravy.modTimbrarCfdi()
            {
                documento = modDocumentoActual.documento,
                documentoCfdi = modDocumentoActual.documentocfdi,
                desglose = desgloses
            };




            // Saves the header with the new folio before the stamp call, so the folio is kept even
            // if stamping fails.
            bd.editar(modDocumentoActual.documento);


            // The comparison is case-sensitive: only the session user "prueba" gets "Prueba", and
            // every other user gets "Timbrado". This is the third constructor argument of
            // clsTimbrado.
            string whereTimbrado = "Prueba";
            if (WPF_TorlaVex.App.SessionUsuarioActual != "prueba") whereTimbrado = "Timbrado";

            libTimbradoSelvenix.clsTimbrado bdTimbrado = new libTimbradoSelvenix.clsTimbrado(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion, whereTimbrado);
            // The returned string is stored as-is in XmlCfdiTimbrado on both fiscal-data
            // references.
            string r = bdTimbrado.timbrar(modTimbrar);


            documentoCfdiActual.XmlCfdiTimbrado = r;
            modDocumentoActual.documentocfdi.XmlCfdiTimbrado = r;

            libOpravy.clsDocumentos<libOpravy.efDocumentoCfdi> bdDocumentoscfdi = new libOpravy.clsDocumentos<libOpravy.efDocumentoCfdi>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);

            libOpravy.clsDocumentos<libOpravy.efDocumento> bdDocumentos = new libOpravy.clsDocumentos<libOpravy.efDocumento>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            bdDocumentos.editar(modDocumentoActual.documentocfdi);

            bdDocumentoscfdi.editar(modDocumentoActual.documentocfdi);

            // Looks up the id of the validacion03 step for facturaventa. It becomes
            // NombreValidacion and is saved with the header on the next line.
            string id = bdValidaciones.consultarValidacion(libOpravy.enumDocumento.facturaventa, libOpravy.enumPosicionValidacion.validacion03, "");
            modDocumentoActual.documento.NombreValidacion = id;

            bd.editar(modDocumentoActual.documento);
            // For invoices made from a sale, relates this invoice to the ventadirecta document
            // type after stamping.
            if(esFacturaLocal) bd.relacionarDocumentos(modDocumentoActual.documento.Id, libOpravy.enumDocumento.facturaventa, "", libOpravy.enumDocumento.ventadirecta, true);

        }

        /// <summary>
        /// Fills company data into the model from documento.IdEmpresa, then edits fiscal data and
        /// header in a modal popup. On accept, the popup's header and fiscal objects replace the
        /// current ones. On cancel, nothing is replaced.
        /// </summary>
        private async Task editarefDocumentoCfdi()
        {
            libOpravy.clsDocumentos<libOpravy.efDocumento> bd = new libOpravy.clsDocumentos<libOpravy.efDocumento>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);

            var fechaActual = modDocumentoActual.documento.FechaDocumento;
            WPF_TorlaVex.winPopUp winPop = new WPF_TorlaVex.winPopUp("ACEPTAR");
            bd.empresaSeleccionada(modDocumentoActual, modDocumentoActual.documento.IdEmpresa);
            ucPopups.ucComplementosCapturas popup = new ucPopups.ucComplementosCapturas(winPop, modDocumentoActual.documentocfdi, modDocumentoActual.documento);
            winPop.crearVentana("Datos fiscales", popup);
            winPop.ShowDialog();

            if (popup.aceptado)
            {
                // Keeps the date chosen in the popup but restores the original time of day. A
                // chosen day with an original time of 14:05:09 becomes that day at 14:05:09. The
                // text has no zero padding and is parsed back by Convert.ToDateTime under the
                // current culture.
                string fechaModificada = popup.efDocumento.FechaDocumento.Year.ToString() + "-" + popup.efDocumento.FechaDocumento.Month.ToString() + "-" + popup.efDocumento.FechaDocumento.Day.ToString()
                + " " + fechaActual.Hour.ToString() +":" + fechaActual.Minute.ToString() + ":" + fechaActual.Second.ToString();

                popup.efDocumento.FechaDocumento = Convert.ToDateTime(fechaModificada);

                documentoCfdiActual = popup.efDocumentoCfdi;
                modDocumentoActual.documento = popup.efDocumento;

            }
        }

        /// <summary>
        /// Users without ConfiguracionesBasicas are asked for authorization through
        /// winPadre.verificarPermiso. A refusal returns without opening the settings popover.
        /// </summary>
        private async void mostrarVentanaConfiguracionesBasicas() 
        {
            if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.ConfiguracionesBasicas)
                if (!await winPadre.verificarPermiso("ConfiguracionesBasicas")) return;

            this.Dispatcher.Invoke(new Action(() =>
            {
                popoverPopup.IsOpen = true;
            }));


        }

        /// <summary>
        /// Runs when the total button is pressed in the ucDetalle opened for an article with
        /// modifier groups. The line is stored only when diccionarioGruposObligatorios is empty or
        /// every value is false. Otherwise it plays the error sound and throws, and BtnTotal_Click
        /// passes the exception to manejoError. After storing, the tab is rebuilt with a new
        /// ucDocumentos for the same Id so the lines reload from the database.
        /// </summary>
        private void validarDesgloseCompuesto(ucDetalle contenido)
        {
            if (contenido.diccionarioGruposObligatorios.Count == 0 || contenido.diccionarioGruposObligatorios.All(pair => pair.Value == false))
            {
                ucDocumentos ucdocumentos;

                // With accumulation on, the line goes to verificarDesglose instead of a plain
                // insert. Only the insert branch beeps.
                if (acumularDesgloses)
                {
                    acumularDesglose(contenido.desgloseConsultado);
                }
                else
                {
                    libOpravy.clsDocumentos<libOpravy.efDesglose> bd = new libOpravy.clsDocumentos<libOpravy.efDesglose>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
                    bd.insertarDesglose(contenido.desgloseConsultado, modDocumentoActual);
                    clsHelpersWpf.sonidoBeep();
                }



                ucdocumentos = new ucDocumentos(tipoDocumento, winPadre, tituloVentana, modDocumentoActual.documento.Id);


                if (!winPadre.existeVentana(tituloVentana))
                {
                    winPadre.crearVentana(tituloVentana, ucdocumentos);
                }
                else
                {
                    winPadre.actualizarVentana(tituloVentana, ucdocumentos);
                }
            }
            else
            {
                clsHelpersWpf.sonidoHand();
                throw new Exception("Modificadores Obligatorios");
            }
        }

        /// <summary>
        /// Reads every active modifier group of the article, ordered with CapturaObligatoria
        /// descending. The list also includes groups without that flag.
        /// </summary>
        private List<libOpravy.efGruposModificadoresProductos> verificarModificadores(string idArticulo)
        {
            libOpravy.clsCatalogos<libOpravy.efGruposModificadoresProductos> bd = new libOpravy.clsCatalogos<libOpravy.efGruposModificadoresProductos>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);

            string condicionGruposModificadores = String.Format("idArticulo = '{0}' AND Estatus NOT LIKE 0", idArticulo?.Replace("'", "''"));
            List<libOpravy.efGruposModificadoresProductos> gruposObligatorios = bd.consultar("GruposModificadoresProductos", condicionGruposModificadores, "CapturaObligatoria DESC");

            return gruposObligatorios;
        }

        /// <summary>
        /// Returns true when the article has at least one active modifier group, after showing a
        /// ucDetalle in the "Detalle" tab whose total button runs validarDesgloseCompuesto. Returns
        /// false with nothing shown when there are no groups, and agregarArticuloAsync then carries
        /// on with its normal capture.
        /// </summary>
        private bool capturarModificadores(libOpravy.efArticulos artConsultado)
        {
            List<libOpravy.efGruposModificadoresProductos> gruposObligatorios = verificarModificadores(artConsultado.Id);
            ucDetalle contenido = new ucDetalle(artConsultado, tipoDocumento, winPadre, tituloVentana, modDocumentoActual, gruposObligatorios);


            contenido.btnTotal.Click += (sender, e) => BtnTotal_Click(sender, e, contenido);

            if (gruposObligatorios.Count == 0) return false;


            if (!winPadre.existeVentana("Detalle")) winPadre.crearVentana("Detalle", contenido);
            else winPadre.actualizarVentana("Detalle", contenido);


            return true;
        }

        /// <summary>
        /// Depth-first, pre-order walk of the visual tree below depObj. It yields every descendant
        /// of type T in order, but never depObj itself, and a null root yields nothing. The
        /// iterator is lazy, so the tree is read only as far as the caller enumerates.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first T found by FindVisualChildren in that depth-first order, or null when
        /// there is none.
        /// </summary>
        public static childItem FindVisualChild<childItem>(DependencyObject obj)
    where childItem : DependencyObject
        {
            foreach (childItem item in FindVisualChildren<childItem>(obj))
            {
                return item;
            }

            return null;
        }

        /// <summary>
        /// Applies the chosen column count to the first UniformGrid found inside the card list. The
        /// decimal is truncated to an int, and when the card list hasn't been rendered the grid is
        /// null and the count isn't applied.
        /// </summary>
        private void cambiarDisenoListado()
        {
            var element = gridListadoTarjeta;
            var grid = FindVisualChild<System.Windows.Controls.Primitives.UniformGrid>(element);
            if (grid != null)
                grid.Columns = (int)numeroColumnasDocumento;
            guardarConfiguracion("NumeroColumnasListado");
        }


        /// <summary>
        /// Loads the report named by formatoImpresion and opens it in the HTML editor inside a
        /// modal popup.
        /// </summary>
        private async Task consultarFormatoImpresion()
        {
            WPF_TorlaVex.winPopUp popUp = new WPF_TorlaVex.winPopUp("ACEPTAR");
            libOpravy.clsReportes<libOpravy.efReportes> bd = new libOpravy.clsReportes<libOpravy.efReportes>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            libOpravy.efReportes reporte = bd.consultar(formatoImpresion);

            WPF_TorlaVex.ucEditorHtml contenido = new WPF_TorlaVex.ucEditorHtml(reporte, popUp);
            popUp.crearVentana("DetalleFormato", contenido);

            popUp.ShowDialog();
        }

        /// <summary>
        /// Lets the user pick a printer and saves it under the key for the current format. For the
        /// carta format the key is "nombreImpresoracarta", which matches the last branch of
        /// guardarConfiguracion.
        /// </summary>
        private void seleccionarImpresora()
        {
            string nombreImpresion = clsHelpersWpf.seleccionarImpresora();
            nombreImpresora = nombreImpresion;
            guardarConfiguracion("nombreImpresora" + tipoFormatoImpresion.ToString());
        }


        /// <summary>
        /// Discards the current document. It returns at once when there is no Id and throws while
        /// the grid still shows any lines. For CFDI types it deletes the fiscal data before the
        /// header. It then closes the tab and resets the model to a fresh document of the same type
        /// with the current price breakdown, with the title reset to the type name.
        /// </summary>
        private void cancelarDocumento()
        {
            if (modDocumentoActual.documento.Id == "") return;

            libOpravy.clsDocumentos<libOpravy.efDocumento> bd = new libOpravy.clsDocumentos<libOpravy.efDocumento>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);

            if (dataGridDocumentos.Items.Count != 0) throw new Exception("Existen Desgloses Activos");


            if (libOpravy.clsHelpers.esDocumentoCfdi(tipoDocumento) == true)
                bd.eliminar(modDocumentoActual.documentocfdi);
            bd.eliminar(modDocumentoActual.documento);

            winPadre.eliminarVentana(tituloVentana, false);

            modDocumentoActual = bd.inicializarDocumento(tipoDocumento);
            modDocumentoActual.documento.DesglosarPrecio = tipoDesglose.ToString();

            txtTituloVentana.Text = tipoDocumento.ToString();
            this.DataContext = null;
            dataGridDocumentos.ItemsSource = null;
        }

        /// <summary>
        /// Saves an edited line. Without an argument it takes the grid's current row Id and looks
        /// that line up in modDocumentoActual.desgloses. The tab is then rebuilt so the grid shows
        /// the saved values.
        /// </summary>
        private void editarDesglose(libOpravy.efDesglose desgloseedicion = null)
        {
            libOpravy.clsDocumentos<libOpravy.efDesglose> bd = new libOpravy.clsDocumentos<libOpravy.efDesglose>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);

            if (desgloseedicion == null)
            {
                string seleccionado = consultarElemento();
                desgloseedicion = bd.consultar(seleccionado, modDocumentoActual.desgloses);
            }

            bd.editar(desgloseedicion);


            ucDocumentos ucdocumentos = new ucDocumentos(tipoDocumento, winPadre, tituloVentana, modDocumentoActual.documento.Id);


            if (!winPadre.existeVentana(tituloVentana))
            {
                winPadre.crearVentana(tituloVentana, ucdocumentos);
            }
            else
            {
                winPadre.actualizarVentana(tituloVentana, ucdocumentos);
            }
        }

        /// <summary>
        /// Writes the checkbox state to the global "ConfiguracionAcumular" record and updates the
        /// field. A null IsChecked is saved as an empty string and becomes false in the field.
        /// </summary>
        private async Task cambiarConfiguracionAcumular()
        {
            libOpravy.clsCatalogos<libOpravy.efConfiguraciones> bd = new libOpravy.clsCatalogos<libOpravy.efConfiguraciones>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            libOpravy.efConfiguraciones modConfiguraciones = new libOpravy.efConfiguraciones();
            modConfiguraciones.Id = "ConfiguracionAcumular";
            modConfiguraciones = bd.consultarConfiguracion(modConfiguraciones, "", "", false);
            modConfiguraciones.Valor = checkAcumular.IsChecked.ToString();
            modConfiguraciones.UsuarioModificacion = WPF_TorlaVex.App.SessionUsuarioActual;
            modConfiguraciones.FechaModificacion = DateTime.Now;
            var efConfiguraciones = new List<libOpravy.efConfiguraciones>();
            efConfiguraciones.Add(modConfiguraciones);

            bd.editar(efConfiguraciones);
            acumularDesgloses = Convert.ToBoolean(checkAcumular.IsChecked);
        }

        /// <summary>
        /// Reads the global accumulate setting and creates it with "False" when its value is empty.
        /// If the loaded value differs from the checkbox, assigning IsChecked raises Checked or
        /// Unchecked, and those handlers save the same value back.
        /// </summary>
        private async Task cargarConfiguracionAcumular()
        {
            libOpravy.clsCatalogos<libOpravy.efConfiguraciones> bd = new libOpravy.clsCatalogos<libOpravy.efConfiguraciones>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            libOpravy.efConfiguraciones modConfiguraciones = new libOpravy.efConfiguraciones();
            modConfiguraciones.Id = "ConfiguracionAcumular";
            modConfiguraciones = bd.consultarConfiguracion(modConfiguraciones, "", "", false);

            if (modConfiguraciones.Valor == "")
            {
                modConfiguraciones.Dato = "ConfiguracionAcumular";
                modConfiguraciones.Valor = "False";
                modConfiguraciones.Usuario = WPF_TorlaVex.App.SessionUsuarioActual;
                modConfiguraciones.UsuarioCreacion = WPF_TorlaVex.App.SessionUsuarioActual;
                modConfiguraciones.FechaCreacion = DateTime.Now;
                modConfiguraciones.Referencia = "Acumular artículos en los documentos";
                var efConfiguraciones = new List<libOpravy.efConfiguraciones>();
                efConfiguraciones.Add(modConfiguraciones);

                bd.editar(efConfiguraciones);
            }

            

            checkAcumular.IsChecked = Convert.ToBoolean(modConfiguraciones.Valor);
            acumularDesgloses = Convert.ToBoolean(checkAcumular.IsChecked);
        }

        /// <summary>
        /// True when the session already has a cash box id. Otherwise it asks verificarCajaActiva
        /// and returns false only when that yields an empty string.
        /// </summary>
        private async Task<bool> verificarCaja()
        {
            if(WPF_TorlaVex.App.SessionIdCaja == "")
            {
                WPF_TorlaVex.clsDocumento doc = new WPF_TorlaVex.clsDocumento();
                string caja = doc.verificarCajaActiva();

                if (caja == "")
                {
                    return false;
                }


            }
            return true;
        }

        /// <summary>
        /// Shared by F8, Ctrl+F8 and the charge card; an unsaved document (empty Id) is ignored.
        /// Invoices are stamped without printing and then saved, and the save prints. The five cash
        /// types need a non-zero balance and an open cash box before the charge popup. On accept
        /// the document is saved, and any change due is shown. Every other type is simply saved.
        /// </summary>
        private async Task cobrarDocumento(bool mostrarVistaImpresion = false)
        {

            if (modDocumentoActual.documento.Id == "") return;

            if (tipoDocumento == libOpravy.enumDocumento.facturaventa)
            {
                await Btn_Timbrado(false);
                await guardarDocumento(false);
                return;
            }

            if (tipoDocumento == libOpravy.enumDocumento.cotizacion
                || tipoDocumento == libOpravy.enumDocumento.solicitudcompra
                || tipoDocumento == libOpravy.enumDocumento.ventadirecta
                || tipoDocumento == libOpravy.enumDocumento.ordencompra
                || tipoDocumento == libOpravy.enumDocumento.requisicionsuministros
            )
            {
                // Only a balance of exactly zero is refused; any other balance reaches the charge
                // popup.
                if (modDocumentoActual.documento.Saldo == 0) throw new Exception("Este Documento esta saldado");

                if (!await verificarCaja()) throw new Exception("Selecciona 'Abrir Caja' en Menu Lateral");

                WPF_TorlaVex.winPopUp popUp = new WPF_TorlaVex.winPopUp("ACEPTAR");
                ucCobros contenido = new ucCobros(modDocumentoActual,tipoDocumento, popUp);
                popUp.crearVentana("Cobro", contenido);

                popUp.ShowDialog();
                // Both values are read whether or not the charge was accepted. The caller then
                // checks facturar, and facturarVenta invoices idActual.
                facturar = contenido.facturarVenta;
                idActual = modDocumentoActual.documento.Id;
                if (contenido.aceptado)
                {
                    await guardarDocumento(mostrarVistaImpresion);

                    // Change is shown only when positive, as the decimal's ToString in the current
                    // culture. By then guardarDocumento has already replaced the tab with an empty
                    // document.
                    if (contenido.cambio > 0)
                    {
                        WPF_TorlaVex.winPopUp popUpCambio = new WPF_TorlaVex.winPopUp("ACEPTAR");
                        WPF_TorlaVex.ucMostrarCambio contenidoCambio = new WPF_TorlaVex.ucMostrarCambio(contenido.cambio.ToString(), popUpCambio);
                        popUpCambio.crearVentana("Cambio", contenidoCambio);

                        popUpCambio.ShowDialog();
                    }

                }
            }
            else
            {
                await guardarDocumento();
            }
        }

        /// <summary>
        /// Saves the direct-print choice for the session user; the key ends with the lowercased
        /// user name. bool? ToString stores "True" or "False".
        /// </summary>
        private async Task cambiarConfiguracionImprimirDocumentoDirecto(bool? activo)
        {
            libOpravy.clsCatalogos<libOpravy.efConfiguraciones> bd = new libOpravy.clsCatalogos<libOpravy.efConfiguraciones>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            libOpravy.efConfiguraciones modConfiguraciones = new libOpravy.efConfiguraciones();
            modConfiguraciones.Id = "ConfiguracionImprimirDocumentoDirecto" + WPF_TorlaVex.App.SessionUsuarioActual.ToLower();
            modConfiguraciones = bd.consultarConfiguracion(modConfiguraciones, "", "", false);
            modConfiguraciones.Valor = activo.ToString();
            modConfiguraciones.UsuarioModificacion = WPF_TorlaVex.App.SessionUsuarioActual;
            modConfiguraciones.FechaModificacion = DateTime.Now;
            var efConfiguraciones = new List<libOpravy.efConfiguraciones>();
            efConfiguraciones.Add(modConfiguraciones);

            bd.editar(efConfiguraciones);
        }

        /// <summary>
        /// Delegates to the host window, which sends the HTML to the printer for the given format
        /// type.
        /// </summary>
        private async Task imprimir(string impresionHtml, libOpravy.enumFormatosImpresionDocumentos tipoFormatoImpresion)
        {
            await winPadre.imprimir(impresionHtml, tipoFormatoImpresion);
        }

        /// <summary>
        /// Reads the per-user direct-print setting, creating it with "false" when its value is
        /// empty. It returns the parsed value and sets the toggle to match. A changed toggle raises
        /// its handlers, which save the same value again.
        /// </summary>
        private async Task<bool> cargarConfiguracionImprimirDocumentoDirecto()
        {
            libOpravy.clsCatalogos<libOpravy.efConfiguraciones> bd = new libOpravy.clsCatalogos<libOpravy.efConfiguraciones>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            libOpravy.efConfiguraciones modConfiguraciones = new libOpravy.efConfiguraciones();
            modConfiguraciones.Id = "ConfiguracionImprimirDocumentoDirecto" + WPF_TorlaVex.App.SessionUsuarioActual.ToLower();
            modConfiguraciones = bd.consultarConfiguracion(modConfiguraciones, "", "", false);

            if (modConfiguraciones.Valor == "")
            {
                modConfiguraciones.Dato = "ConfiguracionImpresionDirectaDocumento";
                modConfiguraciones.Valor = "false";
                modConfiguraciones.Usuario = WPF_TorlaVex.App.SessionUsuarioActual;
                modConfiguraciones.UsuarioCreacion = WPF_TorlaVex.App.SessionUsuarioActual;
                modConfiguraciones.FechaCreacion = DateTime.Now;
                modConfiguraciones.Referencia = "true: Impresión directa, false; muestra la vista previa";
                var efConfiguraciones = new List<libOpravy.efConfiguraciones>();
                efConfiguraciones.Add(modConfiguraciones);

                bd.editar(efConfiguraciones);
            }

            bool activo = Convert.ToBoolean(modConfiguraciones.Valor);

            toggleModoImpresion.IsChecked = Convert.ToBoolean(modConfiguraciones.Valor);

            return activo;
        }

        /// <summary>
        /// Returns silently when no lines are loaded or the store reports the document as inactive.
        /// It loads the user's report for formatoImpresion and builds the query conditions for this
        /// document. With direct printing on and no forced preview, it prints the HTML at once. In
        /// every other case it shows a modal preview with an IMPRIMIR button.
        /// </summary>
        private async Task prepararImpresion(bool mostrarVistaImpresion = false)
        {
            if (modDocumentoActual.desgloses == null) return;
            libOpravy.clsDocumentos<libOpravy.efDocumento> bdDatos = new libOpravy.clsDocumentos<libOpravy.efDocumento>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            if (!bdDatos.esDocumentoActivo(modDocumentoActual)) return;

            libOpravy.clsReportes<libOpravy.efDocumentoSalida> bd = new libOpravy.clsReportes<libOpravy.efDocumentoSalida>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            libOpravy.efReportes reporte = bd.consultarReportePorUsuario(formatoImpresion);
            libOpravy.modCondicionesReporte condiciones = bd.configurarCondiciones(modDocumentoActual.documento.Id, reporte.Id, tipoDocumento.ToString(), "");

            // Reads the setting fresh on every print, so toggling direct printing takes effect
            // without reopening the document. The local hides the field of the same name.
            bool impresionDirecta = cargarConfiguracionImprimirDocumentoDirecto().Result;


            if (!mostrarVistaImpresion)
            {
                if (impresionDirecta)
                {
                    string impresionHtml = bd.formatoImpresionHtml(reporte, condiciones, tipoFormatoImpresion,null,null,false);
                    await imprimir(impresionHtml, tipoFormatoImpresion);
                    return;
                }
            }

            // CFDI and non-CFDI documents both open the same ucVistaImpresion preview.
            if (libOpravy.clsHelpers.esDocumentoCfdi(modDocumentoActual.documento.NombreTabla))
            {
                WPF_TorlaVex.winPopUp popUp = new WPF_TorlaVex.winPopUp("IMPRIMIR");
                WPF_TorlaVex.ucVistaImpresion contenido = new WPF_TorlaVex.ucVistaImpresion(reporte, condiciones, popUp, tipoFormatoImpresion);
                popUp.crearVentana("vistaImpresion", contenido);
                popUp.ShowDialog();
            }
            else
            {
                WPF_TorlaVex.winPopUp popUp = new WPF_TorlaVex.winPopUp("IMPRIMIR");
                WPF_TorlaVex.ucVistaImpresion contenido = new WPF_TorlaVex.ucVistaImpresion(reporte, condiciones, popUp, tipoFormatoImpresion);

                popUp.crearVentana("vistaImpresion", contenido);
                popUp.ShowDialog();
            }
        }

        /// <summary>
        /// Returns when desgloses is null. Global invoices first ask for a new validation step, and
        /// other types check the cash box and record it on the document. After saving and printing,
        /// the tab is replaced with a new, empty document of the same type, with no id passed, so
        /// the next capture starts clean.
        /// </summary>
        private async Task guardarDocumento(bool mostrarVistaImpresion = false)
        {
            if (modDocumentoActual.desgloses == null) return;

            if (tipoDocumento == libOpravy.enumDocumento.facturaglobal)
            {
                WPF_TorlaVex.winPopUp ventana = new WPF_TorlaVex.winPopUp("ACEPTAR");
                List<string> ids = new List<string> { modDocumentoActual.documento.Id };
                WPF_TorlaVex.ucPopups.ucCambiarValidacion contenidoValidacion = new WPF_TorlaVex.ucPopups.ucCambiarValidacion(ventana, ids, tipoDocumento, modDocumentoActual.documento.NombreValidacion);

                ventana.crearVentana("Cambiar Validacion", contenidoValidacion);

                ventana.ShowDialog();

                // The validation changes only when the popup was accepted and a validation with a
                // non-empty Id was chosen.
                if (contenidoValidacion.aceptado)
                    if (contenidoValidacion.validacion.Id != "")
                        modDocumentoActual.documento.NombreValidacion = contenidoValidacion.validacion.Id;
            }
            else
            {
                WPF_TorlaVex.clsDocumento doc = new WPF_TorlaVex.clsDocumento();
                doc.verificarCajaActiva();

                // IdCorteCaja is filled only when empty, so a document saved again keeps the cash
                // box it was first saved under.
                if (modDocumentoActual.documento.IdCorteCaja == "") modDocumentoActual.documento.IdCorteCaja = WPF_TorlaVex.App.SessionIdCaja;
            }



            libOpravy.clsDocumentos<libOpravy.efDocumento> bd = new libOpravy.clsDocumentos<libOpravy.efDocumento>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            bd.guardarDocumento(modDocumentoActual);


            await prepararImpresion(mostrarVistaImpresion);

            winPadre.mostrarSnackBar("Documento Guardado");
            var contenido = new ucDocumentos(tipoDocumento, winPadre, tituloVentana);
            winPadre.actualizarVentana(tituloVentana, contenido);
        }

        /// <summary>
        /// Every call first copies the three combos and the format text box into their fields, then
        /// saves only the setting named by nombreConfiguracion. Capture mode and print format are
        /// saved per document type, such as "ModoCapturaventadirecta". Card view, print format type
        /// and price breakdown are global keys, and the printer key carries the format name.
        /// </summary>
        private void guardarConfiguracion(string nombreConfiguracion)
        {
            if (inicializandoConfiguraciones) return;

            modoCaptura = libOpravy.clsHelpers.convertir<libOpravy.enumModoCapturaDocumento>(cmbModoCaptura.SelectedValue).Value;
            tipoFormatoImpresion = libOpravy.clsHelpers.convertir<libOpravy.enumFormatosImpresionDocumentos>(cmbTipoFormato.SelectedValue).Value;
            tipoDesglose = libOpravy.clsHelpers.convertir<libOpravy.enumTipoDesglose>(cmbDesglosarPrecio.SelectedValue).Value;
            formatoImpresion = txtFormatoImpresion.Text;


            libOpravy.clsCatalogos<libOpravy.efConfiguraciones> bd = new libOpravy.clsCatalogos<libOpravy.efConfiguraciones>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);


            if (nombreConfiguracion == "vistaTarjeta") bd.editarConfiguracion(nombreConfiguracion, vistaTarjeta, true);
            if (nombreConfiguracion == "ModoCaptura") bd.editarConfiguracion(nombreConfiguracion + tipoDocumento.ToString(), modoCaptura, true);
            if (nombreConfiguracion == "FormatoImpresion") bd.editarConfiguracion(nombreConfiguracion + tipoDocumento.ToString(), formatoImpresion, true);
            if (nombreConfiguracion == "DesglosarPrecio")
            {
                bd.editarConfiguracion(nombreConfiguracion, tipoDesglose, false);
                // Only a document that is not saved yet (empty Id) takes the new breakdown; saved
                // documents keep theirs.
                if (modDocumentoActual.documento.Id == "") modDocumentoActual.documento.DesglosarPrecio = tipoDesglose.ToString();
            }
            if (nombreConfiguracion == "tipoFormatoImpresion") bd.editarConfiguracion(nombreConfiguracion, tipoFormatoImpresion, true);
            // Matches the key written by seleccionarImpresora, so the printer is stored for the
            // format selected at the time of the call.
            if (nombreConfiguracion == "nombreImpresora" + tipoFormatoImpresion.ToString()) bd.editarConfiguracion(nombreConfiguracion, nombreImpresora, false);
        }

        /// <summary>
        /// Deletes one line by id, or the grid's current row when none is given, recording the
        /// session user. It plays the delete sound and refreshes in place instead of rebuilding the
        /// tab.
        /// </summary>
        private async Task eliminarDesglose(string id = null)
        {
            libOpravy.clsDocumentos<libOpravy.efDesglose> bd = new libOpravy.clsDocumentos<libOpravy.efDesglose>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            if (id == null) id = consultarElemento();
            libOpravy.efDesglose desglose = bd.consultarDesglose(id, tipoDocumento);

            bd.eliminar(desglose,WPF_TorlaVex.App.SessionUsuario);
            clsHelpersWpf.sonidoHand();
            await actualizarVistaDocumento();
        }

        /// <summary>
        /// Reads the Id column of the grid's current row, with rows cast as DbDataRecord. With no
        /// current row the cast gives null and the indexer throws a NullReferenceException, which
        /// the calling handlers pass to manejoError.
        /// </summary>
        private string consultarElemento()
        {
            var row = (DbDataRecord)dataGridDocumentos.CurrentItem;
            string idElemento = row["Id"].ToString();
            if (idElemento == null) throw new Exception("Falta el campo Id en este listado");
            return idElemento;
        }

        /// <summary>
        /// Opens ucDetalle for one line in the "Detalle" tab, taking the grid's current row when no
        /// id is given. Its total button saves through editarDesglose, and the handler is attached
        /// after the tab is shown.
        /// </summary>
        public void mostrarVentanaEdicion(string id = null)
        {
            if (id == null) id = consultarElemento();
            ucDetalle contenido = new ucDetalle(id, tipoDocumento, winPadre, tituloVentana, modDocumentoActual.documento.Id);

            if (!winPadre.existeVentana("Detalle")) winPadre.crearVentana("Detalle", contenido);
            else winPadre.actualizarVentana("Detalle", contenido);



            contenido.btnTotal.Click += (sender, e) => btnTotal_ClickEdicion(contenido, sender, e);
        }

        /// <summary>
        /// Exactly one of the card list and the grid is visible at a time, chosen by vistaTarjeta.
        /// </summary>
        private void modoVistaDocumento()
        {
            if (vistaTarjeta)
            {
                scrollvistaTarjeta.Visibility = Visibility.Visible;
                dataGridDocumentos.Visibility = Visibility.Collapsed;
            }
            else
            {
                dataGridDocumentos.Visibility = Visibility.Visible;
                scrollvistaTarjeta.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Reloads the whole document from the database and rebinds it. DataContext is cleared
        /// first so every binding re-reads the new object, which then replaces modDocumentoActual.
        /// The lines load asynchronously into the grid, and the title becomes the type name
        /// followed by the Id. Focus returns to the search box for the next scan.
        /// </summary>
        private async Task actualizarVistaDocumento()
        {
            libOpravy.clsDocumentos<libOpravy.efDocumento> bd = new libOpravy.clsDocumentos<libOpravy.efDocumento>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            this.DataContext = null;
            this.DataContext = bd.consultar(modDocumentoActual.documento.Id, tipoDocumento, false);
            modDocumentoActual = (libOpravy.modDocumento)this.DataContext;

            dataGridDocumentos.ItemsSource = await bd.obtenerDesglose(modDocumentoActual.documento.Id, tipoDocumento.ToString(), WPF_TorlaVex.App.SessionConexiones);
            txtTituloVentana.Text = tipoDocumento.ToString() + modDocumentoActual.documento.Id;
            txtBuscar.Focus();
        }

        /// <summary>
        /// Passes the line to verificarDesglose together with the model, used whenever accumulation
        /// is on. It contains no await, so it runs to completion before returning.
        /// </summary>
        private async void acumularDesglose(libOpravy.efDesglose desgloseInsertar)
        {
            libOpravy.clsDocumentos<libOpravy.efDesglose> bd = new libOpravy.clsDocumentos<libOpravy.efDesglose>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            bd.verificarDesglose(desgloseInsertar, modDocumentoActual);
        }

        /// <summary>
        /// Adds one article found by the search. For ventadirecta, an article with modifier groups
        /// is handed to capturarModificadores and this method returns. Detalle mode shows ucDetalle
        /// and leaves saving to its total button. Rapido mode sets the quantity, stores the line,
        /// refreshes and beeps.
        /// </summary>
        private async Task agregarArticuloAsync(libOpravy.efArticulos articulo, bool desdeListado) //Agregar listado
        {

            string peso = string.Empty;
            libOpravy.clsDocumentos<libOpravy.efDesglose> bd = new libOpravy.clsDocumentos<libOpravy.efDesglose>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            libOpravy.efDesglose desglose = bd.articuloSeleccionado(articulo,modDocumentoActual.documento);

            if (tipoDocumento == libOpravy.enumDocumento.ventadirecta) if (capturarModificadores(articulo)) return;

            if (modoCaptura == libOpravy.enumModoCapturaDocumento.Detalle)
            {
                ucDetalle contenido = new ucDetalle(articulo, tipoDocumento, winPadre, tituloVentana, modDocumentoActual);

                if (winPadre.existeVentana("Detalle")) winPadre.actualizarVentana("Detalle", contenido);
                else winPadre.crearVentana("Detalle", contenido);

                contenido.btnTotal.Click += (sender, e) => btnTotal_ClickAgregarArticulo(contenido, sender, e);
            }

            if (modoCaptura == libOpravy.enumModoCapturaDocumento.Rapido)
            {
                if (articulo.VentaPorPesada)
                {
                    // Tries bd.obtenerPeso first and falls back to the calculator. If both return
                    // empty, the quantity from articuloSeleccionado stays. The text is parsed with
                    // decimal.Parse in the current culture, so non-numeric text throws to the
                    // caller.
                    peso = bd.obtenerPeso();
                    if (peso == string.Empty) peso = capturarPesada();
                    if (peso != string.Empty) desglose.CantidadCapturada = decimal.Parse(peso);
                }
                else
                    desglose.CantidadCapturada = 1;


                if (acumularDesgloses) acumularDesglose(desglose);
                else
                {

                    // The insert runs on a thread-pool thread with its own store object and no UI
                    // access. The refresh below starts only after it completes.
                    await Task.Run(() =>
                    {
                        libOpravy.clsDocumentos<libOpravy.efDocumento> bdDocumentos = new libOpravy.clsDocumentos<libOpravy.efDocumento>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
                        bdDocumentos.insertarDesglose(desglose, modDocumentoActual);
                    });

                }


                // Coming from the article list, the document tab is rebuilt from the database.
                // From the search box, the view refreshes in place and the search text is selected
                // so the next scan overwrites it.
                if (desdeListado)
                {
                    ucDocumentos contenidoActualizado = new ucDocumentos(tipoDocumento, winPadre, tituloVentana, modDocumentoActual.documento.Id);

                    if (!winPadre.existeVentana(tituloVentana)) winPadre.crearVentana(tituloVentana, contenidoActualizado);
                    else winPadre.actualizarVentana(tituloVentana, contenidoActualizado);
                }
                else
                {
                    await actualizarVistaDocumento();
                    txtBuscar.SelectAll();
                }
                clsHelpersWpf.sonidoBeep();
            }
        }

        private void asignarEmpresa(string idCliente)
        {
            libOpravy.efClientesProveedores modEmpresa = new libOpravy.efClientesProveedores();



            if (tipoDocumento == libOpravy.enumDocumento.ventadirecta)
            {
                libOpravy.clsCatalogos<libOpravy.efClientes> bdClientes = new libOpravy.clsCatalogos<libOpravy.efClientes>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
                modEmpresa = bdClientes.consultar(idCliente);
            }

            if (tipoDocumento == libOpravy.enumDocumento.ordencompra)
            {
                libOpravy.clsCatalogos<libOpravy.efProveedores> bdProveedores = new libOpravy.clsCatalogos<libOpravy.efProveedores>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
                modEmpresa = bdProveedores.consultar(idCliente);
            }

            libOpravy.clsDocumentos<libOpravy.efDocumento> bdHelper = new libOpravy.clsDocumentos<libOpravy.efDocumento>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            bdHelper.empresaSeleccionada(modDocumentoActual, modEmpresa);
            this.DataContext = null;
            this.DataContext = modDocumentoActual;
        }

        /// <summary>
        /// Opens the client popup modally. Its accept button runs btnAceptarCliente, which replaces
        /// the model with the popup's copy and closes the popup.
        /// </summary>
        private async Task buscarCliente()
        {
            WPF_TorlaVex.winPopUp popUp = new WPF_TorlaVex.winPopUp("ACEPTAR");
            WPF_TorlaVex.ucPopups.ucClienteDatos contenido = new WPF_TorlaVex.ucPopups.ucClienteDatos(modDocumentoActual, tipoDocumento, popUp);
            popUp.btnAceptar.Click += (sender, e) => btnAceptarCliente(contenido, e, popUp);

            if (popUp.existeVentana("Editar Cliente")) popUp.actualizarVentana("Editar Cliente", contenido);
            else popUp.crearVentana("Editar Cliente", contenido);

            popUp.ShowDialog();
        }


        /// <summary>
        /// Handles a multi-row selection in the article list. It builds one line per article and
        /// inserts or accumulates them in one call, then rebuilds the tab. Capture mode, weighing
        /// and modifier groups are not applied here.
        /// </summary>
        private async Task buscarArticulos(List<string> idsBuscados)
        {
            libOpravy.clsDocumentos<libOpravy.efDocumento> bd = new libOpravy.clsDocumentos<libOpravy.efDocumento>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            var articulos = bd.buscarArticulos(idsBuscados);

            var desgloses = bd.articuloSeleccionado(articulos, modDocumentoActual.documento);

            if (acumularDesgloses) bd.verificarDesgloses(desgloses, modDocumentoActual);
            else bd.insertarDesgloses(desgloses, modDocumentoActual);

            ucDocumentos contenidoActualizado = new ucDocumentos(tipoDocumento, winPadre, tituloVentana, modDocumentoActual.documento.Id);

            if (!winPadre.existeVentana(tituloVentana)) winPadre.crearVentana(tituloVentana, contenidoActualizado);
            else winPadre.actualizarVentana(tituloVentana, contenidoActualizado);


        }
        /// <summary>
        /// A given id is copied into the search box first. A non-empty text is looked up. When
        /// there is no match and the text is numeric, it counts as an unknown barcode: "7501" plays
        /// the error sound, selects the text and throws. Non-numeric text such as "tornillo", or an
        /// empty box, opens the article list filtered by that text. A match goes to
        /// agregarArticuloAsync.
        /// </summary>
        private async Task buscarArticulo(string idBuscado = "", bool desdeListado = false)
        {
            if (idBuscado != "") txtBuscar.Text = idBuscado;
            libOpravy.clsDocumentos<libOpravy.efDocumento> bd = new libOpravy.clsDocumentos<libOpravy.efDocumento>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            libOpravy.efArticulos articuloBuscado = new libOpravy.efArticulos();

            if (txtBuscar.Text != "")
            {
                articuloBuscado = bd.buscarArticulo(txtBuscar.Text);
            }

            if (articuloBuscado == null) if (libOpravy.clsHelpers.IsNumeric(txtBuscar.Text))
                {
                    clsHelpersWpf.sonidoHand();
                    txtBuscar.SelectAll();
                    throw new Exception("No se encontro este codigo de barras");
                };

            if (articuloBuscado == null || txtBuscar.Text == "")
            {
                ucListados contenido = new ucListados(winPadre, "ListadoArticulos", libOpravy.enumCatalogo.articulos, null, txtBuscar.Text, false);
                contenido.gridListado.MouseDoubleClick += (sender, e) => btnTotal_ClickAgregar(contenido, sender, e);
                // Enter in the list adds the selected articles through gridListado_PreviewKeyDown,
                // one or many.
                contenido.gridListado.PreviewKeyDown += (sender,e) => gridListado_PreviewKeyDown(contenido,sender,e); 
                contenido.PreviewKeyDown += (sender, e) => Contenido_PreviewKeyDown(contenido, sender, e);
                contenido.btnRegresar.Click += BtnRegresar_Click;

                if (winPadre.existeVentana("Buscar articulo")) winPadre.actualizarVentana("Buscar articulo", contenido);
                else winPadre.crearVentana("Buscar articulo", contenido);

            }
            else
            {
                await agregarArticuloAsync(articuloBuscado,desdeListado);
            }
        }

        /// <summary>
        /// Escape inside the article list returns focus to the list's own search box when it isn't
        /// focused.
        /// </summary>
        private void Contenido_PreviewKeyDown(ucListados contenido, object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == System.Windows.Input.Key.Escape) { if (!contenido.txtBuscar.IsFocused) contenido.txtBuscar.Focus(); else winPadre.existeVentana(tituloVentana); }
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }

        }

        /// <summary>
        /// Creates the Principal tab when winPadre reports that none exists.
        /// </summary>
        private void regresar()
        {
            if (!winPadre.existeVentana("Principal")) winPadre.crearVentana("Principal", new ucPrinicipal(winPadre));
        }

        /// <summary>
        /// Fills the three combos with enum descriptions before settings are applied, so their
        /// SelectedValue can match. A new document asks for a client when it has no company; an
        /// existing one is loaded and shown. Settings come after the model exists because
        /// inicializarConfiguraciones reads documento.Id and writes DesglosarPrecio. CFDI types
        /// show the invoice options and hide the plain save button.
        /// </summary>
        private async void inicializarValores(libOpravy.enumDocumento nombreDocumento,string idDocumento)
        {

            cmbModoCaptura.ItemsSource = libOpravy.clsHelpers.descripcionesEnum<libOpravy.enumModoCapturaDocumento>();
            cmbTipoFormato.ItemsSource = libOpravy.clsHelpers.descripcionesEnum<libOpravy.enumFormatosImpresionDocumentos>();
            cmbDesglosarPrecio.ItemsSource = libOpravy.clsHelpers.descripcionesEnum<libOpravy.enumTipoDesglose>();


            libOpravy.clsDocumentos<libOpravy.efDocumento> bd = new libOpravy.clsDocumentos<libOpravy.efDocumento>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            tipoDocumento = nombreDocumento;

            if (idDocumento == "")
            {

                modDocumentoActual = bd.inicializarDocumento(nombreDocumento);

                if (modDocumentoActual.documento.IdEmpresa == "")
                    buscarCliente();
            }
            else
            {
                modDocumentoActual = bd.consultar(idDocumento, tipoDocumento, false);
                await actualizarVistaDocumento();
            }

            inicializarConfiguraciones();

            modoVistaDocumento();

            if (libOpravy.clsHelpers.esDocumentoCfdi(tipoDocumento))
            {
                BoxOpcionesFactura.Visibility = Visibility.Visible;
                btnGuardarDocumento.Visibility = Visibility.Collapsed;
            }

            if(tipoDocumento == libOpravy.enumDocumento.facturaventa && seFacturoDesdeVenta) ventaFacturada();
        }

        /// <summary>
        /// Loads each setting with its default while the guard flag blocks guardarConfiguracion.
        /// The print format defaults to "Impresion" plus the type's list description, the print
        /// format type defaults to carta, the price breakdown to Precio1, and the printer to the
        /// system default.
        /// </summary>
        private void inicializarConfiguraciones()
        {
            inicializandoConfiguraciones = true;
            libOpravy.clsCatalogos<libOpravy.efConfiguraciones> bd = new libOpravy.clsCatalogos<libOpravy.efConfiguraciones>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
            vistaTarjeta = bd.consultarConfiguracion("vistaTarjeta", false, true);
            modoCaptura = libOpravy.enumModoCapturaDocumento.Rapido;
            formatoImpresion = bd.consultarConfiguracion("FormatoImpresion" + tipoDocumento.ToString(), "Impresion" + libOpravy.clsHelpers.descripcionListadoEnum(tipoDocumento), true);
            txtFormatoImpresion.Text = formatoImpresion;

            acumularDesgloses = bd.consultarConfiguracion("ConfiguracionAcumular", false); ;

            modoCaptura = bd.consultarConfiguracion<libOpravy.enumModoCapturaDocumento>("ModoCaptura" + tipoDocumento.ToString(), libOpravy.enumModoCapturaDocumento.Rapido, true);
            tipoFormatoImpresion = bd.consultarConfiguracion<libOpravy.enumFormatosImpresionDocumentos>("tipoFormatoImpresion", libOpravy.enumFormatosImpresionDocumentos.carta, true);
            impresionDirecta = bd.consultarConfiguracion("ConfiguracionImprimirDocumentoDirecto" + WPF_TorlaVex.App.SessionUsuarioActual.ToLower(), true);
            tipoDesglose = bd.consultarConfiguracion<libOpravy.enumTipoDesglose>("DesglosarPrecio", libOpravy.enumTipoDesglose.Precio1, false);

            string NombreImpresoraPredeterminada = dirLibrerias.clsHelpersWpf.nombreImpresoraPredeterminada();

            nombreImpresora = bd.consultarConfiguracion("nombreImpresora" + tipoFormatoImpresion.ToString(), NombreImpresoraPredeterminada, false);

            // A saved document shows its own breakdown in the combo; a new one takes the setting
            // and records it on the document.
            if (modDocumentoActual.documento.Id != "")
            {
                cmbDesglosarPrecio.SelectedValue = modDocumentoActual.documento.DesglosarPrecio;
            }
            else
            {
                cmbDesglosarPrecio.SelectedValue = tipoDesglose;
                modDocumentoActual.documento.DesglosarPrecio = tipoDesglose.ToString();
            }
            cmbModoCaptura.SelectedValue = modoCaptura;
            cmbTipoFormato.SelectedValue = tipoFormatoImpresion;

            // The guard flag doesn't cover the toggle's handlers, so a value that changes the
            // toggle here also rewrites the per-user setting.
            toggleModoImpresion.IsChecked = impresionDirecta;

            inicializandoConfiguraciones = false;
        }

        /// <summary>
        /// Converts the just-charged sale (idActual) into an invoice after a permission check, then
        /// opens the new invoice with seFacturoDesdeVenta and esFacturaLocal set.
        /// </summary>
        private async Task facturarVenta()
        {
            // Only the document just charged is invoiced.
            List<string> ids = new List<string> { idActual };

            // Users without FacturasCrear must be authorized through the host window; a refusal
            // ends the method silently.
            if (!WPF_TorlaVex.App.SessionPermisosUsuarioActual.FacturasCrear)
            {
                var autorizado = await verificarPermiso("FacturasCrear");
                if (!autorizado) return;
            }
            WPF_TorlaVex.winPopUp _WinpopUp = new WPF_TorlaVex.winPopUp("ACEPTAR");
            ucPopups.ucTareaAsincrona contenido = new ucPopups.ucTareaAsincrona(_WinpopUp, ids, libOpravy.enumTablaDesglose.ventadirecta,true);
            _WinpopUp.crearVentana("Facturando...", contenido);

            _WinpopUp.ShowDialog();
            // A cancelled or failed task popup leaves no invoice to open.
            if (!contenido.aceptado) return;

            // Opens the first created invoice with seFacturoDesdeVenta and esFacturaLocal both
            // true, which triggers client and fiscal-data capture and the local-invoice rules when
            // stamping. The tab title is "facturaventa".
            ucDocumentos contenido2 = new ucDocumentos(libOpravy.enumDocumento.facturaventa, winPadre, libOpravy.enumDocumento.facturaventa.ToString(),contenido.idsDocumentos[0],true,true);

            if (!winPadre.existeVentana(libOpravy.enumDocumento.facturaventa.ToString())) winPadre.crearVentana(libOpravy.enumDocumento.facturaventa.ToString(), contenido2);
            else winPadre.actualizarVentana(libOpravy.enumDocumento.facturaventa.ToString(), contenido2);
        }

        

        /// <summary>
        /// Delegates the authorization prompt to the host window.
        /// </summary>
        private async Task<bool> verificarPermiso(string nombrePermiso)
        {
            return await winPadre.verificarPermiso(nombrePermiso);
        }


        private void btnImportar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                importarTexto();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void btnEnviarDocumento_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                enviarDocumento();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// Enter opens the current line for editing and Delete removes it; errors, such as having
        /// no current row, go to manejoError.
        /// </summary>
        private async void dataGridDocumentos_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == System.Windows.Input.Key.Enter)
                {
                    mostrarVentanaEdicion();
                }
                if (e.Key == System.Windows.Input.Key.Delete)
                {
                    await eliminarDesglose();
                }
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// Down moves from the search box into the first row, and Escape returns focus to the
        /// search box.
        /// </summary>
        private void UserControl_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == System.Windows.Input.Key.Down) seleccionarElemento();
                if (e.Key == System.Windows.Input.Key.Escape) if (!txtBuscar.IsFocused) txtBuscar.Focus();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);

            }

        }

        private void dataGridDocumentos_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                mostrarVentanaEdicion();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void dataGridDocumentos_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            try
            {
                clsHelpersWpf.formatoColumnas(e);
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender);
            }
        }

        private void BtnTotal_Click(object sender, RoutedEventArgs e, ucDetalle contenido)
        {
            try
            {
                validarDesgloseCompuesto(contenido);
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// The popup's model replaces the whole document model, and the observations come from its
        /// text box. Rebinding DataContext refreshes the header fields before the popup closes.
        /// </summary>
        private void btnAceptarCliente(WPF_TorlaVex.ucPopups.ucClienteDatos contenido, System.Windows.RoutedEventArgs e, WPF_TorlaVex.winPopUp popUp)
        {
            try
            {
                modDocumentoActual = contenido.modConsultado;
                modDocumentoActual.documento.Observaciones = contenido.TxtObservaciones.Text;
                this.DataContext = null;
                this.DataContext = modDocumentoActual;
                popUp.Close();

            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, null, e);
            }
        }

        /// <summary>
        /// Runs on each selection change; the guard flag skips saving while initialization sets the
        /// value.
        /// </summary>
        private void cmbTipoFormato_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                guardarConfiguracion("tipoFormatoImpresion");
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void cmbDesglosarPrecio_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                guardarConfiguracion("DesglosarPrecio");
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void BtnRegresar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                winPadre.existeVentana(tituloVentana);
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// Focuses the search box once, 0.2 seconds after load, giving the tab time to finish
        /// layout. The timer stops itself on its first tick.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(0.2);
                timer.Tick += (s, args) =>
                {
                    txtBuscar.Focus();
                    timer.Stop();
                };
                timer.Start();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// The clicked button's content is the column count, so a button showing "3" gives three
        /// columns. Non-numeric content throws in Convert.
        /// </summary>
        private void btnNumeroColumnas_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button button = (Button)sender;
                numeroColumnasDocumento = Convert.ToDecimal(button.Content);
                cambiarDisenoListado();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        /// <summary>
        /// Every keystroke saves the format name for this document type; the guard flag skips the
        /// change made during initialization.
        /// </summary>
        private void txtFormatoImpresion_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                guardarConfiguracion("FormatoImpresion");
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private async void btnFormatoImpresion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await consultarFormatoImpresion();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void btnSeleccionarImpresora_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                seleccionarImpresora();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// In card view each delete button's CommandParameter holds the line id.
        /// </summary>
        private async void btnEliminarDesgloseTarjeta_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var button = sender as Button;
                if (button != null)
                {
                    var aceptadoVariable = button.CommandParameter.ToString();
                    await eliminarDesglose(aceptadoVariable);
                }
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// In card view each edit button's CommandParameter holds the line id passed to
        /// mostrarVentanaEdicion.
        /// </summary>
        private void btnEditarDesgloseTarjeta_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var button = sender as Button;
                if (button != null)
                {
                    var aceptadoVariable = button.CommandParameter.ToString();
                    mostrarVentanaEdicion(aceptadoVariable);
                }
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void btnTotal_ClickAgregar(ucListados contenido, object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);

            }
        }

        /// <summary>
        /// Exactly one selected id takes the single-article path with desdeListado set, so the
        /// document tab is rebuilt. Any other count, including none, goes to the batch path.
        /// </summary>
        private async void gridListado_PreviewKeyDown(ucListados contenido, object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                try
                {
                    if (contenido.idsSeleccionados.Count == 1)
                        await buscarArticulo(contenido.idsSeleccionados[0], true);
                    else
                        await buscarArticulos(contenido.idsSeleccionados);
                }
                catch (Exception ex)
                {
                    winPadre.manejoError(ex, sender, e);

                }
            }
        }

        /// <summary>
        /// Selecting existing text on focus lets the next scan or typing replace it.
        /// </summary>
        private void txtBuscar_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(txtBuscar.Text))
                {
                    txtBuscar.SelectAll();
                    return;
                }
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// Total button of the Detalle-mode capture: stores the line through an insert or
        /// accumulation, then rebuilds the tab for the same Id.
        /// </summary>
        private void btnTotal_ClickAgregarArticulo(ucDetalle contenido, object sender, RoutedEventArgs e)
        {
            try
            {
                ucDocumentos ucdocumentos;

                if (acumularDesgloses)
                {
                    acumularDesglose(contenido.desgloseConsultado);
                }
                else
                {
                    libOpravy.clsDocumentos<libOpravy.efDesglose> bd = new libOpravy.clsDocumentos<libOpravy.efDesglose>(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion);
                    bd.insertarDesglose(contenido.desgloseConsultado, modDocumentoActual);
                    clsHelpersWpf.sonidoBeep();
                }


                ucdocumentos = new ucDocumentos(tipoDocumento, winPadre, tituloVentana, modDocumentoActual.documento.Id);

                if (winPadre.existeVentana(tituloVentana))
                {
                    winPadre.actualizarVentana(tituloVentana, ucdocumentos);
                }
                else
                {
                    winPadre.crearVentana(tituloVentana, ucdocumentos);
                }
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// Any exception while saving the capture mode is discarded without logging or a message.
        /// </summary>
        private void cmbModoCaptura_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                guardarConfiguracion("ModoCaptura");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Total button of the edit popup saves the edited line and rebuilds the tab.
        /// </summary>
        private void btnTotal_ClickEdicion(ucDetalle contenido, object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                editarDesglose(contenido.desgloseConsultado);
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// Both check states save the checkbox value through the same method.
        /// </summary>
        private async void checkAcumular_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                await cambiarConfiguracionAcumular();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private async void checkAcumular_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                await cambiarConfiguracionAcumular();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// On load the checkbox is set from the database, creating the setting when missing.
        /// </summary>
        private async void checkAcumular_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await cargarConfiguracionAcumular();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// Ctrl+F8 is tested before plain F8 because F8 alone would also match. Ctrl+F8 charges
        /// with a forced print preview, and F8 charges with the configured print mode. Both run
        /// facturarVenta afterwards when the charge popup asked to invoice. Ctrl+F5 saves directly.
        /// </summary>
        private async void UserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == System.Windows.Input.Key.F8) { await cobrarDocumento(true); if (facturar) await facturarVenta(); }
                else if (e.Key == System.Windows.Input.Key.F8) { await cobrarDocumento(); if (facturar) await facturarVenta(); }
                else if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == System.Windows.Input.Key.F5) await guardarDocumento();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }



        }

        /// <summary>
        /// Saves direct printing as off for the session user.
        /// </summary>
        private void toggleModoImpresion_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                var valorActual =!toggleModoImpresion.IsChecked;
                cambiarConfiguracionImprimirDocumentoDirecto(false);
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// Saves direct printing as on for the session user.
        /// </summary>
        private void toggleModoImpresion_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var valorActual = !toggleModoImpresion.IsChecked;
                cambiarConfiguracionImprimirDocumentoDirecto(true);
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private async void btnImprimirDocumento_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await prepararImpresion();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private async void btnEditarCliente_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await buscarCliente();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        

        private async void btnGuardarDocumento_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await guardarDocumento();

            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// Flips between card view and grid, saves the choice globally, and applies it.
        /// </summary>
        private void btnCambiarVista_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                vistaTarjeta = !vistaTarjeta;
                guardarConfiguracion("vistaTarjeta");
                modoVistaDocumento();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// Same as F8: charge with the configured print mode, then invoice the sale when requested.
        /// </summary>
        private async void cardCobrar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                await cobrarDocumento();
                if (facturar) await facturarVenta();
            } 
            catch (Exception ex)
            {
                winPadre.manejoError (ex, sender, e);
            }
        }

        private async void btnEliminarDesglose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await eliminarDesglose();
            } 
            catch (Exception ex)
            {
                winPadre.manejoError (ex, sender, e);
            }
        }

        private void btnEditarDesglose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                mostrarVentanaEdicion();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// Forces the type to facturaventa, then asks for the client and afterwards the fiscal
        /// data; both are modal, and each waits for the previous. Focus returns to the search box
        /// at the end.
        /// </summary>
        private async Task inicializarFacturaLocal()
        {
            tipoDocumento = libOpravy.enumDocumento.facturaventa;
            await buscarCliente();
            await editarefDocumentoCfdi();
            txtBuscar.Focus();

        }

        private void btnAbrirConfiguraciones_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                mostrarVentanaConfiguracionesBasicas();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// Discards the current document; the "Existen Desgloses Activos" exception reaches
        /// manejoError while lines remain.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                cancelarDocumento();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        /// <summary>
        /// Searches using the search box text, the same as pressing Enter in it.
        /// </summary>
        private async void btnBuscar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await buscarArticulo();
            } 
            catch (Exception ex)
            {
                winPadre.manejoError (ex, sender, e);
            }
        }

        /// <summary>
        /// Enter in the search area runs the article search.
        /// </summary>
        private async void Border_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == System.Windows.Input.Key.Enter) await buscarArticulo();
            } 
            catch (Exception ex)
            {
                winPadre.manejoError (ex, sender, e);
            }
        }

        private void btnRegresar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                regresar();
            } 
            catch (Exception ex)
            {
                winPadre.manejoError (ex, sender, e);
            }
        }

        /// <summary>
        /// Errors here are only logged and not shown to the user.
        /// </summary>
        private void btnDatosFacturaGlobal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                editarFacturaGlobal();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "btnDatosFacturaGlobal_Click");
            }
        }

        /// <summary>
        /// Errors in fiscal-data editing are only logged and not shown to the user.
        /// </summary>
        private async void btnDatosFiscales_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await editarefDocumentoCfdi();
            } 
            catch (Exception ex)
            {
                logger.Error(ex, "btnDatosFiscales_Click");
            }
        }

        /// <summary>
        /// Captures the invoice's Carta Porte complement; stamping attaches it from XmlComplemento.
        /// </summary>
        private async void btnCartaPorte_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                libOpravy.CartaPorte cartaPorte = new libOpravy.CartaPorte();
                ucPopups.ucComplementosCapturas popup = new ucPopups.ucComplementosCapturas(cartaPorte);
                // Waits on a MaterialDesign dialog host rather than a modal window; cancelling
                // leaves the fiscal data untouched.
                await DialogHostEx.ShowDialog(this, popup);
                if (!popup.aceptado) return;
                modDocumentoActual.documentocfdi.NombreComplemento = "CartaPorte";
                // The captured model is serialized to XML by clsTimbrado.xmlDeUnModelo and stored
                // with the complement name "CartaPorte".
                modDocumentoActual.documentocfdi.XmlComplemento = new libTimbradoSelvenix.clsTimbrado(WPF_TorlaVex.App.SessionConexiones, WPF_TorlaVex.App.SessionModeloSesion).xmlDeUnModelo(cartaPorte);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "btnCartaPorte_Click");
            }
        }

        /// <summary>
        /// Stamps and then prints, since imprimir defaults to true. Btn_Timbrado reports its own
        /// failures in a dialog.
        /// </summary>
        private async void btnTimbrar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Btn_Timbrado();
            } 
            catch (Exception ex)
            {
                logger.Error(ex, "btnDatosFiscales_Click");
            }
        }
    }
}
