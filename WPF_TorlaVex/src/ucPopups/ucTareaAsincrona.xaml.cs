/*
 * Runs one background job for a popup window, chosen by which constructor built the control, and
 * reports whether it finished. Each constructor calls a matching inicializarValores overload that
 * stores its inputs in fields, sets the label text and sets nombreTarea. ejecutarTarea later reads
 * those fields and uses nombreTarea to pick a Task.Run body. The job starts when the control loads
 * and can be run again from btnAceptar. On success aceptado becomes true, results go to
 * idsDocumentos or folioDocumento, and WinPopUp is closed; on failure the buttons switch to a
 * retry state and the error text is shown.
 */
using libOpravy;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WPF_TorlaVex;

namespace ucPopups
{
    /// <summary>
    /// Lógica de interacción para ucTareaAsincrona.xaml
    /// </summary>
    public partial class ucTareaAsincrona : UserControl
    {
        /// <summary>
        /// Host window whose button mirrors this control's button. The constructors that take a
        /// winPopUp replace this default instance, which is allowed because a readonly field can
        /// still be assigned during construction.
        /// </summary>
        public readonly winPopUp WinPopUp = new("ACEPTAR");

        /// <summary>
        /// Set to true just before WinPopUp closes, so it is true only when the selected job body
        /// returned without throwing; callers can read it after the window closes.
        /// </summary>
        public bool aceptado;
        /// <summary>
        /// Error text from a failed run started by Loaded, which terminarTarea puts in front of the
        /// question in the label. A failed retry does not change it, since mostrarMensaje assigns
        /// only its own parameter.
        /// </summary>
        public string mensaje;

        /// <summary>
        /// Output for the caller: the id of the document created or uploaded by the
        /// descargarDesglosesFacturar, descargarReporte and subirDocumento jobs. The other jobs
        /// leave it untouched.
        /// </summary>
        public List<string> idsDocumentos;
        /// <summary>
        /// Output of the timbrar and actualizarFolio jobs, with double quotes removed.
        /// </summary>
        public string folioDocumento;
        private string serie;
        private string folio;

        /// <summary>
        /// Selects the branch in ejecutarTarea; each inicializarValores overload sets it as its
        /// last step.
        /// </summary>
        private enumTareaAsincrona nombreTarea;
        private List<string> ids;
        private enumDocumento nombreDocumento;
        private modCancelarCfdi modCancelarCfdi;
        private string idReporte;
        private modCondicionesReporte condicionesReporte;

        /// <summary>
        /// Untyped inputs for the generic constructor; the descargarReporte setup also uses
        /// elemento1 to carry the token. For subirDocumento they must be an id, two boxed
        /// enumDocumento values and a non-null fourth value, or the casts and ToString calls throw.
        /// </summary>
        private object elemento1;
        private object elemento2;
        private object elemento3;
        private object elemento4;

        /// <summary>
        /// When true, the invoice is built from local data and the web sync check is skipped.
        /// </summary>
        private bool facturaLocal = false;

        public ucTareaAsincrona(string id, enumDocumento nombreDocumento)
        {
            InitializeComponent();

            inicializarValores(id, nombreDocumento);
        }

        public ucTareaAsincrona(List<string> ids, enumDocumento nombreDocumento)
        {
            InitializeComponent();

            inicializarValores(ids, nombreDocumento);
        }

        /// <summary>
        /// Only this constructor and the timbrar one take a host window; the others close the
        /// default instance created by the WinPopUp field.
        /// </summary>
        public ucTareaAsincrona(winPopUp _WinPopUp, List<string> ids, enumTablaDesglose desgloseDocumento, bool facturaLocal = false)
        {
            InitializeComponent();

            WinPopUp = _WinPopUp;

            inicializarValores(ids, desgloseDocumento, facturaLocal);
        }

        public ucTareaAsincrona(List<string> ids, enumDocumento nombreDocumento, modCancelarCfdi modCancelarCfdi)
        {
            InitializeComponent();

            inicializarValores(ids, nombreDocumento, modCancelarCfdi);
        }

        public ucTareaAsincrona(winPopUp _WinPopUp, enumDocumento nombreDocumento, string serie)
        {
            InitializeComponent();

            WinPopUp = _WinPopUp;

            inicializarValores(nombreDocumento, serie);
        }

        public ucTareaAsincrona(enumDocumento nombreDocumento, string serie, string folio)
        {
            InitializeComponent();

            inicializarValores(nombreDocumento, serie, folio);
        }

        public ucTareaAsincrona(string idReporte, modCondicionesReporte condicionesReporte, enumDocumento nombreDocumento, string token)
        {
            InitializeComponent();

            inicializarValores(idReporte, condicionesReporte, nombreDocumento, token);
        }

        /// <summary>
        /// Generic entry point: any enumTareaAsincrona value can be passed, but ejecutarTarea has
        /// branches for only some of them. A value with no branch runs nothing and still counts as
        /// accepted.
        /// </summary>
        public ucTareaAsincrona(enumTareaAsincrona nombreTarea, object elemento1, object elemento2 = null, object elemento3 = null, object elemento4 = null)
        {
            InitializeComponent();

            inicializarValores(nombreTarea, elemento1, elemento2, elemento3, elemento4);
        }

        private void inicializarValores(string id, enumDocumento nombreDocumento)
        {
            // Wraps the single id in a list so this path can share the list-based descargar call.
            this.ids = new() { id };
            this.nombreDocumento = nombreDocumento;
            lblDescripcion.Content = "Descargando datos del documento desde web...";
            this.nombreTarea = enumTareaAsincrona.descargarDocumentoPorCodigo;
        }

        private void inicializarValores(List<string> ids, enumDocumento nombreDocumento)
        {
            this.ids = ids;
            this.nombreDocumento = nombreDocumento;
            lblDescripcion.Content = "Actualizando datos del documento desde web...";
            this.nombreTarea = enumTareaAsincrona.descargarDocumentoPorId;
        }

        private void inicializarValores(List<string> ids, enumTablaDesglose desgloseDocumento, bool facturaLocal)
        {
            this.ids = ids;
            this.facturaLocal = facturaLocal;
            if (facturaLocal)
                lblDescripcion.Content = "generando factura";
            else
                lblDescripcion.Content = "descargando desgloses desde web...";
            this.nombreTarea = enumTareaAsincrona.descargarDesglosesFacturar;
        }

        private void inicializarValores(enumDocumento nombreDocumento, string serie)
        {
            this.nombreDocumento = nombreDocumento;
            this.serie = serie;
            lblDescripcion.Content = "Timbrando";
            this.nombreTarea = enumTareaAsincrona.timbrar;
        }

        private void inicializarValores(enumDocumento nombreDocumento, string serie, string folio)
        {
            this.nombreDocumento = nombreDocumento;
            this.serie = serie;
            this.folio = folio;
            lblDescripcion.Content = "Actualizando folio";
            this.nombreTarea = enumTareaAsincrona.actualizarFolio;
        }

        private void inicializarValores(List<string> ids, enumDocumento nombreDocumento, modCancelarCfdi modCancelarCfdi)
        {
            this.ids = ids;
            this.nombreDocumento = nombreDocumento;
            this.modCancelarCfdi = modCancelarCfdi;
            lblDescripcion.Content = "Cancelando documento seleccionado...";
            this.nombreTarea = enumTareaAsincrona.cancelar;
        }

        private void inicializarValores(string idReporte, modCondicionesReporte condicionesReporte, enumDocumento nombreDocumento, string token)
        {
            this.idReporte = idReporte;
            this.condicionesReporte = condicionesReporte;
            this.nombreDocumento = nombreDocumento;
            // The token is kept in elemento1 because the descargarReporte branch reads it from
            // there.
            elemento1 = token;
            lblDescripcion.Content = "descargando desgloses desde web...";
            this.nombreTarea = enumTareaAsincrona.descargarReporte;
        }

        private void inicializarValores(enumTareaAsincrona nombreTarea, object elemento1, object elemento2, object elemento3, object elemento4)
        {
            this.elemento1 = elemento1;
            this.elemento2 = elemento2;
            this.elemento3 = elemento3;
            this.elemento4 = elemento4;
            // Only this setup adds a title to the header grid.
            gridEncabezado.Children.Add(new ucTitulo("Ejecutando tarea"));
            // The label uses the enum member name, e.g. subirDocumento gives "subirDocumento en
            // ejecución...".
            lblDescripcion.Content = nombreTarea.ToString() + " en ejecución...";
            this.nombreTarea = nombreTarea;
        }

        private void iniciarTarea()
        {
            // Disables both this control's button and the host window's button and shows
            // indeterminate progress, so neither can start a second run while one is being
            // awaited.
            ButtonProgressAssist.SetIsIndeterminate(btnAceptar, true);
            btnAceptar.Content = "EJECUTANDO";
            btnAceptar.IsEnabled = false;

            ButtonProgressAssist.SetIsIndeterminate(WinPopUp.btnAceptar, true);
            WinPopUp.btnAceptar.Content = "EJECUTANDO";
            WinPopUp.btnAceptar.IsEnabled = false;
        }

        private void terminarTarea()
        {
            // Runs from finally even after success, when WinPopUp has already been closed. On
            // failure it leaves both buttons enabled as REINTENTAR so btnAceptar_Click can run the
            // same job again.
            lblDescripcion.Content = mensaje + "\n ¿Qué harás ahora?...";
            ButtonProgressAssist.SetIsIndeterminate(btnAceptar, false);
            btnAceptar.Content = "REINTENTAR";
            btnAceptar.IsEnabled = true;

            ButtonProgressAssist.SetIsIndeterminate(WinPopUp.btnAceptar, false);
            WinPopUp.btnAceptar.Content = "REINTENTAR";
            WinPopUp.btnAceptar.IsEnabled = true;
        }

        /// <summary>
        /// Order-sensitive equality: the counts must match, then the items are compared pairwise
        /// with object.Equals. For example, {1,2} against {1,2} gives true and {1,2} against {2,1}
        /// gives false. Count() may walk each sequence once before the pairwise pass.
        /// </summary>
        private static bool CompararEnumerables(IEnumerable<object> enumerable1, IEnumerable<object> enumerable2)
        {
            if (enumerable1.Count() != enumerable2.Count()) { return false; }

            using (IEnumerator<object> thisEnum = enumerable1.GetEnumerator())
            {
                using (IEnumerator<object> thatEnum = enumerable2.GetEnumerator())
                {
                    while (thisEnum.MoveNext() && thatEnum.MoveNext())
                    {
                        if (!object.Equals(thisEnum.Current, thatEnum.Current))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Each job body runs on a thread-pool thread through Task.Run, so the bodies touch only
        /// fields and App session values, not controls. An exception in a body propagates through
        /// await to the caller, which skips both aceptado and Close.
        /// </summary>
        private async Task ejecutarTarea()
        {
            iniciarTarea();

            if (nombreTarea == enumTareaAsincrona.descargarDocumentoPorCodigo)
                await Task.Run(() =>
                {
                    clsDocumentos<efDocumento> clsDocumentos = new(App.SessionConexiones, App.SessionModeloSesion);
                    // Differs from the descargarDocumentoPorId call only in the fourth argument,
                    // which is true here.
                    clsDocumentos.descargar(this.ids, this.nombreDocumento, App.SessionRutasApi, true, false);
                });

            else if (nombreTarea == enumTareaAsincrona.descargarDocumentoPorId)
                await Task.Run(() =>
                {
                    clsDocumentos<efDocumento> clsDocumentos = new(App.SessionConexiones, App.SessionModeloSesion);
                    clsDocumentos.descargar(this.ids, this.nombreDocumento, App.SessionRutasApi, false, false);
                });

            else if (nombreTarea == enumTareaAsincrona.descargarDesglosesFacturar)
                await Task.Run(() =>
                {
                    clsDocumentos<efDocumento> clsDocumentos = new(App.SessionConexiones, App.SessionModeloSesion);
                    string token = "";

                    // Local mode produces the desglose text without passing the web routes.
                    if (facturaLocal)
                        token = clsDocumentos.descargarDesglosesFacturarLocal(ids, enumTablaDesglose.desgidv, true);
                    else
                        token = clsDocumentos.descargarDesglosesFacturar(ids, enumTablaDesglose.desgidv, true, App.SessionRutasApi);

                    // After a web download, the sales must already be synchronized; otherwise the
                    // run fails with a message asking the user to wait, before any document is
                    // created.
                    if (!facturaLocal)
                    {
                        bool bandera = clsDocumentos.consultarFechaSincronizacion(ids, enumDocumento.acvidv);
                        if (!bandera)
                            throw new Exception("La ventas aun no se han subido, espere uno minutos");
                    }

                    modDocumento modDocumento;
                    // Creates a new idvidv document. Its cfdi row is given the same Id before it
                    // is added, so both records share one key.
                    modDocumento = clsDocumentos.inicializarDocumento(enumDocumento.idvidv);
                    clsDocumentos.agregar(modDocumento.documento);
                    modDocumento.documentocfdi.Id = modDocumento.documento.Id;
                    clsDocumentos.agregar(modDocumento.documentocfdi);
                    // Loads the downloaded text into the table named "desglose" plus the
                    // document's table name, in reemplazar mode, for the new document id.
                    clsDocumentos.importarTexto(token, "desglose" + modDocumento.documento.NombreTabla, modDocumento.documento.Id, enumModoImportacion.reemplazar.ToString(), enumTipoDesglose.sybase.ToString(), true, App.SessionDirectorioDatos);

                    idsDocumentos = new List<string> { modDocumento.documento.Id };
                });

            else if (nombreTarea == enumTareaAsincrona.timbrar)
                await Task.Run(() =>
                {
                    clsRegistro clsRegistro = new();
                    // Uses the most recent stored token for the API call.
                    string token = clsRegistro.obtenerUltimoToken("", "");
                    clsClienteApi<efDocumento> clsClienteApi = new(App.SessionRutasApi);

                    folioDocumento = clsClienteApi.descargarFolioFactura(token, nombreDocumento, serie);
                    // Strips every double quote from the returned text, e.g. "A15" in quotes
                    // becomes A15.
                    folioDocumento = folioDocumento.Replace("\"", "");
                });

            else if (nombreTarea == enumTareaAsincrona.actualizarFolio)
                await Task.Run(() =>
                {
                    clsRegistro clsRegistro = new();
                    string token = clsRegistro.obtenerUltimoToken("", "");
                    clsClienteApi<efDocumento> clsClienteApi = new(App.SessionRutasApi);

                    // Same pattern as timbrar, but the current folio is also sent.
                    folioDocumento = clsClienteApi.regresarFolioFactura(token, nombreDocumento, serie, folio);
                    folioDocumento = folioDocumento.Replace("\"", "");
                });

            else if (nombreTarea == enumTareaAsincrona.cancelar)
                await Task.Run(() =>
                {
                    clsRegistro clsRegistro = new();
                    string token = clsRegistro.obtenerUltimoToken("", "");
                    clsClienteApi<efArticulos> clsClienteApi = new(App.SessionRutasApi);
                    string resultado = clsClienteApi.cancelarDocumento(token, ids, nombreDocumento, modCancelarCfdi);
                    // Only the exact string "true" triggers a refresh of the local copy. Any other
                    // result ends the body without an error, so the run still counts as accepted.
                    if (resultado == "true")
                    {
                        // Descarga del documento despues de la actualizacion
                        clsDocumentos<efDocumento> clsDocumentos = new(App.SessionConexiones, App.SessionModeloSesion);
                        clsDocumentos.descargar(ids, this.nombreDocumento, App.SessionRutasApi, false, false);
                    }
                });
            else if (nombreTarea == enumTareaAsincrona.descargarReporte)
                await Task.Run(() =>
                {
                    clsReportes<efReportes> clsReportes = new(App.SessionConexiones, App.SessionModeloSesion);

                    // elemento1 holds the token stored by the report constructor.
                    var textoDesgloses = clsReportes.ejecutarReporteTexto(idReporte, condicionesReporte, App.SessionRutasApi, elemento1.ToString());

                    clsDocumentos<efDocumento> clsDocumentos = new(App.SessionConexiones, App.SessionModeloSesion);
                    modDocumento modDocumento;
                    // Unlike the invoice path, the document type comes from the constructor and no
                    // cfdi row is added.
                    modDocumento = clsDocumentos.inicializarDocumento(nombreDocumento);
                    clsDocumentos.agregar(modDocumento.documento);
                    // Uses descargarYReemplazar mode here instead of reemplazar.
                    clsDocumentos.importarTexto(textoDesgloses, "desglose" + modDocumento.documento.NombreTabla, modDocumento.documento.Id, enumModoImportacion.descargarYReemplazar.ToString(), enumTipoDesglose.sybase.ToString(), true, App.SessionDirectorioDatos);

                    idsDocumentos = new List<string> { modDocumento.documento.Id };

                });

            else if(nombreTarea == enumTareaAsincrona.subirDocumento)
                await Task.Run(() =>
                {
                    clsDocumentos<efDocumento> clsDocumentos = new(App.SessionConexiones, App.SessionModeloSesion);
                    // elemento2 and elemento3 are unboxed as enumDocumento, so they must be boxed
                    // values of exactly that enum.
                    clsDocumentos.subirDocumentoIndividual(elemento1.ToString(), (enumDocumento)elemento2, (enumDocumento)elemento3, App.SessionRutasApi, elemento4.ToString());

                    idsDocumentos = new List<string> { elemento1.ToString() };
                });

            // Reached only when the chosen body, if there was one, completed without an exception.
            aceptado = true;
            WinPopUp.Close();
        }

        private async Task mostrarMensaje(string mensaje)
        {
            // The text is reformatted by errorPersonalizado before it is displayed.
            mensaje = clsHelpers.errorPersonalizado(mensaje);
            ucMensaje contenidoMensaje = new();
            contenidoMensaje.Message.Text = mensaje;
            // Shows the dialog on the DialogHost found from this control and waits until it
            // closes, so terminarTarea runs afterward.
            await DialogHostEx.ShowDialog(this, contenidoMensaje);
        }

        /// <summary>
        /// Retry path. It reruns the whole job with the same inputs and shows the error in a dialog
        /// on the DialogHost of its window.
        /// </summary>
        private async void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await ejecutarTarea();
            }
            catch (Exception ex)
            {
                await mostrarMensaje(ex.Message);
            }
            finally
            {
                terminarTarea();
            }
        }

        /// <summary>
        /// Starts the job automatically when the control appears. Unlike a retry, an error here is
        /// kept in mensaje and shown in the label instead of in a dialog.
        /// </summary>
        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await ejecutarTarea();
            }
            catch (Exception ex)
            {
                mensaje = ex.Message;
            }
            finally
            {
                terminarTarea();
            }
        }
    }
}
