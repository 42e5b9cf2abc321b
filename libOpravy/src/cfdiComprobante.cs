using System.Xml;
using System.Xml.Serialization;

namespace libOpravy
{
    /// <summary>
    /// CFDI 4.0 (http://www.sat.gob.mx/cfd/4) para XmlSerializer. Los atributos van en el orden
    /// del esquema; un texto nulo no se escribe, y un valor opcional que no es texto se escribe
    /// solo si se le asigno (su XxxSpecified lo marca el set).
    /// </summary>
    [XmlRoot(Namespace = Comprobante.cfdi, IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = Comprobante.cfdi)]
    public class Comprobante
    {
        internal const string cfdi = "http://www.sat.gob.mx/cfd/4";

        private decimal descuento;
        private decimal tipoCambio;

        [XmlAttribute("schemaLocation", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
        public string xsi { get; set; }
        [XmlAttribute] public string Version { get; set; } = "4.0";
        [XmlAttribute] public string Folio { get; set; }
        [XmlAttribute] public string Fecha { get; set; }
        [XmlAttribute] public string Sello { get; set; }
        [XmlAttribute] public string FormaPago { get; set; }
        [XmlAttribute] public string NoCertificado { get; set; }
        [XmlAttribute] public string Certificado { get; set; }
        [XmlAttribute] public string CondicionesDePago { get; set; }
        [XmlAttribute] public decimal SubTotal { get; set; }
        [XmlAttribute] public decimal Descuento { get { return descuento; } set { descuento = value; DescuentoSpecified = true; } }
        [XmlIgnore] public bool DescuentoSpecified { get; set; }
        [XmlAttribute] public string Moneda { get; set; }
        [XmlAttribute] public decimal TipoCambio { get { return tipoCambio; } set { tipoCambio = value; TipoCambioSpecified = true; } }
        [XmlIgnore] public bool TipoCambioSpecified { get; set; }
        [XmlAttribute] public decimal Total { get; set; }
        [XmlAttribute] public string TipoDeComprobante { get; set; }
        [XmlAttribute] public string Exportacion { get; set; } = "01";
        [XmlAttribute] public string MetodoPago { get; set; }
        [XmlAttribute] public string LugarExpedicion { get; set; }

        public ComprobanteInformacionGlobal InformacionGlobal { get; set; }
        public ComprobanteEmisor Emisor { get; set; }
        public ComprobanteReceptor Receptor { get; set; }
        [XmlArrayItem("Concepto", IsNullable = false)]
        public ComprobanteConcepto[] Conceptos { get; set; }
        public ComprobanteImpuestos Impuestos { get; set; }
        public ComprobanteComplemento Complemento { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.cfdi)]
    public class ComprobanteInformacionGlobal
    {
        [XmlAttribute] public string Periodicidad { get; set; }
        [XmlAttribute] public string Meses { get; set; }
        [XmlAttribute] public string Año { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.cfdi)]
    public class ComprobanteEmisor
    {
        [XmlAttribute] public string Rfc { get; set; }
        [XmlAttribute] public string Nombre { get; set; }
        [XmlAttribute] public string RegimenFiscal { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.cfdi)]
    public class ComprobanteReceptor
    {
        private c_Pais residenciaFiscal;

        [XmlAttribute] public string Rfc { get; set; }
        [XmlAttribute] public string Nombre { get; set; }
        [XmlAttribute] public string DomicilioFiscalReceptor { get; set; }
        [XmlAttribute] public c_Pais ResidenciaFiscal { get { return residenciaFiscal; } set { residenciaFiscal = value; ResidenciaFiscalSpecified = true; } }
        [XmlIgnore] public bool ResidenciaFiscalSpecified { get; set; }
        [XmlAttribute] public string RegimenFiscalReceptor { get; set; }
        [XmlAttribute] public string UsoCFDI { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.cfdi)]
    public class ComprobanteConcepto
    {
        private decimal descuento;

        [XmlAttribute] public string ClaveProdServ { get; set; }
        [XmlAttribute] public string NoIdentificacion { get; set; }
        [XmlAttribute] public decimal Cantidad { get; set; }
        [XmlAttribute] public string ClaveUnidad { get; set; }
        [XmlAttribute] public string Unidad { get; set; }
        [XmlAttribute] public string Descripcion { get; set; }
        [XmlAttribute] public decimal ValorUnitario { get; set; }
        [XmlAttribute] public decimal Importe { get; set; }
        [XmlAttribute] public decimal Descuento { get { return descuento; } set { descuento = value; DescuentoSpecified = true; } }
        [XmlIgnore] public bool DescuentoSpecified { get; set; }
        [XmlAttribute] public string ObjetoImp { get; set; }

        public ComprobanteConceptoImpuestos Impuestos { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.cfdi)]
    public class ComprobanteConceptoImpuestos
    {
        [XmlArrayItem("Traslado", IsNullable = false)]
        public ComprobanteConceptoImpuestosTraslado[] Traslados { get; set; }
        [XmlArrayItem("Retencion", IsNullable = false)]
        public ComprobanteConceptoImpuestosRetencion[] Retenciones { get; set; }
    }

    /// <summary>
    /// Atributos que comparten los traslados y retenciones de un concepto y los traslados del
    /// resumen, en el orden del esquema.
    /// </summary>
    [XmlType(Namespace = Comprobante.cfdi)]
    public class ComprobanteImpuestoDetalle
    {
        [XmlAttribute] public decimal Base { get; set; }
        [XmlAttribute] public string Impuesto { get; set; }
        [XmlAttribute] public string TipoFactor { get; set; }
        [XmlAttribute] public decimal TasaOCuota { get; set; }
        [XmlAttribute] public decimal Importe { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.cfdi)]
    public class ComprobanteConceptoImpuestosTraslado : ComprobanteImpuestoDetalle
    {
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.cfdi)]
    public class ComprobanteConceptoImpuestosRetencion : ComprobanteImpuestoDetalle
    {
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.cfdi)]
    public class ComprobanteImpuestos
    {
        private decimal totalImpuestosRetenidos;
        private decimal totalImpuestosTrasladados;

        [XmlArrayItem("Retencion", IsNullable = false)]
        public ComprobanteImpuestosRetencion[] Retenciones { get; set; }
        [XmlArrayItem("Traslado", IsNullable = false)]
        public ComprobanteImpuestosTraslado[] Traslados { get; set; }

        [XmlAttribute] public decimal TotalImpuestosRetenidos { get { return totalImpuestosRetenidos; } set { totalImpuestosRetenidos = value; TotalImpuestosRetenidosSpecified = true; } }
        [XmlIgnore] public bool TotalImpuestosRetenidosSpecified { get; set; }
        [XmlAttribute] public decimal TotalImpuestosTrasladados { get { return totalImpuestosTrasladados; } set { totalImpuestosTrasladados = value; TotalImpuestosTrasladadosSpecified = true; } }
        [XmlIgnore] public bool TotalImpuestosTrasladadosSpecified { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.cfdi)]
    public class ComprobanteImpuestosRetencion
    {
        [XmlAttribute] public string Impuesto { get; set; }
        [XmlAttribute] public decimal Importe { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.cfdi)]
    public class ComprobanteImpuestosTraslado : ComprobanteImpuestoDetalle
    {
    }

    /// <summary>
    /// El complemento (Pagos 2.0, Carta Porte 2.0 o el timbre) va tal cual, como un elemento.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = Comprobante.cfdi)]
    public class ComprobanteComplemento
    {
        [XmlAnyElement] public XmlElement Any { get; set; }
    }
}
