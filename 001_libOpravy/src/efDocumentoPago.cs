namespace libOpravy
{
    public class efDocumentoPago : efDocumento
    {
        public string Correo { get; set; }
        public string IdCotizacionRequisicion { get; set; }
        public string IdVentaCompra { get; set; }
    }
}
