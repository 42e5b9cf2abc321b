using System.Data.Common;
using libOpravy;
using Microsoft.Data.Sqlite;
using Xunit;

namespace TorlaVex.Tests
{
    public static class baseTemporal
    {
        /// <summary>Cadena de conexion de un archivo SQLite nuevo en una carpeta temporal.</summary>
        public static string nueva(string nombre = "empresa.db")
        {
            string carpeta = Path.Combine(Path.GetTempPath(), "torlavex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(carpeta);
            return "Data Source=" + Path.Combine(carpeta, nombre) + ";Pooling=False";
        }
        public static List<string> tablas(string cadena)
        {
            using SqliteConnection cn = new SqliteConnection(cadena);
            cn.Open();
            using SqliteCommand cmd = new SqliteCommand("SELECT name FROM sqlite_master WHERE type='table' ORDER BY name", cn);
            using SqliteDataReader r = cmd.ExecuteReader();
            List<string> nombres = new List<string>();
            while (r.Read()) nombres.Add(r.GetString(0));
            return nombres;
        }
    }

    public class clsADPruebas
    {
        private readonly modSesion sesion = new modSesion();

        [Fact]
        public void agregarConsultarEditar()
        {
            string cadena = baseTemporal.nueva();
            clsAD<efArticulos> ad = new clsAD<efArticulos>(cadena, sesion, false);
            ad.agregar(new efArticulos { Id = "000010", Codigo = "A1", Descripcion = "Tortilla", Precio1 = 23.5m });
            efArticulos leido = ad.consultar("000010");
            Assert.Equal("Tortilla", leido.Descripcion);
            Assert.Equal(23.5m, leido.Precio1);
            Assert.Equal(1, leido.Estatus);
            leido.Descripcion = "Tortilla de maiz";
            ad.editar(leido, false);
            Assert.Equal("Tortilla de maiz", new clsAD<efArticulos>(cadena, sesion).consultar("000010").Descripcion);
            Assert.Null(ad.consultar("999999"));
            ad.agregar(new efArticulos { Id = "000011", Precio1 = 9m });
            Assert.Equal("000010", ad.lectura("SELECT Id FROM Tabla.articulos WHERE Precio1 > 10", "Id"));
        }

        [Fact]
        public void agregarRepetidoFallaYagregarSiNoExisteNoCambiaNada()
        {
            clsAD<efReportes> ad = new clsAD<efReportes>(baseTemporal.nueva(), sesion);
            efReportes reporte = new efReportes { Id = "R1", Nombre = "Original", InstruccionSql = "SELECT 1" };
            ad.agregar(reporte);
            Assert.ThrowsAny<Exception>(() => ad.agregar(new efReportes { Id = "R1", Nombre = "Otro" }));
            ad.agregarSiNoExiste(new efReportes { Id = "R1", Nombre = "Cambiado", InstruccionSql = "SELECT 2" });
            reporte.Id = "R2";
            ad.agregarSiNoExiste(reporte);
            Assert.Equal("Original", ad.consultar("R1").Nombre);
            Assert.Equal("SELECT 1", ad.consultar("R1").InstruccionSql);
            Assert.Equal("Original", ad.consultar("R2").Nombre);
        }

        [Fact]
        public void lecturaConPrefijoTablaLeeLoEscrito()
        {
            string cadena = baseTemporal.nueva();
            clsAD<efReportes> ad = new clsAD<efReportes>(cadena, sesion, false);
            ad.agregar(new efReportes { Id = "A", Nombre = "Uno", Categoria = "Listados" });
            ad.agregar(new efReportes { Id = "B", Nombre = "Dos", Categoria = "Listados", Estatus = 0 });
            List<string> ids = new List<string>();
            using (DbDataReader lector = ad.lectura("SELECT Id FROM Tabla.reportes WHERE Estatus=1 ORDER BY Id"))
                while (lector.Read()) ids.Add(lector.GetString(0));
            Assert.Equal(new[] { "A" }, ids);
            Assert.Equal("Dos", ad.lectura("SELECT Nombre FROM Tabla.reportes WHERE Id='B'", "Nombre"));
            ad.escritura("UPDATE Tabla.reportes SET Nombre='Tres' WHERE Id='B'");
            Assert.Equal("Tres", ad.consultar("B").Nombre);
        }

        [Fact]
        public void conexionCuentasCreaLasTablasDeCadaProyecto()
        {
            string torlavex = baseTemporal.nueva("cuentas.db");
            string g17 = baseTemporal.nueva("g17.db");
            new clsADConexionCuentas(torlavex, "torlavex").Dispose();
            new clsADConexionCuentas(g17, "producciong17").Dispose();
            Assert.Equal(new[] { "catalogoscartaporte", "catalogossat", "configuraciones", "empresas", "licencias", "usuarios" }, baseTemporal.tablas(torlavex));
            Assert.Equal(new[] { "configuraciones", "empresas", "usuarios" }, baseTemporal.tablas(g17));
        }
    }
}
