namespace libOpravy
{
    public class efDocumentoEntrada : efDocumento
    {
    }
}
