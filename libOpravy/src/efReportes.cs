namespace libOpravy
{
    public class efReportes : efEntidad
    {
        public string Categoria { get; set; }
        public string FormatoImpresion { get; set; }
        public string InstruccionSql { get; set; }
        public string Nombre { get; set; }
    }
}
