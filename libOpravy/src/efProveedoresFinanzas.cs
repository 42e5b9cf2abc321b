namespace libOpravy
{
    public class efProveedoresFinanzas : efEntidad
    {
    }
}
