// Stand-in for the MaterialDesignThemes package (not served here): PackIcon shows the icon of its Kind
// as a Unicode symbol, scaled to the size it is given; only the kinds the program's XAML names.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        Account, ArrowLeft, ArrowRight, Cancel, Cash, CashPlus, ChevronLeft, ChevronRight, Close, Cog,
        ContentSave, CreditCard, Delete, Email, Export, Eye, FileImport, FolderOpen, Home, Import, Lan,
        Magnify, Minus, PageFirst, PageLast, Pencil, Plus, Printer, Scale, Settings, Sync
    }

    public class PackIcon : Viewbox
    {
        public static readonly DependencyProperty KindProperty =
            DependencyProperty.Register(nameof(Kind), typeof(PackIconKind), typeof(PackIcon),
                new PropertyMetadata(PackIconKind.Account, (d, e) => ((PackIcon)d).simbolo.Text = simboloDe((PackIconKind)e.NewValue)));

        private readonly TextBlock simbolo = new TextBlock { FontFamily = new FontFamily("Segoe UI Symbol"), FontSize = 16, Text = simboloDe(PackIconKind.Account) };

        public PackIcon()
        {
            Child = simbolo;
        }

        public PackIconKind Kind
        {
            get { return (PackIconKind)GetValue(KindProperty); }
            set { SetValue(KindProperty, value); }
        }

        private static string simboloDe(PackIconKind tipo)
        {
            switch (tipo)
            {
                case PackIconKind.Account: return "\U0001F464";
                case PackIconKind.ArrowLeft: return "\u2190";
                case PackIconKind.ArrowRight: return "\u2192";
                case PackIconKind.Cancel: return "\u2298";
                case PackIconKind.Cash: return "\U0001F4B5";
                case PackIconKind.CashPlus: return "\U0001F4B0";
                case PackIconKind.ChevronLeft: return "\u2039";
                case PackIconKind.ChevronRight: return "\u203A";
                case PackIconKind.Close: return "\u2715";
                case PackIconKind.Cog:
                case PackIconKind.Settings: return "\u2699";
                case PackIconKind.ContentSave: return "\U0001F4BE";
                case PackIconKind.CreditCard: return "\U0001F4B3";
                case PackIconKind.Delete: return "\U0001F5D1";
                case PackIconKind.Email: return "\u2709";
                case PackIconKind.Export: return "\u21EA";
                case PackIconKind.Eye: return "\U0001F441";
                case PackIconKind.FileImport:
                case PackIconKind.Import: return "\U0001F4E5";
                case PackIconKind.FolderOpen: return "\U0001F4C2";
                case PackIconKind.Home: return "\u2302";
                case PackIconKind.Lan: return "\U0001F5A7";
                case PackIconKind.Magnify: return "\U0001F50D";
                case PackIconKind.Minus: return "\u2212";
                case PackIconKind.PageFirst: return "\u23EE";
                case PackIconKind.PageLast: return "\u23ED";
                case PackIconKind.Pencil: return "\u270E";
                case PackIconKind.Plus: return "+";
                case PackIconKind.Printer: return "\U0001F5A8";
                case PackIconKind.Scale: return "\u2696";
                default: return "\u27F3";
            }
        }
    }
}
