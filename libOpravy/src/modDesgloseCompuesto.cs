namespace libOpravy
{
    /// <summary>
    /// Modificador elegido para un articulo compuesto en el detalle de un renglon.
    /// </summary>
    public class modDesgloseCompuesto
    {
        public string Descripcion { get; set; } = "";
        public string IdArticulo { get; set; } = "";
        public string IdGrupoModificador { get; set; } = "";
        public decimal PrecioModificador { get; set; }
    }
}
