using System.ComponentModel;

namespace libOpravy
{
    /// <summary>
    /// Catalogos que abren los listados, las importaciones y los editores. El menu los nombra en
    /// plural y los listados en singular: cada par es un solo valor (el primero es su nombre).
    /// articulos (la busqueda de articulos de un documento) queda aparte, sin editor.
    /// </summary>
    public enum enumCatalogo
    {
        ninguno,
        Articulo,
        Articulos = Articulo,
        articulos,
        ArticulosDBF,
        Cliente,
        Clientes = Cliente,
        Proveedores,
        Proovedor = Proveedores,
        Reporte,
        Reportes = Reporte,
        Permisos,
        Usuario = Permisos,
        CorteCaja,
        Cajas = CorteCaja,
        Promocion,
        Promociones = Promocion,
        Sucursal,
        Sucursales = Sucursal,
        Validaciones,
        Configuraciones
    }
    /// <summary>
    /// Tablas de los catalogos, con su nombre en la base.
    /// </summary>
    public enum enumTablaCatalogo
    {
        articulos,
        clientes,
        proveedores,
        reportes,
        permisos,
        cortecaja,
        promociones,
        sucursales,
        validaciones,
        configuraciones
    }
    /// <summary>
    /// Criterios de los filtros de un reporte; la descripcion es el operador SQL que se usa.
    /// </summary>
    public enum enumCriterioReporte
    {
        [Description("=")] Igual,
        [Description("<>")] Diferente,
        [Description(">")] Mayor,
        [Description("<")] Menor,
        [Description(">=")] MayorIgual,
        [Description("<=")] MenorIgual,
        [Description("LIKE")] Contiene,
        [Description("IN")] EnLista
    }
    public enum enumFormaOrdenarReporte
    {
        [Description("Ascendente")] ASC,
        [Description("Descendente")] DESC
    }
    /// <summary>
    /// Tamanos de pagina de los listados; el nombre sin el guion bajo es el numero.
    /// </summary>
    public enum enumRegistrosPorPagina
    {
        [Description("20")] _20 = 20,
        [Description("50")] _50 = 50,
        [Description("100")] _100 = 100,
        [Description("500")] _500 = 500
    }
    public enum enumExtensionesArchivo
    {
        [Description("Ninguno")] ninguno,
        [Description("Excel (.xlsx)")] XLS,
        [Description("Texto (.txt)")] txt,
        [Description("XML (.xml)")] XML,
        [Description("XML agenda (.xml)")] XML_AGENDA,
        [Description("Agenda")] AGENDA,
        [Description("Pagina web (.html)")] Html,
        [Description("dBase III (.dbf)")] Dbase3,
        [Description("dBase IV (.dbf)")] Dbase4,
        [Description("dBase (.dbf)")] DBF,
        [Description("Word (.docx)")] docx
    }
    public enum enumModoImportacion
    {
        Solo_agregar_nuevos_registros,
        reemplazar,
        descargarYReemplazar
    }
    /// <summary>
    /// Pantalla con la que abre la ventana principal: el nombre de la opcion del menu.
    /// </summary>
    public enum enumopcionMenu
    {
        [Description("Inicio")] Inicio,
        [Description("Abrir turno")] menuAbrirTurno,
        [Description("Articulos")] menuArticulos,
        [Description("Clientes")] menuClientesConsultar,
        [Description("Ventas")] menuConsultarVentas,
        [Description("Reportes")] menuEjecutarReporte
    }
}
