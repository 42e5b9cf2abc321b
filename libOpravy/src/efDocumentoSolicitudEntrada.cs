namespace libOpravy
{
    public class efDocumentoSolicitudEntrada : efDocumento
    {
    }
}
