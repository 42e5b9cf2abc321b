using System.Data;
using System.Data.Common;
using libOpravy;
using Xunit;

namespace TorlaVex.Tests
{
    public class reportesSembradosPruebas
    {
        private readonly string cadena = baseTemporal.nueva();
        private readonly modSesion sesion = new modSesion { Usuario = "ana", IdSucursal = "000001", IdTerminal = "T1" };
        private readonly List<modConexiones> conexiones;

        /// <summary>Empresa nueva puesta al dia como al iniciar sesion, con cuatro articulos.</summary>
        public reportesSembradosPruebas()
        {
            conexiones = new List<modConexiones> { new modConexiones { Usuario = clsHelpers.encriptarAES(cadena) } };
            new clsAD<efSucursales>(cadena, null).agregar(new efSucursales { Id = "000001", NombreSucursal = "Matriz", VersionContratada = "escritorio" });
            clsADActualizaciones.actualizarBaseEmpresa(conexiones, sesion, "S000001");
            clsCatalogos<efArticulos> articulos = new clsCatalogos<efArticulos>(conexiones, sesion);
            foreach ((string codigo, string descripcion) in new[] { ("ACE", "Aceite"), ("PAP", "Papas"), ("TOR1K", "Tortilla 1 kg"), ("TOST12", "Tostada 12 piezas") })
                articulos.agregar(new efArticulos { Id = "", Codigo = codigo, Descripcion = descripcion, Precio1 = 20, UltimoCosto = 10 });
        }
        private clsReportes<efReportes> reportes => new clsReportes<efReportes>(conexiones, sesion);

        /// <summary>Compra guardada de 6 Aceite y 12 Papas.</summary>
        private modDocumento compra()
        {
            clsDocumentos<efDocumento> datos = new clsDocumentos<efDocumento>(conexiones, sesion);
            modDocumento compra = datos.inicializarDocumento(enumDocumento.Compras);
            foreach ((string codigo, decimal cantidad) in new[] { ("ACE", 6m), ("PAP", 12m) })
            {
                efDesglose renglon = datos.articuloSeleccionado(datos.buscarArticulo(codigo), compra.documento);
                renglon.CantidadCapturada = cantidad;
                datos.insertarDesglose(renglon, compra);
            }
            datos.guardarDocumento(compra);
            return compra;
        }
        /// <summary>Corre el reporte como un listado: por su Id y con la busqueda dada.</summary>
        private DataTable listado(string idReporte, string busqueda = "")
        {
            efReportes reporte = reportes.consultarReportePorUsuario(idReporte);
            DataTable tabla = new DataTable();
            tabla.Load(reportes.ejecutarReporte(reporte, reportes.configurarCondiciones(busqueda, reporte.Id), false));
            return tabla;
        }

        [Fact]
        public void compraSeGuardaYSeImprimeConSuFormato()
        {
            modDocumento guardada = compra();
            clsDocumentos<efDocumento> datos = new clsDocumentos<efDocumento>(conexiones, sesion);
            clsReportes<efDocumentoSalida> bd = new clsReportes<efDocumentoSalida>(conexiones, sesion);
            string formato = datos.consultarConfiguracion("FormatoImpresion" + enumDocumento.Compras, "Impresion" + clsHelpers.descripcionListadoEnum(enumDocumento.Compras), true);
            efReportes reporte = bd.consultarReportePorUsuario(formato);
            string html = bd.formatoImpresionHtml(reporte, bd.configurarCondiciones(guardada.documento.Id, reporte.Id, enumDocumento.Compras.ToString(), ""), enumFormatosImpresionDocumentos.carta, null, null, false);
            Assert.Contains("<td>Aceite</td><td>6</td>", html);
            Assert.Contains("<td>Papas</td><td>12</td>", html);
            Assert.All(new[] { "requisicion", "solicitudentrada", "entrada", "inventario", "rechazo", "devolucion" }, tipo => Assert.NotNull(bd.consultarReportePorUsuario("Impresion" + tipo)));
        }

        [Fact]
        public void listadosQueAbrenLasPantallasCorren()
        {
            string taco = new clsCatalogos<efArticulos>(conexiones, sesion).agregar(new efArticulos { Id = "", Codigo = "TAC", Descripcion = "Taco" });
            string grupo = new clsCatalogos<efGruposModificadoresProductos>(conexiones, sesion).agregar(new efGruposModificadoresProductos { Id = "", DescripcionGrupo = "Salsas", IdArticulo = taco });
            string compuesto = new clsCatalogos<efArticulosCompuestos>(conexiones, sesion).agregar(new efArticulosCompuestos { Id = "", idArticulo = "000001", idGrupoModificadorProducto = grupo, PrecioModificador = 5 });
            Assert.Equal(new object[] { grupo }, listado("GrupoModificadoresProducto", taco).Rows.Cast<DataRow>().Select(r => r["Id"]));
            DataRow renglon = listado("ProductosCompuestos", taco).Rows[0];
            Assert.Equal((compuesto, "Aceite"), (renglon["Id"].ToString(), renglon["Descripcion"].ToString()));
            Assert.Equal(taco, listado("ListadoModificadores").Rows[0]["Id"]);
            Assert.Empty(listado("ListadoNotasCredito").Rows);
        }

        [Fact]
        public void pagarComprasCorreEnTiendaNueva()
        {
            string id = compra().documento.Id;
            DataRow renglon = Assert.Single(listado("ListadoPagarCompras").Rows.Cast<DataRow>());
            Assert.Equal((id, "DocumentoCompra"), (renglon["Id"].ToString(), renglon["Documento"].ToString()));
        }

        [Fact]
        public void etiquetasUnaPorCopiaYPorExistencia()
        {
            clsAD<efArticulosInventario> inventario = new clsAD<efArticulosInventario>(cadena, sesion);
            inventario.agregar(new efArticulosInventario { Id = "000003", InventarioGeneral = 40 });
            inventario.agregar(new efArticulosInventario { Id = "000004", InventarioGeneral = 25 });
            clsReportes<efReportes> bd = reportes;
            efReportes reporte = bd.consultarReportePorUsuario("ImpresionEtiquetasArticulos");
            DataTable tabla = new DataTable();
            tabla.Load(bd.ejecutarReporte(reporte, bd.condicionesEtiquetas("000003,000004", reporte.Id, "1")));
            tabla.Rows[0]["Copias"] = 3;
            tabla.Rows[1]["Copias"] = 2;
            string html = bd.formatoImpresionHtml(bd.consultar(reporte.Id), new modCondicionesReporte(), enumFormatosImpresionDocumentos.None, tabla.CreateDataReader());
            Assert.Equal(5, html.Split("page-break-after").Length - 1);
            Assert.Equal(3, html.Split("Tortilla 1 kg").Length - 1);

            tabla = new DataTable();
            tabla.Load(bd.ejecutarReporte(reporte, bd.condicionesEtiquetas("000003,000004", reporte.Id, "InventarioGeneral")));
            Assert.Equal(new[] { 40L, 25L }, tabla.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["Copias"])));
        }

        [Fact]
        public void ventasPorPeriodoFiltraPorFechaDelDocumento()
        {
            clsDocumentos<efDocumento> datos = new clsDocumentos<efDocumento>(conexiones, sesion);
            modDocumento venta = datos.inicializarDocumento(enumDocumento.Ventas);
            efDesglose renglon = datos.articuloSeleccionado(datos.buscarArticulo("ACE"), venta.documento);
            renglon.CantidadCapturada = 3;
            datos.insertarDesglose(renglon, venta);
            datos.guardarDocumento(venta);
            clsReportes<efReportes> bd = reportes;
            efReportes reporte = bd.consultarReportePorUsuario("ReporteVentasPorPeriodo");
            modCondicionesReporte condiciones = bd.configurarCondiciones("", reporte.Id);
            condiciones.CondicionFecha = bd.consultarCampos(reporte.Id).Find(c => c.Id == "RVP0003");
            condiciones.FechaInicio = condiciones.FechaFin = venta.documento.FechaDocumento;
            DataTable tabla = new DataTable();
            tabla.Load(bd.ejecutarReporte(reporte, condiciones, false));
            Assert.Equal(60m, Convert.ToDecimal(Assert.Single(tabla.Rows.Cast<DataRow>())["Total"]));
        }
    }
}
