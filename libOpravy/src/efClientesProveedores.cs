namespace libOpravy
{
    public class efClientesProveedores : efEntidad
    {
        public string Calle { get; set; }
        public string Celular { get; set; }
        public string CodigoVendedor { get; set; }
        public string Colonia { get; set; }
        public string Municipio { get; set; }
        public string NombreEmpresa { get; set; }
        public string NumeroExterior { get; set; }
        public string NumeroInterior { get; set; }
        public string Pais { get; set; }
        public int PrecioPreferente { get; set; }
        public string RegimenFiscal { get; set; }
        public string Rfc { get; set; }
        public string Telefono { get; set; }
    }
}
