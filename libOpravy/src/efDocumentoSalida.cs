namespace libOpravy
{
    public class efDocumentoSalida : efDocumento
    {
    }
}
