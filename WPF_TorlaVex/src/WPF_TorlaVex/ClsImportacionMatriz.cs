using System;
using libOpravy;
using Newtonsoft.Json;
using NLog;
using System.Windows.Controls;
using System.Windows;
namespace WPF_TorlaVex
{
    /// <summary>
    /// Downloads catalogue tables from head office using a fresh login token together with the last
    /// stored token.
    /// </summary>
    class clsImportacionMatriz
    {
        private modSesion _sesion;
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private clsRegistro registro = new clsRegistro();

        public clsImportacionMatriz(modSesion sesion)
        {
            _sesion = sesion;
            
        }

        /// <summary>
        /// Importa los artículos desde la matriz.
        /// </summary>
        /// <param name="nombreTabla">  Nombre de la tabla a importar. </param>
        /// <returns></returns>
        public string actualizarArticulosMatriz(string nombreTabla)
        {
            
            try
            {
                
                libOpravy.clsClienteApi<libOpravy.efArticulos> clienteApi = new libOpravy.clsClienteApi<efArticulos>(App.SessionRutasApi);
                string token = obtenerToken(_sesion.Usuario, _sesion.Contrasena, "");
                string ultimoToken = registro.obtenerUltimoToken("", "");
                string resultado = clienteApi.descargarDesdeEmpresa(ultimoToken,token,  nombreTabla);
                return resultado;
            }
            catch (Exception ex)
            {
                logger.Error("Error al importar artículos desde sucursal", ex.Message);
                return "false";
            }
        }

        /// <summary>
        /// Obtiene el token de autenticación enviando las credenciales de usuario al servidor.
        /// </summary>
        /// <param name="usuario">  Id del usuario. </param>
        /// <param name="contrasena">   Contraseña del usuario. </param>
        /// <returns>   EL token de autenticación.</returns>
        public string obtenerToken(string usuario, string contrasena, string numeroLicencia = "")
        {

            string token = string.Empty;
            libOpravy.clsClienteApi<libOpravy.efUsuarios> clienteApi = new libOpravy.clsClienteApi<efUsuarios>(App.SessionRutasApi);
            token = clienteApi.obtenerToken(usuario, contrasena,numeroLicencia);

            return token;
        }

    }
}
