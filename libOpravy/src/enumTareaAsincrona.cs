namespace libOpravy
{
    /// <summary>
    /// Tareas largas que la ventana de avance ejecuta en segundo plano.
    /// </summary>
    public enum enumTareaAsincrona
    {
        descargarDocumentoPorCodigo,
        descargarDocumentoPorId,
        descargarDesglosesFacturar,
        timbrar,
        actualizarFolio,
        cancelar,
        descargarReporte,
        subirDocumento
    }
}
