/*
 * Registers report definitions and seed catalog rows for clsADActualizaciones. Each crearReporte
 * method fills one efReportes record and, in most of them, efReportesCampos rows that tie that
 * report's Id to column expressions usable as conditions. Its InstruccionSql is a SQL template
 * carrying bracketed tokens such as [CAMPOAGRUPAR], [AND], [CONDICIONESUSUARIO], [ORDEN] and
 * [PAGINACION]. Both kinds of row go through agregarSiNoExiste on a clsAD built from the shared
 * cadenaConexion and sesion, the report first and its fields after, since each field carries the
 * report's Id in IdReporte. insertarArticuloClienteProveedorDefault instead uses agregar to write
 * fixed-Id article, client, supplier and finance rows, one of which a report query filters on.
 */
namespace libOpravy
{
    partial class clsADActualizaciones
    {
        #region Inserción de reporte

        /// <summary>
        /// Defines the ListadoSAT report over sale-invoice detail lines joined to the invoice
        /// header, the article and the client, plus two text condition fields on article columns.
        /// </summary>
        private void crearReporteListadoSAT()
        {
            //verificar si existe el reporte
            clsAD<efReportes> rpt = new clsAD<efReportes>(cadenaConexion, this.sesion);
            // Nombre repeats the Id here, while later reports use a readable title. The query
            // keeps lines whose own Estatus is 1 and whose header matches Estatus NOT LIKE 0; the
            // bracketed tokens are stored as written, with [AND][CONDICIONESUSUARIO] directly
            // after the fixed conditions and [PAGINACION] last.
            efReportes reportes = new efReportes
            {
                Id                      = "ListadoSAT",
                Nombre                  = "ListadoSAT",
                Categoria               = "Reportes",
                FormatoImpresion        = "",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql          = "SELECT [CAMPOAGRUPAR] CodigoArticulo,Descripcion,p.NombreEmpresa,Cantidad,Iva, " +
                                          "Ieps,IvaRetenido,IepsRetenido,Isr,ds.Total  FROM Tabla.DesgloseFacturaVenta ds " +
                                          "INNER JOIN Tabla.DocumentoFacturaVenta d ON d.Id = ds.IdDocumento " +
                                          "INNER JOIN Tabla.Articulos a ON a.id = ds.IdArticulo " +
                                          "INNER JOIN Tabla.Clientes p on d.IdEMpresa = p.Id " +
                                          "WHERE d.Estatus NOT LIKE 0 AND ds.Estatus = 1[AND][CONDICIONESUSUARIO][PAGINACION]",
            };

            // The report row is passed in before any of its field rows, which point back to it
            // through IdReporte = "ListadoSAT".
            rpt.agregarSiNoExiste(reportes);

            //correlacionar la información con los campos
            clsAD<efReportesCampos> rptc = new clsAD<efReportesCampos>(cadenaConexion, this.sesion);
            //crear el campo para el reporte
            efReportesCampos xcampo = new efReportesCampos
            {
                Id                      = "LSAT001",
                IdReporte               = "ListadoSAT",
                CodigoCampo             = "[Campo1]",
                TipoCampo               = "Texto",
                NombreCampo             = "a.Descripcion",
                Etiqueta                = "Descripcion",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte          = "Condicion",
            };

            // Saves the first field before the shared xcampo is overwritten; the next call reuses
            // the same instance, so IdReporte and the four timestamps set above carry over to the
            // second field and only the properties reassigned below differ.
            rptc.agregarSiNoExiste(xcampo);
            //crear el campo para el reporte
            xcampo.Id                   = "LSAT002";
            // Codes run [Campo1], [Campo2] within each report, paired with Ids sharing a
            // per-report prefix (LSAT001, LSAT002); a further field would continue both sequences.
            xcampo.CodigoCampo          = "[Campo2]";
            xcampo.TipoCampo            = "Texto";
            // a.Clasificacion, like a.Descripcion above, uses the alias a that the query gives to
            // Tabla.Articulos, so the expression names a column reachable in that join.
            xcampo.NombreCampo          = "a.Clasificacion";
            xcampo.Etiqueta             = "Clasificacion";
            xcampo.SeccionReporte       = "Condicion";

            // Second and last field for ListadoSAT.
            rptc.agregarSiNoExiste(xcampo);
        }
        /// <summary>
        /// Defines ListadoEntradasSalidas over goods-entry detail lines joined to their header,
        /// with condition fields on the line's description and article code.
        /// </summary>
        private void crearReporteListadoEntradasSalidas()
        {
            //verificar si existe el reporte
            clsAD<efReportes> rpt = new clsAD<efReportes>(cadenaConexion, this.sesion);
            // Cantidad is rounded to whole units and Validados to two decimals, so 3.6 shows as 4
            // and 1.256 as 1.26. The query reads only DesgloseEntrada and DocumentoEntrada, with
            // the same Estatus filters as ListadoSAT.
            efReportes reportes = new efReportes
            {
                Id                      = "ListadoEntradasSalidas",
                Nombre                  = "ListadoEntradasSalidas",
                Categoria               = "Reportes",
                FormatoImpresion        = "",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql          = "SELECT [CAMPOAGRUPAR] CodigoArticulo,Descripcion,ROUND(ds.Cantidad,0) Cantidad, ROUND(ds.Validados,2) Validados " +
                                          "FROM Tabla.DesgloseEntrada ds INNER JOIN Tabla.DocumentoEntrada d ON d.Id = ds.IdDocumento " +
                                          "WHERE d.Estatus NOT LIKE 0 AND ds.Estatus = 1[AND][CONDICIONESUSUARIO][PAGINACION]",
            };

            // Report row first, then the fields keyed by IdReporte "ListadoEntradasSalidas".
            rpt.agregarSiNoExiste(reportes);

            //correlacionar la información con los campos
            clsAD<efReportesCampos> rptc = new clsAD<efReportesCampos>(cadenaConexion, this.sesion);
            //crear el campo para el reporte
            efReportesCampos xcampo = new efReportesCampos
            {
                Id                      = "LENSA001",
                IdReporte               = "ListadoEntradasSalidas",
                CodigoCampo             = "[Campo1]",
                TipoCampo               = "Texto",
                NombreCampo             = "ds.Descripcion",
                Etiqueta                = "Descripcion",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte          = "Condicion",
            };

            // xcampo is reused below, so IdReporte and the timestamps stay as set in this
            // initializer.
            rptc.agregarSiNoExiste(xcampo);
            //crear el campo para el reporte
            xcampo.Id                   = "LENSA002";
            xcampo.CodigoCampo          = "[Campo2]";
            xcampo.TipoCampo            = "Texto";
            // ds is DesgloseEntrada in this query, so this field names the detail line's own
            // CodigoArticulo rather than a column of an article table.
            xcampo.NombreCampo          = "ds.CodigoArticulo";
            xcampo.Etiqueta             = "CodigoArticulo";
            xcampo.SeccionReporte       = "Condicion";

            // Completes the pair LENSA001 and LENSA002.
            rptc.agregarSiNoExiste(xcampo);
        }
        /// <summary>
        /// Defines ListadoTraspasos over outgoing-document detail lines (DesgloseSalida joined to
        /// DocumentoSalida), with the same two condition fields as ListadoEntradasSalidas.
        /// </summary>
        private void crearReporteListadoTraspasos()
        {
            //verificar si existe el reporte
            clsAD<efReportes> rpt = new clsAD<efReportes>(cadenaConexion, this.sesion);
            // Unlike the entries report, Cantidad here keeps two decimals (2.456 becomes 2.46) and
            // there is no Validados column. The same DocumentoSalida and DesgloseSalida tables
            // feed ReportePremios below, which narrows them to one client and to lines with
            // points.
            efReportes reportes = new efReportes
            {
                Id                      = "ListadoTraspasos",
                Nombre                  = "ListadoTraspasos",
                Categoria               = "Reportes",
                FormatoImpresion        = "",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql          = "SELECT [CAMPOAGRUPAR] CodigoArticulo,Descripcion,ROUND(ds.Cantidad,2) Cantidad " +
                                          "FROM Tabla.DesgloseSalida ds INNER JOIN Tabla.DocumentoSalida d ON d.Id = ds.IdDocumento " +
                                          "WHERE d.Estatus NOT LIKE 0 AND ds.Estatus = 1[AND][CONDICIONESUSUARIO][PAGINACION]",
            };

            // Report row first, then the fields that carry IdReporte "ListadoTraspasos".
            rpt.agregarSiNoExiste(reportes);

            //correlacionar la información con los campos
            clsAD<efReportesCampos> rptc = new clsAD<efReportesCampos>(cadenaConexion, this.sesion);
            //crear el campo para el reporte
            efReportesCampos xcampo = new efReportesCampos
            {
                Id                      = "LTRASA001",
                IdReporte               = "ListadoTraspasos",
                CodigoCampo             = "[Campo1]",
                TipoCampo               = "Texto",
                NombreCampo             = "ds.Descripcion",
                Etiqueta                = "Descripcion",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte          = "Condicion",
            };

            // The shared xcampo keeps IdReporte and timestamps for the next field.
            rptc.agregarSiNoExiste(xcampo);
            //crear el campo para el reporte
            xcampo.Id                   = "LTRASA002";
            xcampo.CodigoCampo          = "[Campo2]";
            xcampo.TipoCampo            = "Texto";
            // ds aliases DesgloseSalida here, so the condition targets the line's article code.
            xcampo.NombreCampo          = "ds.CodigoArticulo";
            xcampo.Etiqueta             = "CodigoArticulo";
            xcampo.SeccionReporte       = "Condicion";

            // Completes the pair LTRASA001 and LTRASA002.
            rptc.agregarSiNoExiste(xcampo);
        }
        /// <summary>
        /// Defines ListadoComplementosPago, a single-table listing of documentocfdicobro rows, with
        /// one condition field on the company name.
        /// </summary>
        private void crearReporteListadoComplementosPago()
        {
            //verificar si existe el reporte
            clsAD<efReportes> rpt = new clsAD<efReportes>(cadenaConexion, this.sesion);
            // Unlike the detail-line reports, this template has spaces around each token and
            // carries an [ORDEN] token between the conditions and [PAGINACION]. Columns are
            // unqualified because only one table is read; Total is rounded to two decimals.
            efReportes reportes = new efReportes
            {
                Id                      = "ListadoComplementosPago",
                Nombre                  = "ListadoComplementosPago",
                Categoria               = "Reportes",
                FormatoImpresion        = "",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql          = "SELECT [CAMPOAGRUPAR] Id,NombreValidacion,FechaCreacion,NombreEmpresa,ROUND(Total,2) Total " +
                                          "FROM Tabla.documentocfdicobro WHERE Estatus NOT LIKE 0 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
            };

            // Report row first, then its single field.
            rpt.agregarSiNoExiste(reportes);

            //correlacionar la información con los campos
            clsAD<efReportesCampos> rptc = new clsAD<efReportesCampos>(cadenaConexion, this.sesion);
            //crear el campo para el reporte
            efReportesCampos xcampo = new efReportesCampos
            {
                Id                      = "LCOMP001",
                IdReporte               = "ListadoComplementosPago",
                CodigoCampo             = "[Campo1]",
                TipoCampo               = "Texto",
                NombreCampo             = "NombreEmpresa",
                Etiqueta                = "NombreEmpresa",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte          = "Condicion",
            };

            // Only one field is registered, so xcampo is not reassigned in this method.
            rptc.agregarSiNoExiste(xcampo);
        }
        /// <summary>
        /// Defines ReporteComparaCotizaciones, which sets each requested article beside the two
        /// lowest supplier quotes taken from requisition documents whose NombreValidacion contains
        /// "Cotizacion".
        /// </summary>
        private void crearReporteReporteComparaCotizaciones()
        {
            //verificar si existe el reporte
            clsAD<efReportes> rpt = new clsAD<efReportes>(cadenaConexion, this.sesion);
            // Subqueries r and s compute the same ranking: per codigoArticulo, ROW_NUMBER orders
            // quote lines by PrecioUnitario cast to an unsigned integer, ascending. r is
            // inner-joined at RN = 1, so only articles with at least one quote appear; s is
            // left-joined at RN = 2 and IFNULL gives '' or 0 when there is no second quote. With
            // quotes 120, 95 and 110 and UltimoCostoCaja 100, supplier 1 is the 95 quote
            // (Diferencia1 -5) and supplier 2 the 110 quote (Diferencia2 10). CantidadCapturada2
            // is the literal 0.
            efReportes reportes = new efReportes
            {
                Id                      = "ReporteComparaCotizaciones",
                Nombre                  = "Listado Comparador de Cotizaciones",
                Categoria               = "Reportes",
                FormatoImpresion        = "",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql          = "SELECT [CAMPOAGRUPAR]" +
                                          "ds.IdArticulo,ds.CodigoArticulo CodigoArticulo, ds.Descripcion,Grupo,Tipo,a.UltimoCostoCaja,a.UnidadCompraDefault UnidadCapturada,ds.CantidadCapturada CantidadCapturada1, " +
                                          "r.NombreEmpresa CodigosProveedor1,r.PrecioUnitario PrecioCapturado1,(r.PrecioUnitario - a.UltimoCostoCaja) Diferencia1,r.Comentarios Comentarios1,0 CantidadCapturada2," +
                                          "IFNULL(s.NombreEmpresa,'') CodigosProveedor2,IFNULL(s.PrecioUnitario,0.0) PrecioCapturado2,IFNULL((s.PrecioUnitario - a.UltimoCostoCaja),0) Diferencia2, " +
                                          "IFNULL(s.Comentarios,'') Comentarios2 " +
                                          "FROM Tabla.DesgloseRequisicion ds " +
                                          "INNER JOIN Tabla.DocumentoRequisicion dr ON ds.IdDocumento = dr.Id " +
                                          "INNER JOIN Tabla.Articulos a ON a.Id = ds.IdArticulo " +
                                          "INNER JOIN Tabla.articulosinventario i ON a.Id = i.Id " +
                                          "INNER JOIN (SELECT p.NombreEmpresa, ds.PrecioUnitario, Comentarios, codigoArticulo, ROW_NUMBER() OVER(PARTITION BY codigoArticulo ORDER BY CAST(PrecioUnitario AS UNSIGNED) ASC) RN " +
                                          "FROM Tabla.DesgloseRequisicion ds INNER JOIN Tabla.DocumentoRequisicion dr ON dr.Id = ds.IdDocumento INNER JOIN Tabla.Proveedores p ON p.Id = dr.IdEmpresa " +
                                          "WHERE dr.Estatus = 1 AND ds.Estatus = 1 AND dr.NombreValidacion LIKE '%Cotizacion%') r ON r.codigoArticulo = ds.CodigoArticulo AND r.RN = 1 " +
                                          "LEFT JOIN (SELECT p.NombreEmpresa, ds.PrecioUnitario, Comentarios, codigoArticulo, ROW_NUMBER() OVER(PARTITION BY codigoArticulo ORDER BY CAST(PrecioUnitario AS UNSIGNED) ASC) RN " +
                                          "FROM Tabla.DesgloseRequisicion ds INNER JOIN Tabla.DocumentoRequisicion dr ON dr.Id = ds.IdDocumento INNER JOIN Tabla.Proveedores p ON p.Id = dr.IdEmpresa " +
                                          "WHERE dr.Estatus = 1 AND ds.Estatus = 1 AND dr.NombreValidacion LIKE '%Cotizacion%') s ON s.codigoArticulo = ds.CodigoArticulo AND s.RN = 2 " +
                                          "WHERE dr.Estatus = 1 AND ds.Estatus = 1 AND dr.NombreValidacion LIKE '%Cotizacion%'[AND][CONDICIONESUSUARIO] " + 
                                          " GROUP BY ds.Descripcion " + 
                                          "[PAGINACION]",
            };

            // The outer WHERE repeats the subqueries' Estatus and "Cotizacion" filters, appends
            // [AND][CONDICIONESUSUARIO], then groups by ds.Descripcion before [PAGINACION]; there
            // is no [ORDEN] token in this template.
            rpt.agregarSiNoExiste(reportes);

            //correlacionar la información con los campos
            clsAD<efReportesCampos> rptc = new clsAD<efReportesCampos>(cadenaConexion, this.sesion);
            //crear el campo para el reporte
            efReportesCampos xcampo = new efReportesCampos
            {
                Id                      = "RLCC01",
                IdReporte               = "ReporteComparaCotizaciones",
                CodigoCampo             = "[Campo1]",
                TipoCampo               = "Texto",
                NombreCampo             = "ds.Descripcion",
                Etiqueta                = "Descripcion",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte          = "Condicion",
            };

            // First field is on ds.Descripcion, the same column the query groups by; xcampo is
            // reused for the second field.
            rptc.agregarSiNoExiste(xcampo);
            xcampo.Id                   = "RLCC02";
            xcampo.IdReporte            = "ReporteComparaCotizaciones";
            xcampo.CodigoCampo          = "[Campo2]";
            xcampo.TipoCampo            = "Texto";
            // a.Grupo comes from the articles table joined as a; Grupo also appears unqualified in
            // the SELECT list.
            xcampo.NombreCampo          = "a.Grupo";
            xcampo.Etiqueta             = "Grupo";
            xcampo.SeccionReporte       = "Condicion";

            // Second and last field for the quote comparison.
            rptc.agregarSiNoExiste(xcampo);
        }

        /// <summary>
        /// Defines ReporteCobros, listing DocumentoCobro rows with balance, payment and total, with
        /// condition fields on company name and payment form.
        /// </summary>
        private void crearReporteCobros()
        {
            //verificar si existe el reporte
            clsAD<efReportes> rpt = new clsAD<efReportes>(cadenaConexion, this.sesion);
            // Folio is returned under the alias FolioGrupo, and Saldo, Abono and Total each round
            // to two decimals (1234.567 becomes 1234.57). Both CodigoFormaPago and FormaPago are
            // returned.
            efReportes reportes = new efReportes
            {
                Id                      = "ReporteCobros",
                Nombre                  = "Listado de cobros",
                Categoria               = "Reportes",
                FormatoImpresion        = "",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql          = "SELECT [CAMPOAGRUPAR] Id,NombreValidacion,FechaDocumento,Folio FolioGrupo,IdVentaCompra,NombreEmpresa," +
                                          "CodigoFormaPago ,FormaPago,ROUND(Saldo,2) Saldo,ROUND(Abono,2) Abono,ROUND(Total,2) Total " +
                                          "FROM Tabla.DocumentoCobro  [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
            };

             // Report row first, then the fields with IdReporte "ReporteCobros".
             rpt.agregarSiNoExiste(reportes);

            //correlacionar la información con los campos
            clsAD<efReportesCampos> rptc = new clsAD<efReportesCampos>(cadenaConexion, this.sesion);
            //crear el campo para el reporte
            efReportesCampos xcampo = new efReportesCampos
            {
                Id                      = "RLISC01",
                IdReporte               = "ReporteCobros",
                CodigoCampo             = "[Campo1]",
                TipoCampo               = "Texto",
                NombreCampo             = "NombreEmpresa",
                Etiqueta                = "NombreEmpresa",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte          = "Condicion",
            };

            // The shared xcampo keeps the timestamps set above for the second field.
            rptc.agregarSiNoExiste(xcampo);
            //crear el campo para el reporte
            xcampo.Id                   = "RLISC02";
            xcampo.IdReporte            = "ReporteCobros";
            xcampo.CodigoCampo          = "[Campo2]";
            xcampo.TipoCampo            = "Texto";
            // FormaPago is a plain column of DocumentoCobro, the only table this query reads.
            xcampo.NombreCampo          = "FormaPago";
            xcampo.Etiqueta             = "FormaPago";
            xcampo.SeccionReporte       = "Condicion";

            // Second and last field for ReporteCobros.
            rptc.agregarSiNoExiste(xcampo);
        }
        /// <summary>
        /// Defines ReporteArticulos over active articles joined to articulosinventario on equal Id,
        /// with five condition fields, the most of any report here.
        /// </summary>
        private void crearReporteArticulos()
        {
            //verificar si existe el reporte
            clsAD<efReportes> rpt = new clsAD<efReportes>(cadenaConexion, this.sesion);
            // InventarioGeneral is shown rounded to whole units under the alias Existencias (12.6
            // becomes 13) and Precio1 to two decimals; a.Id is qualified because both joined
            // tables have an Id column, as the join a.Id = i.Id shows.
            efReportes reportes = new efReportes
            {
                Id                      = "ReporteArticulos",
                Nombre                  = "Listado de Articulos",
                Categoria               = "Reportes",
                FormatoImpresion        = "",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql          = "SELECT [CAMPOAGRUPAR] a.Id Id,Codigo,Descripcion,ROUND(InventarioGeneral,0) Existencias," +
                                          "ROUND(Precio1,2) Precio1 " +
                                          "FROM Tabla.articulos a INNER JOIN Tabla.articulosinventario i ON a.Id = i.Id WHERE a.Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
            };

            // Report row first, then five fields that all carry IdReporte "ReporteArticulos".
            rpt.agregarSiNoExiste(reportes);

            //correlacionar la información con los campos
            clsAD<efReportesCampos> rptc = new clsAD<efReportesCampos>(cadenaConexion, this.sesion);
            //crear el campo para el reporte
            efReportesCampos xcampo = new efReportesCampos
            {
                Id                      = "RLIA01",
                IdReporte               = "ReporteArticulos",
                CodigoCampo             = "[Campo1]",
                TipoCampo               = "Texto",
                NombreCampo             = "Codigo",
                Etiqueta                = "Codigo",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte          = "Condicion",
            };

            // xcampo is reassigned four more times below; each call stores the values current at
            // that moment.
            rptc.agregarSiNoExiste(xcampo);

            //crear el campo para el reporte
            xcampo.Id                   = "RLIA02";
            xcampo.IdReporte            = "ReporteArticulos";
            xcampo.CodigoCampo          = "[Campo2]";
            xcampo.TipoCampo            = "Texto";
            // Descripcion and Codigo are also among the selected columns, so these conditions
            // filter on values the listing shows.
            xcampo.NombreCampo          = "Descripcion";
            xcampo.Etiqueta             = "Descripcion";
            xcampo.SeccionReporte       = "Condicion";

            rptc.agregarSiNoExiste(xcampo);

            //crear el campo para el reporte
            xcampo.Id                   = "RLIA03";
            xcampo.IdReporte            = "ReporteArticulos";
            xcampo.CodigoCampo          = "[Campo3]";
            xcampo.TipoCampo            = "Texto";
            // Grupo and Tipo are not among the selected columns; they appear here only as
            // conditions.
            xcampo.NombreCampo          = "Grupo";
            xcampo.Etiqueta             = "Grupo";
            xcampo.SeccionReporte       = "Condicion";

            rptc.agregarSiNoExiste(xcampo);

            //crear el campo para el reporte
            xcampo.Id                   = "RLIA04";
            xcampo.IdReporte            = "ReporteArticulos";
            xcampo.CodigoCampo          = "[Campo4]";
            xcampo.TipoCampo            = "Texto";
            xcampo.NombreCampo          = "Tipo";
            xcampo.Etiqueta             = "Tipo";
            xcampo.SeccionReporte       = "Condicion";

            rptc.agregarSiNoExiste(xcampo);
            //crear el campo para el reporte
            xcampo.Id                   = "RLIA05";
            xcampo.IdReporte            = "ReporteArticulos";
            xcampo.CodigoCampo          = "[Campo5]";
            // The only "Numero" field in this document; it names the raw InventarioGeneral column,
            // not the rounded Existencias alias, so it refers to the unrounded stock value.
            xcampo.TipoCampo            = "Numero";
            xcampo.NombreCampo          = "InventarioGeneral";
            xcampo.Etiqueta             = "InventarioGeneral";
            xcampo.SeccionReporte       = "Condicion";

            // Fifth and last field for ReporteArticulos.
            rptc.agregarSiNoExiste(xcampo);
        }
        /// <summary>
        /// Defines ReporteFacturasVentas, a listing of sale-invoice headers with Estatus 1, with
        /// condition fields on Id, company name and a date.
        /// </summary>
        private void crearReporteFacturasVentas()
        {
            //verificar si existe el reporte
            clsAD<efReportes> rpt = new clsAD<efReportes>(cadenaConexion, this.sesion);
            // ListadoSAT reads the same invoice table through its detail lines with Estatus NOT
            // LIKE 0; this one reads the headers directly and keeps Estatus = 1. Total is rounded
            // to two decimals.
            efReportes reportes = new efReportes
            {
                Id                      = "ReporteFacturasVentas",
                Nombre                  = "Listado de facturas",
                Categoria               = "Reportes",
                FormatoImpresion        = "",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql          = "SELECT [CAMPOAGRUPAR]  Id,FechaModificacion,NombreEmpresa,NombreValidacion,ROUND(Total,2) Total, Estatus  " +
                                                 "FROM Tabla.documentofacturaventa WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
            };

            // Report row first, then three fields keyed by IdReporte "ReporteFacturasVentas".
            rpt.agregarSiNoExiste(reportes);

            //correlacionar la información con los campos
            clsAD<efReportesCampos> rptc = new clsAD<efReportesCampos>(cadenaConexion, this.sesion);
            //crear el campo para el reporte
            efReportesCampos xcampo = new efReportesCampos
            {
                Id                      = "RLFV0001",
                IdReporte               = "ReporteFacturasVentas",
                CodigoCampo             = "[Campo1]",
                TipoCampo               = "Texto",
                NombreCampo             = "Id",
                Etiqueta                = "Id",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte          = "Condicion",
            };

            // Field Ids in this report use four digits (RLFV0001); xcampo is reused for the next
            // two fields.
            rptc.agregarSiNoExiste(xcampo);

            //crear el campo para el reporte
            xcampo.Id                   = "RLFV0002";
            xcampo.CodigoCampo          = "[Campo2]";
            xcampo.TipoCampo            = "Texto";
            xcampo.NombreCampo          = "NombreEmpresa";
            xcampo.Etiqueta             = "NombreEmpresa";
            xcampo.SeccionReporte       = "Condicion";

            rptc.agregarSiNoExiste(xcampo);

            //crear el campo para el reporte
            xcampo.Id                   = "RLFV0003";
            xcampo.CodigoCampo          = "[Campo3]";
            // The only "Fechas" field in this document, on FechaDocumento; the listing's own date
            // column is FechaModificacion.
            xcampo.TipoCampo            = "Fechas";
            xcampo.NombreCampo          = "FechaDocumento";
            xcampo.Etiqueta             = "FechaDocumento";
            xcampo.SeccionReporte       = "Condicion";

            // Third and last field for ReporteFacturasVentas.
            rptc.agregarSiNoExiste(xcampo);
        }
        /// <summary>
        /// Defines ReportePremios, listing outgoing-document lines that carry points for one fixed
        /// client, with one condition on the line description.
        /// </summary>
        private void crearReportePremios()
        {
            //verificar si existe el reporte
            clsAD<efReportes> rpt = new clsAD<efReportes>(cadenaConexion, this.sesion);
            // '000001' is the Id insertarArticuloClienteProveedorDefault gives to the client named
            // CANJE DE PREMIOS, so only documents for that client appear. Lines need Puntos above
            // 0.0 and Estatus 1 on both header and line; Puntos and Total round to two decimals
            // and Cantidad to whole units. Sorting is fixed to newest FechaCreacion first, so
            // there is no [ORDEN] token and [PAGINACION] follows the ORDER BY.
            efReportes reportes = new efReportes
            {
                Id                      = "ReportePremios",
                Nombre                  = "Listado de ventas con premios",
                Categoria               = "Reportes",
                FormatoImpresion        = "",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql          = "SELECT [CAMPOAGRUPAR] d.Id,d.FechaCreacion,ds.Descripcion,ROUND(ds.Cantidad,0) Cantidad,ROUND(ds.Puntos,2) Puntos,ROUND(ds.Total,2) Total  " +
                                          "FROM Tabla.DocumentoSalida d INNER JOIN Tabla.DesgloseSalida ds ON ds.IdDocumento = d.Id WHERE d.Estatus = 1 " +
                                          "AND d.IdEmpresa = '000001' AND ds.Puntos > 0.0 AND ds.Estatus = 1[AND][CONDICIONESUSUARIO] ORDER BY d.FechaCreacion DESC[PAGINACION]",
            };

            // Report row first, then its single field.
            rpt.agregarSiNoExiste(reportes);

            //correlacionar la información con los campos
            clsAD<efReportesCampos> rptc = new clsAD<efReportesCampos>(cadenaConexion, this.sesion);
            //crear el campo para el reporte
            efReportesCampos xcampo = new efReportesCampos
            {
                Id                      = "RLVPR0001",
                IdReporte               = "ReportePremios",
                CodigoCampo             = "[Campo1]",
                TipoCampo               = "Texto",
                NombreCampo             = "ds.Descripcion",
                Etiqueta                = "Medico",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte          = "Condicion",
            };

            // Single field, whose Etiqueta "Medico" differs from the column name ds.Descripcion,
            // while the other fields here use the column's own name as the label.
            rptc.agregarSiNoExiste(xcampo);
        }
        /// <summary>
        /// Defines ReporteProveedores over active suppliers, with condition fields on company name
        /// and code.
        /// </summary>
        private void crearReporteProveedores()
        {
            //verificar si existe el reporte
            clsAD<efReportes> rpt = new clsAD<efReportes>(cadenaConexion, this.sesion);
            // Tels is the SQL expression Telefono+Celular; the result columns are Id, Codigo,
            // NombreEmpresa, Tels and Correo, filtered to Estatus=1.
            efReportes reportes = new efReportes
            {
                Id                      = "ReporteProveedores",
                Nombre                  = "Listado de Proveedores",
                Categoria               = "Reportes",
                FormatoImpresion        = "",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql          = "SELECT [CAMPOAGRUPAR] Id,Codigo,NombreEmpresa,Telefono+Celular Tels,Correo FROM Tabla.proveedores WHERE Estatus=1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
            };

            // Report row first, then the fields with IdReporte "ReporteProveedores".
            rpt.agregarSiNoExiste(reportes);

            //correlacionar la información con los campos
            clsAD<efReportesCampos> rptc = new clsAD<efReportesCampos>(cadenaConexion, this.sesion);
            //crear el campo para el reporte
            efReportesCampos xcampo = new efReportesCampos
            {
                Id                      = "RLPR01",
                IdReporte               = "ReporteProveedores",
                CodigoCampo             = "[Campo1]",
                TipoCampo               = "Texto",
                NombreCampo             = "NombreEmpresa",
                Etiqueta                = "NombreEmpresa",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte          = "Condicion",
            };

            // The shared xcampo keeps the timestamps set above for the second field.
            rptc.agregarSiNoExiste(xcampo);

            //crear el campo para el reporte
            xcampo.Id                   = "RLPR02";
            xcampo.IdReporte            = "ReporteProveedores";
            xcampo.CodigoCampo          = "[Campo2]";
            xcampo.TipoCampo            = "Texto";
            xcampo.NombreCampo          = "Codigo";
            xcampo.Etiqueta             = "Codigo";
            xcampo.SeccionReporte       = "Condicion";

            // Second and last field for ReporteProveedores.
            rptc.agregarSiNoExiste(xcampo);
        }
        #endregion

        /// <summary>
        /// Writes fixed default records: a catch-all article "000000" with its inventory row,
        /// clients "000000" and "000001" with finance rows, supplier "000000", and supplier finance
        /// rows "000000" and "000001". Unlike the report methods, every insert here goes through
        /// agregar rather than agregarSiNoExiste.
        /// </summary>
        private void insertarArticuloClienteProveedorDefault()
        {
            //Articulo
            clsAD<efArticulos> raArticulos = new clsAD<efArticulos>(cadenaConexion, this.sesion);
            // Id and Codigo share "000000"; only Descripcion "VARIOS" and the timestamps are set,
            // so other properties keep their defaults.
            efArticulos articulo = new efArticulos
            {
                Id                  = "000000",
                Codigo              = "000000",
                Descripcion         = "VARIOS",
                FechaCreacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion   = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion  = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
            };

            raArticulos.agregar(articulo);

            //Articulo inventario
            clsAD<efArticulosInventario> raArticulosInventario = new clsAD<efArticulosInventario>(cadenaConexion, this.sesion);
            // The inventory row reuses the article's Id, matching how ReporteArticulos and
            // ReporteComparaCotizaciones join articles to articulosinventario on a.Id = i.Id.
            efArticulosInventario inventario = new efArticulosInventario
            {
                Id                      = "000000",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
            };

            raArticulosInventario.agregar(inventario);

            //Cliente General
            clsAD<efClientes> raClientes = new clsAD<efClientes>(cadenaConexion, this.sesion);
            // Fiscal fields are stored as the strings clsHelpers.descripcionListadoEnum returns
            // for the c_FormaPago, c_MetodoPago, c_RegimenFiscal and c_UsoCFDI values, not as the
            // enum values. Rfc, RazonSocial and these fiscal strings carry over to the second
            // client below.
            efClientes cliente = new efClientes
            {
                Id = "000000",
                Codigo = "000000",
                NombreEmpresa = "PUBLICO EN GENERAL",
                Rfc = "XAXX010101000",
                RazonSocial = "PUBLICO EN GENERAL",
                FormaPago = clsHelpers.descripcionListadoEnum(c_FormaPago.Efectivo),
                MetodoPago = clsHelpers.descripcionListadoEnum(c_MetodoPago.PUE),
                CodigoPostal = "47600",
                RegimenFiscal = clsHelpers.descripcionListadoEnum(c_RegimenFiscal._616),
                UsoCfdi = clsHelpers.descripcionListadoEnum(c_UsoCFDI.S01),
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
            };
            // Stored before the same object is re-keyed, so this call writes the "PUBLICO EN
            // GENERAL" values under Id "000000".
            raClientes.agregar(cliente);

            //segundo cliente (no borrar)
            cliente.Id = "000001";
            // Only Id, Codigo, NombreEmpresa and PrecioPreferente change; Rfc, RazonSocial, fiscal
            // strings, postal code and timestamps stay those of client "000000". ReportePremios
            // filters its query on d.IdEmpresa = '000001', this client's Id.
            cliente.Codigo = "000001";
            cliente.NombreEmpresa = "CANJE DE PREMIOS";
            cliente.PrecioPreferente = 2;

            // Second client insert, now with PrecioPreferente 2, which the first client was not
            // given.
            raClientes.agregar(cliente);
            //Termina cliente general

            //Datos financieros de cliente general
            clsAD<efClientesFinanzas> raClientesFinanzas = new clsAD<efClientesFinanzas>(cadenaConexion, this.sesion);
            // Finance rows hold only the client Id and timestamps; one object is stored twice,
            // first as "000000", then re-keyed to "000001".
            efClientesFinanzas finanzas = new efClientesFinanzas
            {
                Id = "000000",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
            };
            raClientesFinanzas.agregar(finanzas);
            //segundo finanzas
            finanzas.Id = "000001";
            // Finance row for the "000001" client.
            raClientesFinanzas.agregar(finanzas);
            //Termina finanzas general

            //Proveedor General
            clsAD<efProveedores> raProveedores = new clsAD<efProveedores>(cadenaConexion, this.sesion);
            // Only one supplier is created; its finance row follows with the same Id.
            efProveedores proveedor = new efProveedores
            {
                Id = "000000",
                Codigo = "000000",
                NombreEmpresa = "PROVEEDOR GENERAL",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
            };
            raProveedores.agregar(proveedor);
            //Termina proveedor general

            //Datos financieros de proveedor general
            clsAD<efProveedoresFinanzas> raProveedoresFinanzas = new clsAD<efProveedoresFinanzas>(cadenaConexion, this.sesion);
            // As with clients, one finance object is stored and then re-keyed before the second
            // insert.
            efProveedoresFinanzas proveedorFinanzas = new efProveedoresFinanzas
            {
                Id = "000000",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
            };
            raProveedoresFinanzas.agregar(proveedorFinanzas);
            //Terminan datos financieros del proveedor general

            proveedorFinanzas.Id = "000001";
            // The re-keyed supplier finance row "000001" is the last insert of this method.
            raProveedoresFinanzas.agregar(proveedorFinanzas);
        }

        /// <summary>
        /// Defines ReporteInventarios over DocumentoInventario headers with Estatus 1; unlike the
        /// other report methods it registers no efReportesCampos rows, so only the report
        /// definition is written.
        /// </summary>
        private void crearReporteInventarios()
        {
            //verificar si existe el reporte
            clsAD<efReportes> rpt = new clsAD<efReportes>(cadenaConexion, this.sesion);
            // Total is rounded to two decimals and FechaSincronizacion is returned alongside
            // FechaDocumento; the template ends with [AND] [CONDICIONESUSUARIO] [ORDEN]
            // [PAGINACION].
            efReportes reportes = new efReportes
            {
                Id                      = "ReporteInventarios",
                Nombre                  = "Listado de inventarios",
                Categoria               = "Reportes",
                FormatoImpresion        = "",
                FechaCreacion           = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion       = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion      = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion     = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql          = "SELECT [CAMPOAGRUPAR] Id,NombreValidacion,FechaDocumento,FechaSincronizacion,NombreEmpresa,ROUND(Total,2) Total FROM Tabla.DocumentoInventario " +
                                          "WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
            };

            // The report row is the only write in this method.
            rpt.agregarSiNoExiste(reportes);
        }
    }
}
