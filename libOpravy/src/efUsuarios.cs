namespace libOpravy
{
    public class efUsuarios : efEntidad
    {
        public string Contrasena { get; set; }
        public string IdEmpresa { get; set; }
        public string NumeroLicencia { get; set; }
        public string Usuario { get; set; }
        public string UsuarioCreacion { get; set; }
    }
}
