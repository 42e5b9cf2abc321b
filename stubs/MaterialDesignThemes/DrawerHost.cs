// Stand-in for the MaterialDesignThemes package (not served here): DrawerHost shows its left or
// bottom drawer over its content while IsLeftDrawerOpen / IsBottomDrawerOpen is set; CloseDrawerCommand
// or a click on the layer behind the drawer closes them.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public class DrawerHost : ContentControl
    {
        #region Propiedades
        public static readonly RoutedCommand CloseDrawerCommand = new RoutedCommand("CloseDrawer", typeof(DrawerHost));

        public static readonly DependencyProperty LeftDrawerContentProperty =
            DependencyProperty.Register(nameof(LeftDrawerContent), typeof(object), typeof(DrawerHost));

        public static readonly DependencyProperty BottomDrawerContentProperty =
            DependencyProperty.Register(nameof(BottomDrawerContent), typeof(object), typeof(DrawerHost));

        public static readonly DependencyProperty IsLeftDrawerOpenProperty =
            DependencyProperty.Register(nameof(IsLeftDrawerOpen), typeof(bool), typeof(DrawerHost),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsBottomDrawerOpenProperty =
            DependencyProperty.Register(nameof(IsBottomDrawerOpen), typeof(bool), typeof(DrawerHost),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty OverlayBackgroundProperty =
            DependencyProperty.Register(nameof(OverlayBackground), typeof(Brush), typeof(DrawerHost),
                new PropertyMetadata(new SolidColorBrush(Color.FromArgb(0x60, 0, 0, 0))));

        public object LeftDrawerContent
        {
            get { return GetValue(LeftDrawerContentProperty); }
            set { SetValue(LeftDrawerContentProperty, value); }
        }

        public object BottomDrawerContent
        {
            get { return GetValue(BottomDrawerContentProperty); }
            set { SetValue(BottomDrawerContentProperty, value); }
        }

        public bool IsLeftDrawerOpen
        {
            get { return (bool)GetValue(IsLeftDrawerOpenProperty); }
            set { SetValue(IsLeftDrawerOpenProperty, value); }
        }

        public bool IsBottomDrawerOpen
        {
            get { return (bool)GetValue(IsBottomDrawerOpenProperty); }
            set { SetValue(IsBottomDrawerOpenProperty, value); }
        }

        public Brush OverlayBackground
        {
            get { return (Brush)GetValue(OverlayBackgroundProperty); }
            set { SetValue(OverlayBackgroundProperty, value); }
        }
        #endregion

        #region Metodos
        static DrawerHost()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DrawerHost), new FrameworkPropertyMetadata(typeof(DrawerHost)));
        }

        public DrawerHost()
        {
            CommandBindings.Add(new CommandBinding(CloseDrawerCommand, (s, e) => cerrar()));
        }

        private void cerrar()
        {
            IsLeftDrawerOpen = false;
            IsBottomDrawerOpen = false;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_Fondo") is UIElement fondo)
            {
                fondo.MouseLeftButtonDown += (s, e) => cerrar();
            }
        }
        #endregion
    }
}
