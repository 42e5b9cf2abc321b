namespace libOpravy
{
    public class efClientesFinanzas : efEntidad
    {
    }
}
