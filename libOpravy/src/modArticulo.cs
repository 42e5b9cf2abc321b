using System.Collections.Generic;

namespace libOpravy
{
    /// <summary>
    /// Articulo con su existencia y sus archivos, como lo editan las pantallas de articulos.
    /// </summary>
    public class modArticulo
    {
        public efArticulos articulo { get; set; } = new efArticulos();
        public efArticulosInventario inventario { get; set; } = new efArticulosInventario();
        public List<efArticulosArchivos> archivos { get; set; } = new List<efArticulosArchivos>();
    }
}
