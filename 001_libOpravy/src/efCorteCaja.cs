using System;

namespace libOpravy
{
    public class efCorteCaja : efEntidad
    {
        public decimal ConteoEfectivo { get; set; }
        public decimal ConteoEfectivoTotal { get; set; }
        public DateTime FechaApertura { get; set; }
        public int Moneda1 { get; set; }
        public int Moneda10 { get; set; }
        public int Moneda100 { get; set; }
        public int Moneda1000 { get; set; }
        public int Moneda2 { get; set; }
        public int Moneda20 { get; set; }
        public int Moneda200 { get; set; }
        public int Moneda5 { get; set; }
        public int Moneda50 { get; set; }
        public int Moneda500 { get; set; }
        public decimal SaldoInicial { get; set; }
        public string UsuarioApertura { get; set; }
    }
}
