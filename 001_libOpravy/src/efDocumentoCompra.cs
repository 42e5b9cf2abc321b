namespace libOpravy
{
    public class efDocumentoCompra : efDocumento
    {
        public string IdFactura { get; set; }
    }
}
