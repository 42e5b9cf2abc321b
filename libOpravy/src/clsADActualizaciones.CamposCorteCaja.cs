/*
 * Registers one listing report with a single condition field, and adds columns to the line-item
 * tables, the articles table and the cash-cut table, all through clsAD instances built from the
 * shared cadenaConexion and sesion. crearReporteValidarDesgloseSalida passes the report record
 * first and then a field record that points back to it by IdReporte. actualizarCamposCorteCaja
 * sends one ALTER TABLE statement per column, each in its own try block, so a failure in one does
 * not stop the ones after it. Neither method returns anything or reads back what it wrote.
 */
using Microsoft.EntityFrameworkCore;


namespace libOpravy
{
    partial class clsADActualizaciones
    {
        /// <summary>
        /// Builds a report definition and its one field definition and hands each to
        /// agregarSiNoExiste, the report before the field, so the field's IdReporte refers to a
        /// report that has already been passed on.
        /// </summary>
        private void crearReporteValidarDesgloseSalida()
        {
            clsAD<efReportes> adReportes = new clsAD<efReportes>(cadenaConexion, sesion, false);
            // The bracketed tokens in InstruccionSql are stored as literal text and nothing in
            // this method fills them in; the alias d declared in the FROM clause is the same one
            // the field below uses in d.idDocumento. The four date fields come from separate
            // DateNow calls in the session's time zone, so they can differ by the time between
            // calls.
            efReportes repValidarDesgloseSalida = new efReportes()
            {
                Id = "ValidarDesgloseSalida",
                Nombre = "Consultar Desgloses Para validacion de Salidas",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,CodigoArticulo,Descripcion,CantidadCapturada,Validados FROM Tabla.Desglosesalida d WHERE d.Estatus NOT LIKE 0 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
            };
            // Reports and fields use separate clsAD instances, one typed for efReportes and one
            // for efReportesCampos, both built with the same connection string, session and false
            // argument.
            adReportes.agregarSiNoExiste(repValidarDesgloseSalida);
            clsAD<efReportesCampos> adReporteCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            // IdReporte repeats the report Id above exactly, and that string is the only value in
            // this method tying the field to the report. SeccionReporte "Condicion" and TipoCampo
            // "Texto" are stored as plain strings.
            efReportesCampos repValidarDesgloseSalidaCampo = new efReportesCampos()
            {
                Id = "VDS",
                IdReporte = "ValidarDesgloseSalida",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "d.idDocumento",
                Etiqueta = "idDocumento",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion",
            };
            adReporteCampos.agregarSiNoExiste(repValidarDesgloseSalidaCampo);
        }

        /// <summary>
        /// Sends forty ALTER TABLE statements through one clsAD&lt;efDesglose&gt; instance, each
        /// naming its own table in the SQL text. Fourteen of them add TipoFactorSat, and twenty-six
        /// add columns to Tabla.cortecaja.
        /// </summary>
        private void actualizarCamposCorteCaja()
        {
            clsAD<efDesglose> ad = new clsAD<efDesglose>(cadenaConexion, sesion, false);
            // Every statement has its own try block with an empty catch. If escritura throws, for
            // example because a column was added on an earlier run, the exception is discarded and
            // the next statement still runs. The method gives no sign of which statements failed.
            try
            {
                // NOT NULL together with DEFAULT '' lets the column be added to a table that
                // already has rows, and each existing row gets the empty string.
                ad.escritura("ALTER TABLE Tabla.desglosecompra ADD TipoFactorSat nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch{ }
            try
            {
                ad.escritura("ALTER TABLE Tabla.desglosecotizacion ADD TipoFactorSat nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch{ }
            try
            {
                ad.escritura("ALTER TABLE Tabla.desglosedevolucion ADD TipoFactorSat nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch{ }
            try
            {
                ad.escritura("ALTER TABLE Tabla.desgloseentrada ADD TipoFactorSat nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch{ }
            try
            {
                ad.escritura("ALTER TABLE Tabla.desglosefacturacompra ADD TipoFactorSat nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch{ }
            try
            {
                ad.escritura("ALTER TABLE Tabla.desglosefacturaventa ADD TipoFactorSat nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch{ }
            try
            {
                ad.escritura("ALTER TABLE Tabla.desgloseinventario ADD TipoFactorSat nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch{ }
            try
            {
                ad.escritura("ALTER TABLE Tabla.desgloserechazo ADD TipoFactorSat nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch{ }
            try
            {
                ad.escritura("ALTER TABLE Tabla.desgloserequisicion ADD TipoFactorSat nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch{ }
            try
            {
                ad.escritura("ALTER TABLE Tabla.desglosesalida ADD TipoFactorSat nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch{ }
            try
            {
                ad.escritura("ALTER TABLE Tabla.desglosesolicitudentrada ADD TipoFactorSat nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch{ }
            try
            {
                ad.escritura("ALTER TABLE Tabla.desglosesolicitudsalida ADD TipoFactorSat nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch{ }
            try
            {
                ad.escritura("ALTER TABLE Tabla.desgloseventa ADD TipoFactorSat nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch{ }
            try
            {
                // The same column is also added to Tabla.articulos, outside the desglose tables.
                ad.escritura("ALTER TABLE Tabla.articulos ADD TipoFactorSat nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch{ }


            #region columnaNuevaCorteCaja
            // Six text columns come first, paired by the Inicio and Fin suffixes for Venta,
            // Factura and Devolucion, and each starts as an empty string.
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD VentaInicio nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD VentaFin nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD FacturaInicio nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD FacturaFin nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD DevolucionInicio nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD DevolucionFin nvarchar(max) NOT NULL DEFAULT ''");
            }
            catch { }
            try
            {
                // decimal(18, 2) holds 18 digits with 2 after the point, so values reach up to
                // 9999999999999999.99 in magnitude; DEFAULT 0 fills existing rows with zero.
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD VentasGravadas decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD VentasIeps6 decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD VentasIeps8 decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD VentasIVA decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD VentasTasa0 decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD VentasExentas decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD VentaTotal decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            try
            {
                // The IVA0 variants are separate columns from VentasIeps6 and VentasIeps8 above,
                // not replacements for them.
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD VentasIeps6IVA0 decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD VentasIeps8IVA0 decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD VentasIepsTotal decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD PagoCliente decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD VentasNetas decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD TotalMovimientosCalculados decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }



            // The Devoluciones group repeats the Ventas breakdown for Gravadas, Ieps6, Ieps8, IVA,
            // Tasa0 and Exentas, plus a total, but has no IVA0 or IepsTotal counterparts.
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD DevolucionesGravadas decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD DevolucionesIeps6 decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD DevolucionesIeps8 decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD DevolucionesIVA decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD DevolucionesTasa0 decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            try
            {
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD DevolucionesExentas decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            try
            {
                // DevolucionTotal is singular, unlike the Devoluciones prefix above, while the
                // sales total is VentaTotal; queries must use these exact names.
                ad.escritura("ALTER TABLE Tabla.cortecaja ADD DevolucionTotal decimal (18, 2) NOT NULL DEFAULT 0");
            }
            catch { }
            #endregion
        }
    }
}
