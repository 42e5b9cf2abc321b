using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;

namespace libOpravy
{
    /// <summary>
    /// Subida y descarga de renglones con el servidor web. Un renglon esta pendiente de subir
    /// cuando su FechaModificacion es mayor que su FechaSincronizacion; al subirlo o descargarlo
    /// las dos quedan iguales. FechaActualizacion es la hora del servidor en que el renglon llego a
    /// el, y la descarga pide solo lo que cambio despues de la mayor de los renglones que bajaron
    /// del servidor: en ellos es posterior a su FechaSincronizacion; en los que se crean aqui (los
    /// que siembra la actualizacion, los capturados) no lo es.
    /// </summary>
    public partial class clsDatos<T>
    {
        #region Base de cuentas
        /// <summary>
        /// La base donde vive la tabla, con la regla de esquemas de clsADContexto: las tablas de
        /// cuentas en la base Admin, las demas en la de la empresa.
        /// </summary>
        protected virtual string cadenaDeTabla(string tabla)
        {
            string admin = conexiones[0].Admin;
            if (string.IsNullOrEmpty(admin) || Array.IndexOf(clsADContexto<efEntidad>.tablasCuentas, tabla.ToLower()) < 0) return cadenaConexion;
            return clsADCuentas.abrir(admin);
        }
        #endregion

        #region Tablas
        private static readonly JsonSerializerOptions opcionesJson = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        private static readonly (string tabla, Type tipo)[] entidades = typeof(efEntidad).Assembly.GetTypes()
            .Where(tipo => tipo.IsSubclassOf(typeof(efEntidad)) && tipo.Namespace == typeof(efEntidad).Namespace)
            .Select(tipo => (clsADConexion.tablaDeEntidad(tipo), tipo)).ToArray();
        private static readonly string[] tiposDocumento = { "requisicion", "cotizacion", "compra", "venta", "solicitudentrada", "entrada", "solicitudsalida", "salida", "inventario", "facturacompra", "facturaventa", "rechazo", "devolucion", "pago", "cobro" };
        private static readonly string[] tablasDocumentos = tiposDocumento.Select(tipo => "documento" + tipo)
            .Concat(clsHelpers.tiposCfdi.Select(tipo => "documentocfdi" + tipo)).ToArray();
        private static readonly string[] tablasDesgloses = tiposDocumento.Select(tipo => "desglose" + tipo).ToArray();
        private static readonly string[] tablasCatalogos = { "configuraciones", "articulos", "clientes", "proveedores", "reportes", "reportescampos", "promociones", "validaciones" };

        /// <summary>
        /// La entidad que guarda una tabla: las de documentos, datos CFDI y desgloses se leen con
        /// su clase base (como las guarda clsDocumentos); las demas con la clase cuya tabla es ese
        /// nombre, en plural ("Cliente") o al inicio del nombre ("ArticulosDBF"), la mas larga.
        /// null si no hay ninguna.
        /// </summary>
        protected static Type entidadDeTabla(string tabla)
        {
            tabla = tabla.ToLower();
            if (tabla.StartsWith("documentocfdi")) return typeof(efDocumentoCfdi);
            if (tabla.StartsWith("documento")) return typeof(efDocumento);
            if (tabla.StartsWith("desglose")) return typeof(efDesglose);
            return entidades.Where(e => e.tabla == tabla + "s" || e.tabla == tabla + "es" || tabla.StartsWith(e.tabla))
                .OrderByDescending(e => e.tabla.Length).Select(e => e.tipo).FirstOrDefault();
        }
        /// <summary>
        /// Las tablas que sincronizan los miembros sin tabla: las de documentos para las clases de
        /// documentos y las de catalogos para las demas.
        /// </summary>
        protected virtual string[] tablasSincronizadas()
        {
            return typeof(efDocumento).IsAssignableFrom(typeof(T)) || typeof(efDesglose).IsAssignableFrom(typeof(T))
                ? tablasDocumentos.Concat(tablasDesgloses).ToArray() : tablasCatalogos;
        }
        /// <summary>
        /// Los renglones de la tabla que cumplen la condicion, en el orden de su Id (la consulta
        /// parametrizada de EF).
        /// </summary>
        protected List<X> consultarDonde<X>(string tabla, Expression<Func<X, bool>> condicion) where X : efEntidad
        {
            return clsADContexto<X>.usar(cadenaDeTabla(tabla), tabla, bd => bd.Set<X>().AsNoTracking().Where(condicion).OrderBy(x => x.Id).ToList());
        }
        #endregion

        #region Token
        /// <summary>
        /// Pide al servidor un token con el usuario, la contrasena y la licencia de la sesion.
        /// </summary>
        public string obtenerUltimoToken(List<string> rutas)
        {
            return new clsClienteApi<efUsuarios>(rutas).obtenerToken(sesion.Usuario, sesion.Contrasena, sesion.NumeroLicencia);
        }
        #endregion

        #region Usuarios
        /// <summary>
        /// El usuario activo con ese nombre (sin importar mayusculas ni espacios) y esa contrasena,
        /// de la empresa de la sesion cuando deLaEmpresa; null si no hay.
        /// </summary>
        protected efUsuarios usuarioLocal(string usuario, string contrasena, bool deLaEmpresa)
        {
            string nombre = (usuario ?? "").Trim().ToLower();
            string idEmpresa = deLaEmpresa ? sesion.IdEmpresa ?? "" : "";
            return consultarDonde<efUsuarios>("usuarios", renglon => renglon.Usuario.ToLower() == nombre && renglon.Contrasena == contrasena && renglon.Estatus == 1
                && (idEmpresa == "" || renglon.IdEmpresa == idEmpresa)).FirstOrDefault();
        }
        #endregion

        #region Subir y descargar
        public void descargar(string tabla, string token, List<string> rutas)
        {
            porTipo(nameof(descargarTabla), tabla, token, rutas, null, null);
        }
        protected void descargarRenglones(string tabla, string token, List<string> rutas, Func<efEntidad, bool> filtro)
        {
            porTipo(nameof(descargarTabla), tabla, token, rutas, null, filtro);
        }
        protected void descargarBusqueda(string tabla, string token, List<string> rutas, string busqueda)
        {
            porTipo(nameof(descargarTabla), tabla, token, rutas, busqueda ?? "", null);
        }
        /// <summary>
        /// Descarga del servidor los renglones de los documentos dados (por Id, o por Folio con
        /// porFolio) y sus desgloses.
        /// </summary>
        public void descargar(List<string> ids, enumDocumento documento, List<string> rutas, bool porFolio, bool _opcion)
        {
            string token = obtenerUltimoToken(rutas);
            string tipo = clsHelpers.tipoDocumento(documento);
            HashSet<string> idsDocumentos = new HashSet<string>();
            descargarRenglones("documento" + tipo, token, rutas, renglon =>
            {
                bool pedido = porFolio ? ids.Contains(((efDocumento)renglon).Folio) : ids.Contains(renglon.Id);
                if (pedido) idsDocumentos.Add(renglon.Id);
                return pedido;
            });
            descargarRenglones("desglose" + tipo, token, rutas, renglon => idsDocumentos.Contains(((efDesglose)renglon).IdDocumento));
        }
        /// <summary>
        /// Sube el documento y sus desgloses (los pendientes de cada tabla que le pertenecen).
        /// </summary>
        public void subirDocumentoIndividual(string id, enumDocumento documento, enumDocumento desglose, List<string> rutas, string token)
        {
            porTipo(nameof(subirTabla), "documento" + clsHelpers.tipoDocumento(documento), token, rutas, null, renglon => renglon.Id == id);
            porTipo(nameof(subirTabla), "desglose" + clsHelpers.tipoDocumento(desglose), token, rutas, null, renglon => ((efDesglose)renglon).IdDocumento == id);
        }
        /// <summary>
        /// Sube los documentos dados y sus desgloses, cada uno a las tablas de su NombreTabla.
        /// </summary>
        public void subirDocumentos(List<efDocumento> documentos, List<T> desgloses, string token, List<string> rutas)
        {
            clsClienteApi<efDocumento> api = new clsClienteApi<efDocumento>(rutas);
            foreach (efDocumento documento in documentos)
            {
                string tipo = documento.NombreTabla.ToLower();
                List<efDocumento> encabezado = new List<efDocumento> { documento };
                List<T> renglones = desgloses.Where(renglon => (renglon as efDesglose)?.IdDocumento == documento.Id).ToList();
                api.subir(token, "documento" + tipo, encabezado);
                api.subir(token, "desglose" + tipo, renglones);
                marcarSincronizados("documento" + tipo, encabezado);
                marcarSincronizados("desglose" + tipo, renglones);
            }
        }
        public void descargarUltimosDocumentos(string token, List<string> rutas)
        {
            foreach (string tabla in tablasDocumentos) descargar(tabla, token, rutas);
        }
        public void descargarUltimosDesgloses(string token, List<string> rutas)
        {
            foreach (string tabla in tablasDesgloses) descargar(tabla, token, rutas);
        }
        #endregion

        #region Sincronizar
        /// <summary>
        /// Sube lo pendiente y descarga lo nuevo de cada tabla de la clase. Los errores del
        /// servidor se informan por el progreso y no detienen las demas tablas.
        /// </summary>
        public void sincronizar(List<string> rutas, IProgress<string> progreso)
        {
            transferir(rutas, progreso, true, true);
        }
        public void sincronizarSubir(List<string> rutas, IProgress<string> progreso)
        {
            transferir(rutas, progreso, true, false);
        }
        /// <summary>
        /// Descarga las tablas de la clase; regresa false si el servidor fallo en alguna.
        /// </summary>
        public bool descargaInicial(List<string> rutas, IProgress<string> progreso)
        {
            return transferir(rutas, progreso, false, true);
        }
        private bool transferir(List<string> rutas, IProgress<string> progreso, bool subir, bool descargar)
        {
            string token;
            try
            {
                token = obtenerUltimoToken(rutas);
            }
            catch (Exception ex)
            {
                progreso?.Report("No se pudo obtener el token del servidor: " + ex.Message);
                return false;
            }
            bool completo = true;
            foreach (string tabla in tablasSincronizadas())
            {
                try
                {
                    progreso?.Report("Sincronizando " + tabla);
                    if (subir) porTipo(nameof(subirTabla), tabla, token, rutas, null, null);
                    if (descargar) porTipo(nameof(descargarTabla), tabla, token, rutas, null, null);
                }
                catch (Exception ex)
                {
                    completo = false;
                    progreso?.Report("Error al sincronizar " + tabla + ": " + ex.Message);
                }
            }
            return completo;
        }
        #endregion

        #region Transferencia por tabla
        /// <summary>
        /// Llama a descargarTabla o subirTabla con la entidad de la tabla.
        /// </summary>
        private void porTipo(string metodo, string tabla, string token, List<string> rutas, string busqueda, Func<efEntidad, bool> filtro)
        {
            tabla = tabla.ToLower();
            typeof(clsDatos<T>).GetMethod(metodo, BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(entidadDeTabla(tabla) ?? typeof(T))
                .Invoke(this, BindingFlags.DoNotWrapExceptions, null, new object[] { tabla, token, rutas, busqueda, filtro }, null);
        }
        /// <summary>
        /// Guarda los renglones nuevos o cambiados del servidor (todos los que coinciden cuando hay
        /// busqueda); un renglon local pendiente de subir no se reemplaza.
        /// </summary>
        private void descargarTabla<X>(string tabla, string token, List<string> rutas, string busqueda, Func<efEntidad, bool> filtro) where X : efEntidad
        {
            string cadena = cadenaDeTabla(tabla);
            DateTime? desde = null;
            if (busqueda == null && filtro == null)
                desde = clsADContexto<X>.usar(cadena, tabla, bd => bd.Set<X>().Where(renglon => renglon.FechaActualizacion > renglon.FechaSincronizacion).Max(renglon => (DateTime?)renglon.FechaActualizacion));
            List<X> renglones = JsonSerializer.Deserialize<List<X>>(new clsClienteApi<X>(rutas).descargar(token, tabla, desde, busqueda), opcionesJson);
            clsAD<X> datosTabla = new clsAD<X>(cadena, sesion, tabla);
            foreach (X renglon in renglones.Where(renglon => filtro == null || filtro(renglon)))
            {
                X local = datosTabla.consultar(renglon.Id);
                if (local != null && local.FechaModificacion > local.FechaSincronizacion) continue;
                renglon.FechaSincronizacion = renglon.FechaModificacion;
                if (local == null) datosTabla.agregar(renglon);
                else datosTabla.editar(renglon, false);
            }
        }
        /// <summary>
        /// Sube los renglones pendientes de la tabla y los marca como sincronizados.
        /// </summary>
        private void subirTabla<X>(string tabla, string token, List<string> rutas, string _busqueda, Func<efEntidad, bool> filtro) where X : efEntidad
        {
            List<X> pendientes = consultarDonde<X>(tabla, renglon => renglon.FechaModificacion > renglon.FechaSincronizacion)
                .Where(renglon => filtro == null || filtro(renglon)).ToList();
            if (pendientes.Count == 0) return;
            new clsClienteApi<X>(rutas).subir(token, tabla, pendientes);
            marcarSincronizados(tabla, pendientes);
        }
        private void marcarSincronizados<X>(string tabla, List<X> renglones) where X : efEntidad
        {
            clsAD<X> datosTabla = new clsAD<X>(cadenaDeTabla(tabla), sesion, tabla);
            foreach (X renglon in renglones)
            {
                renglon.FechaSincronizacion = renglon.FechaModificacion;
                datosTabla.editar(renglon, false);
            }
        }
        #endregion
    }

    /// <summary>
    /// Bases de cuentas ya abiertas por este proceso.
    /// </summary>
    internal static class clsADCuentas
    {
        private static readonly HashSet<string> abiertas = new HashSet<string>();

        /// <summary>
        /// La primera vez que el proceso abre una base de cuentas crea sus tablas y la pone al dia.
        /// </summary>
        internal static string abrir(string cadena)
        {
            lock (abiertas)
            {
                if (abiertas.Contains(cadena)) return cadena;
                using (clsADConexionCuentas bd = new clsADConexionCuentas(cadena, "TorlaVex")) { }
                new clsADActualizaciones(cadena, new modSesion()).ejecutarActualizacionCuentas();
                abiertas.Add(cadena);
            }
            return cadena;
        }
    }
}
