namespace libOpravy
{
    /// <summary>
    /// Correo leido de un buzon, del que se eligen las facturas de proveedor adjuntas.
    /// </summary>
    public class modCorreoLeido
    {
    }
}
