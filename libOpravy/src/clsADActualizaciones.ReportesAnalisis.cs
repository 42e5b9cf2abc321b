/*
 * Registers a set of report definitions and the filter fields that go with them. Each private
 * method builds one efReportes record (an Id, a display name, a category and a SQL template) and
 * passes it to agregarSiNoExiste on a clsAD<efReportes> built from the class's cadenaConexion and
 * sesion. It then builds one or more efReportesCampos records whose IdReporte equals that report's
 * Id and passes them the same way through a clsAD<efReportesCampos>. The SQL is only stored as
 * text here and never run, and bracketed tokens such as [CAMPOAGRUPAR], [CONDICIONESUSUARIO],
 * [ORDEN] and [PAGINACION] stay in it untouched. In every method the report record is passed
 * before its fields, and none of the methods takes arguments, returns a value or calls another.
 */
using System.Data.SqlTypes;
using System.Xml.Schema;
using System.Xml.Serialization;


/// <summary>
/// Clase que se encarga de actualzar cada vez que se actualice el sistema 
/// </summary>

namespace libOpravy
{
    partial class clsADActualizaciones
    {

        /// <summary>
        /// Defines the 'ReporteSalidas' report over Tabla.DocumentoSalida, with one text filter on
        /// NombreEmpresa. The query keeps rows with Estatus = 1 and rounds Total to two places
        /// under the same column name, so a stored 1234.567 is listed as 1234.57.
        /// </summary>
        private void crearReporteSalidas()
        {
            // A data-access object typed to efReportes, built from the class's connection string
            // and session; each method here creates its own rather than sharing one.
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion);
            // The four date fields are filled by four separate DateNow calls in the session's time
            // zone rather than one captured value. In the SQL text the [AND] token sits between
            // the fixed WHERE conditions and [CONDICIONESUSUARIO]; this code only stores those
            // tokens and leaves them for whatever later reads InstruccionSql.
            efReportes reporteNuevo = new efReportes
            {
                Id = "ReporteSalidas",
                Nombre = "Listado de Salidas",
                Categoria = "Reportes",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT [CAMPOAGRUPAR] " +
                                  "Id,NombreValidacion,FechaDocumento,FechaSincronizacion,NombreEmpresa,ROUND(Total,2) Total " +
                                  "FROM Tabla.DocumentoSalida WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"


            };
            // The report is passed before its fields. The fields point back to it only through
            // IdReporte, so the string 'ReporteSalidas' has to stay identical in both places.
            bdReportes.agregarSiNoExiste(reporteNuevo);


            // Fields go through a second access object typed to efReportesCampos, built from the
            // same connection string and session.
            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion);

            // Single filter field: a 'Texto' field on NombreEmpresa in the 'Condicion' section
            // with the code [Campo1]. Every other report in this class also numbers its fields
            // from [Campo1].
            efReportesCampos campo = new efReportesCampos
            {
                Id = "RLSAL001",
                IdReporte = "ReporteSalidas",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "NombreEmpresa",
                Etiqueta = "NombreEmpresa",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            bdReportesCampos.agregarSiNoExiste(campo);

        }

        /// <summary>
        /// Defines 'ReporteCortesCaja' over Tabla.cortecaja. It keeps rows whose Estatus is not 0,
        /// rounds both ConteoEfectivo and ConteoMontoTotal to two decimals, and offers three
        /// filters: Id, UsuarioCierre and the date FechaCierre.
        /// </summary>
        private void crearReporteCortesCaja()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion);
            // Estatus NOT LIKE 0 compares through SQL LIKE rather than an inequality operator: a
            // row with Estatus 0 is dropped and a row with Estatus 1 or 2 is kept. ConteoEfectivo
            // 500.128 would be listed as 500.13.
            efReportes reporteCortesCaja = new efReportes
            {
                Id = "ReporteCortesCaja",
                Nombre = "Listado de cortes de caja",
                Categoria = "Reportes",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT [CAMPOAGRUPAR] " +
                                  "Id,Folio,FechaApertura,FechaCierre,UsuarioCierre,ROUND(ConteoEfectivo,2) ConteoEfectivo,ROUND(ConteoMontoTotal,2) ConteoMontoTotal " +
                                  "FROM Tabla.cortecaja WHERE Estatus NOT LIKE 0 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"


            };
            bdReportes.agregarSiNoExiste(reporteCortesCaja);


            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion);

            // First field of this report. Its IdReporte and its four dates stay on this object and
            // carry over to the later fields, because the steps below never reassign them.
            efReportesCampos campo = new efReportesCampos
            {
                Id = "RLCC0001",
                IdReporte = "ReporteCortesCaja",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "Id",
                Etiqueta = "Id",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            bdReportesCampos.agregarSiNoExiste(campo);

            // The same efReportesCampos instance is changed in place and passed again. Only Id,
            // CodigoCampo, TipoCampo, NombreCampo, Etiqueta and SeccionReporte change, so each
            // further field needs its own new Id ('RLCC0002' here) and the next [CampoN] code.
            campo.Id = "RLCC0002";
            campo.CodigoCampo = "[Campo2]";
            campo.TipoCampo = "Texto";
            campo.NombreCampo = "UsuarioCierre";
            campo.Etiqueta = "UsuarioCierre";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);

            // TipoCampo 'Fechas' marks FechaCierre as a date field, unlike the two 'Texto' fields
            // before it.
            campo.Id = "RLCC0003";
            campo.CodigoCampo = "[Campo3]";
            campo.TipoCampo = "Fechas";
            campo.NombreCampo = "FechaCierre";
            campo.Etiqueta = "FechaCierre";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);
        }

        /// <summary>
        /// Defines 'ListadoEjecutarReportes', a listing in the 'Listados' category. It reads Id,
        /// Nombre and Categoria from Tabla.reportes where Estatus=1 and Categoria contains
        /// 'Reporte', and offers text filters on Nombre and Categoria.
        /// </summary>
        private void crearReporteListadoEjecutarReportes()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion);
            // Of the categories set in this class, 'Reportes' matches LIKE '%Reporte%', while
            // 'Listados' and 'Busquedas' do not. A row carrying this listing's own category would
            // therefore not match.
            efReportes reporteListadoEjecutarReportes = new efReportes
            {
                Id = "ListadoEjecutarReportes",
                Nombre = "Listado de Reportes",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT [CAMPOAGRUPAR] " +
                                  "Id,Nombre,Categoria " +
                                  "FROM Tabla.reportes WHERE Estatus=1 " +
                                  "AND Categoria LIKE '%Reporte%' [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"


            };
            bdReportes.agregarSiNoExiste(reporteListadoEjecutarReportes);


            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion);

            // Field codes restart at [Campo1] in each report, so a code is unique only together
            // with IdReporte. The Id values ('RLRE01' here) carry a per-report prefix, and all the
            // field Ids in this class differ from one another.
            efReportesCampos campo = new efReportesCampos
            {
                Id = "RLRE01",
                IdReporte = "ListadoEjecutarReportes",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "Nombre",
                Etiqueta = "Nombre",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            bdReportesCampos.agregarSiNoExiste(campo);

            // IdReporte is assigned again here with the value it already held, so it does not
            // change.
            campo.Id = "RLRE02";
            campo.IdReporte = "ListadoEjecutarReportes";
            campo.CodigoCampo = "[Campo2]";
            campo.TipoCampo = "Texto";
            campo.NombreCampo = "Categoria";
            campo.Etiqueta = "Categoria";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);
        }

        /// <summary>
        /// Defines 'ListadoBuscarEmpresas', a listing over Empresas that returns Id and
        /// NombreComercial for rows with Estatus=1. It has one text filter on NombreComercial.
        /// </summary>
        private void crearReporteListadoBuscarEmpresas()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion);
            // The Nombre of this report is the same string as its Id.
            efReportes reporteListadoEjecutarReportes = new efReportes
            {
                Id = "ListadoBuscarEmpresas",
                Nombre = "ListadoBuscarEmpresas",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT [CAMPOAGRUPAR] " +
                                  "Id,NombreComercial " +
                                  "FROM Empresas WHERE Estatus=1 " +
                                  "[AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            bdReportes.agregarSiNoExiste(reporteListadoEjecutarReportes);


            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion);
            // NombreCampo names the query column NombreComercial, while Etiqueta here is the
            // different text 'Nombre'. BusquedaEmpresas further down uses the same column with
            // Etiqueta 'Sucursal'.
            efReportesCampos campo = new efReportesCampos
            {
                Id = "LBEMP01",
                IdReporte = "ListadoBuscarEmpresas",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "NombreComercial",
                Etiqueta = "Nombre",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            bdReportesCampos.agregarSiNoExiste(campo);
        }

        /// <summary>
        /// Defines 'ReporteMovimientoArticulos' over inventory movements:
        /// Tabla.articulosmovimientos joined to Tabla.desglosedocumentoventa, then to articulos by
        /// IdArticulo. InventarioInicial and Actualizados are rounded to whole units (12.6 becomes
        /// 13), while InventarioFinal keeps two decimals.
        /// </summary>
        private void crearReporteMovimientoArticulos()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion);
            // The first join matches on two columns at once, des.id against art.idDesglose and the
            // two TablaDocumento values, so a detail row pairs only with movements recorded for
            // the same document table.
            efReportes reporteNuevo = new efReportes
            {
                Id = "ReporteMovimientoArticulos",
                Nombre = "Movimientos de Inventario",
                Categoria = "Reportes",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT [CAMPOAGRUPAR] " +
                                  "art.FechaMovimiento,art.TablaDocumento,ROUND(art.InventarioInicial,0) InventarioInicial,ROUND(art.Actualizados,0) Actualizados,ROUND(art.InventarioFinal,2) InventarioFinal " +
                                  "FROM Tabla.articulosmovimientos art INNER JOIN Tabla.desglosedocumentoventa des " +
                                  "ON des.id = art.idDesglose AND art.TablaDocumento = des.TablaDocumento " +
                                  "INNER JOIN articulos a ON a.id=des.IdArticulo [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"


            };
            bdReportes.agregarSiNoExiste(reporteNuevo);


            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion);

            // The NombreCampo values in this report are qualified with the aliases art, des and a
            // declared in the query text. Renaming an alias in InstruccionSql therefore means
            // changing the matching fields too.
            efReportesCampos campo = new efReportesCampos
            {
                Id = "RMI0001",
                IdReporte = "ReporteMovimientoArticulos",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "des.CodigoArticulo",
                Etiqueta = "Codigo Articulo",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            bdReportesCampos.agregarSiNoExiste(campo);

            campo.Id = "RMI0002";
            campo.CodigoCampo = "[Campo2]";
            campo.TipoCampo = "Texto";
            campo.NombreCampo = "des.Descripcion";
            campo.Etiqueta = "Descripcion Articulo";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);

            campo.Id = "RMI0003";
            campo.CodigoCampo = "[Campo3]";
            campo.TipoCampo = "Texto";
            campo.NombreCampo = "a.Grupo";
            campo.Etiqueta = "Grupo Articulo";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);

            // Grupo and Tipo come from articulos through alias a, which the query reaches only
            // through the second join.
            campo.Id = "RMI0004";
            campo.CodigoCampo = "[Campo4]";
            campo.TipoCampo = "Texto";
            campo.NombreCampo = "a.Tipo";
            campo.Etiqueta = "Tipo Articulo";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);

            // The only date field of this report, on the movement date held in art.
            campo.Id = "RMI0005";
            campo.CodigoCampo = "[Campo5]";
            campo.TipoCampo = "Fechas";
            campo.NombreCampo = "art.FechaMovimiento";
            campo.Etiqueta = "Fecha Movimiento";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);

        }

        /// <summary>
        /// Defines 'ReporteMermasPorArticulo', shown as 'Mermas'. It selects columns from
        /// Tabla.desglosesalida (alias dess) and Tabla.documentosalida (alias ds), with Cantidad
        /// rounded to two decimals. Its filters cover the article code, Observaciones and a date.
        /// </summary>
        private void crearReporteMermasPorArticulo()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion);
            // ROUND(dess.Cantidad,2) keeps the column name Cantidad through its alias, so 3.456 is
            // listed as 3.46 under Cantidad.
            efReportes reporteNuevo = new efReportes
            {
                Id = "ReporteMermasPorArticulo",
                Nombre = "Mermas",
                Categoria = "Reportes",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT [CAMPOAGRUPAR] " +
                                  "dess.Id,IdDocumento,ds.FechaModificacion,dess.IdArticulo,ds.Observaciones,ROUND(dess.Cantidad,2) Cantidad " +
                                  "FROM Tabla.desglosesalida dess INNER JOIN Tabla.documentosalida ds ON des " +
                                  "dess.IdDocumento = ds.Id [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"


            };
            bdReportes.agregarSiNoExiste(reporteNuevo);


            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion);

            // Fields here use the dess and ds aliases from the query text.
            efReportesCampos campo = new efReportesCampos
            {
                Id = "RMPA001",
                IdReporte = "ReporteMermasPorArticulo",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "dess.CodigoArticulo",
                Etiqueta = "Codigo Articulo",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            bdReportesCampos.agregarSiNoExiste(campo);

            // The Observaciones column of the output document is offered as a text filter labelled
            // 'Movimiento'.
            campo.Id = "RMPA002";
            campo.CodigoCampo = "[Campo2]";
            campo.TipoCampo = "Texto";
            campo.NombreCampo = "ds.Observaciones";
            campo.Etiqueta = "Movimiento";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);

            campo.Id = "RMPA003";
            campo.CodigoCampo = "[Campo3]";
            campo.TipoCampo = "Fechas";
            campo.NombreCampo = "ds.FechaMovimiento";
            campo.Etiqueta = "Fecha Movimiento";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);

        }

        /// <summary>
        /// Defines 'ReportePorcentajeDevolucion'. Its last column divides one summed quantity by
        /// another: SUM(desv.Cantidad)*100/SUM(dese.Cantidad). With sums 5 and 40 this gives 500/40
        /// = 12.5 when the sums are real numbers. In SQLite, two integer sums divide as integers
        /// and give 12, and a divisor of zero gives NULL.
        /// </summary>
        private void crearReportePorcentajeDevolucion()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion);
            // The two SUM columns and the percentage carry no alias, unlike the ROUND columns
            // elsewhere in this class.
            efReportes reporteNuevo = new efReportes
            {
                Id = "ReportePorcentajeDevolucion",
                Nombre = "Porcentaje Devolucion",
                Categoria = "Reportes",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT [CAMPOAGRUPAR] " +
                                  "Codigo,Descripcion,SUM(dese.Cantidad),SUM(desv.Cantidad),SUM(desv.Cantidad)*100/SUM(dese.Cantidad) " +
                                  "FROM Tabla.desglosedevolucion desd " +
                                  "INNER JOIN Tabla.desgloseentrada dese " +
                                  "ON desv.CodigoArticulo = dese.CodigoArticulo  [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"


            };
            bdReportes.agregarSiNoExiste(reporteNuevo);


            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion);

            // The filter fields take the article code and description from the desv alias and the
            // date from desd.FechaCreacion, labelled 'Fecha Devolucion'.
            efReportesCampos campo = new efReportesCampos
            {
                Id = "RPD0001",
                IdReporte = "ReportePorcentajeDevolucion",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "desv.CodigoArticulo",
                Etiqueta = "Codigo Articulo",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            bdReportesCampos.agregarSiNoExiste(campo);

            campo.Id = "RPD0002";
            campo.CodigoCampo = "[Campo2]";
            campo.TipoCampo = "Texto";
            campo.NombreCampo = "desv.Descripcion";
            campo.Etiqueta = "Descripcion Articulo";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);

            campo.Id = "RPD0003";
            campo.CodigoCampo = "[Campo3]";
            campo.TipoCampo = "Fechas";
            campo.NombreCampo = "desd.FechaCreacion";
            campo.Etiqueta = "Fecha Devolucion";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);

        }

        /// <summary>
        /// Defines 'ReporteVentasPorPeriodo' over Tabla.documentoventa (alias d). It selects
        /// d.FechaDocumento next to ROUND(SUM(d.Total),2) for rows whose Estatus is not 0. Filters
        /// cover the company name, the payment method and the document date.
        /// </summary>
        private void crearReporteVentasPorPeriodo()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion);
            // The template has no GROUP BY clause of its own. ROUND(SUM(d.Total),2) turns totals
            // of 10.25 and 20.104 into 30.35.
            efReportes reporteVentasPorPeriodo = new efReportes
            {
                Id = "ReporteVentasPorPeriodo",
                Nombre = "Ventas Por Periodo",
                Categoria = "Reportes",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT [CAMPOAGRUPAR] " +
                                  "d.FechaDocumento,ROUND(SUM(d.Total),2) Total " +
                                  "FROM Tabla.documentoventa d WHERE " +
                                  "Estatus NOT LIKE 0 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"


            };
            bdReportes.agregarSiNoExiste(reporteVentasPorPeriodo);


            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion);

            // Filters use the d alias. d.FechaDocumento serves both as the listed date column and
            // as the date filter, labelled 'Fecha Movimiento'.
            efReportesCampos campo = new efReportesCampos
            {
                Id = "RVP0001",
                IdReporte = "ReporteVentasPorPeriodo",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "d.NombreEmpresa",
                Etiqueta = "Nombre Empresa",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            bdReportesCampos.agregarSiNoExiste(campo);

            campo.Id = "RVP0002";
            campo.CodigoCampo = "[Campo2]";
            campo.TipoCampo = "Texto";
            campo.NombreCampo = "d.FormaPago";
            campo.Etiqueta = "Forma de Pago";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);

            campo.Id = "RVP0003";
            campo.CodigoCampo = "[Campo3]";
            campo.TipoCampo = "Fechas";
            campo.NombreCampo = "d.FechaDocumento";
            campo.Etiqueta = "Fecha Movimiento";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);
        }

        /// <summary>
        /// Defines 'ReporteProdServGenerico' over Tabla.articulos joined to
        /// Tabla.articulosinventario on a shared Id. It is restricted to one fixed
        /// ClaveProductosServicios value and lists InventarioGeneral rounded to whole units, so 7.6
        /// becomes 8.
        /// </summary>
        private void crearReporteProdServGenerico()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion);
            efReportes reporteNuevo = new efReportes
            {
                Id = "ReporteProdServGenerico",
                Nombre = "Producto Servicio Generico",
                Categoria = "Reportes",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT [CAMPOAGRUPAR] " +
                                  "a.Id Id,Descripcion,Clasificacion,ClaveProductosServicios,ROUND(InventarioGeneral,0) InventarioGeneral " +
                                  "FROM Tabla.articulos a INNER JOIN Tabla.articulosinventario i ON a.Id = i.Id WHERE " +
                                  "ClaveProductosServicios = '01010101' [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"

            };
            bdReportes.agregarSiNoExiste(reporteNuevo);


            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion);

            // The first two filters take Codigo and Descripcion as text; their NombreCampo values
            // carry no table alias.
            efReportesCampos campo = new efReportesCampos
            {
                Id = "RPSV001",
                IdReporte = "ReporteProdServGenerico",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "Codigo",
                Etiqueta = "Codigo Articulo",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            bdReportesCampos.agregarSiNoExiste(campo);

            campo.Id = "RPSV002";
            campo.CodigoCampo = "[Campo2]";
            campo.TipoCampo = "Texto";
            campo.NombreCampo = "Descripcion";
            campo.Etiqueta = "Descripcion Articulo";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);

            // The date filter runs on the article's modification date through alias a.
            campo.Id = "RPSV003";
            campo.CodigoCampo = "[Campo3]";
            campo.TipoCampo = "Fechas";
            campo.NombreCampo = "a.FechaModificacion";
            campo.Etiqueta = "a.FechaModificacion";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);

        }

        /// <summary>
        /// Defines 'ReporteArticulosSurtidosAcumulados'. It joins Tabla.documentoSalida to
        /// Tabla.desgloseSalida by IdDocumento and then to Tabla.articulos by IdArticulo, and
        /// selects a.Id, a.Codigo and the summed quantity.
        /// </summary>
        private void crearReporteArticulosSurtidosAcumulados()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion);
            // ROUND(SUM(dess.Cantidad),2) adds quantities such as 1.5, 2.25 and 3 into 6.75,
            // listed under the name Cantidad.
            efReportes reporteNuevo = new efReportes
            {
                Id = "ReporteArticulosSurtidosAcumulados",
                Nombre = "Reporte Articulos Surtidos Acumulados",
                Categoria = "Reportes",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT [CAMPOAGRUPAR] " +
                                  "a.Id,a.Codigo,ROUND(SUM(dess.Cantidad),2) Cantidad " +
                                  "FROM Tabla.documentoSalida ds INNER JOIN " +
                                  "Tabla.desgloseSalida dess ON ds.Id = dess.IdDocumento INNER " +
                                  "JOIN Tabla.articulos a ON dess.IdArticulo = a.Id " + 
                                  "WHERE ds.NombreValidacion [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            bdReportes.agregarSiNoExiste(reporteNuevo);


            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion);

            // Five filter fields span the joined tables: code, description and Clasificacion from
            // a (the last labelled 'Departamento'), then NombreValidacion and FechaDocumento from
            // ds.
            efReportesCampos campo = new efReportesCampos
            {
                Id = "RSA0001",
                IdReporte = "ReporteArticulosSurtidosAcumulados",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "a.Codigo",
                Etiqueta = "Codigo Articulo",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            bdReportesCampos.agregarSiNoExiste(campo);

            campo.Id = "RSA0002";
            campo.CodigoCampo = "[Campo2]";
            campo.TipoCampo = "Texto";
            campo.NombreCampo = "a.Descripcion";
            campo.Etiqueta = "Descripcion Articulo";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);

            campo.Id = "RSA0003";
            campo.CodigoCampo = "[Campo3]";
            campo.TipoCampo = "Texto";
            campo.NombreCampo = "a.Clasificacion";
            campo.Etiqueta = "Departamento";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);

            campo.Id = "RSA0004";
            campo.CodigoCampo = "[Campo4]";
            campo.TipoCampo = "Texto";
            campo.NombreCampo = "ds.NombreValidacion";
            campo.Etiqueta = "Nombre Validacion";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);

            campo.Id = "RSA0005";
            campo.CodigoCampo = "[Campo5]";
            campo.TipoCampo = "Fechas";
            campo.NombreCampo = "ds.FechaDocumento";
            campo.Etiqueta = "Fecha Documento";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);

        }

        /// <summary>
        /// Defines 'ReporteTOPTicketsFactura' as a UNION of two SELECTs over Tabla.documentoventa
        /// joined to invoice documents. One half is ordered by id ascending and the other
        /// descending, and each carries LIMIT 1.
        /// </summary>
        private void crearReporteTOPTicketsFactura()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion);
            // [CAMPOAGRUPAR] appears in both halves of the UNION. The template carries [AND],
            // [CONDICIONESUSUARIO] and [PAGINACION] but no [ORDEN] token.
            efReportes reporteNuevo = new efReportes
            {
                Id = "ReporteTOPTicketsFactura",
                Nombre = "Reporte TOP Tickets Factura",
                Categoria = "Reportes",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT [CAMPOAGRUPAR] " +
                                  "f.Id,f.FechaDocumento,d.IdFactura " +
                                  "FROM Tabla.documentoventa d " +
                                  "INNER JOIN Tabla.documentofacturaventa f ON d.IdFactura = f.Id LIMIT 1 ORDER BY d.id ASC " +
                                  "UNION SELECT [CAMPOAGRUPAR] f.Id,f.FechaDocumento,d.IdFactura FROM Tabla.documentoventa d " +
                                  "INNER JOIN Tabla.documentofactura f ON d.IdFactura = d.Id LIMIT 1 ORDER BY d.Id DESC [AND] [CONDICIONESUSUARIO] [PAGINACION]"
            };
                            
            bdReportes.agregarSiNoExiste(reporteNuevo);


            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion);

            // Two filters: f.id as text labelled 'Id Factura', and f.FechaDocumento as a date.
            efReportesCampos campo = new efReportesCampos
            {
                Id = "RTF0001",
                IdReporte = "ReporteTOPTicketsFactura",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "f.id",
                Etiqueta = "Id Factura",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            bdReportesCampos.agregarSiNoExiste(campo);

            campo.Id = "RTF0002";
            campo.CodigoCampo = "[Campo2]";
            campo.TipoCampo = "Fechas";
            campo.NombreCampo = "f.FechaDocumento";
            campo.Etiqueta = "Fecha Documento";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);
        }

        /// <summary>
        /// Defines 'BusquedaTablasReportes' in the 'Busquedas' category. It lists the name of each
        /// table from SQLite's sqlite_master catalog, returned as Id with an empty Descripcion. The
        /// type='table' condition leaves out views, indexes and triggers.
        /// </summary>
        private void crearReporteBusquedaTablasReportes()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion);
            // The three Busquedas queries in this class return the same two-column shape, Id and
            // Descripcion. This one has no [ORDEN] or [PAGINACION] token.
            efReportes reporteBusquedaTablasReportes = new efReportes
            {
                Id = "BusquedaTablasReportes",
                Nombre = "Buscar tablas disponibles en la base de datos",
                Categoria = "Busquedas",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT name Id,'' Descripcion FROM sqlite_master WHERE type='table' [AND] [CONDICIONESUSUARIO]"

            };
            bdReportes.agregarSiNoExiste(reporteBusquedaTablasReportes);


            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion);

            // The only filter is the catalog's name column, a text field labelled 'Nombre de
            // Tabla'.
            efReportesCampos campo = new efReportesCampos
            {
                Id = "BTR0001",
                IdReporte = "BusquedaTablasReportes",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "name",
                Etiqueta = "Nombre de Tabla",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            bdReportesCampos.agregarSiNoExiste(campo);

        }

        private void crearReporteBusquedaCamposReportes()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion);
            efReportes reporteBusquedaCamposReportes = new efReportes
            {
                Id = "BusquedaCamposReportes",
                Nombre = "Buscar campos disponibles para el reporte",
                Categoria = "Busquedas",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT name Id,'' Descripcion " +
                                 "FROM pragma_table_info([NOMBRETABLA])"
            };
            bdReportes.agregarSiNoExiste(reporteBusquedaCamposReportes);


            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion);

            efReportesCampos campo = new efReportesCampos
            {
                Id = "BCR0001",
                IdReporte = "BusquedaCamposReportes",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "[NOMBRETABLA]",
                Etiqueta = "Nombre de Tabla",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = enumSeccionReporte.Valor.ToString()
            };
            bdReportesCampos.agregarSiNoExiste(campo);

        }

        /// <summary>
        /// Defines 'BusquedaEmpresas', a search over empresas with Estatus = 1. It returns Id and
        /// NombreComercial renamed to Descripcion, the same Id/Descripcion shape as the two table
        /// searches above. It accepts [ORDEN] but has no [PAGINACION] token.
        /// </summary>
        private void crearReporteBusquedaEmpresas()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion);
            efReportes reporteBusquedaCamposReportes = new efReportes
            {
                Id = "BusquedaEmpresas",
                Nombre = "Buscar Empresas Disponibles",
                Categoria = "Busquedas",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT Id, NombreComercial Descripcion FROM empresas WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN]"
            };
            bdReportes.agregarSiNoExiste(reporteBusquedaCamposReportes);


            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion);

            // Filters on NombreComercial with the label 'Sucursal'; 'ListadoBuscarEmpresas' above
            // reads the same column with the label 'Nombre'.
            efReportesCampos campo = new efReportesCampos
            {
                Id = "BE0001",
                IdReporte = "BusquedaEmpresas",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "NombreComercial",
                Etiqueta = "Sucursal",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            bdReportesCampos.agregarSiNoExiste(campo);

        }
    }

}
