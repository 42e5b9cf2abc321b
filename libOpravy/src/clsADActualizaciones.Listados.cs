namespace libOpravy
{
    partial class clsADActualizaciones
    {
        #region 2022-05-31:Reportes iniciales
        private void crearReporteListadoArticulos()
        {
            definirReporte("ListadoArticulos", "Listado de articulos", "Listados", "",
                "SELECT [CAMPOAGRUPAR] a.Id,a.Codigo,a.CodigoBarras,a.Descripcion,a.Grupo,a.Tipo,a.UnidadMedida,ROUND(i.InventarioGeneral,2) Existencias,ROUND(a.Precio1,2) Precio1,ROUND(a.Precio2,2) Precio2 "
                + "FROM Tabla.articulos a INNER JOIN Tabla.articulosinventario i ON a.Id = i.Id WHERE a.Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LART", ("Texto", "a.Codigo", "Codigo"), ("Texto", "a.Descripcion", "Descripcion"), ("Texto", "a.Grupo", "Grupo"), ("Texto", "a.CodigoBarras", "Codigo de barras"));
        }
        /// <summary>
        /// La columna Documento dice de que tabla es el renglon; el listado abre el documento del
        /// renglon con ese valor.
        /// </summary>
        private void crearReporteListadoCompras()
        {
            definirReporte("ListadoCompras", "Listado de compras", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,'DocumentoCompra' Documento,Folio,FechaDocumento,NombreEmpresa,NombreValidacion,ROUND(Total,2) Total,ROUND(Saldo,2) Saldo FROM Tabla.documentocompra "
                + "WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LCMP", ("Texto", "NombreEmpresa", "Proveedor"), ("Texto", "NombreValidacion", "Estado"), ("Fechas", "FechaDocumento", "Fecha documento"));
        }
        private void crearReporteListadoVentas()
        {
            definirReporte("ListadoVentas", "Listado de ventas", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,Folio,FechaDocumento,NombreEmpresa,NombreValidacion,FormaPago,ROUND(Total,2) Total,ROUND(Saldo,2) Saldo FROM Tabla.documentoventa "
                + "WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LVTA", ("Texto", "NombreEmpresa", "Cliente"), ("Texto", "Folio", "Folio"), ("Texto", "NombreValidacion", "Estado"), ("Fechas", "FechaDocumento", "Fecha documento"));
        }
        /// <summary>
        /// Las columnas de los demas reportes Excel; una compra lleva su precio.
        /// </summary>
        private void crearReporteExcelcompra()
        {
            definirReporteExcel("compra", "EXCM", true);
        }
        /// <summary>
        /// Un renglon por articulo cotizado en requisiciones en estado "Cotizacion": la cotizacion mas
        /// barata (RN 1) junto a la siguiente (RN 2), cada una comparada con el ultimo costo por caja.
        /// </summary>
        private void crearReporteListadoComparaCotizaciones()
        {
            string cotizaciones = "(SELECT ds.IdArticulo,ds.CodigoArticulo,ds.Descripcion,ds.CantidadCapturada,ds.PrecioUnitario,ds.Comentarios,dr.NombreEmpresa,"
                + "ROW_NUMBER() OVER(PARTITION BY ds.IdArticulo ORDER BY ds.PrecioUnitario ASC) RN FROM Tabla.desgloserequisicion ds INNER JOIN Tabla.documentorequisicion dr ON dr.Id = ds.IdDocumento "
                + "WHERE dr.Estatus = 1 AND ds.Estatus = 1 AND dr.NombreValidacion LIKE '%Cotizacion%')";
            definirReporte("ListadoComparaCotizaciones", "Listado comparador de cotizaciones", "Listados", "",
                "SELECT [CAMPOAGRUPAR] r.IdArticulo,r.CodigoArticulo,r.Descripcion,a.Grupo,a.Tipo,ROUND(a.UltimoCostoCaja,2) UltimoCostoCaja,"
                + "a.UnidadCompraDefault UnidadCapturada,r.CantidadCapturada CantidadCapturada1,r.NombreEmpresa CodigosProveedor1,"
                + "ROUND(r.PrecioUnitario,2) PrecioCapturado1,ROUND(r.PrecioUnitario - a.UltimoCostoCaja,2) Diferencia1,r.Comentarios Comentarios1,"
                + "COALESCE(s.NombreEmpresa,'') CodigosProveedor2,ROUND(COALESCE(s.PrecioUnitario,0),2) PrecioCapturado2,"
                + "ROUND(COALESCE(s.PrecioUnitario - a.UltimoCostoCaja,0),2) Diferencia2,COALESCE(s.Comentarios,'') Comentarios2 "
                + "FROM " + cotizaciones + " r INNER JOIN Tabla.articulos a ON a.Id = r.IdArticulo LEFT JOIN " + cotizaciones + " s ON s.IdArticulo = r.IdArticulo AND s.RN = 2 WHERE r.RN = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LCCZ", ("Texto", "r.Descripcion", "Descripcion"), ("Texto", "a.Grupo", "Grupo"), ("Texto", "r.NombreEmpresa", "Proveedor"));
        }
        #endregion

        #region 2022-06-01:Cambios a reportes Fase 2
        /// <summary>
        /// Articulos con existencia bajo su minimo; Faltante es lo que los lleva a su maximo.
        /// </summary>
        private void crearReporteListadoFaltantes()
        {
            definirReporte("ListadoFaltantes", "Listado de articulos faltantes", "Listados", "",
                "SELECT [CAMPOAGRUPAR] a.Id,a.Codigo,a.Descripcion,a.Grupo,a.Tipo,a.UnidadCompraDefault,ROUND(i.InventarioGeneral,2) Existencias,"
                + "ROUND(i.InventarioMinimo,2) Minimo,ROUND(i.InventarioMaximo,2) Maximo,ROUND(i.InventarioMaximo - i.InventarioGeneral,2) Faltante,"
                + "ROUND(a.UltimoCostoCaja,2) UltimoCostoCaja FROM Tabla.articulos a INNER JOIN Tabla.articulosinventario i ON a.Id = i.Id "
                + "WHERE a.Estatus = 1 AND ROUND(i.InventarioGeneral,4) < ROUND(i.InventarioMinimo,4) [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LFTA", ("Texto", "a.Descripcion", "Descripcion"), ("Texto", "a.Grupo", "Grupo"), ("Texto", "a.Tipo", "Tipo"));
        }
        private void crearReporteListadoClientes()
        {
            definirReporte("ListadoClientes", "Listado de clientes", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,Codigo,NombreEmpresa,RazonSocial,Rfc,Telefono,Celular,CodigoPostal FROM Tabla.clientes WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LCLI", ("Texto", "NombreEmpresa", "Nombre"), ("Texto", "Codigo", "Codigo"), ("Texto", "Rfc", "RFC"));
        }
        private void crearReporteListadoProveedores()
        {
            definirReporte("ListadoProveedores", "Listado de proveedores", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,Codigo,NombreEmpresa,Rfc,Telefono,Celular,Correo FROM Tabla.proveedores WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LPRV", ("Texto", "NombreEmpresa", "Nombre"), ("Texto", "Codigo", "Codigo"));
        }
        private void crearReporteListadoReportes()
        {
            definirReporte("ListadoReportes", "Listado de reportes", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,Nombre,Categoria FROM Tabla.reportes WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LREP", ("Texto", "Nombre", "Nombre"), ("Texto", "Categoria", "Categoria"));
        }
        private void crearReporteListadoReportesCampos()
        {
            definirReporte("ListadoReportesCampos", "Listado de campos de reportes", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,IdReporte,SeccionReporte,CodigoCampo,TipoCampo,NombreCampo,Etiqueta FROM Tabla.reportescampos WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LRPC", ("Texto", "IdReporte", "Reporte"), ("Texto", "Etiqueta", "Etiqueta"));
        }
        private void crearReporteListadoConfiguraciones()
        {
            definirReporte("ListadoConfiguraciones", "Listado de configuraciones", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,Dato,Valor,Tipo,Descripcion,Usuario FROM Tabla.configuraciones WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LCNF", ("Texto", "Id", "Configuracion"), ("Texto", "Valor", "Valor"));
        }
        private void crearReporteListadoPermisos()
        {
            definirReporte("ListadoPermisos", "Listado de permisos de usuarios", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,Usuario,FechaModificacion FROM Tabla.permisos WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LPRM", ("Texto", "Usuario", "Usuario"));
        }
        /// <summary>
        /// DiaSemana se guarda como el numero de DayOfWeek; 0 es domingo.
        /// </summary>
        private void crearReporteListadoPromociones()
        {
            definirReporte("ListadoPromociones", "Listado de promociones", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,DiaSemana,FechaCreacion,FechaModificacion FROM Tabla.promociones WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LPRO", ("Numero", "DiaSemana", "Dia de la semana"));
        }
        private void crearReporteListadoSucursales()
        {
            definirReporte("ListadoSucursales", "Listado de sucursales", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,NombreSucursal,RazonSocial,Rfc,CodigoPostal,VersionContratada FROM Tabla.sucursales WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LSUC", ("Texto", "NombreSucursal", "Sucursal"), ("Texto", "Rfc", "RFC"));
        }
        #endregion

        #region 2022-06-17:Cambios a reportes Fase 3
        private void crearReporteExcelRechazo()
        {
            definirReporteExcel("rechazo", "EXRZ", true);
        }
        private void crearReporteListadoValidaciones()
        {
            definirReporte("ListadoValidaciones", "Listado de validaciones de documentos", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,NombreDocumento,ValidacionObligatoria,AfectaInventario,AfectaFinanzas FROM Tabla.validaciones WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LVAL", ("Texto", "NombreDocumento", "Documento"), ("Texto", "Id", "Validacion"));
        }
        /// <summary>
        /// Renglones de compra cuyo renglon en la factura del proveedor (mismo articulo, factura cuyo
        /// IdVentaCompra es la compra) difiere en cantidad o en precio unitario.
        /// </summary>
        private void crearReporteListadoDiferenciasFacturas()
        {
            definirReporte("ListadoDiferenciasFacturas", "Listado de diferencias entre compras y facturas", "Listados", "",
                "SELECT [CAMPOAGRUPAR] c.Id,c.FechaDocumento,c.NombreEmpresa,f.Folio FolioFactura,dc.IdArticulo,dc.CodigoArticulo,dc.Descripcion,"
                + "ROUND(dc.Cantidad,2) CantidadCompra,ROUND(df.Cantidad,2) CantidadFactura,ROUND(dc.PrecioUnitario,2) PrecioCompra,ROUND(df.PrecioUnitario,2) PrecioFactura,ROUND(df.Total - dc.Total,2) Diferencia "
                + "FROM Tabla.documentocompra c INNER JOIN Tabla.desglosecompra dc ON dc.IdDocumento = c.Id INNER JOIN Tabla.documentofacturacompra f ON f.IdVentaCompra = c.Id "
                + "INNER JOIN Tabla.desglosefacturacompra df ON df.IdDocumento = f.Id AND df.IdArticulo = dc.IdArticulo WHERE c.Estatus = 1 AND dc.Estatus = 1 AND f.Estatus = 1 AND df.Estatus = 1 "
                + "AND (ROUND(dc.Cantidad,4) <> ROUND(df.Cantidad,4) OR ROUND(dc.PrecioUnitario,4) <> ROUND(df.PrecioUnitario,4)) [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LDFF", ("Texto", "c.NombreEmpresa", "Proveedor"), ("Texto", "c.Id", "Compra"), ("Fechas", "c.FechaDocumento", "Fecha compra"));
        }
        /// <summary>
        /// Todo renglon cotizado: requisiciones en estado "Cotizacion", una por proveedor.
        /// </summary>
        private void crearReporteListadoTodoCotizado()
        {
            definirReporte("ListadoTodoCotizado", "Listado de todo lo cotizado", "Listados", "",
                "SELECT [CAMPOAGRUPAR] ds.Id,ds.IdDocumento,dr.FechaDocumento,dr.NombreEmpresa,ds.IdArticulo,ds.CodigoArticulo,ds.Descripcion,"
                + "ROUND(ds.CantidadCapturada,2) CantidadCapturada,ds.UnidadCapturada,ROUND(ds.PrecioUnitario,2) PrecioUnitario,ds.Comentarios "
                + "FROM Tabla.desgloserequisicion ds INNER JOIN Tabla.documentorequisicion dr ON dr.Id = ds.IdDocumento "
                + "WHERE dr.Estatus = 1 AND ds.Estatus = 1 AND dr.NombreValidacion LIKE '%Cotizacion%' [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LTCZ", ("Texto", "ds.Descripcion", "Descripcion"), ("Texto", "dr.NombreEmpresa", "Proveedor"), ("Fechas", "dr.FechaDocumento", "Fecha cotizacion"));
        }
        private void crearReporteListadoPagos()
        {
            definirReporte("ListadoPagos", "Listado de pagos", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,NombreValidacion,FechaDocumento,Folio,IdVentaCompra,NombreEmpresa,FormaPago,ROUND(Total,2) Total "
                + "FROM Tabla.documentopago WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LPAG", ("Texto", "NombreEmpresa", "Proveedor"), ("Texto", "NombreValidacion", "Estado"), ("Fechas", "FechaDocumento", "Fecha documento"));
        }
        /// <summary>
        /// Compras que tienen factura del proveedor (documentofacturacompra.IdVentaCompra).
        /// </summary>
        private void crearReporteListadoComprasFacturadas()
        {
            definirReporte("ListadoComprasFacturadas", "Listado de compras facturadas", "Listados", "",
                "SELECT [CAMPOAGRUPAR] c.Id,'DocumentoCompra' Documento,c.Folio,c.FechaDocumento,c.NombreEmpresa,c.NombreValidacion,f.Folio FolioFactura,ROUND(c.Total,2) Total,ROUND(f.Total,2) TotalFactura "
                + "FROM Tabla.documentocompra c INNER JOIN Tabla.documentofacturacompra f ON f.IdVentaCompra = c.Id WHERE c.Estatus = 1 AND f.Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LCFA", ("Texto", "c.NombreEmpresa", "Proveedor"), ("Texto", "f.Folio", "Folio factura"), ("Fechas", "c.FechaDocumento", "Fecha compra"));
        }
        private void crearReporteListadoInventarios()
        {
            definirReporte("ListadoInventarios", "Listado de inventarios", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,Folio,FechaDocumento,NombreValidacion,Observaciones,ROUND(Total,2) Total FROM Tabla.documentoinventario WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LINV", ("Texto", "NombreValidacion", "Estado"), ("Fechas", "FechaDocumento", "Fecha documento"));
        }
        private void crearReporteListadoDesgloseInventarios()
        {
            definirReporte("ListadoDesgloseInventarios", "Listado del desglose de inventarios", "Listados", "",
                "SELECT [CAMPOAGRUPAR] ds.Id,ds.IdDocumento,d.FechaDocumento,d.NombreValidacion,ds.IdArticulo,ds.CodigoArticulo,ds.Descripcion,"
                + "ROUND(ds.CantidadCapturada,2) CantidadCapturada,ds.UnidadCapturada,ROUND(ds.Cantidad,2) Cantidad FROM Tabla.desgloseinventario ds INNER JOIN Tabla.documentoinventario d ON d.Id = ds.IdDocumento "
                + "WHERE d.Estatus = 1 AND ds.Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LDIN", ("Texto", "ds.IdDocumento", "Inventario"), ("Texto", "ds.Descripcion", "Descripcion"), ("Fechas", "d.FechaDocumento", "Fecha documento"));
        }
        /// <summary>
        /// Los usuarios viven en la base de cuentas; por eso, como empresas, la tabla no lleva el
        /// prefijo Tabla. La columna de la contrasena queda fuera.
        /// </summary>
        private void crearReporteListadoUsuarios()
        {
            definirReporte("ListadoUsuarios", "Listado de usuarios", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,Usuario,IdEmpresa,NumeroLicencia,FechaCreacion FROM usuarios WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LUSR", ("Texto", "Usuario", "Usuario"));
        }
        #endregion

        #region 2022-08-25:Reportes Nuevos
        private const string sqlEtiquetasArticulos = "SELECT [CAMPOAGRUPAR] a.Id,a.Codigo,a.Descripcion,CAST(CASE [CANTIDAD] WHEN 'InventarioGeneral' THEN i.InventarioGeneral ELSE [CANTIDAD] END AS INT) Copias,a.CodigoBarras,a.UnidadMedida,ROUND(a.Precio1,2) Precio1 "
            + "FROM Tabla.articulos a INNER JOIN Tabla.articulosinventario i ON a.Id = i.Id WHERE a.Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN]";
        /// <summary>
        /// Reportes de etiquetas: la columna 0 es el Id y la 3 las copias, que leen las pantallas de
        /// etiquetas. [CANTIDAD] toma la expresion de copias que pasan las pantallas ("1",
        /// "InventarioGeneral" o un numero) y el campo Id los ids separados por comas.
        /// FormatoImpresion es una etiqueta; [Columna] es el valor de esa columna en el renglon.
        /// </summary>
        private void crearReporteImpresionEtiquetasArticulos()
        {
            definirReporte("ImpresionEtiquetasArticulos", "Impresion de etiquetas de articulos", "Etiquetas",
                "[INICIODESGLOSE]<div style=\"width:5cm;height:2.5cm;padding:1mm;font-family:Arial;text-align:center;overflow:hidden;page-break-after:always\">"
                + "<div style=\"font-size:8pt;height:2.6em;overflow:hidden\">[Descripcion]</div><div style=\"font-size:18pt;font-weight:bold\">$ [Precio1]</div><div style=\"font-size:8pt\">[Codigo]</div></div>[FINDESGLOSE]",
                sqlEtiquetasArticulos,
                "IEAR", ("Texto", "a.Id", "Id"), ("Objeto", "[CANTIDAD]", "Copias"));
        }
        /// <summary>
        /// Segundo formato: etiqueta de anaquel con la unidad y el codigo de barras.
        /// </summary>
        private void crearReporteImpresionEtiquetasArticulos2()
        {
            definirReporte("ImpresionEtiquetasArticulos2", "Impresion de etiquetas de articulos formato 2", "Etiquetas",
                "[INICIODESGLOSE]<div style=\"width:7cm;height:3cm;padding:1mm;font-family:Arial;overflow:hidden;page-break-after:always\">"
                + "<div style=\"font-size:10pt;font-weight:bold;height:2.4em;overflow:hidden\">[Descripcion]</div><div style=\"font-size:22pt;font-weight:bold;text-align:right\">$ [Precio1]</div>"
                + "<div style=\"font-size:8pt\">[UnidadMedida] &nbsp; [CodigoBarras]</div></div>[FINDESGLOSE]",
                sqlEtiquetasArticulos,
                "IEA2", ("Texto", "a.Id", "Id"), ("Objeto", "[CANTIDAD]", "Copias"));
        }
        /// <summary>
        /// Etiquetas de los renglones de un documento: [NOMBREDOCUMENTO] nombra su tabla de desglose,
        /// la columna y el campo Id son los del documento, y [CANTIDAD] puede ser "Cantidad" (una por unidad).
        /// </summary>
        private void crearReporteImpresionEtiquetasDocumento()
        {
            definirReporte("ImpresionEtiquetasDocumento", "Impresion de etiquetas de los articulos de un documento", "Etiquetas",
                "[INICIODESGLOSE]<div style=\"width:5cm;height:2.5cm;padding:1mm;font-family:Arial;text-align:center;overflow:hidden;page-break-after:always\">"
                + "<div style=\"font-size:8pt;height:2.6em;overflow:hidden\">[Descripcion]</div><div style=\"font-size:18pt;font-weight:bold\">$ [Precio1]</div>"
                + "<div style=\"font-size:8pt\">[Codigo] &nbsp; [CodigoBarras]</div></div>[FINDESGLOSE]",
                "SELECT [CAMPOAGRUPAR] d.IdDocumento Id,a.Codigo,d.Descripcion,CAST(CASE [CANTIDAD] WHEN 'Cantidad' THEN d.Cantidad ELSE [CANTIDAD] END AS INT) Copias,a.CodigoBarras,a.UnidadMedida,ROUND(a.Precio1,2) Precio1 "
                + "FROM Tabla.desglose[NOMBREDOCUMENTO] d INNER JOIN Tabla.articulos a ON a.Id = d.IdArticulo LEFT JOIN Tabla.articulosinventario i ON i.Id = a.Id WHERE d.Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN]",
                "IEDC", ("Texto", "d.IdDocumento", "Documento"), ("Objeto", "[CANTIDAD]", "Copias"), ("Objeto", "[NOMBREDOCUMENTO]", "Nombre documento"));
        }
        private void crearReporteListadoActualizarPrecios()
        {
            definirReporte("ListadoActualizarPrecios", "Listado para actualizar precios", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,Codigo,Descripcion,Grupo,UnidadMedida,ROUND(UltimoCosto,2) UltimoCosto,ROUND(UltimoCostoCaja,2) UltimoCostoCaja,"
                + "ROUND(Precio1,2) Precio1,ROUND(Precio2,2) Precio2,ROUND(Precio3,2) Precio3,ROUND(Precio4,2) Precio4,FechaModificacion "
                + "FROM Tabla.articulos WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LAPR", ("Texto", "Descripcion", "Descripcion"), ("Texto", "Grupo", "Grupo"), ("Fechas", "FechaModificacion", "Fecha modificacion"));
        }
        private void crearReporteDesglosesCompra()
        {
            definirReporte("ListadoDesglosesCompra", "Listado de articulos comprados", "Listados", "",
                "SELECT [CAMPOAGRUPAR] ds.Id,ds.IdDocumento,d.FechaDocumento,d.NombreEmpresa,d.NombreValidacion,ds.IdArticulo,ds.CodigoArticulo,ds.CodigosProveedor,"
                + "ds.Descripcion,ROUND(ds.Cantidad,2) Cantidad,ROUND(ds.PrecioUnitario,2) PrecioUnitario,ROUND(ds.Total,2) Total "
                + "FROM Tabla.desglosecompra ds INNER JOIN Tabla.documentocompra d ON d.Id = ds.IdDocumento WHERE d.Estatus = 1 AND ds.Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LDCM", ("Texto", "ds.Descripcion", "Descripcion"), ("Texto", "d.NombreEmpresa", "Proveedor"), ("Texto", "ds.IdDocumento", "Compra"), ("Fechas", "d.FechaDocumento", "Fecha documento"));
        }
        /// <summary>
        /// Cantidad contada contra la existencia actual en inventarios aun no confirmados (I04).
        /// </summary>
        private void crearReporteDiferenciasInventarios()
        {
            definirReporte("ListadoDiferenciasInventarios", "Listado de diferencias de inventarios", "Listados", "",
                "SELECT [CAMPOAGRUPAR] ds.Id,ds.IdDocumento,d.NombreValidacion,ds.IdArticulo,ds.CodigoArticulo,ds.Descripcion,ROUND(ds.Cantidad,2) Contado,"
                + "ROUND(i.InventarioGeneral,2) Existencias,ROUND(ds.Cantidad - i.InventarioGeneral,2) Diferencia FROM Tabla.desgloseinventario ds INNER JOIN Tabla.documentoinventario d ON d.Id = ds.IdDocumento "
                + "INNER JOIN Tabla.articulosinventario i ON i.Id = ds.IdArticulo WHERE d.Estatus = 1 AND ds.Estatus = 1 AND d.NombreValidacion NOT LIKE 'I04%' AND ROUND(ds.Cantidad,4) <> ROUND(i.InventarioGeneral,4) "
                + "[AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LDIV", ("Texto", "ds.IdDocumento", "Inventario"), ("Texto", "ds.Descripcion", "Descripcion"));
        }
        /// <summary>
        /// Compras y requisiciones con saldo. Documento nombra la tabla del renglon, que las pantallas
        /// de pago convierten en el tipo de documento.
        /// </summary>
        private void crearReportePagarCompras()
        {
            definirReporte("ListadoPagarCompras", "Listado de compras por pagar", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,Documento,Folio,FechaDocumento,NombreEmpresa,NombreValidacion,ROUND(Total,2) Total,ROUND(Saldo,2) Saldo FROM "
                + "(SELECT Id,'DocumentoCompra' Documento,Folio,FechaDocumento,NombreEmpresa,NombreValidacion,Total,Saldo,Estatus FROM Tabla.documentocompra "
                + "UNION ALL SELECT Id,'DocumentoRequisicion' Documento,Folio,FechaDocumento,NombreEmpresa,NombreValidacion,Total,Saldo,Estatus FROM Tabla.documentorequisicion) d "
                + "WHERE Estatus = 1 AND ROUND(Saldo,2) > 0 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LPCM", ("Texto", "NombreEmpresa", "Proveedor"), ("Texto", "Documento", "Documento"), ("Fechas", "FechaDocumento", "Fecha documento"));
        }
        /// <summary>
        /// Compras aun en estado de pedido (C03-Pedido).
        /// </summary>
        private void crearReportePedidoCompras()
        {
            definirReporte("ListadoPedidoCompras", "Listado de pedidos de compra", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,'DocumentoCompra' Documento,Folio,FechaDocumento,NombreEmpresa,NombreValidacion,ROUND(Total,2) Total "
                + "FROM Tabla.documentocompra WHERE Estatus = 1 AND NombreValidacion LIKE '%Pedido%' [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LPEC", ("Texto", "NombreEmpresa", "Proveedor"), ("Fechas", "FechaDocumento", "Fecha documento"));
        }
        private void crearReporteListadoRechazos()
        {
            definirReporte("ListadoRechazos", "Listado de rechazos", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,'DocumentoRechazo' Documento,Folio,FechaDocumento,NombreEmpresa,NombreValidacion,IdFactura,ROUND(Total,2) Total "
                + "FROM Tabla.documentorechazo WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LRCH", ("Texto", "NombreEmpresa", "Proveedor"), ("Fechas", "FechaDocumento", "Fecha documento"));
        }
        #endregion
    }
}
