using libOpravy;
using Xunit;

namespace TorlaVex.Tests
{
    /// <summary>
    /// Conexiones como las arma el programa: encriptadas, Usuario es la base de la empresa.
    /// </summary>
    public static class sesionPrueba
    {
        public static List<modConexiones> conexiones(string empresa, string cuentas = null)
        {
            cuentas ??= baseTemporal.nueva("cuentas.db");
            return new List<modConexiones> { new modConexiones { Master = clsHelpers.encriptarAES(cuentas), Admin = clsHelpers.encriptarAES(cuentas), Usuario = clsHelpers.encriptarAES(empresa), Prefijo = "", IdEmpresa = "000001" } };
        }
        public static modSesion sesion(string usuario = "ana") => new modSesion { Usuario = usuario, IdEmpresa = "000001", IdSucursal = "000001" };
    }

    public class clsCatalogosPruebas
    {
        private readonly List<modConexiones> conexiones = sesionPrueba.conexiones(baseTemporal.nueva());

        [Fact]
        public void catalogoAgregarConsultarListarEditarEliminar()
        {
            clsCatalogos<efArticulos> bd = new clsCatalogos<efArticulos>(conexiones, sesionPrueba.sesion());
            string id = bd.agregar(new efArticulos { Id = "", Codigo = "A1", Descripcion = "Tortilla", Precio1 = 23.5m });
            bd.agregar(new efArticulos { Id = "", Codigo = "A2", Descripcion = "Tostada" });
            Assert.Equal("000001", id);
            Assert.Equal("Tortilla", bd.consultar(id).Descripcion);
            Assert.Equal(new[] { "Tostada" }, bd.consultar("articulos", "Codigo = 'A2'", "Id").Select(a => a.Descripcion));
            Assert.Equal(2, bd.consultar("articulos", "").Count);

            efArticulos articulo = bd.consultar(id);
            articulo.Descripcion = "Tortilla de maiz";
            bd.editar(articulo);
            Assert.Equal("Tortilla de maiz", bd.consultar(id).Descripcion);
            bd.eliminar(articulo);
            Assert.Null(bd.consultar(id));
        }

        [Fact]
        public void eliminarElementosDeCatalogoLosDaDeBaja()
        {
            clsCatalogos<efArticulos> bd = new clsCatalogos<efArticulos>(conexiones, sesionPrueba.sesion());
            bd.agregar(new efArticulos { Id = "000007", Descripcion = "Sal" });
            bd.agregar(new efArticulos { Id = "000008", Descripcion = "Azucar" });
            bd.eliminarElementosDeCatalogo(new List<string> { "000007" }, enumCatalogo.Articulo);
            Assert.Equal(0, bd.consultar("000007").Estatus);
            Assert.Equal(1, bd.consultar("000008").Estatus);
            Assert.Throws<ArgumentException>(() => bd.eliminarElementosDeCatalogo(new List<string> { "1" }, enumCatalogo.ninguno));
        }

        [Fact]
        public void consultarCampoDelPrimerRenglonComoTexto()
        {
            clsCatalogos<efPermisos> bd = new clsCatalogos<efPermisos>(conexiones, sesionPrueba.sesion());
            new clsCatalogos<efArticulos>(conexiones, sesionPrueba.sesion()).agregar(new efArticulos { Id = "000005", Codigo = "B7" });
            Assert.Equal("B7", bd.consultar("Codigo", "articulos", "Id NOT LIKE '0'", ""));
            Assert.Equal("", bd.consultar("Codigo", "articulos", "Id = 'no'", "Id"));
        }

        [Fact]
        public void exportarModeloDeReportesConSusCampos()
        {
            clsCatalogos<efReportes> bd = new clsCatalogos<efReportes>(conexiones, sesionPrueba.sesion());
            bd.agregar(new efReportes { Id = "ListadoX", Nombre = "Listado X", InstruccionSql = "SELECT 1" });
            new clsCatalogos<efReportesCampos>(conexiones, sesionPrueba.sesion()).agregar(new efReportesCampos { Id = "LX01", IdReporte = "ListadoX", NombreCampo = "Nombre" });
            System.Xml.Linq.XDocument xml = System.Xml.Linq.XDocument.Parse(bd.exportarModelo(new List<string> { "ListadoX", "NoExiste" }, new modReporte(), enumExtensionesArchivo.XML_AGENDA));
            Assert.Equal(new[] { "ListadoX" }, xml.Descendants("reporte").Select(r => r.Element("Id").Value));
            Assert.Equal("LX01", xml.Descendants("efReportesCampos").Single().Element("Id").Value);
        }

        [Fact]
        public void configuracionesDeCadaTipoYSuValorPredeterminado()
        {
            clsCatalogos<efConfiguraciones> bd = new clsCatalogos<efConfiguraciones>(conexiones, sesionPrueba.sesion());
            Assert.Equal("Impresion", bd.consultarConfiguracion("FormatoImpresion", "Impresion", true));
            Assert.True(bd.consultarConfiguracion("vistaTarjeta", convertir: true, false));
            Assert.Equal(20m, bd.consultarConfiguracion<decimal>("RegistrosPorPagina", 20));
            Assert.Equal(enumExtensionesArchivo.ninguno, bd.consultarConfiguracion<enumExtensionesArchivo>("ExtensionArchivo", "ninguno", false));
            Assert.Equal("", bd.consultarConfiguracion("VersionSistema"));

            bd.editarConfiguracion("FormatoImpresion", "ImpresionVenta", true);
            bd.editarConfiguracion("vistaTarjeta", false);
            bd.editarConfiguracion("RegistrosPorPagina", 50m);
            bd.editarConfiguracion("ConfiguracionImpresionEtiquetas", 2);
            bd.editarConfiguracion("ExtensionArchivo", enumExtensionesArchivo.XLS, false);
            bd.editarConfiguracion("ventanaPrincipal" + "beto", enumopcionMenu.menuArticulos, false);

            Assert.Equal("ImpresionVenta", bd.consultarConfiguracion("FormatoImpresion", "Impresion", true));
            Assert.Equal("ImpresionVenta", bd.consultarConfiguracion("FormatoImpresionana", ""));
            Assert.Equal("Impresion", bd.consultarConfiguracion("FormatoImpresion", "Impresion"));
            Assert.False(bd.consultarConfiguracion("vistaTarjeta", true));
            Assert.Equal(50m, bd.consultarConfiguracion("RegistrosPorPagina", 20m, false));
            Assert.Equal(2, bd.consultarConfiguracion("ConfiguracionImpresionEtiquetas", 0));
            Assert.Equal(enumExtensionesArchivo.XLS, bd.consultarConfiguracion<enumExtensionesArchivo>("ExtensionArchivo", "ninguno", false));
            Assert.Equal(enumopcionMenu.menuArticulos, bd.consultarConfiguracion<enumopcionMenu>("ventanaPrincipal", enumopcionMenu.Inicio, true, "beto"));
            Assert.Equal(enumopcionMenu.menuAbrirTurno, bd.consultarConfiguracion<enumopcionMenu>("ventanaPrincipal", enumopcionMenu.menuAbrirTurno, true));

            bd.editarConfiguracion("RegistrosPorPagina", "veinte");
            Assert.Equal(20m, bd.consultarConfiguracion("RegistrosPorPagina", 20m, false));
        }

        [Fact]
        public void configuracionComoRegistroSeGuardaYSeEdita()
        {
            clsCatalogos<efConfiguraciones> bd = new clsCatalogos<efConfiguraciones>(conexiones, sesionPrueba.sesion());
            efConfiguraciones configuracion = bd.consultarConfiguracion(new efConfiguraciones { Id = "ConfiguracionAcumular" }, "", "", false);
            Assert.Equal("", configuracion.Valor);
            configuracion.Valor = "True";
            bd.editar(new List<efConfiguraciones> { configuracion });
            Assert.Equal("True", bd.consultarConfiguracion(new efConfiguraciones { Id = "ConfiguracionAcumular" }).Valor);
            Assert.True(bd.consultarConfiguracion("ConfiguracionAcumular", false));
        }
    }
}
