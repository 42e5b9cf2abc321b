namespace libOpravy
{
    public class efArticulos : efEntidad
    {
        public string Clasificacion { get; set; }
        public string ClaveProductosServicios { get; set; }
        public string Codigo { get; set; }
        public string CodigoBarras { get; set; }
        public string CodigosProveedor { get; set; }
        public string Descripcion { get; set; }
        public string EsquemaCodigoSeries { get; set; }
        public string Grupo { get; set; }
        public decimal Ieps { get; set; }
        public decimal Iva { get; set; }
        public decimal Precio1 { get; set; }
        public decimal Precio2 { get; set; }
        public decimal Precio3 { get; set; }
        public decimal Precio4 { get; set; }
        public string Tipo { get; set; }
        public decimal UltimoCosto { get; set; }
        public decimal UltimoCostoCaja { get; set; }
        public string UnidadCompraDefault { get; set; }
        public string UnidadMedida { get; set; }
        public bool VentaPorPesada { get; set; }
    }
}
