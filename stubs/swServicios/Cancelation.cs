// Stand-in for the stamping service's SDK (not served here): cancelling a CFDI with the issuer's
// CSD. It works in process and never calls the URL it is given; see README.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using SW.Entities;

namespace SW.Services.Cancelation
{
    public class Data
    {
        public string acuse { get; set; }
    }

    public class CancelationResponse : Response
    {
        public Data data { get; set; }
    }

    public class Cancelation
    {
        public Cancelation(string url, string user, string password)
        {
        }

        /// <summary>
        /// Checks the CSD (certificate and PKCS#8 key in Base64, the key opening with the password
        /// and matching the certificate), the UUID and the reason (01 needs the substitute UUID),
        /// and returns the acknowledgement of the cancelled UUID.
        /// </summary>
        public CancelationResponse CancelarByCSD(string cer, string key, string rfc, string password, string uuid, string motivo, string folioSustitucion = null)
        {
            try
            {
                using (X509Certificate2 certificado = X509CertificateLoader.LoadCertificate(Convert.FromBase64String(cer)))
                using (RSA publica = certificado.GetRSAPublicKey())
                using (RSA privada = RSA.Create())
                {
                    privada.ImportEncryptedPkcs8PrivateKey(password, Convert.FromBase64String(key), out _);
                    if (!publica.ExportParameters(false).Modulus.AsSpan().SequenceEqual(privada.ExportParameters(false).Modulus))
                        return Response.error<CancelationResponse>("El CSD no es valido.", "La llave privada no corresponde al certificado.");
                }
            }
            catch (Exception ex) when (ex is CryptographicException || ex is FormatException)
            {
                return Response.error<CancelationResponse>("El CSD no es valido.", ex.Message);
            }
            if (!Guid.TryParse(uuid, out _))
                return Response.error<CancelationResponse>("UUID no valido.", "'" + uuid + "' no es un UUID.");
            if (motivo != "01" && motivo != "02" && motivo != "03" && motivo != "04")
                return Response.error<CancelationResponse>("Motivo de cancelacion no valido.", "El motivo debe ser 01, 02, 03 o 04.");
            if (motivo == "01" && string.IsNullOrEmpty(folioSustitucion))
                return Response.error<CancelationResponse>("Falta el folio de sustitucion.", "El motivo 01 requiere el UUID que sustituye al cancelado.");

            StringWriter texto = new StringWriter();
            using (XmlWriter acuse = XmlWriter.Create(texto, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                acuse.WriteStartElement("Acuse");
                acuse.WriteAttributeString("Fecha", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"));
                acuse.WriteAttributeString("RfcEmisor", rfc);
                acuse.WriteStartElement("Folios", "http://cancelacfd.sat.gob.mx");
                acuse.WriteElementString("UUID", "http://cancelacfd.sat.gob.mx", uuid);
                acuse.WriteElementString("EstatusUUID", "http://cancelacfd.sat.gob.mx", "201");
                acuse.WriteEndElement();
                acuse.WriteEndElement();
            }
            return new CancelationResponse { status = "success", data = new Data { acuse = texto.ToString() } };
        }
    }
}
