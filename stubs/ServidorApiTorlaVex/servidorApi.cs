// Stand-in for the TorlaVex web API server (the real one is not served here). It is a licence and
// sign-in server that refuses everything that issues a token, registers a company, a terminal or a
// user, creates or activates a licence, or changes the password of a signed-in user; and a data
// server that keeps the rows uploaded with a bearer token and serves them back for that token.
// Start it on this machine: dotnet run --project stubs/ServidorApiTorlaVex -- --urls http://127.0.0.1:5180
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace ServidorApiTorlaVex
{
    public static class servidorApi
    {
        private const string formatoFecha = "yyyy-MM-ddTHH:mm:ss.fffffff";

        public static void Main(string[] args)
        {
            crear(args).Run();
        }

        /// <summary>
        /// La aplicacion con sus rutas; la direccion viene de --urls.
        /// </summary>
        public static WebApplication crear(string[] args)
        {
            WebApplication app = WebApplication.CreateBuilder(args).Build();
            clsAlmacen datos = new clsAlmacen();

            #region Licencias y cuentas: siempre se niegan
            foreach (string ruta in new[] { "/token", "/empresas", "/empresas/{idEmpresa}/terminales", "/sucursales/{idSucursal}/usuarios", "/licencias/prueba", "/licencias/activacion" })
                app.MapPost(ruta, () => negar("Este servidor no emite tokens, no registra empresas, terminales ni usuarios, y no crea ni activa licencias."));
            app.MapPut("/usuarios/contrasena", () => negar("Solo un token emitido por el servidor identifica al usuario; este servidor no emite tokens."));
            #endregion

            #region Datos por token
            app.MapGet("/datos/{tabla}", (HttpContext contexto, string tabla, string desde, string busqueda) =>
                conToken(contexto, token => Results.Text(datos.consultar(token, tabla, desde, busqueda).ToJsonString(), "application/json")));
            app.MapPost("/datos/{tabla}", (HttpContext contexto, string tabla, JsonArray renglones) =>
                conToken(contexto, token => Results.Text(JsonSerializer.Serialize(datos.guardar(token, tabla, renglones)), "application/json")));
            app.MapPost("/datos/{tabla}/copia", (HttpContext contexto, string tabla, JsonObject cuerpo) =>
                conToken(contexto, token => Results.Text(datos.copiar((string)cuerpo["Token"], token, tabla) ? "true" : "false", "application/json")));
            app.MapPut("/usuarios/{idUsuario}/contrasena", (HttpContext contexto, string idUsuario, JsonObject cuerpo) =>
                conToken(contexto, token => datos.cambiarCampo(token, "usuarios", idUsuario, "Contrasena", (string)cuerpo["Nueva"]) ? Results.Text("true", "application/json") : Results.NotFound("No existe el usuario " + idUsuario)));
            app.MapPost("/documentos/{documento}/cancelacion", (HttpContext contexto, string documento, JsonObject cuerpo) =>
                conToken(contexto, token => Results.Text(((JsonArray)cuerpo["Ids"]).All(id => datos.cambiarCampo(token, "documento" + documento.ToLower(), (string)id, "Estatus", 0)) ? "true" : "false", "application/json")));
            #endregion

            #region Folios de facturas por token, documento y serie
            app.MapPost("/folios/{documento}/{serie}", (HttpContext contexto, string documento, string serie) =>
                conToken(contexto, token => Results.Text(JsonSerializer.Serialize(datos.folio(token + "|" + documento + "|" + serie, 1, null).ToString()), "application/json")));
            app.MapDelete("/folios/{documento}/{serie}/{folio}", (HttpContext contexto, string documento, string serie, int folio) =>
                conToken(contexto, token => Results.Text(JsonSerializer.Serialize(datos.folio(token + "|" + documento + "|" + serie, -1, folio).ToString()), "application/json")));
            #endregion

            return app;
        }

        private static IResult negar(string mensaje)
        {
            return Results.Text(mensaje, "text/plain", statusCode: StatusCodes.Status403Forbidden);
        }
        /// <summary>
        /// Las rutas de datos piden un token bearer; cada token tiene sus propios datos.
        /// </summary>
        private static IResult conToken(HttpContext contexto, Func<string, IResult> accion)
        {
            string encabezado = contexto.Request.Headers.Authorization.ToString();
            if (!encabezado.StartsWith("Bearer ") || encabezado.Length <= 7)
                return Results.Text("Falta el token", "text/plain", statusCode: StatusCodes.Status401Unauthorized);
            return accion(encabezado.Substring(7));
        }

        /// <summary>
        /// Renglones en memoria: token → tabla → Id → renglon. FechaActualizacion es la hora del
        /// servidor en que el renglon llego.
        /// </summary>
        private class clsAlmacen
        {
            private readonly Dictionary<string, Dictionary<string, JsonObject>> tablas = new Dictionary<string, Dictionary<string, JsonObject>>();
            private readonly Dictionary<string, int> folios = new Dictionary<string, int>();

            private Dictionary<string, JsonObject> tabla(string token, string nombre)
            {
                string llave = token + "|" + nombre.ToLower();
                if (!tablas.TryGetValue(llave, out Dictionary<string, JsonObject> renglones))
                    tablas[llave] = renglones = new Dictionary<string, JsonObject>();
                return renglones;
            }
            public JsonArray consultar(string token, string nombre, string desde, string busqueda)
            {
                lock (this)
                {
                    IEnumerable<JsonObject> renglones = tabla(token, nombre).Values;
                    if (!string.IsNullOrEmpty(desde))
                    {
                        DateTime fecha = DateTime.Parse(desde, CultureInfo.InvariantCulture);
                        renglones = renglones.Where(r => DateTime.Parse((string)r["FechaActualizacion"], CultureInfo.InvariantCulture) > fecha);
                    }
                    if (!string.IsNullOrEmpty(busqueda))
                        renglones = renglones.Where(r => r.Any(p => p.Value != null && p.Value.ToString().Contains(busqueda, StringComparison.OrdinalIgnoreCase)));
                    return new JsonArray(renglones.Select(r => r.DeepClone()).ToArray());
                }
            }
            public int guardar(string token, string nombre, JsonArray renglones)
            {
                lock (this)
                {
                    string ahora = DateTime.Now.ToString(formatoFecha, CultureInfo.InvariantCulture);
                    foreach (JsonObject renglon in renglones.OfType<JsonObject>())
                    {
                        JsonObject copia = (JsonObject)renglon.DeepClone();
                        copia["FechaActualizacion"] = ahora;
                        tabla(token, nombre)[(string)copia["Id"]] = copia;
                    }
                    return renglones.Count;
                }
            }
            public bool copiar(string tokenOrigen, string tokenDestino, string nombre)
            {
                lock (this)
                {
                    if (string.IsNullOrEmpty(tokenOrigen)) return false;
                    JsonArray renglones = new JsonArray(tabla(tokenOrigen, nombre).Values.Select(r => r.DeepClone()).ToArray());
                    guardar(tokenDestino, nombre, renglones);
                    return renglones.Count > 0;
                }
            }
            public bool cambiarCampo(string token, string nombre, string id, string campo, JsonNode valor)
            {
                lock (this)
                {
                    if (id == null || !tabla(token, nombre).TryGetValue(id, out JsonObject renglon)) return false;
                    renglon[campo] = valor;
                    renglon["FechaActualizacion"] = DateTime.Now.ToString(formatoFecha, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            /// <summary>
            /// Da el siguiente folio de la serie; al regresar un folio, solo el ultimo dado vuelve
            /// a quedar libre. Regresa el ultimo folio dado.
            /// </summary>
            public int folio(string serie, int cambio, int? regresado)
            {
                lock (this)
                {
                    folios.TryGetValue(serie, out int ultimo);
                    if (cambio > 0 || regresado == ultimo && ultimo > 0) ultimo += cambio;
                    folios[serie] = ultimo;
                    return ultimo;
                }
            }
        }
    }
}
