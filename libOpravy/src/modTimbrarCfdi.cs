using System.Collections.Generic;

namespace libOpravy
{
    /// <summary>
    /// Lo que se timbra: el documento, su renglon CFDI y sus desgloses.
    /// </summary>
    public class modTimbrarCfdi
    {
        public efDocumento documento { get; set; } = new efDocumento();
        public efDocumentoCfdi documentoCfdi { get; set; } = new efDocumentoCfdi();
        public List<efDesglose> desglose { get; set; }
    }
}
