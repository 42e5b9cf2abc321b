namespace libOpravy
{
    public class efDesgloseEntrada : efDesglose
    {
    }
}
