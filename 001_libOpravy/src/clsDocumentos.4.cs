using System.Collections.Generic;

namespace libOpravy
{
    public partial class clsDocumentos<T>
    {
        #region Servidor web
        /// <summary>
        /// Baja del servidor los renglones de esos documentos y los regresa como texto, igual que
        /// descargarDesglosesFacturarLocal.
        /// </summary>
        public string descargarDesglosesFacturar(List<string> ids, enumTablaDesglose tabla, bool encabezados, List<string> rutas)
        {
            descargarRenglones(clsHelpers.descripcionListadoEnum(tabla), obtenerUltimoToken(rutas), rutas, renglon => ids.Contains(((efDesglose)renglon).IdDocumento));
            return descargarDesglosesFacturarLocal(ids, tabla, encabezados);
        }
        #endregion
    }
}
