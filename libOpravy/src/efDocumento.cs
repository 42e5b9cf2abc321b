using System;

namespace libOpravy
{
    /// <summary>
    /// Encabezado de documento. Una sola clase para todas las tablas documento&lt;tipo&gt;: NombreTabla
    /// dice el tipo ("venta", "compra"...) y con el la tabla; las clases derivadas no agregan
    /// columnas, asi que cualquier tabla de documentos tiene las mismas. Estatus: -1 en captura,
    /// 1 guardado, 0 eliminado.
    /// </summary>
    public class efDocumento : efEntidad
    {
        public decimal Abono { get; set; }
        public decimal Cambio { get; set; }
        public string CodigoFormaPago { get; set; } = "";
        public string CodigoMoneda { get; set; } = "";
        public string CodigoPostal { get; set; } = "";
        public string CondicionPago { get; set; } = "";
        public string Correo { get; set; } = "";
        public decimal Descuento { get; set; }
        public string DesglosarPrecio { get; set; } = "";
        public DateTime FechaDocumento { get; set; }
        public string Folio { get; set; } = "";
        public string FormaPago { get; set; } = "";
        public string IdCorteCaja { get; set; } = "";
        /// <summary>Documento de cotizacion o requisicion del que viene (o al que paga un pago).</summary>
        public string IdCotizacionRequisicion { get; set; } = "";
        public string IdEmpresa { get; set; } = "";
        public string IdFactura { get; set; } = "";
        /// <summary>Documento de venta o compra del que viene (o al que paga un pago).</summary>
        public string IdVentaCompra { get; set; } = "";
        public decimal Importe { get; set; }
        public string NombreEmpresa { get; set; } = "";
        public string NombreTabla { get; set; } = "";
        public string NombreValidacion { get; set; } = "";
        public string Observaciones { get; set; } = "";
        public string Pais { get; set; } = "";
        public int PrecioPreferente { get; set; }
        public decimal Saldo { get; set; }
        public decimal SubTotal { get; set; }
        public decimal TipoCambio { get; set; }
        public decimal Total { get; set; }
        public decimal TotalRecibido { get; set; }
    }
}
