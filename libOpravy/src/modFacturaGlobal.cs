namespace libOpravy
{
    /// <summary>
    /// Periodo de una factura global: los mismos datos que efDocumentoCfdi.Periodicidad, Meses y Año.
    /// </summary>
    public class modFacturaGlobal
    {
        public string periodicidad { get; set; } = "";
        public string meses { get; set; } = "";
        public string año { get; set; } = "";
    }
}
