namespace libOpravy.G17
{
    public class efG17Configuraciones : efEntidad
    {
    }
}
