namespace libOpravy
{
    public class efDocumentoRechazo : efDocumento
    {
    }
}
