namespace libOpravy
{
    public class efDocumentoCfdiFacturaCompra : efDocumentoCfdi
    {
    }
}
