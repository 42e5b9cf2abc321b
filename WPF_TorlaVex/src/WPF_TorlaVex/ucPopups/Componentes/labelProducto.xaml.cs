/*
 * Defines a product label user control with one string dependency property, TextoEtiqueta, which
 * starts empty and can be set from XAML, bindings or styles.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPF_TorlaVex.ucPopups.Componentes
{
    /// <summary>
    /// Lógica de interacción para labelProducto.xaml
    /// </summary>
    public partial class labelProducto : UserControl
    {
        public static readonly DependencyProperty TextoEtiquetaProperty =
            DependencyProperty.Register("TextoEtiqueta",
                                        typeof(string),
                                        typeof(labelProducto),
                                        new PropertyMetadata(""));

        /// <summary>
        /// Bindings call SetValue directly and bypass this wrapper, so any logic placed here would
        /// not run for them.
        /// </summary>
        public string TextoEtiqueta
        {
            get { return (string)GetValue(TextoEtiquetaProperty); }
            set { SetValue(TextoEtiquetaProperty, value); }
        }


        public labelProducto()
        {
            InitializeComponent();
        }
    }
}
