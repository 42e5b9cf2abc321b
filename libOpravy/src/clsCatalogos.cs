using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace libOpravy
{
    /// <summary>
    /// Catalogos de la empresa (articulos, clientes, reportes, configuraciones...) sobre la base
    /// que eligen las conexiones de la sesion.
    /// </summary>
    public class clsCatalogos<T> : clsDatos<T> where T : efEntidad
    {
        public clsCatalogos(List<modConexiones> conexionesEncriptadas, modSesion sesion) : base(conexionesEncriptadas, sesion)
        {
        }

        #region Catalogo
        public List<T> consultar(string tabla, string condicion)
        {
            return consultar(tabla, condicion, "");
        }
        /// <summary>
        /// Da de baja (Estatus 0) los registros del catalogo; los listados solo muestran los
        /// activos.
        /// </summary>
        public void eliminarElementosDeCatalogo(List<string> ids, enumCatalogo catalogo)
        {
            string tabla = tablaCatalogo(catalogo).ToString();
            foreach (string id in ids)
                clsADConexion.escritura(cadenaConexion, "UPDATE Tabla." + tabla + " SET Estatus = 0, FechaModificacion = @p0 WHERE Id = @p1", new object[] { clsHelpers.DateNow(sesion.ZonaHoraria), id });
        }
        private static enumTablaCatalogo tablaCatalogo(enumCatalogo catalogo)
        {
            switch (catalogo)
            {
                case enumCatalogo.Articulos:
                case enumCatalogo.articulos:
                case enumCatalogo.ArticulosDBF: return enumTablaCatalogo.articulos;
                case enumCatalogo.Clientes: return enumTablaCatalogo.clientes;
                case enumCatalogo.Proveedores: return enumTablaCatalogo.proveedores;
                case enumCatalogo.Reportes: return enumTablaCatalogo.reportes;
                case enumCatalogo.Permisos: return enumTablaCatalogo.permisos;
                case enumCatalogo.Cajas: return enumTablaCatalogo.cortecaja;
                case enumCatalogo.Promociones: return enumTablaCatalogo.promociones;
                case enumCatalogo.Sucursales: return enumTablaCatalogo.sucursales;
                case enumCatalogo.Validaciones: return enumTablaCatalogo.validaciones;
                case enumCatalogo.Configuraciones: return enumTablaCatalogo.configuraciones;
                default: throw new ArgumentException("El catalogo " + catalogo + " no tiene tabla");
            }
        }
        #endregion

        #region Exportacion
        /// <summary>
        /// Los reportes con esos Id y sus campos como XML (una lista de modReporte), para copiarlos
        /// a otra base.
        /// </summary>
        public string exportarModelo(List<string> ids, modReporte _modelo, enumExtensionesArchivo _extension)
        {
            List<modReporte> reportes = new List<modReporte>();
            foreach (string id in ids)
            {
                efReportes reporte = datos<efReportes>().consultar(id);
                if (reporte != null) reportes.Add(new modReporte { reporte = reporte, campos = camposReporte(id) });
            }
            using (StringWriter texto = new StringWriter())
            {
                new XmlSerializer(typeof(List<modReporte>)).Serialize(texto, reportes);
                return texto.ToString();
            }
        }
        #endregion
    }
}
