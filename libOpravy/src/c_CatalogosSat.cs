using System.ComponentModel;
using System.Xml.Serialization;

namespace libOpravy
{
    public enum c_FormaPago
    {
        [XmlEnum("01"), Description("01-Efectivo")] Efectivo,
        [XmlEnum("02"), Description("02-Cheque nominativo")] ChequeNominativo,
        [XmlEnum("03"), Description("03-Transferencia electronica de fondos")] TransferenciaElectronica,
        [XmlEnum("04"), Description("04-Tarjeta de credito")] TarjetaCredito,
        [XmlEnum("05"), Description("05-Monedero electronico")] MonederoElectronico,
        [XmlEnum("06"), Description("06-Dinero electronico")] DineroElectronico,
        [XmlEnum("08"), Description("08-Vales de despensa")] ValesDespensa,
        [XmlEnum("12"), Description("12-Dacion en pago")] DacionPago,
        [XmlEnum("13"), Description("13-Pago por subrogacion")] PagoSubrogacion,
        [XmlEnum("14"), Description("14-Pago por consignacion")] PagoConsignacion,
        [XmlEnum("15"), Description("15-Condonacion")] Condonacion,
        [XmlEnum("17"), Description("17-Compensacion")] Compensacion,
        [XmlEnum("23"), Description("23-Novacion")] Novacion,
        [XmlEnum("24"), Description("24-Confusion")] Confusion,
        [XmlEnum("25"), Description("25-Remision de deuda")] RemisionDeuda,
        [XmlEnum("26"), Description("26-Prescripcion o caducidad")] PrescripcionCaducidad,
        [XmlEnum("27"), Description("27-A satisfaccion del acreedor")] SatisfaccionAcreedor,
        [XmlEnum("28"), Description("28-Tarjeta de debito")] TarjetaDebito,
        [XmlEnum("29"), Description("29-Tarjeta de servicios")] TarjetaServicios,
        [XmlEnum("30"), Description("30-Aplicacion de anticipos")] AplicacionAnticipos,
        [XmlEnum("31"), Description("31-Intermediario pagos")] IntermediarioPagos,
        [XmlEnum("99"), Description("99-Por definir")] PorDefinir,
    }
    public enum c_MetodoPago
    {
        [Description("PUE-Pago en una sola exhibicion")] PUE,
        [Description("PPD-Pago en parcialidades o diferido")] PPD,
    }
    public enum c_RegimenFiscal
    {
        [XmlEnum("601"), Description("601-General de Ley Personas Morales")] _601,
        [XmlEnum("603"), Description("603-Personas Morales con Fines no Lucrativos")] _603,
        [XmlEnum("605"), Description("605-Sueldos y Salarios e Ingresos Asimilados a Salarios")] _605,
        [XmlEnum("606"), Description("606-Arrendamiento")] _606,
        [XmlEnum("607"), Description("607-Regimen de Enajenacion o Adquisicion de Bienes")] _607,
        [XmlEnum("608"), Description("608-Demas ingresos")] _608,
        [XmlEnum("610"), Description("610-Residentes en el Extranjero sin Establecimiento Permanente en Mexico")] _610,
        [XmlEnum("611"), Description("611-Ingresos por Dividendos (socios y accionistas)")] _611,
        [XmlEnum("612"), Description("612-Personas Fisicas con Actividades Empresariales y Profesionales")] _612,
        [XmlEnum("614"), Description("614-Ingresos por intereses")] _614,
        [XmlEnum("615"), Description("615-Regimen de los ingresos por obtencion de premios")] _615,
        [XmlEnum("616"), Description("616-Sin obligaciones fiscales")] _616,
        [XmlEnum("620"), Description("620-Sociedades Cooperativas de Produccion que optan por diferir sus ingresos")] _620,
        [XmlEnum("621"), Description("621-Incorporacion Fiscal")] _621,
        [XmlEnum("622"), Description("622-Actividades Agricolas, Ganaderas, Silvicolas y Pesqueras")] _622,
        [XmlEnum("623"), Description("623-Opcional para Grupos de Sociedades")] _623,
        [XmlEnum("624"), Description("624-Coordinados")] _624,
        [XmlEnum("625"), Description("625-Regimen de las Actividades Empresariales con ingresos a traves de Plataformas Tecnologicas")] _625,
        [XmlEnum("626"), Description("626-Regimen Simplificado de Confianza")] _626,
    }
    public enum c_UsoCFDI
    {
        [Description("G01-Adquisicion de mercancias")] G01,
        [Description("G02-Devoluciones, descuentos o bonificaciones")] G02,
        [Description("G03-Gastos en general")] G03,
        [Description("I01-Construcciones")] I01,
        [Description("I02-Mobiliario y equipo de oficina por inversiones")] I02,
        [Description("I03-Equipo de transporte")] I03,
        [Description("I04-Equipo de computo y accesorios")] I04,
        [Description("I05-Dados, troqueles, moldes, matrices y herramental")] I05,
        [Description("I06-Comunicaciones telefonicas")] I06,
        [Description("I07-Comunicaciones satelitales")] I07,
        [Description("I08-Otra maquinaria y equipo")] I08,
        [Description("D01-Honorarios medicos, dentales y gastos hospitalarios")] D01,
        [Description("D02-Gastos medicos por incapacidad o discapacidad")] D02,
        [Description("D03-Gastos funerales")] D03,
        [Description("D04-Donativos")] D04,
        [Description("D05-Intereses reales efectivamente pagados por creditos hipotecarios (casa habitacion)")] D05,
        [Description("D06-Aportaciones voluntarias al SAR")] D06,
        [Description("D07-Primas por seguros de gastos medicos")] D07,
        [Description("D08-Gastos de transportacion escolar obligatoria")] D08,
        [Description("D09-Depositos en cuentas para el ahorro, primas que tengan como base planes de pensiones")] D09,
        [Description("D10-Pagos por servicios educativos (colegiaturas)")] D10,
        [Description("S01-Sin efectos fiscales")] S01,
        [Description("CP01-Pagos")] CP01,
        [Description("CN01-Nomina")] CN01,
    }
    public enum c_Periodicidad
    {
        [XmlEnum("01"), Description("01-Diario")] Diario,
        [XmlEnum("02"), Description("02-Semanal")] Semanal,
        [XmlEnum("03"), Description("03-Quincenal")] Quincenal,
        [XmlEnum("04"), Description("04-Mensual")] Mensual,
        [XmlEnum("05"), Description("05-Bimestral")] Bimestral,
    }
    public enum c_Meses
    {
        [XmlEnum("01"), Description("01-Enero")] Enero,
        [XmlEnum("02"), Description("02-Febrero")] Febrero,
        [XmlEnum("03"), Description("03-Marzo")] Marzo,
        [XmlEnum("04"), Description("04-Abril")] Abril,
        [XmlEnum("05"), Description("05-Mayo")] Mayo,
        [XmlEnum("06"), Description("06-Junio")] Junio,
        [XmlEnum("07"), Description("07-Julio")] Julio,
        [XmlEnum("08"), Description("08-Agosto")] Agosto,
        [XmlEnum("09"), Description("09-Septiembre")] Septiembre,
        [XmlEnum("10"), Description("10-Octubre")] Octubre,
        [XmlEnum("11"), Description("11-Noviembre")] Noviembre,
        [XmlEnum("12"), Description("12-Diciembre")] Diciembre,
        [XmlEnum("13"), Description("13-Enero-Febrero")] EneroFebrero,
        [XmlEnum("14"), Description("14-Marzo-Abril")] MarzoAbril,
        [XmlEnum("15"), Description("15-Mayo-Junio")] MayoJunio,
        [XmlEnum("16"), Description("16-Julio-Agosto")] JulioAgosto,
        [XmlEnum("17"), Description("17-Septiembre-Octubre")] SeptiembreOctubre,
        [XmlEnum("18"), Description("18-Noviembre-Diciembre")] NoviembreDiciembre,
    }
    /// <summary>
    /// Monedas de uso comun del catalogo c_Moneda (el nombre de cada valor es su clave).
    /// </summary>
    public enum c_Moneda
    {
        [Description("MXN-Peso Mexicano")] MXN,
        [Description("USD-Dolar americano")] USD,
        [Description("EUR-Euro")] EUR,
        [Description("CAD-Dolar Canadiense")] CAD,
        [Description("GBP-Libra Esterlina")] GBP,
        [Description("JPY-Yen")] JPY,
        [Description("CNY-Yuan Renminbi")] CNY,
        [Description("CHF-Franco Suizo")] CHF,
        [Description("BRL-Real brasileno")] BRL,
        [Description("ARS-Peso Argentino")] ARS,
        [Description("CLP-Peso Chileno")] CLP,
        [Description("COP-Peso Colombiano")] COP,
        [Description("PEN-Sol Peruano")] PEN,
        [Description("GTQ-Quetzal")] GTQ,
        [Description("XXX-Ninguna moneda")] XXX,
    }
    /// <summary>
    /// Paises de uso comun del catalogo c_Pais; el nombre de cada valor es su clave, que es el
    /// texto que guarda efDocumento.Pais.
    /// </summary>
    public enum c_Pais
    {
        [Description("MEX-Mexico")] MEX,
        [Description("USA-Estados Unidos")] USA,
        [Description("CAN-Canada")] CAN,
        [Description("GTM-Guatemala")] GTM,
        [Description("BLZ-Belice")] BLZ,
        [Description("HND-Honduras")] HND,
        [Description("SLV-El Salvador")] SLV,
        [Description("NIC-Nicaragua")] NIC,
        [Description("CRI-Costa Rica")] CRI,
        [Description("PAN-Panama")] PAN,
        [Description("CUB-Cuba")] CUB,
        [Description("DOM-Republica Dominicana")] DOM,
        [Description("COL-Colombia")] COL,
        [Description("VEN-Venezuela")] VEN,
        [Description("ECU-Ecuador")] ECU,
        [Description("PER-Peru")] PER,
        [Description("BOL-Bolivia")] BOL,
        [Description("CHL-Chile")] CHL,
        [Description("ARG-Argentina")] ARG,
        [Description("URY-Uruguay")] URY,
        [Description("PRY-Paraguay")] PRY,
        [Description("BRA-Brasil")] BRA,
        [Description("ESP-Espana")] ESP,
        [Description("FRA-Francia")] FRA,
        [Description("DEU-Alemania")] DEU,
        [Description("ITA-Italia")] ITA,
        [Description("GBR-Reino Unido")] GBR,
        [Description("NLD-Paises Bajos")] NLD,
        [Description("CHN-China")] CHN,
        [Description("JPN-Japon")] JPN,
        [Description("KOR-Corea del Sur")] KOR,
        [Description("IND-India")] IND,
        [Description("ZZZ-Otro")] ZZZ,
    }
    /// <summary>
    /// Unidades de uso comun del catalogo c_ClaveUnidad (el nombre de cada valor es su clave).
    /// </summary>
    public enum c_ClaveUnidad
    {
        [Description("H87-Pieza")] H87,
        [Description("EA-Elemento")] EA,
        [Description("E48-Unidad de servicio")] E48,
        [Description("ACT-Actividad")] ACT,
        [Description("XUN-Unidad")] XUN,
        [Description("C62-Uno")] C62,
        [Description("KGM-Kilogramo")] KGM,
        [Description("GRM-Gramo")] GRM,
        [Description("TNE-Tonelada")] TNE,
        [Description("LTR-Litro")] LTR,
        [Description("MLT-Mililitro")] MLT,
        [Description("MTR-Metro")] MTR,
        [Description("CMT-Centimetro")] CMT,
        [Description("MTK-Metro cuadrado")] MTK,
        [Description("MTQ-Metro cubico")] MTQ,
        [Description("XBX-Caja")] XBX,
        [Description("XPK-Paquete")] XPK,
        [Description("KT-Kit")] KT,
        [Description("SET-Conjunto")] SET,
        [Description("PR-Par")] PR,
        [Description("HUR-Hora")] HUR,
        [Description("DAY-Dia")] DAY,
        [Description("MON-Mes")] MON,
    }
    public enum c_CveTransporte
    {
        [XmlEnum("01"), Description("01-Autotransporte")] Autotransporte,
        [XmlEnum("02"), Description("02-Transporte Maritimo")] TransporteMaritimo,
        [XmlEnum("03"), Description("03-Transporte Aereo")] TransporteAereo,
        [XmlEnum("04"), Description("04-Transporte Ferroviario")] TransporteFerroviario,
        [XmlEnum("05"), Description("05-Ducto")] Ducto,
    }
    public enum c_FiguraTransporte
    {
        [XmlEnum("01"), Description("01-Operador")] Operador,
        [XmlEnum("02"), Description("02-Propietario")] Propietario,
        [XmlEnum("03"), Description("03-Arrendador")] Arrendador,
        [XmlEnum("04"), Description("04-Notificado")] Notificado,
    }
    /// <summary>
    /// Permisos de uso comun del catalogo c_TipoPermiso (el nombre de cada valor es su clave).
    /// </summary>
    public enum c_TipoPermiso
    {
        [Description("TPAF01-Autotransporte Federal de carga general")] TPAF01,
        [Description("TPAF02-Transporte privado de carga")] TPAF02,
        [Description("TPAF03-Autotransporte Federal de carga especializada de materiales y residuos peligrosos")] TPAF03,
        [Description("TPXX00-Permiso no contemplado en el catalogo")] TPXX00,
    }
}
