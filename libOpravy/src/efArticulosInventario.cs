namespace libOpravy
{
    public class efArticulosInventario : efEntidad
    {
        public decimal InventarioGeneral { get; set; }
        public decimal InventarioMaximo { get; set; }
        public decimal InventarioMinimo { get; set; }
    }
}
