using libOpravy;
using Xunit;

namespace TorlaVex.Tests
{
    public class sesionSincronizacionPruebas : IClassFixture<servidorPrueba>
    {
        private readonly servidorPrueba servidor;
        private readonly modSesion sesion = new modSesion();
        public sesionSincronizacionPruebas(servidorPrueba servidor) => this.servidor = servidor;

        /// <summary>Base de empresa con su sucursal guardada como la guarda ucDatosSucursal, puesta al dia al iniciar sesion.</summary>
        private List<modConexiones> empresaActualizada()
        {
            List<modConexiones> conexiones = new List<modConexiones> { new modConexiones { Usuario = clsHelpers.encriptarAES(baseTemporal.nueva()) } };
            new clsCatalogos<efSucursales>(conexiones, sesion).agregar(new efSucursales { NombreSucursal = "Matriz" });
            clsADActualizaciones.actualizarBaseEmpresa(conexiones, sesion, "S000001");
            return conexiones;
        }

        [Fact]
        public void sucursalGuardadaDesdeSuPantallaNoDetieneLaActualizacion()
        {
            Assert.Equal("VARIOS", new clsCatalogos<efArticulos>(empresaActualizada(), sesion).consultar("000000").Descripcion);
        }

        [Fact]
        public void terminalNuevaRecibeElCatalogoQueYaTieneElServidor()
        {
            string token = "token-prueba-" + Guid.NewGuid().ToString("N");
            new clsClienteApi<efArticulos>(servidor.rutas).subir(token, "articulos", new List<efArticulos> { new efArticulos { Id = "000001", Codigo = "TORT-1KG" }, new efArticulos { Id = "000002", Codigo = "TOTO-500" } });
            new clsClienteApi<efConfiguraciones>(servidor.rutas).subir(token, "configuraciones", new List<efConfiguraciones> { new efConfiguraciones { Id = "IntervaloSincronizacion", Valor = "5" } });

            // La terminal nueva inicia sesion (su actualizacion siembra renglones) y descarga cada tabla como su sincronizacion.
            clsCatalogos<efArticulos> articulos = new clsCatalogos<efArticulos>(empresaActualizada(), sesion);
            articulos.descargar("articulos", token, servidor.rutas);
            articulos.descargar("configuraciones", token, servidor.rutas);
            Assert.Equal(("TORT-1KG", "TOTO-500", 5m), (articulos.consultar("000001")?.Codigo, articulos.consultar("000002")?.Codigo, articulos.consultarConfiguracion("IntervaloSincronizacion", 20m, false)));
        }

        [Fact]
        public void ultimoUsuarioSeLeeDondeSeGuardoConEmpresaDeBasePropia()
        {
            string cuentas = baseTemporal.nueva("cuentas.db");
            string conUsuario = baseTemporal.nueva();
            new clsAD<efUsuarios>(cuentas, null).agregar(new efUsuarios { Id = "000001", Usuario = "ana.lopez", Contrasena = "1234", IdEmpresa = "000007" });
            new clsAD<efEmpresas>(cuentas, null).agregar(new efEmpresas { Id = "000007", ConexionBD = clsHelpers.encriptarAES(baseTemporal.nueva()) });

            List<modConexiones> conexiones = servidorPrueba.conexiones(conUsuario, cuentas);
            modSesion iniciada = new clsCatalogosCuentas<efUsuarios>(conexiones, new modSesion()).iniciarSesionLocal("ana.lopez", "1234", new List<string> { servidorPrueba.sinServidor });
            conexiones[0].IdEmpresa = iniciada.IdEmpresa;
            new clsCatalogosCuentas<efConfiguraciones>(conexiones, iniciada).editarConfiguracion("UltimoUsuario", "ana.lopez", false);

            // Al abrir otra vez el programa se lee antes de iniciar sesion.
            Assert.Equal("ana.lopez", new clsCatalogosCuentas<efConfiguraciones>(servidorPrueba.conexiones(conUsuario, cuentas), new modSesion()).consultarConfiguracion("UltimoUsuario", "", false));
        }
    }
}
