using System;

namespace libOpravy
{
    public class efDocumento : efEntidad
    {
        public decimal Abono { get; set; }
        public decimal Cambio { get; set; }
        public string CodigoMoneda { get; set; }
        public string CodigoPostal { get; set; }
        public string CondicionPago { get; set; }
        public decimal Descuento { get; set; }
        public string DesglosarPrecio { get; set; }
        public DateTime FechaDocumento { get; set; }
        public string Folio { get; set; }
        public string FormaPago { get; set; }
        public string IdCorteCaja { get; set; }
        public string IdEmpresa { get; set; }
        public decimal Importe { get; set; }
        public string NombreEmpresa { get; set; }
        public string NombreTabla { get; set; }
        public string NombreValidacion { get; set; }
        public string Observaciones { get; set; }
        public string Pais { get; set; }
        public int PrecioPreferente { get; set; }
        public decimal Saldo { get; set; }
        public decimal SubTotal { get; set; }
        public decimal TipoCambio { get; set; }
        public decimal Total { get; set; }
        public decimal TotalRecibido { get; set; }
    }
}
