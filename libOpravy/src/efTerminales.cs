namespace libOpravy
{
    public class efTerminales : efEntidad
    {
        public string MacAdress { get; set; }
        public string Nombre { get; set; }
        public string NumeroLicencia { get; set; }
    }
}
