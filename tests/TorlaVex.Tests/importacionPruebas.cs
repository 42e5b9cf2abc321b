using System.Data.Common;
using System.Net;
using libOpravy;
using netDumbster.smtp;
using Xunit;

namespace TorlaVex.Tests
{
    public class importacionPruebas
    {
        private readonly string cadena = baseTemporal.nueva();
        private readonly modSesion sesion = new modSesion { IdSucursal = "000001", Usuario = "ana" };
        private readonly List<modConexiones> conexiones;

        /// <summary>
        /// Empresa nueva puesta al dia por la actualizacion del inicio de sesion, como la usa el
        /// programa.
        /// </summary>
        public importacionPruebas()
        {
            new clsAD<efSucursales>(cadena, null).agregar(new efSucursales { Id = "000001", NombreSucursal = "Matriz", VersionContratada = "escritorio" });
            conexiones = new List<modConexiones> { new modConexiones { Usuario = clsHelpers.encriptarAES(cadena) } };
            clsADActualizaciones.actualizarBaseEmpresa(conexiones, sesion, "S000001");
        }
        private clsDocumentos<efDocumento> documentos => new clsDocumentos<efDocumento>(conexiones, sesion);
        private clsReportes<efReportes> reportes => new clsReportes<efReportes>(conexiones, sesion);

        /// <summary>Importa como ucImportarExcel (encabezados, modo del combo) al catalogo.</summary>
        private static void importar(clsDocumentos<efDocumento> destino, string texto, string catalogo)
        {
            destino.importarTexto(texto, catalogo, "", "Solo_agregar_nuevos_registros", "", true, "");
        }
        /// <summary>El listado ListadoArticulos con esa busqueda, como lo corre ucListados.</summary>
        private DbDataReader listadoArticulos(string busqueda)
        {
            efReportes reporte = reportes.consultarReportePorUsuario("ListadoArticulos");
            return reportes.ejecutarReporte(reporte, reportes.configurarCondiciones(busqueda, reporte.Id), false);
        }

        [Fact]
        public void articulosImportadosSalenEnElListado()
        {
            importar(documentos, "Codigo\tDescripcion\tPrecio1\r\nTOR1K\tTortilla 1 kg\t23\r\nTOST12\tTostada 12 pzas\t30", "Articulos");
            List<string> codigos = new List<string>();
            using (DbDataReader lector = listadoArticulos("TO"))
                while (lector.Read()) codigos.Add(Convert.ToString(lector["Codigo"]));
            Assert.Equal(new[] { "TOR1K", "TOST12" }, codigos);
        }

        [Fact]
        public void camposDeReporteGuardadosConOtraCapitalizacion()
        {
            Assert.Equal(new[] { "des.IdDocumento", "Grupo" }, reportes.consultarCampos("Excelcotizacion").Select(c => c.NombreCampo));
        }

        [Fact]
        public void dbaseExportadoSeImportaEnOtraTienda()
        {
            string id = new clsCatalogos<efArticulos>(conexiones, sesion).agregar(new efArticulos { Codigo = "TOR1K", CodigoBarras = "7501", Descripcion = "Tortilla 1 kg", UnidadMedida = "KG" });
            new clsCatalogos<efArticulosInventario>(conexiones, sesion).agregar(new efArticulosInventario { Id = id });
            string ruta = Path.Combine(Path.GetDirectoryName(cadena.Split('=', ';')[1]), "articulos");
            string dbase = reportes.exportar(enumExtensionesArchivo.Dbase3, "ListadoArticulos", listadoArticulos("TOR1K"), ruta, 9, true);

            string otra = baseTemporal.nueva();
            importar(new clsDocumentos<efDocumento>(new List<modConexiones> { new modConexiones { Usuario = clsHelpers.encriptarAES(otra) } }, sesion),
                clsHelpers.leerArchivo(dbase, CancellationToken.None, "", 1, 1), "Articulos");
            efArticulos importado = new clsAD<efArticulos>(otra, sesion).consultar(id);
            Assert.Equal(("TOR1K", "7501", "Tortilla 1 kg", "KG"), (importado.Codigo, importado.CodigoBarras, importado.Descripcion, importado.UnidadMedida));
        }

        [Fact]
        public void configuracionesDeCorreoImportadasEnvianElCorreo()
        {
            using SimpleSmtpServer servidor = Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build();
            importar(documentos, "Id\tValor\r\nCorreoServidorSmtp\t127.0.0.1\r\nCorreoPuertoSmtp\t" + servidor.Configuration.Port + "\r\nCorreoSsl\tfalse\r\n"
                + "CorreoUsuario\tcaja@tienda.test\r\nCorreoContrasena\tClave secreta\r\nCorreoRemitente\tventas@tienda.test", "Configuraciones");
            efDocumento cotizacion = documentos.inicializarDocumento(enumDocumento.cotizacion).documento;
            documentos.agregar(cotizacion);

            documentos.enviarExcelPorCorreo(new modCorreoElectronico { Para = "cliente@luna.test", Asunto = "cotizacion" }, "Excelcotizacion", cotizacion.Id, Path.GetDirectoryName(cadena.Split('=', ';')[1]));
            Assert.Equal("ventas@tienda.test", servidor.ReceivedEmail.Single().FromAddress.Address);
            Assert.Equal("Clave secreta", clsHelpers.desEncriptarAES(documentos.consultarConfiguracion("CorreoContrasena")));
        }
    }
}
