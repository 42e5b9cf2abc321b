namespace libOpravy
{
    public class efCatalogosCartaPorte : efEntidad
    {
    }
}
