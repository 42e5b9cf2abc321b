/*
 * Defines a product icon user control whose only setting, Icon, is a string dependency property
 * that starts empty, so its XAML and parent controls can bind or style it.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPF_TorlaVex.ucPopups.Componentes
{
    /// <summary>
    /// Lógica de interacción para icnProducto.xaml
    /// </summary>
    public partial class icnProducto : UserControl
    {
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon",
                                        typeof(string),
                                        typeof(icnProducto),
                                        new PropertyMetadata(""));

        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public icnProducto()
        {
            // Builds the element tree from this control's XAML markup.
            InitializeComponent();
        }
    }
}
