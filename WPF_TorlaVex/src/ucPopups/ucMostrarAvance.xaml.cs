/*
 * Progress popup with a title header, a status label and a hidden Accept button. Callers report
 * each step through MostrarAccion, which shows the text and also logs it at Info level. The
 * parameterless constructor uses a fixed report title and a waiting message; the other constructor
 * shows the given title in both places.
 */
using System.Windows;
using System.Windows.Controls;
using WPF_TorlaVex;
using NLog;
using static System.Net.Mime.MediaTypeNames;


namespace ucPopups
{
    /// <summary>
    /// Lógica de interacción para ucMostrarAvance.xaml
    /// </summary>
    public partial class ucMostrarAvance : UserControl
    {
        /// <summary>
        /// One logger shared by every instance, named after this class.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
        public ucMostrarAvance()
        {
            InitializeComponent();
            this.InicializarValores();
        }
        public ucMostrarAvance(string titulo)
        {
            InitializeComponent();
            this.InicializarValores(titulo);
        }
        public void MostrarAccion(string progreso)
        {
            lblDescripcion.Content = progreso;
            logger.Info(progreso);
        }
        private void InicializarValores()
        {
            gridEncabezado.Children.Add(new ucTitulo("Ejecutando Reporte"));
            lblDescripcion.Content = "Espere.......";
            btnAceptar.Visibility = Visibility.Hidden;
        }
        private void InicializarValores(string titulo)
        {
            gridEncabezado.Children.Add(new ucTitulo(titulo));
            lblDescripcion.Content = titulo;
            btnAceptar.Visibility = Visibility.Hidden;
        }

        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
