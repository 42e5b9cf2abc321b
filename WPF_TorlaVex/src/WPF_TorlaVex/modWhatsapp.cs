namespace WPF_TorlaVex
{
    /// <summary>
    /// Mensaje de texto simple para la API de WhatsApp (los nombres son los del JSON).
    /// </summary>
    public class modWhatsapp
    {
        public string messaging_product { get; set; } = "whatsapp";
        public string to { get; set; }
        public string type { get; set; } = "text";
        public modText text { get; set; } = new modText();
    }

    /// <summary>
    /// Mensaje de plantilla sin parametros.
    /// </summary>
    public class modWhatsappTemplate
    {
        public string messaging_product { get; set; } = "whatsapp";
        public string to { get; set; }
        public string type { get; set; } = "template";
        public modTemplate template { get; set; } = new modTemplate();
    }

    /// <summary>
    /// Mensaje de plantilla con componentes y sus parametros.
    /// </summary>
    public class modWhatsappTemplateParams
    {
        public string messaging_product { get; set; } = "whatsapp";
        public string to { get; set; }
        public string type { get; set; } = "template";
        public modTemplateParams template { get; set; } = new modTemplateParams();
    }

    /// <summary>
    /// Parametro de texto de un componente de plantilla.
    /// </summary>
    public class modParameters
    {
        public string type { get; set; } = "text";
        public string text { get; set; }
    }
}
