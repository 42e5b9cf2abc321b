using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace libOpravy
{
    /// <summary>
    /// Cliente del servidor web: JSON sobre HTTP, con el token como bearer. Prueba cada direccion
    /// base de la lista en orden hasta que una contesta; regresa el texto de la respuesta tal cual.
    /// Una respuesta de error (403 al negar un token, una licencia o un registro) se lanza como
    /// excepcion con el codigo y el mensaje del servidor.
    /// </summary>
    public class clsClienteApi<T>
    {
        private static readonly HttpClient cliente = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        private readonly List<string> rutas;

        public clsClienteApi(List<string> rutas)
        {
            this.rutas = rutas;
        }

        #region Peticiones
        /// <summary>
        /// Envia la peticion a la primera direccion que contesta. Un error de red o de tiempo pasa
        /// a la siguiente direccion; una respuesta del servidor, aunque sea de error, es la final.
        /// </summary>
        internal string enviar(HttpMethod metodo, string recurso, string token, object cuerpo)
        {
            if (rutas == null || rutas.Count == 0) throw new Exception("No hay direcciones del servidor web configuradas");
            Exception ultimoError = null;
            foreach (string ruta in rutas)
            {
                using HttpRequestMessage peticion = new HttpRequestMessage(metodo, new Uri(new Uri(ruta.EndsWith("/") ? ruta : ruta + "/"), recurso));
                if (!string.IsNullOrEmpty(token)) peticion.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                if (cuerpo != null) peticion.Content = new StringContent(JsonSerializer.Serialize(cuerpo), Encoding.UTF8, "application/json");
                HttpResponseMessage respuesta;
                try
                {
                    respuesta = cliente.Send(peticion);
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
                {
                    ultimoError = ex;
                    continue;
                }
                using (respuesta)
                {
                    string texto = respuesta.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!respuesta.IsSuccessStatusCode)
                        throw new Exception((int)respuesta.StatusCode + " " + respuesta.ReasonPhrase + ": " + texto);
                    return texto;
                }
            }
            throw new Exception("No se pudo conectar con el servidor web: " + ultimoError.Message, ultimoError);
        }
        private static string segmento(string valor)
        {
            return Uri.EscapeDataString(valor ?? "");
        }
        #endregion

        #region Cuentas y licencias
        public string obtenerToken(string usuario, string contrasena, string numeroLicencia)
        {
            return enviar(HttpMethod.Post, "token", null, new { Usuario = usuario, Contrasena = contrasena, NumeroLicencia = numeroLicencia });
        }
        public string registrarEmpresa(string token, modRegistroEmpresaNueva empresa)
        {
            return enviar(HttpMethod.Post, "empresas", token, empresa);
        }
        public string registrarTerminal(string token, string idEmpresa, T terminal)
        {
            return enviar(HttpMethod.Post, "empresas/" + segmento(idEmpresa) + "/terminales", token, terminal);
        }
        public string registrarUsuario(string token, string idSucursal, T usuario)
        {
            return enviar(HttpMethod.Post, "sucursales/" + segmento(idSucursal) + "/usuarios", token, usuario);
        }
        public string crearLicenciaPrueba(string token, string correo)
        {
            return enviar(HttpMethod.Post, "licencias/prueba", token, new { Correo = correo });
        }
        internal string activarLicencia(string token, efLicencias licencia)
        {
            return enviar(HttpMethod.Post, "licencias/activacion", token, licencia);
        }
        public void cambiarContrasena(string token, string contrasenaAnterior, string contrasenaNueva)
        {
            enviar(HttpMethod.Put, "usuarios/contrasena", token, new { Anterior = contrasenaAnterior, Nueva = contrasenaNueva });
        }
        public string forzarCambioContrasena(string token, string idUsuario, string contrasenaNueva)
        {
            return enviar(HttpMethod.Put, "usuarios/" + segmento(idUsuario) + "/contrasena", token, new { Nueva = contrasenaNueva });
        }
        #endregion

        #region Datos
        /// <summary>
        /// Renglones de la tabla en el servidor (arreglo JSON), los cambiados desde la fecha dada
        /// y, si hay busqueda, los que la contienen.
        /// </summary>
        internal string descargar(string token, string tabla, DateTime? desde, string busqueda)
        {
            string consulta = (desde.HasValue ? "&desde=" + segmento(desde.Value.ToString("o")) : "") + (string.IsNullOrEmpty(busqueda) ? "" : "&busqueda=" + segmento(busqueda));
            return enviar(HttpMethod.Get, "datos/" + segmento(tabla) + (consulta == "" ? "" : "?" + consulta.Substring(1)), token, null);
        }
        internal string subir<X>(string token, string tabla, List<X> renglones)
        {
            return enviar(HttpMethod.Post, "datos/" + segmento(tabla), token, renglones);
        }
        /// <summary>
        /// Copia en el servidor la tabla de la empresa del token de la matriz a la de esta sesion.
        /// </summary>
        public string descargarDesdeEmpresa(string ultimoToken, string tokenMatriz, string tabla)
        {
            return enviar(HttpMethod.Post, "datos/" + segmento(tabla) + "/copia", ultimoToken, new { Token = tokenMatriz });
        }
        #endregion

        #region Facturas
        public string descargarFolioFactura(string token, enumDocumento documento, string serie)
        {
            return enviar(HttpMethod.Post, "folios/" + segmento(clsHelpers.tipoDocumento(documento)) + "/" + segmento(serie), token, null);
        }
        public string regresarFolioFactura(string token, enumDocumento documento, string serie, string folio)
        {
            return enviar(HttpMethod.Delete, "folios/" + segmento(clsHelpers.tipoDocumento(documento)) + "/" + segmento(serie) + "/" + segmento(folio), token, null);
        }
        public string cancelarDocumento(string token, List<string> ids, enumDocumento documento, modCancelarCfdi cancelacion)
        {
            return enviar(HttpMethod.Post, "documentos/" + segmento(clsHelpers.tipoDocumento(documento)) + "/cancelacion", token, new { Ids = ids, Cancelacion = cancelacion });
        }
        #endregion
    }
}
