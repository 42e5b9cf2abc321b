/*
 * Popup content that shows an article file as an image and lets the user choose Eliminar or Editar
 * for it. The constructor binds the file as DataContext and decodes its Base64 Archivo into a
 * bitmap for the image control. Pressing either button stores the option text in the public opcion
 * field and closes the parent window, so the caller reads opcion after the popup closes; in this
 * class it stays empty if the window is closed any other way.
 */
using libOpravy;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace WPF_TorlaVex.ucPopups
{
    /// <summary>
    /// Interaction logic for ucOpcionesArchivo.xaml
    /// </summary>
    public partial class ucOpcionesArchivo : UserControl
    {
        winPopUp winPadre;
        /// <summary>
        /// Empty until one of the option buttons is pressed; then "Eliminar" or "Editar".
        /// </summary>
        public string opcion = string.Empty;

        #region Constructor
        public ucOpcionesArchivo(winPopUp winPadre, efArticulosArchivos archivo)
        {
            InitializeComponent();
            this.winPadre = winPadre;
            DataContext = archivo;
            imgarchivoImagen.Source = convertirB64Imagen(archivo.Archivo);
        }
        #endregion
        /// <summary>
        /// OnLoad caching makes the bitmap read the whole stream during EndInit, so the image stays
        /// usable after the using block disposes the MemoryStream.
        /// </summary>
        private BitmapImage convertirB64Imagen(string b64)
        {
            var imageBytesConvert = clsHelpers.desEncriptarB64(b64, true);   
            using (var ms = new MemoryStream(imageBytesConvert))
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = ms;
                image.EndInit();
                return image;
            }
        }

        #region Maneja las opciones
        /// <summary>
        /// opcion is set before Close so it already holds the choice when the window closes.
        /// </summary>
        private void opcionSeleccionada(string opcionSeleccionada)
        {
            opcion = opcionSeleccionada;
            winPadre.Close();
        }
        #endregion

        #region Eventos del marco
        private void btnEliminar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                opcionSeleccionada("Eliminar");
            }
            catch(Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void btnEditar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                opcionSeleccionada("Editar");
            }
            catch(Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        #endregion
    }
}
