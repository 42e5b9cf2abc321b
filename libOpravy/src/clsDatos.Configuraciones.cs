using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;

namespace libOpravy
{
    public partial class clsDatos<T> where T : efEntidad
    {
        #region Consultas
        /// <summary>
        /// El valor de campo en el primer renglon de la tabla que cumple la condicion, como texto
        /// ("" cuando no hay renglones).
        /// </summary>
        public string consultar(string campo, string tabla, string condicion, string orden)
        {
            string instruccionSql = "SELECT " + campo + " FROM Tabla." + tabla
                + (string.IsNullOrWhiteSpace(condicion) ? "" : " WHERE " + condicion)
                + (string.IsNullOrWhiteSpace(orden) ? "" : " ORDER BY " + orden);
            using (DbDataReader lector = datos<T>().lectura(instruccionSql))
                return lector.Read() ? Convert.ToString(lector[0], CultureInfo.InvariantCulture) : "";
        }
        /// <summary>
        /// Campos de un reporte, en el orden de su Id; el Id del reporte se compara sin importar
        /// mayusculas, como en SQL Server (hay campos guardados como ExcelCotizacion).
        /// </summary>
        protected List<efReportesCampos> camposReporte(string idReporte)
        {
            return consultarDonde<efReportesCampos>("reportescampos", c => c.IdReporte.ToLower() == idReporte.ToLower());
        }
        #endregion

        #region Configuraciones
        /// <summary>
        /// Id de la configuracion: con porUsuario se le agrega el usuario (el de la sesion si no
        /// se da otro), como "ventanaPrincipal" + "ana".
        /// </summary>
        private string idConfiguracion(string nombre, bool porUsuario, string usuario)
        {
            return porUsuario ? nombre + (string.IsNullOrEmpty(usuario) ? sesion.Usuario : usuario) : nombre;
        }
        public string consultarConfiguracion(string nombre)
        {
            return consultarConfiguracion(nombre, "");
        }
        /// <summary>
        /// El valor guardado convertido al tipo del valor predeterminado; sin configuracion, o con
        /// un valor que no se convierte, regresa el predeterminado.
        /// </summary>
        public X consultarConfiguracion<X>(string nombre, X valorPredeterminado, bool porUsuario = false, string usuario = null)
        {
            efConfiguraciones configuracion = datos<efConfiguraciones>().consultar(idConfiguracion(nombre, porUsuario, usuario));
            if (configuracion?.Valor == null) return valorPredeterminado;
            return convertirValor(configuracion.Valor, valorPredeterminado);
        }
        /// <summary>
        /// Igual, con el valor predeterminado escrito como texto (por ejemplo "ninguno" para un
        /// enum).
        /// </summary>
        public X consultarConfiguracion<X>(string nombre, string valorPredeterminado, bool porUsuario)
        {
            return consultarConfiguracion(nombre, convertirValor(valorPredeterminado, default(X)), porUsuario);
        }
        public bool consultarConfiguracion(string nombre, bool convertir, bool porUsuario = false, string usuario = null)
        {
            return consultarConfiguracion<bool>(nombre, convertir, porUsuario, usuario);
        }
        /// <summary>
        /// El registro guardado con el Id de configuracion; si no existe se guarda con el valor
        /// predeterminado, para que quien lo consulta pueda editarlo despues.
        /// </summary>
        public efConfiguraciones consultarConfiguracion(efConfiguraciones configuracion, string valorPredeterminado = "", string usuario = "", bool porUsuario = false)
        {
            clsAD<efConfiguraciones> bd = datos<efConfiguraciones>();
            configuracion.Id = idConfiguracion(configuracion.Id, porUsuario, usuario);
            efConfiguraciones guardada = bd.consultar(configuracion.Id);
            if (guardada != null) return guardada;
            configuracion.Valor = valorPredeterminado;
            if (configuracion.FechaCreacion == default) configuracion.FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria);
            bd.agregar(configuracion);
            return configuracion;
        }
        /// <summary>
        /// Guarda el valor como texto (numeros con punto decimal, enums por nombre); crea la
        /// configuracion si no existe.
        /// </summary>
        public void editarConfiguracion(string nombre, object valor, bool porUsuario = false)
        {
            clsAD<efConfiguraciones> bd = datos<efConfiguraciones>();
            string id = idConfiguracion(nombre, porUsuario, null);
            DateTime ahora = clsHelpers.DateNow(sesion.ZonaHoraria);
            efConfiguraciones configuracion = bd.consultar(id);
            bool nueva = configuracion == null;
            if (nueva) configuracion = new efConfiguraciones { Id = id, Dato = nombre, FechaCreacion = ahora, UsuarioCreacion = sesion.Usuario, Usuario = porUsuario ? sesion.Usuario : "" };
            configuracion.Valor = Convert.ToString(valor, CultureInfo.InvariantCulture) ?? "";
            configuracion.UsuarioModificacion = sesion.Usuario;
            configuracion.FechaModificacion = ahora;
            if (nueva) bd.agregar(configuracion);
            else bd.editar(configuracion, false);
        }
        private static X convertirValor<X>(string texto, X valorPredeterminado)
        {
            try
            {
                Type tipo = Nullable.GetUnderlyingType(typeof(X)) ?? typeof(X);
                if (tipo.IsEnum) return (X)Enum.Parse(tipo, texto, true);
                return (X)Convert.ChangeType(texto, tipo, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return valorPredeterminado;
            }
        }
        #endregion
    }
}
