namespace libOpravy
{
    public class efReportesCampos : efEntidad
    {
        public string CodigoCampo { get; set; }
        public string Etiqueta { get; set; }
        public string IdReporte { get; set; }
        public string NombreCampo { get; set; }
        public string Prefijo { get; set; }
        public string SeccionReporte { get; set; }
        public string Sufijo { get; set; }
        public string TipoCampo { get; set; }
        public string ValorPredeterminado { get; set; }
    }
}
