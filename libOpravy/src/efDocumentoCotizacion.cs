namespace libOpravy
{
    public class efDocumentoCotizacion : efDocumento
    {
    }
}
