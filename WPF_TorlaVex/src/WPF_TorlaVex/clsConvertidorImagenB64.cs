using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using libOpravy;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Imagen de un archivo guardado en Base64 (efArticulosArchivos.Archivo), para el Source de un
    /// Image enlazado a ese texto.
    /// </summary>
    public class clsConvertidorImagenB64 : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string b64) || b64 == "") return null;
            using (MemoryStream ms = new MemoryStream(clsHelpers.desEncriptarB64(b64, true)))
            {
                BitmapImage imagen = new BitmapImage();
                imagen.BeginInit();
                imagen.CacheOption = BitmapCacheOption.OnLoad;
                imagen.StreamSource = ms;
                imagen.EndInit();
                return imagen;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
