/*
 * Runs the app's download and upload jobs on thread-pool tasks through Task.Run, so the UI thread
 * is not blocked while they work. Downloads go through clsRegistro and rethrow after logging.
 * Uploads go through generic clsCatalogos, clsDocumentos and clsCuentasUsuarioEmpresas objects,
 * each built from the App session connections and model and sent to App.SessionRutasApi. The
 * upload entry points first store the latest token in the shared token field, and every upload
 * helper reads it from there. The full upload pushes each entity type in a fixed order: it logs a
 * failure and moves on, but stops the whole run at the first timeout.
 */
using libOpravy;
using Newtonsoft.Json;
using NLog;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;
using System.Windows;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Its public methods are independent entry points; only the upload paths need the token field,
    /// and they refresh it themselves before uploading.
    /// </summary>
    class clsSincronizar
    {
        /// <summary>
        /// Used only to read the token; the download and article-update paths create their own
        /// local clsRegistro instead.
        /// </summary>
        clsRegistro registro = new clsRegistro();

        /// <summary>
        /// Passed to every subir call. It stays String.Empty until SincronizarDatos or
        /// sincronizarSoloArticulos sets it, and each of those calls overwrites it, so uploads use
        /// the token read by the latest entry point.
        /// </summary>
        String token = String.Empty;

        /// <summary>
        /// Static, so every instance shares one NLog logger named after this class.
        /// </summary>
        static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Downloads the general data first and then the rest, on a worker thread so the UI thread
        /// stays responsive. Any exception is logged and passed on to the caller, so callers can
        /// tell that the download failed.
        /// </summary>
        public async Task descargarDatos () {
            // A fresh clsRegistro for this call; the field registro plays no part in downloads.
            clsRegistro Registro = new clsRegistro();
            try
            {
                // Both downloads run in one worker task, one after the other. If
                // descargarDatosGenerales throws, descargarDatos is skipped and the exception
                // surfaces at this await.
                await Task.Run(() =>
                {
                    Registro.descargarDatosGenerales();
                    Registro.descargarDatos();
                });
            }
            catch (Exception ex) {
                logger.Error(ex, "Error al descargar datos");
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Refreshes the token and then runs the full upload on the thread pool. subirDatos catches
        /// the exception of every step, so this task completes normally even when uploads fail or
        /// stop on a timeout. A failure while reading the token still reaches the caller.
        /// </summary>
        public async Task SincronizarDatos()
        {
            // Read on the calling thread before the worker starts, so subirDatos sees the new
            // value.
            token = registro.obtenerUltimoToken("", "");

            // The async lambda makes Task.Run return a task that finishes when subirDatos
            // finishes, not merely when it starts.
            await Task.Run(async () =>
            {
                await subirDatos();
            });
        }

        /// <summary>
        /// Uploads articles only and then calls actualizarArticulos(true). subirDatosArticulos has
        /// no try/catch, so an upload error propagates out of the awaited task and the update call
        /// is skipped.
        /// </summary>
        public async Task sincronizarSoloArticulos()
        {
            clsRegistro Registro = new clsRegistro();
            // The token comes from the field registro, not from the local Registro created just
            // above, which is used only for the update.
            token = registro.obtenerUltimoToken("", "");

            await Task.Run(async () =>
            {
                await subirDatosArticulos();
                Registro.actualizarArticulos(true);
            });
        }

        /// <summary>
        /// Downloads the latest document numbers. As in descargarDatos, a failure is logged and
        /// passed on to the caller.
        /// </summary>
        public async Task SincronizarIds() {
            // This local shadows the field registro inside this method.
            clsRegistro registro = new clsRegistro();
            try
            {
                await Task.Run(() =>
                {
                    registro.descargarUltimosIds();
                });
            }
            catch (Exception ex) { 
                logger.Error(ex, "Error al descargar ultimos ids");
                throw;
            }
        }

        /// <summary>
        /// Calls importarDocumentoDesdeCorreo on a clsDocumentos typed for requisition line items.
        /// It passes a new empty efDocumentoRequisicion, two fixed labels and a fixed local folder
        /// path. There is no try/catch, so a failure reaches the caller through the awaited task.
        /// </summary>
        public async Task sincronizarCorreos()
        {
            await Task.Run(() =>
            {
                clsDocumentos<efDesgloseRequisicion> clase = new clsDocumentos<efDesgloseRequisicion>(App.SessionConexiones, App.SessionModeloSesion);
                clase.importarDocumentoDesdeCorreo(new efDocumentoRequisicion(), "compra", "Requisicion", @"C:\Opravy\Opravy\");
            });
        }

        /// <summary>
        /// Has no error handling of its own, which is what lets sincronizarSoloArticulos see an
        /// upload failure. Like every upload helper here it has no await, so the upload runs
        /// synchronously on the thread that calls it.
        /// </summary>
        async Task subirDatosArticulos()
        {
            clsCatalogos<efArticulos> catalogos = new clsCatalogos<efArticulos>(App.SessionConexiones, App.SessionModeloSesion);
            catalogos.subir(new efArticulos(), token, App.SessionRutasApi);
        }

        /// <summary>
        /// Builds a new accessor, uploads with the current token, and logs only the exception
        /// message. Every failure is swallowed, timeouts included, so callers cannot tell that it
        /// failed.
        /// </summary>
        async Task subirDatosClientes()
        {
            try
            {
                clsCatalogos<efClientes> catalogos = new clsCatalogos<efClientes>(App.SessionConexiones, App.SessionModeloSesion);
                catalogos.subir(new efClientes(), token, App.SessionRutasApi);
            }
            catch (Exception ex) {
                logger.Error(ex.Message);
            }
        }

       
        /// <summary>
        /// Same pattern as the catalog helpers, but the accessor is the document-oriented
        /// clsDocumentos.
        /// </summary>
        async Task subirDesglosesCompra()
        {
            try
            {
                clsDocumentos<efDesgloseCompra> catalogos = new clsDocumentos<efDesgloseCompra>(App.SessionConexiones, App.SessionModeloSesion);
                catalogos.subir(new efDesgloseCompra(), token, App.SessionRutasApi);
            }
            catch (Exception ex) {
                logger.Error(ex.Message);
            }
        }

        async Task subirDesglosesRequisicion()
        {
            try
            {
                clsDocumentos<efDesgloseRequisicion> catalogos = new clsDocumentos<efDesgloseRequisicion>(App.SessionConexiones, App.SessionModeloSesion);
                catalogos.subir(new efDesgloseRequisicion(), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
            }
        }

        async Task subirDocumentosCompra ()
        {
            
        }

        async Task subirDocumentosInventario()
        {
            
        }

        async Task subirDocumentosRequisicion()
        {
            
        }

        /// <summary>
        /// Like the other single-entity helpers, this reads the token field as it stands when it
        /// runs.
        /// </summary>
        async Task subirDatosPromociones()
        {
            try
            {
                clsCatalogos<efPromociones> catalogos = new clsCatalogos<efPromociones>(App.SessionConexiones, App.SessionModeloSesion);
                catalogos.subir(new efPromociones(), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
            }
        }

        async Task subirDatosProveedores()
        {
            try
            {
                clsCatalogos<efProveedores> catalogos = new clsCatalogos<efProveedores>(App.SessionConexiones, App.SessionModeloSesion);
                catalogos.subir(new efProveedores(), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
            }
        }

        async Task subirDatosReportes()
        {
            try
            {
                clsCatalogos<efReportes> catalogos = new clsCatalogos<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
                catalogos.subir(new efReportes(), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
            }
        }

        async Task subirDatosReportesCampos()
        {
            try
            {
                clsCatalogos<efReportesCampos> catalogos = new clsCatalogos<efReportesCampos>(App.SessionConexiones, App.SessionModeloSesion);
                catalogos.subir(new efReportesCampos(), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
            }
        }

        async Task subirDatosDocumentoFacturaCompra()
        {
            
        }

        /// <summary>
        /// The CFDI purchase document type goes through clsDocumentos like the line-item helpers;
        /// errors are logged by message and swallowed.
        /// </summary>
        async Task subirDatosDocumentoFacturaProveedor()
        {
            try
            {
                clsDocumentos<efDocumentoCfdiFacturaCompra> bd = new clsDocumentos<efDocumentoCfdiFacturaCompra>(App.SessionConexiones, App.SessionModeloSesion);
                bd.subir(new efDocumentoCfdiFacturaCompra(), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
            }
        }

        async Task subirDatosDesgloseFacturaCompra()
        {
            try
            {
                clsDocumentos<efDesgloseFacturaCompra> bd = new clsDocumentos<efDesgloseFacturaCompra>(App.SessionConexiones, App.SessionModeloSesion);
                bd.subir(new efDesgloseFacturaCompra(), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
            }
        }

        async Task subirDatosDocumentoRechazo()
        {
            
        }

        async Task subirDatosDesgloseRechazo()
        {
            try
            {
                clsDocumentos<efDesgloseRechazo> bd = new clsDocumentos<efDesgloseRechazo>(App.SessionConexiones, App.SessionModeloSesion);
                bd.subir(new efDesgloseRechazo(), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Uploads the same entity type as the inventory step in subirDatos, but without that
        /// step's timeout check.
        /// </summary>
        async Task subirDatosDesgloseInventario()
        {
            try
            {
                clsDocumentos<efDesgloseInventario> bd = new clsDocumentos<efDesgloseInventario>(App.SessionConexiones, App.SessionModeloSesion);
                bd.subir(new efDesgloseInventario (), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
            }
        }

        async Task subirDatosDocumentoCfdiRechazo()
        {
            try
            {
                clsDocumentos<efDocumentoCfdiRechazo> bd = new clsDocumentos<efDocumentoCfdiRechazo>(App.SessionConexiones, App.SessionModeloSesion);
                bd.subir(new efDocumentoCfdiRechazo(), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
            }
        }

        async Task subirDatosDocumentoPago()
        {
           
        }

        /// <summary>
        /// Runs thirteen uploads in a fixed order, each in its own try block with a fresh accessor.
        /// A failure is logged and the next step still runs. If the message contains "timeout
        /// expired" in any casing, the method returns at once. For example, a timeout while
        /// uploading proveedores means the steps from reportes through reportes campos are not
        /// tried.
        /// </summary>
        async Task subirDatos()
        {
            try
            {
                clsCatalogos<efArticulos> catalogos = new clsCatalogos<efArticulos>(App.SessionConexiones, App.SessionModeloSesion);
                catalogos.subir(new efArticulos(), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error al subir ariculos");

                // The check matches on message text only and ignores case. A timeout reported in
                // other wording counts as an ordinary failure, and the run continues.
                if (ex.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }
          
            try
            {
                // The three account steps use clsCuentasUsuarioEmpresas, which takes an extra
                // false constructor argument and an explicit entity name in subir, unlike the
                // catalog and document steps.
                clsCuentasUsuarioEmpresas<efPermisos> catalogos = new clsCuentasUsuarioEmpresas<efPermisos>(App.SessionConexiones, App.SessionModeloSesion, false);
                catalogos.subir(new efPermisos(), token, App.SessionRutasApi, "permisos");
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error al subir permisos");

                if (ex.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                } 
            }

            try
            {
                clsCuentasUsuarioEmpresas<efSucursales> catalogos = new clsCuentasUsuarioEmpresas<efSucursales>(App.SessionConexiones, App.SessionModeloSesion, false);
                catalogos.subir(new efSucursales(), token, App.SessionRutasApi, "sucursales");
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error al subir sucursales");

                if (ex.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }  
            }

            try
            {
                clsCuentasUsuarioEmpresas<efTerminales> catalogos = new clsCuentasUsuarioEmpresas<efTerminales>(App.SessionConexiones, App.SessionModeloSesion, false);
                catalogos.subir(new efTerminales(), token, App.SessionRutasApi, "terminales");
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error al subir terminales");

                if (ex.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }   
            }

            // From here the run returns to clsCatalogos for the remaining catalog types.
            try
            {
                clsCatalogos<efClientes> catalogos = new clsCatalogos<efClientes>(App.SessionConexiones, App.SessionModeloSesion);
                catalogos.subir(new efClientes(), token, App.SessionRutasApi);
            }
            catch (Exception ex) {
                logger.Error(ex, "Error al subir clientes");

                if (ex.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }

            try
            {
                clsCatalogos<efConfiguraciones> catalogos = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
                catalogos.subir(new efConfiguraciones(), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error al subir configuraciones");

                if (ex.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }

            try
            {
                clsCatalogos<efProveedores> catalogos = new clsCatalogos<efProveedores>(App.SessionConexiones, App.SessionModeloSesion);
                catalogos.subir(new efProveedores(), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                logger.Error(ex , "Error al subir proveedores");

                if (ex.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }

            try
            {
                clsCatalogos<efReportes> catalogos = new clsCatalogos<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
                catalogos.subir(new efReportes(), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error al subir reportes");

                if (ex.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                } 
            }

            try
            {
                // From here the steps upload document types through clsDocumentos instead of
                // catalogs.
                clsDocumentos<efDesgloseSalida> bd = new clsDocumentos<efDesgloseSalida>(App.SessionConexiones, App.SessionModeloSesion);
                bd.subir(new efDesgloseSalida(), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error al subir desglose salida");

                if (ex.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }

            try
            {
                clsDocumentos<efDesgloseEntrada> bd = new clsDocumentos<efDesgloseEntrada>(App.SessionConexiones, App.SessionModeloSesion);
                bd.subir(new efDesgloseEntrada(), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                logger.Error(ex , "Error al subir desglose entrada");

                if (ex.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }

            try
            {
                clsDocumentos<efDesgloseCotizacion> bd = new clsDocumentos<efDesgloseCotizacion>(App.SessionConexiones, App.SessionModeloSesion);
                bd.subir(new efDesgloseCotizacion(), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error al subir desglose cotizacion");

                if (ex.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }


            try
            {
                clsDocumentos<efDesgloseInventario> bd = new clsDocumentos<efDesgloseInventario>(App.SessionConexiones, App.SessionModeloSesion);
                bd.subir(new efDesgloseInventario(), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                // This step logs only the message, unlike the others, so the stack trace of an
                // inventory upload failure is not recorded.
                logger.Error(ex.Message);

                if (ex.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }
           

           

            // The last step; it is reached only if no earlier step hit a timeout.
            try
            {
                clsCatalogos<efReportesCampos> catalogos = new clsCatalogos<efReportesCampos>(App.SessionConexiones, App.SessionModeloSesion);
                catalogos.subir(new efReportesCampos(), token, App.SessionRutasApi);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error al subir reportes campos");

                if (ex.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }
        }
    }
}
