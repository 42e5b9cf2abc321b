using System.ComponentModel;
using System.Xml.Serialization;

namespace libOpravy
{
    public enum c_FormaPago
    {
        [XmlEnum("01"), Description("01-Efectivo")] Efectivo,
    }
    public enum c_MetodoPago
    {
        [Description("PUE-Pago en una sola exhibicion")] PUE,
        [Description("PPD-Pago en parcialidades o diferido")] PPD,
    }
    public enum c_RegimenFiscal
    {
        [XmlEnum("616"), Description("616-Sin obligaciones fiscales")] _616,
    }
    public enum c_UsoCFDI
    {
        [Description("S01-Sin efectos fiscales")] S01,
    }
}
