using System;

namespace libOpravy
{
    public class efPromociones : efEntidad
    {
        public DayOfWeek DiaSemana { get; set; }
    }
}
