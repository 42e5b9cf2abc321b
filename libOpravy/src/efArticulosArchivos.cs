namespace libOpravy
{
    public class efArticulosArchivos : efEntidad
    {
        public string Archivo { get; set; }
        public string IdElemento { get; set; }
    }
}
