namespace libOpravy
{
    public class efDesgloseCompra : efDesglose
    {
    }
}
