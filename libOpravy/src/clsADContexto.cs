using System;
using System.Collections.Concurrent;
using System.Data.Common;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;

namespace libOpravy
{
    /// <summary>
    /// Contexto de corta vida para una sola tabla: la entidad T guardada en nombreTabla. En SQL Server
    /// las tablas de la sucursal viven en el esquema Tabla.
    /// </summary>
    internal class clsADContexto<T> : DbContext where T : class
    {
        private static readonly ConcurrentDictionary<string, bool> tablasVerificadas = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// Tablas de la base de cuentas: en SQL Server no llevan el esquema Tabla.
        /// </summary>
        internal static readonly string[] tablasCuentas = { "empresas", "usuarios", "licencias", "catalogossat", "catalogoscartaporte", "terminales" };
        private readonly DbConnection conexion;
        internal string nombreTabla { get; }

        public clsADContexto(DbConnection conexion, string nombreTabla)
        {
            this.conexion = conexion;
            this.nombreTabla = nombreTabla;
            crearTablaSiNoExiste();
        }

        /// <summary>
        /// Corre la accion con un contexto de la tabla sobre su propia conexion, y los cierra.
        /// </summary>
        internal static X usar<X>(string cadenaConexion, string nombreTabla, Func<clsADContexto<T>, X> accion)
        {
            using (DbConnection conexion = clsADConexion.abrirConexion(cadenaConexion))
            using (clsADContexto<T> bd = new clsADContexto<T>(conexion, nombreTabla))
                return accion(bd);
        }
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            if (conexion is SqlConnection) optionsBuilder.UseSqlServer(conexion);
            else optionsBuilder.UseSqlite(conexion);
            optionsBuilder.ReplaceService<IModelCacheKeyFactory, clsADLlaveModelo>();
        }
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            string esquema = conexion is SqlConnection && Array.IndexOf(tablasCuentas, nombreTabla) < 0 ? "Tabla" : null;
            modelBuilder.Entity<T>().ToTable(nombreTabla, esquema).HasKey("Id");
            // En SQLite los importes se guardan con afinidad numerica para que el SQL guardado los
            // compare y sume como numeros.
            if (!(conexion is SqlConnection))
                foreach (var propiedad in modelBuilder.Entity<T>().Metadata.GetProperties())
                    if (propiedad.ClrType == typeof(decimal) || propiedad.ClrType == typeof(decimal?)) propiedad.SetColumnType("NUMERIC");
        }
        /// <summary>
        /// Crea la tabla de la entidad cuando falta; cada tabla se revisa una vez por base.
        /// </summary>
        private void crearTablaSiNoExiste()
        {
            string llave = conexion.ConnectionString + "|" + nombreTabla + "|" + typeof(T).FullName;
            if (tablasVerificadas.ContainsKey(llave)) return;
            using (DbCommand comando = clsADConexion.crearComando(conexion, conexion is SqlConnection
                ? "SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @p0"
                : "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @p0 COLLATE NOCASE", new object[] { nombreTabla }))
                if (Convert.ToInt32(comando.ExecuteScalar()) == 0)
                    this.GetService<IRelationalDatabaseCreator>().CreateTables();
            tablasVerificadas[llave] = true;
        }
    }
    /// <summary>
    /// El modelo depende de la tabla (o del proyecto de la base de cuentas) y del proveedor, no
    /// solo del tipo del contexto.
    /// </summary>
    internal class clsADLlaveModelo : IModelCacheKeyFactory
    {
        public object Create(DbContext context, bool designTime)
        {
            object variante = context is clsADConexionCuentas cuentas ? cuentas.nombreProyecto
                : context.GetType().GetProperty("nombreTabla", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(context);
            return (context.GetType(), variante, context.Database.ProviderName, designTime);
        }
    }
}
