// Stand-in for the stamping service's SDK (not served here): stamping a sealed CFDI 4.0. It works
// in process and never calls the URL it is given; see README.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using SW.Entities;

namespace SW.Services.Stamp
{
    public class Data_Complete
    {
        public string cfdi { get; set; }
        public string uuid { get; set; }
    }

    public class StampResponseV4 : Response
    {
        public Data_Complete data { get; set; }
    }

    public class Stamp
    {
        private const string cfd4 = "http://www.sat.gob.mx/cfd/4";
        private const string tfd = "http://www.sat.gob.mx/TimbreFiscalDigital";
        /// <summary>The service's own seal: a key of this process and a twenty-digit number.</summary>
        private static readonly RSA llaveSat = RSA.Create(2048);
        private static readonly string noCertificadoSat = string.Concat(Array.ConvertAll(RandomNumberGenerator.GetBytes(20), b => (char)('0' + b % 10)));

        public Stamp(string url, string user, string password)
        {
        }

        /// <summary>
        /// Checks that the XML is a sealed CFDI 4.0 whose Sello verifies with its Certificado over
        /// the cadena original, and returns it with a TimbreFiscalDigital in its Complemento.
        /// </summary>
        public StampResponseV4 TimbrarV4(string xml, bool _isb64)
        {
            XmlDocument documento = new XmlDocument();
            try
            {
                documento.LoadXml(xml);
            }
            catch (XmlException ex)
            {
                return Response.error<StampResponseV4>("XML mal formado.", ex.Message);
            }
            XmlElement comprobante = documento.DocumentElement;
            if (comprobante.LocalName != "Comprobante" || comprobante.NamespaceURI != cfd4 || comprobante.GetAttribute("Version") != "4.0")
                return Response.error<StampResponseV4>("El documento no es un CFDI 4.0.", "Se espera el elemento Comprobante de " + cfd4 + " con Version 4.0.");
            string sello = comprobante.GetAttribute("Sello");
            string certificado = comprobante.GetAttribute("Certificado");
            if (sello == "" || certificado == "")
                return Response.error<StampResponseV4>("El comprobante no esta sellado.", "Faltan los atributos Sello o Certificado.");
            try
            {
                using (X509Certificate2 cer = X509CertificateLoader.LoadCertificate(Convert.FromBase64String(certificado)))
                using (RSA llave = cer.GetRSAPublicKey())
                {
                    byte[] cadena = Encoding.UTF8.GetBytes(cadenaOriginal(comprobante));
                    if (!llave.VerifyData(cadena, Convert.FromBase64String(sello), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                        return Response.error<StampResponseV4>("El sello del comprobante no es valido.", "El sello no corresponde a la cadena original firmada con el certificado " + comprobante.GetAttribute("NoCertificado") + ".");
                }
            }
            catch (Exception ex) when (ex is CryptographicException || ex is FormatException)
            {
                return Response.error<StampResponseV4>("El certificado o el sello no se pueden leer.", ex.Message);
            }

            string uuid = Guid.NewGuid().ToString().ToUpperInvariant();
            string fecha = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            string selloSat = Convert.ToBase64String(llaveSat.SignData(Encoding.UTF8.GetBytes("||1.1|" + uuid + "|" + fecha + "|" + sello + "|" + noCertificadoSat + "||"), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            XmlElement timbre = documento.CreateElement("tfd", "TimbreFiscalDigital", tfd);
            timbre.SetAttribute("Version", "1.1");
            timbre.SetAttribute("UUID", uuid);
            timbre.SetAttribute("FechaTimbrado", fecha);
            timbre.SetAttribute("SelloCFD", sello);
            timbre.SetAttribute("NoCertificadoSAT", noCertificadoSat);
            timbre.SetAttribute("SelloSAT", selloSat);
            XmlElement complemento = (XmlElement)comprobante.GetElementsByTagName("Complemento", cfd4)[0]
                ?? (XmlElement)comprobante.AppendChild(documento.CreateElement(comprobante.Prefix, "Complemento", cfd4));
            complemento.AppendChild(timbre);
            return new StampResponseV4 { status = "success", data = new Data_Complete { cfdi = documento.OuterXml, uuid = uuid } };
        }

        /// <summary>
        /// The values of the Comprobante's attributes in document order (its own Sello and
        /// Certificado left out), separated by | and between ||.
        /// </summary>
        private static string cadenaOriginal(XmlElement comprobante)
        {
            List<string> valores = new List<string>();
            foreach (XmlElement elemento in comprobante.SelectNodes("descendant-or-self::*"))
                foreach (XmlAttribute atributo in elemento.Attributes)
                {
                    if (atributo.NamespaceURI == "http://www.w3.org/2000/xmlns/") continue;
                    if (elemento == comprobante && (atributo.Name == "Sello" || atributo.Name == "Certificado")) continue;
                    valores.Add(atributo.Value);
                }
            return "||" + string.Join("|", valores) + "||";
        }
    }
}
