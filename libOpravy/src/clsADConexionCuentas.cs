/*
 * Configures an EF Core context whose database provider follows the connection string and whose
 * entity set follows the project name, and creates the database when the context is constructed.
 */
using Microsoft.EntityFrameworkCore;

namespace libOpravy
{
    class clsADConexionCuentas : DbContext
    {
        string cadenaConexion { get; }
        internal string nombreProyecto { get; }

        public clsADConexionCuentas(string cadenaConexion, string nombreProyecto)
        {
            this.cadenaConexion = cadenaConexion;
            this.nombreProyecto = nombreProyecto;
            // Both properties are set before EnsureCreated, because that call runs OnConfiguring
            // and OnModelCreating, and both of them read these values.
            Database.EnsureCreated();

        }
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // The check is case-sensitive. A string containing "Initial Catalog" or "localdb"
            // selects SQL Server, and anything else, such as "Data Source=cuentas.db", selects
            // SQLite.
            if (cadenaConexion.Contains("localdb") || cadenaConexion.Contains("Initial Catalog"))
                optionsBuilder.UseSqlServer(cadenaConexion);
            else
                optionsBuilder.UseSqlite(cadenaConexion);
            // The model built here depends on nombreProyecto, while EF Core by default caches one
            // model per context type, so the cache key factory is replaced with clsADLlaveModelo.
            optionsBuilder.ReplaceService<Microsoft.EntityFrameworkCore.Infrastructure.IModelCacheKeyFactory, clsADLlaveModelo>();
        }
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            if (nombreProyecto == "producciong17")
                crearTablasProduccionG17(modelBuilder);
            else
                crearTablasTorlaVex(modelBuilder);
        }
        protected void crearTablasTorlaVex(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<efEmpresas>().ToTable("empresas");
            modelBuilder.Entity<efUsuarios>().ToTable("usuarios");
            modelBuilder.Entity<efLicencias>().ToTable("licencias");
            modelBuilder.Entity<efConfiguraciones>().ToTable("configuraciones");
            modelBuilder.Entity<efCatalogosSat>().ToTable("catalogossat");
            modelBuilder.Entity<efCatalogosCartaPorte>().ToTable("catalogoscartaporte");
        }
        protected void crearTablasProduccionG17(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<G17.efG17Empresas>().ToTable("empresas");
            modelBuilder.Entity<G17.efG17Usuarios>().ToTable("usuarios");
            modelBuilder.Entity<G17.efG17Configuraciones>().ToTable("configuraciones");
        }
    }
}
