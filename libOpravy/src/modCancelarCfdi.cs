namespace libOpravy
{
    /// <summary>
    /// Solicitud de cancelacion de CFDI que se envia al servidor web junto con los documentos.
    /// </summary>
    public class modCancelarCfdi
    {
    }
}
