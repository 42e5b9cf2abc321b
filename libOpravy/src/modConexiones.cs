namespace libOpravy
{
    public class modConexiones
    {
        public string Master { get; set; }
        public string Admin { get; set; }
        public string Usuario { get; set; }
        public string Prefijo { get; set; }
        public string IdEmpresa { get; set; }
    }
}
