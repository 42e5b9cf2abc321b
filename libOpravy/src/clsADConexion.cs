using System;
using System.Collections.Generic;
using System.Data;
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
        /// Comando con el SQL tal como esta escrito y los valores como parametros @p0, @p1... En
        /// SQL Server "Tabla." es el esquema de las tablas de la sucursal; en SQLite esas tablas
        /// estan en la base misma, y el prefijo se lee como la base principal.
        /// </summary>
        internal static DbCommand crearComando(DbConnection conexion, string instruccionSql, IList<object> valores = null)
        {
            DbCommand comando = conexion.CreateCommand();
            comando.CommandText = conexion is SqlConnection ? instruccionSql : prefijoTabla.Replace(instruccionSql, "main.");
            for (int i = 0; valores != null && i < valores.Count; i++)
            {
                DbParameter parametro = comando.CreateParameter();
                parametro.ParameterName = "@p" + i;
                parametro.Value = valores[i] ?? DBNull.Value;
                comando.Parameters.Add(parametro);
            }
            return comando;
        }
        /// <summary>
        /// Lector abierto; al cerrarlo se cierra su conexion.
        /// </summary>
        internal static DbDataReader lectura(string cadenaConexion, string instruccionSql, IList<object> valores = null)
        {
            DbConnection conexion = abrirConexion(cadenaConexion);
            try
            {
                return crearComando(conexion, instruccionSql, valores).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                conexion.Dispose();
                throw;
            }
        }
        internal static void escritura(string cadenaConexion, string instruccionSql, IList<object> valores = null)
        {
            using (DbConnection conexion = abrirConexion(cadenaConexion))
            using (DbCommand comando = crearComando(conexion, instruccionSql, valores))
                comando.ExecuteNonQuery();
        }
        internal static string tablaDeEntidad(Type tipo)
        {
            string nombre = tipo.Name;
            return (nombre.StartsWith("ef") ? nombre.Substring(2) : nombre).ToLower();
        }
    }
}
