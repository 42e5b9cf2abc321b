namespace libOpravy
{
    /// <summary>
    /// Correo que se envia; Para admite varias direcciones separadas por coma o punto y coma.
    /// </summary>
    public class modCorreoElectronico
    {
        public string Para { get; set; } = "";
        public string Asunto { get; set; } = "";
        public string Cuerpo { get; set; } = "";
    }
}
