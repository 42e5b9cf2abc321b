/*
 * Data-access helpers for documents and their line items (desgloses): creating, editing, saving
 * and deleting them, syncing them to the API, and reading totals, discounts, prices and line-item
 * listings. Most methods build a fresh libOpravy accessor from the App session connections, do one
 * lookup or write, log any exception and return an empty string, false, null or the unchanged
 * input. Raw SQL and query conditions are built with string.Format, and every id value goes
 * through escaparValor first. The multi-document methods take the table name from the first
 * document in the list. The scale reader talks to a serial port whose name is a per-terminal
 * configuration value.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Management;
using System.Runtime.ConstrainedExecution;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using libOpravy;
using libTimbradoSelvenix;
using Newtonsoft.Json.Linq;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Keeps no state of its own besides the logger, so instances can be created per use; all
    /// context comes from the static App session values.
    /// </summary>
    class clsDocumento
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Nothing is awaited, so the lookup runs on the caller's thread, and any exception from
        /// the accessor ends up in the returned task.
        /// </summary>
        public async Task<libOpravy.efArticulos> busquedaCodigo(string busqueda)
        {
            libOpravy.efArticulos articulo = new libOpravy.efArticulos();
            libOpravy.clsDocumentos<libOpravy.efDocumento> bd = new libOpravy.clsDocumentos<libOpravy.efDocumento>(App.SessionConexiones,App.SessionModeloSesion);
            articulo = bd.buscarArticulo(busqueda);

            return articulo;
        }
        /// <summary>
        /// Returns false for an empty list or on any exception; documents uploaded before a failure
        /// stay uploaded.
        /// </summary>
        public async Task<bool> sincronizarDocumentoActual(List<libOpravy.efDocumento> documentos) {
            try
            {
                if (documentos.Count == 0) return false;

                libOpravy.clsDocumentos<libOpravy.efDesglose> bd = new libOpravy.clsDocumentos<libOpravy.efDesglose>(App.SessionConexiones,App.SessionModeloSesion);
                libOpravy.clsClienteApi<libOpravy.efDocumento> clienteApi = new libOpravy.clsClienteApi<efDocumento>(App.SessionRutasApi);
                clsRegistro registro = new clsRegistro();

                foreach (var documento in documentos) {
                    List<efDesglose> desgloses = new List<efDesglose>();
                    // Line items of a document live in a table named "Desglose" plus the
                    // document's table name, filtered by the document id.
                    string condicion = string.Format("IdDocumento = '{0}'", escaparValor(documento.Id));
                    desgloses = bd.consultar("Desglose"+documento.NombreTabla, condicion, "");
                    // The token is read again for each document, just before that document's
                    // upload.
                    string token = registro.obtenerUltimoToken("", "");
                    List<efDocumento> lista = new List<efDocumento>();

                    // subirDocumentos takes a list, so each document is wrapped in a one-item list
                    // and uploaded with its own line items.
                    lista.Add(documento);

                    // The upload and the two registry refreshes run on a pool thread, and each is
                    // awaited before the next document starts, so documents go up one at a time
                    // and in list order.
                    await Task.Run(() => {
                        bd.subirDocumentos(lista,desgloses,token,App.SessionRutasApi);
                        registro.actualizarArticulos(false);
                        registro.actualizarDesgloseSalida();
                    });
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "sincronizarDocumentoActual, clsDocumento");
                return false;
            }
            
            return true;
            
        }
        /// <summary>
        /// Returns an empty string on success and the exception message on failure, so callers test
        /// for "" to know the edit went through.
        /// </summary>
        public string editarDesglose(libOpravy.efDesglose desglose) {
            try
            {
                libOpravy.clsDocumentos<libOpravy.efDesglose> bd = new libOpravy.clsDocumentos<libOpravy.efDesglose>(App.SessionConexiones, App.SessionModeloSesion);
                bd.editar(desglose);
            }
            catch (Exception e)
            {
                logger.Error(e, "editarDesglose,clsDocumento");
                return e.Message;
            }
            return "";
        }
        /// <summary>
        /// Edits are applied in order; if one throws, the rest are skipped, earlier edits stay, and
        /// the error is only logged, because an async void method gives the caller nothing to
        /// observe.
        /// </summary>
        public async void editarMultiDesglose(List<efDesglose> desgloses) {
            try
            {
                libOpravy.clsDocumentos<libOpravy.efDesglose> bd = new libOpravy.clsDocumentos<libOpravy.efDesglose>(App.SessionConexiones, App.SessionModeloSesion);
                foreach (var desglose in desgloses)
                    bd.editar(desglose);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "editarMultiDesglose, clsDocumento");

            }
        }
        /// <summary>
        /// Loads the line item and deletes it.
        /// </summary>
        public async void eliminarArticulo(string idDesglose, string nombreTabla) {
            try
            {
                libOpravy.clsDocumentos<libOpravy.efDesglose> bd = new libOpravy.clsDocumentos<libOpravy.efDesglose>(App.SessionConexiones,App.SessionModeloSesion);
                libOpravy.efDesglose des = new libOpravy.efDesglose();
                des.Id = idDesglose;
                des.NombreTabla = nombreTabla;
                des = bd.consultar(des);
                bd.eliminar(des, App.SessionUsuario);
            }
            catch (Exception ex)
            {
                logger.Error("Error al eliminar desglose " + nombreTabla, ex.Message);
            }
        }
        public async void eliminarMultiArticulos(List<libOpravy.efDesglose> desglose) { 
        
        }
        /// <summary>
        /// Guarda un nuevo desglose en la base de datos
        /// </summary>
        /// <param name="articulo">Artículo recuperado de la base de articulos</param>
        /// <param name="idDocumento">Id del documento en la base de datos</param>
        /// <param name="nombreTabla">Nombre del documento a la cual se le agregará el desglose</param>
        /// <returns></returns>
        public async Task<string> guardarDesglose(libOpravy.efArticulos articulo, string idDocumento, string nombreTabla,libOpravy.efDesglose desglose) {
            try
            {

                // articuloSeleccionado further down returns a new object that replaces this
                // desglose, so none of the argument's fields reach the stored row; IdDocumento is
                // set again after that call.
                desglose.IdDocumento = idDocumento;
                libOpravy.clsDocumentos<libOpravy.efDocumento> bd = new libOpravy.clsDocumentos<libOpravy.efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
                libOpravy.efDocumento documento = new libOpravy.efDocumento();
                documento.Id = idDocumento;
                documento.NombreTabla = nombreTabla;
                // The document is loaded first because articuloSeleccionado needs its stored data
                // to build the line item for the article.
                documento = bd.consultar(documento);
                desglose = bd.articuloSeleccionado(articulo, documento);
                desglose.NombreTabla = documento.NombreTabla;
                // A new line item always starts with a captured quantity of one.
                desglose.CantidadCapturada = decimal.One;
                desglose.IdDocumento = idDocumento;
                // Looks up the price column the document prefers and reads that price from the
                // article; a lookup failure there is logged inside and the line is still inserted.
                desglose = obtenerPrecioCapturado(desglose);

                bd.agregar(desglose);
            }
            catch (Exception ex)
            {
                logger.Error("Error al guardar desglose", ex.Message);
                // Returns the exception message on failure and an empty string on success.
                return ex.Message;
            }
            return "";
        }

        /// <summary>
        /// Adds the same article to several documents at once; the DataTable supplies, for each
        /// document id, the quantity to capture.
        /// </summary>
        public async void guardarMultiDesglose(libOpravy.efArticulos articulo, List<libOpravy.efDocumento> documentos,libOpravy.efDesglose desglose,System.Data.DataTable tabla) {
            try
            {
                // Keeps the caller's line item so its price, descriptions, discount and unit can
                // be copied into each per-document line item.
                libOpravy.efDesglose desgloseOriginal = desglose;
                List<libOpravy.efDesglose> listaDesgloses = new List<libOpravy.efDesglose>();
                libOpravy.clsDocumentos<libOpravy.efDocumento> bd = new libOpravy.clsDocumentos<libOpravy.efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
                foreach (var item in documentos) {
                    desglose = new libOpravy.efDesglose();
                    // Linear search for the table row whose Id matches this document; documents
                    // with no matching row get no line item.
                    for (int i = 0; i < tabla.Rows.Count; i++)
                    {
                        if (tabla.Rows[i]["Id"].ToString() == item.Id)
                        {
                            desglose = bd.articuloSeleccionado(articulo, item);
                            desglose.IdDocumento = item.Id;
                            desglose.NombreTabla = item.NombreTabla;
                            desglose.PrecioCapturado = desgloseOriginal.PrecioCapturado;
                            desglose.Descripcion = desgloseOriginal.Descripcion;
                            desglose.DescripcionExtensa = desgloseOriginal.DescripcionExtensa;
                            desglose.DescuentoCapturado = desgloseOriginal.DescuentoCapturado;
                            desglose.UnidadCapturada = desgloseOriginal.UnidadCapturada;
                            // Starts at zero so that an unreadable quantity stays zero and the
                            // document is skipped below.
                            desglose.CantidadCapturada = decimal.Zero;
                            try
                            {
                                // For example, rows {Id A, "3"} and {Id B, ""} give A a quantity
                                // of 3, while B fails to parse, stays at 0 and is left out.
                                desglose.CantidadCapturada = Convert.ToDecimal(tabla.Rows[i]["CantidadCapturada"].ToString());
                                
                            }
                            catch (Exception ex) {

                            }
                            // A zero or negative quantity leaves this document out; the break also
                            // ends the row search, since each document needs only one row.
                            if (desglose.CantidadCapturada <= 0) break;
                            listaDesgloses.Add(desglose);
                            
                            break;
                        }

                    }
                }
                // Inserts happen only after every line item has been built, so a failure while
                // building inserts nothing; a failure while inserting keeps the rows already
                // added.
                foreach (var item in listaDesgloses)
                    bd.agregar(item);
                
            }
            catch (Exception ex)
            {
                logger.Error(ex, "guardarMultiDesglose, clsDocumento");
                
            }
        }

        /// <summary>
        /// Guarda un documento en la base de datos
        /// </summary>
        /// <param name="idDocumento">Id del documento que se quiere guardar</param>
        /// <param name="nombreTabla">Nombre de la tabla a la que pertenece el documento (factura, nota de salida, remision de salida, etc.).</param>
        /// <returns></returns>
        public async Task<bool> guardarDocumento(string idDocumento, string nombreTabla,int EstatusDocumento = -1)
        {
            // The object only carries the id and table name into consultar, which returns the full
            // stored document.
            libOpravy.efDocumento documentoGuardar = new libOpravy.efDocumento();
            bool guardado = false;
            string serializado = string.Empty;
            try
            {
                documentoGuardar.NombreTabla = nombreTabla;
                documentoGuardar.Id = idDocumento;
                libOpravy.clsDocumentos<libOpravy.efDocumento> bd = new libOpravy.clsDocumentos<libOpravy.efDocumento>(App.SessionConexiones,App.SessionModeloSesion);
                libOpravy.efDocumento dato = bd.consultar(documentoGuardar);
                // The status defaults to -1 when the caller passes none; the stored document is
                // rewritten through editar with that status.
                dato.Estatus = EstatusDocumento;
                guardado = bd.editar(dato);
            }
            catch (Exception ex)
            {
                logger.Error("Error al guardar documento " + documentoGuardar.NombreTabla, ex.Message);
            }
            // Returns the result of editar, or false if loading or editing threw.
            return guardado;
        }

        /// <summary>
        /// Each document is reloaded from the database, so status and folio changes apply to the
        /// stored record and not to the caller's objects.
        /// </summary>
        public async Task<bool> guardarMultiDocumento(List<efDocumento> documentos,int EstatusDocumento = -1) {
            bool guardado = false;
            List<efDocumento> documentosGuardados = new List<efDocumento>();
            libOpravy.clsDocumentos<libOpravy.efDocumento> bd = new libOpravy.clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
            try
            {
                foreach (var item in documentos)
                {
                    // Reset per document, so the returned value reflects only the last document
                    // processed.
                    guardado = false;
                    libOpravy.efDocumento documentoGuardar = new libOpravy.efDocumento();
                    documentoGuardar.NombreTabla = item.NombreTabla;
                    documentoGuardar.Id = item.Id;
                    documentoGuardar = bd.consultar(documentoGuardar);
                    documentoGuardar.Estatus = EstatusDocumento;
                    // A folio containing "TMP" is cleared when the document is saved, e.g. "TMP12"
                    // becomes "".
                    if (documentoGuardar.Folio.Contains("TMP"))
                    documentoGuardar.Folio = "";
                    documentosGuardados.Add(documentoGuardar);
                    
                    guardado = bd.editar(documentoGuardar);
                    
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop, so documents after the failing one are not saved.
                logger.Error(ex, "guardarMultiDocumento, clsDocumento");
                
            }
            return guardado;
        }
        /// <summary>
        /// Guarda un nuevo documento en la base de datos
        /// </summary>
        /// <param name="doc">Documento a guardar.</param>
        /// <returns></returns>
        public string guardarNuevoDocumento(libOpravy.efDocumento doc)
        {
            string id = string.Empty;
            try
            {
                libOpravy.clsDocumentos<libOpravy.efDocumento> bd = new libOpravy.clsDocumentos<efDocumento>(App.SessionConexiones,App.SessionModeloSesion);
                id = bd.agregar(doc);

            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error al guardar nuevo documento de " + doc.NombreTabla);
            }
            // Returns the id assigned by agregar, or an empty string if the insert failed.
            return id;
        }
        /// <summary>
        /// Guarda un nuevo documento en la base de datos y retorna la lista de documentos con el id. 
        /// </summary>
        /// <param name="doc">efDocumento</param>
        /// <returns></returns>
        public List<libOpravy.efDocumento> guardarNuevoDocumentoMultiple(List<libOpravy.efDocumento> doc)
        {
            string id = string.Empty;
            try
            {
                libOpravy.clsDocumentos<libOpravy.efDocumento> bd = new libOpravy.clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
                foreach (var item in doc)
                {
                    // Only documents without an id are inserted; documents that already have one
                    // pass through untouched.
                    if (item.Id == "")
                    {
                        // New documents are inserted with status -1, and the new id is written
                        // back into the same object the caller holds.
                        item.Estatus = -1;
                        id = bd.agregar(item);
                        item.Id = id;
                    }

                }
            }
            catch (Exception ex)
            {
                logger.Error(ex,"guardarNuevoDocumentoMultiple, clsDocumento");
                
            }
            // Returns the caller's list itself; on failure, documents processed before the error
            // have ids and the later ones still have "".
            return doc;
        }
        /// <summary>
        /// Obtiene el descuento del documento.
        /// </summary>
        /// <param name="idDocumento"></param>
        /// <param name="nombreDocumento"></param>
        /// <returns></returns>
        public string obtenerDescuentoDocumento(String idDocumento, string nombreDocumento) {
            string descuento = "";
            try
            {
                clsRegistro registro = new clsRegistro();
                // The company's connection entries are decrypted, and the first entry's Usuario
                // value is what the data accessor is built from.
                List<modConexiones> conexion = clsComun.conexion(App.SessionIdEmpresa);
                conexion = clsHelpers.desencriptarConexiones(conexion);
                modSesion ses = registro.crearModeloSesion();
                clsAD<efArticulos> datos = new clsAD<efArticulos>(conexion[0].Usuario,App.SessionModeloSesion,false);
                // The document table name is appended to the "Tabla.documento" prefix, so
                // nombreDocumento selects which document table is read.
                string instruccionSQL = string.Format("SELECT Descuento FROM Tabla.documento{1} WHERE Id ='{0}'", escaparValor(idDocumento),nombreDocumento);
                descuento = datos.lectura(instruccionSQL, "Total");
            }
            catch (Exception ex)
            {
                logger.Error(ex, "obtenerDescuentoDocumento, clsDocumento");
                
            }
            // Returns an empty string when the query or connection setup fails.
            return descuento;
        }

        public string obtenerDescuentoMultiDocumento(List<libOpravy.efDocumento> documentos) {
            string descuento = "";
            try
            {
                clsRegistro registro = new clsRegistro();
                List<modConexiones> conexion = clsComun.conexion(App.SessionIdEmpresa);
                conexion = clsHelpers.desencriptarConexiones(conexion);
                modSesion ses = registro.crearModeloSesion();
                clsAD<efArticulos> datos = new clsAD<efArticulos>(conexion[0].Usuario,App.SessionModeloSesion,false);
                List<string> ids = new List<string>();
                foreach (var item in documentos)
                    ids.Add(item.Id);
                // For ids ["a","b"] crearCondicion gives "'a','b'", which goes inside the IN
                // clause.
                string condicion = crearCondicion(ids);
                // The table comes from the first document, so every document in the list is
                // expected to belong to the same table; an empty list throws here and the method
                // returns "".
                string instruccionSQL = string.Format("SELECT SUM(Descuento) FROM Tabla.documento{1} WHERE Id IN({0})", condicion, documentos[0].NombreTabla);
                descuento = datos.lectura(instruccionSQL, "Total");
            }
            catch (Exception ex)
            {
                logger.Error(ex, "obtenerDescuentoMultiDocumento, clsDocumento");
                
            }
            return descuento;

        }


    /// <summary>
    /// Returns null when the id is empty or the query fails, and otherwise an open reader over the
    /// line items.
    /// </summary>
    public async Task<System.Data.Common.DbDataReader> obtenerDesglose(string idDocumento,string nombreDocumento)
        {
            System.Data.Common.DbDataReader datos = null;
            if (idDocumento == "") return datos;
            try
            {
                // "salida" and "cotizacion" documents are read through stored reports built from
                // the document id; any other name is queried directly.
                if (nombreDocumento == "salida")
                {
                    libOpravy.clsReportes<libOpravy.efReportes> bdReporte = new clsReportes<efReportes>(App.SessionConexiones,App.SessionModeloSesion);
                    modCondicionesReporte condiciones = bdReporte.configurarCondiciones(idDocumento, "ConsultarDesgloseSalida");
                    libOpravy.efReportes reporte = bdReporte.consultar("ConsultarDesgloseSalida");
                    datos = bdReporte.ejecutarReporte(reporte, condiciones,false);
                    return datos;

                }
                else if (nombreDocumento == "cotizacion")
                {
                    libOpravy.clsReportes<libOpravy.efReportes> bdReporte = new clsReportes<efReportes>(App.SessionConexiones,App.SessionModeloSesion);
                    modCondicionesReporte condiciones = bdReporte.configurarCondiciones(idDocumento, "ConsultarDesgloseCotizacion");
                    libOpravy.efReportes reporte = bdReporte.consultar("ConsultarDesgloseCotizacion");
                    datos = bdReporte.ejecutarReporte(reporte, condiciones,false);
                    return datos;
                }
                else
                {
                    clsRegistro registro = new clsRegistro();
                    List<modConexiones> conexion = clsComun.conexion(App.SessionIdEmpresa);
                    conexion = clsHelpers.desencriptarConexiones(conexion);
                    string prefijo = "Tabla.desglose";
                    libOpravy.clsAD<libOpravy.efPermisos> bd = new libOpravy.clsAD<efPermisos>(conexion[0].Usuario,App.SessionModeloSesion,false);
                    // Joins each line item to its article to get the barcode and leaves out line
                    // items with status 0.
                    string instruccionSQL = string.Format("SELECT d.Id,d.IdArticulo,a.CodigoBarras, d.Descripcion,Comentarios, d.Cantidad, d.PrecioUnitario, Descuento, Total FROM {0}{1} d INNER JOIN Tabla.Articulos a ON a.Id = d.IdArticulo WHERE idDocumento = '{2}' AND d.Estatus NOT LIKE 0", prefijo, nombreDocumento, escaparValor(idDocumento));
                    datos = bd.lectura(instruccionSQL);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "obtenerDesglose, clsDocumento");
                
            }

            return datos;
        }
        /// <summary>
        /// Expects at least one document; the first document's id and table name decide the early
        /// exit and which table is queried.
        /// </summary>
        public async Task<System.Data.Common.DbDataReader> obtenerMultiDesglose(List<libOpravy.efDocumento> documentos)
        {
            System.Data.Common.DbDataReader datos = null;
            if (documentos[0].Id == "") return datos;
            try
            {

                clsRegistro registro = new clsRegistro();
                List<modConexiones> conexion = clsComun.conexion(App.SessionIdEmpresa);
                conexion = clsHelpers.desencriptarConexiones(conexion);
                string prefijo = "Tabla.desglose";
                libOpravy.clsAD<libOpravy.efPermisos> bd = new libOpravy.clsAD<efPermisos>(conexion[0].Usuario,App.SessionModeloSesion,false);
                List<string> ids = new List<string>();
                foreach (var item in documentos)
                    ids.Add(item.Id);
                string condicion = crearCondicion(ids);
                            // Line items of all the documents are grouped per article, with
                            // quantities and totals summed. The amount columns are built from two
                            // printf results: "%,d" gives the integer part with thousands
                            // separators, and the substring of "%.2f" from the dot onward adds two
                            // decimals. For example, 1234.5 gives "1,234" and "1234.50"; the dot
                            // is at position 5 and the length is 7, so 7-5+1 = 3 characters ".50"
                            // are taken, giving "1,234.50".
                            string instruccionSQL = string.Format(@"SELECT d.IdArticulo,a.CodigoBarras, d.Descripcion, PRINTF(""%.0f"",SUM(d.Cantidad)) Cantidad, 
PRINTF(""%,d"", d.PrecioUnitario) 
    || 
    substr(
    printf(""%.2f"", d.PrecioUnitario), 
    instr(printf(""%.2f"", d.PrecioUnitario), "".""), 
    length(printf(""%.2f"", d.PrecioUnitario)) - instr(printf(""%.2f"", d.PrecioUnitario), ""."") + 1
    ) PrecioUnitario,
Descuento, 
PRINTF(""%,d"", SUM(Total)) 
    || 
    substr(
    printf(""%.2f"", SUM(Total)), 
    instr(printf(""%.2f"", SUM(Total)), "".""), 
    length(printf(""%.2f"", SUM(Total))) - instr(printf(""%.2f"", SUM(Total)), ""."") + 1
    ) Total FROM {0}{1} d INNER JOIN Tabla.Articulos a ON a.Id = d.IdArticulo WHERE idDocumento IN ({2}) AND d.Estatus NOT LIKE 0 GROUP BY d.IdArticulo", prefijo, documentos[0].NombreTabla, condicion);
                datos = bd.lectura(instruccionSQL);
            }
            catch (Exception ex)
            {
                // The log label matches the one in obtenerDesglose, so entries from the two
                // methods share the same text.
                logger.Error(ex, "obtenerDesglose, clsDocumento");
                
            }

            return datos;
        }
        /// <summary>
        /// Obtiene el desglose de la tabla seleccionada en la aplicación de escritorio
        /// </summary>
        /// <param name="idDesglose">Id del desglose</param>
        /// <param name="nombreTabla">Nombre de la tabla del desglose</param>
        /// <returns></returns>
        public async Task<libOpravy.efDesglose> obtenerDesgloseSeleccionado(string idDesglose, string nombreTabla)
        {
            // On failure the caller gets back this object with only Id and NombreTabla filled in.
            libOpravy.efDesglose desglose = new libOpravy.efDesglose();
            desglose.Id = idDesglose;
            desglose.NombreTabla = nombreTabla;
            try
            {
                libOpravy.clsDocumentos<libOpravy.efDesglose> bd = new libOpravy.clsDocumentos<efDesglose>(App.SessionConexiones, App.SessionModeloSesion);
                desglose = bd.consultar(desglose);
            }
            catch (Exception ex)
            {
                logger.Error("Error al obtener desglose " + nombreTabla + "  " + ex.Message);
            }
            return desglose;
        }

        /// <summary>
        /// Obtiene los datos del documento seleccionado en la base de datos  .
        /// </summary>
        /// <param name="id">   Id del documento a obtener. </param>
        /// <param name="nombreTabla">  Nombre del documento a obtener(factura, nota, etc.). </param>
        /// <returns></returns>
        public libOpravy.efDocumento obtenerDocumento(string id,string nombreTabla)
        {
            // There is no try/catch here, so lookup errors reach the caller.
            libOpravy.efDocumento documento = new libOpravy.efDocumento();
            documento.Id = id;
            documento.NombreTabla = nombreTabla;
            libOpravy.clsDocumentos<libOpravy.efDocumento> bd = new libOpravy.clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
            return bd.consultar(documento);
        }

        /// <summary>
        /// Obtiene el precio seleccionado por el cliente para el documento y lo asigna al desglose. 
        /// </summary>
        /// <param name="desglose">   Objeto Desglose a configurar. </param>
        /// <returns></returns>
        public libOpravy.efDesglose obtenerPrecioCapturado(libOpravy.efDesglose desglose)
        {

            try
            {
                // Resolves the price in two steps: the document's PrecioPreferente value names the
                // article price column to read.
                libOpravy.clsDocumentos<libOpravy.efDocumento> bd = new libOpravy.clsDocumentos<efDocumento>(App.SessionConexiones,App.SessionModeloSesion);
                string condicion = string.Format("Id = '{0}'", escaparValor(desglose.IdDocumento));
                string precio = bd.consultar("PrecioPreferente", "Documento" + desglose.NombreTabla, condicion, "");
                // For example, a PrecioPreferente value of "2" makes the price come from the
                // article column "Precio2".
                string nombrePrecio = "Precio"+ precio;

                condicion = string.Format("Id = '{0}'", escaparValor(desglose.IdArticulo));
                string precioCapturado = bd.consultar(nombrePrecio,"articulos",condicion,"");
                // If the price can't be read or converted, the exception is logged and the line
                // item comes back with its previous PrecioCapturado.
                desglose.PrecioCapturado = Convert.ToDecimal(precioCapturado);

            }
            catch (Exception ex)
            {
                logger.Error("Error al obtener el precio preferente del documento" + ex.Message);
            }
            return desglose;
        }
        /// <summary>
        /// Returns only the document's PrecioPreferente value, not a price; "" on failure.
        /// </summary>
        public string obtenerPrecioSeleccionado(libOpravy.efDesglose desglose)
        {
            string precio = string.Empty;
            try
            {
                libOpravy.clsDocumentos<libOpravy.efDocumento> bd = new libOpravy.clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
                string condicion = string.Format("Id = '{0}'", escaparValor(desglose.IdDocumento));
                precio = bd.consultar("PrecioPreferente", "Documento" + desglose.NombreTabla, condicion, "");
            }
            catch (Exception ex)
            {
                logger.Error("Error al obtener el precio preferente del documento" + ex.Message);
            }
            return precio;
        }


        /// <summary>
        /// The document and the article are both taken from the first line item, and the price
        /// found is given to every item in the list; an empty list is returned unchanged after the
        /// error is logged.
        /// </summary>
        public List<libOpravy.efDesglose> obtenerPrecioCapturadoMultiple(List<libOpravy.efDesglose> desglose)
        {

            try
            {

                libOpravy.clsDocumentos<libOpravy.efDocumento> bd = new libOpravy.clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
                string condicion = string.Format("Id = '{0}'", escaparValor(desglose[0].IdDocumento));
                string precio = bd.consultar("PrecioPreferente", "Documento" + desglose[0].NombreTabla, condicion, "");
                string nombrePrecio = "Precio" + precio;

                condicion = string.Format("Id = '{0}'", escaparValor(desglose[0].IdArticulo));
                string precioCapturado = bd.consultar(nombrePrecio, "articulos", condicion, "");
                foreach (var item in desglose)
                    item.PrecioCapturado = Convert.ToDecimal(precioCapturado);
            }
            catch (Exception ex)
            {
                logger.Error("Error al obtener el precio preferente del documento" + ex.Message);
            }
            return desglose;
        }

        /// <summary>
        /// Errors are swallowed without logging, and an empty string comes back.
        /// </summary>
        public string obtenerSubTotalDocumento(string idDocumento, string nombreDocumento) {
            string subtotal = "";
            try
            {
                libOpravy.clsDocumentos<libOpravy.efDocumentoRequisicion> bd = new libOpravy.clsDocumentos<efDocumentoRequisicion>(App.SessionConexiones,App.SessionModeloSesion);
                string condicion = string.Format("Id = '{0}'", escaparValor(idDocumento));
                string tabla = string.Format("documento{0}", nombreDocumento);
                subtotal = bd.consultar("SubImporte", tabla, condicion, "");
            }
            catch (Exception)
            {
            }
            return subtotal;
        }

        /// <summary>
        /// The scale port is stored per terminal, under a configuration id formed from a fixed
        /// prefix and the session's terminal id.
        /// </summary>
        private string obtenerPuertoBascula() {
            libOpravy.clsCatalogos<libOpravy.efConfiguraciones> bd = new libOpravy.clsCatalogos<efConfiguraciones>(App.SessionConexiones,App.SessionModeloSesion);
            libOpravy.efConfiguraciones config = new libOpravy.efConfiguraciones();
            config.Id = "ConfiguracionPuertoBascula"+App.SessionModeloSesion.IdTerminal;
            config = bd.consultarConfiguracion(config);
            return config.Valor;
        }
        /// <summary>
        /// Obtiene el peso de la báscula de la terminal
        /// </summary>
        /// <returns></returns>
        public string obtenerPeso() {
            string cadena = string.Empty;
            SerialPort serialPort = new SerialPort();
            try
            {
                serialPort.PortName = obtenerPuertoBascula();
                serialPort.BaudRate = 9600;
                serialPort.Open();
            }
            catch {
                return cadena;
            }
            if (serialPort.IsOpen)
            {
                try
                {
                    // Sends a one-byte command to the scale and waits before reading the reply.
                    byte[] comandoData = { 80 };
                    serialPort.Write(comandoData, 0, comandoData.Length);
                    Thread.Sleep(600);
                    
                    cadena = serialPort.ReadExisting();
                    // If the reply has neither '=' nor 'k', or contains '?', the reading is
                    // treated as incomplete and read again after another pause; this is done at
                    // most twice.
                    if ((!cadena.Contains("=") && !cadena.Contains("k")) || cadena.Contains("?"))
                    {
                        Thread.Sleep(400);
                        cadena = serialPort.ReadExisting();
                    }
                    if ((!cadena.Contains("=") && !cadena.Contains("k")) || cadena.Contains("?"))
                    {
                        Thread.Sleep(400);
                        cadena = serialPort.ReadExisting();
                    }
                   
                    serialPort.Close();
                    // "+" and carriage returns are removed only when the text contains a '+'.
                    cadena = cadena.Replace("kg", "");
                    if (cadena.Contains("+"))
                    {
                        cadena = cadena.Replace("+", "");
                        cadena = cadena.Replace("\r", "");
                    }
                    // For example, "=+12.50kg\r" becomes "=12.50" and splits into "" and "12.50";
                    // the empty part fails to parse, so "12.50" is returned (untrimmed).
                    string[] x = cadena.Split('=');
                    double output;
                    for (int i = 0; i < x.Length; i++)
                    {
                        if (double.TryParse(x[i].Trim(), out output))
                        {
                            cadena = x[i];
                            break;
                        }
                    }
                    
                }
                catch {
                    
                }

            }
            return cadena;
        }
        /// <summary>
        /// Sums SubImporte over the documents, each read from its own table. An error stops the
        /// sum, and the partial total is returned as text, e.g. 100.5 + 20 gives "120.5".
        /// </summary>
        public string obtenerSubTotalDocumentoMultiple(List<libOpravy.efDocumento> doc) {
            decimal subtotal = 0;
            try
            {
                libOpravy.clsDocumentos<libOpravy.efDocumentoRequisicion> bd = new libOpravy.clsDocumentos<efDocumentoRequisicion>(App.SessionConexiones, App.SessionModeloSesion);
                foreach (var item in doc) {
                    string condicion = string.Format("Id = '{0}'", escaparValor(item.Id));
                    string tabla = string.Format("documento{0}", item.NombreTabla);
                    // Convert.ToDecimal on the returned text uses the current culture, and an
                    // empty result throws, which ends the sum.
                    subtotal += Convert.ToDecimal(bd.consultar("SubImporte", tabla, condicion, ""));
                }
            }
            catch (Exception)
            {
            }
            return subtotal.ToString();
        }
        public string obtenerTotalDocumento(string idDocumento, string nombreDocumento)
        {
            string total = "";
            try
            {
                libOpravy.clsDocumentos<libOpravy.efDocumentoRequisicion> bd = new libOpravy.clsDocumentos<efDocumentoRequisicion>(App.SessionConexiones, App.SessionModeloSesion);
                string condicion = string.Format("Id = '{0}'", escaparValor(idDocumento));
                string tabla = string.Format("documento{0}", nombreDocumento);
                total = bd.consultar("Total", tabla, condicion, "");
            }
            catch (Exception)
            {
            }
            // Returns the Total column as stored, or an empty string on any error.
            return total;
        }
        /// <summary>
        /// Works like obtenerSubTotalDocumentoMultiple but on the Total column; on the first
        /// failing document, the sum of the documents before it is returned.
        /// </summary>
        public string obtenerTotalDocumentoMultiple(List<libOpravy.efDocumento> doc)
        {
            decimal total = 0;
            try
            {
                libOpravy.clsDocumentos<libOpravy.efDocumentoRequisicion> bd = new libOpravy.clsDocumentos<efDocumentoRequisicion>(App.SessionConexiones,App.SessionModeloSesion);
                foreach (var item in doc)
                {
                    string condicion = string.Format("Id = '{0}'", escaparValor(item.Id));
                    string tabla = string.Format("documento{0}", item.NombreTabla);
                    total += Convert.ToDecimal(bd.consultar("Total", tabla, condicion, ""));
                }
            }
            catch (Exception)
            {
            }
            return total.ToString();
        }

        /// <summary>
        /// Acumula la cantidad del desglose al cantidaCapturada, solo como referencia del químico.
        /// </summary>
        /// <param name="idArticulo"></param>
        /// <param name="idDocumento"></param>
        /// <param name="idDesglose"></param>
        public async void acumularDesglose(string idArticulo, string idDocumento,string idDesglose,string nombreTabla) {
            try
            {
                libOpravy.clsDocumentos<libOpravy.efDesgloseRequisicion> bd = new libOpravy.clsDocumentos<efDesgloseRequisicion>(App.SessionConexiones,App.SessionModeloSesion);
                libOpravy.efDesglose desglose = new libOpravy.efDesglose();
                desglose.Id = idDesglose;
                desglose.NombreTabla = nombreTabla;
                // The line item is reloaded so the increment adds to the stored quantity rather
                // than a value the caller holds.
                desglose = bd.consultar(desglose);
                // Only CantidadCapturada grows, by one per call.
                desglose.CantidadCapturada += decimal.One;
                bd.editar(desglose);
            }
            catch (Exception ex)
            {
                logger.Error("Error al acumular desglose " + nombreTabla + "  " + ex.Message);
            }
        }
        /// <summary>
        /// An open cash register is one with no closing user, status 1, and opened on this
        /// terminal.
        /// </summary>
        public string verificarCajaActiva() {
            clsCatalogos<libOpravy.efCorteCaja> bd = new clsCatalogos<efCorteCaja>(App.SessionConexiones,App.SessionModeloSesion);
            string condicion = string.Format("UsuarioCierre LIKE '' AND Estatus = 1 AND TerminalCreacion = '{0}'", escaparValor(App.SessionModeloSesion.IdTerminal));
            // Sorted by opening date ascending, so the oldest open register is chosen when several
            // match.
            List<efCorteCaja> caja = bd.consultar("CorteCaja", condicion,"FechaApertura ASC");
            if (caja.Count == 0) return "";
            else {
                // Side effect: the session's current register id is set; when none is found, it is
                // left as it was.
                App.SessionIdCaja = caja[0].Id;
                return caja[0].Id;
            }
        }
        /// <summary>
        /// Builds a comma-separated list of quoted, escaped ids for an SQL IN clause; an empty list
        /// gives an empty string.
        /// </summary>
        private string crearCondicion(List<string> ids) {
            string cadena = string.Empty;
            for (int i = 0; i < ids.Count; i++)
            {
                cadena += string.Format("'{0}'", escaparValor(ids[i]));
                if (i < ids.Count - 1)
                    cadena += ",";
            }
            return cadena;
        }
        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal, e.g.
        /// d'x becomes d''x; null passes through as null.
        /// </summary>
        private static string escaparValor(string valor) {
            return valor?.Replace("'", "''");
        }
    }
}
