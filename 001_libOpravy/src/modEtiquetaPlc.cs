namespace libOpravy
{
    /// <summary>
    /// Etiqueta (variable) del PLC: su nombre y su tipo ("Int8", "String").
    /// </summary>
    public class modEtiquetaPlc
    {
        public string Nombre { get; set; } = "";
        public string Tipo { get; set; } = "";
    }
}
