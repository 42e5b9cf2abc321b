using System;
using System.Collections.Generic;

namespace libOpravy
{
    /// <summary>
    /// Filtros, orden, agrupacion, variables y paginacion con los que corre un reporte.
    /// </summary>
    public class modCondicionesReporte
    {
        public DateTime FechaInicio { get; set; }
        public DateTime FechaFin { get; set; }
        /// <summary>Campo de fecha al que se aplican FechaInicio y FechaFin.</summary>
        public efReportesCampos CondicionFecha { get; set; } = new efReportesCampos();
        public efReportesCampos Condicion1 { get; set; } = new efReportesCampos();
        /// <summary>Operador (=, LIKE...) o nombre de enumCriterioReporte.</summary>
        public string Criterio1 { get; set; } = "";
        public string Valor1 { get; set; } = "";
        public efReportesCampos Condicion2 { get; set; } = new efReportesCampos();
        public string Criterio2 { get; set; } = "";
        public string Valor2 { get; set; } = "";
        /// <summary>Id (o nombre) del campo por el que se agrupa.</summary>
        public string AgruparPor { get; set; } = "";
        /// <summary>Id (o nombre) del campo por el que se ordena.</summary>
        public string OrdenarPor { get; set; } = "";
        /// <summary>ASC o DESC.</summary>
        public string FormaOrdenar { get; set; } = "";
        /// <summary>Campo de la seccion Valor cuyo CodigoCampo se llena con ValorVariable1.</summary>
        public efReportesCampos Variable1 { get; set; } = new efReportesCampos();
        public string ValorVariable1 { get; set; } = "";
        public int NumeroPagina { get; set; } = 1;
        /// <summary>0: todos los renglones en una pagina.</summary>
        public int RegistrosPorPagina { get; set; }
        /// <summary>Lo calcula la ejecucion del reporte.</summary>
        public int TotalPaginas { get; internal set; } = 1;

        /// <summary>Textos de busqueda libre sobre los campos de la seccion Condicion.</summary>
        internal List<string> busquedas = new List<string>();
        /// <summary>Valores de otras variables (CodigoCampo de la seccion Valor).</summary>
        internal Dictionary<string, string> variables = new Dictionary<string, string>();
    }
}
