using System.Data;
using System.Data.Common;
using libOpravy;
using Xunit;

namespace TorlaVex.Tests
{
    public class clsReportesPruebas
    {
        private readonly string empresa = baseTemporal.nueva();
        private readonly List<modConexiones> conexiones;
        private readonly modSesion sesion = sesionPrueba.sesion();

        /// <summary>
        /// Cinco articulos y un listado con sus campos, guardados como los siembra la actualizacion.
        /// </summary>
        public clsReportesPruebas()
        {
            conexiones = sesionPrueba.conexiones(empresa);
            clsCatalogos<efArticulos> articulos = new clsCatalogos<efArticulos>(conexiones, sesion);
            string[] descripciones = { "Tortilla", "Tostada", "Frijol", "O'Brien salsa", "Totopo" };
            for (int i = 0; i < descripciones.Length; i++)
                articulos.agregar(new efArticulos { Id = "", Codigo = "C" + i, Descripcion = descripciones[i], Precio1 = 10 * (i + 1), Grupo = i < 2 ? "Maiz" : "Otros" });
            clsAD<efReportes> reportes = new clsAD<efReportes>(empresa, sesion, false);
            reportes.agregarSiNoExiste(new efReportes
            {
                Id = "ListadoArticulosPrueba",
                Nombre = "Listado de articulos",
                Categoria = "Listados",
                FormatoImpresion = "<h1>[Descripcion]</h1><ul>[INICIODESGLOSE]<li>[Codigo] [Descripcion]</li>[FINDESGLOSE]</ul>",
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,Codigo,Descripcion,Precio1 FROM Tabla.articulos WHERE Estatus=1 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            });
            reportes.agregarSiNoExiste(new efReportes { Id = "DesglosePrueba", Nombre = "Desglose", Categoria = "Listados", FormatoImpresion = "", InstruccionSql = "SELECT Id, [COPIAS] Copias FROM Tabla.[NOMBRETABLA] WHERE [CONDICIONESUSUARIO]" });
            clsAD<efReportesCampos> campos = new clsAD<efReportesCampos>(empresa, sesion, false);
            efReportesCampos campo = new efReportesCampos { Id = "LAP01", IdReporte = "ListadoArticulosPrueba", CodigoCampo = "[Campo1]", TipoCampo = "Texto", NombreCampo = "Descripcion", Etiqueta = "Descripcion", SeccionReporte = "Condicion" };
            campos.agregarSiNoExiste(campo);
            campo.Id = "LAP02";
            campo.CodigoCampo = "[Campo2]";
            campo.NombreCampo = "Codigo";
            campo.Etiqueta = "Codigo";
            campos.agregarSiNoExiste(campo);
            campo.Id = "LAP03";
            campo.NombreCampo = "Precio1";
            campo.SeccionReporte = "Orden";
            campos.agregarSiNoExiste(campo);
            campos.agregarSiNoExiste(new efReportesCampos { Id = "DP01", IdReporte = "DesglosePrueba", CodigoCampo = "[Campo1]", TipoCampo = "Texto", NombreCampo = "Id", SeccionReporte = "Condicion" });
            campos.agregarSiNoExiste(new efReportesCampos { Id = "DP02", IdReporte = "DesglosePrueba", CodigoCampo = "[NOMBRETABLA]", TipoCampo = "Objeto", NombreCampo = "[NOMBRETABLA]", SeccionReporte = "Valor" });
            campos.agregarSiNoExiste(new efReportesCampos { Id = "DP03", IdReporte = "DesglosePrueba", CodigoCampo = "[COPIAS]", TipoCampo = "Objeto", NombreCampo = "[COPIAS]", SeccionReporte = "Valor" });
        }

        private clsReportes<efReportes> bd => new clsReportes<efReportes>(conexiones, sesion);

        private static List<string> columna(DbDataReader lector, string nombre)
        {
            List<string> valores = new List<string>();
            using (lector)
                while (lector.Read()) valores.Add(Convert.ToString(lector[nombre]));
            return valores;
        }

        [Fact]
        public void reporteConUnaCondicion()
        {
            efReportes reporte = bd.consultarReportePorUsuario("ListadoArticulosPrueba");
            modCondicionesReporte condiciones = new modCondicionesReporte { Criterio1 = "LIKE", Valor1 = "To", OrdenarPor = "LAP03", FormaOrdenar = "DESC" };
            condiciones.Condicion1 = new clsReportes<efReportesCampos>(conexiones, sesion).consultar("LAP01");
            Assert.Equal(new[] { "Totopo", "Tostada", "Tortilla" }, columna(bd.ejecutarReporte(reporte, condiciones, false), "Descripcion"));
            condiciones.Criterio1 = "Igual";
            condiciones.Valor1 = "O'Brien salsa";
            Assert.Equal(new[] { "O'Brien salsa" }, columna(bd.ejecutarReporte(reporte, condiciones), "Descripcion"));
            condiciones.Criterio1 = "; DROP";
            Assert.Throws<ArgumentException>(() => bd.ejecutarReporte(reporte, condiciones));
        }

        [Fact]
        public void busquedaLibreConPaginacion()
        {
            new clsCatalogos<efConfiguraciones>(conexiones, sesion).editarConfiguracion("RegistrosPorPaginaListadoArticulosPrueba", 2m);
            efReportes reporte = bd.consultar("ListadoArticulosPrueba");
            modCondicionesReporte condiciones = bd.configurarCondiciones("o", reporte.Id);
            condiciones.OrdenarPor = "Codigo";
            condiciones.NumeroPagina = 2;
            Assert.Equal(new[] { "C2", "C3" }, columna(bd.ejecutarReporte(reporte, condiciones), "Codigo"));
            Assert.Equal(3, condiciones.TotalPaginas);
            condiciones.NumeroPagina = 9;
            Assert.Equal(new[] { "Totopo" }, columna(bd.ejecutarReporte(reporte, condiciones), "Descripcion"));
            Assert.Equal(3, condiciones.NumeroPagina);
            Assert.Equal(new[] { "C3" }, columna(bd.ejecutarReporte(reporte, "Brien", "", false), "Codigo"));

            reporte.InstruccionSql = "SELECT Codigo FROM Tabla.articulos[AND][CONDICIONESUSUARIO]ORDER BY Codigo";
            Assert.Equal(new[] { "C0", "C1" }, columna(bd.ejecutarReporte(reporte, bd.configurarCondiciones("T", reporte.Id, "", "a")), "Codigo"));
        }

        [Fact]
        public void reporteDelUsuarioAntesQueElGeneral()
        {
            new clsAD<efReportes>(empresa, sesion).agregar(new efReportes { Id = "ListadoArticulosPruebaana", Nombre = "Mis articulos", InstruccionSql = "SELECT 1" });
            Assert.Equal("Mis articulos", bd.consultarReportePorUsuario("ListadoArticulosPrueba").Nombre);
            Assert.Equal("Listado de articulos", bd.consultarReportePorUsuario("ListadoArticulosPrueba", "beto").Nombre);
            Assert.Null(bd.consultarReportePorUsuario("NoExiste"));
        }

        [Fact]
        public void articulosSeleccionadosComoTextoDeDocumento()
        {
            Assert.Equal("IdArticulo\tCodigoArticulo\tDescripcion\tCantidadCapturada\r\n000002\tC1\tTostada\t1\r\n000005\tC4\tTotopo\t1",
                bd.ejecutarReporteTexto(new List<string> { "000002", "000005" }, enumDocumento.Inventario));
        }

        [Fact]
        public void variablesEnNombreYComoParametro()
        {
            efReportes reporte = bd.consultar("DesglosePrueba");
            modCondicionesReporte condiciones = bd.condicionesEtiquetas("000001,000003", reporte.Id, "7");
            condiciones.variables["[NOMBRETABLA]"] = "articulos";
            DataTable tabla = bd.camposImpresionHtml(reporte, condiciones);
            Assert.Equal(new object[] { "000001", "000003" }, tabla.Rows.Cast<DataRow>().Select(r => r["Id"]));
            Assert.Equal("7", Convert.ToString(tabla.Rows[0]["Copias"]));
            condiciones.variables["[NOMBRETABLA]"] = "articulos; DELETE FROM articulos";
            Assert.Throws<ArgumentException>(() => bd.ejecutarReporte(reporte, condiciones));
        }

        [Fact]
        public void formatoImpresionConLosValoresDelRenglon()
        {
            efReportes reporte = bd.consultarReportePorUsuario("ListadoArticulosPrueba", null);
            modCondicionesReporte condiciones = bd.configurarCondiciones("Tort", reporte.Id);
            Assert.Equal("<h1>Tortilla</h1><ul><li>C0 Tortilla</li></ul>", bd.formatoImpresionHtml(reporte, condiciones, enumFormatosImpresionDocumentos.None));
            condiciones = bd.configurarCondiciones("Brien", reporte.Id);
            Assert.Contains("<td>O&#39;Brien salsa</td>", bd.formatoImpresionHtml(reporte, condiciones, enumFormatosImpresionDocumentos.tabla));

            efReportes etiquetas = bd.consultar("DesglosePrueba");
            etiquetas.FormatoImpresion = "[INICIODESGLOSE]<p>[Id]</p>[FINDESGLOSE]";
            modCondicionesReporte condicionesEtiquetas = bd.condicionesEtiquetas("000002", etiquetas.Id, "3");
            condicionesEtiquetas.variables["[NOMBRETABLA]"] = "articulos";
            Assert.Equal("<p>000002</p><p>000002</p><p>000002</p>", bd.formatoImpresionHtml(etiquetas, condicionesEtiquetas, enumFormatosImpresionDocumentos.Etiqueta));
        }

        [Fact]
        public void exportacionSeLeeDeRegreso()
        {
            efReportes reporte = bd.consultar("ListadoArticulosPrueba");
            string ruta = Path.Combine(Path.GetDirectoryName(empresa.Substring(12, empresa.IndexOf(';') - 12)), "exportados", "articulos");
            string excel = bd.exportar(enumExtensionesArchivo.XLS, reporte.Id, bd.ejecutarReporte(reporte, bd.configurarCondiciones("Tos", reporte.Id)), ruta, 9, true);
            Assert.Equal("Id\tCodigo\tDescripcion\tPrecio1\r\n000002\tC1\tTostada\t20", clsHelpers.leerArchivo(excel, CancellationToken.None, "", 1, 1));
            string dbase = bd.exportar(enumExtensionesArchivo.Dbase3, reporte.Id, bd.ejecutarReporte(reporte, bd.configurarCondiciones("Brien", reporte.Id)), ruta, 9, true);
            Assert.Equal("ID\tCODIGO\tDESCRIPCIO\tPRECIO1\r\n000004\tC3\tO'Brien salsa\t40", clsHelpers.leerArchivo(dbase, CancellationToken.None, "", 1, 1));
            Assert.Equal("Clave\tNombre\tPrecio\r\nC3\tO'Brien salsa\t40", clsHelpers.leerArchivo(dbase, CancellationToken.None, "Clave\tNombre\tPrecio", 1, 2));
            string texto = bd.exportar(enumExtensionesArchivo.txt, reporte.Id, bd.ejecutarReporte(reporte, bd.configurarCondiciones("Frijol", reporte.Id)), ruta, ';', false);
            Assert.Equal("000003;C2;Frijol;30", File.ReadAllText(texto));
        }
    }
}
