using System;

namespace libOpravy
{
    public static partial class clsHelpers
    {
        #region Documentos
        /// <summary>
        /// Tipos con datos CFDI propios (tablas documentocfdi&lt;tipo&gt;).
        /// </summary>
        internal static readonly string[] tiposCfdi = { "facturaventa", "facturacompra", "rechazo", "cobro" };
        /// <summary>
        /// Tipos del lado del proveedor: se pagan con pagos; los demas son del cliente y se cobran.
        /// </summary>
        private static readonly string[] tiposProveedor = { "requisicion", "compra", "solicitudentrada", "entrada", "inventario", "facturacompra", "rechazo", "pago" };

        public static bool esDocumentoCfdi(enumDocumento documento)
        {
            return esDocumentoCfdi(documento.ToString());
        }
        /// <summary>
        /// Acepta un valor de enumDocumento o un tipo guardado en NombreTabla.
        /// </summary>
        public static bool esDocumentoCfdi(string documento)
        {
            return Array.IndexOf(tiposCfdi, tipoDocumento(documento)) >= 0;
        }
        public static bool esDocumentoCliente(enumDocumento documento)
        {
            return esDocumentoCliente(documento.ToString());
        }
        internal static bool esDocumentoCliente(string documento)
        {
            return Array.IndexOf(tiposProveedor, tipoDocumento(documento)) < 0;
        }
        /// <summary>
        /// El tipo de documento ("venta", "compra"...) que guarda un valor de enumDocumento.
        /// </summary>
        internal static string tipoDocumento(enumDocumento documento)
        {
            return descripcionListadoEnum(documento);
        }
        /// <summary>
        /// El tipo de documento de un nombre: un valor de enumDocumento en cualquier caso de letra
        /// ("Ventas", "venta") o, si no lo es, el nombre mismo en minusculas.
        /// </summary>
        internal static string tipoDocumento(string documento)
        {
            if (string.IsNullOrEmpty(documento)) return "";
            return Enum.TryParse(documento, true, out enumDocumento valor) ? tipoDocumento(valor) : documento.ToLower();
        }
        #endregion
    }
}
