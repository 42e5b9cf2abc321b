using System;
using System.Collections.Generic;

namespace libOpravy
{
    partial class clsADActualizaciones
    {
        #region Entrada
        /// <summary>
        /// Pone al dia la base de la empresa de la sesion para la sucursal dada. Recibe las
        /// conexiones de la sesion tal como las guarda el programa (encriptadas).
        /// </summary>
        public static void actualizarBaseEmpresa(List<modConexiones> conexionesEncriptadas, modSesion sesion, string codigoSucursal)
        {
            modConexiones conexion = clsHelpers.desencriptarConexiones(conexionesEncriptadas)[0];
            new clsADActualizaciones(clsDatos<efEntidad>.cadenaEmpresa(conexion, sesion.IdEmpresa), sesion, codigoSucursal).ejecutarActualizacion();
        }
        #endregion

        #region Reportes 2022-09-20 a 2023-07-26
        private void crearReporteExcelsolicitudSalida()
        {
            definirReporteExcel("solicitudsalida", "EXSSA");
        }
        private void crearReporteExceldevolucion()
        {
            definirReporteExcel("devolucion", "EXDEV");
        }
        private void crearReporteExcelfacturaVenta()
        {
            definirReporteExcel("facturaventa", "EXFVE");
        }
        private void crearReporteListadoEntradas()
        {
            definirListadoDocumentos("ListadoEntradas", "Listado de entradas", "entrada", "LENT");
        }
        private void crearReporteListadoSolicitudEntradas()
        {
            definirListadoDocumentos("ListadoSolicitudEntradas", "Listado de solicitudes de entrada", "solicitudentrada", "LSEN");
        }
        private void crearReporteListadoSalidas()
        {
            definirListadoDocumentos("ListadoSalidas", "Listado de salidas", "salida", "LSAL");
        }
        private void crearReporteListadoSolicitudSalidas()
        {
            definirListadoDocumentos("ListadoSolicitudSalidas", "Listado de solicitudes de salida", "solicitudsalida", "LSSA");
        }
        /// <summary>
        /// Articulos por debajo de su inventario minimo, con lo que falta para llegar al maximo
        /// como CantidadCapturada, listos para pedirse en una solicitud de entrada.
        /// </summary>
        private void crearReporteListadoFaltantesSucursal()
        {
            definirReporte("ListadoFaltantesSucursal", "Listado de faltantes de la sucursal", "Listados", "",
                "SELECT [CAMPOAGRUPAR] a.Id,a.CodigoBarras CodigoArticulo,a.Descripcion,ROUND(i.InventarioMaximo - i.InventarioGeneral,2) CantidadCapturada,ROUND(i.InventarioGeneral,2) InventarioGeneral,"
                + "ROUND(i.InventarioMinimo,2) InventarioMinimo,ROUND(i.InventarioMaximo,2) InventarioMaximo,a.Grupo,a.Tipo FROM Tabla.articulos a INNER JOIN Tabla.articulosinventario i ON a.Id = i.Id "
                + "WHERE a.Estatus = 1 AND i.InventarioGeneral < i.InventarioMinimo [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LFSU", ("Texto", "a.Descripcion", "Descripcion"), ("Texto", "a.Grupo", "Grupo"), ("Texto", "a.Tipo", "Tipo"));
        }
        private void crearReporteImpresionesSalidas()
        {
            definirImpresionDocumento("salida", "Impresion de salidas", "Salida", "ISAL");
        }
        /// <summary>
        /// Ventas con saldo. La columna Documento dice de que tabla es cada renglon, como la piden
        /// las pantallas de cobro.
        /// </summary>
        private void crearReportePagarVentas()
        {
            definirReporte("ListadoPagarVentas", "Listado de ventas por cobrar", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,'DocumentoVenta' Documento,FechaDocumento,NombreEmpresa,NombreValidacion,ROUND(Total,2) Total,ROUND(Saldo,2) Saldo FROM Tabla.documentoventa "
                + "WHERE Estatus = 1 AND Saldo > 0 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LPVE", ("Texto", "Id", "Id"), ("Texto", "NombreEmpresa", "NombreEmpresa"), ("Fechas", "FechaDocumento", "FechaDocumento"));
        }
        private void crearReporteListadoCobros()
        {
            definirReporte("ListadoCobros", "Listado de cobros", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,NombreValidacion,FechaDocumento,Folio FolioGrupo,IdVentaCompra,NombreEmpresa,CodigoFormaPago,FormaPago,ROUND(Saldo,2) Saldo,ROUND(Abono,2) Abono,ROUND(Total,2) Total "
                + "FROM Tabla.documentocobro WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LCOB", ("Texto", "NombreEmpresa", "NombreEmpresa"), ("Texto", "FormaPago", "FormaPago"), ("Fechas", "FechaDocumento", "FechaDocumento"));
        }
        private void crearReporteConsultarDesgloseCompra()
        {
            definirConsultaDesglose("Compra", "CDCOM");
        }
        private void crearReporteConsultarDesgloseCotizacion()
        {
            definirConsultaDesglose("Cotizacion", "CDCOT");
        }
        private void crearReporteConsultarDesgloseEntrada()
        {
            definirConsultaDesglose("Entrada", "CDENT");
        }
        private void crearReporteConsultarDesgloseInventario()
        {
            definirConsultaDesglose("Inventario", "CDINV");
        }
        private void crearReporteConsultarDesgloseRequisicion()
        {
            definirConsultaDesglose("Requisicion", "CDREQ");
        }
        private void crearReporteConsultarDesgloseSalida()
        {
            definirConsultaDesglose("Salida", "CDSAL");
        }
        private void crearReporteConsultarDesgloseSolicitudEntrada()
        {
            definirConsultaDesglose("SolicitudEntrada", "CDSEN");
        }
        private void crearReporteConsultarDesgloseSolicitudSalida()
        {
            definirConsultaDesglose("SolicitudSalida", "CDSSA");
        }
        private void crearReporteConsultarDesgloseVenta()
        {
            definirConsultaDesglose("Venta", "CDVEN");
        }
        private void crearReporteBuscarArticulos()
        {
            definirReporte("ListadoBuscarArticulos", "Buscar articulos", "Busquedas", "",
                "SELECT [CAMPOAGRUPAR] a.Id,a.Codigo,a.CodigoBarras,a.Descripcion,ROUND(i.InventarioGeneral,2) Existencias,ROUND(a.Precio1,2) Precio1,a.Grupo "
                + "FROM Tabla.articulos a LEFT JOIN Tabla.articulosinventario i ON a.Id = i.Id WHERE a.Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LBART", ("Texto", "a.Codigo", "Codigo"), ("Texto", "a.CodigoBarras", "CodigoBarras"), ("Texto", "a.Descripcion", "Descripcion"));
        }
        private void crearReporteBuscarClientes()
        {
            definirReporte("ListadoBuscarClientes", "Buscar clientes", "Busquedas", "",
                "SELECT [CAMPOAGRUPAR] Id,Codigo,NombreEmpresa,Rfc,Telefono,Celular FROM Tabla.clientes WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LBCLI", ("Texto", "NombreEmpresa", "NombreEmpresa"), ("Texto", "Codigo", "Codigo"), ("Texto", "Rfc", "Rfc"));
        }
        private void crearReporteBuscarProveedores()
        {
            definirReporte("ListadoBuscarProveedores", "Buscar proveedores", "Busquedas", "",
                "SELECT [CAMPOAGRUPAR] Id,Codigo,NombreEmpresa,Rfc,Telefono,Correo FROM Tabla.proveedores WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LBPRO", ("Texto", "NombreEmpresa", "NombreEmpresa"), ("Texto", "Codigo", "Codigo"), ("Texto", "Rfc", "Rfc"));
        }
        private void crearReporteListadoExportacionPedidos()
        {
            definirExportacionDesglose("ListadoExportacionPedidos", "Listado para exportar pedidos a texto", "salida", "LEXP");
        }
        private void crearReporteImpresionVentas()
        {
            definirImpresionDocumento("venta", "Impresion de ventas", "Venta", "IVEN");
        }
        /// <summary>
        /// Busqueda rapida de articulos (configuracion reporteBusquedaRapida); regresa Id y
        /// Descripcion, las columnas que leen las busquedas.
        /// </summary>
        private void crearReporteBusquedaArticulos()
        {
            definirReporte("ListadoBusquedaArticulos", "Busqueda rapida de articulos", "Busquedas", "",
                "SELECT [CAMPOAGRUPAR] Id,Codigo,CodigoBarras,Descripcion,ROUND(Precio1,2) Precio1 FROM Tabla.articulos WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LBUA", ("Texto", "Codigo", "Codigo"), ("Texto", "Descripcion", "Descripcion"));
        }
        private void crearReporteListadoCotizaciones()
        {
            definirListadoDocumentos("ListadoCotizaciones", "Listado de cotizaciones", "cotizacion", "LCTZ");
        }
        /// <summary>
        /// Salidas con el cliente de cada una y una CantidadCapturada vacia para capturar cuanto
        /// le toca a cada cliente.
        /// </summary>
        private void crearReporteListadoSeleccionaCantidad()
        {
            definirReporte("ListadoSeleccionaCantidad", "Listado para capturar cantidades por cliente", "Listados", "",
                "SELECT [CAMPOAGRUPAR] '' CantidadCapturada,d.Id,d.NombreEmpresa,c.Rfc FROM Tabla.documentosalida d INNER JOIN Tabla.clientes c ON c.Id = d.IdEmpresa "
                + "WHERE d.Estatus NOT LIKE 0 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LSCAN", ("Texto", "d.Id", "Id"), ("Texto", "d.NombreEmpresa", "NombreEmpresa"));
        }
        private void crearReporteListadoExportacionCotizaciones()
        {
            definirExportacionDesglose("ListadoExportacionCotizaciones", "Listado para exportar cotizaciones a texto", "cotizacion", "LEXC");
        }
        private void crearReporteImpresionCotizaciones()
        {
            definirImpresionDocumento("cotizacion", "Impresion de cotizaciones", "Cotizacion", "ICOT");
        }
        /// <summary>
        /// Renglones de salidas que piden mas de lo que hay en inventario; su primer campo es el
        /// documento, que es como lo filtra el programa despues de sincronizar.
        /// </summary>
        private void crearReporteArticulosNoSurtidos()
        {
            definirReporte("ListadoArticulosNoSurtidos", "Listado de articulos no surtidos", "Listados", "",
                "SELECT [CAMPOAGRUPAR] ds.IdDocumento Id,d.NombreEmpresa,ds.IdArticulo,ds.CodigoArticulo,ds.Descripcion,ROUND(ds.Cantidad,2) Cantidad,ROUND(i.InventarioGeneral,2) Existencias "
                + "FROM Tabla.desglosesalida ds INNER JOIN Tabla.documentosalida d ON d.Id = ds.IdDocumento INNER JOIN Tabla.articulosinventario i ON i.Id = ds.IdArticulo "
                + "WHERE ds.Estatus NOT LIKE 0 AND d.Estatus NOT LIKE 0 AND ds.Cantidad > i.InventarioGeneral [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LANS", ("Texto", "ds.IdDocumento", "IdDocumento"), ("Texto", "ds.Descripcion", "Descripcion"), ("Texto", "d.NombreEmpresa", "NombreEmpresa"));
        }
        private void crearReporteImpresionFacturaVenta()
        {
            definirReporte("Impresionfacturaventa", "Impresion de facturas de venta", "Impresiones",
                formatoImpresion("Factura", "RFC: [Rfc] [RazonSocial]<br>Regimen: [RegimenFiscal] Uso CFDI: [UsoCfdi]<br>Forma de pago: [FormaPago] Metodo: [MetodoPago]<br>Folio fiscal: [Uuid]", true),
                "SELECT [CAMPOAGRUPAR] d.Id,d.Folio,d.FechaDocumento,d.NombreEmpresa,d.NombreValidacion,d.Observaciones,ROUND(d.SubTotal,2) SubTotal,ROUND(d.Descuento,2) Descuento,ROUND(d.Total,2) Total,"
                + "c.Rfc,c.RazonSocial,c.RegimenFiscal,c.UsoCfdi,c.FormaPago,c.MetodoPago,c.Uuid,ds.CodigoArticulo,ds.ClaveProductosServicios,ds.Descripcion,ROUND(ds.Cantidad,2) Cantidad,"
                + "ROUND(ds.PrecioUnitario,2) PrecioUnitario,ROUND(ds.Total,2) Importe FROM Tabla.documentofacturaventa d INNER JOIN Tabla.desglosefacturaventa ds ON ds.IdDocumento = d.Id "
                + "LEFT JOIN Tabla.documentocfdifacturaventa c ON c.Id = d.Id WHERE d.Estatus NOT LIKE 0 AND ds.Estatus NOT LIKE 0 [AND] [CONDICIONESUSUARIO] [ORDEN]",
                "IFVE", ("Texto", "d.Id", "Id"));
        }
        /// <summary>
        /// Formatos DBF para otro sistema: los faltantes de la sucursal y el desglose de un
        /// documento cuyo nombre llega en [NOMBREDOCUMENTO].
        /// </summary>
        private void crearReporteListadoFaltantesEXTERNO()
        {
            definirReporte("ListadoFaltantesEXTERNO", "Listado de faltantes para exportar a un sistema externo", "Listados", "",
                "SELECT [CAMPOAGRUPAR] a.CodigoBarras ARTICULO,a.Descripcion DESCRIP,ROUND(i.InventarioMaximo - i.InventarioGeneral,2) CANTIDAD,ROUND(i.InventarioGeneral,2) EXISTENCIA,"
                + "ROUND(i.InventarioMinimo,2) MINIMO,ROUND(i.InventarioMaximo,2) MAXIMO,a.Grupo GRUPO,a.Clasificacion DEPARTAMENTO FROM Tabla.articulos a INNER JOIN Tabla.articulosinventario i ON a.Id = i.Id "
                + "WHERE a.Estatus = 1 AND i.InventarioGeneral < i.InventarioMinimo [AND] [CONDICIONESUSUARIO] [ORDEN]",
                "LFEXT", ("Texto", "a.Descripcion", "Descripcion"), ("Texto", "a.Grupo", "Grupo"));
        }
        private void crearReporteListadoExportarDesglosesEXTERNO()
        {
            definirReporte("ListadoExportarDesglosesEXTERNO", "Listado para exportar el desglose de un documento a un sistema externo", "Listados", "",
                "SELECT [CAMPOAGRUPAR] d.IdDocumento REFERENCIA,d.FechaCreacion F_MOVIM,a.CodigoBarras ARTICULO,d.Descripcion DESCRIP,d.Cantidad CANTIDAD,d.PrecioUnitario PRECIO,d.Descuento DESCUENTO,"
                + "d.Importe IMPORTE,d.Total TOTAL,d.UsuarioCreacion USUARIO FROM Tabla.desglose[NOMBREDOCUMENTO] d INNER JOIN Tabla.Articulos a ON a.Id = d.IdArticulo "
                + "WHERE d.Estatus NOT LIKE 0 [AND] [CONDICIONESUSUARIO] [ORDEN]",
                "EDEXT", ("Texto", "d.IdDocumento", "IdDocumento"), ("Texto", "d.Descripcion", "Descripcion"), ("Fechas", "d.FechaCreacion", "Fecha Creacion"),
                ("Objeto", "[NOMBREDOCUMENTO]", "Nombre documento"));
        }
        private void crearReporteImpresionCancelacionFacturaVenta()
        {
            definirReporte("Impresioncancelacionfacturaventa", "Impresion de cancelacion de facturas de venta", "Impresiones",
                formatoImpresion("Cancelacion de factura", "RFC: [Rfc] [RazonSocial]<br>Folio fiscal: [Uuid]<br>Cancelada el: [FechaCancelacion]", false),
                "SELECT [CAMPOAGRUPAR] d.Id,d.Folio,d.FechaDocumento,d.FechaModificacion FechaCancelacion,d.NombreEmpresa,d.NombreValidacion,ROUND(d.Total,2) Total,c.Rfc,c.RazonSocial,c.Uuid "
                + "FROM Tabla.documentofacturaventa d LEFT JOIN Tabla.documentocfdifacturaventa c ON c.Id = d.Id WHERE d.Estatus NOT LIKE 0 [AND] [CONDICIONESUSUARIO] [ORDEN]",
                "ICFVE", ("Texto", "d.Id", "Id"));
        }
        private void crearReporteConsultarDesgloseFacturaVenta()
        {
            definirConsultaDesglose("FacturaVenta", "CDFVE");
        }
        #endregion

        #region Reportes 2024-04-12
        /// <summary>
        /// Los reportes que abren las pantallas: el formato de impresion de cada documento que se
        /// guarda o se paga y se imprime, los listados de modificadores y notas de credito, y los
        /// grupos y productos compuestos de un articulo (sus campos filtran por el articulo).
        /// </summary>
        private void crearReportesPantallas()
        {
            foreach ((string documento, string nombre, string titulo, string prefijo) in new[] { ("compra", "compras", "Compra", "ICOM"), ("requisicion", "requisiciones", "Requisicion", "IREQ"),
                ("solicitudentrada", "solicitudes de entrada", "Solicitud de entrada", "ISEN"), ("entrada", "entradas", "Entrada", "IENT"), ("inventario", "inventarios", "Inventario", "IINV"),
                ("rechazo", "rechazos", "Rechazo", "IRCH"), ("devolucion", "devoluciones", "Devolucion", "IDEV") })
                definirImpresionDocumento(documento, "Impresion de " + nombre, titulo, prefijo);
            definirReporteExcel("inventario", "EXINV");
            definirListadoDocumentos("ListadoNotasCredito", "Listado de notas de credito", "devolucion", "LNCR");
            definirReporte("ListadoModificadores", "Listado de grupos modificadores", "Listados", "",
                "SELECT [CAMPOAGRUPAR] g.IdArticulo Id,a.Codigo,a.Descripcion,g.DescripcionGrupo,g.CapturaObligatoria,ROUND(g.IncluidosEnPrecio,2) IncluidosEnPrecio,ROUND(g.Maximos,2) Maximos "
                + "FROM Tabla.gruposmodificadoresproductos g INNER JOIN Tabla.articulos a ON a.Id = g.IdArticulo WHERE g.Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                "LMOD", ("Texto", "a.Descripcion", "Articulo"), ("Texto", "g.DescripcionGrupo", "Grupo"));
            definirReporte("GrupoModificadoresProducto", "Grupos modificadores de un articulo", "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,DescripcionGrupo,CapturaObligatoria,ROUND(IncluidosEnPrecio,2) IncluidosEnPrecio,ROUND(Maximos,2) Maximos FROM Tabla.gruposmodificadoresproductos "
                + "WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN]",
                "GMPR", ("Texto", "IdArticulo", "Articulo"));
            definirReporte("ProductosCompuestos", "Productos compuestos de un articulo", "Listados", "",
                "SELECT [CAMPOAGRUPAR] c.Id,a.Codigo,a.Descripcion,g.DescripcionGrupo,ROUND(c.PrecioModificador,2) PrecioModificador FROM Tabla.articuloscompuestos c "
                + "INNER JOIN Tabla.gruposmodificadoresproductos g ON g.Id = c.idGrupoModificadorProducto INNER JOIN Tabla.articulos a ON a.Id = c.idArticulo WHERE c.Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN]",
                "PCMP", ("Texto", "g.IdArticulo", "Articulo"));
        }
        #endregion

        #region Definiciones compartidas
        /// <summary>
        /// Agrega el reporte y sus campos si no existen. Cada campo es (TipoCampo, NombreCampo,
        /// Etiqueta); su Id es el prefijo con cuatro digitos y su CodigoCampo [Campo1], [Campo2]...
        /// Un campo "Objeto" es una variable: su CodigoCampo es el token que nombra y va en la
        /// seccion Valor.
        /// </summary>
        private void definirReporte(string id, string nombre, string categoria, string formatoImpresion, string instruccionSql, string prefijoIdCampos, params (string tipo, string nombreCampo, string etiqueta)[] campos)
        {
            DateTime fecha = clsHelpers.DateNow(sesion.ZonaHoraria);
            clsAD<efReportes> reportes = new clsAD<efReportes>(cadenaConexion, sesion, false);
            reportes.agregarSiNoExiste(new efReportes
            {
                Id = id,
                Nombre = nombre,
                Categoria = categoria,
                FormatoImpresion = formatoImpresion,
                FechaCreacion = fecha,
                FechaModificacion = fecha,
                FechaActualizacion = fecha,
                FechaSincronizacion = fecha,
                InstruccionSql = instruccionSql
            });
            clsAD<efReportesCampos> reportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            for (int i = 0; i < campos.Length; i++)
            {
                bool variable = campos[i].tipo == enumTipoCampoReporte.Objeto.ToString();
                reportesCampos.agregarSiNoExiste(new efReportesCampos
                {
                    Id = prefijoIdCampos + (i + 1).ToString("0000"),
                    IdReporte = id,
                    CodigoCampo = variable ? campos[i].nombreCampo : "[Campo" + (i + 1) + "]",
                    TipoCampo = campos[i].tipo,
                    NombreCampo = campos[i].nombreCampo,
                    Etiqueta = campos[i].etiqueta,
                    FechaCreacion = fecha,
                    FechaModificacion = fecha,
                    FechaActualizacion = fecha,
                    FechaSincronizacion = fecha,
                    SeccionReporte = (variable ? enumSeccionReporte.Valor : enumSeccionReporte.Condicion).ToString()
                });
            }
        }
        /// <summary>
        /// Los articulos de un documento en el orden de columnas que lee la importacion desde Excel,
        /// como Excelsalida y sus hermanos. Con precio (compra, rechazo) lleva tambien la unidad y el
        /// precio capturados.
        /// </summary>
        private void definirReporteExcel(string documento, string prefijoIdCampos, bool conPrecio = false)
        {
            definirReporte("Excel" + documento, "Excel con articulos en " + documento, "Listados", "",
                "SELECT [CAMPOAGRUPAR] IdArticulo,art.CodigoBarras CodigoArticulo,des.Descripcion Descripcion,CantidadCapturada,"
                + (conPrecio ? "UnidadCapturada,ROUND(des.PrecioCapturado,2) PrecioCapturado" : "'' PrecioCapturado") + ",Comentarios,'' G,'' H,'' I,Grupo,Tipo FROM Tabla.desglose" + documento
                + " des LEFT JOIN Tabla.Articulos art ON des.IdArticulo = art.Id WHERE des.Estatus=1 [AND] [CONDICIONESUSUARIO] [ORDEN]",
                prefijoIdCampos, ("Texto", "des.IdDocumento", "01 IdDocumento"), ("Texto", "Grupo", "02 Grupo"));
        }
        private void definirListadoDocumentos(string id, string nombre, string documento, string prefijoIdCampos)
        {
            definirReporte(id, nombre, "Listados", "",
                "SELECT [CAMPOAGRUPAR] Id,NombreValidacion,FechaDocumento,FechaSincronizacion,NombreEmpresa,ROUND(Total,2) Total FROM Tabla.documento" + documento
                + " WHERE Estatus = 1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
                prefijoIdCampos, ("Texto", "Id", "Id"), ("Texto", "NombreEmpresa", "NombreEmpresa"), ("Fechas", "FechaDocumento", "FechaDocumento"), ("Texto", "NombreValidacion", "Estado"));
        }
        /// <summary>
        /// Los renglones de un documento con el codigo de barras de cada articulo; el programa lo
        /// filtra por el documento con su unico campo.
        /// </summary>
        private void definirConsultaDesglose(string documento, string prefijoIdCampos)
        {
            definirReporte("ConsultarDesglose" + documento, "Listado para mostrar el desglose de " + documento, "Listados", "",
                "SELECT [CAMPOAGRUPAR] d.Id,d.IdArticulo,a.CodigoBarras,d.Descripcion,d.Comentarios,d.Cantidad,d.CantidadCapturada,d.Validados,d.PrecioUnitario,d.Descuento,d.Total FROM Tabla.desglose" + documento.ToLower()
                + " d INNER JOIN Tabla.Articulos a ON a.Id = d.IdArticulo WHERE d.Estatus NOT LIKE 0 [AND] [CONDICIONESUSUARIO] [ORDEN]",
                prefijoIdCampos, ("Texto", "d.IdDocumento", "IdDocumento"));
        }
        /// <summary>
        /// Los renglones de un documento para escribirse a texto separado por tabuladores, sin
        /// encabezados.
        /// </summary>
        private void definirExportacionDesglose(string id, string nombre, string documento, string prefijoIdCampos)
        {
            definirReporte(id, nombre, "Listados", "",
                "SELECT [CAMPOAGRUPAR] a.CodigoBarras,ds.Descripcion,ds.Cantidad,ds.PrecioUnitario,ds.Total FROM Tabla.desglose" + documento
                + " ds INNER JOIN Tabla.articulos a ON a.Id = ds.IdArticulo WHERE ds.Estatus NOT LIKE 0 [AND] [CONDICIONESUSUARIO] [ORDEN]",
                prefijoIdCampos, ("Texto", "ds.IdDocumento", "IdDocumento"));
        }
        /// <summary>
        /// Formato de impresion de un documento: un renglon por articulo con los datos del
        /// documento repetidos; el Id del reporte es el que el programa busca por omision
        /// ("Impresion" + documento).
        /// </summary>
        private void definirImpresionDocumento(string documento, string nombre, string titulo, string prefijoIdCampos)
        {
            definirReporte("Impresion" + documento, nombre, "Impresiones", formatoImpresion(titulo, "Forma de pago: [FormaPago]<br>[Observaciones]", true),
                "SELECT [CAMPOAGRUPAR] d.Id,d.Folio,d.FechaDocumento,d.NombreEmpresa,d.NombreValidacion,d.FormaPago,d.Observaciones,ROUND(d.SubTotal,2) SubTotal,ROUND(d.Descuento,2) Descuento,ROUND(d.Total,2) Total,"
                + "ds.CodigoArticulo,ds.Descripcion,ROUND(ds.Cantidad,2) Cantidad,ROUND(ds.PrecioUnitario,2) PrecioUnitario,ROUND(ds.Total,2) Importe FROM Tabla.documento" + documento + " d "
                + "INNER JOIN Tabla.desglose" + documento + " ds ON ds.IdDocumento = d.Id WHERE d.Estatus NOT LIKE 0 AND ds.Estatus NOT LIKE 0 [AND] [CONDICIONESUSUARIO] [ORDEN]",
                prefijoIdCampos, ("Texto", "d.Id", "Id"));
        }
        /// <summary>
        /// HTML de impresion. [Columna] toma el valor de esa columna en el primer renglon; lo que
        /// va entre [INICIODESGLOSE] y [FINDESGLOSE] se repite por cada renglon.
        /// </summary>
        private static string formatoImpresion(string titulo, string datos, bool conDesglose)
        {
            return "<html><head><meta charset=\"utf-8\"><style>body{font-family:Arial;font-size:12px}table{width:100%;border-collapse:collapse}th,td{text-align:left;border-bottom:1px solid #ccc;padding:2px}</style></head><body>"
                + "<h3>" + titulo + " [Id]</h3><p>Folio: [Folio]<br>Fecha: [FechaDocumento]<br>Cliente: [NombreEmpresa]<br>Estado: [NombreValidacion]<br>" + datos + "</p>"
                + (conDesglose ? "<table><tr><th>Codigo</th><th>Descripcion</th><th>Cantidad</th><th>Precio</th><th>Importe</th></tr>[INICIODESGLOSE]<tr><td>[CodigoArticulo]</td><td>[Descripcion]</td>"
                    + "<td>[Cantidad]</td><td>[PrecioUnitario]</td><td>[Importe]</td></tr>[FINDESGLOSE]</table><p>Subtotal: [SubTotal]<br>Descuento: [Descuento]</p>" : "")
                + "<p><b>Total: [Total]</b></p></body></html>";
        }
        #endregion
    }
}
