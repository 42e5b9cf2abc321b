using System;

namespace libOpravy
{
    public class efPromociones : efEntidad
    {
        public decimal DescuentoOtorgado { get; set; }
        public int DiaMes { get; set; }
        public DayOfWeek DiaSemana { get; set; }
        public string Grupo { get; set; }
        public string Nombre { get; set; }
        public string Ruta { get; set; }
        public string TipoPromocion { get; set; }
        public string TipoVenta { get; set; }
    }
}
