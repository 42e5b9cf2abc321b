using System.Data.Common;
using System.Net;
using ClosedXML.Excel;
using libOpravy;
using netDumbster.smtp;
using Xunit;

namespace TorlaVex.Tests
{
    public class clsDocumentosPruebas
    {
        private readonly string cadena = baseTemporal.nueva();
        private readonly modSesion sesion = new modSesion { Usuario = "Ana", IdTerminal = "T1" };

        /// <summary>
        /// Empresa con las validaciones que siembra la actualizacion (las de los tipos que se usan
        /// aqui), el cliente y proveedor generales y dos articulos: A a 116 con IVA 16 y B a 25.056
        /// con IEPS 8 e IVA 16 (precio sin impuestos 100 y 20).
        /// </summary>
        public clsDocumentosPruebas()
        {
            clsAD<efValidaciones> validaciones = new clsAD<efValidaciones>(cadena, sesion);
            foreach ((string id, string documento, bool inventario, bool finanzas) in new[] {
                ("V01-Solicitud", "cotizacion", false, false), ("V03-Pedido", "venta", false, false), ("V04-Entregado", "venta", true, false), ("V05-Venta", "venta", true, false),
                ("C03-Pedido", "compra", false, false), ("C05-Compra", "compra", true, false), ("I02-Contando", "inventario", false, false), ("I04-Confirmado", "inventario", true, false),
                ("FV01-Capturando", "facturaventa", false, false), ("FV02-Timbrado", "facturaventa", true, false), ("PA01-Enviado", "pago", false, true), ("CO01-Recibido", "cobro", false, true) })
                validaciones.agregar(new efValidaciones { Id = id, NombreDocumento = documento, AfectaInventario = inventario, AfectaFinanzas = finanzas });
            new clsAD<efClientes>(cadena, sesion).agregar(new efClientes { Id = "000000", NombreEmpresa = "PUBLICO EN GENERAL", Rfc = "XAXX010101000", CodigoPostal = "64000" });
            new clsAD<efClientes>(cadena, sesion).agregar(new efClientes { Id = "000001", NombreEmpresa = "Tienda Luna", PrecioPreferente = 2 });
            new clsAD<efProveedores>(cadena, sesion).agregar(new efProveedores { Id = "000000", NombreEmpresa = "PROVEEDOR GENERAL" });
            clsAD<efArticulos> articulos = new clsAD<efArticulos>(cadena, sesion);
            articulos.agregar(new efArticulos { Id = "000001", Codigo = "A", CodigoBarras = "750100", Descripcion = "Aceite", Precio1 = 116, Precio2 = 58, Iva = 16, UltimoCosto = 80 });
            articulos.agregar(new efArticulos { Id = "000002", Codigo = "B", Descripcion = "Botana", Precio1 = 25.056m, Iva = 16, Ieps = 8 });
        }
        private clsDocumentos<X> bd<X>() where X : efEntidad
        {
            return new clsDocumentos<X>(new List<modConexiones> { new modConexiones { Usuario = clsHelpers.encriptarAES(cadena) } }, sesion);
        }
        /// <summary>Documento guardado en captura con un renglon por (articulo, cantidad).</summary>
        private modDocumento documento(enumDocumento tipo, params (string articulo, decimal cantidad)[] renglones)
        {
            clsDocumentos<efDocumento> datos = bd<efDocumento>();
            modDocumento nuevo = datos.inicializarDocumento(tipo);
            foreach ((string articulo, decimal cantidad) in renglones)
            {
                efDesglose renglon = datos.articuloSeleccionado(datos.buscarArticulo(articulo), nuevo.documento);
                renglon.CantidadCapturada = cantidad;
                datos.insertarDesglose(renglon, nuevo);
            }
            return nuevo;
        }
        private decimal existencia(string idArticulo)
        {
            return new clsAD<efArticulosInventario>(cadena, sesion).consultar(idArticulo)?.InventarioGeneral ?? 0;
        }

        [Fact]
        public void ventaConDosRenglonesTotalesEImpuestos()
        {
            modDocumento venta = documento(enumDocumento.ventadirecta, ("750100", 2), ("B", 1));
            modDocumento leida = bd<efDocumento>().consultar(venta.documento.Id, enumDocumento.ventadirecta);
            Assert.Equal("000001", leida.documento.Id);
            Assert.Equal(("venta", "000001", "V03-Pedido", -1, "PUBLICO EN GENERAL"), (leida.documento.NombreTabla, leida.documento.Folio, leida.documento.NombreValidacion, leida.documento.Estatus, leida.documento.NombreEmpresa));
            Assert.Equal(new[] { 200m, 20m }, leida.desgloses.Select(r => r.Importe));
            Assert.Equal(new[] { 32m, 3.46m }, leida.desgloses.Select(r => r.Iva));
            Assert.Equal(new[] { 0m, 1.60m }, leida.desgloses.Select(r => r.Ieps));
            Assert.Equal(21.60m, leida.desgloses[1].BaseIva);
            Assert.Equal((220m, 257.06m, 257.06m), (leida.documento.Importe, leida.documento.Total, leida.documento.Saldo));
            Assert.Equal(257.06m, venta.documento.Total);
        }

        [Fact]
        public void descuentoRetencionesYListaDePrecios()
        {
            clsDocumentos<efDesglose> datos = bd<efDesglose>();
            efDesglose renglon = datos.calcularImportes(new efDesglose { CantidadCapturada = 1, PrecioCapturado = 116, ValorIva = 16, DescuentoCapturado = 10, ValorIvaRetenido = 10, ValorIsr = 10 });
            Assert.Equal((100m, 10m, 14.40m, 9m, 9m, 86.40m), (renglon.Importe, renglon.Descuento, renglon.Iva, renglon.IvaRetenido, renglon.Isr, renglon.Total));
            efArticulos aceite = datos.buscarArticulo("A");
            Assert.Equal(116m, datos.articuloSeleccionado(aceite, new efDocumento { NombreTabla = "venta" }).PrecioCapturado);
            Assert.Equal(58m, datos.articuloSeleccionado(aceite, new efDocumento { NombreTabla = "venta", DesglosarPrecio = "Precio2" }).PrecioCapturado);
            modDocumento venta = bd<efDocumento>().inicializarDocumento(enumDocumento.Ventas);
            datos.empresaSeleccionada(venta, "000001");
            Assert.Equal(("000001", 58m), (venta.documento.IdEmpresa, datos.articuloSeleccionado(aceite, venta.documento).PrecioCapturado));
            Assert.Equal(80m, datos.articuloSeleccionado(aceite, new efDocumento { NombreTabla = "compra" }).PrecioCapturado);
            Assert.Null(datos.buscarArticulo("no existe"));
        }

        [Fact]
        public async Task renglonEditadoYEliminado()
        {
            modDocumento venta = documento(enumDocumento.ventadirecta, ("A", 1));
            clsDocumentos<efDesglose> datos = bd<efDesglose>();
            efDesglose renglon = datos.consultarDesglose(venta.desgloses[0].Id, enumDocumento.ventadirecta);
            renglon.CantidadCapturada = 3;
            Assert.True(datos.editar(renglon));
            Assert.Equal(348m, bd<efDocumento>().consultar(venta.documento.Id, enumDocumento.ventadirecta).documento.Total);
            List<DbDataRecord> filas = await bd<efDocumento>().obtenerDesglose(venta.documento.Id, "ventadirecta", new List<modConexiones> { new modConexiones { Usuario = clsHelpers.encriptarAES(cadena) } });
            Assert.Equal((renglon.Id, 3m), (filas.Single()["Id"].ToString(), Convert.ToDecimal(filas[0]["CantidadCapturada"])));

            datos.eliminar(renglon, "ana");
            modDocumento leida = bd<efDocumento>().consultar(venta.documento.Id, enumDocumento.ventadirecta, false);
            efDesglose eliminado = datos.consultarDesglose(renglon.Id, enumDocumento.ventadirecta);
            Assert.Equal((0m, 0, "ana"), (leida.documento.Total, eliminado.Estatus, eliminado.UsuarioModificacion));
            Assert.Empty(leida.desgloses);
            Assert.Empty(await bd<efDocumento>().obtenerDesglose(venta.documento.Id, "ventadirecta", new List<modConexiones> { new modConexiones { Usuario = clsHelpers.encriptarAES(cadena) } }));
        }

        [Fact]
        public void ventaCobradaConDosFormasYCambio()
        {
            modDocumento venta = documento(enumDocumento.ventadirecta, ("A", 2));
            clsDocumentos<efDocumento> datos = bd<efDocumento>();
            decimal cambio = datos.crearPago(venta, "01-Efectivo", 200, false, 250, "000001") + datos.crearPago(venta, "04-Tarjeta de Credito", 50, false, 250, "000001");
            Assert.Equal(18m, cambio);
            efDocumento guardada = datos.consultar(venta.documento);
            Assert.Equal((232m, 0m), (guardada.Abono, guardada.Saldo));
            Assert.Equal(5m, datos.crearPago(venta, "01-Efectivo", 5, false, 5, "000001"));
            List<efDocumento> cobros = datos.consultar("documentocobro", "", "Id");
            Assert.Equal(new[] { (182m, "01-Efectivo"), (50m, "04-Tarjeta de Credito") }, cobros.Select(c => (c.Total, c.FormaPago)));
            Assert.All(cobros, c => Assert.Equal((venta.documento.Id, "CO01-Recibido", "000001"), (c.IdVentaCompra, c.NombreValidacion, c.IdCorteCaja)));
        }

        [Fact]
        public void pagoAProveedorRebajaElSaldoDeLaCompra()
        {
            clsDocumentos<efDocumento> datos = bd<efDocumento>();
            modDocumento compra = documento(enumDocumento.Compras, ("A", 2));
            Assert.Equal((160m, "PROVEEDOR GENERAL"), (compra.documento.Saldo, compra.documento.NombreEmpresa));
            clsDocumentos<efDocumentoPago> pagos = bd<efDocumentoPago>();
            efDocumentoPago pago = new efDocumentoPago { IdVentaCompra = compra.documento.Id, Total = 60, Saldo = 60, NombreValidacion = "PA01-Enviado" };
            pagos.agregar(pago);
            Assert.Equal(100m, datos.consultar(compra.documento).Saldo);
            pagos.eliminar(pago);
            Assert.Equal(160m, datos.consultar(compra.documento).Saldo);
        }

        [Fact]
        public void validacionQueAfectaInventarioMueveExistencias()
        {
            modDocumento venta = documento(enumDocumento.ventadirecta, ("A", 2));
            clsDocumentos<efDocumento> datos = bd<efDocumento>();
            datos.guardarDocumento(venta);
            Assert.Equal((1, -2m), (datos.consultar(venta.documento).Estatus, existencia("000001")));
            venta.documento.NombreValidacion = "V05-Venta";
            datos.editar(venta.documento);
            Assert.Equal(-2m, existencia("000001"));
            venta.documento.NombreValidacion = "V04-Entregado";
            datos.editar(venta.documento);
            Assert.Equal(-2m, existencia("000001"));
            efDesglose renglon = bd<efDesglose>().consultarDesglose(venta.desgloses[0].Id, enumDocumento.venta);
            renglon.CantidadCapturada = 3;
            bd<efDesglose>().editar(renglon);
            Assert.Equal(-3m, existencia("000001"));
            Assert.True(datos.eliminar(venta.documento));
            Assert.Equal(0m, existencia("000001"));
        }

        [Fact]
        public void comprasSubenYConteoDeInventarioFijaYSeDeshace()
        {
            clsDocumentos<efDocumento> datos = bd<efDocumento>();
            modDocumento compra = documento(enumDocumento.ordencompra, ("A", 5));
            compra.documento.NombreValidacion = "C05-Compra";
            datos.guardarDocumento(compra);
            Assert.Equal(5m, existencia("000001"));

            modDocumento conteo = documento(enumDocumento.Inventarios, ("A", 3));
            conteo.documento.Estatus = 1;
            conteo.documento.NombreValidacion = "I04-Confirmado";
            datos.editar(conteo.documento);
            Assert.Equal(3m, existencia("000001"));
            Assert.Equal(5m, datos.consultar(conteo.documento.Id, enumDocumento.Inventario).desgloses[0].InventarioInicial);
            conteo.documento.NombreValidacion = "I02-Contando";
            datos.editar(conteo.documento);
            Assert.Equal(5m, existencia("000001"));
        }

        [Fact]
        public void dosDocumentosRelacionados()
        {
            modDocumento cotizacion = documento(enumDocumento.cotizacion, ("A", 1), ("B", 2));
            clsDocumentos<efDocumento> datos = bd<efDocumento>();
            string idVenta = datos.duplicarDocumento(cotizacion.documento.Id, enumDocumento.cotizacion, enumDocumento.Ventas);
            modDocumento venta = datos.consultar(idVenta, enumDocumento.Ventas);
            Assert.Equal((cotizacion.documento.Id, "V03-Pedido", -1), (venta.documento.IdCotizacionRequisicion, venta.documento.NombreValidacion, venta.documento.Estatus));
            Assert.Equal(cotizacion.desgloses.Select(r => (r.IdArticulo, r.CantidadCapturada, r.Total)), venta.desgloses.Select(r => (r.IdArticulo, r.CantidadCapturada, r.Total)));

            modDocumento factura = documento(enumDocumento.facturaventa, ("A", 1));
            datos.relacionarDocumentos(factura.documento.Id, enumDocumento.facturaventa, idVenta, enumDocumento.ventadirecta, true);
            Assert.Equal(factura.documento.Id, datos.consultar(venta.documento).IdFactura);
            Assert.Equal(idVenta, datos.consultar(factura.documento).IdVentaCompra);
        }

        [Fact]
        public void facturaDeVentasImportaSusRenglonesYLasLiga()
        {
            modDocumento venta1 = documento(enumDocumento.ventadirecta, ("A", 1));
            modDocumento venta2 = documento(enumDocumento.ventadirecta, ("B", 2));
            clsDocumentos<efDocumento> datos = bd<efDocumento>();
            string texto = datos.descargarDesglosesFacturarLocal(new List<string> { venta1.documento.Id, venta2.documento.Id }, enumTablaDesglose.desgidv, true);
            modDocumento factura = datos.inicializarDocumento(enumDocumento.idvidv);
            datos.agregar(factura.documento);
            factura.documentocfdi.Id = factura.documento.Id;
            datos.agregar(factura.documentocfdi);
            datos.importarTexto(texto, "desglose" + factura.documento.NombreTabla, factura.documento.Id, "reemplazar", enumTipoDesglose.sybase.ToString(), true, "");
            modDocumento leida = datos.consultar(factura.documento.Id, enumDocumento.facturaventa);
            Assert.Equal(("facturaventa", "FV01-Capturando", venta1.documento.Total + venta2.documento.Total), (leida.documento.NombreTabla, leida.documento.NombreValidacion, leida.documento.Total));
            Assert.Equal(factura.documento.Id, leida.documentocfdi.Id);
            datos.relacionarDocumentos(factura.documento.Id, enumDocumento.facturaventa, "", enumDocumento.ventadirecta, true);
            Assert.All(new[] { venta1, venta2 }, v => Assert.Equal(factura.documento.Id, datos.consultar(v.documento).IdFactura));
            Assert.Equal("FV02-Timbrado", datos.consultarValidacion(enumDocumento.facturaventa, enumPosicionValidacion.validacion03, ""));
            Assert.Equal("V04-Entregado", datos.consultarValidacion(enumDocumento.venta, enumPosicionValidacion.validacion02, ""));
            Assert.Equal("sin", datos.consultarValidacion(enumDocumento.salida, enumPosicionValidacion.validacion01, "sin"));
        }

        [Fact]
        public void textoImportadoADocumentoYCatalogo()
        {
            clsDocumentos<efDocumento> datos = bd<efDocumento>();
            string id = datos.crearDocumentoDesdeTexto("IdArticulo\tCodigoArticulo\tDescripcion\tCantidadCapturada\r\n000001\tA\tAceite\t4\r\n\tB\tBotana\t1", enumDocumento.cotizacion);
            modDocumento cotizacion = datos.consultar(id, enumDocumento.cotizacion);
            Assert.Equal((2, 464m + 25.06m), (cotizacion.desgloses.Count, cotizacion.documento.Total));

            datos.importarTexto("Id\tDescripcion\tPrecio1\r\n000001\tAceite 1L\t120\r\n000009\tCafe\t80.5", "Articulos", "", "Solo agregar nuevos registros", "", true, "");
            clsAD<efArticulos> articulos = new clsAD<efArticulos>(cadena, sesion);
            Assert.Equal(("Aceite", "Cafe", 80.5m), (articulos.consultar("000001").Descripcion, articulos.consultar("000009").Descripcion, articulos.consultar("000009").Precio1));
            datos.importarTexto("Id\tDescripcion\r\n000001\tAceite 1L", "Articulo", "", "reemplazar", "", true, "");
            Assert.Equal(("Aceite 1L", 116m), (articulos.consultar("000001").Descripcion, articulos.consultar("000001").Precio1));
        }

        [Fact]
        public void articuloImportadoConLasEtiquetasDelPlc()
        {
            string carpeta = Path.GetDirectoryName(cadena.Split('=', ';')[1]);
            File.WriteAllText(Path.Combine(carpeta, "ETISELLO.txt"), "S-77\n");
            File.WriteAllText(Path.Combine(carpeta, "ETIPRODUCTO.txt"), "Harina");
            clsDocumentos<efArticulos> datos = bd<efArticulos>();
            datos.importarTexto("Id\tCodigo\tDescripcion\tInventarioGeneral\tEsquemaCodigoSeries\r\n\t[ETISELLO,String]\t[ETIPRODUCTO,String]\t[ETIPESO,Int8]\t5-6;1-4;0-0", "articulos", "Solo agregar nuevos registros", new modConexionPlc { Path = carpeta });
            efArticulos ultimo = datos.consultarUltimo("articulos");
            Assert.Equal(("000003", "S-77", "Harina", "5-6;1-4;0-0"), (ultimo.Id, ultimo.Codigo, ultimo.Descripcion, ultimo.EsquemaCodigoSeries));
        }

        [Fact]
        public void documentoEnCapturaSeRetomaHastaGuardarse()
        {
            modDocumento venta = documento(enumDocumento.Ventas, ("A", 1));
            clsDocumentos<efDocumento> datos = bd<efDocumento>();
            Assert.Equal(venta.documento.Id, datos.consultar("id", enumTablaDocumento.Ventas.ToString(), "Estatus = -1", "id DESC"));
            Assert.Equal("", datos.consultar("id", enumTablaDocumento.Compras.ToString(), "Estatus = -1", "id DESC"));
            Assert.True(datos.esDocumentoActivo(venta));
            datos.guardarDocumento(venta);
            Assert.Equal("", datos.consultar("id", enumTablaDocumento.Ventas.ToString(), "Estatus = -1", "id DESC"));
            datos.eliminar(venta.documento);
            Assert.False(datos.esDocumentoActivo(venta));
        }

        [Fact]
        public void cajaAbiertaUsadaYCerradaConSusTotales()
        {
            clsDocumentos<efCorteCaja> cajas = bd<efCorteCaja>();
            string idCaja = cajas.agregar(new efCorteCaja { SaldoInicial = 500, UsuarioApertura = "ana", FechaApertura = DateTime.Now });
            efCorteCaja corte = cajas.verificarCajaActiva();
            Assert.Equal((idCaja, "T1"), (corte.Id, corte.TerminalCreacion));

            modDocumento venta = documento(enumDocumento.ventadirecta, ("A", 2));
            venta.documento.IdCorteCaja = idCaja;
            clsDocumentos<efDocumento> datos = bd<efDocumento>();
            datos.guardarDocumento(venta);
            datos.crearPago(venta, "01-Efectivo", 200, false, 232, idCaja);
            datos.crearPago(venta, "04-Tarjeta de Credito", 32, false, 232, idCaja);
            modDocumento gasto = new modDocumento();
            gasto.documento.NombreTabla = enumDocumento.Compras.ToString();
            gasto.documento.Observaciones = "Luz";
            Assert.Equal(0m, datos.crearPago(gasto, "01-Efectivo", 100, true, 100, idCaja));
            efDocumento pagoGasto = datos.consultar("documentopago", "", "").Single();
            Assert.Equal((100m, "", "Luz", "PA01-Enviado"), (pagoGasto.Total, pagoGasto.IdVentaCompra, pagoGasto.Observaciones, pagoGasto.NombreValidacion));

            corte.Moneda500 = 1;
            corte.Moneda100 = 1;
            corte.Moneda1 = 3;
            corte.ConteoEfectivo = cajas.calcularTabuladorEfectivo(corte);
            Assert.Equal(603m, corte.ConteoEfectivo);
            cajas.calcularGastosCaja(corte);
            Assert.Equal((200m, 32m, 100m, 600m), (corte.Efectivo, corte.TarjetaCredito, corte.Gastos, corte.TotalMovimientosCalculados));
            cajas.cerrarCaja(corte);
            efCorteCaja cerrado = cajas.consultar(idCaja);
            Assert.Equal(("ana", 232m, 32m, 232m, 635m, venta.documento.Folio), (cerrado.UsuarioCierre, cerrado.VentaTotal, cerrado.VentasIVA, cerrado.PagoCliente, cerrado.ConteoMontoTotal, cerrado.VentaInicio));
            Assert.Null(cajas.verificarCajaActiva());
        }

        [Fact]
        public void sinCajaAbiertaEnLaTerminalNoHayCajaActiva()
        {
            Assert.Null(bd<efCorteCaja>().verificarCajaActiva());
            new clsDocumentos<efCorteCaja>(new List<modConexiones> { new modConexiones { Usuario = clsHelpers.encriptarAES(cadena) } }, new modSesion { Usuario = "luis", IdTerminal = "T2" }).agregar(new efCorteCaja());
            Assert.Null(bd<efCorteCaja>().verificarCajaActiva());
        }

        [Fact]
        public void pesoDeLaBasculaDeLaTerminal()
        {
            clsDocumentos<efDesglose> datos = bd<efDesglose>();
            Assert.Equal("", datos.obtenerPeso());
            string puerto = Path.Combine(Path.GetDirectoryName(cadena.Split('=', ';')[1]), "ttyS0");
            new clsAD<efConfiguraciones>(cadena, sesion).agregar(new efConfiguraciones { Id = "ConfiguracionPuertoBascula" + sesion.IdTerminal, Valor = puerto });
            Assert.Equal("", datos.obtenerPeso());
            File.WriteAllText(puerto, "=+001.250kg\r");
            Assert.Equal("001.250", datos.obtenerPeso());
        }

        [Fact]
        public void documentoEnviadoAlServidorSmtpLocal()
        {
            modDocumento venta = documento(enumDocumento.Ventas, ("A", 2));
            clsDocumentos<efDesgloseRequisicion> datos = bd<efDesgloseRequisicion>();
            modCorreoElectronico correo = new modCorreoElectronico { Para = "compras@cliente.test; otro@cliente.test", Asunto = "Ventas:000001", Cuerpo = "Su pedido" };
            string directorio = Path.GetDirectoryName(cadena.Split('=', ';')[1]);
            Assert.Throws<Exception>(() => datos.enviarExcelPorCorreo(correo, "ExcelVentas", venta.documento.Id, directorio));

            using SimpleSmtpServer servidor = Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build();
            clsAD<efConfiguraciones> configuraciones = new clsAD<efConfiguraciones>(cadena, sesion);
            configuraciones.agregar(new efConfiguraciones { Id = "CorreoServidorSmtp", Valor = "127.0.0.1" });
            configuraciones.agregar(new efConfiguraciones { Id = "CorreoPuertoSmtp", Valor = servidor.Configuration.Port.ToString() });
            configuraciones.agregar(new efConfiguraciones { Id = "CorreoRemitente", Valor = "caja@tienda.test" });
            datos.enviarExcelPorCorreo(correo, "ExcelVentas", venta.documento.Id, directorio);

            SmtpMessage recibido = servidor.ReceivedEmail.Single();
            Assert.Equal(("Ventas:000001", "caja@tienda.test", 2), (recibido.Subject, recibido.FromAddress.Address, recibido.ToAddresses.Length));
            Assert.Contains(recibido.MessageParts, p => p.HeaderData.Contains("Ventas000001.xlsx"));
            using XLWorkbook libro = new XLWorkbook(Path.Combine(directorio, "Ventas000001.xlsx"));
            Assert.Equal(("Aceite", 232m), (libro.Worksheet(1).Cell(2, 5).GetString(), libro.Worksheet(1).Cell(2, 12).GetValue<decimal>()));
        }
    }
}
