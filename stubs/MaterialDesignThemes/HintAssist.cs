// Stand-in for the MaterialDesignThemes package (not served here): HintAssist.Hint shows a grey hint
// over an empty text box, password box, combo box or date picker; ButtonProgressAssist shows a running
// bar on a button whose IsIndicatorVisible and IsIndeterminate are both set. Both draw in the adorner
// layer of the window.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public static class HintAssist
    {
        public static readonly DependencyProperty HintProperty =
            DependencyProperty.RegisterAttached("Hint", typeof(object), typeof(HintAssist), new PropertyMetadata(null, hintCambiado));

        private static readonly DependencyProperty textoHintProperty =
            DependencyProperty.RegisterAttached("textoHint", typeof(TextBlock), typeof(HintAssist));

        public static object GetHint(DependencyObject element)
        {
            return element.GetValue(HintProperty);
        }

        public static void SetHint(DependencyObject element, object value)
        {
            element.SetValue(HintProperty, value);
        }

        private static void hintCambiado(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is Control control))
            {
                return;
            }
            TextBlock texto = (TextBlock)control.GetValue(textoHintProperty);
            if (texto == null)
            {
                texto = new TextBlock { Foreground = Brushes.Gray, Margin = new Thickness(4, 0, 4, 0), VerticalAlignment = VerticalAlignment.Center };
                control.SetValue(textoHintProperty, texto);
                void revisar() => texto.Visibility = estaVacio(control) ? Visibility.Visible : Visibility.Hidden;
                control.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler((s, a) => revisar()));
                control.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler((s, a) => revisar()));
                control.AddHandler(PasswordBox.PasswordChangedEvent, new RoutedEventHandler((s, a) => revisar()));
                AdornoElemento.mostrarMientrasCargado(control, texto);
                revisar();
            }
            texto.Text = e.NewValue?.ToString();
        }

        private static bool estaVacio(Control control)
        {
            switch (control)
            {
                case PasswordBox clave: return clave.Password.Length == 0;
                case TextBox caja: return caja.Text.Length == 0;
                case ComboBox combo: return combo.SelectedItem == null && string.IsNullOrEmpty(combo.Text);
                case DatePicker fecha: return fecha.SelectedDate == null && string.IsNullOrEmpty(fecha.Text);
                default: return false;
            }
        }
    }

    public static class ButtonProgressAssist
    {
        public static readonly DependencyProperty IsIndicatorVisibleProperty =
            DependencyProperty.RegisterAttached("IsIndicatorVisible", typeof(bool), typeof(ButtonProgressAssist), new PropertyMetadata(false, indicadorCambiado));

        public static readonly DependencyProperty IsIndeterminateProperty =
            DependencyProperty.RegisterAttached("IsIndeterminate", typeof(bool), typeof(ButtonProgressAssist), new PropertyMetadata(false, indicadorCambiado));

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.RegisterAttached("Value", typeof(double), typeof(ButtonProgressAssist));

        private static readonly DependencyProperty barraProperty =
            DependencyProperty.RegisterAttached("barra", typeof(ProgressBar), typeof(ButtonProgressAssist));

        public static bool GetIsIndicatorVisible(DependencyObject element) { return (bool)element.GetValue(IsIndicatorVisibleProperty); }
        public static void SetIsIndicatorVisible(DependencyObject element, bool value) { element.SetValue(IsIndicatorVisibleProperty, value); }
        public static bool GetIsIndeterminate(DependencyObject element) { return (bool)element.GetValue(IsIndeterminateProperty); }
        public static void SetIsIndeterminate(DependencyObject element, bool value) { element.SetValue(IsIndeterminateProperty, value); }
        public static double GetValue(DependencyObject element) { return (double)element.GetValue(ValueProperty); }
        public static void SetValue(DependencyObject element, double value) { element.SetValue(ValueProperty, value); }

        private static void indicadorCambiado(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UIElement boton))
            {
                return;
            }
            ProgressBar barra = (ProgressBar)boton.GetValue(barraProperty);
            if (barra == null)
            {
                barra = new ProgressBar { IsIndeterminate = true, Height = 4, VerticalAlignment = VerticalAlignment.Bottom };
                boton.SetValue(barraProperty, barra);
                AdornoElemento.mostrarMientrasCargado((FrameworkElement)boton, barra);
            }
            barra.Visibility = GetIsIndicatorVisible(boton) && GetIsIndeterminate(boton) ? Visibility.Visible : Visibility.Hidden;
        }
    }

    /// <summary>
    /// Draws one element over the adorned one, in its window's adorner layer, while the adorned
    /// element is loaded.
    /// </summary>
    internal class AdornoElemento : Adorner
    {
        private readonly FrameworkElement elemento;

        private AdornoElemento(UIElement adornado, FrameworkElement elemento) : base(adornado)
        {
            this.elemento = elemento;
            IsHitTestVisible = false;
            AddVisualChild(elemento);
        }

        internal static void mostrarMientrasCargado(FrameworkElement adornado, FrameworkElement elemento)
        {
            AdornoElemento adorno = null;
            AdornerLayer capa = null;
            void agregar()
            {
                capa = AdornerLayer.GetAdornerLayer(adornado);
                if (adorno == null && capa != null)
                {
                    adorno = new AdornoElemento(adornado, elemento);
                    capa.Add(adorno);
                }
            }
            adornado.Loaded += (s, e) => agregar();
            adornado.Unloaded += (s, e) =>
            {
                if (adorno != null)
                {
                    capa.Remove(adorno);
                    adorno.RemoveVisualChild(elemento);
                    adorno = null;
                }
            };
            if (adornado.IsLoaded)
            {
                agregar();
            }
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index)
        {
            return elemento;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            elemento.Measure(AdornedElement.RenderSize);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            elemento.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
