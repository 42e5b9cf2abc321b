namespace libOpravy
{
    /// <summary>
    /// Documentos que nombran las pantallas (menus en plural, documentos en singular y nombres de
    /// tabla en minusculas).
    /// </summary>
    public enum enumDocumento
    {
        Ventas,
        Venta,
        Compras,
        Compra,
        Devoluciones,
        Devolucion,
        Entradas,
        Entrada,
        Salidas,
        Salida,
        Inventarios,
        Inventario,
        Facturas,
        Factura,
        Pagos,
        Pago,
        Cobros,
        Rechazos,
        SolicitudEntradas,
        Cita,
        facturaventa,
        ventadirecta,
        cotizacion,
        ordencompra,
        solicitudcompra,
        requisicionsuministros,
        facturaglobal,
        acvidv,
        idvidv
    }
}
