using System.Collections.Generic;

namespace libOpravy
{
    /// <summary>
    /// Documento en captura: encabezado, datos CFDI y renglones. desgloses queda en null mientras el
    /// documento no se ha leido de la base (uno nuevo aun sin renglones).
    /// </summary>
    public class modDocumento
    {
        public efDocumento documento { get; set; } = new efDocumento();
        public efDocumentoCfdi documentocfdi { get; set; } = new efDocumentoCfdi();
        public List<efDesglose> desgloses { get; set; }
    }
}
