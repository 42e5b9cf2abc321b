using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace libOpravy
{
    /// <summary>
    /// Cuentas de la empresa: empresas, usuarios y terminales en la base de cuentas; permisos,
    /// sucursales y configuraciones en la base de la empresa (la regla de esquemas de
    /// clsADContexto). Su descarga inicial y su sincronizacion son las de esas tablas.
    /// </summary>
    public class clsCuentasUsuarioEmpresas<T> : clsDatos<T> where T : efEntidad
    {
        private static readonly string[] tablasEmpresa = { "permisos", "sucursales", "terminales", "usuarios" };

        public clsCuentasUsuarioEmpresas(List<modConexiones> conexionesEncriptadas, modSesion sesion) : base(conexionesEncriptadas, sesion)
        {
        }
        public clsCuentasUsuarioEmpresas(List<modConexiones> conexionesEncriptadas, modSesion sesion, bool _opcion) : base(conexionesEncriptadas, sesion)
        {
        }

        protected override string[] tablasSincronizadas()
        {
            return tablasEmpresa;
        }

        #region Catalogo
        public efEmpresas consultarEmpresa(string idEmpresa)
        {
            return datos<efEmpresas>().consultar(idEmpresa);
        }
        public efSucursales consultarSucursal(string idSucursal)
        {
            return datos<efSucursales>().consultar(idSucursal);
        }
        public efPermisos consultarPermiso(string idPermiso)
        {
            return datos<efPermisos>().consultar(idPermiso);
        }
        /// <summary>
        /// El Id de la terminal activa registrada con esa direccion de red, o "" si no hay.
        /// </summary>
        public string consultarIdTerminalRegistrada(string direccion)
        {
            return consultarDonde<efTerminales>("terminales", terminal => terminal.MacAdress == direccion && terminal.Estatus == 1).FirstOrDefault()?.Id ?? "";
        }
        #endregion

        #region Usuarios y permisos
        /// <summary>
        /// El usuario de la empresa de la sesion con esas credenciales; si no coinciden, se niega
        /// con un mensaje.
        /// </summary>
        public efUsuarios usuarioAutenticado(string usuario, string contrasena)
        {
            return usuarioLocal(usuario, contrasena, true) ?? throw new Exception("Usuario o contraseña incorrectos");
        }
        /// <summary>
        /// "1" si el permiso (nombre de una de las banderas de efPermisos, en cualquier caso de
        /// letra: las pantallas piden "clientesmodificar" y "ClientesModificar") esta concedido al
        /// usuario, "0" si no, si el usuario no tiene permisos o si el permiso no existe.
        /// </summary>
        public string verificarPermiso(string nombrePermiso, string usuario)
        {
            string nombre = (usuario ?? "").Trim().ToLower();
            efPermisos permisos = consultarDonde<efPermisos>("permisos", renglon => renglon.Usuario.ToLower() == nombre && renglon.Estatus == 1).FirstOrDefault();
            PropertyInfo bandera = typeof(efPermisos).GetProperty(nombrePermiso ?? "", BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
            return permisos != null && bandera?.PropertyType == typeof(bool) && (bool)bandera.GetValue(permisos) ? "1" : "0";
        }
        #endregion

        #region Servidor web
        /// <summary>
        /// Descarga la tabla dada con la entidad del primer argumento.
        /// </summary>
        public void descargar<X>(X _entidad, string token, List<string> rutas, string tabla) where X : efEntidad
        {
            descargar(tabla, token, rutas);
        }
        #endregion
    }
}
