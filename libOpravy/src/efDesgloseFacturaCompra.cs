namespace libOpravy
{
    public class efDesgloseFacturaCompra : efDesglose
    {
    }
}
