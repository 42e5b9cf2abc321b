namespace libOpravy
{
    public class efEmpresas : efEntidad
    {
        public string ConexionBD { get; set; }
        public string Correo { get; set; }
        public string NombreComercial { get; set; }
        public string Telefono { get; set; }
    }
}
