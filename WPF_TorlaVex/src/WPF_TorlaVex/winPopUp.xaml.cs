using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using NLog;
using MaterialDesignThemes.Wpf;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for winPopUp.xaml
    /// </summary>
    public partial class winPopUp : Window
    {
        Logger logger = LogManager.GetCurrentClassLogger();
        private List<ventana> ventanas = new List<ventana>();
        static Snackbar snackBar;

        //Para validar si iniciaron los controles en caso de cargar configuraciones cuando se abren los popups
        private bool inicializandoConfiguraciones = false;

        public bool aceptado = false;

        public string tituloVentanaAnterior = "";
        public string tituloVentanaActual = "";

        public winPopUp(string nombreBoton = "ACEPTAR")
        {
            InitializeComponent();
            // InitializeComponent must run first, because the accept button's TextBlock content is
            // used by the next call.
            inicializarValores(nombreBoton);
            //Ahora solo cierra cuando se oprime la tecla  esc
            this.PreviewKeyDown += cerrarPopUp;
        }
        
        void cerrarPopUp(object sender, KeyEventArgs e)
        {
            dirLibrerias.clsHelpersWpf.escParaCerrar(sender, e);
        }

        #region Codigo propio
        public void manejoError(Exception ex, object sender, RoutedEventArgs e = null, string prefijoMensaje = "", string sufijoMensaje = "")
        {
            // The inner message is placed before the outer one with no separator, e.g. "B" inner
            // and "A" outer give "BA".
            string mensajeError = ex.Message;
            //Saber si hay una excepcion interna
            if (ex.InnerException != null)
                mensajeError = ex.InnerException.Message + mensajeError;
            //Mostrar el mensaje
            mostrarSnackBar(prefijoMensaje + mensajeError + sufijoMensaje);
            //Escribir mensaje LOGGER, excepcion
            mensajeError = mensajeError + " - " + sender.ToString() + "_" + e?.RoutedEvent.Name;
            // Only the message and sender/event name are logged, not the stack trace. A null
            // sender would throw here, after the snackbar was already shown; without e the event
            // name is left out.
            logger.Error(mensajeError);
        }

        /// <summary>
        /// Función para mostrar los mensajes de snackbar
        /// </summary>
        /// <param name="Mensaje">Mensaje a mostrar en el snackbar</param>
        public void mostrarSnackBar(string Mensaje)
        {
            // Failures while queueing are swallowed so that showing a message never throws out of
            // an error handler.
            try
            {
                this.snackBarGeneral.MessageQueue.Enqueue(Mensaje);
                // The static field keeps the last window that showed a message, shared across all
                // instances.
                snackBar = this.snackBarGeneral;
            }
            catch
            {
            }
        }
        #endregion

        #region Manejo de ventanas
        public void eliminarVentana(string titulo)
        {
            foreach (ventana ven in ventanas)
            {
                if (ven.titulo == titulo)
                {
                    // Breaking right after Remove is required: continuing the foreach over a list
                    // it just changed would throw. Only the first view with this title is removed.
                    ventanas.Remove(ven);
                    break;
                }
            }
        }
        public void actualizarVentana(string titulo, object contenidoNuevo)
        {
            foreach (ventana ven in ventanas)
            {
                if (ven.titulo == titulo)
                {
                    // Every view with a matching title is updated and shown in turn, so with
                    // duplicate titles the last match ends up on screen. With no match nothing
                    // changes.
                    ven.contenido = contenidoNuevo;
                    this.gridCuerpo.Children.Clear();
                    this.gridCuerpo.Children.Add((UIElement)ven.contenido);
                    
                    tituloVentanaAnterior = tituloVentanaActual;
                    tituloVentanaActual = titulo;
                    this.lblTitulo.Text = titulo;
                }
            }
        }
        /// <summary>
        /// Titles are not checked for uniqueness; calling this twice with one title adds two
        /// entries, and lookups then find the first.
        /// </summary>
        public void crearVentana(string titulo, object contenido)
        {
            //Limpiar el grid cuerpo, donde se cargan las ventanas de navegación
            this.gridCuerpo.Children.Clear();
            //Agregarle el contenido
            this.gridCuerpo.Children.Add((UIElement)contenido);

            // The previous title is kept before overwriting, so one step of history is available
            // to callers.
            tituloVentanaAnterior = tituloVentanaActual;
            tituloVentanaActual = titulo;
            this.lblTitulo.Text = titulo;

            ventana ven = new ventana();
            ven.titulo = titulo;
            ven.contenido = contenido;
            ventanas.Add(ven);

        }
        /// <summary>
        /// Besides checking, a match is also shown and becomes the active title, so the call has
        /// side effects when it returns true.
        /// </summary>
        public bool existeVentana(string titulo)
        {
            foreach (ventana ven in ventanas)
            {
                if (ven.titulo == titulo)
                {
                    //Limpiar el grid cuerpo, donde se cargan las ventanas de navegación
                    this.gridCuerpo.Children.Clear();
                    //Agregarle el contenido
                    this.gridCuerpo.Children.Add((UIElement)ven.contenido);

                    tituloVentanaAnterior = tituloVentanaActual;
                    tituloVentanaActual = titulo;
                    this.lblTitulo.Text = titulo;

                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Inicializacion del padre
        private void inicializarValores(string nombreBoton)
        {
            

            //Cargar configuraciones del cliente, como inicializacion de controles
            inicializarConfiguraciones();


            ((TextBlock)btnAceptar.Content).Inlines.Clear();
            ((TextBlock)btnAceptar.Content).Inlines.Add(new Run(nombreBoton) { Foreground = Brushes.White });

        }
        private void inicializarConfiguraciones()
        {
            //Esta variable bloquea el uso de las configurciones, para que no se disparen los eventos por las inicializaciones de controles
            this.inicializandoConfiguraciones = true;

            //Despues de cargar todo lo quitamos
            this.inicializandoConfiguraciones = false;
        }

        //Guardar la variable de configuracion que se cambió
        void guardarConfiguracion(string nombreConfiguracion)
        {
            //Valida que inicializo los valores and evitar errores por la carga de configuracones y el llenado de comboboxes
            if (this.inicializandoConfiguraciones)
            {
                return;
            }

        }
        #endregion
        #region Eventos

        public void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            if (tituloVentanaActual == "vistaImpresion" || tituloVentanaActual == "Cliente nuevo" || tituloVentanaActual == "Editar Cliente" || tituloVentanaActual == "Datos fiscales" )
            {
                // Close runs before the flag is set, so handlers that react while the window
                // closes still see aceptado as false; the caller reads it only after Close
                // returns.
                this.Close();
                aceptado = true;
            }
        }
        public void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // While "Corte de caja" is active the cancel button does not close the window, but
            // App.SessionBotonDialogo is still set to "Cancelar".
            if (tituloVentanaActual != "Corte de caja")
                this.Close();

            App.SessionBotonDialogo = "Cancelar";
            if (tituloVentanaActual == "Facturando...")
                aceptado = false;
        }
        #endregion



    }
    public class ventana
    {
        public string titulo { get; set; }
        public object contenido { get; set; }

    }
}
