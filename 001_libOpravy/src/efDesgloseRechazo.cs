namespace libOpravy
{
    public class efDesgloseRechazo : efDesglose
    {
    }
}
