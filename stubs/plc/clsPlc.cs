// Stand-in for the label line's PLC, a device that cannot be had here (the real line reads its
// tags by name over the network, with a tag library that is not served either). It is compiled
// into libOpravy (see libOpravy.csproj) and read by clsDocumentos<T>.importarTexto(..., modConexionPlc).
// The PLC named by modConexionPlc is the folder in its Path; each tag is a text file there named
// after the tag (ETISELLO.txt) that holds the tag's current value. A tag that cannot be read has
// no value, as an unreachable PLC gives none.
using System.IO;

namespace libOpravy
{
    internal static class clsPlc
    {
        /// <summary>
        /// El valor actual de la etiqueta del PLC, o null si no se puede leer.
        /// </summary>
        internal static string leerEtiqueta(modConexionPlc plc, string etiqueta)
        {
            try
            {
                return File.ReadAllText(Path.Combine(plc.Path ?? "", etiqueta + ".txt")).Trim();
            }
            catch (IOException)
            {
                return null;
            }
            catch (System.UnauthorizedAccessException)
            {
                return null;
            }
        }
    }
}
