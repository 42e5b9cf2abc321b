using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace libOpravy
{
    /// <summary>
    /// Catalogos de la base de cuentas (usuarios, empresas, licencias): inicio de sesion local,
    /// activacion de licencias y la sincronizacion de su tabla con el servidor web.
    /// </summary>
    public class clsCatalogosCuentas<T> : clsDatos<T> where T : efEntidad
    {
        private static readonly Regex tablaReporte = new Regex(@"\bFROM\s+(?:Tabla\.)?(\w+)", RegexOptions.IgnoreCase);

        public clsCatalogosCuentas(List<modConexiones> conexionesEncriptadas, modSesion sesion) : base(conexionesEncriptadas, sesion)
        {
        }

        protected override string[] tablasSincronizadas()
        {
            return new[] { clsADConexion.tablaDeEntidad(typeof(T)) };
        }
        /// <summary>
        /// Sus configuraciones (el ultimo usuario) van en la base de cuentas, la misma antes y
        /// despues de iniciar sesion en una empresa con base propia.
        /// </summary>
        protected override string cadenaDeTabla(string tabla)
        {
            return tabla == "configuraciones" && !string.IsNullOrEmpty(conexiones[0].Admin) ? clsADCuentas.abrir(conexiones[0].Admin) : base.cadenaDeTabla(tabla);
        }

        #region Sesion
        /// <summary>
        /// La sesion del usuario cuyas credenciales guardadas coinciden. Si no hay ninguno, se
        /// descargan los usuarios del servidor con esas credenciales y se busca otra vez; si el
        /// servidor falla o sigue sin coincidir, se niega con un mensaje.
        /// </summary>
        public modSesion iniciarSesionLocal(string usuario, string contrasena, List<string> rutas)
        {
            efUsuarios encontrado = usuarioLocal(usuario, contrasena, false);
            if (encontrado == null)
            {
                try
                {
                    string token = new clsClienteApi<efUsuarios>(rutas).obtenerToken(usuario, contrasena, sesion.NumeroLicencia);
                    descargar("usuarios", token, rutas);
                    encontrado = usuarioLocal(usuario, contrasena, false);
                }
                catch (Exception)
                {
                }
            }
            if (encontrado == null) throw new Exception("Usuario o contraseña incorrectos");
            return new modSesion
            {
                Usuario = encontrado.Usuario,
                Contrasena = contrasena,
                IdEmpresa = encontrado.IdEmpresa,
                IdSucursal = sesion.IdSucursal,
                IdTerminal = "",
                NumeroLicencia = encontrado.NumeroLicencia,
                ZonaHoraria = sesion.ZonaHoraria
            };
        }
        #endregion

        #region Licencias
        /// <summary>
        /// Activa la licencia en el servidor y, si el servidor la acepta, la guarda en la base de
        /// cuentas. Una negativa del servidor se lanza como excepcion.
        /// </summary>
        public void activarLicencia(efLicencias licencia, string token, List<string> rutas)
        {
            new clsClienteApi<efLicencias>(rutas).activarLicencia(token, licencia);
            if (string.IsNullOrEmpty(licencia.Id)) licencia.Id = licencia.NumeroLicencia;
            licencia.FechaCreacion = licencia.FechaModificacion = licencia.FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria);
            datos<efLicencias>().agregar(licencia);
        }
        #endregion

        #region Sincronizar
        /// <summary>
        /// Descarga del servidor los renglones de la tabla del reporte que contienen el texto
        /// buscado.
        /// </summary>
        public void sincronizar(efReportes reporte, string busqueda, bool _esBaseDatosGeneral, List<string> rutas)
        {
            string tabla = tablaReporte.Match(reporte.InstruccionSql).Groups[1].Value;
            descargarBusqueda(tabla, obtenerUltimoToken(rutas), rutas, busqueda);
        }
        #endregion
    }
}
