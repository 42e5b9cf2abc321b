namespace libOpravy
{
    public class efDesgloseCompra : efDesglose
    {
        public string CodigosProveedor { get; set; }
    }
}
