using System;

namespace libOpravy
{
    public class efArticulos : efEntidad
    {
        public string Adicional1 { get; set; }
        public string Adicional2 { get; set; }
        public string Adicional3 { get; set; }
        public string Adicional4 { get; set; }
        public string Adicional5 { get; set; }
        public DateTime CaducidadMasAntigua { get; set; }
        public DateTime CaducidadMasReciente { get; set; }
        public string Clasificacion { get; set; }
        public string ClaveProductosServicios { get; set; }
        public string Codigo { get; set; }
        public string CodigoBarras { get; set; }
        public string CodigoBarrasCaja { get; set; }
        public string CodigoGrupo { get; set; }
        public string CodigosProveedor { get; set; }
        public string Contenido { get; set; }
        public decimal Costo { get; set; }
        public decimal CostoPromedio { get; set; }
        public decimal CostoPromedioCaja { get; set; }
        public string CveMaterialPeligroso { get; set; }
        public string Descripcion { get; set; }
        public string DescripcionEmbalaje { get; set; }
        public string Embalaje { get; set; }
        public string EsquemaCodigoSeries { get; set; }
        public string Grupo { get; set; }
        public decimal Ieps { get; set; }
        public decimal InventarioMasAntiguo { get; set; }
        public decimal InventarioMasReciente { get; set; }
        public decimal Iva { get; set; }
        public string LoteMasAntiguo { get; set; }
        public string MaterialPeligroso { get; set; }
        public decimal PesoEnKg { get; set; }
        public decimal PiezasPorCaja { get; set; }
        public decimal Porcentaje1 { get; set; }
        public decimal Porcentaje2 { get; set; }
        public decimal Porcentaje3 { get; set; }
        public decimal Porcentaje4 { get; set; }
        public decimal Porcentaje5 { get; set; }
        public decimal Precio1 { get; set; }
        public decimal Precio2 { get; set; }
        public decimal Precio3 { get; set; }
        public decimal Precio4 { get; set; }
        public decimal PrecioCaja0 { get; set; }
        public decimal Promocion1 { get; set; }
        public decimal Promocion2 { get; set; }
        public decimal Promocion3 { get; set; }
        public string Tipo { get; set; }
        public string Ubicacion { get; set; }
        public decimal UltimoCosto { get; set; }
        public decimal UltimoCostoCaja { get; set; }
        public string UnidadCompraDefault { get; set; }
        public string UnidadMedida { get; set; }
        public string UnidadMedidaCaja { get; set; }
        public string UnidadMedidaPiezaDescripcionUsa { get; set; }
        public string UnidadMedidaPiezaUsa { get; set; }
        public bool VentaEnCajas { get; set; }
        public bool VentaPorPesada { get; set; }
    }
}
