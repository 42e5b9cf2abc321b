namespace libOpravy
{
    public class modSesion
    {
        public string Usuario { get; set; }
        public string Contrasena { get; set; }
        public string IdEmpresa { get; set; }
        public string IdSucursal { get; set; }
        public string IdTerminal { get; set; }
        public string NumeroLicencia { get; set; }
        /// <summary>
        /// Identificador de zona horaria (por ejemplo "America/Mexico_City"); vacio usa la hora local.
        /// </summary>
        public string ZonaHoraria { get; set; } = "";
    }
}
