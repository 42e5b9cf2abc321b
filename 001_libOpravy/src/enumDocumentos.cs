using System.ComponentModel;

namespace libOpravy
{
    /// <summary>
    /// Documentos que nombran los menus, listados y tareas. La descripcion de cada valor es el tipo
    /// de documento que guarda: las tablas documento&lt;tipo&gt; y desglose&lt;tipo&gt;, y el
    /// NombreDocumento de sus validaciones. Los primeros valores son los tipos mismos, para que
    /// NombreTabla se lea de vuelta como enumDocumento.
    /// </summary>
    public enum enumDocumento
    {
        [Description("requisicion")] requisicion,
        [Description("cotizacion")] cotizacion,
        [Description("compra")] compra,
        [Description("venta")] venta,
        [Description("solicitudentrada")] solicitudentrada,
        [Description("entrada")] entrada,
        [Description("solicitudsalida")] solicitudsalida,
        [Description("salida")] salida,
        [Description("inventario")] inventario,
        [Description("facturacompra")] facturacompra,
        [Description("facturaventa")] facturaventa,
        [Description("rechazo")] rechazo,
        [Description("devolucion")] devolucion,
        [Description("pago")] pago,
        [Description("cobro")] cobro,
        [Description("venta")] Ventas,
        [Description("venta")] Venta,
        [Description("venta")] ventadirecta,
        /// <summary>Ventas que se facturan (se revisa que ya esten sincronizadas).</summary>
        [Description("venta")] acvidv,
        [Description("compra")] Compras,
        [Description("compra")] Compra,
        [Description("compra")] ordencompra,
        [Description("requisicion")] solicitudcompra,
        [Description("requisicion")] requisicionsuministros,
        [Description("devolucion")] Devoluciones,
        [Description("devolucion")] Devolucion,
        [Description("entrada")] Entradas,
        [Description("entrada")] Entrada,
        [Description("solicitudentrada")] SolicitudEntradas,
        /// <summary>Cita de recepcion: se convierte en entrada.</summary>
        [Description("solicitudentrada")] Cita,
        [Description("salida")] Salidas,
        [Description("salida")] Salida,
        [Description("inventario")] Inventarios,
        [Description("inventario")] Inventario,
        [Description("facturaventa")] Facturas,
        [Description("facturaventa")] Factura,
        [Description("facturaventa")] facturaglobal,
        /// <summary>Factura que se crea con los desgloses de ventas.</summary>
        [Description("facturaventa")] idvidv,
        [Description("rechazo")] Rechazos,
        [Description("pago")] Pagos,
        [Description("pago")] Pago,
        [Description("cobro")] Cobros,
    }

    /// <summary>
    /// Tablas de encabezados que se consultan por nombre; la descripcion es la tabla.
    /// </summary>
    public enum enumTablaDocumento
    {
        [Description("documentoventa")] Ventas,
        [Description("documentocompra")] Compras,
        [Description("documentodevolucion")] Devoluciones,
        [Description("documentorechazo")] Rechazos,
    }

    /// <summary>
    /// Tablas de desgloses que se leen para facturar; la descripcion es la tabla.
    /// </summary>
    public enum enumTablaDesglose
    {
        [Description("desgloseventa")] ventadirecta,
        [Description("desgloseventa")] VentaFacturar,
        [Description("desgloseventa")] desgidv,
    }

    /// <summary>
    /// Lista de precios del articulo que toman los renglones nuevos (DesglosarPrecio del
    /// documento); sybase es el formato de texto de los desgloses que se importan.
    /// </summary>
    public enum enumTipoDesglose
    {
        [Description("Precio 1")] Precio1,
        [Description("Precio 2")] Precio2,
        [Description("Precio 3")] Precio3,
        [Description("Precio 4")] Precio4,
        [Description("Sybase")] sybase,
    }

    public enum enumModoCapturaDocumento
    {
        [Description("Rapido")] Rapido,
        [Description("Detalle")] Detalle,
    }

    public enum enumFormatosImpresionDocumentos
    {
        [Description("Carta")] carta,
        [Description("Tabla")] tabla,
        [Description("Etiqueta")] Etiqueta,
        [Description("Impresion")] Impresión,
        [Description("Impresion 2")] Impresion_2,
        [Description("Ninguno")] None,
        [Description("Papel carta")] PAPEL_CARTA,
        [Description("Papel ticket")] PAPEL_TICKER,
        [Description("PDF")] PDF,
    }

    /// <summary>
    /// Lugar de una validacion entre las de su documento, ordenadas por Id.
    /// </summary>
    public enum enumPosicionValidacion
    {
        validacion01 = 1,
        validacion02 = 2,
        validacion03 = 3,
        validacion04 = 4,
    }
}
