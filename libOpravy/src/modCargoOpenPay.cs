namespace libOpravy
{
    /// <summary>
    /// Cargo que la pagina de pago recibe: importe, descripcion y cliente (nombres en minusculas,
    /// como los espera la pagina).
    /// </summary>
    public class modCargoOpenPay
    {
        public string amount { get; set; }
        public string description { get; set; }
        public efCustomer customer { get; set; }
    }
}
