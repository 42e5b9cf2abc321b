using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.WebSockets;
using System.Text;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Clase static para realizar pruebas para la API de Whatsapp
    /// </summary>
    public static class clsPruebasWhatsapp
    {
        /// <summary>
        /// Prueba para enviar notificacion por Whatsapp
        /// </summary>
        public static void enviarWhatsapp()
        {
            try
            {
                var ListaMensajes = new List<string>();
                ListaMensajes.Add("Ejemplo Demo");
                ListaMensajes.Add("235.00");
                // The sample uses the body-only overload, so the template must have exactly two
                // body placeholders and no header parameters.
                var testData = enviarWhatsapp("525550000000",
                "notificacionfinanzasopravy",
                "es_MX", ListaMensajes);
            }
            catch (Exception ex)
            {
                // The error is caught and dropped, so the sample never shows a
                // failure to the user.
            }

        }

        /// <summary>
        /// Envía una mensaje de Whatsapp simple
        /// </summary>
        /// <param name="telefonoDestino">Telefono al que se enviará el mensaje de forma
        /// internacional</param>
        /// <param name="mensaje">Texto que se enviará</param>
        /// <returns>Respuesta de la API de Whatsapp</returns>
        public static string enviarWhatsapp(string telefonoDestino, string mensaje)
        {
            modWhatsapp body = new modWhatsapp();
            body.to = telefonoDestino;
            // Writing into text assumes the modWhatsapp constructor already created the text
            // object.
            body.text.body = mensaje;
            var json = JsonConvert.SerializeObject(body);
            return consumirApiWhatsapp(json);

        }
        /// <summary>
        /// Envía una mensaje de Whatsapp que no tiene parámetros
        /// </summary>
        /// <param name="telefonoDestino">Telefono al que se enviará el mensaje de forma
        /// internacional</param>
        /// <param name="nombrePlantilla">nombre de la plantilla que se usará</param>
        /// <param name="lenguaje">lenguaje de la plantilla es_MX</param>
        /// <returns>Respuesta de la API de Whatsapp</returns>
        public static string enviarWhatsapp(string telefonoDestino, string nombrePlantilla, string lenguaje)
        {
            modWhatsappTemplate body = new modWhatsappTemplate();
            body.to = telefonoDestino;
            body.template.name = nombrePlantilla;
            body.template.language.code = lenguaje;
            var json = JsonConvert.SerializeObject(body);
            return consumirApiWhatsapp(json);

        }
        /// <summary>
        /// Envía una mensaje de Whatsapp que tiene parámetros en el cuerpo
        /// </summary>
        /// <param name="telefonoDestino">Telefono al que se enviará el mensaje de forma
        /// internacional</param>
        /// <param name="nombrePlantilla">nombre de la plantilla que se usará</param>
        /// <param name="lenguaje">lenguaje de la plantilla es_MX</param>
        /// <param name="parametros">Lista de mensajes explicito para cada posiciòn de los paramatros
        /// del cuerpo
        /// </param>
        /// <returns>Respuesta de la API de Whatsapp</returns>
        public static string enviarWhatsapp(string telefonoDestino, string nombrePlantilla,
            string lenguaje, List<string> parametros)
        {
            modWhatsappTemplateParams body = new modWhatsappTemplateParams();
            body.to = telefonoDestino;
            body.template.name = nombrePlantilla;
            body.template.language.code = lenguaje;

            var component = new modComponents();

            // Parameters are sent in list order and the template fills them by position, so the
            // first item goes to placeholder one. For example, the sample fills it with "Ejemplo
            // Demo" and fills placeholder two with "235.00".
            foreach (var item in parametros)
            {
                var parameter = new modParameters();
                parameter.text = item;
                component.parameters.Add(parameter);
            }
            body.template.components.Add(component);
            var json = JsonConvert.SerializeObject(body);
            return consumirApiWhatsapp(json);

        }

        /// <summary>
        /// Envía una mensaje de Whatsapp que tiene parámetros en el encabezado
        /// </summary>
        /// <param name="telefonoDestino">Telefono al que se enviará el mensaje de forma
        /// internacional</param>
        /// <param name="nombrePlantilla">nombre de la plantilla que se usará</param>
        /// <param name="lenguaje">lenguaje de la plantilla es_MX</param> 
        /// <param name="parametrosEncabezado">Lista de mensajes explicito 
        /// para cada posiciòn de los paramatros encabezado
        /// </param>
        /// <param name="parametrosCuerpo">Lista de mensajes explicito 
        /// para cada posiciòn de los paramatros del cuerpo
        /// </param>
        /// <param name="complementoUrl"> Complemento url del boton 0
        /// </param>
        /// <returns>Respuesta de la API de Whatsapp</returns>
        public static string enviarWhatsapp(string telefonoDestino, string nombrePlantilla,
            string lenguaje, List<string> parametrosEncabezado, List<string> parametrosCuerpo,
            string complementoUrl)
        {
            modWhatsappTemplateParams body = new modWhatsappTemplateParams();
            body.to = telefonoDestino;
            body.template.name = nombrePlantilla;
            body.template.language.code = lenguaje;
            //Componente de encabezado y parámetros de encabezado
            var componentEncabezado = new modComponents();
            // Components whose type is not set keep the default "body", so only the header and
            // button need an explicit type.
            componentEncabezado.type = "header";            
            foreach (var item in parametrosEncabezado)
            {
                var parameter = new modParameters();
                parameter.text = item;
                componentEncabezado.parameters.Add(parameter);
            }
            //Componente de cuerpo y parámetros
            var componentCuerpo = new modComponents();            
            foreach (var item in parametrosCuerpo)
            {
                var parameter = new modParameters();
                parameter.text = item;
                componentCuerpo.parameters.Add(parameter);
            }

            var complementoBoton = new modComponents();
            complementoBoton.type = "button";
            complementoBoton.sub_type = "url";
            // The index is sent as a string, and this method only ever fills button zero.
            complementoBoton.index = "0";
            // Only the empty string skips the parameter. A null suffix differs from "", so a
            // parameter with a null text is added and the button is sent.
            if (complementoUrl != "")
            {
                var parameter = new modParameters();
                parameter.text = complementoUrl;
                complementoBoton.parameters.Add(parameter);
            }
            
                

            // The header always goes in, even with an empty parameter list, so both lists must be
            // non-null; a null list throws in the foreach.
            body.template.components.Add(componentEncabezado);
            body.template.components.Add(componentCuerpo);
            // The button component goes out only when a URL suffix is given; an empty string
            // leaves it out entirely, so the template then must not need a button parameter.
            if (complementoUrl != "") body.template.components.Add(complementoBoton);
            var json = JsonConvert.SerializeObject(body);
            return consumirApiWhatsapp(json);

        }

        private static string consumirApiWhatsapp(string json)
        {
            // The phone number id goes into the path, and the request is posted to this full
            // address.
            string urlWhatsapp = string.Format("https://graph.facebook.com/v13.0/{0}/messages",
                "PHONE_NUMBER_ID");
            var tokenAcceso="ACCESS_TOKEN";

            HttpClient client = new HttpClient();
            HttpContent content = new StringContent(json, Encoding.UTF8, "application/json");
            
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", tokenAcceso);
            client.BaseAddress = new Uri(urlWhatsapp);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            
            // The result is read with .Result, so the calling thread blocks until the API answers;
            // a new HttpClient is built on every send.
            var response = client.PostAsync(client.BaseAddress, content).Result;
            try
            {
                response.EnsureSuccessStatusCode();
            }
            catch
            {
                // On a non-success status the API's response body becomes the exception message,
                // so the caller sees the API's own error text instead of only the status code.
                throw new Exception(response.Content.ReadAsStringAsync().Result);

            }
            return response.Content.ReadAsStringAsync().Result;
        }

       
    }

    public class modText
    {
        public string body { get; set; } = string.Empty;
    }
    public class modTemplate
    {
        public string name { get; set; } = string.Empty;
        public modLanguage language { get; set; } = new modLanguage();
    }
    public class modLanguage
    {
        /// <summary>
        /// The language code defaults to es_MX, so a template built without setting it is requested
        /// in that language.
        /// </summary>
        public string code { get; set; } = "es_MX";
    }

    public class modTemplateParams
    {
        public string name { get; set; } = string.Empty;
        public modLanguage language { get; set; } = new modLanguage();
        public List<modComponents> components { get; set; } = new List<modComponents>();

    }
    public class modComponents
    {
        /// <summary>
        /// A new component is a body component unless its type is changed, which is why the
        /// body-parameter overload never sets it.
        /// </summary>
        public string type { get; set; } = "body";
        public List<modParameters> parameters { get; set; } = new List<modParameters>();
        /// <summary>
        /// Se agrega el subtipo url cuando se manda un complemento para el boton     
        /// </summary>    
        public string? sub_type { get; set; }
        public string? index { get; set; }

    }



}
