namespace libOpravy
{
    /// <summary>
    /// Conexion al PLC de la terminal que dispara la impresion de etiquetas.
    /// </summary>
    public class modConexionPlc
    {
        public string Path { get; set; } = "";
    }
    /// <summary>
    /// Etiqueta (variable) del PLC que se lee y se compara.
    /// </summary>
    public class modEtiquetaPlc
    {
        public string Nombre { get; set; } = "";
        public string Tipo { get; set; } = "";
    }
}
