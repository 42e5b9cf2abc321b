namespace libOpravy
{
    public class efValidaciones : efEntidad
    {
        public bool AfectaFinanzas { get; set; }
        public bool AfectaInventario { get; set; }
        public string NombreDocumento { get; set; }
        public bool ValidacionObligatoria { get; set; }
    }
}
