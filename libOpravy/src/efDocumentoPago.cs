namespace libOpravy
{
    public class efDocumentoPago : efDocumento
    {
    }
}
