// Stand-in for the MaterialDesignThemes package (not served here): PaletteHelper reads and sets the
// light or dark base theme by swapping the paper and body brushes in the application's resources.
using System;
using System.Windows;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public enum BaseTheme
    {
        Light,
        Dark
    }

    public interface ITheme
    {
        BaseTheme GetBaseTheme();
        void SetBaseTheme(BaseTheme baseTheme);
    }

    public class Theme : ITheme
    {
        private BaseTheme tema;

        public static BaseTheme Light => BaseTheme.Light;
        public static BaseTheme Dark => BaseTheme.Dark;

        public BaseTheme GetBaseTheme()
        {
            return tema;
        }

        public void SetBaseTheme(BaseTheme baseTheme)
        {
            tema = baseTheme;
        }
    }

    public class ThemeChangedEventArgs : EventArgs
    {
        public ITheme NewTheme { get; set; }
    }

    public interface IThemeManager
    {
        event EventHandler<ThemeChangedEventArgs> ThemeChanged;
    }

    public class PaletteHelper
    {
        private class administradorTemas : IThemeManager
        {
            public event EventHandler<ThemeChangedEventArgs> ThemeChanged;

            internal void avisar(ITheme nuevo)
            {
                ThemeChanged?.Invoke(this, new ThemeChangedEventArgs { NewTheme = nuevo });
            }
        }

        private static readonly administradorTemas administrador = new administradorTemas();

        public ITheme GetTheme()
        {
            Theme tema = new Theme();
            SolidColorBrush papel = Application.Current.TryFindResource("MaterialDesignPaper") as SolidColorBrush;
            tema.SetBaseTheme(papel != null && papel.Color.R + papel.Color.G + papel.Color.B < 384 ? BaseTheme.Dark : BaseTheme.Light);
            return tema;
        }

        public void SetTheme(ITheme theme)
        {
            bool oscuro = theme.GetBaseTheme() == BaseTheme.Dark;
            Application.Current.Resources["MaterialDesignPaper"] = new SolidColorBrush(oscuro ? Color.FromRgb(0x30, 0x30, 0x30) : Color.FromRgb(0xFA, 0xFA, 0xFA));
            Application.Current.Resources["MaterialDesignBody"] = new SolidColorBrush(oscuro ? Color.FromArgb(0xDD, 0xFF, 0xFF, 0xFF) : Color.FromArgb(0xDD, 0, 0, 0));
            administrador.avisar(theme);
        }

        public IThemeManager GetThemeManager()
        {
            return administrador;
        }
    }
}
