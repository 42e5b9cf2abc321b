namespace libOpravy
{
    public class efDocumentoCfdi : efEntidad
    {
        public string Año { get; set; } = "";
        public string FormaPago { get; set; } = "";
        public string Meses { get; set; } = "";
        public string MetodoPago { get; set; } = "";
        public string NombreComplemento { get; set; } = "";
        public string NombreTabla { get; set; } = "";
        public string Periodicidad { get; set; } = "";
        public string RazonSocial { get; set; } = "";
        public string RegimenFiscal { get; set; } = "";
        public string Rfc { get; set; } = "";
        public string TipoComprobante { get; set; } = "";
        public string UsoCfdi { get; set; } = "";
        public string Uuid { get; set; } = "";
        public string XmlCfdiTimbrado { get; set; } = "";
        public string XmlComplemento { get; set; } = "";
    }
}
