// Stand-in for the terminal's serial scale, a device that cannot be had here. It is compiled into
// libOpravy (see libOpravy.csproj) and read by clsDocumentos<T>.obtenerPeso(). A real scale gets
// the request byte 'P' on the serial port named by the terminal's setting
// ConfiguracionPuertoBascula<terminal> and answers with its reading (for example "=+001.250kg").
// Here the port name is the path of a file that holds that answer, as the scale would send it now;
// a port that cannot be opened gives no answer, as an absent scale does.
using System.IO;

namespace libOpravy
{
    internal static class clsBascula
    {
        /// <summary>
        /// La respuesta de la bascula a la peticion de peso, o null si el puerto no abre.
        /// </summary>
        internal static string pesar(string puerto)
        {
            try
            {
                using (FileStream archivo = new FileStream(puerto, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader lector = new StreamReader(archivo))
                    return lector.ReadToEnd();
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
