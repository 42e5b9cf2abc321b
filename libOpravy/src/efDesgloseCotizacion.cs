namespace libOpravy
{
    public class efDesgloseCotizacion : efDesglose
    {
    }
}
