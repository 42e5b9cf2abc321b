using System.IO;
using System.Text;

namespace libOpravy
{
    /// <summary>
    /// StringWriter que declara la codificacion indicada, para que el XML escrito en el diga
    /// encoding="utf-8" y no utf-16.
    /// </summary>
    public class StringWriterWithEncoding : StringWriter
    {
        private readonly Encoding codificacion;

        public StringWriterWithEncoding(Encoding codificacion)
        {
            this.codificacion = codificacion;
        }

        public override Encoding Encoding
        {
            get { return codificacion; }
        }
    }
}
