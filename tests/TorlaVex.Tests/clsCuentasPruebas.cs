using libOpravy;
using Xunit;

namespace TorlaVex.Tests
{
    public class clsCuentasPruebas
    {
        private readonly string cuentas = baseTemporal.nueva("cuentas.db");
        private readonly string empresa = baseTemporal.nueva();
        private readonly List<modConexiones> conexiones;
        private readonly List<string> rutasSinServidor = new List<string> { servidorPrueba.sinServidor };

        public clsCuentasPruebas()
        {
            conexiones = servidorPrueba.conexiones(empresa, cuentas);
            clsAD<efUsuarios> usuarios = new clsAD<efUsuarios>(cuentas, null);
            usuarios.agregar(new efUsuarios { Id = "000001", Usuario = "cajero", Contrasena = "1234", IdEmpresa = "000007", NumeroLicencia = "L-9" });
            usuarios.agregar(new efUsuarios { Id = "000002", Usuario = "supervisor", Contrasena = "9", IdEmpresa = "000007" });
            usuarios.agregar(new efUsuarios { Id = "000003", Usuario = "baja", Contrasena = "1", IdEmpresa = "000007", Estatus = 0 });
            usuarios.agregar(new efUsuarios { Id = "000004", Usuario = "ajeno", Contrasena = "9", IdEmpresa = "000008" });
        }

        private sealed class progresoLista : IProgress<string>
        {
            public readonly List<string> mensajes = new List<string>();
            public void Report(string valor) => mensajes.Add(valor);
        }

        [Fact]
        public void inicioDeSesionLocalAceptaLasCredencialesGuardadasYNiegaLasDemas()
        {
            clsCatalogosCuentas<efUsuarios> usuarios = new clsCatalogosCuentas<efUsuarios>(conexiones, new modSesion());
            modSesion sesion = usuarios.iniciarSesionLocal(" Cajero ", "1234", rutasSinServidor);
            Assert.Equal(("cajero", "000007", "L-9", ""), (sesion.Usuario, sesion.IdEmpresa, sesion.NumeroLicencia, sesion.IdTerminal));
            Assert.Equal("Usuario o contraseña incorrectos", Assert.ThrowsAny<Exception>(() => usuarios.iniciarSesionLocal("cajero", "12345", rutasSinServidor)).Message);
            Assert.ThrowsAny<Exception>(() => usuarios.iniciarSesionLocal("baja", "1", rutasSinServidor));
        }

        [Fact]
        public void terminalSeBuscaPorSuDireccionEnLaBaseDeCuentas()
        {
            clsCuentasUsuarioEmpresas<efTerminales> terminales = new clsCuentasUsuarioEmpresas<efTerminales>(conexiones, new modSesion(), false);
            terminales.agregar(new efTerminales { Id = "A1B2C3", Nombre = "Caja 1", MacAdress = "00-11-22" }, "terminales");
            Assert.Equal("A1B2C3", terminales.consultarIdTerminalRegistrada("00-11-22"));
            Assert.Equal("", terminales.consultarIdTerminalRegistrada("FF-FF-FF"));
            Assert.Contains("terminales", baseTemporal.tablas(cuentas));
            Assert.DoesNotContain("terminales", baseTemporal.tablas(empresa));
            // Al abrirla la primera vez, la base de cuentas se puso al dia.
            Assert.Equal("2022-06-22", new clsAD<efConfiguraciones>(cuentas, null).consultar("UltimaActualizacion").Valor);
        }

        [Fact]
        public void sinServidorSeIniciaSesionLocalYElFalloSeInformaPorElProgreso()
        {
            modSesion sesion = new clsCatalogosCuentas<efUsuarios>(conexiones, new modSesion()).iniciarSesionLocal("cajero", "1234", rutasSinServidor);
            progresoLista progreso = new progresoLista();
            Assert.False(new clsCuentasUsuarioEmpresas<efTerminales>(conexiones, sesion, false).descargaInicial(rutasSinServidor, progreso));
            Assert.StartsWith("No se pudo obtener el token del servidor: No se pudo conectar", Assert.Single(progreso.mensajes));
        }

        [Fact]
        public void permisoSeAutorizaConLasCredencialesDeOtroUsuarioDeLaEmpresa()
        {
            modSesion sesion = new modSesion { IdEmpresa = "000007" };
            clsCuentasUsuarioEmpresas<efUsuarios> usuarios = new clsCuentasUsuarioEmpresas<efUsuarios>(conexiones, sesion, true);
            Assert.Equal("000002", usuarios.usuarioAutenticado("Supervisor", "9").Id);
            Assert.ThrowsAny<Exception>(() => usuarios.usuarioAutenticado("ajeno", "9"));

            clsCuentasUsuarioEmpresas<efPermisos> permisos = new clsCuentasUsuarioEmpresas<efPermisos>(conexiones, sesion, false);
            permisos.agregar(new efPermisos { Id = "", Usuario = "supervisor", VentasCrear = true }, "permisos");
            Assert.Equal("000001", permisos.consultar("permisos", "", "")[0].Id);
            Assert.Equal("1", permisos.verificarPermiso("VentasCrear", "supervisor"));
            Assert.Equal("1", permisos.verificarPermiso("ventascrear", "supervisor"));
            Assert.Equal("0", permisos.verificarPermiso("VentasEliminar", "supervisor"));
            Assert.Equal("0", permisos.verificarPermiso("NoExiste", "supervisor"));
            Assert.Equal("0", permisos.verificarPermiso("VentasCrear", "cajero"));
            Assert.Contains("permisos", baseTemporal.tablas(empresa));
        }
    }
}
