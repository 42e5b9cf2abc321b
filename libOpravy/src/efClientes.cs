namespace libOpravy
{
    public class efClientes : efClientesProveedores
    {
        public string Codigo { get; set; }
        public string CodigoPostal { get; set; }
        public string FormaPago { get; set; }
        public string MetodoPago { get; set; }
        public string RazonSocial { get; set; }
        public string UsoCfdi { get; set; }
    }
}
