namespace libOpravy
{
    /// <summary>
    /// Cliente del cargo de pago (nombres en minusculas, como los espera la pagina de pago).
    /// </summary>
    public class efCustomer
    {
        public string name { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
    }
}
