namespace libOpravy
{
    public class efArticulosCompuestos : efEntidad
    {
        public decimal PrecioModificador { get; set; }
        public string idArticulo { get; set; }
        public string idGrupoModificadorProducto { get; set; }
    }
}
