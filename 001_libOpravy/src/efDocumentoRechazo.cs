namespace libOpravy
{
    public class efDocumentoRechazo : efDocumento
    {
        public string IdFactura { get; set; }
    }
}
