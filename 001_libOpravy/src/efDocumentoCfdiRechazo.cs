namespace libOpravy
{
    public class efDocumentoCfdiRechazo : efDocumentoCfdi
    {
    }
}
