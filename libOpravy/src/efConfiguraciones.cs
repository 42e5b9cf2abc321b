namespace libOpravy
{
    public class efConfiguraciones : efEntidad
    {
        public string Dato { get; set; }
        public string Descripcion { get; set; }
        public string Referencia { get; set; }
        public string Tipo { get; set; }
        public string Usuario { get; set; }
        public string UsuarioCreacion { get; set; }
        public string UsuarioModificacion { get; set; }
        public string Valor { get; set; }
    }
}
