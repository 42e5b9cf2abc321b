namespace libOpravy
{
    partial class clsADActualizaciones
    {
        #region 2022-05-31:Reportes iniciales
        private void crearReporteListadoArticulos()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoArticulos",
                Nombre = "Listado de articulos",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] a.Id,a.Codigo,a.CodigoBarras,a.Descripcion,a.Grupo,a.Tipo,a.UnidadMedida," +
                                 "ROUND(i.InventarioGeneral,2) Existencias,ROUND(a.Precio1,2) Precio1,ROUND(a.Precio2,2) Precio2 " +
                                 "FROM Tabla.articulos a INNER JOIN Tabla.articulosinventario i ON a.Id = i.Id " +
                                 "WHERE a.Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LART01",
                IdReporte = "ListadoArticulos",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "a.Codigo",
                Etiqueta = "Codigo",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LART02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "a.Descripcion";
            nuevoReporteCampos.Etiqueta = "Descripcion";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LART03";
            nuevoReporteCampos.CodigoCampo = "[Campo3]";
            nuevoReporteCampos.NombreCampo = "a.Grupo";
            nuevoReporteCampos.Etiqueta = "Grupo";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LART04";
            nuevoReporteCampos.CodigoCampo = "[Campo4]";
            nuevoReporteCampos.NombreCampo = "a.CodigoBarras";
            nuevoReporteCampos.Etiqueta = "Codigo de barras";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        /// <summary>
        /// The Documento column holds the table the row comes from; the listing opens the row's
        /// document by that value.
        /// </summary>
        private void crearReporteListadoCompras()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoCompras",
                Nombre = "Listado de compras",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,'DocumentoCompra' Documento,Folio,FechaDocumento,NombreEmpresa,NombreValidacion," +
                                 "ROUND(Total,2) Total,ROUND(Saldo,2) Saldo FROM Tabla.documentocompra " +
                                 "WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LCMP01",
                IdReporte = "ListadoCompras",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "NombreEmpresa",
                Etiqueta = "Proveedor",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LCMP02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "NombreValidacion";
            nuevoReporteCampos.Etiqueta = "Estado";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LCMP03";
            nuevoReporteCampos.CodigoCampo = "[Campo3]";
            nuevoReporteCampos.TipoCampo = "Fechas";
            nuevoReporteCampos.NombreCampo = "FechaDocumento";
            nuevoReporteCampos.Etiqueta = "Fecha documento";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        private void crearReporteListadoVentas()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoVentas",
                Nombre = "Listado de ventas",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,Folio,FechaDocumento,NombreEmpresa,NombreValidacion,FormaPago," +
                                 "ROUND(Total,2) Total,ROUND(Saldo,2) Saldo FROM Tabla.documentoventa " +
                                 "WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LVTA01",
                IdReporte = "ListadoVentas",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "NombreEmpresa",
                Etiqueta = "Cliente",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LVTA02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "Folio";
            nuevoReporteCampos.Etiqueta = "Folio";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LVTA03";
            nuevoReporteCampos.CodigoCampo = "[Campo3]";
            nuevoReporteCampos.NombreCampo = "NombreValidacion";
            nuevoReporteCampos.Etiqueta = "Estado";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LVTA04";
            nuevoReporteCampos.CodigoCampo = "[Campo4]";
            nuevoReporteCampos.TipoCampo = "Fechas";
            nuevoReporteCampos.NombreCampo = "FechaDocumento";
            nuevoReporteCampos.Etiqueta = "Fecha documento";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        /// <summary>
        /// Same columns as the other Excel reports; a purchase order carries its price.
        /// </summary>
        private void crearReporteExcelcompra()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "Excelcompra",
                Nombre = "Excel con articulos en compra",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] IdArticulo,art.CodigoBarras CodigoArticulo,des.Descripcion Descripcion,CantidadCapturada,UnidadCapturada,ROUND(des.PrecioCapturado,2) PrecioCapturado,Comentarios,'' G,'' H,'' I,Grupo,Tipo FROM Tabla.desglosecompra des LEFT JOIN Tabla.Articulos art ON des.IdArticulo = art.Id WHERE des.Estatus=1 [AND] [CONDICIONESUSUARIO] [ORDEN]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "EXCM01",
                IdReporte = "Excelcompra",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "des.IdDocumento",
                Etiqueta = "01 IdDocumento",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "EXCM02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "Grupo";
            nuevoReporteCampos.Etiqueta = "02 Grupo";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        /// <summary>
        /// One row per article quoted in requisitions at the "Cotizacion" state: the cheapest quote
        /// (RN 1) beside the next one (RN 2), each compared with the last box cost.
        /// </summary>
        private void crearReporteListadoComparaCotizaciones()
        {
            string cotizaciones = "(SELECT ds.IdArticulo,ds.CodigoArticulo,ds.Descripcion,ds.CantidadCapturada,ds.PrecioUnitario,ds.Comentarios,dr.NombreEmpresa," +
                                  "ROW_NUMBER() OVER(PARTITION BY ds.IdArticulo ORDER BY ds.PrecioUnitario ASC) RN " +
                                  "FROM Tabla.desgloserequisicion ds INNER JOIN Tabla.documentorequisicion dr ON dr.Id = ds.IdDocumento " +
                                  "WHERE dr.Estatus = 1 AND ds.Estatus = 1 AND dr.NombreValidacion LIKE '%Cotizacion%')";
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoComparaCotizaciones",
                Nombre = "Listado comparador de cotizaciones",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] r.IdArticulo,r.CodigoArticulo,r.Descripcion,a.Grupo,a.Tipo,ROUND(a.UltimoCostoCaja,2) UltimoCostoCaja," +
                                 "a.UnidadCompraDefault UnidadCapturada,r.CantidadCapturada CantidadCapturada1,r.NombreEmpresa CodigosProveedor1," +
                                 "ROUND(r.PrecioUnitario,2) PrecioCapturado1,ROUND(r.PrecioUnitario - a.UltimoCostoCaja,2) Diferencia1,r.Comentarios Comentarios1," +
                                 "COALESCE(s.NombreEmpresa,'') CodigosProveedor2,ROUND(COALESCE(s.PrecioUnitario,0),2) PrecioCapturado2," +
                                 "ROUND(COALESCE(s.PrecioUnitario - a.UltimoCostoCaja,0),2) Diferencia2,COALESCE(s.Comentarios,'') Comentarios2 " +
                                 "FROM " + cotizaciones + " r INNER JOIN Tabla.articulos a ON a.Id = r.IdArticulo " +
                                 "LEFT JOIN " + cotizaciones + " s ON s.IdArticulo = r.IdArticulo AND s.RN = 2 " +
                                 "WHERE r.RN = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LCCZ01",
                IdReporte = "ListadoComparaCotizaciones",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "r.Descripcion",
                Etiqueta = "Descripcion",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LCCZ02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "a.Grupo";
            nuevoReporteCampos.Etiqueta = "Grupo";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LCCZ03";
            nuevoReporteCampos.CodigoCampo = "[Campo3]";
            nuevoReporteCampos.NombreCampo = "r.NombreEmpresa";
            nuevoReporteCampos.Etiqueta = "Proveedor";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        #endregion

        #region 2022-06-01:Cambios a reportes Fase 2
        /// <summary>
        /// Articles whose stock is under their minimum; Faltante is what brings them to their maximum.
        /// </summary>
        private void crearReporteListadoFaltantes()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoFaltantes",
                Nombre = "Listado de articulos faltantes",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] a.Id,a.Codigo,a.Descripcion,a.Grupo,a.Tipo,a.UnidadCompraDefault,ROUND(i.InventarioGeneral,2) Existencias," +
                                 "ROUND(i.InventarioMinimo,2) Minimo,ROUND(i.InventarioMaximo,2) Maximo,ROUND(i.InventarioMaximo - i.InventarioGeneral,2) Faltante," +
                                 "ROUND(a.UltimoCostoCaja,2) UltimoCostoCaja FROM Tabla.articulos a INNER JOIN Tabla.articulosinventario i ON a.Id = i.Id " +
                                 "WHERE a.Estatus = 1 AND ROUND(i.InventarioGeneral,4) < ROUND(i.InventarioMinimo,4) [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LFTA01",
                IdReporte = "ListadoFaltantes",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "a.Descripcion",
                Etiqueta = "Descripcion",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LFTA02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "a.Grupo";
            nuevoReporteCampos.Etiqueta = "Grupo";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LFTA03";
            nuevoReporteCampos.CodigoCampo = "[Campo3]";
            nuevoReporteCampos.NombreCampo = "a.Tipo";
            nuevoReporteCampos.Etiqueta = "Tipo";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        private void crearReporteListadoClientes()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoClientes",
                Nombre = "Listado de clientes",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,Codigo,NombreEmpresa,RazonSocial,Rfc,Telefono,Celular,CodigoPostal FROM Tabla.clientes " +
                                 "WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LCLI01",
                IdReporte = "ListadoClientes",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "NombreEmpresa",
                Etiqueta = "Nombre",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LCLI02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "Codigo";
            nuevoReporteCampos.Etiqueta = "Codigo";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LCLI03";
            nuevoReporteCampos.CodigoCampo = "[Campo3]";
            nuevoReporteCampos.NombreCampo = "Rfc";
            nuevoReporteCampos.Etiqueta = "RFC";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        private void crearReporteListadoProveedores()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoProveedores",
                Nombre = "Listado de proveedores",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,Codigo,NombreEmpresa,Rfc,Telefono,Celular,Correo FROM Tabla.proveedores " +
                                 "WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LPRV01",
                IdReporte = "ListadoProveedores",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "NombreEmpresa",
                Etiqueta = "Nombre",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LPRV02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "Codigo";
            nuevoReporteCampos.Etiqueta = "Codigo";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        private void crearReporteListadoReportes()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoReportes",
                Nombre = "Listado de reportes",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,Nombre,Categoria FROM Tabla.reportes WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LREP01",
                IdReporte = "ListadoReportes",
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
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LREP02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "Categoria";
            nuevoReporteCampos.Etiqueta = "Categoria";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        private void crearReporteListadoReportesCampos()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoReportesCampos",
                Nombre = "Listado de campos de reportes",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,IdReporte,SeccionReporte,CodigoCampo,TipoCampo,NombreCampo,Etiqueta FROM Tabla.reportescampos " +
                                 "WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LRPC01",
                IdReporte = "ListadoReportesCampos",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "IdReporte",
                Etiqueta = "Reporte",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LRPC02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "Etiqueta";
            nuevoReporteCampos.Etiqueta = "Etiqueta";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        private void crearReporteListadoConfiguraciones()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoConfiguraciones",
                Nombre = "Listado de configuraciones",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,Dato,Valor,Tipo,Descripcion,Usuario FROM Tabla.configuraciones " +
                                 "WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LCNF01",
                IdReporte = "ListadoConfiguraciones",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "Id",
                Etiqueta = "Configuracion",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LCNF02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "Valor";
            nuevoReporteCampos.Etiqueta = "Valor";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        private void crearReporteListadoPermisos()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoPermisos",
                Nombre = "Listado de permisos de usuarios",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,Usuario,FechaModificacion FROM Tabla.permisos WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LPRM01",
                IdReporte = "ListadoPermisos",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "Usuario",
                Etiqueta = "Usuario",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        /// <summary>
        /// DiaSemana is stored as the DayOfWeek number, 0 being Sunday.
        /// </summary>
        private void crearReporteListadoPromociones()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoPromociones",
                Nombre = "Listado de promociones",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,DiaSemana,FechaCreacion,FechaModificacion FROM Tabla.promociones WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LPRO01",
                IdReporte = "ListadoPromociones",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Numero",
                NombreCampo = "DiaSemana",
                Etiqueta = "Dia de la semana",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        private void crearReporteListadoSucursales()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoSucursales",
                Nombre = "Listado de sucursales",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,NombreSucursal,RazonSocial,Rfc,CodigoPostal,VersionContratada FROM Tabla.sucursales " +
                                 "WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LSUC01",
                IdReporte = "ListadoSucursales",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "NombreSucursal",
                Etiqueta = "Sucursal",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LSUC02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "Rfc";
            nuevoReporteCampos.Etiqueta = "RFC";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        #endregion

        #region 2022-06-17:Cambios a reportes Fase 3
        private void crearReporteExcelRechazo()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "Excelrechazo",
                Nombre = "Excel con articulos en rechazo",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] IdArticulo,art.CodigoBarras CodigoArticulo,des.Descripcion Descripcion,CantidadCapturada,UnidadCapturada,ROUND(des.PrecioCapturado,2) PrecioCapturado,Comentarios,'' G,'' H,'' I,Grupo,Tipo FROM Tabla.desgloserechazo des LEFT JOIN Tabla.Articulos art ON des.IdArticulo = art.Id WHERE des.Estatus=1 [AND] [CONDICIONESUSUARIO] [ORDEN]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "EXRZ01",
                IdReporte = "Excelrechazo",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "des.IdDocumento",
                Etiqueta = "01 IdDocumento",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "EXRZ02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "Grupo";
            nuevoReporteCampos.Etiqueta = "02 Grupo";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        private void crearReporteListadoValidaciones()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoValidaciones",
                Nombre = "Listado de validaciones de documentos",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,NombreDocumento,ValidacionObligatoria,AfectaInventario,AfectaFinanzas FROM Tabla.validaciones " +
                                 "WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LVAL01",
                IdReporte = "ListadoValidaciones",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "NombreDocumento",
                Etiqueta = "Documento",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LVAL02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "Id";
            nuevoReporteCampos.Etiqueta = "Validacion";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        /// <summary>
        /// Purchase lines whose related supplier-invoice line (same article, invoice whose
        /// IdVentaCompra is the purchase) differs in quantity or unit price.
        /// </summary>
        private void crearReporteListadoDiferenciasFacturas()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoDiferenciasFacturas",
                Nombre = "Listado de diferencias entre compras y facturas",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] c.Id,c.FechaDocumento,c.NombreEmpresa,f.Folio FolioFactura,dc.IdArticulo,dc.CodigoArticulo,dc.Descripcion," +
                                 "ROUND(dc.Cantidad,2) CantidadCompra,ROUND(df.Cantidad,2) CantidadFactura,ROUND(dc.PrecioUnitario,2) PrecioCompra," +
                                 "ROUND(df.PrecioUnitario,2) PrecioFactura,ROUND(df.Total - dc.Total,2) Diferencia " +
                                 "FROM Tabla.documentocompra c INNER JOIN Tabla.desglosecompra dc ON dc.IdDocumento = c.Id " +
                                 "INNER JOIN Tabla.documentofacturacompra f ON f.IdVentaCompra = c.Id " +
                                 "INNER JOIN Tabla.desglosefacturacompra df ON df.IdDocumento = f.Id AND df.IdArticulo = dc.IdArticulo " +
                                 "WHERE c.Estatus = 1 AND dc.Estatus = 1 AND f.Estatus = 1 AND df.Estatus = 1 " +
                                 "AND (ROUND(dc.Cantidad,4) <> ROUND(df.Cantidad,4) OR ROUND(dc.PrecioUnitario,4) <> ROUND(df.PrecioUnitario,4)) [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LDFF01",
                IdReporte = "ListadoDiferenciasFacturas",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "c.NombreEmpresa",
                Etiqueta = "Proveedor",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LDFF02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "c.Id";
            nuevoReporteCampos.Etiqueta = "Compra";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LDFF03";
            nuevoReporteCampos.CodigoCampo = "[Campo3]";
            nuevoReporteCampos.TipoCampo = "Fechas";
            nuevoReporteCampos.NombreCampo = "c.FechaDocumento";
            nuevoReporteCampos.Etiqueta = "Fecha compra";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        /// <summary>
        /// Every quoted line: requisitions at the "Cotizacion" state, one per supplier.
        /// </summary>
        private void crearReporteListadoTodoCotizado()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoTodoCotizado",
                Nombre = "Listado de todo lo cotizado",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] ds.Id,ds.IdDocumento,dr.FechaDocumento,dr.NombreEmpresa,ds.IdArticulo,ds.CodigoArticulo,ds.Descripcion," +
                                 "ROUND(ds.CantidadCapturada,2) CantidadCapturada,ds.UnidadCapturada,ROUND(ds.PrecioUnitario,2) PrecioUnitario,ds.Comentarios " +
                                 "FROM Tabla.desgloserequisicion ds INNER JOIN Tabla.documentorequisicion dr ON dr.Id = ds.IdDocumento " +
                                 "WHERE dr.Estatus = 1 AND ds.Estatus = 1 AND dr.NombreValidacion LIKE '%Cotizacion%' [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LTCZ01",
                IdReporte = "ListadoTodoCotizado",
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
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LTCZ02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "dr.NombreEmpresa";
            nuevoReporteCampos.Etiqueta = "Proveedor";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LTCZ03";
            nuevoReporteCampos.CodigoCampo = "[Campo3]";
            nuevoReporteCampos.TipoCampo = "Fechas";
            nuevoReporteCampos.NombreCampo = "dr.FechaDocumento";
            nuevoReporteCampos.Etiqueta = "Fecha cotizacion";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        private void crearReporteListadoPagos()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoPagos",
                Nombre = "Listado de pagos",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,NombreValidacion,FechaDocumento,Folio,IdVentaCompra,NombreEmpresa,FormaPago,ROUND(Total,2) Total " +
                                 "FROM Tabla.documentopago WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LPAG01",
                IdReporte = "ListadoPagos",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "NombreEmpresa",
                Etiqueta = "Proveedor",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LPAG02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "NombreValidacion";
            nuevoReporteCampos.Etiqueta = "Estado";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LPAG03";
            nuevoReporteCampos.CodigoCampo = "[Campo3]";
            nuevoReporteCampos.TipoCampo = "Fechas";
            nuevoReporteCampos.NombreCampo = "FechaDocumento";
            nuevoReporteCampos.Etiqueta = "Fecha documento";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        /// <summary>
        /// Purchases that have a supplier invoice (documentofacturacompra.IdVentaCompra).
        /// </summary>
        private void crearReporteListadoComprasFacturadas()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoComprasFacturadas",
                Nombre = "Listado de compras facturadas",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] c.Id,'DocumentoCompra' Documento,c.Folio,c.FechaDocumento,c.NombreEmpresa,c.NombreValidacion," +
                                 "f.Folio FolioFactura,ROUND(c.Total,2) Total,ROUND(f.Total,2) TotalFactura " +
                                 "FROM Tabla.documentocompra c INNER JOIN Tabla.documentofacturacompra f ON f.IdVentaCompra = c.Id " +
                                 "WHERE c.Estatus = 1 AND f.Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LCFA01",
                IdReporte = "ListadoComprasFacturadas",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "c.NombreEmpresa",
                Etiqueta = "Proveedor",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LCFA02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "f.Folio";
            nuevoReporteCampos.Etiqueta = "Folio factura";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LCFA03";
            nuevoReporteCampos.CodigoCampo = "[Campo3]";
            nuevoReporteCampos.TipoCampo = "Fechas";
            nuevoReporteCampos.NombreCampo = "c.FechaDocumento";
            nuevoReporteCampos.Etiqueta = "Fecha compra";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        private void crearReporteListadoInventarios()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoInventarios",
                Nombre = "Listado de inventarios",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,Folio,FechaDocumento,NombreValidacion,Observaciones,ROUND(Total,2) Total FROM Tabla.documentoinventario " +
                                 "WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LINV01",
                IdReporte = "ListadoInventarios",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "NombreValidacion",
                Etiqueta = "Estado",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LINV02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.TipoCampo = "Fechas";
            nuevoReporteCampos.NombreCampo = "FechaDocumento";
            nuevoReporteCampos.Etiqueta = "Fecha documento";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        private void crearReporteListadoDesgloseInventarios()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoDesgloseInventarios",
                Nombre = "Listado del desglose de inventarios",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] ds.Id,ds.IdDocumento,d.FechaDocumento,d.NombreValidacion,ds.IdArticulo,ds.CodigoArticulo,ds.Descripcion," +
                                 "ROUND(ds.CantidadCapturada,2) CantidadCapturada,ds.UnidadCapturada,ROUND(ds.Cantidad,2) Cantidad " +
                                 "FROM Tabla.desgloseinventario ds INNER JOIN Tabla.documentoinventario d ON d.Id = ds.IdDocumento " +
                                 "WHERE d.Estatus = 1 AND ds.Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LDIN01",
                IdReporte = "ListadoDesgloseInventarios",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "ds.IdDocumento",
                Etiqueta = "Inventario",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LDIN02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "ds.Descripcion";
            nuevoReporteCampos.Etiqueta = "Descripcion";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LDIN03";
            nuevoReporteCampos.CodigoCampo = "[Campo3]";
            nuevoReporteCampos.TipoCampo = "Fechas";
            nuevoReporteCampos.NombreCampo = "d.FechaDocumento";
            nuevoReporteCampos.Etiqueta = "Fecha documento";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        /// <summary>
        /// Users live in the accounts database, so, like empresas, the table has no Tabla. prefix.
        /// The password column is left out.
        /// </summary>
        private void crearReporteListadoUsuarios()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoUsuarios",
                Nombre = "Listado de usuarios",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,Usuario,IdEmpresa,NumeroLicencia,FechaCreacion FROM usuarios WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LUSR01",
                IdReporte = "ListadoUsuarios",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "Usuario",
                Etiqueta = "Usuario",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        #endregion

        #region 2022-08-25:Reportes Nuevos
        /// <summary>
        /// Label reports: column 0 is the Id and column 3 the copies, which the label screens read
        /// back. [CANTIDAD] takes the copies expression the screens pass ("1", "InventarioGeneral"
        /// or a number) and the Id field takes the comma-separated ids. FormatoImpresion is one
        /// label; [Columna] stands for that column's value in the row.
        /// </summary>
        private void crearReporteImpresionEtiquetasArticulos()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ImpresionEtiquetasArticulos",
                Nombre = "Impresion de etiquetas de articulos",
                Categoria = "Etiquetas",
                FormatoImpresion = "<div style=\"width:5cm;height:2.5cm;padding:1mm;font-family:Arial;text-align:center;overflow:hidden;page-break-after:always\">" +
                                   "<div style=\"font-size:8pt;height:2.6em;overflow:hidden\">[Descripcion]</div>" +
                                   "<div style=\"font-size:18pt;font-weight:bold\">$ [Precio1]</div>" +
                                   "<div style=\"font-size:8pt\">[Codigo]</div></div>",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] a.Id,a.Codigo,a.Descripcion,CAST([CANTIDAD] AS INT) Copias,a.CodigoBarras,a.UnidadMedida,ROUND(a.Precio1,2) Precio1 " +
                                 "FROM Tabla.articulos a INNER JOIN Tabla.articulosinventario i ON a.Id = i.Id WHERE a.Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "IEAR01",
                IdReporte = "ImpresionEtiquetasArticulos",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "a.Id",
                Etiqueta = "Id",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "IEAR02";
            nuevoReporteCampos.CodigoCampo = "[CANTIDAD]";
            nuevoReporteCampos.TipoCampo = "Objeto";
            nuevoReporteCampos.NombreCampo = "[CANTIDAD]";
            nuevoReporteCampos.Etiqueta = "Copias";
            nuevoReporteCampos.SeccionReporte = "Valor";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        /// <summary>
        /// Second label format: a shelf label with the unit and the bar code.
        /// </summary>
        private void crearReporteImpresionEtiquetasArticulos2()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ImpresionEtiquetasArticulos2",
                Nombre = "Impresion de etiquetas de articulos formato 2",
                Categoria = "Etiquetas",
                FormatoImpresion = "<div style=\"width:7cm;height:3cm;padding:1mm;font-family:Arial;overflow:hidden;page-break-after:always\">" +
                                   "<div style=\"font-size:10pt;font-weight:bold;height:2.4em;overflow:hidden\">[Descripcion]</div>" +
                                   "<div style=\"font-size:22pt;font-weight:bold;text-align:right\">$ [Precio1]</div>" +
                                   "<div style=\"font-size:8pt\">[UnidadMedida] &nbsp; [CodigoBarras]</div></div>",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] a.Id,a.Codigo,a.Descripcion,CAST([CANTIDAD] AS INT) Copias,a.CodigoBarras,a.UnidadMedida,ROUND(a.Precio1,2) Precio1 " +
                                 "FROM Tabla.articulos a INNER JOIN Tabla.articulosinventario i ON a.Id = i.Id WHERE a.Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "IEA201",
                IdReporte = "ImpresionEtiquetasArticulos2",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "a.Id",
                Etiqueta = "Id",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "IEA202";
            nuevoReporteCampos.CodigoCampo = "[CANTIDAD]";
            nuevoReporteCampos.TipoCampo = "Objeto";
            nuevoReporteCampos.NombreCampo = "[CANTIDAD]";
            nuevoReporteCampos.Etiqueta = "Copias";
            nuevoReporteCampos.SeccionReporte = "Valor";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        /// <summary>
        /// Labels for the lines of one document: [NOMBREDOCUMENTO] names its line table, the Id
        /// column and field are the document's, and [CANTIDAD] may be "Cantidad" (one label per unit).
        /// </summary>
        private void crearReporteImpresionEtiquetasDocumento()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ImpresionEtiquetasDocumento",
                Nombre = "Impresion de etiquetas de los articulos de un documento",
                Categoria = "Etiquetas",
                FormatoImpresion = "<div style=\"width:5cm;height:2.5cm;padding:1mm;font-family:Arial;text-align:center;overflow:hidden;page-break-after:always\">" +
                                   "<div style=\"font-size:8pt;height:2.6em;overflow:hidden\">[Descripcion]</div>" +
                                   "<div style=\"font-size:18pt;font-weight:bold\">$ [Precio1]</div>" +
                                   "<div style=\"font-size:8pt\">[Codigo] &nbsp; [CodigoBarras]</div></div>",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] d.IdDocumento Id,a.Codigo,d.Descripcion,CAST([CANTIDAD] AS INT) Copias,a.CodigoBarras,a.UnidadMedida,ROUND(a.Precio1,2) Precio1 " +
                                 "FROM Tabla.desglose[NOMBREDOCUMENTO] d INNER JOIN Tabla.articulos a ON a.Id = d.IdArticulo " +
                                 "LEFT JOIN Tabla.articulosinventario i ON i.Id = a.Id WHERE d.Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "IEDC01",
                IdReporte = "ImpresionEtiquetasDocumento",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "d.IdDocumento",
                Etiqueta = "Documento",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "IEDC02";
            nuevoReporteCampos.CodigoCampo = "[CANTIDAD]";
            nuevoReporteCampos.TipoCampo = "Objeto";
            nuevoReporteCampos.NombreCampo = "[CANTIDAD]";
            nuevoReporteCampos.Etiqueta = "Copias";
            nuevoReporteCampos.SeccionReporte = "Valor";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "IEDC03";
            nuevoReporteCampos.CodigoCampo = "[NOMBREDOCUMENTO]";
            nuevoReporteCampos.NombreCampo = "[NOMBREDOCUMENTO]";
            nuevoReporteCampos.Etiqueta = "Nombre documento";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        private void crearReporteListadoActualizarPrecios()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoActualizarPrecios",
                Nombre = "Listado para actualizar precios",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,Codigo,Descripcion,Grupo,UnidadMedida,ROUND(UltimoCosto,2) UltimoCosto,ROUND(UltimoCostoCaja,2) UltimoCostoCaja," +
                                 "ROUND(Precio1,2) Precio1,ROUND(Precio2,2) Precio2,ROUND(Precio3,2) Precio3,ROUND(Precio4,2) Precio4,FechaModificacion " +
                                 "FROM Tabla.articulos WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LAPR01",
                IdReporte = "ListadoActualizarPrecios",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "Descripcion",
                Etiqueta = "Descripcion",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LAPR02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "Grupo";
            nuevoReporteCampos.Etiqueta = "Grupo";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LAPR03";
            nuevoReporteCampos.CodigoCampo = "[Campo3]";
            nuevoReporteCampos.TipoCampo = "Fechas";
            nuevoReporteCampos.NombreCampo = "FechaModificacion";
            nuevoReporteCampos.Etiqueta = "Fecha modificacion";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        private void crearReporteDesglosesCompra()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoDesglosesCompra",
                Nombre = "Listado de articulos comprados",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] ds.Id,ds.IdDocumento,d.FechaDocumento,d.NombreEmpresa,d.NombreValidacion,ds.IdArticulo,ds.CodigoArticulo,ds.CodigosProveedor," +
                                 "ds.Descripcion,ROUND(ds.Cantidad,2) Cantidad,ROUND(ds.PrecioUnitario,2) PrecioUnitario,ROUND(ds.Total,2) Total " +
                                 "FROM Tabla.desglosecompra ds INNER JOIN Tabla.documentocompra d ON d.Id = ds.IdDocumento " +
                                 "WHERE d.Estatus = 1 AND ds.Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LDCM01",
                IdReporte = "ListadoDesglosesCompra",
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
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LDCM02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "d.NombreEmpresa";
            nuevoReporteCampos.Etiqueta = "Proveedor";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LDCM03";
            nuevoReporteCampos.CodigoCampo = "[Campo3]";
            nuevoReporteCampos.NombreCampo = "ds.IdDocumento";
            nuevoReporteCampos.Etiqueta = "Compra";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LDCM04";
            nuevoReporteCampos.CodigoCampo = "[Campo4]";
            nuevoReporteCampos.TipoCampo = "Fechas";
            nuevoReporteCampos.NombreCampo = "d.FechaDocumento";
            nuevoReporteCampos.Etiqueta = "Fecha documento";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        /// <summary>
        /// Counted quantity against current stock for inventories not yet confirmed (I04).
        /// </summary>
        private void crearReporteDiferenciasInventarios()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoDiferenciasInventarios",
                Nombre = "Listado de diferencias de inventarios",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] ds.Id,ds.IdDocumento,d.NombreValidacion,ds.IdArticulo,ds.CodigoArticulo,ds.Descripcion,ROUND(ds.Cantidad,2) Contado," +
                                 "ROUND(i.InventarioGeneral,2) Existencias,ROUND(ds.Cantidad - i.InventarioGeneral,2) Diferencia " +
                                 "FROM Tabla.desgloseinventario ds INNER JOIN Tabla.documentoinventario d ON d.Id = ds.IdDocumento " +
                                 "INNER JOIN Tabla.articulosinventario i ON i.Id = ds.IdArticulo " +
                                 "WHERE d.Estatus = 1 AND ds.Estatus = 1 AND d.NombreValidacion NOT LIKE 'I04%' AND ROUND(ds.Cantidad,4) <> ROUND(i.InventarioGeneral,4) " +
                                 "[AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LDIV01",
                IdReporte = "ListadoDiferenciasInventarios",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "ds.IdDocumento",
                Etiqueta = "Inventario",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LDIV02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "ds.Descripcion";
            nuevoReporteCampos.Etiqueta = "Descripcion";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        /// <summary>
        /// Purchases and requisitions with a balance. Documento names the row's table, which the
        /// payment screens turn into the document kind.
        /// </summary>
        private void crearReportePagarCompras()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoPagarCompras",
                Nombre = "Listado de compras por pagar",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,Documento,Folio,FechaDocumento,NombreEmpresa,NombreValidacion,ROUND(Total,2) Total,ROUND(Saldo,2) Saldo FROM " +
                                 "(SELECT Id,'DocumentoCompra' Documento,Folio,FechaDocumento,NombreEmpresa,NombreValidacion,Total,Saldo,Estatus FROM Tabla.documentocompra " +
                                 "UNION ALL SELECT Id,'DocumentoRequisicion' Documento,Folio,FechaDocumento,NombreEmpresa,NombreValidacion,Total,Saldo,Estatus FROM Tabla.documentorequisicion) d " +
                                 "WHERE Estatus = 1 AND ROUND(Saldo,2) > 0 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LPCM01",
                IdReporte = "ListadoPagarCompras",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "NombreEmpresa",
                Etiqueta = "Proveedor",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LPCM02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.NombreCampo = "Documento";
            nuevoReporteCampos.Etiqueta = "Documento";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LPCM03";
            nuevoReporteCampos.CodigoCampo = "[Campo3]";
            nuevoReporteCampos.TipoCampo = "Fechas";
            nuevoReporteCampos.NombreCampo = "FechaDocumento";
            nuevoReporteCampos.Etiqueta = "Fecha documento";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        /// <summary>
        /// Purchases still at the order state (C03-Pedido).
        /// </summary>
        private void crearReportePedidoCompras()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoPedidoCompras",
                Nombre = "Listado de pedidos de compra",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,'DocumentoCompra' Documento,Folio,FechaDocumento,NombreEmpresa,NombreValidacion,ROUND(Total,2) Total " +
                                 "FROM Tabla.documentocompra WHERE Estatus = 1 AND NombreValidacion LIKE '%Pedido%' [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LPEC01",
                IdReporte = "ListadoPedidoCompras",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "NombreEmpresa",
                Etiqueta = "Proveedor",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LPEC02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.TipoCampo = "Fechas";
            nuevoReporteCampos.NombreCampo = "FechaDocumento";
            nuevoReporteCampos.Etiqueta = "Fecha documento";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        private void crearReporteListadoRechazos()
        {
            clsAD<efReportes> clsTab = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "ListadoRechazos",
                Nombre = "Listado de rechazos",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,'DocumentoRechazo' Documento,Folio,FechaDocumento,NombreEmpresa,NombreValidacion,IdFactura,ROUND(Total,2) Total " +
                                 "FROM Tabla.documentorechazo WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            clsTab.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> clsTr = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "LRCH01",
                IdReporte = "ListadoRechazos",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "NombreEmpresa",
                Etiqueta = "Proveedor",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion"
            };
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
            nuevoReporteCampos.Id = "LRCH02";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.TipoCampo = "Fechas";
            nuevoReporteCampos.NombreCampo = "FechaDocumento";
            nuevoReporteCampos.Etiqueta = "Fecha documento";
            clsTr.agregarSiNoExiste(nuevoReporteCampos);
        }
        #endregion
    }
}
