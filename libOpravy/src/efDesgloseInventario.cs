namespace libOpravy
{
    public class efDesgloseInventario : efDesglose
    {
    }
}
