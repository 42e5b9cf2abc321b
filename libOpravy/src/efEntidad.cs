using System;

namespace libOpravy
{
    /// <summary>
    /// Columnas comunes de las tablas: llave Id de texto, estatus (1 = activo, el que filtran las
    /// consultas) y las fechas de auditoria.
    /// </summary>
    public class efEntidad
    {
        public string Id { get; set; } = "";
        public int Estatus { get; set; } = 1;
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaModificacion { get; set; }
        public DateTime FechaActualizacion { get; set; }
        public DateTime FechaSincronizacion { get; set; }
    }
}
