namespace libOpravy
{
    public class efCatalogosSat : efEntidad
    {
    }
}
