using System;
using System.ComponentModel;
using System.Reflection;

namespace libOpravy
{
    public static partial class clsHelpers
    {
        #region Fechas
        /// <summary>
        /// Fecha y hora actuales en la zona horaria indicada; sin zona, la hora local.
        /// </summary>
        public static DateTime DateNow(string zonaHoraria)
        {
            if (string.IsNullOrEmpty(zonaHoraria)) return DateTime.Now;
            return TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, zonaHoraria);
        }
        #endregion

        #region Enumeraciones
        /// <summary>
        /// Texto del atributo Description del valor ("01-Efectivo"), o su nombre si no lo tiene.
        /// </summary>
        public static string descripcionListadoEnum(Enum valor)
        {
            FieldInfo campo = valor.GetType().GetField(valor.ToString());
            DescriptionAttribute descripcion = campo?.GetCustomAttribute<DescriptionAttribute>();
            return descripcion?.Description ?? valor.ToString();
        }
        #endregion
    }
}
