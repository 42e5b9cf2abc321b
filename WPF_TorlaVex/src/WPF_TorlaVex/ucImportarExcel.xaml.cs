/*
 * Imports tab-separated data into a catalog table or into a document's detail table, taking it
 * from clipboard text, a file pasted or browsed by the user, or a file path kept in settings. The
 * Aceptar, Pegar and Examinar routes lead to importarTexto, which previews the first 100
 * characters and runs clsDocumentos.importarTexto on a worker thread before regresar decides where
 * to go next. Import settings (header lists, paths, mode) are read into the controls by
 * inicializarConfiguraciones and written back one key at a time by guardarConfiguracion whenever a
 * control changes. iniciarImportacion and terminarImportacion bracket each import, and the
 * importandoDatos flag they set decides whether Cancel stops the file read or closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Printing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using Microsoft.VisualBasic;

using Microsoft.Win32;
using MaterialDesignThemes.Wpf;

using NLog;
using libOpravy;
using dirLibrerias;
using WPF_TorlaVex.ucPopups;

using static libOpravy.clsHelpers;

using static varComunes;

using ucMDI;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for ucImportarExcel.xaml
    /// </summary>
    public partial class ucImportarExcel : UserControl
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Ids returned by clsDocumentos.importarTexto; filled by the copied-text constructor and
        /// by importarTexto when no document type is set, and left as they are by the document
        /// branches.
        /// </summary>
        public List<string> idsImportados = new List<string>();

        /// <summary>
        /// Null unless the winPrincipal constructor is used; regresar and the click handlers check
        /// it to choose between window navigation and closing the dialog or showing a MessageBox.
        /// </summary>
        private readonly winPrincipal winPadre;
        private string tituloVentanaPadre;

        // La informacion de la pantalla
        private string nombreTabla = string.Empty;
        /// <summary>
        /// Target document id; when a document type is set, an empty value makes importarTexto
        /// create a new document first.
        /// </summary>
        private string idDocumento = string.Empty;

        /// <summary>
        /// Set only by the winPrincipal constructor; inicializarConfiguraciones derives nombreTabla
        /// from these, and the catalog value is also appended to the path and mode setting keys.
        /// </summary>
        private Nullable<enumCatalogo> nombreCatalogoConsultado = null;
        private Nullable<enumDocumento> nombreDocumentoConsultado = null;
        
        /// <summary>
        /// Replaced on every extraerTextoDeArchivo call, so Cancel reaches only the most recent
        /// file read; the database import inside importarTexto is not given this token.
        /// </summary>
        private CancellationTokenSource cancelarTarea;

        private Nullable<enumTablaCatalogo> nombreTablaCatalogo = null;
        /// <summary>
        /// Raised while inicializarConfiguraciones fills the controls, so the TextChanged and
        /// SelectionChanged handlers those assignments trigger return without writing the values
        /// back.
        /// </summary>
        private bool inicializandoConfiguraciones = false;
        /// <summary>
        /// Set by iniciarImportacion and cleared by terminarImportacion; cancelarImportacion reads
        /// it to choose between cancelling and closing.
        /// </summary>
        private bool importandoDatos = false;
        private string modoImpuestos;
        private bool incluirEncabezadosDeArchivo;
        private string encabezadosArchivoImportadoTra;
        private string encabezadosArchivoImportadoArt;
        private string encabezadosArchivoImportadoPre;
        private string encabezadosArchivoImportadoSat;
        private string encabezadosArchivoImportadoArticuloDBF;
        private string rutaImportarDbase;
        private string modoImportacionDbase;
        private string encabezadosArchivoImportadoArticuloXLS;
        private string rutaImportarExcel;

        /// <summary>
        /// Importar la informacion desde el directorio de datos
        /// </summary>
        /// <param name="_nombreTabla"></param>
        public ucImportarExcel(string _nombreTabla, string _idDocumento = "")
        {
            InitializeComponent();
            // Switched to "Aceptar" in importarTexto once the text is ready, and reset here again
            // by cancelarImportacion.
            App.SessionBotonDialogo = "Cancelar";

            nombreTabla = _nombreTabla;
            idDocumento = _idDocumento;
            inicializarConfiguraciones();
        }

        /// <summary>
        /// Agregar texto copiado a nombreTabla
        /// </summary>
        /// <param name="textoCopiado"></param>
        /// <param name="_nombreTabla"></param>
        public ucImportarExcel(string _nombreTabla, string _idDocumento, string _textoCopiado)
        {
            InitializeComponent();
            App.SessionBotonDialogo = "Cancelar";

            nombreTabla = _nombreTabla;
            idDocumento = _idDocumento;
            // The copied text is imported immediately, before settings are loaded, with a fixed
            // mode string instead of the combo selection; winPadre stays null, so this instance
            // can only close as a dialog.
            cargarTextoCopiado(_textoCopiado);
            inicializarConfiguraciones();
        }

        /// <summary>
        /// Importar la informacion desde el directorio de datos
        /// </summary>
        /// <param name="nombreTablaCatalogo"></param>
        public ucImportarExcel(enumTablaCatalogo nombreTablaCatalogo)
        {
            InitializeComponent();

            // nombreTabla stays empty and winPadre stays null with this constructor, so regresar
            // always closes the dialog.
            this.nombreTablaCatalogo = nombreTablaCatalogo;
            inicializarConfiguraciones();
        }

        /// <summary>
        /// Importar a un catalogo o documento
        /// </summary>
        /// <param name="nombreCatalogoConsultado"></param>
        public ucImportarExcel(winPrincipal winPadre, Nullable<enumCatalogo> nombreCatalogoConsultado = null, Nullable<enumDocumento> nombreDocumentoConsultado = null, string idDocumento = "")
        {
            this.winPadre = winPadre;

            this.nombreCatalogoConsultado = nombreCatalogoConsultado;
            this.nombreDocumentoConsultado = nombreDocumentoConsultado;
            this.idDocumento = idDocumento;
            InitializeComponent();
            // inicializarConfiguraciones turns the catalog or document argument into nombreTabla,
            // so it must run after the fields above are assigned.
            inicializarConfiguraciones();
        }

        /// <summary>
        /// Errors are only logged, so a failed import leaves idsImportados as its empty initial
        /// list and the control still opens.
        /// </summary>
        private void cargarTextoCopiado(string textoCopiado)
        {
            try
            {
                string serie = string.Empty;
                // Case-insensitive match: any table name containing "factura" in any casing gets
                // serie "Desglosar"; every other table passes an empty serie.
                if (nombreTabla.Contains("factura", StringComparison.OrdinalIgnoreCase))
                    serie = "Desglosar";

                var bdDocumentos = new clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
                idsImportados = bdDocumentos.importarTexto(textoCopiado, nombreTabla, idDocumento,
                    "Solo agregar nuevos registros", serie, true, 
                    App.SessionDirectorioDatos);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "ucImportarExcel.cargarTextoCopiado");
            }
        }

        /// <summary>
        /// Runs from every constructor: fixes nombreTabla, reads all import settings and copies
        /// them into the controls with the guard flag raised for the whole time.
        /// </summary>
        private void inicializarConfiguraciones()
        {
            inicializandoConfiguraciones = true;

            // If both are given the document wins because its assignment runs second; a document
            // type named X gives nombreTabla "desgloseX".
            if (nombreCatalogoConsultado != null) nombreTabla = nombreCatalogoConsultado.ToString();
            if (nombreDocumentoConsultado != null) nombreTabla = "desglose" + nombreDocumentoConsultado.ToString();

            var bdConfiguraciones = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
            // The literals passed with each header key are tab-separated column name lists; the
            // returned text is what the matching header box shows.
            incluirEncabezadosDeArchivo = bdConfiguraciones.consultarConfiguracion("IncluirEncabezadosDeArchivo", false, true);
            encabezadosArchivoImportadoTra = bdConfiguraciones.consultarConfiguracion(
                "EncabezadosArchivoImportadoTra",
                "TRANSAC\tSERIE\tREFERENCIA\tF_MOVIM\tId\tCAJERO\tIdArticulo\tART_PRO\tDescripcion\tTIPO\tAGENTE\tCLI_PRO\tNOMBRE\tDESC_MOV\tC_UDEM_C\tCantidadCapturada\tFACTOR\tPCIO_COM\tPCIO_PRO\tPrecioCapturado\tPCIO_DES\tPG_GLOBAL\tREGLA\tCAMBIO\tNPRECIO\tDOLAR\tEXENTO\tIEPS_\tIVA_\tPORCENT\tANTEXIS\tULTEXIS\tIMP_P_COM\tIMP_P_PRO\tIMP_P_VTA\tIMP_VTA\tIMP_DESC\tIMP_IEPS\tIMP_IVA\tISR_RET\tIVA_RET\tTERMINAL\tVENBSC\tFP_EF\tFP_DL\tFP_TJ\tFP_CH\tFP_VL\tFP_NT\tFP_PY\tFP_NI\tFP_CR\tFPAGO\tREGS\tFACTURAR\tTAGTERM\tFLAG\tEXPORTAR\tEXPTERM\tF_FACEMI\tF_ULT_ACT\tU_ULT_ACT\tH_ULT_ACT", true);
            encabezadosArchivoImportadoArt = bdConfiguraciones.consultarConfiguracion(
                "EncabezadosArchivoImportadoArt",
                "Id\tALTERNA\tDescripcion\tUDEM_C\tUDEM\tTIPO\tFACTOR\tDECIMALES\tIMAGEN\tEXENTO\tIeps\tIva\tGrupo\tClasificacion\tInventarioMinimo\tInventarioMaximo\tPorcentaje1\tVIGENCIA\tCaducidadMasReciente", true);
            encabezadosArchivoImportadoPre = bdConfiguraciones.consultarConfiguracion("EncabezadosArchivoImportadoPre",
                "Id\tDOLARES\tUltimoCosto\tPrecio0\tPrecio1\tPCIO_VTA2\tPCIO_VTA3\tPCIO_VTA4\tVOLUMEN\tVOLUMEN1\tVOLUMEN2\tVOLUMEN3\tVOLUMEN4\tLIBRE\tLIBRE_NUM\tLIBRE_FAC\tLIBRE_DIV", true);
            encabezadosArchivoImportadoSat = bdConfiguraciones.consultarConfiguracion("EncabezadosArchivoImportadoSat", "Id\tUnidadMedida\tClaveProductosServicios", true);
            encabezadosArchivoImportadoArticuloDBF = bdConfiguraciones.consultarConfiguracion("EncabezadosArchivoImportadoArticuloDBF",
                    "Id\tUnidadMedida\tCodigo\tClaveProductosServicios\tDescripcion\tUDEM_C\tUDEM\tTIPO\tFACTOR\tGrupo\tClasificacion\tUbicacion\tLOCALIZA2\tAreaImpresion\tInventarioMinimo\tInventarioMaximo\tDOLARES\tDOLAR_INI\tCOMIVA\tVTAIVA\tPCIO_ULT\tPrecio0\tPorcentaje1\tMARGEN2\tMARGEN3\tMARGEN4\tPrecio1\tPCIO_VTA2\tPCIO_VTA3\tPCIO_VTA4\tVOLUMEN\tVOLUMEN1\tVOLUMEN2\tVOLUMEN3\tVOLUMEN4\tPCIO_PRO\tPCIO_INI\tCAMBIO\tEXENTO\tIeps\tIva\tLIBRE\tLIBRE_NUM\tLIBRE_FAC\tLIBRE_DIV\tPROMO\tPuntosOtorga\tPromocion2\tPromocion3\tIMAGEN\tInventarioInicial\tREGISTRADO\tVTA_PRO_AF\tF_INV_INI\tF_ULT_ENT\tF_ULT_SAL\tF_ULT_AJU\tF_ULT_DEV\tF_ULT_TRA\tEXISTENCIAS\tInventario1\tInventario2\tInventario3\tInventario4\tInventario5\tInventarioMasAntiguo\tInventarioMasReciente\tENT_AF\tSAL_AF\tAJU_AF\tDVC_AF\tDVP_AF\tTEN_AF\tTSA_AF\tCOM_MF\tIEP_C_MF\tIVA_C_MF\tVTA_MF\tIEP_V_MF\tIVA_V_MF\tC_VTA_MF\tVAR_MF\tIDVC_MF\tIEP_DVC_MF\tIVA_DVC_MF\tC_DVC_MF\tIDVP_MF\tIEP_DVP_MF\tIVA_DVP_MF\tC_DVP_MF\tITEN_MF\tC_TEN_MF\tITSA_MF\tC_TSA_MF\tCOM_AF\tIEP_C_AF\tIVA_C_AF\tVTA_AF\tIEP_V_AF\tIVA_V_AF\tC_VTA_AF\tVAR_AF\tIDVC_AF\tIEP_DVC_AF\tIVA_DVC_AF\tC_DVC_AF\tIDVP_AF\tIEP_DVP_AF\tIVA_DVP_AF\tC_DVP_AF\tITEN_AF\tC_TEN_AF\tITSA_AF\tC_TSA_AF\tPORC_UTIL\tLINCOM\tNUM_ETI\tBAJA\tPesoEnKg\tPELIGRO\tF_ULT_ACT\tH_ULT_ACT\tU_ULT_ACT\tETIBUS\tPEDIMEN\tADUANA\tFECHPED\tIDPV",
                    true);

            // ArticulosDBF
            rutaImportarDbase = bdConfiguraciones.consultarConfiguracion("RutaImportarDbase" + nombreCatalogoConsultado, "", false);
            // Path and mode keys get the catalog name appended, so each catalog keeps its own
            // value: ArticulosDBF reads "ModoImportacionDbaseArticulosDBF". With no catalog the
            // null concatenates as empty and the plain key is used. The mode is stored as the enum
            // member name, with underscores.
            modoImportacionDbase = bdConfiguraciones.consultarConfiguracion("ModoImportacionDbase" + nombreCatalogoConsultado, enumModoImportacion.Solo_agregar_nuevos_registros.ToString(), false);

            // ArticulosXLS
            encabezadosArchivoImportadoArticuloXLS = bdConfiguraciones.consultarConfiguracion("EncabezadosArchivoImportadoArticuloXLS", "Id\tDESCRIPCIONARTICULO\tPuntosRequiere\tPrecioCaja2", true);
            // Per-catalog key, built like the Dbase path; it is shown in txtRutaImportarExcel,
            // while importarArchivo reads only rutaImportarDbase.
            rutaImportarExcel = bdConfiguraciones.consultarConfiguracion("RutaImportarExcel" + nombreCatalogoConsultado, "", false);

            // Mostrar los datos de la configuracion
            chkIncluirEncabezados.IsChecked = incluirEncabezadosDeArchivo;
            // Assigning Text raises each box's TextChanged handler; the guard flag makes
            // guardarConfiguracion return at once for all of them.
            txtEncabezados.Text = encabezadosArchivoImportadoTra;
            txtEncabezadosArt.Text = encabezadosArchivoImportadoArt;
            txtEncabezadosPre.Text = encabezadosArchivoImportadoPre;
            txtEncabezadosSat.Text = encabezadosArchivoImportadoSat;
            txtEncabezadosArticuloDBF.Text = encabezadosArchivoImportadoArticuloDBF;
            txtRutaImportarDbase.Text = rutaImportarDbase;
            // The items must be in place before SelectedValue is set so the stored mode string can
            // match one, which makes the order of these two lines matter.
            cmbModoImportacion.ItemsSource = descripcionesEnum<enumModoImportacion>();
            cmbModoImportacion.SelectedValue = modoImportacionDbase;

            // ArticulosXLS
            txtEncabezadosArticuloXLS.Text = encabezadosArchivoImportadoArticuloXLS;
            txtRutaImportarExcel.Text = rutaImportarExcel;
            
            // Cleared last so every later user edit is saved.
            inicializandoConfiguraciones = false;
        }
        
        /// <summary>
        /// Copies every control into its field, then persists only the key named by the caller; an
        /// unlisted name saves nothing. Path and mode keys are written with the catalog name
        /// appended, the same way inicializarConfiguraciones read them, and the per-key flag passed
        /// matches the one used on read.
        /// </summary>
        private void guardarConfiguracion(string nombreConfiguracion)
        {
            if (inicializandoConfiguraciones) return;

            incluirEncabezadosDeArchivo = chkIncluirEncabezados.IsChecked.Value;
            encabezadosArchivoImportadoTra = txtEncabezados.Text;
            encabezadosArchivoImportadoArt = txtEncabezadosArt.Text;
            encabezadosArchivoImportadoPre = txtEncabezadosPre.Text;
            encabezadosArchivoImportadoSat = txtEncabezadosSat.Text;
            encabezadosArchivoImportadoArticuloDBF = txtEncabezadosArticuloDBF.Text;
            rutaImportarDbase = txtRutaImportarDbase.Text;
            modoImportacionDbase = cmbModoImportacion.SelectedValue.ToString();
            encabezadosArchivoImportadoArticuloXLS = txtEncabezadosArticuloXLS.Text;
            rutaImportarExcel = txtRutaImportarExcel.Text;

            var bdConfiguraciones = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
            if (nombreConfiguracion == "IncluirEncabezadosDeArchivo") 
                bdConfiguraciones.editarConfiguracion(nombreConfiguracion, incluirEncabezadosDeArchivo, true);
            if (nombreConfiguracion == "EncabezadosArchivoImportadoTra") 
                bdConfiguraciones.editarConfiguracion(nombreConfiguracion, encabezadosArchivoImportadoTra, true); 
            if (nombreConfiguracion == "EncabezadosArchivoImportadoArt") 
                bdConfiguraciones.editarConfiguracion(nombreConfiguracion, encabezadosArchivoImportadoArt, true); 
            if (nombreConfiguracion == "EncabezadosArchivoImportadoPre") 
                bdConfiguraciones.editarConfiguracion(nombreConfiguracion, encabezadosArchivoImportadoPre, true); 
            if (nombreConfiguracion == "EncabezadosArchivoImportadoSat") 
                bdConfiguraciones.editarConfiguracion(nombreConfiguracion, encabezadosArchivoImportadoSat, true); 
            if (nombreConfiguracion == "EncabezadosArchivoImportadoArticuloDBF") 
                bdConfiguraciones.editarConfiguracion(nombreConfiguracion, encabezadosArchivoImportadoArticuloDBF, true); 
            if (nombreConfiguracion == "RutaImportarDbase")
                bdConfiguraciones.editarConfiguracion(nombreConfiguracion + nombreCatalogoConsultado, rutaImportarDbase, false); 
            if (nombreConfiguracion == "ModoImportacionDbase") 
                bdConfiguraciones.editarConfiguracion(nombreConfiguracion + nombreCatalogoConsultado, modoImportacionDbase, false); 
            if (nombreConfiguracion == "EncabezadosArchivoImportadoArticuloXLS") 
                bdConfiguraciones.editarConfiguracion(nombreConfiguracion, encabezadosArchivoImportadoArticuloXLS, true); 
            if (nombreConfiguracion == "RutaImportarExcel") 
                bdConfiguraciones.editarConfiguracion(nombreConfiguracion + nombreCatalogoConsultado, rutaImportarExcel, false); 
        }

        /// <summary>
        /// While an import runs, Cancel only signals the token handed to the current file read;
        /// otherwise it closes the hosting DialogHost. Either way the dialog button state returns
        /// to "Cancelar".
        /// </summary>
        private void cancelarImportacion()
        {
            if (importandoDatos)
                cancelarTarea?.Cancel();
            else 
                DialogHost.CloseDialogCommand.Execute(this, this);
            App.SessionBotonDialogo = "Cancelar";
        }

        /// <summary>
        /// Importar documento una vez vez que el archivo se ha leido
        /// </summary>
        /// <param name="textoCopiado"></param>
        private async Task importarTexto(string textoCopiado = "")
        {
            // Safe to repeat when the caller already called it, since it only sets a flag,
            // disables buttons and logs.
            iniciarImportacion();

            // Ruta: Examinar archivos y boton Aceptar
            string idDocumentoImportado = string.Empty;
            // The configured-file read happens only with a catalog set and no text supplied; in
            // every other case the given text is used as it is.
            if (nombreCatalogoConsultado != null) 
            if (textoCopiado == "")
            {
                string importarArchivoAsync = await importarArchivo();
                textoCopiado = importarArchivoAsync;
            }
            // Mostrar los primeros 100 carcteres en el textBox
            int cantidadCaracteres = 100;
            // Preview length is min(100, length): 40 characters show all 40, 5000 show the first
            // 100; empty text leaves the box unchanged.
            if (textoCopiado.Length < cantidadCaracteres) cantidadCaracteres = textoCopiado.Length;
            if (textoCopiado != "") txtTextoCopiado.Text = textoCopiado.Substring(0, cantidadCaracteres);
            App.SessionBotonDialogo = "Aceptar";

            // The displayed combo text is what the import receives, not SelectedValue; a non-empty
            // deletion-mode text replaces it.
            string modoImportacion = cmbModoImportacion.Text;
            if (cmbModoEliminacion.Text != "") modoImportacion = cmbModoEliminacion.Text;

            // Database work runs on a pool thread. With no document type it imports into
            // nombreTabla and keeps the ids; with a type and no idDocumento it creates a document
            // first; with a type and an id it imports into that document's detail table.
            await Task.Run(() => { 
                // Importar a la tabla: un catalogo o la tabla que paso el constructor
                if (nombreDocumentoConsultado == null)
                {
                    var bdDocumentos = new clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
                    idsImportados = bdDocumentos.importarTexto(textoCopiado, nombreTabla, idDocumento, 
                        modoImportacion, "", true, App.SessionDirectorioDatos);
                }

                // Not an else of the branch above: with a document type set, exactly one of these
                // two branches runs.
                if (nombreDocumentoConsultado != null && idDocumento == "")
                {
                    // Crear un documento nuevo
                    var bdDocumentos = new clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
                    // The new document is added first and its lines are then imported under its
                    // new Id, into "desglose" plus the document's NombreTabla.
                    modDocumento objDocumento = bdDocumentos.inicializarDocumento((enumDocumento)nombreDocumentoConsultado);
                    bdDocumentos.agregar(objDocumento.documento);
                    bdDocumentos.importarTexto(textoCopiado, "desglose" + objDocumento.documento.NombreTabla, objDocumento.documento.Id, 
                        modoImportacion, "", true, App.SessionDirectorioDatos);
                    // A non-empty id makes regresar open this document once the worker finishes.
                    idDocumentoImportado = objDocumento.documento.Id;
                }
                else if (nombreDocumentoConsultado != null && idDocumento != "")
                {
                    // Actualizar el documento que ya existe
                    idDocumentoImportado = idDocumento;
                    var bdDocumentos = new clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
                    bdDocumentos.importarTexto(textoCopiado, "desglose" + nombreDocumentoConsultado.ToString(), idDocumento, 
                        modoImportacion, "", true, App.SessionDirectorioDatos);
                }
            });

            // Runs back on the UI thread. A non-empty id opens that document; an empty id returns
            // to the previous window, or closes the dialog when there is no main window.
            regresar("", idDocumentoImportado);
        }

        // Eventos
        private async void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Called without text, so with a catalog set importarTexto reads the file at the
                // configured Dbase path.
                await importarTexto();
            }
            catch (Exception ex)
            {
                // With winPadre the error goes through its handler; without it a plain MessageBox
                // shows the message.
                if (winPadre != null) winPadre.manejoError(ex, sender, e); else MessageBox.Show(ex.Message);
            }
            finally
            {
                // Runs on success and failure alike so the buttons are re-enabled and
                // importandoDatos is cleared.
                terminarImportacion();
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            cancelarImportacion();
        }

        private void iniciarImportacion()
        {
            importandoDatos = true;
            // Turns Aceptar into an indeterminate progress indicator until terminarImportacion
            // resets it.
            ButtonProgressAssist.SetIsIndeterminate(btnAceptar, true);
            btnAceptar.IsEnabled = false;
            btnPegar.IsEnabled = false;
            btnExaminarArchivos.IsEnabled = false;
            // Logged with nombreTabla so start and end entries can be matched.
            logger.Info("Importacion iniciada: " + nombreTabla);
        }

        private void terminarImportacion()
        {
            importandoDatos = false;
            ButtonProgressAssist.SetIsIndeterminate(btnAceptar, false);
            btnAceptar.IsEnabled = true;
            btnPegar.IsEnabled = true;
            btnExaminarArchivos.IsEnabled = true;
            logger.Info("Importacion terminada: " + nombreTabla);
        }

        private async void BtnPegar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await pegarTexto();
            }
            catch (Exception ex)
            {
                // Same error routing as btnAceptar_Click: winPadre's handler when present,
                // otherwise a MessageBox.
                if (winPadre != null) winPadre.manejoError(ex, sender, e); else MessageBox.Show(ex.Message);
            }
            finally
            {
                terminarImportacion();
            }
        }

        private async Task pegarTexto()
        {
            iniciarImportacion();

            string textoCopiado = string.Empty;

            // Text takes priority over files when both are on the clipboard; with neither, nothing
            // is imported and the caller's finally just resets the buttons.
            if (Clipboard.ContainsText())
            {
                // WPF clipboard reads need an STA thread; this one goes through
                // clsHelpersWpf.iniciarTareaSTA and is awaited before importing.
                textoCopiado = await clsHelpersWpf.iniciarTareaSTA<string>(() =>
                {
                    return Clipboard.GetText();
                });
                await importarTexto(textoCopiado);
            }
            else if (Clipboard.ContainsFileDropList())
            {
                // Obtener el listado o Drop de los archivos
                StringCollection archivos = Clipboard.GetFileDropList();
                // The break means only the first file in the list is read and imported; an empty
                // list imports nothing.
                foreach (string archivo in archivos)
                {
                    textoCopiado = await extraerTextoDeArchivo(archivo);
                    await importarTexto(textoCopiado);
                    break;
                }
            }
        }

        private void txtTextoCopiado_GotFocus(object sender, RoutedEventArgs e)
        {
            var textBox = (TextBox)sender;
            textBox.SelectAll();
        }

        private async void btnExaminarArchivos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from choosing, reading or importing the file lands in the catch
                // below.
                await examinarArchivosAsync();
            }
            catch (Exception ex)
            {
                if (winPadre != null) winPadre.manejoError(ex, sender, e); else MessageBox.Show(ex.Message);
            }
            finally
            {
                terminarImportacion();
            }
        }

        private async Task examinarArchivosAsync()
        {
            // Open a Open File dialog.
            var dialog = new OpenFileDialog()
            {
                Filter = "ZIP Files (*.zip)|*.zip|XML Files (*.xml)|*.xml|DBF Files (*.dbf)|*.dbf|TXT Files (*.txt)|*.txt|JSON Files (*.json)|*.json"
            };
            dialog.Multiselect = false;
            // Cancelling the dialog imports nothing; iniciarImportacion runs only after a file is
            // chosen, while the click handler's finally still calls terminarImportacion.
            if (dialog.ShowDialog() == true)
            {
                iniciarImportacion();

                string textoCopiado = await extraerTextoDeArchivo(dialog.FileName);
                await importarTexto(textoCopiado);
            }
        }

        private async Task<string> importarArchivo()
        {
            // A local copy shadows the field so the copied-file path below does not replace the
            // configured path.
            string rutaImportarDbase = this.rutaImportarDbase;
            // No configured path yields empty text, which importarTexto passes on to the import
            // unchanged.
            if (rutaImportarDbase == "") return string.Empty;

            string encabezados = string.Empty;
            // nombreTabla is reset to the catalog name before each configured-file import.
            nombreTabla = nombreCatalogoConsultado.ToString();

            if (nombreCatalogoConsultado == enumCatalogo.ArticulosDBF)
            {
                encabezados = encabezadosArchivoImportadoArticuloDBF;
                // The file is read from the path copiarArchivo returns, not from the configured
                // path.
                rutaImportarDbase = clsHelpersWpf.copiarArchivo(rutaImportarDbase);
            }

            // These headers can still be replaced inside extraerTextoDeArchivo when file headers
            // are included or the path matches one of its patterns.
            string textoCopiado = await extraerTextoDeArchivo(rutaImportarDbase, encabezados);
            return textoCopiado;
        }

        private async Task<string> extraerTextoDeArchivo(string ruta, string encabezados = "", int FilaInicial = 1, int ColumnaInicial = 1)
        {
            // A fresh source on every call; cancelarImportacion cancels whichever one was created
            // last.
            cancelarTarea = new CancellationTokenSource();
            CancellationToken tokenCancelacion = cancelarTarea.Token;

            string textoCopiado = string.Empty;

            // Checked in order, first match wins: with file headers included none are supplied;
            // otherwise "art01.dbf" takes the article list, and a path holding both "tra0" and
            // "art0" takes the tra list. With no match the caller's headers are kept.
            if (incluirEncabezadosDeArchivo) encabezados = "";
            else if (ruta.Contains("tra0")) encabezados = encabezadosArchivoImportadoTra;
            else if (ruta.Contains("art0")) encabezados = encabezadosArchivoImportadoArt;
            else if (ruta.Contains("pre0")) encabezados = encabezadosArchivoImportadoPre;
            else if (ruta.Contains("sat0")) encabezados = encabezadosArchivoImportadoSat;

            // leerArchivo runs on a pool thread with the token, so Cancel can reach it;
            // FilaInicial and ColumnaInicial pass through unchanged, both 1 by default.
            await Task.Run(() => {
                textoCopiado = clsHelpers.leerArchivo(ruta, tokenCancelacion, encabezados, FilaInicial, ColumnaInicial);
            });

            return textoCopiado;
        }

        /// <summary>
        /// Chooses the view shown after an import or when Regresar is pressed.
        /// </summary>
        private void regresar(string nombreVentana = "", string id = "")
        {
            // Without winPadre the control lives inside a DialogHost, so closing that dialog is
            // the only way back.
            if (winPadre == null)
            {
                DialogHost.CloseDialogCommand.Execute(this, this);
                return;
            }
            if (id != "")
            {
                // The cast holds because a non-empty id comes only from importarTexto's document
                // branches, where nombreDocumentoConsultado is set.
                var ventanaActualDocumento = new global::ucMDI.ucDocumentos((enumDocumento)nombreDocumentoConsultado, winPadre,
                    nombreDocumentoConsultado.ToString(), id);

                // Windows are keyed by the document type name: an open one receives the new view,
                // otherwise a new window is created.
                if (winPadre.existeVentana(nombreDocumentoConsultado.ToString()))
                    winPadre.actualizarVentana(nombreDocumentoConsultado.ToString(), ventanaActualDocumento);
                else
                    winPadre.crearVentana(nombreDocumentoConsultado.ToString(), ventanaActualDocumento);
            }
            else 
            {
                // An empty name falls back to winPadre.tituloVentanaAnterior.
                if (nombreVentana == "")
                    nombreVentana = winPadre.tituloVentanaAnterior;
                winPadre.existeVentana(nombreVentana);
            }
            
        }

        #region configuracion
        /// <summary>
        /// Wired to Click rather than Checked, so setting IsChecked in inicializarConfiguraciones
        /// does not raise it; only user clicks save.
        /// </summary>
        private void chkIncluirEncabezados_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                guardarConfiguracion("IncluirEncabezadosDeArchivo");
            }
            catch (Exception ex)
            {
                logger.Error(ex, "ucImportarExcel.txtEncabezados_TextChanged");
            }
        }

        private void txtEncabezados_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Every keystroke saves the Tra header list; errors are logged and never shown.
                guardarConfiguracion("EncabezadosArchivoImportadoTra");
            }
            catch (Exception ex)
            {
                logger.Error(ex, "ucImportarExcel.txtEncabezados_TextChanged");
            }
        }

        private void txtEncabezadosPre_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Saves the price header list on each change.
                guardarConfiguracion("EncabezadosArchivoImportadoPre");
            }
            catch (Exception ex)
            {
                logger.Error(ex, "ucImportarExcel.txtEncabezadosPre_TextChanged");
            }
        }
        
        private void txtEncabezadosSat_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Saves the SAT header list on each change.
                guardarConfiguracion("EncabezadosArchivoImportadoSat");
            }
            catch (Exception ex)
            {
                logger.Error(ex, "ucImportarExcel.txtEncabezadosSat_TextChanged");
            }
        }

        private void txtEncabezadosArt_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Saves the article header list on each change.
                guardarConfiguracion("EncabezadosArchivoImportadoArt");
            }
            catch (Exception ex)
            {
                logger.Error(ex, "ucImportarExcel.txtEncabezadosArt_TextChanged");
            }
        }

        private void cmbModoImportacion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Also fires when SelectedValue is set during initialisation, which the guard flag
                // skips.
                guardarConfiguracion("ModoImportacionDbase");
            }
            catch (Exception ex)
            {
                logger.Error(ex, "ucImportarExcel.cmbModoImportacion_SelectionChanged");
            }
        }

        private void txtEncabezadosArticuloDBF_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Saves the ArticulosDBF header list, which importarArchivo uses for that catalog.
                guardarConfiguracion("EncabezadosArchivoImportadoArticuloDBF");
            }
            catch (Exception ex)
            {
                logger.Error(ex, "ucImportarExcel.txtEncabezadosArticuloDBF_TextChanged");
            }
        }

        private async void btnRutaImportarDbase_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The chosen path goes into the text box, whose TextChanged handler then saves it
                // under the per-catalog key; the browser starts from the current path.
                txtRutaImportarDbase.Text = clsHelpersWpf.abrirDirectorio(rutaImportarDbase, enumExtensionesArchivo.DBF);
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void txtRutaImportarDbase_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Stored as "RutaImportarDbase" plus the catalog name.
                guardarConfiguracion("RutaImportarDbase");
            }
            catch (Exception ex)
            {
                logger.Error(ex, "ucImportarExcel.txtRutaImportarDbase_TextChanged");
            }
        }

        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void txtEncabezadosArticuloXLS_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Saves the XLS article header list on each change.
                guardarConfiguracion("EncabezadosArchivoImportadoArticuloXLS");
            }
            catch (Exception ex)
            {
                logger.Error(ex, "ucImportarExcel.txtEncabezadosArticuloXLS_TextChanged");
            }
        }

        private void btnRutaImportarExcel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // As with the Dbase path, the text box's TextChanged handler saves the chosen
                // path.
                txtRutaImportarExcel.Text =  clsHelpersWpf.abrirDirectorio(rutaImportarExcel, enumExtensionesArchivo.XLS);
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void txtRutaImportarExcel_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Stored as "RutaImportarExcel" plus the catalog name.
                guardarConfiguracion("RutaImportarExcel");
            }
            catch (Exception ex)
            {
                logger.Error(ex, "ucImportarExcel.txtRutaImportarExcel_TextChanged");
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
                // Errors here surface as a snackbar on winPadre.
                winPadre.mostrarSnackBar(ex.Message);
            }
        }
        #endregion
    }
}
