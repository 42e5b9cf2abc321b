namespace libOpravy
{
    public class efDocumentoRequisicion : efDocumento
    {
    }
}
