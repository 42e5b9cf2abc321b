namespace libOpravy
{
    public class efDesgloseSalida : efDesglose
    {
    }
}
