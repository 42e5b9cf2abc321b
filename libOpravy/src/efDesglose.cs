namespace libOpravy
{
    /// <summary>
    /// Renglon de documento. Una sola clase para todas las tablas desglose&lt;tipo&gt;, elegida por
    /// NombreTabla como en efDocumento. Lo capturado (CantidadCapturada, PrecioCapturado con
    /// impuestos, DescuentoCapturado en porcentaje) da los importes; ValorIva, ValorIeps,
    /// ValorIvaRetenido, ValorIepsRetenido y ValorIsr son tasas en porcentaje.
    /// </summary>
    public class efDesglose : efEntidad
    {
        public decimal BaseIeps { get; set; }
        public decimal BaseIva { get; set; }
        public decimal Cantidad { get; set; }
        public decimal CantidadCapturada { get; set; }
        public string ClaveProductosServicios { get; set; } = "";
        public string CodigoArticulo { get; set; } = "";
        public string CodigoBarras { get; set; } = "";
        public string CodigosProveedor { get; set; } = "";
        public string Comentarios { get; set; } = "";
        public decimal Costo { get; set; }
        public string Descripcion { get; set; } = "";
        public string DescripcionExtensa { get; set; } = "";
        public decimal Descuento { get; set; }
        public decimal DescuentoCapturado { get; set; }
        public string IdArticulo { get; set; } = "";
        public string IdDocumento { get; set; } = "";
        public string IdMedico { get; set; } = "";
        public decimal Ieps { get; set; }
        public decimal IepsRetenido { get; set; }
        public decimal Importe { get; set; }
        public string InformacionReceta { get; set; } = "";
        /// <summary>Existencia del articulo antes de aplicar un conteo de inventario.</summary>
        public decimal InventarioInicial { get; set; }
        public decimal InventarioFinal { get; set; }
        public decimal Isr { get; set; }
        public decimal Iva { get; set; }
        public decimal IvaRetenido { get; set; }
        public string NombreTabla { get; set; } = "";
        public string ObjetoImpuesto { get; set; } = "";
        public decimal PiezasPorCaja { get; set; }
        public decimal PrecioCapturado { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal Puntos { get; set; }
        public decimal Total { get; set; }
        public string UnidadCapturada { get; set; } = "";
        public string UnidadMedida { get; set; } = "";
        public string UsuarioCreacion { get; set; } = "";
        public string UsuarioModificacion { get; set; } = "";
        public decimal Validados { get; set; }
        public decimal ValorIeps { get; set; }
        public decimal ValorIepsRetenido { get; set; }
        public decimal ValorIsr { get; set; }
        public decimal ValorIva { get; set; }
        public decimal ValorIvaRetenido { get; set; }
    }
}
