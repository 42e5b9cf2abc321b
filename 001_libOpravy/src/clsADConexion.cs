using System;
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.SqlClient;
using Microsoft.Data.Sqlite;

namespace libOpravy
{
    /// <summary>
    /// Conexiones de la libreria. La cadena decide el motor como en clsADConexionCuentas: "localdb" o
    /// "Initial Catalog" es SQL Server, cualquier otra es SQLite.
    /// </summary>
    internal static class clsADConexion
    {
        private static readonly Regex prefijoTabla = new Regex(@"(?<![\w.])Tabla\.");

        internal static bool esSqlServer(string cadenaConexion)
        {
            return cadenaConexion.Contains("localdb") || cadenaConexion.Contains("Initial Catalog");
        }
        internal static DbConnection abrirConexion(string cadenaConexion)
        {
            DbConnection conexion = esSqlServer(cadenaConexion) ? new SqlConnection(cadenaConexion) : new SqliteConnection(cadenaConexion);
            conexion.Open();
            return conexion;
        }
        /// <summary>
        /// Comando con el SQL tal como esta escrito. En SQL Server "Tabla." es el esquema de las
        /// tablas de la sucursal; en SQLite esas tablas estan en la base misma, y el prefijo se
        /// lee como la base principal.
        /// </summary>
        internal static DbCommand crearComando(DbConnection conexion, string instruccionSql)
        {
            DbCommand comando = conexion.CreateCommand();
            comando.CommandText = conexion is SqlConnection ? instruccionSql : prefijoTabla.Replace(instruccionSql, "main.");
            return comando;
        }
        internal static string tablaDeEntidad(Type tipo)
        {
            string nombre = tipo.Name;
            return (nombre.StartsWith("ef") ? nombre.Substring(2) : nombre).ToLower();
        }
    }
}
