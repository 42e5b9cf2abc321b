/*
 * Pulls catalog and document data from the remote API into the local database, and reads and
 * writes session values such as permissions, branch, terminal and stored configuration keys. Each
 * download builds a helper from clsCatalogos, clsDocumentos or clsCuentasUsuarioEmpresas using
 * App.SessionConexiones and App.SessionModeloSesion. It then gets a token through
 * obtenerUltimoToken and calls descargar with an entity name and App.SessionRutasApi.
 * obtenerUltimoToken writes the user and password into the shared App.SessionModeloSesion, so
 * helpers built later see those values. descargarDatos chains most downloads in a fixed order and
 * stops early on a timeout message, while most single actualizar methods catch their own errors;
 * token and registration calls go straight to clsClienteApi.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using libOpravy;
using NLog;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Holds no instance state beyond the static logger, so instances are interchangeable and can
    /// be created per call.
    /// </summary>
    public class clsRegistro
    {
        /// <summary>
        /// Shared by all instances; most catch blocks below write here and then carry on, so the
        /// log is where swallowed download errors show up.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Refreshes articles; with forzarDescarga true the local articles table is emptied first,
        /// so the download rebuilds it from scratch. Any error, including one from the delete, is
        /// logged with its stack and not rethrown.
        /// </summary>
        public void actualizarArticulos(bool forzarDescarga)
        {
            try
            {
                clsCatalogos<efArticulos> helper = new clsCatalogos<efArticulos>(App.SessionConexiones, App.SessionModeloSesion);
                // The token is fetched before the delete, so if getting it throws, the catch runs
                // and the existing rows stay in place.
                string ultimoToken = obtenerUltimoToken();
                if (forzarDescarga)
                    helper.escribir("DELETE FROM Tabla.articulos");
                helper.descargar("articulos", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error(e, "Error al descargar articulos");
            }
        }
        /// <summary>
        /// Same download shape as for articles, without the forced delete; only the exception
        /// message is logged, not the stack.
        /// </summary>
        public void actualizarClientes()
        {
            try
            {
                clsCatalogos<efClientes> helper = new clsCatalogos<efClientes>(App.SessionConexiones, App.SessionModeloSesion);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar("clientes", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar clientes\t" + e.Message);
            }
        }

        /// <summary>
        /// Downloads only output breakdown rows, with no permission check, unlike the matching
        /// block in actualizarDesgloses.
        /// </summary>
        public void actualizarDesgloseSalida()
        {
            try
            {
                string ultimoToken = obtenerUltimoToken();
                clsDocumentos<efDesgloseSalida> helper = new clsDocumentos<efDesgloseSalida>(App.SessionConexiones, App.SessionModeloSesion);
                helper.descargar("desglosesalida", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                // Errors are not logged here; since the download is the last step, both a timeout
                // and any other error simply end the method.
                if (e.Message.Contains("timeout expired")) { return; }
            }
        }
        /// <summary>
        /// Downloads four document types, each gated by a flag of App.SessionPermisosUsuarioActual,
        /// with one token from obtenerTokenDescarga shared by all four. The flags are read outside
        /// the try blocks, so App.SessionPermisosUsuarioActual must already be set, as
        /// obtenerIdSucursal does.
        /// </summary>
        public void actualizarDocumentos()
        {
            // If the token cannot be got, nothing is downloaded; obtenerTokenDescarga has already
            // logged the error.
            if (!obtenerTokenDescarga("documentos", out string ultimoToken)) return;
            if (App.SessionPermisosUsuarioActual.SalidasDescargar)
            {
                try
                {
                    clsDocumentos<efDocumentoSalida> helper = new clsDocumentos<efDocumentoSalida>(App.SessionConexiones, App.SessionModeloSesion);
                    helper.descargar("documentosalida", ultimoToken, App.SessionRutasApi);
                }
                catch (Exception e)
                {
                    // A message containing the lowercase text timeout expired returns at once and
                    // skips the later types: a timeout on output documents means inventory, input
                    // and quote documents are not tried. Any other error is dropped and the next
                    // block runs.
                    if (e.Message.Contains("timeout expired")) { return; }
                }
            }
            if (App.SessionPermisosUsuarioActual.InventariosDescargar)
            {
                try
                {
                    clsDocumentos<efDocumentoInventario> helper = new clsDocumentos<efDocumentoInventario>(App.SessionConexiones, App.SessionModeloSesion);
                    helper.descargar("documentoinventario", ultimoToken, App.SessionRutasApi);
                }
                catch (Exception e)
                {
                    if (e.Message.Contains("timeout expired")) { return; }
                }
            }
            if (App.SessionPermisosUsuarioActual.EntradasDescargar)
            {
                try
                {
                    clsDocumentos<efDocumentoEntrada> helper = new clsDocumentos<efDocumentoEntrada>(App.SessionConexiones, App.SessionModeloSesion);
                    helper.descargar("documentoentrada", ultimoToken, App.SessionRutasApi);
                }
                catch (Exception e)
                {
                    if (e.Message.Contains("timeout expired")) { return; }
                }
            }
            if (App.SessionPermisosUsuarioActual.CotizacionesDescargar)
            {
                try
                {
                    clsDocumentos<efDocumentoCotizacion> helper = new clsDocumentos<efDocumentoCotizacion>(App.SessionConexiones, App.SessionModeloSesion);
                    helper.descargar("documentocotizacion", ultimoToken, App.SessionRutasApi);
                }
                catch (Exception e)
                {
                    if (e.Message.Contains("timeout expired")) { return; }
                }
            }
        }
        /// <summary>
        /// Same gating and shared token as actualizarDocumentos, for breakdown rows, in the order
        /// inventory, input, output, quote.
        /// </summary>
        public void actualizarDesgloses()
        {
            if (!obtenerTokenDescarga("desgloses", out string ultimoToken)) return;
            if (App.SessionPermisosUsuarioActual.InventariosDescargar)
            {
                try
                {
                    clsDocumentos<efDesgloseInventario> helper = new clsDocumentos<efDesgloseInventario>(App.SessionConexiones, App.SessionModeloSesion);
                    helper.descargar("desgloseinventario", ultimoToken, App.SessionRutasApi);
                }
                catch (Exception e)
                {
                    // This check is ordinal and case-sensitive, unlike the OrdinalIgnoreCase
                    // checks in descargarDatos, so a message with Timeout Expired in another case
                    // falls through to the next type.
                    if (e.Message.Contains("timeout expired")) { return; }
                }
            }
            if (App.SessionPermisosUsuarioActual.EntradasDescargar)
            {
                try
                {
                    clsDocumentos<efDesgloseEntrada> helper = new clsDocumentos<efDesgloseEntrada>(App.SessionConexiones, App.SessionModeloSesion);
                    helper.descargar("desgloseentrada", ultimoToken, App.SessionRutasApi);
                }
                catch (Exception e)
                {
                    if (e.Message.Contains("timeout expired")) { return; }
                }
            }
            if (App.SessionPermisosUsuarioActual.SalidasDescargar)
            {
                try
                {
                    clsDocumentos<efDesgloseSalida> helper = new clsDocumentos<efDesgloseSalida>(App.SessionConexiones, App.SessionModeloSesion);
                    helper.descargar("desglosesalida", ultimoToken, App.SessionRutasApi);
                }
                catch (Exception e)
                {
                    if (e.Message.Contains("timeout expired")) { return; }
                }
            }
            if (App.SessionPermisosUsuarioActual.CotizacionesDescargar)
            {
                try
                {
                    clsDocumentos<efDesgloseCotizacion> helper = new clsDocumentos<efDesgloseCotizacion>(App.SessionConexiones, App.SessionModeloSesion);
                    helper.descargar("desglosecotizacion", ultimoToken, App.SessionRutasApi);
                }
                catch (Exception e)
                {
                    if (e.Message.Contains("timeout expired")) { return; }
                }
            }
        }
        /// <summary>
        /// Logs the full exception and never rethrows, so descargarDatos can call it first without
        /// its own guard.
        /// </summary>
        public void actualizarConfiguraciones()
        {
            try
            {
                clsCatalogos<efConfiguraciones> helper = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar("configuraciones", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error(e, "Error al descargar configuraciones");
            }
        }
        /// <summary>
        /// Reports, report fields, promotions, providers and validations below follow the articles
        /// pattern: a new helper, a new token, and a catch that logs only the message.
        /// </summary>
        public void actualizarReportes()
        {
            try
            {
                clsCatalogos<efReportes> helper = new clsCatalogos<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar("reportes", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar reportes\t" + e.Message);
            }
        }
        public void actualizarReportesCampos()
        {
            try
            {
                clsCatalogos<efReportesCampos> helper = new clsCatalogos<efReportesCampos>(App.SessionConexiones, App.SessionModeloSesion);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar("reportescampos", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar reportes campos\t" + e.Message);
            }
        }
        public void actualizarEmpresas()
        {
        }
        public void actualizarPromociones()
        {
            try
            {
                clsCatalogos<efPromociones> helper = new clsCatalogos<efPromociones>(App.SessionConexiones, App.SessionModeloSesion);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar("promociones", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar promociones\t" + e.Message);
            }
        }
        /// <summary>
        /// Uses the object overload of descargar, passing a new empty efPermisos and the entity
        /// name as the last argument.
        /// </summary>
        public void actualizarPermisos()
        {
            try
            {
                clsCuentasUsuarioEmpresas<efPermisos> helper = new clsCuentasUsuarioEmpresas<efPermisos>(App.SessionConexiones, App.SessionModeloSesion, false);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar(new efPermisos(), ultimoToken, App.SessionRutasApi, "permisos");
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar permisos\t" + e.Message);
            }
        }
        public void actualizarSucursales()
        {
            try
            {
                clsCuentasUsuarioEmpresas<efPermisos> helper = new clsCuentasUsuarioEmpresas<efPermisos>(App.SessionConexiones, App.SessionModeloSesion, false);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar(new efSucursales(), ultimoToken, App.SessionRutasApi, "sucursales");
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar sucursales\t" + e.Message);
            }
        }
        public void actualizarProveedores()
        {
            try
            {
                clsCatalogos<efProveedores> helper = new clsCatalogos<efProveedores>(App.SessionConexiones, App.SessionModeloSesion);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar("proveedores", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar proveedores\t" + e.Message);
            }
        }
        /// <summary>
        /// Terminals go through clsCuentasUsuarioEmpresas like permissions, but with the string
        /// overload of descargar.
        /// </summary>
        public void actualizarTerminales()
        {
            try
            {
                clsCuentasUsuarioEmpresas<efTerminales> helper = new clsCuentasUsuarioEmpresas<efTerminales>(App.SessionConexiones, App.SessionModeloSesion, false);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar("terminales", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar terminales\t" + e.Message);
            }
        }
        public void actualizarUsuarios()
        {
        }
        public void actualizarValidaciones()
        {
            try
            {
                clsCatalogos<efValidaciones> helper = new clsCatalogos<efValidaciones>(App.SessionConexiones, App.SessionModeloSesion);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar("validaciones", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar Validaciones\t" + e.Message);
            }
        }
        
        /// <summary>
        /// Downloads permissions, branches, terminals and configuration in that order. A failed
        /// step is logged and the next one still runs, but a message containing timeout expired in
        /// any letter case stops the whole sequence.
        /// </summary>
        public void descargarDatosGenerales()
        {
            try
            {
                clsCuentasUsuarioEmpresas<efPermisos> helper = new clsCuentasUsuarioEmpresas<efPermisos>(App.SessionConexiones, App.SessionModeloSesion, false);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar(new efPermisos(), ultimoToken, App.SessionRutasApi, "permisos");
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar permisos\t" + e.Message);
                // The match ignores case, so Timeout expired and TIMEOUT EXPIRED also stop here.
                if (e.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase)) { return; }
            }
            try
            {
                clsCuentasUsuarioEmpresas<efSucursales> helper = new clsCuentasUsuarioEmpresas<efSucursales>(App.SessionConexiones, App.SessionModeloSesion, false);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar(new efSucursales(), ultimoToken, App.SessionRutasApi, "sucursales");
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar sucursales\t" + e.Message);
                if (e.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase)) { return; }
            }
            try
            {
                clsCuentasUsuarioEmpresas<efTerminales> helper = new clsCuentasUsuarioEmpresas<efTerminales>(App.SessionConexiones, App.SessionModeloSesion, false);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar("terminales", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar terminales\t" + e.Message);
                if (e.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase)) { return; }
            }
            try
            {
                clsCatalogos<efConfiguraciones> helper = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar("configuraciones", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error(e, "Error al descargar clientes");
                if (e.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase)) { return; }
            }
        }

        /// <summary>
        /// Full download: configuration, articles, clients, documents, breakdowns, then reports,
        /// report fields, promotions, providers and validations. A timeout in any step guarded here
        /// returns and also skips descargarUltimosIds at the end. Timeouts inside
        /// actualizarDocumentos and actualizarDesgloses only end those calls, and this method goes
        /// on with reports.
        /// </summary>
        public void descargarDatos()
        {
            // Set only when the local articles lookup below returns an empty string; it decides
            // whether descargarUltimosIds runs at the end.
            bool descargarUltimos = false;
            actualizarConfiguraciones();
            try
            {
                clsCatalogos<efArticulos> helper = new clsCatalogos<efArticulos>(App.SessionConexiones, App.SessionModeloSesion);
                // Queried before descargar, so the flag reflects the table as it was before this
                // run's rows arrive. An empty result sets the flag, and any non-empty result
                // leaves it false.
                string existentes = helper.consultar("Id", "articulos", "Id NOT LIKE '0'","");
                if (existentes == "") descargarUltimos = true;
                string ultimoToken = obtenerUltimoToken();
                helper.descargar("articulos", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar articulos\t" + e.Message);
                if (e.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase)) { return; }
            }
            try
            {
                clsCatalogos<efClientes> helper = new clsCatalogos<efClientes>(App.SessionConexiones,App.SessionModeloSesion);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar("clientes", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar clientes\t" + e.Message);
                if (e.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase)) { return; }
            }

            // Both calls catch their own errors and check the permission flags, so a type the user
            // lacks permission for is simply skipped.
            actualizarDocumentos();
            actualizarDesgloses();
            try
            {
                clsCatalogos<efReportes> helper = new clsCatalogos<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar("reportes", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar reportes\t" + e.Message);
                if (e.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase)) { return; }
            }
            try
            {
                clsCatalogos<efReportesCampos> helper = new clsCatalogos<efReportesCampos>(App.SessionConexiones, App.SessionModeloSesion);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar("reportescampos", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar reportes campos\t" + e.Message);
                if (e.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase)) { return; }
            }
            try
            {
                clsCatalogos<efPromociones> helper = new clsCatalogos<efPromociones>(App.SessionConexiones, App.SessionModeloSesion);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar("promociones", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar promociones\t" + e.Message);
                if (e.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase)) { return; }
            }
            try
            {
                clsCatalogos<efProveedores> helper = new clsCatalogos<efProveedores>(App.SessionConexiones, App.SessionModeloSesion);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar("proveedores", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar proveedores\t" + e.Message);
                if (e.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase)) { return; }
            }
            try
            {
                clsCatalogos<efValidaciones> helper = new clsCatalogos<efValidaciones>(App.SessionConexiones, App.SessionModeloSesion);
                string ultimoToken = obtenerUltimoToken();
                helper.descargar("validaciones", ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar Validaciones\t" + e.Message);
                if (e.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase)) { return; }
            }


            // Example: on a first run with an empty articles table and no timeouts,
            // descargarUltimosIds runs after validations; on later runs with articles already
            // present it is skipped.
            if (descargarUltimos)
                descargarUltimosIds();
        }
        /// <summary>
        /// Downloads the latest documents and then the latest breakdowns through clsDocumentos with
        /// one token. A timeout on the documents step returns before breakdowns; other errors are
        /// logged and the breakdowns step still runs.
        /// </summary>
        public void descargarUltimosIds()
        {
            if (!obtenerTokenDescarga("ultimos registros", out string ultimoToken)) return;
            try
            {
                clsDocumentos<efDocumento> helper = new clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
                helper.descargarUltimosDocumentos(ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar ultimos registros documento\t" + e.Message);
                if (e.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase)) { return; }
            }
            try
            {
                clsDocumentos<efDesglose> helper = new clsDocumentos<efDesglose>(App.SessionConexiones, App.SessionModeloSesion);
                helper.descargarUltimosDesgloses(ultimoToken, App.SessionRutasApi);
            }
            catch (Exception e)
            {
                logger.Error("Error al descargar ultimos registros desglose\t" + e.Message);
                if (e.Message.Contains("timeout expired", StringComparison.OrdinalIgnoreCase)) { return; }
            }

        }
        /// <summary>
        /// Searches active articles whose code or description contains busqueda and returns an open
        /// reader over Id, Codigo, Descripcion and Precio1, or null when anything throws. The
        /// reader is not closed here, so the caller owns it and must dispose it.
        /// </summary>
        public System.Data.Common.DbDataReader articulosBuscados(string busqueda)
        {
           System.Data.Common.DbDataReader reader = null;
            try
            {
                clsRegistro main = new clsRegistro();
                // Connections for the current company are read and decrypted here rather than
                // taken from App.SessionConexiones. Only the first entry is used, so an empty list
                // throws, is caught, and the method returns null.
                List<modConexiones> conexiones = clsComun.conexion(App.SessionIdEmpresa);
                conexiones = clsHelpers.desencriptarConexiones(conexiones);
                string basedatos = "Tabla.";

                clsAD<efArticulos> ad = new clsAD<efArticulos>( conexiones[0].Usuario, App.SessionModeloSesion,false);

                // Single quotes are doubled before going into the LIKE pattern, so ab'c becomes
                // '%ab''c%'. A null busqueda gives an empty argument and the pattern '%%', which
                // matches every active row with a non-null code or description.
                string query = string.Format("SELECT Id,Codigo, Descripcion, Precio1 FROM {0}articulos WHERE Estatus =1 AND (Codigo LIKE '%{1}%' OR Descripcion LIKE '%{1}%') ", basedatos, busqueda?.Replace("'", "''"));
                
                reader = ad.lectura(query);
                


            }
            catch (Exception)
            {
                // Only this fixed message is logged, not the exception itself.
                logger.Error("Error al buscar artículos");
            }

            return reader;
        }
        
        /// <summary>
        /// Builds a new session model from the static terminal and branch ids plus the App company,
        /// user and password; App.SessionModeloSesion itself is not changed.
        /// </summary>
        public modSesion crearModeloSesion()
        {
            modSesion sesion = new modSesion();
            sesion.IdTerminal = staticEfUsuarios.idTerminal;
            sesion.IdSucursal = staticEfUsuarios.idSucursal;
            sesion.IdEmpresa = App.SessionIdEmpresa;
            sesion.Usuario = App.SessionUsuarioActual;
            sesion.Contrasena = App.SessionContrasenaActual;

            return sesion;
        }
         
        /// <summary>
        /// Stores usuario under the UltimoUsuario configuration key by calling
        /// consultarConfiguracion and then editarConfiguracion with the same key and value. The
        /// body has no await, so it runs to the end on the caller's thread before returning. As
        /// async void, it gives the caller no Task to await or to catch exceptions from.
        /// </summary>
        public async void guardarUltimoUsuario(string usuario)
        {
            clsCuentasUsuarioEmpresas<efConfiguraciones> helper = new clsCuentasUsuarioEmpresas<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion, true);
            helper.consultarConfiguracion("UltimoUsuario", usuario, false);
            helper.editarConfiguracion("UltimoUsuario", usuario, false);
        }
        /// <summary>
        /// Same pair of calls as guardarUltimoUsuario, for the UltimaMac key that obtenerUltimaMac
        /// reads back.
        /// </summary>
        public async void guardarUltimaMac(string mac)
        {
            clsCuentasUsuarioEmpresas<efConfiguraciones> helper = new clsCuentasUsuarioEmpresas<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion, true);
            helper.consultarConfiguracion("UltimaMac", mac, false);
            helper.editarConfiguracion("UltimaMac", mac, false);
        }
        /// <summary>
        /// Same pattern, for the key read back by obtenerUltimoUsuarioSincronizacionMatriz.
        /// </summary>
        public async void guardarUltimoUsuarioSincronizarMatriz(string usuario)
        {
            // The key name must match the one read in obtenerUltimoUsuarioSincronizacionMatriz
            // exactly, or the stored value will not be found there.
            clsCuentasUsuarioEmpresas<efConfiguraciones> helper = new clsCuentasUsuarioEmpresas<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion, true);
            helper.consultarConfiguracion("UltimoUsuarioSincronizacionMatriz", usuario, false);
            helper.editarConfiguracion("UltimoUsuarioSincronizacionMatriz", usuario, false);
        }
        /// <summary>
        /// The empty efClientes made first is replaced by whatever consultar returns for id; there
        /// is no catch, so errors reach the caller.
        /// </summary>
        public efClientes obtenerClienteSeleccionado(string id)
        {
            efClientes cliente = new efClientes();
            clsCatalogos<efClientes> helper = new clsCatalogos<efClientes>(App.SessionConexiones, App.SessionModeloSesion);
            cliente = helper.consultar(id);
            return cliente;
        }
        /// <summary>
        /// Looks up the permission id for a user name that is lowercased and has its quotes
        /// doubled, so ab'C becomes the condition Usuario ='ab''c'. Any error, including a null
        /// usuario, is swallowed and the empty string is returned.
        /// </summary>
        public string obtenerIdPermiso(string usuario)
        {
            string idPermiso = "";
            try
            {
                clsCatalogos<efPermisos> helper = new clsCatalogos<efPermisos>(App.SessionConexiones, App.SessionModeloSesion);
                string condicion = string.Format("Usuario ='{0}'", usuario.ToLower().Replace("'", "''"));
                idPermiso = helper.consultar("id", "permisos", condicion,"");
            }
            catch (Exception)
            {
            }
            return idPermiso;

        }
        /// <summary>
        /// Returns the branch id of the current user's permission row. As a side effect it loads
        /// that row into App.SessionPermisosUsuarioActual, which actualizarDocumentos and
        /// actualizarDesgloses read.
        /// </summary>
        public string obtenerIdSucursal()
        {
            string idSucursal = "";
            try
            {
                clsCatalogos<efPermisos> helper = new clsCatalogos<efPermisos>(App.SessionConexiones, App.SessionModeloSesion);
                // LIKE without wildcards, so the whole user name has to match; quotes are doubled
                // as in obtenerIdPermiso.
                string condicion = string.Format("Usuario LIKE '{0}'", App.SessionUsuarioActual?.Replace("'", "''"), StringComparison.OrdinalIgnoreCase);
                idSucursal = helper.consultar("idSucursal", "permisos", condicion,"");
                string idPermiso = helper.consultar("id", "permisos", condicion,"");
                App.SessionPermisosUsuarioActual = helper.consultar(idPermiso);
                // Falls back to an empty efPermisos so that later reads of its flags do not hit
                // null.
                if (App.SessionPermisosUsuarioActual == null)
                    App.SessionPermisosUsuarioActual = new efPermisos();

                                
            }
            catch (Exception)
            {
            }
            // If a lookup throws after idSucursal was set, the branch id is still returned while
            // App.SessionPermisosUsuarioActual keeps its earlier value.
            return idSucursal;

        }
        /// <summary>
        /// Finds the terminal whose MacAdress equals App.SessionDireccionMac, with quotes doubled;
        /// on any error the empty string comes back.
        /// </summary>
        public string obtenerIdTerminal()
        {
            string idterminal = "";
            try
            {
                clsCatalogos<efTerminales> helper = new clsCatalogos<efTerminales>(App.SessionConexiones, App.SessionModeloSesion);
                string condicion = string.Format("MacAdress = '{0}'", App.SessionDireccionMac?.Replace("'", "''"));
                idterminal = helper.consultar("id", "terminales", condicion,"");
            }
            catch (Exception)
            {
            }
            return idterminal;
        }
        /// <summary>
        /// No catch here: errors from the lookup, or a null result when NombreComercial is read,
        /// reach the caller.
        /// </summary>
        public string obtenerNombreEmpresa()
        {
            clsCuentasUsuarioEmpresas<efEmpresas> helper = new clsCuentasUsuarioEmpresas<efEmpresas>(App.SessionConexiones, App.SessionModeloSesion, true);
            efEmpresas empresa = helper.consultar(App.SessionModeloSesion.IdEmpresa);
            return empresa.NombreComercial;
        }
        public efProveedores obtenerProveedorSeleccionado(string id)
        {
            efProveedores proveedor = new efProveedores();
            clsCatalogos<efProveedores> helper = new clsCatalogos<efProveedores>(App.SessionConexiones, App.SessionModeloSesion);
            proveedor = helper.consultar(id);
            return proveedor;
        }
        /// <summary>
        /// Asks the API for a token on the calling thread; numeroLicencia defaults to the empty
        /// string.
        /// </summary>
        public string obtenerToken(string usuario, string contrasena, string numeroLicencia = "")
        {
            clsClienteApi<efUsuarios> helper = new clsClienteApi<efUsuarios>(App.SessionRutasApi);
            string token = helper.obtenerToken(usuario, contrasena, numeroLicencia);
            return token;
        }
        public async Task<string> obtenerTokenAsync(string usuario, string contrasena, string numeroLicencia = "")
        {
            string token = string.Empty;
            clsClienteApi<efUsuarios> clienteApi = new clsClienteApi<efUsuarios>(App.SessionRutasApi);
            // The blocking API call runs on a thread-pool thread, so a UI caller awaiting this
            // stays responsive. The token is written to the captured local and returned once the
            // task ends.
            await Task.Run(()=> {
                token = clienteApi.obtenerToken(usuario, contrasena,numeroLicencia);
            });
            return token;
        }
        /// <summary>
        /// The token for a download. When getting it fails, the error is logged and false is
        /// returned, so the caller skips its download instead of passing the error on.
        /// </summary>
        private bool obtenerTokenDescarga(string datos, out string ultimoToken)
        {
            try
            {
                ultimoToken = obtenerUltimoToken();
                return true;
            }
            catch (Exception e)
            {
                logger.Error("Error al obtener token de " + datos + "\t" + e.Message);
                ultimoToken = null;
                return false;
            }
        }
        /// <summary>
        /// Gets the latest token through clsCuentasUsuarioEmpresas. Before that it fills an empty
        /// user or password in the shared App.SessionModeloSesion from the current session values,
        /// which changes state that every helper built later reads.
        /// </summary>
        public string obtenerUltimoToken(string usuario = "", string contrasena = "")
        {

            // Only the empty string triggers the fill; a null user or password is left as it is.
            if (App.SessionModeloSesion.Usuario == "") App.SessionModeloSesion.Usuario = App.SessionUsuarioActual;
            if (App.SessionModeloSesion.Contrasena== "") App.SessionModeloSesion.Contrasena = App.SessionContrasenaActual;

            clsCuentasUsuarioEmpresas<efConfiguraciones> helper = new clsCuentasUsuarioEmpresas<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion, true);
            string token = helper.obtenerUltimoToken(App.SessionRutasApi);
            return token;
        }
        /// <summary>
        /// Reads the UltimoUsuario key with an empty value argument. There is no await, so the Task
        /// is already complete when it is returned.
        /// </summary>
        public async Task<string> obtenerUltimoUsuario()
        {
            var empresa = new clsCuentasUsuarioEmpresas<efConfiguraciones> ( App.SessionConexiones, App.SessionModeloSesion, true);
            return empresa.consultarConfiguracion("UltimoUsuario", "", false);
        }
        public async Task<string> obtenerUltimaMac()
        {
            var empresa = new clsCuentasUsuarioEmpresas<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion, true);
            return empresa.consultarConfiguracion("UltimaMac", "", false);
        }
        /// <summary>
        /// Synchronous reader of the key written by guardarUltimoUsuarioSincronizarMatriz, with no
        /// catch around the lookup.
        /// </summary>
        public string obtenerUltimoUsuarioSincronizacionMatriz()
        {
            clsCuentasUsuarioEmpresas<efConfiguraciones> helper = new clsCuentasUsuarioEmpresas<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion, true);
            return helper.consultarConfiguracion("UltimoUsuarioSincronizacionMatriz", "", false);
        }
        /// <summary>
        /// Saves the permissions locally as a one-item list through clsCatalogos.agregar. The fixed
        /// success message comes back whenever agregar does not throw.
        /// </summary>
        public async Task<string> registrarPermisos(string token, efPermisos permisos)
        {
            clsCatalogos<efPermisos> catalogos = new clsCatalogos<efPermisos>(App.SessionConexiones, App.SessionModeloSesion);
            List<efPermisos> lista = new List<efPermisos>();
            lista.Add(permisos);
            catalogos.agregar(lista);

            return "Permisos registrados correctamente";
        }
        /// <summary>
        /// Registers the terminal under App.SessionIdEmpresa through the API client and returns the
        /// string the client gives back.
        /// </summary>
        public string registrarTerminal(string token, efTerminales terminales)
        {
            clsClienteApi<efTerminales> helper = new clsClienteApi<efTerminales>(App.SessionRutasApi);
            return helper.registrarTerminal(token, App.SessionIdEmpresa, terminales);
        }
        /// <summary>
        /// Despite the Task return type, the API call runs on the caller's thread, unlike
        /// obtenerTokenAsync and registrarUsuario, which use Task.Run.
        /// </summary>
        public async Task<string> registrarTerminalAsync(string token, efTerminales terminales)
        {
            string resultado = string.Empty;
            clsClienteApi<efTerminales> clienteApi = new clsClienteApi<efTerminales>(App.SessionRutasApi);
            resultado = clienteApi.registrarTerminal(token, App.SessionIdEmpresa, terminales);

            return resultado;
        }
        /// <summary>
        /// Registers the user in a thread-pool task under the branch held in
        /// App.SessionModeloSesion.IdSucursal, so that branch must be set before calling.
        /// </summary>
        public async   Task<string> registrarUsuario(string token, efUsuarios nuevoUsuario)
        {
            string resultado = string.Empty;
            clsClienteApi<efUsuarios> clienteApi = new clsClienteApi<efUsuarios>(App.SessionRutasApi);
            await Task.Run(()=> {
                resultado = clienteApi.registrarUsuario(token, App.SessionModeloSesion.IdSucursal,nuevoUsuario);
            });
            
            
            
            return resultado;

        }

    }
}
