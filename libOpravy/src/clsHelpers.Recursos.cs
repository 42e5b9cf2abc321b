using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace libOpravy
{
    public static partial class clsHelpers
    {
        #region Identificadores
        /// <summary>
        /// Identificador unico nuevo, en 32 digitos hexadecimales sin guiones.
        /// </summary>
        public static string crearGUID()
        {
            return Guid.NewGuid().ToString("N");
        }
        #endregion

        #region Timbrado
        /// <summary>
        /// Texto de un recurso incrustado en esta libreria; con agregarExtension el nombre se busca
        /// con ".htm" al final. Un recurso que no existe da "".
        /// </summary>
        public static string cargarHtmEmbebido(string nombre, bool agregarExtension = true)
        {
            if (agregarExtension) nombre += ".htm";
            Assembly libreria = typeof(clsHelpers).Assembly;
            foreach (string recurso in libreria.GetManifestResourceNames())
            {
                if (!recurso.EndsWith("." + nombre, StringComparison.OrdinalIgnoreCase)) continue;
                using (StreamReader lector = new StreamReader(libreria.GetManifestResourceStream(recurso)))
                    return lector.ReadToEnd();
            }
            return "";
        }
        public static XmlReader convertirStringXmlReader(string texto)
        {
            return XmlReader.Create(new StringReader(texto));
        }
        /// <summary>
        /// Texto entre la primera aparicion de inicio y la siguiente de fin; "" si falta alguna.
        /// </summary>
        public static string SubstringContenidoEntre(string texto, string inicio, string fin)
        {
            int desde = texto.IndexOf(inicio, StringComparison.Ordinal);
            if (desde < 0) return "";
            desde += inicio.Length;
            int hasta = texto.IndexOf(fin, desde, StringComparison.Ordinal);
            return hasta < 0 ? "" : texto.Substring(desde, hasta - desde);
        }
        #endregion

        #region Conexiones
        public static modConexiones conexionAleatoria(List<modConexiones> conexiones)
        {
            return conexiones[Random.Shared.Next(conexiones.Count)];
        }
        #endregion

        #region Archivos en Base64
        /// <summary>
        /// Archivo como texto "data:image/&lt;extension&gt;;base64,&lt;datos&gt;", el que enlazan
        /// las plantillas de imagen.
        /// </summary>
        public static string encriptarB64(byte[] archivo, string extension)
        {
            return "data:image/" + extension.TrimStart('.').ToLowerInvariant() + ";base64," + Convert.ToBase64String(archivo);
        }
        /// <summary>
        /// Bytes de un texto Base64; con quitarEncabezado se descarta lo que haya hasta la coma de
        /// un encabezado "data:...;base64,".
        /// </summary>
        public static byte[] desEncriptarB64(string texto, bool quitarEncabezado)
        {
            if (quitarEncabezado) texto = texto.Substring(texto.IndexOf(',') + 1);
            return Convert.FromBase64String(texto);
        }
        #endregion
    }
}
