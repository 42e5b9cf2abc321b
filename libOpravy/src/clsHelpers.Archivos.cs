using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using ClosedXML.Excel;
using SkiaSharp;

namespace libOpravy
{
    public static partial class clsHelpers
    {
        #region Enumeraciones
        /// <summary>
        /// Pares (llave, descripcion) para los combos: la llave es el nombre del valor sin el guion
        /// bajo inicial (enumRegistrosPorPagina._20 da "20"), la descripcion la de su atributo.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> descripcionesEnum<TEnum>() where TEnum : struct, Enum
        {
            return Enum.GetValues<TEnum>().Select(valor => new KeyValuePair<string, string>(valor.ToString().TrimStart('_'), descripcionListadoEnum(valor))).ToList();
        }
        /// <summary>
        /// Los nombres de los valores, el texto al que TypeConverter convierte cada valor.
        /// </summary>
        public static List<string> ListarValoresEnum<TEnum>() where TEnum : struct, Enum
        {
            return Enum.GetNames<TEnum>().ToList();
        }
        /// <summary>
        /// Los numeros de los valores como texto.
        /// </summary>
        public static List<string> valoresEnum<TEnum>() where TEnum : struct, Enum
        {
            return Enum.GetValues<TEnum>().Select(valor => Convert.ToInt64(valor).ToString(CultureInfo.InvariantCulture)).ToList();
        }
        public static List<TEnum> enumValor<TEnum>() where TEnum : struct, Enum
        {
            return Enum.GetValues<TEnum>().ToList();
        }
        /// <summary>
        /// El valor del enum cuyo nombre (sin distinguir mayusculas), numero o descripcion es el
        /// texto dado; null si ninguno.
        /// </summary>
        public static TEnum? convertir<TEnum>(object valor) where TEnum : struct, Enum
        {
            string texto = Convert.ToString(valor, CultureInfo.InvariantCulture)?.Trim();
            if (string.IsNullOrEmpty(texto)) return null;
            if (Enum.TryParse(texto, true, out TEnum resultado) && Enum.IsDefined(resultado)) return resultado;
            foreach (TEnum opcion in Enum.GetValues<TEnum>())
                if (opcion.ToString().TrimStart('_') == texto || descripcionListadoEnum(opcion) == texto) return opcion;
            return null;
        }
        #endregion

        #region Numeros
        /// <summary>
        /// El numero que contiene el valor; 0 si esta vacio o no es numero.
        /// </summary>
        public static decimal convertirDecimal(object valor)
        {
            if (valor == null || valor is DBNull) return 0;
            if (valor is IConvertible && !(valor is string))
                return Convert.ToDecimal(valor, CultureInfo.InvariantCulture);
            return decimal.TryParse(Convert.ToString(valor, CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal numero) ? numero : 0;
        }
        public static bool IsNumeric(string texto)
        {
            return decimal.TryParse(texto, NumberStyles.Number, CultureInfo.InvariantCulture, out _);
        }
        #endregion

        #region Archivos
        /// <summary>
        /// Los renglones de la tabla como texto, columnas separadas por el caracter de codigo
        /// separador (9 es el tabulador), con los nombres de columna en la primera linea si se pide.
        /// </summary>
        public static string convertirTablaTexto(DataTable tabla, int separador, bool encabezados)
        {
            List<string[]> renglones = new List<string[]>();
            if (encabezados) renglones.Add(tabla.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
            foreach (DataRow renglon in tabla.Rows)
                renglones.Add(renglon.ItemArray.Select(textoCelda).ToArray());
            return string.Join("\r\n", renglones.Select(r => string.Join(((char)separador).ToString(), r)));
        }
        /// <summary>
        /// Texto de una celda en una sola linea; las fechas como yyyy-MM-dd HH:mm:ss.
        /// </summary>
        internal static string textoCelda(object valor)
        {
            string texto = valor is DateTime fecha ? fecha.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(valor, CultureInfo.InvariantCulture);
            return (texto ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
        }
        /// <summary>
        /// Lee un archivo dBase (.dbf), Excel (.xlsx) o de texto separado por tabuladores y lo
        /// regresa como texto separado por tabuladores desde filaInicial y columnaInicial (base 1).
        /// La primera linea son los encabezados: los del archivo (en dBase los nombres de sus
        /// campos), o los dados en encabezados cuando no vienen vacios.
        /// </summary>
        public static string leerArchivo(string ruta, CancellationToken cancelacion, string encabezados, int filaInicial, int columnaInicial)
        {
            string extension = Path.GetExtension(ruta).ToLowerInvariant();
            List<string[]> renglones = extension == ".dbf" ? leerDbase(ruta, cancelacion)
                : extension.StartsWith(".xls") ? leerExcel(ruta, cancelacion)
                : File.ReadAllLines(ruta, Encoding.UTF8).Select(l => l.Split('\t')).ToList();
            renglones = renglones.Skip(Math.Max(filaInicial, 1) - 1).Select(r => r.Skip(Math.Max(columnaInicial, 1) - 1).ToArray()).ToList();
            if (!string.IsNullOrEmpty(encabezados))
            {
                if (renglones.Count > 0) renglones.RemoveAt(0);
                renglones.Insert(0, encabezados.Split('\t'));
            }
            return string.Join("\r\n", renglones.Select(r => string.Join("\t", r)));
        }
        private static List<string[]> leerExcel(string ruta, CancellationToken cancelacion)
        {
            List<string[]> renglones = new List<string[]>();
            using (XLWorkbook libro = new XLWorkbook(ruta))
            {
                IXLRange rango = libro.Worksheet(1).RangeUsed();
                if (rango == null) return renglones;
                foreach (IXLRangeRow renglon in rango.Rows())
                {
                    cancelacion.ThrowIfCancellationRequested();
                    renglones.Add(renglon.Cells().Select(c => textoCelda(c.GetFormattedString())).ToArray());
                }
            }
            return renglones;
        }
        /// <summary>
        /// Guarda la tabla como libro de Excel, con los nombres de columna en la primera fila si
        /// se pide.
        /// </summary>
        internal static void escribirExcel(DataTable tabla, string ruta, bool encabezados)
        {
            using (XLWorkbook libro = new XLWorkbook())
            {
                IXLWorksheet hoja = libro.Worksheets.Add("Datos");
                int fila = 1;
                if (encabezados)
                {
                    for (int c = 0; c < tabla.Columns.Count; c++) hoja.Cell(fila, c + 1).Value = tabla.Columns[c].ColumnName;
                    fila++;
                }
                foreach (DataRow renglon in tabla.Rows)
                {
                    for (int c = 0; c < tabla.Columns.Count; c++)
                        hoja.Cell(fila, c + 1).Value = renglon[c] is DBNull ? Blank.Value : XLCellValue.FromObject(renglon[c], CultureInfo.InvariantCulture);
                    fila++;
                }
                libro.SaveAs(ruta);
            }
        }
        /// <summary>
        /// Renglones de un archivo dBase III/IV: la primera, los nombres de sus campos; se saltan
        /// los registros borrados.
        /// </summary>
        internal static List<string[]> leerDbase(string ruta, CancellationToken cancelacion)
        {
            byte[] archivo = File.ReadAllBytes(ruta);
            int registros = BitConverter.ToInt32(archivo, 4), largoEncabezado = BitConverter.ToInt16(archivo, 8), largoRegistro = BitConverter.ToInt16(archivo, 10);
            List<string> nombres = new List<string>();
            List<int> largos = new List<int>();
            for (int posicion = 32; posicion + 32 <= largoEncabezado && archivo[posicion] != 0x0D; posicion += 32)
            {
                nombres.Add(Encoding.ASCII.GetString(archivo, posicion, 11).TrimEnd('\0', ' '));
                largos.Add(archivo[posicion + 16]);
            }
            List<string[]> renglones = new List<string[]> { nombres.ToArray() };
            for (int r = 0; r < registros; r++)
            {
                cancelacion.ThrowIfCancellationRequested();
                int inicio = largoEncabezado + r * largoRegistro;
                if (archivo[inicio] == '*') continue;
                string[] valores = new string[largos.Count];
                for (int c = 0, posicion = inicio + 1; c < largos.Count; posicion += largos[c], c++)
                    valores[c] = Encoding.Latin1.GetString(archivo, posicion, largos[c]).Trim();
                renglones.Add(valores);
            }
            return renglones;
        }
        /// <summary>
        /// Guarda la tabla como archivo dBase III: cada columna es un campo de caracteres
        /// (nombre de hasta 10 letras, largo del valor mas largo, hasta 254).
        /// </summary>
        internal static void escribirDbase(DataTable tabla, string ruta)
        {
            int columnas = tabla.Columns.Count;
            string[][] valores = tabla.Rows.Cast<DataRow>().Select(r => r.ItemArray.Select(textoCelda).ToArray()).ToArray();
            int[] largos = new int[columnas];
            for (int c = 0; c < columnas; c++)
                largos[c] = Math.Min(254, Math.Max(1, valores.Select(v => v[c].Length).DefaultIfEmpty(1).Max()));
            short largoEncabezado = (short)(32 + 32 * columnas + 1), largoRegistro = (short)(1 + largos.Sum());
            using (BinaryWriter escritor = new BinaryWriter(File.Create(ruta)))
            {
                DateTime hoy = DateTime.Today;
                escritor.Write(new byte[] { 0x03, (byte)(hoy.Year - 1900), (byte)hoy.Month, (byte)hoy.Day });
                escritor.Write(valores.Length);
                escritor.Write(largoEncabezado);
                escritor.Write(largoRegistro);
                escritor.Write(new byte[20]);
                HashSet<string> usados = new HashSet<string>();
                for (int c = 0; c < columnas; c++)
                {
                    string nombre = new string(tabla.Columns[c].ColumnName.ToUpperInvariant().Where(ch => ch < 128 && char.IsLetterOrDigit(ch) || ch == '_').Take(10).ToArray());
                    if (nombre == "" || !usados.Add(nombre)) usados.Add(nombre = "CAMPO" + (c + 1));
                    byte[] campo = new byte[32];
                    Encoding.ASCII.GetBytes(nombre).CopyTo(campo, 0);
                    campo[11] = (byte)'C';
                    campo[16] = (byte)largos[c];
                    escritor.Write(campo);
                }
                escritor.Write((byte)0x0D);
                foreach (string[] renglon in valores)
                {
                    escritor.Write((byte)' ');
                    for (int c = 0; c < columnas; c++)
                    {
                        string valor = renglon[c].Length > largos[c] ? renglon[c].Substring(0, largos[c]) : renglon[c].PadRight(largos[c]);
                        escritor.Write(Encoding.Latin1.GetBytes(valor));
                    }
                }
                escritor.Write((byte)0x1A);
            }
        }
        /// <summary>
        /// Los renglones de la tabla como tabla HTML, con los nombres de columna como encabezado.
        /// </summary>
        internal static string tablaHtml(DataTable tabla)
        {
            StringBuilder html = new StringBuilder("<table><thead><tr>");
            foreach (DataColumn columna in tabla.Columns) html.Append("<th>").Append(WebUtility.HtmlEncode(columna.ColumnName)).Append("</th>");
            html.Append("</tr></thead><tbody>");
            foreach (DataRow renglon in tabla.Rows)
                html.Append("<tr>").Append(string.Concat(renglon.ItemArray.Select(v => "<td>" + WebUtility.HtmlEncode(textoCelda(v)) + "</td>"))).Append("</tr>");
            return html.Append("</tbody></table>").ToString();
        }
        /// <summary>
        /// Guarda el HTML en el directorio y regresa la ruta del archivo; sin nombre se usa
        /// "reporte" con la fecha y hora.
        /// </summary>
        public static string guardarArchivoHtml(string html, string nombre, string directorio)
        {
            if (string.IsNullOrEmpty(nombre)) nombre = "reporte" + DateTime.Now.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
            Directory.CreateDirectory(directorio);
            string ruta = Path.Combine(directorio, nombre + ".html");
            File.WriteAllText(ruta, html, Encoding.UTF8);
            return ruta;
        }
        /// <summary>
        /// Carpeta "ImagenesHtml" del directorio de datos, donde se ponen las imagenes de los
        /// formatos: junto a cada una queda un .html con su etiqueta img en Base64, lista para
        /// copiarse al formato.
        /// </summary>
        public static string directorioArchivoHtmlImagenB64(string directorioDatos)
        {
            string carpeta = Directory.CreateDirectory(Path.Combine(directorioDatos, "ImagenesHtml")).FullName;
            foreach (string imagen in Directory.GetFiles(carpeta))
            {
                string extension = Path.GetExtension(imagen).TrimStart('.').ToLowerInvariant();
                if (!new[] { "png", "jpg", "jpeg", "gif", "bmp" }.Contains(extension)) continue;
                File.WriteAllText(Path.ChangeExtension(imagen, ".html"), "<img src=\"" + encriptarB64(File.ReadAllBytes(imagen), extension) + "\">");
            }
            return carpeta;
        }
        /// <summary>
        /// La imagen reducida para caber en ancho por alto (sin agrandarla), en su mismo formato
        /// cuando es JPEG o WebP y si no en PNG.
        /// </summary>
        public static byte[] redimensionarImagen(byte[] imagen, int ancho, int alto)
        {
            using (SKCodec codec = SKCodec.Create(new MemoryStream(imagen)))
            using (SKBitmap original = SKBitmap.Decode(codec))
            {
                float escala = Math.Min(1f, Math.Min((float)ancho / original.Width, (float)alto / original.Height));
                SKEncodedImageFormat formato = codec.EncodedFormat == SKEncodedImageFormat.Jpeg || codec.EncodedFormat == SKEncodedImageFormat.Webp ? codec.EncodedFormat : SKEncodedImageFormat.Png;
                using (SKBitmap reducida = original.Resize(new SKImageInfo(Math.Max(1, (int)(original.Width * escala)), Math.Max(1, (int)(original.Height * escala))), new SKSamplingOptions(SKFilterMode.Linear)))
                using (SKData datos = reducida.Encode(formato, 90))
                    return datos.ToArray();
            }
        }
        #endregion

        #region Mensajes
        /// <summary>
        /// El mensaje de error para mostrarse: su primera linea, sin el detalle tecnico que sigue.
        /// </summary>
        public static string errorPersonalizado(string mensaje)
        {
            string linea = (mensaje ?? "").Split('\n')[0].Trim();
            return linea == "" ? "Ocurrio un error" : linea;
        }
        #endregion

        #region Cajon de dinero
        /// <summary>
        /// Manda a la impresora del cajon el codigo de apertura (bytes en decimal separados por
        /// comas, como "27,112,0,25,250"). Una ruta (dispositivo o impresora compartida) se escribe
        /// directo; en Windows un nombre de impresora recibe los bytes en crudo por su cola.
        /// </summary>
        public static void posAbrirCajon(string impresora, string codigo)
        {
            byte[] datos = codigo.Split(new[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(b => byte.Parse(b, CultureInfo.InvariantCulture)).ToArray();
            if (!OperatingSystem.IsWindows() || impresora.StartsWith("\\\\") || Path.IsPathRooted(impresora))
            {
                using (FileStream salida = new FileStream(impresora, FileMode.Open, FileAccess.Write))
                    salida.Write(datos, 0, datos.Length);
                return;
            }
            if (!OpenPrinter(impresora, out IntPtr cola, IntPtr.Zero)) throw new IOException("No se encontro la impresora " + impresora);
            try
            {
                documentoCrudo documento = new documentoCrudo { nombre = "Cajon", tipo = "RAW" };
                if (StartDocPrinter(cola, 1, ref documento) == 0 || !StartPagePrinter(cola) || !WritePrinter(cola, datos, datos.Length, out _) || !EndPagePrinter(cola) || !EndDocPrinter(cola))
                    throw new IOException("No se pudo enviar el codigo a la impresora " + impresora);
            }
            finally
            {
                ClosePrinter(cola);
            }
        }
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct documentoCrudo
        {
            public string nombre;
            public string archivoSalida;
            public string tipo;
        }
        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool OpenPrinter(string nombre, out IntPtr cola, IntPtr predeterminados);
        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr cola);
        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int StartDocPrinter(IntPtr cola, int nivel, ref documentoCrudo documento);
        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool StartPagePrinter(IntPtr cola);
        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndPagePrinter(IntPtr cola);
        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndDocPrinter(IntPtr cola);
        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool WritePrinter(IntPtr cola, byte[] datos, int largo, out int escritos);
        #endregion
    }
}
