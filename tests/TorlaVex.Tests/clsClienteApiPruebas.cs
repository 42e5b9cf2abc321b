using libOpravy;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace TorlaVex.Tests
{
    /// <summary>El sustituto del servidor web, en 127.0.0.1 con un puerto libre.</summary>
    public sealed class servidorPrueba : IDisposable
    {
        public readonly WebApplication app = ServidorApiTorlaVex.servidorApi.crear(new[] { "--urls", "http://127.0.0.1:0" });
        public readonly List<string> rutas;
        /// <summary>Una direccion de este equipo donde nadie escucha.</summary>
        public const string sinServidor = "http://127.0.0.1:1/";

        public servidorPrueba()
        {
            app.StartAsync().Wait();
            rutas = new List<string> { app.Urls.First() + "/" };
        }
        public void Dispose() => app.StopAsync().Wait();

        /// <summary>Conexiones encriptadas de una empresa con su base de cuentas aparte.</summary>
        public static List<modConexiones> conexiones(string empresa, string cuentas = null) =>
            new List<modConexiones> { new modConexiones { Admin = clsHelpers.encriptarAES(cuentas ?? baseTemporal.nueva("cuentas.db")), Usuario = clsHelpers.encriptarAES(empresa) } };
    }

    public class clsClienteApiPruebas : IClassFixture<servidorPrueba>
    {
        private readonly servidorPrueba servidor;
        public clsClienteApiPruebas(servidorPrueba servidor) => this.servidor = servidor;

        [Fact]
        public void catalogoYDocumentoSubidosSeDescarganEnOtraEmpresa()
        {
            string token = "token-prueba-" + Guid.NewGuid().ToString("N");
            modSesion sesion = new modSesion();
            List<modConexiones> origen = servidorPrueba.conexiones(baseTemporal.nueva());
            clsDatos<efDocumentoSalida> salidasOrigen = new clsDatos<efDocumentoSalida>(origen, sesion);
            salidasOrigen.agregar(new efDocumentoSalida { Id = "000001", Folio = "S-1", Total = 47m });
            new clsDatos<efDesgloseSalida>(origen, sesion).agregar(new efDesgloseSalida { Id = "000001", IdDocumento = "000001", Cantidad = 2m });
            clsDocumentos<efDocumento> documentosOrigen = new clsDocumentos<efDocumento>(origen, sesion);
            documentosOrigen.subirDocumentoIndividual("000001", enumDocumento.Salida, enumDocumento.Salida, servidor.rutas, token);
            // Los catalogos los sube la sincronizacion con el token que emite el servidor; aqui llegan con el de la prueba.
            new clsClienteApi<efArticulos>(servidor.rutas).subir(token, "articulos", new List<efArticulos> { new efArticulos { Id = "000001", Codigo = "A1", Descripcion = "Tortilla", Precio1 = 23.5m } });

            List<modConexiones> destino = servidorPrueba.conexiones(baseTemporal.nueva());
            clsCatalogos<efArticulos> articulos = new clsCatalogos<efArticulos>(destino, sesion);
            articulos.descargar("articulos", token, servidor.rutas);
            new clsDocumentos<efDocumentoSalida>(destino, sesion).descargar("documentosalida", token, servidor.rutas);
            new clsDocumentos<efDesgloseSalida>(destino, sesion).descargar("desglosesalida", token, servidor.rutas);
            clsDatos<efDocumentoSalida> salidasDestino = new clsDatos<efDocumentoSalida>(destino, sesion);
            Assert.Equal(23.5m, articulos.consultar("000001").Precio1);
            Assert.Equal(47m, salidasDestino.consultar("000001").Total);
            Assert.Equal(2m, new clsDatos<efDesgloseSalida>(destino, sesion).consultar("000001").Cantidad);

            // Lo subido queda sincronizado; un cambio local pendiente no se pierde al descargar.
            efDocumentoSalida local = salidasDestino.consultar("000001");
            local.Total = 30m;
            salidasDestino.editar(local);
            salidasOrigen.editar(salidasOrigen.consultar("000001"));
            documentosOrigen.subirDocumentoIndividual("000001", enumDocumento.Salida, enumDocumento.Salida, servidor.rutas, token);
            new clsDocumentos<efDocumentoSalida>(destino, sesion).descargar("documentosalida", token, servidor.rutas);
            Assert.Equal(30m, salidasDestino.consultar("000001").Total);
            Assert.Single(System.Text.Json.JsonDocument.Parse(new clsClienteApi<efDocumentoSalida>(servidor.rutas).descargar(token, "documentosalida", null, null)).RootElement.EnumerateArray());
        }

        [Fact]
        public void tokenLicenciasYRegistrosSeNiegan()
        {
            clsClienteApi<efUsuarios> api = new clsClienteApi<efUsuarios>(servidor.rutas);
            Assert.Contains("403", Assert.ThrowsAny<Exception>(() => api.obtenerToken("admin", "secreta", "0")).Message);
            Assert.Contains("403", Assert.ThrowsAny<Exception>(() => new clsClienteApi<efEmpresas>(servidor.rutas).registrarEmpresa("t", new modRegistroEmpresaNueva { NombreComercial = "Tienda", NumeroLicencia = "L-1" })).Message);
            Assert.Contains("403", Assert.ThrowsAny<Exception>(() => api.crearLicenciaPrueba("t", "correo@example.com")).Message);
            Assert.Contains("403", Assert.ThrowsAny<Exception>(() => new clsClienteApi<efTerminales>(servidor.rutas).registrarTerminal("t", "000001", new efTerminales { Id = "T1" })).Message);

            string cuentas = baseTemporal.nueva("cuentas.db");
            clsCatalogosCuentas<efEmpresas> empresas = new clsCatalogosCuentas<efEmpresas>(servidorPrueba.conexiones(baseTemporal.nueva(), cuentas), new modSesion());
            Assert.Contains("403", Assert.ThrowsAny<Exception>(() => empresas.activarLicencia(new efLicencias { IdEmpresa = "000001", NumeroLicencia = "L-1", MesesContratados = 12 }, "t", servidor.rutas)).Message);
            Assert.Null(new clsAD<efLicencias>(cuentas, null).consultar("L-1"));
            // Los datos piden un token.
            Assert.Contains("401", Assert.ThrowsAny<Exception>(() => new clsClienteApi<efArticulos>(servidor.rutas).descargar(null, "articulos", null, null)).Message);
        }

        [Fact]
        public void unaDireccionQueFallaPasaALaSiguiente()
        {
            List<string> rutas = new List<string> { servidorPrueba.sinServidor };
            Exception error = Assert.ThrowsAny<Exception>(() => new clsClienteApi<efArticulos>(rutas).descargar("t", "articulos", null, null));
            Assert.StartsWith("No se pudo conectar", error.Message);
            rutas.Add(servidor.rutas[0]);
            Assert.Equal("[]", new clsClienteApi<efArticulos>(rutas).descargar("t-vacio", "articulos", null, null));
        }
    }
}
