namespace libOpravy
{
    public class efGruposModificadoresProductos : efEntidad
    {
        public bool CapturaObligatoria { get; set; }
        public string DescripcionGrupo { get; set; }
        public string IdArticulo { get; set; }
        public decimal IncluidosEnPrecio { get; set; }
        public decimal Maximos { get; set; }
    }
}
