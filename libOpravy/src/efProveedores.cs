namespace libOpravy
{
    public class efProveedores : efClientesProveedores
    {
        public string Codigo { get; set; }
        public string Correo { get; set; }
    }
}
