namespace libOpravy
{
    public class efLicencias : efEntidad
    {
        public string Descripcion { get; set; }
        public string IdEmpresa { get; set; }
        public int MesesContratados { get; set; }
        public string NumeroLicencia { get; set; }
        public decimal PrecioTerminal { get; set; }
        public int TerminalesContratadas { get; set; }
    }
}
