using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace libOpravy
{
    /// <summary>
    /// Lectura del certificado (.cer, DER) y sello de la cadena original con la llave privada
    /// (.key, PKCS#8 cifrada con su contrasena): RSA con SHA-256, en Base64.
    /// </summary>
    public class SelloDigital
    {
        /// <summary>
        /// Datos del certificado; el numero de certificado es el numero de serie leido como texto
        /// ASCII (veinte digitos en los certificados del SAT).
        /// </summary>
        public static void leerCER(byte[] cer, out string serie, out string fVigencia, out string fVigor, out string numeroCertificado)
        {
            using (X509Certificate2 certificado = X509CertificateLoader.LoadCertificate(cer))
            {
                serie = certificado.SerialNumber;
                fVigencia = certificado.NotAfter.ToString("yyyy-MM-ddTHH:mm:ss");
                fVigor = certificado.NotBefore.ToString("yyyy-MM-ddTHH:mm:ss");
                numeroCertificado = Encoding.ASCII.GetString(Convert.FromHexString(serie));
            }
        }

        public string Certificado(byte[] cer)
        {
            return Convert.ToBase64String(cer);
        }

        public string Sellar(string cadenaOriginal, byte[] key, string contrasena)
        {
            using (RSA rsa = RSA.Create())
            {
                rsa.ImportEncryptedPkcs8PrivateKey(contrasena, key, out _);
                byte[] sello = rsa.SignData(Encoding.UTF8.GetBytes(cadenaOriginal), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                return Convert.ToBase64String(sello);
            }
        }
    }
}
