using libOpravy;
using Xunit;

namespace TorlaVex.Tests
{
    /// <summary>
    /// La lectura de la linea de etiquetas: el PLC es la carpeta de su Path, una etiqueta un
    /// archivo con su valor.
    /// </summary>
    public class clsHelpersPlcPruebas
    {
        private readonly modConexionPlc plc = new modConexionPlc { Path = Directory.CreateTempSubdirectory().FullName };

        [Fact]
        public void etiquetaNumericaCumpleElCriterio()
        {
            File.WriteAllText(Path.Combine(plc.Path, "ETIPESO.txt"), "12\n");
            modEtiquetaPlc peso = new modEtiquetaPlc { Nombre = "ETIPESO", Tipo = "Int8" };
            Assert.True(clsHelpers.validarEtiquetaPLC(plc, peso, "=", "12"));
            Assert.True(clsHelpers.validarEtiquetaPLC(plc, peso, ">", "9"));
            Assert.False(clsHelpers.validarEtiquetaPLC(plc, peso, "<>", "12.0"));
        }

        [Fact]
        public void etiquetaDeTextoSeComparaComoTextoYLaQueNoSeLeeNoCumple()
        {
            File.WriteAllText(Path.Combine(plc.Path, "ETISELLO.txt"), "9");
            Assert.True(clsHelpers.validarEtiquetaPLC(plc, new modEtiquetaPlc { Nombre = "ETISELLO", Tipo = "String" }, ">", "10"));
            Assert.False(clsHelpers.validarEtiquetaPLC(plc, new modEtiquetaPlc { Nombre = "ETIFALTA", Tipo = "Int8" }, "=", "0"));
        }
    }
}
