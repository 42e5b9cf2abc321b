using libOpravy;
using Xunit;

namespace TorlaVex.Tests
{
    /// <summary>
    /// Los nombres con que las pantallas del programa llegan a la biblioteca: los del menu y los
    /// de los listados y editores, y los reportes que piden.
    /// </summary>
    public class nombresPantallasPruebas
    {
        private readonly string cadena = baseTemporal.nueva();
        private readonly modSesion sesion = new modSesion { Usuario = "ana" };

        private List<modConexiones> conexiones()
        {
            return new List<modConexiones> { new modConexiones { Usuario = clsHelpers.encriptarAES(cadena) } };
        }

        [Fact]
        public void elMenuYLosListadosNombranLoMismo()
        {
            Assert.Equal((enumCatalogo.Articulo, enumCatalogo.Cliente, enumCatalogo.Proovedor, enumCatalogo.Usuario, enumCatalogo.CorteCaja, enumCatalogo.Promocion),
                (enumCatalogo.Articulos, enumCatalogo.Clientes, enumCatalogo.Proveedores, enumCatalogo.Permisos, enumCatalogo.Cajas, enumCatalogo.Promociones));
            Assert.Equal((enumDocumento.ventadirecta, enumDocumento.facturaventa, enumDocumento.Cita, enumDocumento.Inventario, enumDocumento.Compra),
                (enumDocumento.Ventas, enumDocumento.Facturas, enumDocumento.SolicitudEntradas, enumDocumento.Inventarios, enumDocumento.Compras));
            // La busqueda de articulos de un documento y la factura global siguen aparte.
            Assert.NotEqual(enumCatalogo.Articulo, enumCatalogo.articulos);
            Assert.DoesNotContain(enumDocumento.facturaglobal, new[] { enumDocumento.facturaventa, enumDocumento.rechazo });

            // El listado de usuarios que abre el menu (Permisos) borra con el nombre del listado.
            new clsAD<efPermisos>(cadena, sesion).agregar(new efPermisos { Id = "000004", Usuario = "beto" });
            new clsCatalogos<efPermisos>(conexiones(), sesion).eliminarElementosDeCatalogo(new List<string> { "000004" }, enumCatalogo.Usuario);
            Assert.Equal(0, new clsAD<efPermisos>(cadena, sesion).consultar("000004").Estatus);
        }

        [Fact]
        public void lasPantallasPidenLosReportesQueSiembraLaActualizacion()
        {
            new clsAD<efSucursales>(cadena, null).agregar(new efSucursales { Id = "000001", NombreSucursal = "Matriz", VersionContratada = "escritorio" });
            // La sucursal con que el programa actualiza al iniciar sesion (staticEfUsuarios).
            clsADActualizaciones.actualizarBaseEmpresa(conexiones(), sesion, "000001");

            clsReportes<efReportes> reportes = new clsReportes<efReportes>(conexiones(), sesion);
            // El formato por omision de un documento es "Impresion" y su tipo (ucDocumentos, UCListados).
            string[] formatos = new[] { enumDocumento.Ventas, enumDocumento.Salidas, enumDocumento.Facturas }.Select(d => "Impresion" + clsHelpers.descripcionListadoEnum(d)).ToArray();
            foreach (string id in formatos.Concat(new[] { "Impresioncortecaja", "ListadoRechazos" }))
                Assert.Equal(id, reportes.consultarReportePorUsuario(id)?.Id);
        }
    }
}
