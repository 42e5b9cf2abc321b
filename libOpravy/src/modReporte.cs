using System.Collections.Generic;

namespace libOpravy
{
    /// <summary>
    /// Definicion de un reporte con sus campos, la forma en que se exporta.
    /// </summary>
    public class modReporte
    {
        public efReportes reporte { get; set; }
        public List<efReportesCampos> campos { get; set; } = new List<efReportesCampos>();
    }
}
