using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace libOpravy
{
    public static partial class clsHelpers
    {
        #region Fechas
        /// <summary>
        /// Fecha y hora actuales en la zona horaria indicada; sin zona, la hora local.
        /// </summary>
        public static DateTime DateNow(string zonaHoraria)
        {
            if (string.IsNullOrEmpty(zonaHoraria)) return DateTime.Now;
            return TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, zonaHoraria);
        }
        #endregion

        #region Enumeraciones
        /// <summary>
        /// Texto del atributo Description del valor ("01-Efectivo"), o su nombre si no lo tiene.
        /// </summary>
        public static string descripcionListadoEnum(Enum valor)
        {
            FieldInfo campo = valor.GetType().GetField(valor.ToString());
            DescriptionAttribute descripcion = campo?.GetCustomAttribute<DescriptionAttribute>();
            return descripcion?.Description ?? valor.ToString();
        }
        #endregion

        #region Encriptacion
        /// <summary>
        /// Llave y vector propios de este proyecto (AES-256-CBC, PKCS7, texto en Base64).
        /// </summary>
        private static readonly byte[] llaveAES = SHA256.HashData(Encoding.UTF8.GetBytes("TorlaVex.libOpravy.conexiones"));
        private static readonly byte[] vectorAES = MD5.HashData(Encoding.UTF8.GetBytes("TorlaVex.libOpravy.vector"));

        internal static string encriptarAES(string texto)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = llaveAES;
                return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(texto), vectorAES));
            }
        }
        public static string desEncriptarAES(string textoEncriptado)
        {
            if (string.IsNullOrEmpty(textoEncriptado)) return textoEncriptado;
            using (Aes aes = Aes.Create())
            {
                aes.Key = llaveAES;
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(textoEncriptado), vectorAES));
            }
        }
        /// <summary>
        /// Copia de las conexiones con Master, Admin y Usuario desencriptadas.
        /// </summary>
        public static List<modConexiones> desencriptarConexiones(List<modConexiones> conexiones)
        {
            List<modConexiones> resultado = new List<modConexiones>();
            foreach (modConexiones conexion in conexiones)
                resultado.Add(new modConexiones { Master = desEncriptarAES(conexion.Master), Admin = desEncriptarAES(conexion.Admin), Usuario = desEncriptarAES(conexion.Usuario), Prefijo = conexion.Prefijo, IdEmpresa = conexion.IdEmpresa });
            return resultado;
        }
        #endregion
    }
}
