namespace libOpravy
{
    public class efDesgloseRequisicion : efDesglose
    {
    }
}
