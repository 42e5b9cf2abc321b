using System;
using System.Windows;
using System.Windows.Controls;

using libOpravy;
using System.Threading.Tasks;
using System.Net.WebSockets;


namespace WPF_TorlaVex
{
    public partial class ucRegistroTerminal : UserControl
    {
        // Variables
        readonly winIniciarSesion winPadre;

        /* **********************************************************************
           <summary>
              Documento: Registro de Terminales
              Descripcion: Este es la ventana de registro de terminales
              Fecha creacion: 14/05/2023 07:12:25 PM
           </summary>
        ********************************************************************** */
        public ucRegistroTerminal(winIniciarSesion winPadre)
        {
            InitializeComponent();

            // Inicializar
            txtNombreTerminal.Text = App.SessionNombreEquipo;
            txtMAC.Text = App.SessionDireccionMac;

            // The proposed Id is the first 6 characters of a new GUID string. It stays editable in
            // the text box until Aceptar.
            txtIdTerminal.Text = clsHelpers.crearGUID().Substring(0, 6);

            this.winPadre = winPadre;
        }

        /* **********************************************************************
           <summary>
              Metodo para el enveto del boton
              Parametros:
              sender = valor del objeto que dispara el evento
              e = argumentos del evento
           </summary>
        ********************************************************************** */
        private async void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The loading window is hidden on both the success and the error path, so a failed
                // registration does not leave it showing.
                winPadre.mostrarVentanaCarga();
                await aceptar();
                winPadre.ocultarVentanaCarga();
            }
            catch (Exception err)
            {
                winPadre.ocultarVentanaCarga();
                // This overwrites the success text that aceptar sets before the download and
                // window steps. A failure at any later step then reports an error.
                App.SessionResultadoDialogo = "Error al registrar terminal";
                winPadre.manejoError(err, sender, e);
            }
        }

        /* **********************************************************************
           <summary>
              Metodo para el enveto del boton
              Parametros:
              sender = valor del objeto que dispara el evento
              e = argumentos del evento
           </summary>
        ********************************************************************** */
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            App.SessionBotonDialogo = "Cancelar";
        }

        /* **********************************************************************
           <summary>
              Metodo para procesar mensaje del boton aceptar
              ** ACEPTAR **
              Registra la terminal en el servidor, realiza la descarga inicial
              de documentos y abre la ventana principal
           </summary>
        ********************************************************************** */
        private async Task aceptar()
        {
            // Obtener valores del registro
            staticEfTerminales.IdTerminal = txtIdTerminal.Text;
            // The static terminal values are written first; the efTerminales instance below is
            // copied from them.
            staticEfTerminales.NombreTerminal = txtNombreTerminal.Text;
            staticEfTerminales.MacTerminal = txtMAC.Text;

            // Cerrar dialogo
            App.SessionBotonDialogo = "Aceptar";
            
            efTerminales terminal = new efTerminales();
            terminal.Id = staticEfTerminales.IdTerminal;
            terminal.Nombre = staticEfTerminales.NombreTerminal;
            terminal.MacAdress = staticEfTerminales.MacTerminal;
            terminal.NumeroLicencia = App.SessionNumeroLicencia;

            // NUEVO - Obtener token y registrar terminal
            clsRegistro registro = new clsRegistro();
            // The token is requested with empty user and password. Only the license number
            // identifies this request.
            string token = await registro.obtenerTokenAsync("", "", App.SessionNumeroLicencia);
            string mensaje = await registro.registrarTerminalAsync(token, terminal);
           
            // Mensaje de resultado y descarga inicial de documentos
            App.SessionResultadoDialogo = "Terminal registrada correctamente";
            // The Progress is created on the UI thread, so each mostrarSnackBar callback is posted
            // back to that thread.
            Progress<string> reportarProgreso = new Progress<string>(winPadre.mostrarSnackBar);
            clsDocumentos<efDocumento> documentos
                = new clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
            // The initial download runs on a background task, after the awaited calls, before the
            // main window is created.
            bool descargados = await Task.Run(() => documentos.descargaInicial(App.SessionRutasApi, reportarProgreso));

            // Abrir ventana principal
            winPrincipal ventanaPrincipal = new winPrincipal();
            // The main window is shown before winPadre is closed, so at least one window stays
            // open throughout.
            ventanaPrincipal.Show();
            winPadre.Close();
        }

        /* **********************************************************************
           <summary>
              Metodo para el enveto del boton
              Parametros:
              sender = valor del objeto que dispara el evento
              e = argumentos del evento
           </summary>
        ********************************************************************** */
        private void btnRegresar_Click(object sender, RoutedEventArgs e)
        {
            winPadre.cargarucIniciarSesion();
        }
    }
}
