using System.Data.Common;
using System.Text;
using libOpravy;
using Xunit;

namespace TorlaVex.Tests
{
    public class clsADActualizacionesPruebas
    {
        private readonly modSesion sesion = new modSesion { IdSucursal = "000001" };

        /// <summary>Base de empresa nueva; con version, lleva el renglon de su sucursal 000001.</summary>
        private static string baseEmpresa(string versionContratada)
        {
            string cadena = baseTemporal.nueva();
            if (versionContratada != null)
                new clsAD<efSucursales>(cadena, null).agregar(new efSucursales { Id = "000001", NombreSucursal = "Matriz", VersionContratada = versionContratada });
            return cadena;
        }
        /// <summary>Actualiza como lo hace el programa: con las conexiones de la sesion encriptadas.</summary>
        private void actualizar(string cadena)
        {
            List<modConexiones> conexiones = new List<modConexiones> { new modConexiones { Usuario = clsHelpers.encriptarAES(cadena) } };
            clsADActualizaciones.actualizarBaseEmpresa(conexiones, sesion, "S000001");
        }
        private static string marcador(string cadena)
        {
            return new clsAD<efConfiguraciones>(cadena, null).consultar("UltimaActualizacion")?.Valor;
        }
        /// <summary>Todo el contenido de la base como texto, para comparar dos momentos.</summary>
        private static string contenido(string cadena)
        {
            StringBuilder texto = new StringBuilder();
            clsAD<efReportes> ad = new clsAD<efReportes>(cadena, null);
            foreach (string tabla in baseTemporal.tablas(cadena))
                using (DbDataReader lector = ad.lectura("SELECT * FROM " + tabla + " ORDER BY Id"))
                    while (lector.Read())
                        for (int i = 0; i < lector.FieldCount; i++) texto.Append(tabla).Append(lector.GetName(i)).Append(lector[i]).Append('|');
            return texto.ToString();
        }

        [Fact]
        public void unaCorridaSiembraTodoYLaSegundaNoCambiaNada()
        {
            string cadena = baseEmpresa("escritorio");
            actualizar(cadena);

            Assert.Equal("2026-12-14", marcador(cadena));
            clsAD<efReportes> reportes = new clsAD<efReportes>(cadena, null);
            Assert.Contains("Tabla.documentofacturaventa", reportes.consultar("ListadoFacturasVentas").InstruccionSql);
            efReportes pagarVentas = reportes.consultar("ListadoPagarVentas");
            Assert.Equal("Listados", pagarVentas.Categoria);
            Assert.Contains("Tabla.documentoventa WHERE Estatus = 1 AND Saldo > 0 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]", pagarVentas.InstruccionSql);
            Assert.Contains("[INICIODESGLOSE]", reportes.consultar("Impresionventa").FormatoImpresion);
            clsAD<efReportesCampos> campos = new clsAD<efReportesCampos>(cadena, null);
            Assert.Equal("FechaDocumento", campos.consultar("LVFR0003").NombreCampo);
            Assert.Equal("ListadoArticulos", campos.consultar("LART0001").IdReporte);
            efReportesCampos variable = campos.consultar("EDEXT0004");
            Assert.Equal(("[NOMBREDOCUMENTO]", "Valor", "ListadoExportarDesglosesEXTERNO"), (variable.CodigoCampo, variable.SeccionReporte, variable.IdReporte));
            Assert.Equal("venta", new clsAD<efValidaciones>(cadena, null).consultar("V05-Venta").NombreDocumento);
            Assert.Equal("CANJE DE PREMIOS", new clsAD<efClientes>(cadena, null).consultar("000001").NombreEmpresa);
            Assert.Equal("VARIOS", new clsAD<efArticulos>(cadena, null).consultar("000000").Descripcion);

            string antes = contenido(cadena);
            actualizar(cadena);
            Assert.Equal(antes, contenido(cadena));
        }

        [Fact]
        public void sucursalWebEnBaseLocalAvanzaSinInsertar()
        {
            string cadena = baseEmpresa("web");
            actualizar(cadena);
            Assert.Equal("2026-12-14", marcador(cadena));
            Assert.Equal(new[] { "configuraciones", "sucursales" }, baseTemporal.tablas(cadena));
        }

        [Fact]
        public void sinSucursalNoHayMarcador()
        {
            string cadena = baseEmpresa(null);
            actualizar(cadena);
            Assert.Null(marcador(cadena));
            Assert.DoesNotContain("reportes", baseTemporal.tablas(cadena));
        }

        [Fact]
        public void actualizacionDeCuentasMueveSuMarcador()
        {
            string cuentas = baseTemporal.nueva("cuentas.db");
            new clsADConexionCuentas(cuentas, "torlavex").Dispose();
            new clsADActualizaciones(cuentas, sesion).ejecutarActualizacionCuentas();
            Assert.Equal("2022-06-22", marcador(cuentas));
        }
    }
}
