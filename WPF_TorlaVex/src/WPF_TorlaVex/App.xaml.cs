/*
 * Holds the application's process-wide state as static properties that any window can read or set
 * without passing objects around. App keeps the session: user, company, permissions, open
 * documents, dialog results and a logger. staticEfTerminales and staticEfUsuarios hold terminal
 * and user identifiers the same way. clsComun.conexion builds connection settings from the
 * application configuration file, tagged with a company id.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows;
using NLog;
using System.Xml.Serialization;
using System.Xml.Schema;
using libOpravy;
using System.Security;
using Microsoft.Win32;
using System.Management;
using System.Net.Http;
using Newtonsoft.Json;
using libTimbradoSelvenix;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Net.Http.Headers;
using System.Text.Json.Serialization;
using System.Text.Json;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {

        /// <summary>
        /// Until it is first assigned this holds DateTime.MinValue, the default for a DateTime
        /// auto-property with no initializer.
        /// </summary>
        public static DateTime SessionTiempoUltimoPresionado { get; set; }
        public static string impresoraSesion { get; set; } = string.Empty;
        public static string SessionNumeroVersion { get; set; } = "v1.09 - 18 Feb 2023";
        /// <summary>
        /// The verbatim literal keeps its line breaks and leading spaces, so the indentation here
        /// appears in the text exactly as written.
        /// </summary>
        public static string SessionDetallesVersion { get; set; } = @"
        - Se cambia la forma en que se guardan las configuraciones
        - Se muestra la busqueda de articulos maximizada
        - Se usa el numero de serie de la tarjeta madre para registrar la terminal
        - Se toma la configuracion de sincronizar todos los datos al importar articulos desde excel
        - Para determinar si actualiza todos los datos tambien en web
        - Se corrige el horario de sincronizacion de documentos
        - Se corrigen detalles visuales en la ventanda documentos
        - Se registra la fecha de modificación con precision de milisegundos
        - Se muestra el numero de versión y el control de cambios
        - Se deja un solo botón para sincronizar los datos
        
        - ";
        /// <summary>
        /// Both dialog properties start empty, so an empty value means nothing has been stored
        /// since startup or the last reset.
        /// </summary>
        public static string SessionBotonDialogo { get; set; } = string.Empty;
        /// <summary>
        /// Starts with one default modConexiones, so element 0 exists even before any connection
        /// data is loaded.
        /// </summary>
        public static List<modConexiones> SessionConexiones { get; set; } = new List<modConexiones>() { new modConexiones() };
        public static string SessionContrasena { get; set; } = string.Empty;
        public static string SessionContrasenaActual { get; set; } = string.Empty;
        public static string SessionDireccionMac { get; set; } = string.Empty;
        public static string SessionIdEmpresa { get; set; } = string.Empty;
        public static modSesion SessionModeloSesion { get; set; } = new modSesion();
        public static string SessionNombreEmpresa { get; set; } = string.Empty;
        public static string SessionNombreEquipo { get; set; } = string.Empty;
        public static string SessionResultadoDialogo { get; set; } = string.Empty;
        public static List<string> SessionRutasApi { get; set; } = new List<string>();
        public static string SessionUsuario { get; set; } = string.Empty;
        public static string SessionUsuarioActual { get; set; } = string.Empty;
        public static string SessionUsuarioRegistrado { get; set; } = string.Empty;
        public static string SessionDirectorioDatos { get; set; } = string.Empty;
        public static string SessionNumeroLicencia { get; set; } = string.Empty;
        public static efPermisos SessionPermisosUsuarioActual { get; set; } = new efPermisos();

        public static List<efDocumento> SessionDocumentosActuales { get; set; } = new List<efDocumento>();

        /// <summary>
        /// GetCurrentClassLogger names the logger after the enclosing class, App, so NLog rules for
        /// that name decide where these messages go.
        /// </summary>
        public static Logger SessionLoger = LogManager.GetCurrentClassLogger();

        //variables globales
        public static bool SessionSeUsoLector { get; set; } = false;
        /// <summary>
        /// Like the other string properties it starts empty rather than null, so it can be compared
        /// or concatenated without a null check.
        /// </summary>
        public static string SessionIdCaja { get; set; } = string.Empty;



    }
    /// <summary>
    /// The constructor does nothing and every member is static, so creating an instance adds no
    /// state; the values are shared by the whole process.
    /// </summary>
    public class staticEfTerminales
    {
        public staticEfTerminales()
        {
        }
        public static string IdTerminal { get; set; } = string.Empty;
        public static string MacTerminal { get; set; } = string.Empty;
        public static string NombreTerminal { get; set; } = string.Empty;


    }
    /// <summary>
    /// Every member is static, so the values are shared by the whole process and an instance adds
    /// no state.
    /// </summary>
    public class staticEfUsuarios
    {
        public staticEfUsuarios()
        {
        }
        public static string contrasena { get; set; } = string.Empty;


        public static string idEmpresa { get; set; } = string.Empty;
        /// <summary>
        /// Unlike the other identifiers this one is pre-filled, so it has a value even if never
        /// assigned.
        /// </summary>
        public static string idSucursal { get; set; } = "000001";
        public static string idTerminal { get; set; } = string.Empty;

        public static string usuario { get; set; } = string.Empty;


    }
    static class clsComun
    {

        /// <summary>
        /// Reads four named entries from the config file and returns a list holding exactly one
        /// modConexiones with them and the given company id, which defaults to empty. If an entry
        /// is missing, the indexer returns null and ToString throws a NullReferenceException.
        /// </summary>
        public static List<modConexiones> conexion(string idEmpresa = "")
        {
            List<modConexiones> nuevaConexion = new List<modConexiones>();

            string conMaster = ConfigurationManager.ConnectionStrings["conMaster"].ToString();
            string conAdmin = ConfigurationManager.ConnectionStrings["conAdmin"].ToString();
            string conUsuario = ConfigurationManager.ConnectionStrings["conUsuario"].ToString();
            string Prefijo = ConfigurationManager.ConnectionStrings["prefijo"].ToString();

            nuevaConexion.Add(new modConexiones { Master = conMaster, Admin = conAdmin, Usuario = conUsuario, Prefijo= Prefijo, IdEmpresa = idEmpresa });
            return nuevaConexion;
        }
    }
}
