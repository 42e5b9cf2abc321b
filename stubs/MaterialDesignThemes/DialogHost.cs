// Stand-in for the MaterialDesignThemes package (not served here): DialogHost shows one dialog at a
// time over its content (a dimmed layer in its own template) and hands back the result given to
// CloseDialogCommand; a click on the dimmed layer closes it with no result.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public class DialogHost : ContentControl
    {
        #region Propiedades
        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand("CloseDialog", typeof(DialogHost));

        public static readonly DependencyProperty IdentifierProperty =
            DependencyProperty.Register(nameof(Identifier), typeof(object), typeof(DialogHost));

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(DialogHost));

        public static readonly DependencyProperty DialogContentProperty =
            DependencyProperty.Register(nameof(DialogContent), typeof(object), typeof(DialogHost));

        private static readonly List<DialogHost> hostsCargados = new List<DialogHost>();
        private TaskCompletionSource<object> resultado;

        public object Identifier
        {
            get { return GetValue(IdentifierProperty); }
            set { SetValue(IdentifierProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public object DialogContent
        {
            get { return GetValue(DialogContentProperty); }
            set { SetValue(DialogContentProperty, value); }
        }
        #endregion

        #region Metodos
        static DialogHost()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DialogHost), new FrameworkPropertyMetadata(typeof(DialogHost)));
        }

        public DialogHost()
        {
            CommandBindings.Add(new CommandBinding(CloseDialogCommand, (s, e) => cerrar(e.Parameter), (s, e) => e.CanExecute = IsOpen));
            Loaded += (s, e) => hostsCargados.Add(this);
            Unloaded += (s, e) => hostsCargados.Remove(this);
        }

        /// <summary>
        /// Shows the content in the loaded DialogHost whose Identifier equals the one given.
        /// </summary>
        public static Task<object> Show(object content, object dialogIdentifier)
        {
            List<DialogHost> hosts = hostsCargados.Where(h => Equals(h.Identifier, dialogIdentifier)).ToList();
            if (hosts.Count != 1)
            {
                throw new InvalidOperationException(hosts.Count == 0
                    ? "No hay un DialogHost cargado con el identificador " + dialogIdentifier + "."
                    : "Hay varios DialogHost cargados con el identificador " + dialogIdentifier + ".");
            }
            return hosts[0].mostrar(content);
        }

        internal Task<object> mostrar(object contenido)
        {
            if (IsOpen)
            {
                throw new InvalidOperationException("El DialogHost ya muestra un dialogo.");
            }
            resultado = new TaskCompletionSource<object>();
            DialogContent = contenido;
            IsOpen = true;
            return resultado.Task;
        }

        private void cerrar(object parametro)
        {
            if (!IsOpen)
            {
                return;
            }
            IsOpen = false;
            DialogContent = null;
            resultado.TrySetResult(parametro);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_Fondo") is UIElement fondo)
            {
                fondo.MouseLeftButtonDown += (s, e) => cerrar(null);
            }
        }
        #endregion
    }

    public static class DialogHostEx
    {
        /// <summary>
        /// Shows the content in the nearest DialogHost that holds the given element.
        /// </summary>
        public static Task<object> ShowDialog(this DependencyObject childDependencyObject, object content)
        {
            DependencyObject actual = childDependencyObject;
            while (actual != null && !(actual is DialogHost))
            {
                actual = (actual is Visual ? VisualTreeHelper.GetParent(actual) : null) ?? LogicalTreeHelper.GetParent(actual);
            }
            if (actual == null)
            {
                throw new InvalidOperationException("No se encontro el DialogHost que contiene al control.");
            }
            return ((DialogHost)actual).mostrar(content);
        }
    }
}
