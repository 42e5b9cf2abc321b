namespace libOpravy
{
    public class efDocumentoInventario : efDocumento
    {
    }
}
