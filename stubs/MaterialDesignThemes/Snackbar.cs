// Stand-in for the MaterialDesignThemes package (not served here): a Snackbar shows, one after the
// other and for a few seconds each, the messages put in its SnackbarMessageQueue from any thread;
// {materialDesign:MessageQueue} gives a new queue.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

namespace MaterialDesignThemes.Wpf
{
    [ContentProperty(nameof(Message))]
    public class Snackbar : Control
    {
        #region Propiedades
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register(nameof(Message), typeof(SnackbarMessage), typeof(Snackbar));

        public static readonly DependencyProperty MessageQueueProperty =
            DependencyProperty.Register(nameof(MessageQueue), typeof(SnackbarMessageQueue), typeof(Snackbar),
                new PropertyMetadata(null, (d, e) => ((SnackbarMessageQueue)e.NewValue)?.emparejar((Snackbar)d)));

        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register(nameof(IsActive), typeof(bool), typeof(Snackbar));

        public SnackbarMessage Message
        {
            get { return (SnackbarMessage)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public SnackbarMessageQueue MessageQueue
        {
            get { return (SnackbarMessageQueue)GetValue(MessageQueueProperty); }
            set { SetValue(MessageQueueProperty, value); }
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }
        #endregion

        static Snackbar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Snackbar), new FrameworkPropertyMetadata(typeof(Snackbar)));
        }
    }

    public class SnackbarMessage : ContentControl
    {
        public static readonly DependencyProperty ActionContentProperty =
            DependencyProperty.Register(nameof(ActionContent), typeof(object), typeof(SnackbarMessage));

        public static readonly RoutedEvent ActionClickEvent =
            EventManager.RegisterRoutedEvent(nameof(ActionClick), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SnackbarMessage));

        static SnackbarMessage()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SnackbarMessage), new FrameworkPropertyMetadata(typeof(SnackbarMessage)));
        }

        public object ActionContent
        {
            get { return GetValue(ActionContentProperty); }
            set { SetValue(ActionContentProperty, value); }
        }

        public event RoutedEventHandler ActionClick
        {
            add { AddHandler(ActionClickEvent, value); }
            remove { RemoveHandler(ActionClickEvent, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_Accion") is Button accion)
            {
                accion.Click += (s, e) => RaiseEvent(new RoutedEventArgs(ActionClickEvent, this));
            }
        }
    }

    public class SnackbarMessageQueue
    {
        private readonly TimeSpan duracion;
        private readonly Queue<object> pendientes = new Queue<object>();
        private Snackbar snackbar;
        private bool mostrando;

        public SnackbarMessageQueue() : this(TimeSpan.FromSeconds(3))
        {
        }

        public SnackbarMessageQueue(TimeSpan messageDuration)
        {
            duracion = messageDuration;
        }

        public void Enqueue(object content)
        {
            Snackbar destino;
            lock (pendientes)
            {
                pendientes.Enqueue(content);
                destino = snackbar;
            }
            destino?.Dispatcher.BeginInvoke(new Action(mostrarSiguiente));
        }

        internal void emparejar(Snackbar nuevo)
        {
            lock (pendientes)
            {
                snackbar = nuevo;
            }
            nuevo.Dispatcher.BeginInvoke(new Action(mostrarSiguiente));
        }

        /// <summary>
        /// Runs on the Snackbar's thread: shows the next message, then hides it after the duration.
        /// </summary>
        private void mostrarSiguiente()
        {
            object contenido;
            lock (pendientes)
            {
                if (mostrando || pendientes.Count == 0)
                {
                    return;
                }
                contenido = pendientes.Dequeue();
                mostrando = true;
            }
            Snackbar actual = snackbar;
            if (actual.Message == null)
            {
                actual.Message = new SnackbarMessage();
            }
            actual.Message.Content = contenido;
            actual.IsActive = true;
            DispatcherTimer temporizador = new DispatcherTimer(DispatcherPriority.Normal, actual.Dispatcher) { Interval = duracion };
            temporizador.Tick += (s, e) =>
            {
                temporizador.Stop();
                actual.IsActive = false;
                lock (pendientes)
                {
                    mostrando = false;
                }
                mostrarSiguiente();
            };
            temporizador.Start();
        }
    }

    public class MessageQueueExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new SnackbarMessageQueue();
        }
    }
}
