/*
 * Applies dated, one-time data updates to a database and records progress as a date string in the
 * configuration row "UltimaActualizacion". ejecutarActualizacion first checks that an efSucursales
 * row matches the branch code through verificarUsaServidorWeb. It then seeds the tracking row when
 * needed and walks a chain of steps, each keyed by an exact date string. Each step may insert
 * reports and then saves the date the next step tests. ejecutarInserciones decides whether a step
 * writes anything, by comparing the usaServidorWeb flag with the connection string. Each
 * crearReporte method adds one efReportes row and its efReportesCampos filter rows through clsAD.
 */
using System;

namespace libOpravy
{
    internal partial class clsADActualizaciones
    {
        /// <summary>
        /// Only verificarUsaServidorWeb sets this, to true, when the branch's VersionContratada
        /// contains "web", and nothing sets it back to false. On an instance that never ran that
        /// check, as in ejecutarActualizacionCuentas alone, it stays false. ejecutarInserciones
        /// compares it with the connection string.
        /// </summary>
        private bool usaServidorWeb;
        /// <summary>
        /// Passed to every clsAD built here. Its ZonaHoraria supplies the timestamp for every
        /// report and field row.
        /// </summary>
        private readonly modSesion sesion;
        /// <summary>
        /// Stays "" when the two-argument constructor is used. verificarUsaServidorWeb strips every
        /// "S" from it to build the efSucursales key.
        /// </summary>
        private readonly string codigoSucursal = "";
        /// <summary>
        /// Passed to every clsAD. ejecutarInserciones also searches it for the literal,
        /// case-sensitive substrings "localdb" and "Initial Catalog".
        /// </summary>
        private readonly string cadenaConexion = "";

        /// <summary>
        /// Leaves codigoSucursal as "", so a later ejecutarActualizacion looks up efSucursales with
        /// an empty key. ejecutarActualizacionCuentas does no efSucursales lookup.
        /// </summary>
        public clsADActualizaciones(string cadenaConexion, modSesion sesion)
        {
            this.cadenaConexion = cadenaConexion;
            this.sesion = sesion;
        }
        /// <summary>
        /// Use this form before ejecutarActualizacion, because codigoSucursal feeds the
        /// efSucursales lookup that gates the whole chain.
        /// </summary>
        public clsADActualizaciones(string cadenaConexion, modSesion sesion, string codigoSucursal)
        {
            this.cadenaConexion = cadenaConexion;
            this.codigoSucursal = codigoSucursal;
            this.sesion = sesion;
        }

        /// <summary>
        /// Runs every pending step in order within one call. Each block compares the stored date
        /// with one exact string and does its work when ejecutarInserciones allows. It then writes
        /// the next date to the local variable and to the database, so the following block can
        /// match at once. A database still at "2022-05-31" passes through all blocks, and one whose
        /// date matches no block does nothing. An exception in a step leaves the date saved by the
        /// previous block, so that step is tried again on the next call.
        /// </summary>
        public void ejecutarActualizacion()
        {
            // Returns before any write when no efSucursales row matches the code, so such a
            // database gets neither the tracking row nor any report. This call must come first
            // because it is the only place usaServidorWeb is set, and every ejecutarInserciones
            // below reads that flag.
            if (!verificarUsaServidorWeb()) return;
            // Adds the tracking row with its seed value. Any error from the add is swallowed, and
            // the value read on the next line decides where the chain starts.
            crearConfiguracionUltimaActualizacion(codigoSucursal);
            // Reading the row back, instead of assuming the seed, lets a stored date decide where
            // to resume. If consultar returns null, reading Valor throws before any step runs.
            efConfiguraciones configuracion = consultarConfiguracion(codigoSucursal, "UltimaActualizacion");
            string ultimaActualizacion = configuracion.Valor;

            #region 2022-05-31:Reportes iniciales

            // Example: with a stored "2022-05-31", this block runs and saves "2022-06-01". The
            // next block then matches the updated local variable in the same call.
            if (ultimaActualizacion == "2022-05-31")
            {
                // When ejecutarInserciones returns false these reports are skipped, yet the date
                // below still advances. A later run will not offer this step again on this
                // database.
                if (ejecutarInserciones())
                {
                    crearReporteListadoArticulos();
                    crearReporteListadoCompras();
                    crearReporteListadoVentas();
                    crearReporteExcelrequisicion();
                    crearReporteExcelcompra();
                    crearReporteListadoComparaCotizaciones();
                    insertarValidaciones();
                }
                // Saving after each block, not once at the end, keeps the progress already made if
                // a later block throws.
                ultimaActualizacion = "2022-06-01";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }
            #endregion

            #region 2022-06-01:Cambios a reportes Fase 2
            // Plain if, not else-if, lets a database several steps behind catch up in one call.
            // Each saved date must equal the condition of exactly one following block, or the
            // chain stops there.
            if (ultimaActualizacion == "2022-06-01")
            {
                if (ejecutarInserciones())
                {
                    crearReporteListadoFaltantes();
                    crearReporteListadoClientes();
                    crearReporteListadoProveedores();
                    crearReporteListadoReportes();
                    crearReporteListadoReportesCampos();
                    crearReporteListadoConfiguraciones();
                    crearReporteListadoPermisos();
                    crearReporteListadoPromociones();
                    crearReporteListadoSucursales();
                }

                // "2022-06-15" is the key the next block tests. A step added between two blocks
                // must take over the incoming key and hand on this one.
                ultimaActualizacion = "2022-06-15";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }

            #endregion

            #region 2022-06-15:Cuenta artículo proveedor un proveedor y cliente por defecto
            if (ultimaActualizacion == "2022-06-15")
            {
                if (ejecutarInserciones())
                {
                    insertarArticuloClienteProveedorDefault();
                }

                ultimaActualizacion = "2022-06-17";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }

            #endregion

            #region 2022-06-17:Cambios a reportes Fase 3
            if (ultimaActualizacion == "2022-06-17")
            {
                if (ejecutarInserciones())
                {
                    crearReporteExcelRechazo();
                    crearReporteListadoValidaciones();
                    crearReporteListadoDiferenciasFacturas();
                    crearReporteListadoTodoCotizado();
                    crearReporteListadoPagos();
                    crearReporteListadoComprasFacturadas();
                    crearReporteListadoInventarios();
                    crearReporteListadoDesgloseInventarios();
                    crearReporteListadoUsuarios();
                }

                ultimaActualizacion = "2022-08-25";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }

            #endregion

            #region 2022-08-25:Reportes Nuevos
            if (ultimaActualizacion == "2022-08-25")
            {
                if (ejecutarInserciones())
                {
                    crearReporteImpresionEtiquetasArticulos();
                    crearReporteImpresionEtiquetasArticulos2();
                    crearReporteImpresionEtiquetasDocumento();
                    crearReporteListadoActualizarPrecios();
                    crearReporteDesglosesCompra();
                    crearReporteDiferenciasInventarios();
                    crearReportePagarCompras();
                    crearReportePedidoCompras();
                    crearReporteListadoRechazos();
                }

                ultimaActualizacion = "2022-09-20";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }

            #endregion

            #region 2022-09-20:Reportes Excel de todos los documentos detalle
            // The Excel detail reports here follow the same pattern shown below: one efReportes
            // row and two efReportesCampos filter fields per report.
            if (ultimaActualizacion == "2022-09-20")
            {
                if (ejecutarInserciones())
                {
                    crearReporteExcelcotizacion();
                    crearReporteExcelventa();
                    crearReporteExcelentrada();
                    crearReporteExcelsolicitudEntrada();
                    crearReporteExcelsalida();
                    crearReporteExcelsolicitudSalida();
                    crearReporteExceldevolucion();
                    crearReporteExcelfacturaVenta();
                    crearReporteListadoEntradas();
                    crearReporteListadoSolicitudEntradas();
                    crearReporteListadoSalidas();
                    crearReporteListadoSolicitudSalidas();
                }

                ultimaActualizacion = "2022-09-29";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }

            #endregion

            #region 2022-09-29:Reportes Nuevos
            if (ultimaActualizacion == "2022-09-29")
            {
                if (ejecutarInserciones())
                {
                    crearReporteListadoFaltantesSucursal();
                    crearReporteImpresionesSalidas();
                    crearReportePagarVentas();
                    crearReporteListadoCobros();
                }

                ultimaActualizacion = "2022-10-18";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }

            #endregion

            #region 2022-10-18:Reporte Desglose Compra
            if (ultimaActualizacion == "2022-10-18")
            {
                if (ejecutarInserciones())
                {
                    crearReporteConsultarDesgloseCompra();
                    crearReporteConsultarDesgloseCotizacion();
                    crearReporteConsultarDesgloseEntrada();
                    crearReporteConsultarDesgloseInventario();
                    crearReporteConsultarDesgloseRequisicion();
                    crearReporteConsultarDesgloseSalida();
                    crearReporteConsultarDesgloseSolicitudEntrada();
                    crearReporteConsultarDesgloseSolicitudSalida();
                    crearReporteConsultarDesgloseVenta();
                }
                ultimaActualizacion = "2022-11-11";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }
            #endregion

            #region 2022-11-11:Reportes Nuevos
            if (ultimaActualizacion == "2022-11-11")
            {
                if (ejecutarInserciones())
                {
                    crearReporteBuscarArticulos();
                    crearReporteBuscarClientes();
                    crearReporteBuscarProveedores();
                    crearReporteListadoExportacionPedidos();
                }

                ultimaActualizacion = "2022-11-15";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }

            #endregion

            #region 2022-11-15:Reportes Nuevos
            if (ultimaActualizacion == "2022-11-15")
            {
                if (ejecutarInserciones())
                {
                    crearReporteImpresionVentas();
                    crearReporteBusquedaArticulos();
                    crearReporteListadoCotizaciones();
                    crearReporteListadoSeleccionaCantidad();
                    crearReporteListadoExportacionCotizaciones();
                }

                ultimaActualizacion = "2022-11-28";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }

            #endregion

            #region 2022-11-28:Reportes Nuevos
            if (ultimaActualizacion == "2022-11-28")
            {
                if (ejecutarInserciones())
                {
                    crearReporteImpresionCotizaciones();
                }

                ultimaActualizacion = "2022-12-06";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }

            #endregion

            #region 2022-12-06:Reportes Nuevos
            if (ultimaActualizacion == "2022-12-06")
            {
                if (ejecutarInserciones())
                {
                    crearReporteArticulosNoSurtidos();
                }

                ultimaActualizacion = "2022-12-13";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }

            #endregion

            #region 2022-12-13:Reportes Nuevos
            if (ultimaActualizacion == "2022-12-13")
            {
                if (ejecutarInserciones())
                {
                    crearReporteRecetasFaltantes();
                }

                ultimaActualizacion = "2023-01-03";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }

            #endregion

            #region 2023-01-03:Reportes Nuevos
            if (ultimaActualizacion == "2023-01-03")
            {
                if (ejecutarInserciones())
                {
                    crearReporteListadoMedicos();
                    crearReporteMedicamentosRecetados();
                }

                ultimaActualizacion = "2023-01-12";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }

            #endregion

            #region 2023-01-12:Reportes Nuevos
            if (ultimaActualizacion == "2023-01-12")
            {
                if (ejecutarInserciones())
                {
                    crearReporteVentasPremios();
                }

                ultimaActualizacion = "2023-01-25";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }

            #endregion

            #region 2023-01-25: Corte de Caja
            if (ultimaActualizacion == "2023-01-25")
            {
                if (ejecutarInserciones())
                {
                    crearReporteListadoCortesCaja();
                    crearReporteImpresionCortesCaja();
                }

                ultimaActualizacion = "2023-02-09";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }

            #endregion

            #region 2023-02-09: Busquedas de ventas y facturas
            if (ultimaActualizacion == "2023-02-09")
            {
                if (ejecutarInserciones())
                {
                    crearReporteListadoVentasFacturar();
                    crearReporteListadoFacturasVentas();
                    crearReporteListadoDevoluciones();
                }

                ultimaActualizacion = "2023-02-17";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }

            #endregion

            #region 2023-02-17: Busquedas de salidas con cartaporte
            if (ultimaActualizacion == "2023-02-17")
            {
                if (ejecutarInserciones())
                {
                    crearReporteListadoCartaPorteSalidas();
                }
                ultimaActualizacion = "2023-03-08";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }
            #endregion

            #region 2023-03-08: Busquedas de catalogos y reportes de nuevos modulos
            if (ultimaActualizacion == "2023-03-08")
            {
                if (ejecutarInserciones())
                {
                    /*CREAR REPORTE DE BUSQUEDAS DE CATALOGOS*/
                    crearReporteBusquedas("BusquedaClavesProductosServicios", "Buscar Claves de Productos del Sat", "claveprodserv", "BCPS", "catalogossat");
                    // Each call passes a distinct first and fourth argument, so no two of these
                    // searches share them.
                    crearReporteBusquedas("BusquedaCPClavesProductosServicios", "Buscar claves de productos para CP", "c_ClaveProdServCP", "BCPSCP", "catalogoscartaporte");
                    crearReporteBusquedas("BusquedaCPTipoPermiso", "Buscar tipo permiso para CP", "c_TipoPermiso", "BTPCP", "catalogoscartaporte");
                    crearReporteBusquedas("BusquedaCPConfigAutotransporte", "Buscar config autotransporte para CP", "c_ConfigAutotransporte", "BCATCP", "catalogoscartaporte");
                    crearReporteBusquedas("BusquedaCPSubTipoRem", "Buscar subtipo remolque para CP", "c_SubTipoRem", "BSTRCP", "catalogoscartaporte");
                    crearReporteBusquedas("BusquedaCveMaterialPeligroso", "Buscar clave material peligroso para CP", "c_MaterialPeligroso", "BSCVEP", "catalogoscartaporte");
                    crearReporteBusquedas("BusquedaEmbalaje", "Buscar embalaje para CP", "c_TipoEmbalaje", "BEMBCP", "catalogoscartaporte");

                    /*INSERTAR REPORTES DE NUEVOS MODULOS*/
                    crearReporteCobros();
                    crearReporteArticulos();
                    crearReporteFacturasVentas();
                    crearReportePremios();
                    crearReporteProveedores();
                    crearReporteInventarios();
                    crearReporteSalidas();
                    crearReporteCortesCaja();

                    /*CREAR NUEVOS REPORTES DENTRO DE VARIOS MODULOS*/
                    crearReporteListadoEjecutarReportes();
                    crearReporteMovimientoArticulos();
                    crearReporteMermasPorArticulo();
                    crearReportePorcentajeDevolucion();
                    crearReporteVentasPorPeriodo();
                    crearReporteProdServGenerico();
                    crearReporteArticulosSurtidosAcumulados();
                    crearReporteTOPTicketsFactura();
                }
                ultimaActualizacion = "2023-03-23";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }
            #endregion

            #region 2023-03-23: Busquedas varios
            if (ultimaActualizacion == "2023-03-23")
            {
                if (ejecutarInserciones())
                {
                    crearReporteBusquedaTablasReportes();
                    crearReporteBusquedaCamposReportes();
                    crearReporteBusquedaEmpresas();
                }

                ultimaActualizacion = "2023-03-24";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }

            #endregion

            #region 2023-03-24 Correcciones de busquedas
            if (ultimaActualizacion == "2023-03-24")
            {
                if (ejecutarInserciones())
                {
                    crearReporteImpresionFacturaVenta();
                }
                
                ultimaActualizacion = "2023-05-06";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }
            #endregion

            #region 2023-05-06: Exportaciones DBF
            if (ultimaActualizacion == "2023-05-06")
            {
                if (ejecutarInserciones())
                {
                    crearReporteListadoExportarDesglosesDBF();
                    crearReporteListadoExportarArticulosDBF();
                    crearReporteListadoSatDBF();
                    crearReporteListadoPreciosDBF();
                }

                ultimaActualizacion = "2023-05-18";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }

            #endregion

            #region 2023-05-18: Listado de Faltantes y exportar externo DBF
            if (ultimaActualizacion == "2023-05-18")
            {
                if (ejecutarInserciones())
                {
                    crearReporteListadoFaltantesEXTERNO();
                    crearReporteListadoExportarDesglosesEXTERNO();
                }

                ultimaActualizacion = "2023-05-19";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }
            #endregion

            #region 2023-05-19: Consultar desglose de Pedido de Compra con Código de barras
            if (ultimaActualizacion == "2023-05-19")
            {
                if (ejecutarInserciones())
                {
                    crearReporteConsultarDesglosePedidoCompra();
                }

                ultimaActualizacion = "2023-05-23";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }
            #endregion

            #region 2023-05-23: Consultar desglose de Factura de Venta con Código de barras
            if (ultimaActualizacion == "2023-05-23")
            {
                if (ejecutarInserciones())
                {
                    crearReporteConsultarDesgloseVentaFactura();
                }

                ultimaActualizacion = "2023-06-13";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }
            #endregion

            #region 2023-06-13: Cancelación de facturas en venta y en lista
            if (ultimaActualizacion == "2023-06-13")
            {
                if (ejecutarInserciones())
                {
                    crearReporteImpresionCancelacionFacturaVenta();
                }

                ultimaActualizacion = "2023-07-26";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }
            #endregion

            #region 2023-07-26: Consultar desglose de Factura de Venta con Código de barras
            if (ultimaActualizacion == "2023-07-26")
            {
                if (ejecutarInserciones())
                {
                    crearReporteConsultarDesgloseFacturaVenta();
                }

                ultimaActualizacion = "2023-08-07";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }
            #endregion

            #region 2023-08-07: Actualización de Campos de Corte de Caja
            // Accepts either "2023-08-07" or "2023-09-07". No block in this chain writes
            // "2023-09-07", so that value only matches when the database already holds it.
            if (ultimaActualizacion == "2023-08-07" || ultimaActualizacion == "2023-09-07")
            {
                if (ejecutarInserciones())
                {
                    actualizarCamposCorteCaja();
                }

                ultimaActualizacion = "2023-10-06";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }
            #endregion

            #region 2023-10-06: Actualización de Campos de Corte de Caja
            // actualizarCamposCorteCaja runs here a second time, so a database reaching
            // "2023-08-07" calls it twice in one pass, once per block.
            if (ultimaActualizacion == "2023-10-06")
            {
                if (ejecutarInserciones())
                {
                    actualizarCamposCorteCaja();
                }

                ultimaActualizacion = "2023-10-12";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }
            #endregion

            #region 2023-10-12: Busquedas de Productos del grupo
            if (ultimaActualizacion == "2023-10-12")
            {
                if (ejecutarInserciones())
                {
                    crearReporteProductosdelGrupo();
                }

                // Jumps from "2023-10-12" straight to "2024-04-12", the key the next block tests.
                ultimaActualizacion = "2024-04-12";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }
            #endregion

            #region 2024-04-12: Reportes e impresiones que piden las pantallas
            if (ultimaActualizacion == "2024-04-12")
            {
                if (ejecutarInserciones())
                {
                    crearReportesPantallas();
                }

                // No block tests this date, so the chain stops here. A new step must test for
                // exactly "2026-12-14" and set a new date of its own.
                ultimaActualizacion = "2026-12-14";
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }
            #endregion

        }
        /// <summary>
        /// A separate single-step chain on the same "UltimaActualizacion" id. It never calls
        /// verificarUsaServidorWeb, so ejecutarInserciones sees usaServidorWeb as left by an
        /// earlier ejecutarActualizacion on this instance, or false. The create and read use the
        /// clsAD overloads without the false argument, while the save through editarConfiguracion
        /// uses one with false.
        /// </summary>
        public void ejecutarActualizacionCuentas()
        {
            // Any failure of the add is swallowed, as in the other overload, and the read below
            // decides what happens.
            crearConfiguracionUltimaActualizacion();
            efConfiguraciones configuracion = consultarConfiguracion("UltimaActualizacion");
            string ultimaActualizacion = configuracion.Valor;
            #region 2022-05-31:Actualizacion inicial de cuentas
            // Only the seed value "2022-05-31" triggers the step. Any other stored date leaves
            // everything untouched.
            if (ultimaActualizacion == "2022-05-31")
            {
                // The result of ejecutarInserciones does not change the outcome: the date becomes
                // "2022-06-22" either way.
                if (ejecutarInserciones())
                {
                    ultimaActualizacion = "2022-06-22";
                }
                ultimaActualizacion = "2022-06-22";
                // editarConfiguracion reads the row again, through clsAD with false, before saving
                // the new Valor.
                editarConfiguracion(codigoSucursal, "UltimaActualizacion", ultimaActualizacion);
            }

            #endregion
        }
        /// <summary>
        /// True exactly when usaServidorWeb equals whether the connection string contains "localdb"
        /// or "Initial Catalog". Example: usaServidorWeb true with "Data Source=x;Initial
        /// Catalog=y" gives true, and the same string with the flag false gives false. A string
        /// holding neither substring gives true only when the flag is false. The matching is
        /// case-sensitive, so "initial catalog" is not found.
        /// </summary>
        private bool ejecutarInserciones()
        {
            if (usaServidorWeb && (cadenaConexion.Contains("localdb") || cadenaConexion.Contains("Initial Catalog"))) return true;
            else if (!usaServidorWeb && !cadenaConexion.Contains("localdb") && !cadenaConexion.Contains("Initial Catalog")) return true;
            else return false;
        }
        /// <summary>
        /// Sets usaServidorWeb from the branch's contracted version and returns whether the branch
        /// row exists. ejecutarActualizacion relies on both results: the return value gates the
        /// chain, and the flag drives every ejecutarInserciones.
        /// </summary>
        private bool verificarUsaServidorWeb()
        {
            // Built with false as the third argument, like every clsAD on the
            // ejecutarActualizacion path.
            clsAD<efSucursales> sucursalAD = new clsAD<efSucursales>(cadenaConexion, sesion, false);
            // String.Replace removes every "S", not only a leading one. "S12" gives "12", "S1S"
            // gives "1", and a code without "S" passes unchanged.
            string numSucursal = codigoSucursal.Replace("S", "");
            efSucursales infoSucursal = sucursalAD.consultar(numSucursal);
            // A null result means no matching row and makes ejecutarActualizacion stop before any
            // write.
            if (infoSucursal == null) return false;
            else
            {
                // Contains is ordinal and case-sensitive, so "Web" or "WEB" leaves the flag false.
                // A null VersionContratada throws here.
                if (infoSucursal.VersionContratada.Contains("web")) usaServidorWeb = true;
                // Returns true whenever the row exists, whatever VersionContratada holds. Only the
                // flag depends on it.
                return true;
            }
        }
        /// <summary>
        /// Overload used by ejecutarActualizacionCuentas. It builds the same seed row as the other
        /// overload, but its clsAD is built without the false argument.
        /// </summary>
        private void crearConfiguracionUltimaActualizacion()
        {
            clsAD<efConfiguraciones> configuracionAD = new clsAD<efConfiguraciones>(cadenaConexion, sesion);
            efConfiguraciones nuevaConfiguracion = configuracionUltimaActualizacion();
            try
            {
                // Every exception from agregar is discarded, and the caller goes on to read the
                // row either way.
                configuracionAD.agregar(nuevaConfiguracion);
            }
            catch { }
        }
        /// <summary>
        /// Overload used by ejecutarActualizacion. It differs from the parameterless one only in
        /// passing false to the clsAD constructor.
        /// </summary>
        private void crearConfiguracionUltimaActualizacion(string _codigoSucursal)
        {
            clsAD<efConfiguraciones> configuracionAD = new clsAD<efConfiguraciones>(cadenaConexion, sesion, false);
            efConfiguraciones nuevaConfiguracion = configuracionUltimaActualizacion();
            try
            {
                configuracionAD.agregar(nuevaConfiguracion);
            }
            catch { }
        }
        /// <summary>
        /// Reads a configuration row by id through the two-argument clsAD. Only
        /// ejecutarActualizacionCuentas uses it.
        /// </summary>
        private efConfiguraciones consultarConfiguracion(string id)
        {
            clsAD<efConfiguraciones> configuracionAD = new clsAD<efConfiguraciones>(cadenaConexion, sesion);
            return configuracionAD.consultar(id);
        }
        /// <summary>
        /// Reads by id through clsAD built with false. ejecutarActualizacion uses it.
        /// </summary>
        private efConfiguraciones consultarConfiguracion(string _codigoSucursal, string id)
        {
            clsAD<efConfiguraciones> configuracionAD = new clsAD<efConfiguraciones>(cadenaConexion, sesion, false);
            return configuracionAD.consultar(id);
        }
        /// <summary>
        /// Read-modify-write: fetches the row, replaces only Valor on that object, and saves it
        /// with editar and false. The row must exist, because a null result makes the Valor
        /// assignment throw and ends the chain at that point.
        /// </summary>
        private void editarConfiguracion(string _codigoSucursal, string id, string valor)
        {
            clsAD<efConfiguraciones> configuracionAD = new clsAD<efConfiguraciones>(cadenaConexion, sesion, false);
            efConfiguraciones nuevaconfiguracion = configuracionAD.consultar(id);
            nuevaconfiguracion.Valor = valor;
            configuracionAD.editar(nuevaconfiguracion, false);
        }
        /// <summary>
        /// Seed for the tracking row. Its Valor "2022-05-31" equals the first key tested by both
        /// chains, so a new row starts at the first step. A seed matching no block would leave the
        /// chain idle.
        /// </summary>
        private efConfiguraciones configuracionUltimaActualizacion()
        {
            return new efConfiguraciones
            {
                //IDENTIFICADOR_____________|DATO_______________|VALOR______|TIPO________|DESCRIPCIÓN_______________________________________________________________|FECHA DE CREACIÓN_____________|FECHA DE MOFICIACIÓN__________|FECHA ACTUALIZACIÓN____________|FECHA SINCRONIZACIÓN
                Id = "UltimaActualizacion", Dato = "UltimaActualizacion", Valor = "2022-05-31", Tipo = "Avanzada", Descripcion = "Indica la ultima fecha en que se aplicaron cambios a la base de datos", FechaCreacion = new DateTime(2022, 5, 31), FechaModificacion = new DateTime(2022, 5, 31), FechaActualizacion = new DateTime(2022, 5, 31), FechaSincronizacion = new DateTime(2022, 5, 31)
            };
        }

        /// <summary>
        /// Adds the Excel report for requisicion detail rows and its two filter fields. Unlike the
        /// other Excel reports in this set, its SELECT also returns UnidadCapturada. Bracketed
        /// tokens such as [CAMPOAGRUPAR], [AND] and [CONDICIONESUSUARIO] are stored as literal text
        /// in InstruccionSql, and nothing here replaces them.
        /// </summary>
        private void crearReporteExcelrequisicion()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "Excelrequisicion",
                Nombre = "Excel con articulos en requisicion",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = $"SELECT [CAMPOAGRUPAR] IdArticulo,art.CodigoBarras CodigoArticulo,des.Descripcion Descripcion,CantidadCapturada,UnidadCapturada,'' PrecioCapturado,Comentarios,'' G,'' H,'' I,Grupo,Tipo FROM Tabla.desgloserequisicion des LEFT JOIN Tabla.Articulos art ON des.IdArticulo = art.Id WHERE des.Estatus=1 [AND] [CONDICIONESUSUARIO]"
            };
            // The report row is added before its field rows, which refer to it through IdReporte.
            bdReportes.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            // First filter field: CodigoCampo "[Campo1]" pairs with NombreCampo "des.IdDocumento",
            // which uses the des alias defined in the SQL above.
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "EXR01",
                IdReporte = "Excelrequisicion",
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
            bdReportesCampos.agregarSiNoExiste(nuevoReporteCampos);
            // The first field's instance is reused. A new Id is set first so the second row does
            // not repeat "EXR01". Properties not assigned below, such as the four Fecha values,
            // carry over from the first field.
            nuevoReporteCampos.Id = "EXR02";
            nuevoReporteCampos.IdReporte = "ExcelRequisicion";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.TipoCampo = "Texto";
            nuevoReporteCampos.NombreCampo = "Grupo";
            nuevoReporteCampos.Etiqueta = "02 Grupo";
            nuevoReporteCampos.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(nuevoReporteCampos);
        }
        /// <summary>
        /// Same layout as crearReporteExcelrequisicion, over desglosecotizacion and without
        /// UnidadCapturada. Its field ids use the EXCOT prefix.
        /// </summary>
        private void crearReporteExcelcotizacion()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "Excelcotizacion",
                Nombre = "Excel con articulos en cotizacion",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = $"SELECT [CAMPOAGRUPAR] IdArticulo,art.CodigoBarras CodigoArticulo,des.Descripcion Descripcion,CantidadCapturada,'' PrecioCapturado,Comentarios,'' G,'' H,'' I,Grupo,Tipo FROM Tabla.desglosecotizacion des LEFT JOIN Tabla.Articulos art ON des.IdArticulo = art.Id WHERE des.Estatus=1 [AND] [CONDICIONESUSUARIO]"
            };
            bdReportes.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "EXCOT01",
                IdReporte = "ExcelCotizacion",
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
            bdReportesCampos.agregarSiNoExiste(nuevoReporteCampos);
            // Second field on the reused instance: the Fecha values come from the first field, and
            // only the properties set below change.
            nuevoReporteCampos.Id = "EXCOT02";
            nuevoReporteCampos.IdReporte = "ExcelCotizacion";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.TipoCampo = "Texto";
            nuevoReporteCampos.NombreCampo = "Grupo";
            nuevoReporteCampos.Etiqueta = "02 Grupo";
            nuevoReporteCampos.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(nuevoReporteCampos);
        }
        /// <summary>
        /// Same pattern over desgloseventa, with field ids EXVE01 and EXVE02.
        /// </summary>
        private void crearReporteExcelventa()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "Excelventa",
                Nombre = "Excel con articulos en venta",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = $"SELECT [CAMPOAGRUPAR] IdArticulo,art.CodigoBarras CodigoArticulo,des.Descripcion Descripcion,CantidadCapturada,'' PrecioCapturado,Comentarios,'' G,'' H,'' I,Grupo,Tipo FROM Tabla.desgloseventa des LEFT JOIN Tabla.Articulos art ON des.IdArticulo = art.Id WHERE des.Estatus=1 [AND] [CONDICIONESUSUARIO]"
            };
            bdReportes.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "EXVE01",
                IdReporte = "Excelventa",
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
            bdReportesCampos.agregarSiNoExiste(nuevoReporteCampos);
            // The Id changes before anything else so the second add does not repeat "EXVE01". The
            // dates carry over unchanged.
            nuevoReporteCampos.Id = "EXVE02";
            nuevoReporteCampos.IdReporte = "Excelventa";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.TipoCampo = "Texto";
            nuevoReporteCampos.NombreCampo = "Grupo";
            nuevoReporteCampos.Etiqueta = "02 Grupo";
            nuevoReporteCampos.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(nuevoReporteCampos);
        }
        /// <summary>
        /// Same pattern over desgloseentrada, with field ids EXEN01 and EXEN02.
        /// </summary>
        private void crearReporteExcelentrada()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "Excelentrada",
                Nombre = "Excel con articulos en entrada",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = $"SELECT [CAMPOAGRUPAR] IdArticulo,art.CodigoBarras CodigoArticulo,des.Descripcion Descripcion,CantidadCapturada,'' PrecioCapturado,Comentarios,'' G,'' H,'' I,Grupo,Tipo FROM Tabla.desgloseentrada des LEFT JOIN Tabla.Articulos art ON des.IdArticulo = art.Id WHERE des.Estatus=1 [AND] [CONDICIONESUSUARIO] "
            };
            bdReportes.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "EXEN01",
                IdReporte = "Excelentrada",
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
            bdReportesCampos.agregarSiNoExiste(nuevoReporteCampos);
            // Reuses the first field's instance. The new Id keeps the second row distinct, and the
            // dates carry over.
            nuevoReporteCampos.Id = "EXEN02";
            nuevoReporteCampos.IdReporte = "Excelentrada";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.TipoCampo = "Texto";
            nuevoReporteCampos.NombreCampo = "Grupo";
            nuevoReporteCampos.Etiqueta = "02 Grupo";
            nuevoReporteCampos.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(nuevoReporteCampos);
        }
        /// <summary>
        /// Same pattern over desglosesolicitudEntrada, with field ids EXSEN01 and EXSEN02.
        /// </summary>
        private void crearReporteExcelsolicitudEntrada()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "Excelsolicitudentrada",
                Nombre = "Excel con articulos en solicitudEntrada",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = $"SELECT [CAMPOAGRUPAR] IdArticulo,art.CodigoBarras CodigoArticulo,des.Descripcion Descripcion,CantidadCapturada,'' PrecioCapturado,Comentarios,'' G,'' H,'' I,Grupo,Tipo FROM Tabla.desglosesolicitudEntrada des LEFT JOIN Tabla.Articulos art ON des.IdArticulo = art.Id WHERE des.Estatus=1 [AND] [CONDICIONESUSUARIO] "
            };
            bdReportes.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "EXSEN01",
                IdReporte = "ExcelsolicitudEntrada",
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
            bdReportesCampos.agregarSiNoExiste(nuevoReporteCampos);
            // Reuses the first field's instance, with a new Id and the first field's dates.
            nuevoReporteCampos.Id = "EXSEN02";
            nuevoReporteCampos.IdReporte = "ExcelsolicitudEntrada";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.TipoCampo = "Texto";
            nuevoReporteCampos.NombreCampo = "Grupo";
            nuevoReporteCampos.Etiqueta = "02 Grupo";
            nuevoReporteCampos.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(nuevoReporteCampos);
        }
        /// <summary>
        /// Same pattern over desglosesalida, with field ids EXSA01 and EXSA02.
        /// </summary>
        private void crearReporteExcelsalida()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes nuevoreporte = new efReportes
            {
                Id = "Excelsalida",
                Nombre = "Excel con articulos en salida",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = $"SELECT [CAMPOAGRUPAR] IdArticulo,art.CodigoBarras CodigoArticulo,des.Descripcion Descripcion,CantidadCapturada,'' PrecioCapturado,Comentarios,'' G,'' H,'' I,Grupo,Tipo FROM Tabla.desglosesalida des LEFT JOIN Tabla.Articulos art ON des.IdArticulo = art.Id WHERE des.Estatus=1 [AND] [CONDICIONESUSUARIO]"
            };
            bdReportes.agregarSiNoExiste(nuevoreporte);
            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos nuevoReporteCampos = new efReportesCampos
            {
                Id = "EXSA01",
                IdReporte = "Excelsalida",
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
            bdReportesCampos.agregarSiNoExiste(nuevoReporteCampos);
            // Reuses the first field's instance. Only the properties set below change, and the
            // dates carry over.
            nuevoReporteCampos.Id = "EXSA02";
            nuevoReporteCampos.IdReporte = "Excelsalida";
            nuevoReporteCampos.CodigoCampo = "[Campo2]";
            nuevoReporteCampos.TipoCampo = "Texto";
            nuevoReporteCampos.NombreCampo = "Grupo";
            nuevoReporteCampos.Etiqueta = "02 Grupo";
            nuevoReporteCampos.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(nuevoReporteCampos);
        }
    }
}
