namespace libOpravy
{
    /// <summary>
    /// Datos del formulario de registro de una empresa nueva que se envian al servidor web.
    /// </summary>
    public class modRegistroEmpresaNueva
    {
        public string NombreComercial { get; set; }
        public string Correo { get; set; }
        public string Telefono { get; set; }
        public string Usuario { get; set; }
        public string Contrasena { get; set; }
        public string NumeroLicencia { get; set; }
    }
}
