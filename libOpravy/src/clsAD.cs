using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using System.Data.Common;

namespace libOpravy
{
    /// <summary>
    /// Acceso a datos sobre una cadena de conexion. Cada llamada usa su propio contexto, asi que un
    /// mismo objeto puede agregarse de nuevo despues de cambiarle el Id.
    /// </summary>
    public class clsAD<T> where T : efEntidad
    {
        private readonly string cadenaConexion;
        private readonly string nombreTabla;

        public clsAD(string cadenaConexion, modSesion sesion) : this(cadenaConexion, sesion, true)
        {
        }
        /// <summary>
        /// Las dos formas del constructor leen y escriben la misma base; el tercer argumento se
        /// conserva por la forma de las llamadas.
        /// </summary>
        public clsAD(string cadenaConexion, modSesion sesion, bool _baseSucursal) : this(cadenaConexion, sesion, clsADConexion.tablaDeEntidad(typeof(T)))
        {
        }
        internal clsAD(string cadenaConexion, modSesion _sesion, string nombreTabla)
        {
            this.cadenaConexion = cadenaConexion;
            this.nombreTabla = nombreTabla;
        }

        #region Entidades
        private X usar<X>(Func<clsADContexto<T>, X> accion)
        {
            return clsADContexto<T>.usar(cadenaConexion, nombreTabla, accion);
        }
        /// <summary>
        /// El registro con ese Id, o null si no existe.
        /// </summary>
        public T consultar(string id)
        {
            return usar(bd => bd.Set<T>().Find(id));
        }
        /// <summary>
        /// Inserta el registro; falla si su Id ya existe.
        /// </summary>
        public void agregar(T entidad)
        {
            usar(bd =>
            {
                bd.Set<T>().Add(entidad);
                return bd.SaveChanges();
            });
        }
        /// <summary>
        /// Inserta el registro solo cuando su Id no existe; nunca actualiza el guardado.
        /// </summary>
        public void agregarSiNoExiste(T entidad)
        {
            usar(bd =>
            {
                if (bd.Set<T>().Find(entidad.Id) != null) return 0;
                bd.Set<T>().Add(entidad);
                return bd.SaveChanges();
            });
        }
        public void editar(T entidad, bool _sincronizar)
        {
            usar(bd =>
            {
                bd.Set<T>().Update(entidad);
                return bd.SaveChanges();
            });
        }
        public void eliminar(string id)
        {
            usar(bd =>
            {
                T entidad = bd.Set<T>().Find(id);
                if (entidad == null) return 0;
                bd.Set<T>().Remove(entidad);
                return bd.SaveChanges();
            });
        }
        /// <summary>
        /// Los registros que regresa una consulta SQL sobre la tabla de T.
        /// </summary>
        internal List<T> consultarSql(string instruccionSql)
        {
            return usar(bd =>
            {
                using (DbCommand comando = clsADConexion.crearComando(bd.Database.GetDbConnection(), instruccionSql))
                    return bd.Set<T>().FromSqlRaw(comando.CommandText).AsNoTracking().ToList();
            });
        }
        #endregion

        #region SQL
        public void escritura(string instruccionSql)
        {
            clsADConexion.escritura(cadenaConexion, instruccionSql);
        }
        /// <summary>
        /// Lector abierto; al cerrarlo se cierra su conexion.
        /// </summary>
        public DbDataReader lectura(string instruccionSql)
        {
            return clsADConexion.lectura(cadenaConexion, instruccionSql);
        }
        /// <summary>
        /// El valor de la columna campo en el primer renglon, como texto ("" sin renglones).
        /// </summary>
        public string lectura(string instruccionSql, string campo)
        {
            using (DbDataReader lector = lectura(instruccionSql))
                return lector.Read() ? Convert.ToString(lector[campo]) : "";
        }
        #endregion
    }
}
