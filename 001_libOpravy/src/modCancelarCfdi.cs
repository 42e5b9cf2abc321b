namespace libOpravy
{
    /// <summary>
    /// Solicitud de cancelacion de un CFDI que se envia al servidor con los documentos; ningun
    /// llamador lee ni asigna miembros suyos.
    /// </summary>
    public class modCancelarCfdi
    {
    }
}
