using System;
using System.Collections.Generic;
using System.Data.Common;

namespace libOpravy
{
    /// <summary>
    /// Base de las clases de datos que se construyen con las conexiones de la sesion (catalogos,
    /// documentos, cuentas). Las conexiones llegan encriptadas; Usuario, con el IdEmpresa de la
    /// sesion, elige la base de la empresa.
    /// </summary>
    public partial class clsDatos<T> where T : efEntidad
    {
        protected readonly List<modConexiones> conexiones;
        protected readonly modSesion sesion;
        /// <summary>Cadena de conexion de la base de la empresa.</summary>
        protected readonly string cadenaConexion;

        public clsDatos(List<modConexiones> conexionesEncriptadas, modSesion sesion)
        {
            conexiones = clsHelpers.desencriptarConexiones(conexionesEncriptadas);
            this.sesion = sesion ?? new modSesion();
            cadenaConexion = cadenaEmpresa(conexiones[0], this.sesion.IdEmpresa);
        }

        #region Conexion
        /// <summary>
        /// La base de la empresa: la cadena guardada (encriptada) en empresas.ConexionBD de la base
        /// de cuentas cuando la empresa la tiene; si no, la cadena Usuario.
        /// </summary>
        internal static string cadenaEmpresa(modConexiones conexion, string idEmpresa)
        {
            if (string.IsNullOrEmpty(idEmpresa)) idEmpresa = conexion.IdEmpresa;
            if (string.IsNullOrEmpty(idEmpresa) || string.IsNullOrEmpty(conexion.Admin) || conexion.Admin == conexion.Usuario)
                return conexion.Usuario;
            efEmpresas empresa = new clsAD<efEmpresas>(clsADCuentas.abrir(conexion.Admin), null).consultar(idEmpresa);
            return string.IsNullOrEmpty(empresa?.ConexionBD) ? conexion.Usuario : clsHelpers.desEncriptarAES(empresa.ConexionBD);
        }
        protected clsAD<X> datos<X>() where X : efEntidad
        {
            return datos<X>(clsADConexion.tablaDeEntidad(typeof(X)));
        }
        protected clsAD<X> datos<X>(string nombreTabla) where X : efEntidad
        {
            return new clsAD<X>(cadenaDeTabla(nombreTabla), sesion, nombreTabla);
        }
        /// <summary>
        /// Crea la tabla cuando falta, con la entidad que la guarda.
        /// </summary>
        protected void asegurarTabla(string nombre)
        {
            Type tipo = entidadDeTabla(nombre);
            if (tipo == null || (tipo != typeof(efDocumento) && tipo != typeof(efDesglose) && tipo != typeof(efDocumentoCfdi) && clsADConexion.tablaDeEntidad(tipo) != nombre.ToLower())) return;
            using (DbConnection conexion = clsADConexion.abrirConexion(cadenaConexion))
                ((IDisposable)Activator.CreateInstance(typeof(clsADContexto<>).MakeGenericType(tipo), conexion, nombre.ToLower())).Dispose();
        }
        #endregion

        #region Catalogo
        public string agregar(T entidad)
        {
            return agregar(entidad, clsADConexion.tablaDeEntidad(typeof(T)));
        }
        /// <summary>
        /// Inserta el registro en la tabla y regresa su Id; sin Id se le da el siguiente
        /// consecutivo de seis digitos.
        /// </summary>
        public string agregar(T entidad, string tabla)
        {
            clsAD<T> ad = datos<T>(tabla);
            if (string.IsNullOrEmpty(entidad.Id)) entidad.Id = siguienteId(ad, tabla);
            DateTime ahora = clsHelpers.DateNow(sesion.ZonaHoraria);
            if (entidad.FechaCreacion == default) entidad.FechaCreacion = ahora;
            entidad.FechaModificacion = ahora;
            ad.agregar(entidad);
            return entidad.Id;
        }
        public void agregar(List<T> entidades)
        {
            foreach (T entidad in entidades) agregar(entidad);
        }
        public void editar(T entidad)
        {
            entidad.FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria);
            datos<T>().editar(entidad, false);
        }
        public void editar(List<T> entidades)
        {
            foreach (T entidad in entidades) editar(entidad);
        }
        public void eliminar(T entidad)
        {
            datos<T>().eliminar(entidad.Id);
        }
        public T consultar(string id)
        {
            return datos<T>().consultar(id);
        }
        /// <summary>
        /// Los registros de la tabla que cumplen la condicion SQL, en el orden dado (ambos pueden
        /// ir vacios).
        /// </summary>
        public List<T> consultar(string tabla, string condicion, string orden)
        {
            string instruccionSql = "SELECT * FROM Tabla." + (string.IsNullOrEmpty(tabla) ? clsADConexion.tablaDeEntidad(typeof(T)) : tabla)
                + (string.IsNullOrWhiteSpace(condicion) ? "" : " WHERE " + condicion)
                + (string.IsNullOrWhiteSpace(orden) ? "" : " ORDER BY " + orden);
            return datos<T>(string.IsNullOrEmpty(tabla) ? clsADConexion.tablaDeEntidad(typeof(T)) : tabla.ToLower()).consultarSql(instruccionSql);
        }
        public void escribir(string instruccionSql)
        {
            datos<T>().escritura(instruccionSql);
        }
        /// <summary>
        /// El mayor Id numerico de la tabla mas uno, con seis digitos (la consulta por Id crea la
        /// tabla cuando falta).
        /// </summary>
        protected static string siguienteId<X>(clsAD<X> ad, string tabla) where X : efEntidad
        {
            long mayor = 0;
            ad.consultar("");
            using (DbDataReader lector = ad.lectura("SELECT Id FROM Tabla." + tabla))
                while (lector.Read())
                    if (long.TryParse(Convert.ToString(lector[0]), out long numero) && numero > mayor) mayor = numero;
            return (mayor + 1).ToString("000000");
        }
        #endregion
    }
}
