using System.Xml.Serialization;

namespace libOpravy
{
    /// <summary>
    /// Complemento Carta Porte 2.0 (http://www.sat.gob.mx/CartaPorte20) para XmlSerializer, con
    /// los miembros que leen el timbrado y las capturas del complemento.
    /// </summary>
    [XmlRoot(Namespace = CartaPorte.cartaPorte20, IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = CartaPorte.cartaPorte20)]
    public class CartaPorte
    {
        internal const string cartaPorte20 = "http://www.sat.gob.mx/CartaPorte20";

        [XmlAttribute] public string Version { get; set; } = "2.0";
        [XmlAttribute] public CartaPorteTranspInternac TranspInternac { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = CartaPorte.cartaPorte20)]
    public class CartaPorteUbicacion
    {
        [XmlAttribute] public CartaPorteUbicacionTipoUbicacion TipoUbicacion { get; set; }
        public CartaPorteUbicacionDomicilio Domicilio { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = CartaPorte.cartaPorte20)]
    public class CartaPorteUbicacionDomicilio
    {
        [XmlAttribute] public c_Pais Pais { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = CartaPorte.cartaPorte20)]
    public class CartaPorteMercancias
    {
    }

    [XmlType(AnonymousType = true, Namespace = CartaPorte.cartaPorte20)]
    public class CartaPorteMercanciasMercancia
    {
        [XmlAttribute] public c_ClaveUnidad ClaveUnidad { get; set; }
        [XmlAttribute] public CartaPorteMercanciasMercanciaMaterialPeligroso MaterialPeligroso { get; set; }
        [XmlAttribute] public c_Moneda Moneda { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = CartaPorte.cartaPorte20)]
    public class CartaPorteMercanciasMercanciaPedimentos
    {
    }

    [XmlType(AnonymousType = true, Namespace = CartaPorte.cartaPorte20)]
    public class CartaPorteMercanciasMercanciaGuiasIdentificacion
    {
    }

    [XmlType(AnonymousType = true, Namespace = CartaPorte.cartaPorte20)]
    public class CartaPorteMercanciasMercanciaCantidadTransporta
    {
        [XmlAttribute] public c_CveTransporte CvesTransporte { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = CartaPorte.cartaPorte20)]
    public class CartaPorteMercanciasAutotransporte
    {
        [XmlAttribute] public c_TipoPermiso PermSCT { get; set; }
        public CartaPorteMercanciasAutotransporteSeguros Seguros { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = CartaPorte.cartaPorte20)]
    public class CartaPorteMercanciasAutotransporteSeguros
    {
        [XmlAttribute] public string AseguraRespCivil { get; set; }
        [XmlAttribute] public string PolizaRespCivil { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = CartaPorte.cartaPorte20)]
    public class CartaPorteTiposFigura
    {
        [XmlAttribute] public c_FiguraTransporte TipoFigura { get; set; }
        [XmlAttribute] public c_Pais ResidenciaFiscalFigura { get; set; }
        public CartaPorteTiposFiguraDomicilio Domicilio { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = CartaPorte.cartaPorte20)]
    public class CartaPorteTiposFiguraPartesTransporte
    {
    }

    [XmlType(AnonymousType = true, Namespace = CartaPorte.cartaPorte20)]
    public class CartaPorteTiposFiguraDomicilio
    {
        [XmlAttribute] public c_Pais Pais { get; set; }
    }

    public enum CartaPorteTranspInternac
    {
        Sí,
        No,
    }
    public enum CartaPorteUbicacionTipoUbicacion
    {
        Origen,
        Destino,
    }
    public enum CartaPorteMercanciasMercanciaMaterialPeligroso
    {
        Sí,
        No,
    }
}
