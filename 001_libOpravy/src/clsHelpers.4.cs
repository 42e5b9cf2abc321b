using System;

namespace libOpravy
{
    public static partial class clsHelpers
    {
        #region Identificadores
        /// <summary>
        /// Identificador unico nuevo, en 32 digitos hexadecimales sin guiones.
        /// </summary>
        public static string crearGUID()
        {
            return Guid.NewGuid().ToString("N");
        }
        #endregion
    }
}
