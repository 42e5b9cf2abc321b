using System;

namespace libOpravy
{
    /// <summary>
    /// Corte de caja de una terminal: abierto mientras UsuarioCierre esta vacio. Moneda1..Moneda1000
    /// son piezas contadas por denominacion; los totales por forma de pago, gastos y ventas se
    /// calculan al cortar (clsDocumentos.calcularGastosCaja y cerrarCaja).
    /// </summary>
    public class efCorteCaja : efEntidad
    {
        public decimal Cheque { get; set; }
        public decimal ConteoEfectivo { get; set; }
        public decimal ConteoEfectivoTotal { get; set; }
        public decimal ConteoMontoTotal { get; set; }
        public string DevolucionFin { get; set; } = "";
        public string DevolucionInicio { get; set; } = "";
        public decimal DevolucionTotal { get; set; }
        public decimal Efectivo { get; set; }
        public DateTime FechaApertura { get; set; }
        public DateTime FechaCierre { get; set; }
        public string Folio { get; set; } = "";
        public decimal Gastos { get; set; }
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
        public decimal MonederoElectronico { get; set; }
        public decimal PagoCliente { get; set; }
        public decimal SaldoInicial { get; set; }
        public decimal TarjetaCredito { get; set; }
        public decimal TarjetaDebito { get; set; }
        public string TerminalCreacion { get; set; } = "";
        /// <summary>Efectivo que debe haber: saldo inicial mas cobros menos pagos en efectivo.</summary>
        public decimal TotalMovimientosCalculados { get; set; }
        public decimal Transferencia { get; set; }
        public string UsuarioApertura { get; set; } = "";
        public string UsuarioCierre { get; set; } = "";
        public decimal Vale { get; set; }
        public string VentaFin { get; set; } = "";
        public string VentaInicio { get; set; } = "";
        public decimal VentaTotal { get; set; }
        public decimal VentasIepsTotal { get; set; }
        public decimal VentasIVA { get; set; }
        public decimal VentasNetas { get; set; }
    }
}
