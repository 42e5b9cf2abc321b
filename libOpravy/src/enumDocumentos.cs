using System.ComponentModel;

namespace libOpravy
{
    /// <summary>
    /// Documentos que nombran los menus, listados y tareas. La descripcion de cada valor es el tipo
    /// de documento que guarda: las tablas documento&lt;tipo&gt; y desglose&lt;tipo&gt;, y el
    /// NombreDocumento de sus validaciones. Los primeros valores son los tipos mismos, para que
    /// NombreTabla se lea de vuelta como enumDocumento; los nombres que los menus, listados y
    /// pantallas dan a un mismo tipo son ese mismo valor (su texto puede ser cualquiera de ellos:
    /// el tipo es la descripcion). facturaglobal queda aparte: la pantalla del documento la trata
    /// distinto.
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
        [Description("venta")] Ventas = venta,
        [Description("venta")] Venta = venta,
        [Description("venta")] ventadirecta = venta,
        /// <summary>Ventas que se facturan (se revisa que ya esten sincronizadas).</summary>
        [Description("venta")] acvidv = venta,
        [Description("compra")] Compras = compra,
        [Description("compra")] Compra = compra,
        [Description("compra")] ordencompra = compra,
        [Description("requisicion")] solicitudcompra = requisicion,
        [Description("requisicion")] requisicionsuministros = requisicion,
        [Description("devolucion")] Devoluciones = devolucion,
        [Description("devolucion")] Devolucion = devolucion,
        [Description("entrada")] Entradas = entrada,
        [Description("entrada")] Entrada = entrada,
        [Description("solicitudentrada")] SolicitudEntradas = solicitudentrada,
        /// <summary>Cita de recepcion: se convierte en entrada.</summary>
        [Description("solicitudentrada")] Cita = solicitudentrada,
        [Description("salida")] Salidas = salida,
        [Description("salida")] Salida = salida,
        [Description("inventario")] Inventarios = inventario,
        [Description("inventario")] Inventario = inventario,
        [Description("facturaventa")] Facturas = facturaventa,
        [Description("facturaventa")] Factura = facturaventa,
        [Description("facturaventa")] facturaglobal = cobro + 1,
        /// <summary>Factura que se crea con los desgloses de ventas.</summary>
        [Description("facturaventa")] idvidv = facturaventa,
        [Description("rechazo")] Rechazos = rechazo,
        [Description("pago")] Pagos = pago,
        [Description("pago")] Pago = pago,
        [Description("cobro")] Cobros = cobro,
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
