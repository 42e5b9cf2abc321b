using System;
using System.Globalization;

namespace libOpravy
{
    public static partial class clsHelpers
    {
        #region PLC
        /// <summary>
        /// Verdadero cuando la etiqueta del PLC se puede leer y su valor cumple el criterio ("=",
        /// "&lt;&gt;", "&gt;", "&lt;", "&gt;=", "&lt;=") frente al valor dado: como texto si la etiqueta es
        /// "String", como numero si no.
        /// </summary>
        public static bool validarEtiquetaPLC(modConexionPlc plc, modEtiquetaPlc etiqueta, string criterio, string valor)
        {
            string leido = clsPlc.leerEtiqueta(plc, etiqueta.Nombre);
            if (leido == null) return false;
            int comparacion = etiqueta.Tipo == "String"
                ? string.CompareOrdinal(leido, valor)
                : decimal.Parse(leido, CultureInfo.InvariantCulture).CompareTo(decimal.Parse(valor, CultureInfo.InvariantCulture));
            switch (criterio)
            {
                case "<>": return comparacion != 0;
                case ">": return comparacion > 0;
                case "<": return comparacion < 0;
                case ">=": return comparacion >= 0;
                case "<=": return comparacion <= 0;
                default: return comparacion == 0;
            }
        }
        #endregion
    }
}
