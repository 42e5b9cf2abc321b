namespace libOpravy
{
    /// <summary>
    /// Formas de imprimir un formato: tamano del papel, etiquetas o los datos como tabla.
    /// </summary>
    public enum enumFormatosImpresionDocumentos
    {
        None,
        carta,
        PAPEL_CARTA,
        PAPEL_TICKER,
        Etiqueta,
        Impresion_2,
        tabla,
        PDF,
        Impresión
    }
}
