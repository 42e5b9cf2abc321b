using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for ucMensaje.xaml
    /// </summary>
    public partial class ucMensaje : UserControl
    {
        /// <summary>
        /// Leaves the message at its inherited font size.
        /// </summary>
        public ucMensaje()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Definiendo el tamaño de la fuente,se incrusta en calling
        /// </summary>
        /// <param name="size"></param>
        public ucMensaje(double size)
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates Message; assigning earlier throws
            // NullReferenceException.
            Message.FontSize = size;
        }
    }//..cls
}//...ns
