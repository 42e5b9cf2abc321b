namespace libOpravy
{
    public class efDocumentoCompra : efDocumento
    {
    }
}
