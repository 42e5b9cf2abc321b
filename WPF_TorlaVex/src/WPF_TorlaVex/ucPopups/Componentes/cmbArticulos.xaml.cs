/*
 * Defines a combo-box user control whose icon, default item, floating title and width value are
 * string dependency properties, so its XAML and any parent can set them by attribute, binding or
 * style. Each starts as an empty string until assigned.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPF_TorlaVex.ucPopups.Componentes
{
    /// <summary>
    /// Lógica de interacción para cmbArticulos.xaml
    /// </summary>
    public partial class cmbArticulos : UserControl
    {
        // ------ cmbIcono ------
        public static readonly DependencyProperty cmbIconoProperty =
            DependencyProperty.Register("CmbIcono",
                                        typeof(string),
                                        typeof(cmbArticulos),
                                        new PropertyMetadata(""));

        /// <summary>
        /// Bindings and XAML see only the registered name "CmbIcono" and call SetValue directly,
        /// skipping this wrapper, so extra logic in these accessors would not run for them.
        /// </summary>
        public string CmbIcono
        {
            get { return (string)GetValue(cmbIconoProperty); }
            set { SetValue(cmbIconoProperty, value); }
        }

        // ------ cmbArticuloDefaul ------
        public static readonly DependencyProperty cmbArticuloDefaulProperty =
            DependencyProperty.Register("CmbArticuloDefault",
                                        typeof(string),
                                        typeof(cmbArticulos),
                                        new PropertyMetadata(""));

        /// <summary>
        /// Bindings resolve the registered name "CmbArticuloDefault", which must stay equal to this
        /// property name; the spelling of the backing field does not matter to WPF.
        /// </summary>
        public string CmbArticuloDefault
        {
            get { return (string)GetValue(cmbArticuloDefaulProperty); }
            set { SetValue(cmbArticuloDefaulProperty, value); }
        }

        // ------ TituloFlotanteCmb ------
        public static readonly DependencyProperty tituloFlotanteCmbProperty =
            DependencyProperty.Register("TituloFlotanteCmb",
                                        typeof(string),
                                        typeof(cmbArticulos),
                                        new PropertyMetadata(""));

        public string TituloFlotanteCmb
        {
            get { return (string)GetValue(tituloFlotanteCmbProperty); }
            set { SetValue(tituloFlotanteCmbProperty, value); }
        }

        // ------ WidthValorCmb ------
        public static readonly DependencyProperty widthValorProperty =
            DependencyProperty.Register("WidthValorCmb",
                                        typeof(string),
                                        typeof(cmbArticulos),
                                        new PropertyMetadata(""));

        /// <summary>
        /// Kept as plain text; nothing here converts or validates it as a width.
        /// </summary>
        public string WidthValorCmb
        {
            get { return (string)GetValue(widthValorProperty); }
            set { SetValue(widthValorProperty, value); }
        }


        public cmbArticulos()
        {
            // Loads the control's XAML; it must run first so the named elements exist before
            // anything uses them.
            InitializeComponent();
        }
    }
}
