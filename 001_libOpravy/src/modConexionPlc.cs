namespace libOpravy
{
    /// <summary>
    /// Conexion al PLC que dispara la impresion de etiquetas: direccion, ruta y tiempo de espera.
    /// Sin direccion no hay PLC configurado.
    /// </summary>
    public class modConexionPlc
    {
        public string Ip { get; set; } = string.Empty;
        public string Path { get; set; } = string.Empty;
        public int TimeOut { get; set; }
    }
}
