/*
 * Seeds a database's report catalog and its table of document stages. Each report method opens
 * clsAD data-access objects with the shared cadenaConexion and sesion. It stores one efReportes
 * row holding a category and an SQL statement, often with bracket tokens such as [AND],
 * [CONDICIONESUSUARIO] or [PAGINACION] kept as literal text. It then stores zero or more
 * efReportesCampos rows, linked back through IdReporte. Field rows are built once and changed
 * between calls, so properties a block does not reassign carry over. insertarValidaciones resends
 * one object the same way for forty efValidaciones stages, through agregar instead of
 * agregarSiNoExiste.
 */
using System;
using Microsoft.EntityFrameworkCore;

namespace libOpravy
{
    #region "Version"
    //1.0.0 Primera version estable
    #endregion
    /// <summary>
    /// Asistente para actualizaciones
    /// </summary>
    internal partial class clsADActualizaciones
    {
        #region "Metodos"
        /// <summary>
        /// Registers the report that lists one document's detail lines under fixed DBF-style column
        /// aliases, plus four field rows. Three of them are Condicion filters on document id,
        /// description and creation date. The fourth, EDDBF0004, carries the code
        /// [NOMBREDOCUMENTO], the same token the FROM clause appends to Tabla.desglose, and sits in
        /// the Valor section instead.
        /// </summary>
        private void crearReporteListadoExportarDesglosesDBF()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(this.cadenaConexion, sesion, false);
            // The SQL is five pieces joined by +, each ending in CR LF plus the next piece's
            // indentation, and that whitespace is stored as part of the statement. Columns written
            // as quoted literals or bare numbers return the same value on every row, so the output
            // always has the full column list. Rows whose Estatus matches 0 are dropped, and the
            // newest lines come first through a fixed ORDER BY rather than an [ORDEN] token.
            efReportes registro = new efReportes
            {
                Id = "ListadoExportarDesglosesDBF",
                Nombre = "Listado para exportar el desglose de un documento a archivo DBF",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT 'ts' TRANSAC,'' SERIE,IdDocumento REFERENCIA,d.FechaCreacion F_MOVIM,'' UUID,'8' CAJERO,IdArticulo ARTICULO,'' ART_PRO,d.Descripcion DESCRIP,'art' TIPO,'' AGENTE,'' CLI_PRO\r\n"
                                    + "                                    ,'' NOMBRE,d.UsuarioCreacion DESC_MOV,0 C_UDEM_C,Cantidad CANTIDAD,d.PiezasPorCaja FACTOR,Costo PCIO_COM,Costo PCIO_PRO,0 PCIO_VTA,'' PCIO_DES,'' PG_GLOBAL,'FALSO' REGLA,'FALSO' CAMBIO,0 NPRECIO\r\n"
                                    + "                                    ,0 DOLAR,'' EXENTO,ValorIeps IEPS,ValorIva IVA,0 PORCENT,InventarioInicial ANTEXIS,InventarioFinal ULTEXIS,0 IMP_P_COM,0 IMP_P_PRO,Importe IMP_P_VTA,Importe IMP_VTA,Descuento IMP_DESC,d.Ieps IMP_IEPS,d.Iva IMP_IVA\r\n"
                                    + "                                    ,d.Isr ISR_RET,d.IvaRetenido IVA_RET,'TerminalCreacion' TERMINAL,'' VENBSC,0 FP_EF,0 FP_DL,0 FP_TJ,0 FP_CH,0 FP_VL,0 FP_NT,0 FP_PY,0 FP_NI,0 FP_CR,'' FPAGO,0 REGS,'' FACTURAR,'' TAGTERM\r\n"
                                    + "                                    ,'' FLAG,'S' EXPORTAR,'TerminalCreacion' EXPTERM,'' F_FACEMI,d.FechaCreacion F_ULT_ACT,'8' U_ULT_ACT,d.FechaCreacion H_ULT_ACT\r\n"
                                    + "                                     FROM Tabla.desglose[NOMBREDOCUMENTO] d INNER JOIN Tabla.Articulos a ON a.Id = d.IdArticulo\r\n"
                                    + "                                     WHERE d.Estatus NOT LIKE 0 [AND] [CONDICIONESUSUARIO] ORDER BY d.FechaCreacion DESC"

            };
            // The report row is written before any of its field rows, and each field row points
            // back to it through the identical string ListadoExportarDesglosesDBF in IdReporte.
            bdReportes.agregarSiNoExiste(registro);
            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            // TipoCampo and SeccionReporte come from enum ToString(), which yields the member
            // name. The stored text is therefore Texto and Condicion, the same strings the later
            // methods write as literals.
            efReportesCampos campo = new efReportesCampos
            {
                Id = "EDDBF0001",
                IdReporte = "ListadoExportarDesglosesDBF",
                CodigoCampo = "[Campo1]",
                TipoCampo = enumTipoCampoReporte.Texto.ToString(),
                NombreCampo = "d.IdDocumento",
                Etiqueta = "IdDocumento",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = enumSeccionReporte.Condicion.ToString(),
            };
            bdReportesCampos.agregarSiNoExiste(campo);
            // campo is reused. IdReporte and the four dates stay from EDDBF0001, and each
            // block overwrites the remaining fields.
            campo.Id = "EDDBF0002";
            campo.CodigoCampo = "[Campo2]";
            campo.TipoCampo = enumTipoCampoReporte.Texto.ToString();
            campo.NombreCampo = "d.Descripcion";
            campo.Etiqueta = "Descripcion";
            campo.SeccionReporte = enumSeccionReporte.Condicion.ToString();
            bdReportesCampos.agregarSiNoExiste(campo);
            campo.Id = "EDDBF0003";
            campo.CodigoCampo = "[Campo3]";
            // The only field here typed Fechas; it names d.FechaCreacion, the same column the
            // statement sorts on in descending order.
            campo.TipoCampo = enumTipoCampoReporte.Fechas.ToString();
            campo.NombreCampo = "d.FechaCreacion";
            campo.Etiqueta = "Fecha Creacion";
            campo.SeccionReporte = enumSeccionReporte.Condicion.ToString();
            bdReportesCampos.agregarSiNoExiste(campo);
            campo.Id = "EDDBF0004";
            // Both CodigoCampo and NombreCampo are the literal token [NOMBREDOCUMENTO] found in
            // the FROM clause, the type becomes Objeto and the section becomes Valor, unlike the
            // three Condicion fields before it.
            campo.CodigoCampo = "[NOMBREDOCUMENTO]";
            campo.TipoCampo = enumTipoCampoReporte.Objeto.ToString();
            campo.NombreCampo = "[NOMBREDOCUMENTO]";
            campo.Etiqueta = "Nombre documento";
            campo.SeccionReporte = enumSeccionReporte.Valor.ToString();
            bdReportesCampos.agregarSiNoExiste(campo);                       
        }
        /// <summary>
        /// Registers the article export report with a single Condicion field on Descripcion; here
        /// Nombre simply repeats Id. The field writes Texto and Condicion as literals, equal to the
        /// enum names used by the desglose report.
        /// </summary>
        private void crearReporteListadoExportarArticulosDBF()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion, false);
            // The verbatim string joins Tabla.articulos to Tabla.ArticulosInventario on a shared
            // Id and keeps only articles with a.Estatus = 1. It fills DBF columns such as TIPO,
            // FACTOR, DECIMALES, EXCENTO and DESCUENTO with constants. It ends with an [ORDEN]
            // token instead of a fixed ORDER BY, and apart from Estatus its columns are
            // unqualified.
            efReportes registro = new efReportes
            {
                Id = "ListadoExportarArticulosDBF",
                Nombre = "ListadoExportarArticulosDBF",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT CodigoBarras ARTICULO,'' ALTERNA,Descripcion DESCRIP,UnidadMedidadCaja UDEM_C, UnidadMeidad UDEM, 'N' TIPO, 1.0 FACTOR,'N' DECIMALES, '' IMAGEN, 'N' EXCENTO,IEPS, IVA, GRUPO, CLASIFICACION DEPARTAMENTO, InventarioMinimo  MINIMO, InventarioMaximo MAXIMO,0.0 DESCUENTO,CaducidadMasReciente CADUCIDAD FROM Tabla.articulos a INNER JOIN Tabla.ArticulosInventario i ON a.Id = i.Id WHERE a.Estatus=1 [AND] [CONDICIONESUSUARIO] [ORDEN]"
            };
            bdReportes.agregarSiNoExiste(registro);
            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            // The field id prefix LADBF pairs with this report the way EDDBF pairs with the
            // desglose report.
            efReportesCampos campo = new efReportesCampos
            {
                Id = "LADBF0001",
                IdReporte = "ListadoExportarArticulosDBF",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "Descripcion",
                Etiqueta = "Descripcion",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion",
            };
            bdReportesCampos.agregarSiNoExiste(campo);            
        }
        /// <summary>
        /// Registers a report with no field rows, so only its stored SQL defines it. The SQL
        /// returns each active article's bar code, unit and product-service key under DBF column
        /// names.
        /// </summary>
        private void crearReporteListadoSatDBF()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion, false);
            // The tokens here touch each other and the 1 with no spaces between them, so whatever
            // text takes the place of [AND], [CONDICIONESUSUARIO] or [ORDEN] has to bring its own
            // spacing for the SQL to parse.
            efReportes registro = new efReportes
            {
                Id = "ListadoSatDBF",
                Nombre = "ListadoSatDBF",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT CodigoBarras ARTICULO, UnidadMedida C_UNIDAD,ClaveProductosServicios PROSERV FROM Tabla.aArticulos WHERE Estatus = 1[AND][CONDICIONESUSUARIO][ORDEN]"
            };
            bdReportes.agregarSiNoExiste(registro);
        }
        /// <summary>
        /// Registers the price export report, again without field rows. PCIO_ULT and PCIO_COM both
        /// come from UltimoCosto, Precio1 to Precio4 map to PCIO_VTA through PCIO_VTA4, and the
        /// volume and LIBRE columns are constants.
        /// </summary>
        private void crearReporteListadoPreciosDBF()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion, false);
            // Ends with the same tightly packed [AND][CONDICIONESUSUARIO][ORDEN] tail as
            // ListadoSatDBF, with the same need for replacement text to supply its own spaces.
            efReportes registro = new efReportes
            {
                Id = "ListadoPreciosDBF",
                Nombre = "ListadoPreciosDBF",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT CodigoBarras ARTICULO, 'N' DOLARES, UltimoCosto PCIO_ULT, UltimoCosto PCIO_COM, Precio1 PCIO_VTA, Precio2 PCIO_VTA2,Precio3 PCIO_VTA3, Precio4 PCIO_VTA4, 0.0 VOLUMEN,0.0 VOLUMEN2,0.0 VOLUMEN3,0.0 VOLUMEN4,1 LIBRE, 1 LIBRE_NUM, 0.0 LIBRE_FAC,1 LIBRE_DIV FROM Tabla.aArticulos WHERE Estatus = 1[AND][CONDICIONESUSUARIO][ORDEN]"
            };
            bdReportes.agregarSiNoExiste(registro);
        }
        /// <summary>
        /// Inserts the stage catalog: forty efValidaciones rows, each keyed by a letter prefix, a
        /// sequence number and a stage name, and tied to a document name. One registro object goes
        /// to agregar, then its Id, NombreDocumento and flags are overwritten and it goes again.
        /// The four dates set in the initializer are never reassigned on the object. Unlike the
        /// report methods, this one calls agregar, not agregarSiNoExiste.
        /// </summary>
        private void insertarValidaciones()
        {
            clsAD<efValidaciones> bdValidaciones = new clsAD<efValidaciones>(this.cadenaConexion, sesion, false);
            efValidaciones registro = new efValidaciones
            {
                Id = "C01-Solicitud",
                NombreDocumento = "requisicion",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
            };
            // C01-Solicitud is sent with ValidacionObligatoria, AfectaInventario and
            // AfectaFinanzas at whatever efValidaciones starts them with, because the initializer
            // sets none of the three.
            bdValidaciones.agregar(registro);
            // From C02 on, every block assigns both ValidacionObligatoria and AfectaInventario
            // before its agregar, so neither flag leaks from one stage into the next. C01 and C02
            // share the document name requisicion, while C03 to C05 use compra.
            registro.Id = "C02-Cotizacion";
            registro.NombreDocumento = "requisicion";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = false;
            bdValidaciones.agregar(registro);
            // Among the five C stages, C03 and C04 are the mandatory ones and only C05 affects
            // inventory.
            registro.Id = "C03-Pedido";
            registro.NombreDocumento = "compra";
            registro.ValidacionObligatoria = true;
            registro.AfectaInventario = false;
            bdValidaciones.agregar(registro);
            registro.Id = "C04-Recibido";
            registro.NombreDocumento = "compra";
            registro.ValidacionObligatoria = true;
            registro.AfectaInventario = false;
            bdValidaciones.agregar(registro);
            registro.Id = "C05-Compra";
            registro.NombreDocumento = "compra";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            // The V stages mirror the C series on the sales side: V01 and V02 belong to cotizacion
            // and V03 to V05 to venta. V03 is the only mandatory one, and V04 and V05 affect
            // inventory.
            registro.Id = "V01-Solicitud";
            registro.NombreDocumento = "cotizacion";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = false;
            bdValidaciones.agregar(registro);
            registro.Id = "V02-Cotizacion";
            registro.NombreDocumento = "cotizacion";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = false;
            bdValidaciones.agregar(registro);
            registro.Id = "V03-Pedido";
            registro.NombreDocumento = "venta";
            registro.ValidacionObligatoria = true;
            registro.AfectaInventario = false;
            bdValidaciones.agregar(registro);
            registro.Id = "V04-Entregado";
            registro.NombreDocumento = "venta";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            registro.Id = "V05-Venta";
            registro.NombreDocumento = "venta";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            // E01 and E02 use solicitudentrada, and E03 and E04 use entrada. E02 and E03 are
            // mandatory. E03-Recibido is the stage that ListadoValidarEntradas matches through
            // LIKE '%E03%'.
            registro.Id = "E01-Capturando";
            registro.NombreDocumento = "solicitudentrada";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = false;
            bdValidaciones.agregar(registro);
            registro.Id = "E02-Enviado";
            registro.NombreDocumento = "solicitudentrada";
            registro.ValidacionObligatoria = true;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            registro.Id = "E03-Recibido";
            registro.NombreDocumento = "entrada";
            registro.ValidacionObligatoria = true;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            registro.Id = "E04-Confirmado";
            registro.NombreDocumento = "entrada";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            // S01 and S02 use solicitudsalida, and S03 to S06 use salida. S03-Surtiendo, the only
            // mandatory S stage, is what ListadoValidarSalidas matches with '%S03%'. S05-Entregado
            // is the exact value ListadoCartaPorteSalidas filters on, so renaming either stage
            // changes what those reports return.
            registro.Id = "S01-Pedido";
            registro.NombreDocumento = "solicitudsalida";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = false;
            bdValidaciones.agregar(registro);
            registro.Id = "S02-Surtir";
            registro.NombreDocumento = "solicitudsalida";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            registro.Id = "S03-Surtiendo";
            registro.NombreDocumento = "salida";
            registro.ValidacionObligatoria = true;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            registro.Id = "S04-Surtido";
            registro.NombreDocumento = "salida";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            registro.Id = "S05-Entregado";
            registro.NombreDocumento = "salida";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            registro.Id = "S06-Timbrado";
            registro.NombreDocumento = "salida";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            // These blocks assign AfectaInventario before ValidacionObligatoria. The order is
            // harmless because both are set before agregar. Only I04-Confirmado affects inventory.
            registro.Id = "I01-Solicitado";
            registro.NombreDocumento = "inventario";
            registro.AfectaInventario = false;
            registro.ValidacionObligatoria = false;
            bdValidaciones.agregar(registro);
            registro.Id = "I02-Contando";
            registro.NombreDocumento = "inventario";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = false;
            bdValidaciones.agregar(registro);
            registro.Id = "I03-Aprobacion";
            registro.NombreDocumento = "inventario";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = false;
            bdValidaciones.agregar(registro);
            registro.Id = "I04-Confirmado";
            registro.NombreDocumento = "inventario";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            // FC and FV each have two steps for their invoice document; in both, only the Timbrado
            // step affects inventory and neither step is mandatory.
            registro.Id = "FC01-Capturando";
            registro.NombreDocumento = "facturacompra";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = false;
            bdValidaciones.agregar(registro);
            registro.Id = "FC02-Timbrado";
            registro.NombreDocumento = "facturacompra";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            registro.Id = "FV01-Capturando";
            registro.NombreDocumento = "facturaventa";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = false;
            bdValidaciones.agregar(registro);
            registro.Id = "FV02-Timbrado";
            registro.NombreDocumento = "facturaventa";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            // All three R stages and all three D stages affect inventory, and none of them is
            // mandatory.
            registro.Id = "R01-Enviado";
            registro.NombreDocumento = "rechazo";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            registro.Id = "R02-Confirmado";
            registro.NombreDocumento = "rechazo";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            registro.Id = "R03-Timbrado";
            registro.NombreDocumento = "rechazo";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            registro.Id = "D01-Recibido";
            registro.NombreDocumento = "devolucion";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            registro.Id = "D02-Confirmado";
            registro.NombreDocumento = "devolucion";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            registro.Id = "D03-Timbrado";
            registro.NombreDocumento = "devolucion";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = true;
            bdValidaciones.agregar(registro);
            // AfectaFinanzas is first assigned here. It is true in every PA and CO block, and none
            // of those six stages affects inventory. Stages before PA01 never assign it, so they
            // carry its starting value.
            registro.Id = "PA01-Enviado";
            registro.NombreDocumento = "pago";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = false;
            registro.AfectaFinanzas = true;
            bdValidaciones.agregar(registro);
            registro.Id = "PA02-Confirmado";
            registro.NombreDocumento = "pago";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = false;
            registro.AfectaFinanzas = true;
            bdValidaciones.agregar(registro);
            registro.Id = "PA03-Timbrado";
            registro.NombreDocumento = "pago";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = false;
            registro.AfectaFinanzas = true;
            bdValidaciones.agregar(registro);
            // The CO stages repeat the PA pattern for the cobro document: not mandatory, no
            // inventory effect, finances affected.
            registro.Id = "CO01-Recibido";
            registro.NombreDocumento = "cobro";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = false;
            registro.AfectaFinanzas = true;
            bdValidaciones.agregar(registro);
            registro.Id = "CO02-Confirmado";
            registro.NombreDocumento = "cobro";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = false;
            registro.AfectaFinanzas = true;
            bdValidaciones.agregar(registro);
            registro.Id = "CO03-Timbrado";
            registro.NombreDocumento = "cobro";
            registro.ValidacionObligatoria = false;
            registro.AfectaInventario = false;
            registro.AfectaFinanzas = true;
            bdValidaciones.agregar(registro);
        }
        /// <summary>
        /// Registers a search report over a catalog table for one catalog name, plus two Condicion
        /// fields on Codigo and Descripcion. The caller supplies the report id and name, the
        /// catalog name, a prefix for the field ids and the table. With prefijoIdCampos BQ, for
        /// example, the fields get ids BQ0001 and BQ0002.
        /// </summary>
        private void crearReporteBusquedas(string id, string nombre, string nombreCatalogo, string prefijoIdCampos, string tabla)
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion, false);
            // nombreCatalogo goes inside a quoted SQL literal after each single quote is doubled,
            // so A'B becomes 'A''B'. A null nombreCatalogo yields null from ?., and concatenation
            // turns that into the empty literal ''. tabla is inserted into FROM exactly as passed.
            // Each row returns Codigo as Id, plus Codigo, a dash and Descripcion joined by ||, so
            // Codigo 01 with Descripcion Caja gives 01-Caja.
            efReportes registro = new efReportes
            {
                Id = id,
                Nombre = nombre,
                Categoria = "Busquedas",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria), 
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Codigo Id, Codigo || '-' || Descripcion Descripcion FROM " + tabla + " WHERE Estatus = 1 AND NombreCatalogo = '" + nombreCatalogo?.Replace("'", "''") + "' [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            bdReportes.agregarSiNoExiste(registro);
            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos campo = new efReportesCampos
            {
                Id = prefijoIdCampos + "0001",
                IdReporte = id,
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "Codigo",
                Etiqueta = "Codigo",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion",
            };
            bdReportesCampos.agregarSiNoExiste(campo);
            // TipoCampo and SeccionReporte are reassigned to the values they already hold from the
            // first field.
            campo.Id = prefijoIdCampos + "0002";
            campo.CodigoCampo = "[Campo2]";
            campo.TipoCampo = "Texto";
            campo.NombreCampo = "Descripcion";
            campo.Etiqueta = "Descripcion";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);
        }
        /// <summary>
        /// Registers the list of delivered outgoing documents, filtered on the exact stage
        /// S05-Entregado that insertarValidaciones creates, with Condicion fields on Id,
        /// NombreEmpresa and FechaDocumento.
        /// </summary>
        private void crearReporteListadoCartaPorteSalidas()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion, false);
            // Total is rounded to two decimals, so 10.456 shows as 10.46. Only rows with Estatus =
            // 1 are kept, whereas the ListadoValidar reports only exclude Estatus 0.
            efReportes registro = new efReportes
            {
                Id = "ListadoCartaPorteSalidas",
                Nombre = "Listado de salidas",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT [CAMPOAGRUPAR] Id,NombreValidacion,FechaDocumento,FechaSincronizacion,NombreEmpresa,ROUND(Total,2) Total FROM Tabla.DocumentoSalida WHERE Estatus = 1 AND NombreValidacion = 'S05-Entregado' [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]"
            };
            bdReportes.agregarSiNoExiste(registro);
            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos campo = new efReportesCampos
            {
                Id = "LCPS0001",
                IdReporte = "ListadoCartaPorteSalidas",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "Id",
                Etiqueta = "Id",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion",
            };
            bdReportesCampos.agregarSiNoExiste(campo);
            campo.Id = "LCPS0002";
            campo.CodigoCampo = "[Campo2]";
            campo.TipoCampo = "Texto";
            campo.NombreCampo = "NombreEmpresa";
            campo.Etiqueta = "NombreEmpresa";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);
            campo.Id = "LCPS0003";
            campo.CodigoCampo = "[Campo3]";
            // FechaDocumento is the one field typed Fechas in this report.
            campo.TipoCampo = "Fechas";
            campo.NombreCampo = "FechaDocumento";
            campo.Etiqueta = "FechaDocumento";
            campo.SeccionReporte = "Condicion";
            bdReportesCampos.agregarSiNoExiste(campo);
        }
        /// <summary>
        /// Registers the purchase-order detail query with one Condicion field whose id, CDPC, has
        /// no numeric suffix. Its NombreCampo d.idDocumento uses the d alias the FROM clause gives
        /// Tabla.DesgloseCompra, and it names a column the SELECT list does not return.
        /// </summary>
        private void crearReporteConsultarDesglosePedidoCompra()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion, false);
            // There is no [ORDEN] or [PAGINACION] token; rows are always sorted by d.FechaCreacion
            // descending. Tabla.Articulos is joined only to add CodigoBarras.
            efReportes registro = new efReportes
            {
                Id = "ConsultarDesglosePedidoCompra",
                Nombre = "Listado Para Mostrar el desglose de un pedidoCompra",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT d.Id,d.IdArticulo,a.CodigoBarras, d.Descripcion,d.Cantidad, d.PrecioUnitario,d.CantidadCapturada,d.validados,ROUND(Total,2) Total FROM Tabla.DesgloseCompra d INNER JOIN Tabla.Articulos a ON a.Id = d.IdArticulo WHERE  d.Estatus NOT LIKE 0 [AND] [CONDICIONESUSUARIO] ORDER BY d.FechaCreacion DESC",
            };
            bdReportes.agregarSiNoExiste(registro);
            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos campo = new efReportesCampos
            {
                Id = "CDPC",
                IdReporte = "ConsultarDesglosePedidoCompra",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "d.idDocumento",
                Etiqueta = "idDocumento",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion",
            };
            bdReportesCampos.agregarSiNoExiste(campo);
        }
        /// <summary>
        /// Registers the query that reads sales detail lines for invoicing, with one Condicion
        /// field on des.IdDocumento.
        /// </summary>
        private void crearReporteConsultarDesgloseVentaFactura()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion, false);
            // Instead of bracket tokens, this statement has the composite-format slots {0}, after
            // Tabla. for the detail table, and {1}, inside IN('...'). A line is kept only if its
            // IEPS rate is zero or both rate and amount are positive, the same holds for IVA, and
            // Importe is positive. For example, ValorIeps 8 with Ieps 0 is dropped, while
            // ValorIeps 0 passes whatever Ieps holds. The documentoventa subquery adds Folio.
            efReportes registro = new efReportes
            {
                Id = "ConsultarDesgloseVentaFactura",
                Nombre = "Listado para descargar desgloses de venta a facturar",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = "SELECT '' Id,IdDocumento IdDocumentoOrigen,0 InventarioInicial,0 Actualizados,0 InventarioFinal,* FROM Tabla.{0} des INNER JOIN (SELECT Id,Folio FROM Tabla.documentoventa) doc ON des.IdDocumento = doc.Id \r\n"
                                    + "                                    WHERE IdDocumento IN('{1}') AND des.Estatus NOT LIKE 0 AND ((des.ValorIeps > 0 AND des.Ieps > 0) OR des.ValorIeps = 0) \r\n"
                                    + "                                    AND ((des.ValorIva > 0 AND des.Iva > 0) OR des.ValorIva = 0)\r\n"
                                    + "                                    AND des.Importe > 0 ORDER BY des.IdDocumento"
            };
            bdReportes.agregarSiNoExiste(registro);
            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos campo = new efReportesCampos
            {
                Id = "CDVF01",
                IdReporte = "ConsultarDesgloseVentaFactura",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "des.IdDocumento",
                Etiqueta = "IdDocumento",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion",
            };
            bdReportesCampos.agregarSiNoExiste(campo);
        }
        /// <summary>
        /// Registers the list of incoming documents awaiting validation, with one Condicion field
        /// on NombreEmpresa.
        /// </summary>
        private void crearReporteValidarEntradas()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion, false);
            // Same column list and rounding as ListadoCartaPorteSalidas, but rows come from
            // Tabla.DocumentoEntrada. LIKE '%E03%' admits any NombreValidacion containing E03,
            // such as E03-Recibido.
            efReportes registro = new efReportes
            {
                Id = "ListadoValidarEntradas",
                Nombre = "Listado Para validacion de Entradas",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT [CAMPOAGRUPAR] Id,NombreValidacion,FechaDocumento,FechaSincronizacion,NombreEmpresa,ROUND(Total,2) Total FROM Tabla.DocumentoEntrada WHERE Estatus NOT LIKE 0 AND NombreValidacion LIKE '%E03%'  [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
            };
            bdReportes.agregarSiNoExiste(registro);
            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos campo = new efReportesCampos
            {
                Id = "LVE",
                IdReporte = "ListadoValidarEntradas",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "NombreEmpresa",
                Etiqueta = "NombreEmpresa",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion",
            };
            bdReportesCampos.agregarSiNoExiste(campo);
        }
        /// <summary>
        /// Registers the detail query for entry validation, listing captured and validated
        /// quantities per line. Its single Condicion field names d.idDocumento, with the d alias
        /// declared on Tabla.Desgloseentrada.
        /// </summary>
        private void crearReporteValidarDesgloseEntrada()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes registro = new efReportes
            {
                Id = "ValidarDesgloseEntrada",
                Nombre = "Consultar Desgloses Para validacion de Entradas",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT [CAMPOAGRUPAR] Id,CodigoArticulo,Descripcion,CantidadCapturada,Validados FROM Tabla.Desgloseentrada d WHERE d.Estatus NOT LIKE 0 [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
            };
            bdReportes.agregarSiNoExiste(registro);
            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos campo = new efReportesCampos
            {
                Id = "VDE",
                IdReporte = "ValidarDesgloseEntrada",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "d.idDocumento",
                Etiqueta = "idDocumento",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion",
            };
            bdReportesCampos.agregarSiNoExiste(campo);
        }
        /// <summary>
        /// Registers the outgoing counterpart of ListadoValidarEntradas: the same columns from
        /// Tabla.DocumentoSalida, matched with LIKE '%S03%' so S03-Surtiendo qualifies, and one
        /// Condicion field on NombreEmpresa.
        /// </summary>
        private void crearReporteValidarSalidas()
        {
            clsAD<efReportes> bdReportes = new clsAD<efReportes>(cadenaConexion, sesion, false);
            efReportes registro = new efReportes
            {
                Id = "ListadoValidarSalidas",
                Nombre = "Listado Para validacion de Salidas",
                Categoria = "Listados",
                FormatoImpresion = "",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                InstruccionSql = @"SELECT [CAMPOAGRUPAR] Id,NombreValidacion,FechaDocumento,FechaSincronizacion,NombreEmpresa,ROUND(Total,2) Total FROM Tabla.DocumentoSalida WHERE Estatus NOT LIKE 0 AND NombreValidacion LIKE '%S03%' [AND] [CONDICIONESUSUARIO] [ORDEN] [PAGINACION]",
            };
            bdReportes.agregarSiNoExiste(registro);
            clsAD<efReportesCampos> bdReportesCampos = new clsAD<efReportesCampos>(cadenaConexion, sesion, false);
            efReportesCampos campo = new efReportesCampos
            {
                Id = "LVS",
                IdReporte = "ListadoValidarSalidas",
                CodigoCampo = "[Campo1]",
                TipoCampo = "Texto",
                NombreCampo = "NombreEmpresa",
                Etiqueta = "NombreEmpresa",
                FechaCreacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaModificacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaActualizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                FechaSincronizacion = clsHelpers.DateNow(sesion.ZonaHoraria),
                SeccionReporte = "Condicion",
            };
            bdReportesCampos.agregarSiNoExiste(campo);
        }
        #endregion
    }
}
