using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Media;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Drawing.Printing;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using libOpravy;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;
using WPF_TorlaVex;

namespace dirLibrerias
{
    /// <summary>
    /// Ayudas del programa WPF: la sesion que se arma antes de iniciar sesion (conexiones,
    /// direcciones del servidor, carpeta de datos, identidad de la terminal), filtros de teclado,
    /// tablas, impresoras, puertos serie y archivos.
    /// </summary>
    public static class clsHelpersWpf
    {
        #region Sesion
        /// <summary>
        /// Las conexiones de App.config (encriptadas, como las guarda el programa) para la empresa
        /// dada.
        /// </summary>
        public static void cargarListaConexionesBaseDatos(string idEmpresa)
        {
            App.SessionConexiones = clsComun.conexion(idEmpresa);
        }

        /// <summary>
        /// Las direcciones del servidor web del ajuste rutasApi de App.config, separadas por ';'.
        /// </summary>
        public static void cargarListaUrlApi()
        {
            App.SessionRutasApi = (ConfigurationManager.AppSettings["rutasApi"] ?? "")
                .Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
        }

        /// <summary>
        /// Crea la carpeta de datos (directorioDatos de App.config, relativa a la carpeta del
        /// programa) y la deja, terminada en separador, en App.SessionDirectorioDatos y como
        /// |DataDirectory| de las cadenas de conexion.
        /// </summary>
        public static void crearDirectorioArchivos()
        {
            string directorio = Path.GetFullPath(ConfigurationManager.ConnectionStrings["directorioDatos"].ToString(), AppContext.BaseDirectory);
            directorio = Path.TrimEndingDirectorySeparator(directorio) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(directorio);
            App.SessionDirectorioDatos = directorio;
            AppDomain.CurrentDomain.SetData("DataDirectory", directorio);
        }

        /// <summary>
        /// Identifica la terminal por el numero de serie de la tarjeta madre (la direccion fisica de
        /// la primera red activa si no lo tiene) y guarda tambien el nombre del equipo.
        /// </summary>
        public static string cargarMacAdress()
        {
            string identificador = string.Empty;
            using (ManagementObjectSearcher consulta = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BaseBoard"))
                foreach (ManagementBaseObject tarjeta in consulta.Get())
                    identificador = Convert.ToString(tarjeta["SerialNumber"])?.Trim() ?? string.Empty;
            if (identificador == string.Empty)
                identificador = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(red => red.OperationalStatus == OperationalStatus.Up && red.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(red => red.GetPhysicalAddress().ToString()).FirstOrDefault() ?? string.Empty;
            App.SessionDireccionMac = identificador;
            App.SessionNombreEquipo = Environment.MachineName;
            return identificador;
        }

        /// <summary>
        /// Pone al dia la base de la empresa y sucursal de la sesion (reportes, validaciones y
        /// datos iniciales). La sucursal es la del modelo de sesion; si no trae, la sucursal actual
        /// del programa (staticEfUsuarios.idSucursal).
        /// </summary>
        public static void actualizarReportes()
        {
            string sucursal = string.IsNullOrEmpty(App.SessionModeloSesion.IdSucursal) ? staticEfUsuarios.idSucursal : App.SessionModeloSesion.IdSucursal;
            clsADActualizaciones.actualizarBaseEmpresa(App.SessionConexiones, App.SessionModeloSesion, sucursal);
        }

        /// <summary>
        /// Lanza una excepcion con el primer dato que falta o no es valido del registro de empresa.
        /// </summary>
        public static void verificarFormularioRegistro(modRegistroEmpresaNueva empresa)
        {
            if (string.IsNullOrWhiteSpace(empresa.NombreComercial)) throw new Exception("Captura el nombre comercial");
            if (!MailAddress.TryCreate(empresa.Correo, out _)) throw new Exception("Captura un correo electronico valido");
            if (string.IsNullOrWhiteSpace(empresa.Telefono)) throw new Exception("Captura el telefono");
            if (string.IsNullOrWhiteSpace(empresa.Usuario)) throw new Exception("Captura el usuario");
            if (string.IsNullOrEmpty(empresa.Contrasena)) throw new Exception("Captura la contraseña");
        }
        #endregion

        #region Teclado
        /// <summary>
        /// Verdadero (la tecla se descarta) cuando el texto de la caja dejaria de ser un numero
        /// con punto decimal.
        /// </summary>
        public static bool esNumerico(object sender, TextCompositionEventArgs e)
        {
            string texto = e.Text;
            if (sender is TextBox caja)
                texto = caja.Text.Remove(caja.SelectionStart, caja.SelectionLength).Insert(caja.SelectionStart, e.Text);
            return !Regex.IsMatch(texto, @"^\d*\.?\d*$");
        }

        /// <summary>
        /// Verdadero (la tecla se descarta) cuando lo escrito no son solo digitos.
        /// </summary>
        public static bool esEntero(TextCompositionEventArgs e)
        {
            return !e.Text.All(char.IsDigit);
        }

        public static void escParaCerrar(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                Window.GetWindow((DependencyObject)sender)?.Close();
        }

        /// <summary>
        /// Pasa el foco al siguiente control.
        /// </summary>
        public static void tabulacion(KeyEventArgs e)
        {
            if (Keyboard.FocusedElement is UIElement elemento)
                elemento.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            e.Handled = true;
        }

        /// <summary>
        /// La rueda del raton desplaza el ScrollViewer que recibe el evento.
        /// </summary>
        public static void ponerScroll(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer desplazamiento = (ScrollViewer)sender;
            desplazamiento.ScrollToVerticalOffset(desplazamiento.VerticalOffset - e.Delta);
            e.Handled = true;
        }
        #endregion

        #region Tablas
        /// <summary>
        /// Verdadero cuando el clic fue sobre una celda, no sobre un encabezado o espacio vacio.
        /// </summary>
        public static bool esCeldaDataGrid(MouseButtonEventArgs e)
        {
            DependencyObject origen = e.OriginalSource as DependencyObject;
            while (origen != null && !(origen is Control))
                origen = origen is Visual || origen is Visual3D ? VisualTreeHelper.GetParent(origen) : LogicalTreeHelper.GetParent(origen);
            return origen is DataGridCell;
        }

        /// <summary>
        /// El Id de cada fila seleccionada, en el orden de la seleccion.
        /// </summary>
        public static List<string> idsSeleccionados(DataGrid tabla)
        {
            return tabla.SelectedItems.OfType<IDataRecord>().Select(fila => Convert.ToString(fila["Id"])).ToList();
        }

        /// <summary>
        /// Las filas de la tabla cuyo Id esta seleccionado en la cuadricula, en el orden de la
        /// seleccion.
        /// </summary>
        public static DataTable datosdesglose(DataGrid tabla, DataTable datos)
        {
            DataTable resultado = datos.Clone();
            foreach (string id in idsSeleccionados(tabla))
                foreach (DataRow fila in datos.Rows)
                    if (Convert.ToString(fila["Id"]) == id)
                        resultado.ImportRow(fila);
            return resultado;
        }

        /// <summary>
        /// Importes con dos decimales y fechas como dia/mes/año en las columnas generadas.
        /// </summary>
        public static void formatoColumnas(DataGridAutoGeneratingColumnEventArgs e)
        {
            if (!(e.Column is DataGridBoundColumn columna) || !(columna.Binding is Binding enlace))
                return;
            Type tipo = Nullable.GetUnderlyingType(e.PropertyType) ?? e.PropertyType;
            if (tipo == typeof(decimal) || tipo == typeof(double) || tipo == typeof(float))
                enlace.StringFormat = "N2";
            else if (tipo == typeof(DateTime))
                enlace.StringFormat = "dd/MM/yyyy HH:mm";
        }

        /// <summary>
        /// Renglon que se agrega a la descripcion extensa de un articulo por cada modificador.
        /// </summary>
        public static string cadenaModificadores(string descripcion)
        {
            return Environment.NewLine + "+ " + descripcion;
        }
        #endregion

        #region Dispositivos
        public static string nombreImpresoraPredeterminada()
        {
            return new PrinterSettings().PrinterName;
        }

        /// <summary>
        /// La impresora que el usuario elige; vacio si cancela.
        /// </summary>
        public static string seleccionarImpresora()
        {
            PrintDialog dialogo = new PrintDialog();
            return dialogo.ShowDialog() == true ? dialogo.PrintQueue.FullName : string.Empty;
        }

        public static string[] obtenerPuertosDisponibles()
        {
            return SerialPort.GetPortNames();
        }

        public static bool IsWebView2Installed()
        {
            try
            {
                return CoreWebView2Environment.GetAvailableBrowserVersionString() != null;
            }
            catch (WebView2RuntimeNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Tarea que termina cuando el navegador acaba la siguiente navegacion; se pide antes de
        /// navegar para no perder el evento.
        /// </summary>
        public static Task esperarNavegacion(Microsoft.Web.WebView2.Wpf.WebView2 navegador)
        {
            TaskCompletionSource<bool> navegacion = new TaskCompletionSource<bool>();
            EventHandler<CoreWebView2NavigationCompletedEventArgs> alCompletar = null;
            alCompletar = (s, e) =>
            {
                navegador.NavigationCompleted -= alCompletar;
                navegacion.TrySetResult(e.IsSuccess);
            };
            navegador.NavigationCompleted += alCompletar;
            return navegacion.Task;
        }

        public static void sonidoBeep()
        {
            SystemSounds.Beep.Play();
        }

        public static void sonidoHand()
        {
            SystemSounds.Hand.Play();
        }
        #endregion

        #region Archivos
        /// <summary>
        /// El archivo que el usuario elige, empezando en la ruta dada y con la extension dada; la
        /// misma ruta si cancela.
        /// </summary>
        public static string abrirDirectorio(string ruta, enumExtensionesArchivo extension)
        {
            string patron = "*." + extension.ToString().ToLower() + "*";
            OpenFileDialog dialogo = new OpenFileDialog { Filter = extension + " (" + patron + ")|" + patron };
            if (!string.IsNullOrEmpty(ruta))
            {
                dialogo.InitialDirectory = Path.GetDirectoryName(ruta);
                dialogo.FileName = Path.GetFileName(ruta);
            }
            return dialogo.ShowDialog() == true ? dialogo.FileName : ruta;
        }

        /// <summary>
        /// Copia el archivo a la carpeta de datos (el original puede estar abierto por otro
        /// programa) y regresa la ruta de la copia.
        /// </summary>
        public static string copiarArchivo(string ruta)
        {
            string copia = Path.Combine(App.SessionDirectorioDatos, Path.GetFileName(ruta));
            File.Copy(ruta, copia, true);
            return copia;
        }

        public static void copiarArchivoPortapapeles(string ruta)
        {
            Clipboard.SetFileDropList(new StringCollection { ruta });
        }

        /// <summary>
        /// Ejecuta la funcion en un hilo STA (el portapapeles lo requiere) y regresa su resultado.
        /// </summary>
        public static Task<T> iniciarTareaSTA<T>(Func<T> funcion)
        {
            TaskCompletionSource<T> tarea = new TaskCompletionSource<T>();
            Thread hilo = new Thread(() =>
            {
                try
                {
                    tarea.SetResult(funcion());
                }
                catch (Exception ex)
                {
                    tarea.SetException(ex);
                }
            });
            hilo.SetApartmentState(ApartmentState.STA);
            hilo.Start();
            return tarea.Task;
        }
        #endregion
    }
}
