/*
 * Seeds the report catalog used by the reporting screens. Each method builds one efReportes row
 * holding a report's Id, display name, category and a SQL template, and passes it to
 * agregarSiNoExiste through a clsAD<efReportes> opened with the shared cadenaConexion and sesion.
 * It then does the same for the efReportesCampos rows that list the columns a user may filter that
 * report on. Field rows point back to their report through IdReporte, which must equal the
 * report's Id. The SQL is stored as text with bracketed markers such as [CAMPOAGRUPAR], [AND],
 * [CONDICIONESUSUARIO], [ORDEN] and [PAGINACION] left in place, and nothing here expands them.
 */
using libOpravy;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.Design;
using System.Data.Common;
using System.Net.Mail;
using System.Net.WebSockets;
using File = System.IO.File;

namespace libOpravy
{
    internal partial class clsADActualizaciones
    {
        #region Reportes
        /// <summary>
        /// Registers the pending-prescription listing. It returns sale lines whose
        /// InformacionReceta is 'Pendiente', joined to Articulos for CodigoBarras and to the parent
        /// DocumentoVenta, so lines from a sale whose Estatus is not 1 drop out. The template has a
        /// fixed ORDER BY with the newest first and carries no [ORDEN] or [PAGINACION] marker,
        /// unlike most reports in this file.
        /// </summary>
        void crearReporteRecetasFaltantes()
        {
            // Each method opens its own data-access objects from cadenaConexion and sesion, and
            // none are kept between methods.
            clsAD<efReportes> ADReportes = new(cadenaConexion, sesion, false);
            // The four timestamps each come from a separate DateNow call using sesion.ZonaHoraria.
            // In the SQL, ROUND(d.Cantidad,2) shows 1.2349 as 1.23, and the \r\n sequences are
            // only line breaks inside the query text.
            efReportes reporte = new()
            {
                Id = "ListadoRecetasPendientes",
                Nombre = "Listado de recetas pendientes",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT d.Id,d.IdDocumento, d.FechaCreacion,d.IdArticulo,a.CodigoBarras, d.Descripcion,ROUND(d.Cantidad,2) Cantidad FROM Tabla.DesgloseVenta d \r\nINNER JOIN Tabla.Articulos a ON a.Id = d.IdArticulo \r\nINNER JOIN Tabla.DocumentoVenta v on v.Id = d.IdDocumento\r\nWHERE  d.Estatus= 1 AND v.Estatus = 1 AND d.InformacionReceta = 'Pendiente'  [AND] [CONDICIONESUSUARIO] ORDER BY d.FechaCreacion DESC"

            };
            // The report row is passed in before any of its field rows, so the Id those rows name
            // in IdReporte is added first.
            ADReportes.agregarSiNoExiste(reporte);

            // A field row ties a marker name (CodigoCampo) to a column (NombreCampo), a value kind
            // (TipoCampo, one of Texto, Fechas or Numero in this file) and the Condicion section.
            // NombreCampo is written with the aliases of the report's own SQL. For example,
            // d.IdDocumento only resolves because the template aliases DesgloseVenta as d, so
            // renaming an alias in InstruccionSql means updating these rows too.
            clsAD<efReportesCampos> ADReportescampos = new(cadenaConexion, sesion, false);
            efReportesCampos campos = new()
            {
                Id = "LRPE0001",
                IdReporte = "ListadoRecetasPendientes",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "d.IdDocumento",
                Etiqueta = "Id",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            // The first filter lets users narrow the list by sale document Id, which is shown
            // under the label Id.
            ADReportescampos.agregarSiNoExiste(campos);




            // The second field is built as a new object rather than by editing the first. Several
            // later methods instead reuse one instance and reassign its properties.
            campos = new efReportesCampos()
            {
                Id = "LRPE0002",
                IdReporte = "ListadoRecetasPendientes",
                CodigoCampo = "[Campo2]",
                TipoCampo = "Texto",
                NombreCampo = "d.Descripcion",
                Etiqueta = "Descripcion",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            // Both filters are text filters on DesgloseVenta columns, so neither needs the
            // Articulos or DocumentoVenta aliases.
            ADReportescampos.agregarSiNoExiste(campos);



        }

        /// <summary>
        /// Registers the doctors listing over Tabla.medicos, limited to rows with Estatus 1. The
        /// Codigo column is returned under the alias DGP. Ordering and paging are left entirely to
        /// the [ORDEN] and [PAGINACION] markers at the end of the template.
        /// </summary>
        void crearReporteListadoMedicos()
        {
            clsAD<efReportes> ADReportes = new(cadenaConexion, sesion, false);
            efReportes reporte = new()
            {
                Id = "ListadoMedicos",
                Nombre = "Listado de médicoss",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,Codigo DGP,NombreEmpresa,Celular,Correo FROM Tabla.medicos WHERE Estatus=1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"

            };
            // Ids and names such as ListadoMedicos are plain string keys, and the field row below
            // repeats this exact Id in IdReporte.
            ADReportes.agregarSiNoExiste(reporte);

            clsAD<efReportesCampos> ADReportescampos = new(cadenaConexion, sesion, false);
            // The only filter is NombreEmpresa, written without an alias because the query reads a
            // single table.
            efReportesCampos campos = new()
            {
                Id = "LIME0001",
                IdReporte = "ListadoMedicos",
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
            ADReportescampos.agregarSiNoExiste(campos);




        }

        /// <summary>
        /// Registers the prescribed-medicines listing. The inner join to Medicos on d.IdMedico
        /// already keeps only sale lines with a matching doctor, and the NOT LIKE '' test also
        /// drops lines whose IdMedico is empty text. Doctor name and Codigo are returned as Medico
        /// and DGP, and results have a fixed ORDER BY with the newest first.
        /// </summary>
        void crearReporteMedicamentosRecetados()
        {
            clsAD<efReportes> ADReportes = new(cadenaConexion, sesion, false);
            efReportes reporte = new()
            {
                Id = "ListadoMedicamentosRecetados",
                Nombre = "Listado de medicamentos con receta",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT d.Id,d.IdDocumento, d.FechaCreacion,d.IdArticulo,a.CodigoBarras, d.Descripcion,m.NombreEmpresa Medico,m.Codigo DGP,ROUND(d.Cantidad,2) Cantidad FROM Tabla.DesgloseVenta d INNER JOIN Tabla.Articulos a ON a.Id = d.IdArticulo INNER JOIN Tabla.DocumentoVenta v on v.Id = d.IdDocumento INNER JOIN Tabla.Medicos m ON m.Id = d.IdMedico WHERE  d.Estatus = 1 AND v.Estatus = 1 AND d.IdMedico NOT LIKE ''[AND][CONDICIONESUSUARIO] ORDER BY d.FechaCreacion DESC"

            };
            ADReportes.agregarSiNoExiste(reporte);

            clsAD<efReportesCampos> ADReportescampos = new(cadenaConexion, sesion, false);
            // The filter column m.NombreEmpresa depends on the template aliasing Medicos as m. Its
            // label Medico matches the output column name used for the same value.
            efReportesCampos campos = new()
            {
                Id = "LMRE0001",
                IdReporte = "ListadoMedicamentosRecetados",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "m.NombreEmpresa",
                Etiqueta = "Medico",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            ADReportescampos.agregarSiNoExiste(campos);
        }

        /// <summary>
        /// Registers the listing of sales with prizes. It reads DocumentoSalida headers with their
        /// DesgloseSalida lines, keeping active headers of the IdEmpresa literal written in the SQL
        /// and active lines whose Puntos are above zero. ROUND(...,0) shows a Cantidad of 2.6 as 3
        /// and Puntos as whole numbers, while Total keeps two decimals. [PAGINACION] follows ORDER
        /// BY with no space between them.
        /// </summary>
        void crearReporteVentasPremios()
        {
            clsAD<efReportes> ADReportes = new(cadenaConexion, sesion, false);
            efReportes reporte = new()
            {
                Id = "ListadoVentasPremios",
                Nombre = "Listado de ventas con premios",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] d.Id,d.FechaCreacion,ds.Descripcion,ROUND(ds.Cantidad,0) Cantidad,ROUND(ds.Puntos,0) Puntos,ROUND(ds.Total,2) Total  FROM Tabla.DocumentoSalida d INNER JOIN Tabla.DesgloseSalida ds ON ds.IdDocumento = d.Id WHERE d.Estatus = 1 AND d.IdEmpresa = '000001' AND ds.Puntos > 0.0 AND ds.Estatus = 1[AND][CONDICIONESUSUARIO] ORDER BY d.FechaCreacion DESC[PAGINACION]"

            };
            ADReportes.agregarSiNoExiste(reporte);

            clsAD<efReportesCampos> ADReportescampos = new(cadenaConexion, sesion, false);
            // The single filter searches the line description ds.Descripcion, using the ds alias
            // from the template.
            efReportesCampos campos = new()
            {
                Id = "LVPR0001",
                IdReporte = "ListadoVentasPremios",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "ds.Descripcion",
                Etiqueta = "Medico",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            ADReportescampos.agregarSiNoExiste(campos);
        }

        /// <summary>
        /// Registers the listing of sales still to invoice. It keeps documentoventa rows with
        /// Estatus 1 whose IdFactura is the empty string, so a sale leaves this list once IdFactura
        /// holds any value.
        /// </summary>
        void crearReporteListadoVentasFacturar()
        {
            clsAD<efReportes> ADReportes = new(cadenaConexion, sesion, false);
            efReportes reporte = new()
            {
                Id = "ListadoVentasFacturar",
                Nombre = "Listado de ventas por facturar",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,FechaDocumento,NombreEmpresa,NombreValidacion,ROUND(Total,2) Total FROM Tabla.documentoventa WHERE Estatus = 1 AND IdFactura = '' [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"

            };
            ADReportes.agregarSiNoExiste(reporte);

            clsAD<efReportesCampos> ADReportescampos = new(cadenaConexion, sesion, false);
            // The three fields of this report give two text filters and one date filter.
            efReportesCampos campos = new()
            {
                Id = "LVFR0001",
                IdReporte = "ListadoVentasFacturar",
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
            // After this first add, the same campos instance is changed in place and passed again
            // for each further field.
            ADReportescampos.agregarSiNoExiste(campos);

            // Only Id, CodigoCampo, TipoCampo, NombreCampo, Etiqueta and SeccionReporte are
            // reassigned. IdReporte and the four dates carry over from the initializer above, so
            // any new field added this way inherits this report's IdReporte.
            campos.Id = "LVFR0002";
            campos.CodigoCampo = "[Campo2]";
            campos.TipoCampo = "Texto";
            campos.NombreCampo = "NombreEmpresa";
            campos.Etiqueta = "NombreEmpresa";
            campos.SeccionReporte = "Condicion";
            ADReportescampos.agregarSiNoExiste(campos);

            campos.Id = "LVFR0003";
            campos.CodigoCampo = "[Campo3]";
            // TipoCampo Fechas makes [Campo3] the date filter, while [Campo1] and [Campo2] stay
            // text filters.
            campos.TipoCampo = "Fechas";
            campos.NombreCampo = "FechaDocumento";
            campos.Etiqueta = "FechaDocumento";
            campos.SeccionReporte = "Condicion";
            ADReportescampos.agregarSiNoExiste(campos);
        }

        /// <summary>
        /// Registers the invoices listing over documentofacturaventa with Estatus 1. The Estatus
        /// column is both fixed in the WHERE clause and returned, so every row shown carries 1.
        /// </summary>
        void crearReporteListadoFacturasVentas()
        {
            clsAD<efReportes> ADReportes = new(cadenaConexion, sesion, false);
            efReportes reporte = new()
            {
                Id = "ListadoFacturasVentas",
                Nombre = "Listado de facturas",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR]  Id,FechaModificacion,NombreEmpresa,NombreValidacion,ROUND(Total,2) Total, Estatus  FROM Tabla.documentofacturaventa WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"

            };
            ADReportes.agregarSiNoExiste(reporte);

            clsAD<efReportesCampos> ADReportescampos = new(cadenaConexion, sesion, false);
            // The three field rows follow the same reuse pattern as the sales-to-invoice report,
            // with Ids LFV0001 to LFV0003. Every field Id in this file is distinct.
            efReportesCampos campos = new()
            {
                Id = "LFV0001",
                IdReporte = "ListadoFacturasVentas",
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
            ADReportescampos.agregarSiNoExiste(campos);

            campos.Id = "LFV0002";
            campos.CodigoCampo = "[Campo2]";
            campos.TipoCampo = "Texto";
            campos.NombreCampo = "NombreEmpresa";
            campos.Etiqueta = "NombreEmpresa";
            campos.SeccionReporte = "Condicion";
            ADReportescampos.agregarSiNoExiste(campos);

            // The date filter targets the column FechaDocumento, while the select list returns
            // FechaModificacion.
            campos.Id = "LFV0003";
            campos.CodigoCampo = "[Campo3]";
            campos.TipoCampo = "Fechas";
            campos.NombreCampo = "FechaDocumento";
            campos.Etiqueta = "FechaDocumento";
            campos.SeccionReporte = "Condicion";
            ADReportescampos.agregarSiNoExiste(campos);
        }

        /// <summary>
        /// Registers the returns listing over documentodevolucion. It has the same column set,
        /// Estatus 1 condition and three filters (Id, NombreEmpresa, FechaDocumento) as the
        /// invoices listing, but without the Estatus output column.
        /// </summary>
        void crearReporteListadoDevoluciones()
        {
            clsAD<efReportes> ADReportes = new(cadenaConexion, sesion, false);
            efReportes reporte = new()
            {
                Id = "ListadoDevoluciones",
                Nombre = "Listado de devoluciones",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,FechaModificacion,NombreEmpresa,NombreValidacion,ROUND(Total,2) Total FROM Tabla.documentodevolucion WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"

            };
            ADReportes.agregarSiNoExiste(reporte);

            clsAD<efReportesCampos> ADReportescampos = new(cadenaConexion, sesion, false);
            // Field Ids LD0001 to LD0003 use the same single instance, reassigned between adds.
            efReportesCampos campos = new()
            {
                Id = "LD0001",
                IdReporte = "ListadoDevoluciones",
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
            ADReportescampos.agregarSiNoExiste(campos);

            campos.Id = "LD0002";
            campos.CodigoCampo = "[Campo2]";
            campos.TipoCampo = "Texto";
            campos.NombreCampo = "NombreEmpresa";
            campos.Etiqueta = "NombreEmpresa";
            campos.SeccionReporte = "Condicion";
            ADReportescampos.agregarSiNoExiste(campos);

            campos.Id = "LD0003";
            campos.CodigoCampo = "[Campo3]";
            campos.TipoCampo = "Fechas";
            campos.NombreCampo = "FechaDocumento";
            campos.Etiqueta = "FechaDocumento";
            campos.SeccionReporte = "Condicion";
            ADReportescampos.agregarSiNoExiste(campos);
        }
        /// <summary>
        /// Registers the cash-register cut listing. Estatus NOT LIKE 0 keeps every cut whose status
        /// is anything other than 0, so a status of 2 appears here. The printing report below keeps
        /// only Estatus = 1. Counted amounts are rounded to two decimals, so 1500.456 shows as
        /// 1500.46.
        /// </summary>
        void crearReporteListadoCortesCaja()
        {
            clsAD<efReportes> ADReportes = new(cadenaConexion, sesion, false);
            efReportes reporte = new()
            {
                Id = "ListadoCortesCaja",
                Nombre = "Listado de cortes de caja",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,Folio,FechaApertura,FechaCierre,UsuarioCierre,ROUND(ConteoEfectivo,2) ConteoEfectivo,ROUND(ConteoMontoTotal,2) ConteoMontoTotal FROM Tabla.cortecaja WHERE Estatus NOT LIKE 0 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"

            };
            ADReportes.agregarSiNoExiste(reporte);

            clsAD<efReportesCampos> ADReportescampos = new(cadenaConexion, sesion, false);
            // Filters here are the cut Id, the closing user UsuarioCierre and the closing date
            // FechaCierre.
            efReportesCampos campos = new()
            {
                Id = "LCC0001",
                IdReporte = "ListadoCortesCaja",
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
            ADReportescampos.agregarSiNoExiste(campos);

            campos.Id = "LCC0002";
            campos.CodigoCampo = "[Campo2]";
            campos.TipoCampo = "Texto";
            campos.NombreCampo = "UsuarioCierre";
            campos.Etiqueta = "UsuarioCierre";
            campos.SeccionReporte = "Condicion";
            ADReportescampos.agregarSiNoExiste(campos);

            // FechaCierre is the date filter, so the listing is narrowed by when a cut was closed,
            // not by when it was opened.
            campos.Id = "LCC0003";
            campos.CodigoCampo = "[Campo3]";
            campos.TipoCampo = "Fechas";
            campos.NombreCampo = "FechaCierre";
            campos.Etiqueta = "FechaCierre";
            campos.SeccionReporte = "Condicion";
            ADReportescampos.agregarSiNoExiste(campos);
        }

        /// <summary>
        /// Registers the cash-cut printing report in the Impresiones category. It selects every
        /// column of cortecaja with Estatus 1 and has no [CAMPOAGRUPAR] or [PAGINACION] marker.
        /// </summary>
        void crearReporteImpresionCortesCaja()
        {
            clsAD<efReportes> ADReportes = new(cadenaConexion, sesion, false);
            efReportes reporte = new()
            {
                Id = "Impresioncortecaja",
                Nombre = "Impresion de Cortes de Caja",
                Categoria = "Impresiones",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT * FROM Tabla.cortecaja d WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] "

            };
            ADReportes.agregarSiNoExiste(reporte);

            clsAD<efReportesCampos> ADReportescampos = new(cadenaConexion, sesion, false);
            // Its one filter is the cut Id, the field used to pick which cut is printed.
            efReportesCampos campos = new()
            {
                Id = "ICC001",
                IdReporte = "Impresioncortecaja",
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
            ADReportescampos.agregarSiNoExiste(campos);



        }

        /// <summary>
        /// Registers the products-of-a-group report. WHERE is followed directly by
        /// [CONDICIONESUSUARIO], with no fixed condition and no [AND] marker, so all row selection
        /// comes from the user conditions. The rows join ArticulosCompuestos to Articulos for the
        /// description and return PrecioModificador per entry.
        /// </summary>
        void crearReporteProductosdelGrupo()
        {
            clsAD<efReportes> ADReportes = new(cadenaConexion, sesion, false);
            efReportes reporte = new()
            {
                Id = "ProductosdelGrupo",
                Nombre = "Productos del Grupo",
                Categoria = "Reporte",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT ap.Id,a.Descripcion,ap.PrecioModificador FROM Tabla.ArticulosCompuestos ap INNER JOIN Tabla.articulos a ON a.id = ap.IdArticulo WHERE [CONDICIONESUSUARIO] "

            };
            ADReportes.agregarSiNoExiste(reporte);

            clsAD<efReportesCampos> ADReportescampos = new(cadenaConexion, sesion, false);
            // The filter column ap.IdGrupoModificadorProducto is not in the select list. It only
            // restricts which group's entries come back, under the label idGrupo.
            efReportesCampos campos = new()
            {
                Id = "PROG01",
                IdReporte = "ProductosdelGrupo",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "ap.IdGrupoModificadorProducto",
                Etiqueta = "idGrupo",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            ADReportescampos.agregarSiNoExiste(campos);
        }

        /// <summary>
        /// Registers the stamps-delivered report over documentoventa rows whose Estatus is not 0.
        /// The Estampas column divides Total by 50 before casting to an integer. For example, a
        /// total of 175 gives 3.5 before the cast, and a total of 49 gives 0.98.
        /// </summary>
        void crearReporteEstampillasEntregadas()
        {
            clsAD<efReportes> ADReportes = new(cadenaConexion, sesion, false);
            efReportes reporte = new()
            {
                Id = "ListadoEstampillasEntregadas",
                Nombre = "Listado de estampillas entregadas",
                Categoria = "Reportes",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,NombreValidacion,FechaCreacion,NombreEmpresa,Total, MIN(CAST(total / 50 AS INT)) Estampas FROM Tabla.documentoventa WHERE Estatus NOT LIKE 0 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"

            };
            ADReportes.agregarSiNoExiste(reporte);

            clsAD<efReportesCampos> ADReportescampos = new(cadenaConexion, sesion, false);
            // Users can narrow this report by customer name, NombreEmpresa.
            efReportesCampos campos = new()
            {
                Id = "LEENT001",
                IdReporte = "ListadoEstampillasEntregadas",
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
            ADReportescampos.agregarSiNoExiste(campos);
        }

        /// <summary>
        /// Registers purchases by product. It reads DesgloseCompra lines joined to their
        /// DocumentoCompra and, through d.IdEMpresa, to Proveedores for the supplier name.
        /// Documents with any status other than 0 are kept, but only lines with Estatus 1. Cantidad
        /// and Total are returned unrounded, and there is no ordering marker.
        /// </summary>
        void crearReporteListadoComprasPorProducto()
        {
            clsAD<efReportes> ADReportes = new(cadenaConexion, sesion, false);
            efReportes reporte = new()
            {
                Id = "ListadoComprasPorProducto",
                Nombre = "Listado Compras PorProducto",
                Categoria = "Reportes",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] ds.CodigoArticulo,ds.Descripcion,p.NombreEmpresa,ds.Cantidad,ds.Total FROM Tabla.DesgloseCompra ds INNER JOIN Tabla.DocumentoCompra d ON d.Id = ds.IdDocumento INNER JOIN Tabla.Proveedores p on d.IdEMpresa = p.Id WHERE d.Estatus NOT LIKE 0 AND ds.Estatus = 1[AND][CONDICIONESUSUARIO][PAGINACION]"

            };
            ADReportes.agregarSiNoExiste(reporte);

            clsAD<efReportesCampos> ADReportescampos = new(cadenaConexion, sesion, false);
            // The first filter, NombreEmpresa, is the supplier name taken from Proveedores.
            efReportesCampos campos = new()
            {
                Id = "LCPP001",
                IdReporte = "ListadoComprasPorProducto",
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
            ADReportescampos.agregarSiNoExiste(campos);

            // The second filter reuses the instance and searches the line description through the
            // ds alias.
            campos.Id = "LCPP002";
            campos.CodigoCampo = "[Campo2]";
            campos.TipoCampo = "Texto";
            campos.NombreCampo = "ds.Descripcion";
            campos.Etiqueta = "Descripcion";
            campos.SeccionReporte = "Condicion";
            ADReportescampos.agregarSiNoExiste(campos);
        }

        /// <summary>
        /// Registers sales by department. Articulos is joined as a even though none of its columns
        /// are selected, because the a.Clasificacion filter below needs that alias to exist. The
        /// customer comes from Clientes through d.IdEMpresa, Cantidad is rounded to whole units and
        /// Total to two decimals.
        /// </summary>
        void crearReporteListadoVentasPorDepartamento()
        {
            clsAD<efReportes> ADReportes = new(cadenaConexion, sesion, false);
            efReportes reporte = new()
            {
                Id = "ListadoVentasPorDepartamento",
                Nombre = "ListadoVentasPorDepartamento",
                Categoria = "Reportes",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] CodigoArticulo,Descripcion,p.NombreEmpresa,ROUND(Cantidad,0) Cantidad,ROUND(ds.Total,2) Total  FROM Tabla.DesgloseVenta ds INNER JOIN Tabla.DocumentoVenta d ON d.Id = ds.IdDocumento INNER JOIN Tabla.Articulos a ON a.id = ds.IdArticulo INNER JOIN Tabla.Clientes p on d.IdEMpresa = p.Id WHERE d.Estatus NOT LIKE 0 AND ds.Estatus = 1[AND][CONDICIONESUSUARIO][PAGINACION]"

            };
            ADReportes.agregarSiNoExiste(reporte);

            clsAD<efReportesCampos> ADReportescampos = new(cadenaConexion, sesion, false);
            // The department filter is a text match on a.Clasificacion.
            efReportesCampos campos = new()
            {
                Id = "LVDEP001",
                IdReporte = "ListadoVentasPorDepartamento",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "a.Clasificacion",
                Etiqueta = "Departamentp",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            ADReportescampos.agregarSiNoExiste(campos);

            campos.Id = "LVDEP002";
            campos.CodigoCampo = "[Campo2]";
            // Numero makes ds.Ieps the only numeric filter in this file.
            campos.TipoCampo = "Numero";
            campos.NombreCampo = "ds.Ieps";
            campos.Etiqueta = "Ieps";
            campos.SeccionReporte = "Condicion";
            ADReportescampos.agregarSiNoExiste(campos);
        }

        /// <summary>
        /// Registers sales by article. SUM with GROUP BY CodigoArticulo collapses every matching
        /// line of one article into a single row: two lines with Cantidad 1.5 and 2 and Total 10
        /// and 12.5 become one row with 3.5 and 22.5. [CONDICIONESUSUARIO] sits before GROUP BY, so
        /// user conditions filter individual lines before they are summed.
        /// </summary>
        void crearReporteListadoVentasPorArticulo()
        {
            clsAD<efReportes> ADReportes = new(cadenaConexion, sesion, false);
            efReportes reporte = new()
            {
                Id = "ListadoVentasPorArticulo",
                Nombre = "ListadoVentasPorArticulo",
                Categoria = "Reportes",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] CodigoArticulo,Descripcion,p.NombreEmpresa,ROUND(SUM(Cantidad),2) Cantidad,ROUND(SUM(ds.Total),2) Total FROM Tabla.DesgloseVenta ds INNER JOIN Tabla.DocumentoVenta d ON d.Id = ds.IdDocumento INNER JOIN Tabla.Clientes p on d.IdEMpresa = p.Id WHERE d.Estatus NOT LIKE 0 AND ds.Estatus = 1[AND][CONDICIONESUSUARIO] GROUP BY CodigoArticulo[PAGINACION]"

            };
            ADReportes.agregarSiNoExiste(reporte);

            clsAD<efReportesCampos> ADReportescampos = new(cadenaConexion, sesion, false);
            // The single filter is on ds.Descripcion, applied to lines before grouping.
            efReportesCampos campos = new()
            {
                Id = "LVEAP001",
                IdReporte = "ListadoVentasPorArticulo",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "ds.Descripcion",
                Etiqueta = "Descripcion",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            ADReportescampos.agregarSiNoExiste(campos);
        }

        /// <summary>
        /// Registers the ticket totals report. It counts DocumentoVenta rows with Estatus 1 into a
        /// column still named Id and sums their Total rounded to two decimals. For example, three
        /// tickets of 10.10, 20.25 and 5.00 give Id 3 and Total 35.35.
        /// </summary>
        void crearReporteListadoTotalTickets()
        {
            clsAD<efReportes> ADReportes = new(cadenaConexion, sesion, false);
            efReportes reporte = new()
            {
                Id = "ListadoTotalTickets",
                Nombre = "ListadoTotalTickets",
                Categoria = "Reportes",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] ROUND(COUNT(Id),0) Id,ROUND(SUM(Total),2) Total FROM Tabla.DocumentoVenta WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"

            };
            // This report gets no field rows, so only its marker text can narrow the totals.
            ADReportes.agregarSiNoExiste(reporte);

        }


        #endregion
    }
}
