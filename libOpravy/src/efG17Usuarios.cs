namespace libOpravy.G17
{
    public class efG17Usuarios : efEntidad
    {
    }
}
