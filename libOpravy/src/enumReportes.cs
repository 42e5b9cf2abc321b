namespace libOpravy
{
    public enum enumSeccionReporte
    {
        Condicion,
        Valor
    }
    public enum enumTipoCampoReporte
    {
        Texto,
        Numero,
        Fechas,
        Objeto
    }
}
