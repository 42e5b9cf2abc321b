using System.ComponentModel;

namespace libOpravy
{
    /// <summary>
    /// Minutos entre sincronizaciones con el servidor.
    /// </summary>
    public enum enumIntervaloSincronizacion
    {
        [Description("3 Minutos")] _3 = 3,
        [Description("5 Minutos")] _5 = 5,
        [Description("10 Minutos")] _10 = 10,
        [Description("30 Minutos")] _30 = 30,
        [Description("60 Minutos")] _60 = 60,
        [Description("120 Minutos")] _120 = 120,
        [Description("240 Minutos")] _240 = 240
    }

    /// <summary>
    /// Codigos ESC/POS que abren el cajon conectado a la impresora de tickets (bytes en decimal
    /// separados por comas), segun la terminal del cajon.
    /// </summary>
    public enum enumAperturaCajon
    {
        [Description("27,112,0,25,250")] Pin2,
        [Description("27,112,1,25,250")] Pin5
    }

    /// <summary>
    /// Copias que se imprimen de cada etiqueta.
    /// </summary>
    public enum enumCopiasEtiquetas
    {
        una = 1,
        dos = 2,
        tres = 3,
        cuatro = 4,
        cinco = 5,
        seis = 6,
        siete = 7,
        ocho = 8,
        nueve = 9,
        diez = 10
    }

    /// <summary>
    /// Versiones del sistema: punto de venta o casa de envios.
    /// </summary>
    public enum enumVersionesMandarina
    {
        [Description("Punto de venta")] PV,
        [Description("Casa de envios")] CE
    }
}
