namespace libOpravy
{
    public class efSucursales : efEntidad
    {
        public string ArchivoCer { get; set; }
        public string ArchivoKey { get; set; }
        public string CodigoPostal { get; set; }
        public string ContrasenaCertificado { get; set; }
        public string NombreSucursal { get; set; }
        public string RazonSocial { get; set; }
        public string RegimenFiscal { get; set; }
        public string Rfc { get; set; }
        public string VersionContratada { get; set; } = "";
    }
}
