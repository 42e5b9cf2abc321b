using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Reflection;

namespace libOpravy
{
    public partial class clsDocumentos<T> where T : efEntidad
    {
        #region Pagos
        /// <summary>
        /// Registra una forma de pago de un documento: un cobro en documentos de cliente, un pago en
        /// los de proveedor, en la caja idCaja. Solo se aplica hasta el saldo que el documento tiene
        /// guardado (cada pago lo rebaja); lo que sobra es el cambio que regresa. El efectivo, que
        /// las pantallas registran primero, se aplica solo hasta lo que las demas formas de
        /// totalRecibido dejan del saldo: el cambio sale del efectivo. En captura (esCaptura: gasto o
        /// ingreso de caja) el monto se registra completo y sin documento.
        /// </summary>
        public decimal crearPago(modDocumento documento, string formaPago, decimal monto, bool esCaptura, decimal totalRecibido, string idCaja)
        {
            efDocumento pagado = documento.documento;
            string tipo = tipoDe(pagado);
            efDocumentoPago pago = new efDocumentoPago
            {
                NombreTabla = clsHelpers.esDocumentoCliente(tipo) ? "cobro" : "pago",
                FormaPago = formaPago ?? "",
                CodigoFormaPago = codigoFormaPago(formaPago),
                IdCorteCaja = idCaja ?? "",
                IdEmpresa = pagado.IdEmpresa ?? "",
                NombreEmpresa = pagado.NombreEmpresa ?? "",
                Observaciones = pagado.Observaciones ?? "",
                CodigoMoneda = pagado.CodigoMoneda ?? "",
                TipoCambio = pagado.TipoCambio,
                TotalRecibido = totalRecibido,
            };
            decimal aplicado = monto;
            if (!esCaptura && !string.IsNullOrEmpty(pagado.Id))
            {
                if (tipo == "cotizacion" || tipo == "requisicion") pago.IdCotizacionRequisicion = pagado.Id;
                else pago.IdVentaCompra = pagado.Id;
                aplicado = Math.Min(monto, Math.Max((this.documento(tipo, pagado.Id)?.Saldo ?? 0) - (pago.CodigoFormaPago == "01" ? totalRecibido - monto : 0), 0));
            }
            if (aplicado <= 0) return monto;
            pago.Total = pago.Saldo = pago.Abono = aplicado;
            pago.Cambio = monto - aplicado;
            agregar(pago);
            return pago.Cambio;
        }
        /// <summary>
        /// Clave SAT de la forma de pago: "04-Tarjeta de Credito" da "04".
        /// </summary>
        private static string codigoFormaPago(string formaPago)
        {
            return (formaPago ?? "").Split('-')[0].Trim();
        }
        #endregion

        #region Caja
        /// <summary>
        /// La caja abierta (sin usuario de cierre) de la terminal de la sesion, la mas antigua si hay
        /// varias; null si no hay.
        /// </summary>
        public efCorteCaja verificarCajaActiva()
        {
            string terminal = sesion.IdTerminal ?? "";
            return consultarDonde<efCorteCaja>(clsADConexion.tablaDeEntidad(typeof(efCorteCaja)), c => c.UsuarioCierre == "" && c.Estatus == 1 && c.TerminalCreacion == terminal)
                .OrderBy(c => c.FechaApertura).FirstOrDefault();
        }
        /// <summary>
        /// El efectivo contado: piezas por denominacion.
        /// </summary>
        public decimal calcularTabuladorEfectivo(efCorteCaja corte)
        {
            return 1000m * corte.Moneda1000 + 500m * corte.Moneda500 + 200m * corte.Moneda200 + 100m * corte.Moneda100 + 50m * corte.Moneda50
                + 20m * corte.Moneda20 + 10m * corte.Moneda10 + 5m * corte.Moneda5 + 2m * corte.Moneda2 + corte.Moneda1;
        }
        /// <summary>
        /// Llena en el corte lo que paso por su caja: cobros por forma de pago (01 efectivo, 02
        /// cheque, 03 transferencia, 04 tarjeta de credito, 05 monedero, 08 vales, 28 tarjeta de
        /// debito), el total cobrado, los pagos (gastos) y el efectivo que debe haber.
        /// </summary>
        public void calcularGastosCaja(efCorteCaja corte)
        {
            string id = corte.Id;
            List<efDocumento> cobros = consultarDonde<efDocumento>("documentocobro", p => p.IdCorteCaja == id && p.Estatus == 1);
            List<efDocumento> pagos = consultarDonde<efDocumento>("documentopago", p => p.IdCorteCaja == id && p.Estatus == 1);
            decimal suma(List<efDocumento> lista, string codigo) => lista.Where(p => codigoFormaPago(p.FormaPago) == codigo).Sum(p => p.Total);
            corte.Efectivo = suma(cobros, "01");
            corte.Cheque = suma(cobros, "02");
            corte.Transferencia = suma(cobros, "03");
            corte.TarjetaCredito = suma(cobros, "04");
            corte.MonederoElectronico = suma(cobros, "05");
            corte.Vale = suma(cobros, "08");
            corte.TarjetaDebito = suma(cobros, "28");
            corte.PagoCliente = cobros.Sum(p => p.Total);
            corte.Gastos = pagos.Sum(p => p.Total);
            corte.TotalMovimientosCalculados = corte.SaldoInicial + corte.Efectivo - suma(pagos, "01");
        }
        /// <summary>
        /// Cierra el corte: sus totales de caja, las ventas y devoluciones guardadas en el (total,
        /// IVA, IEPS, primer y ultimo folio), el monto contado (efectivo contado mas lo cobrado en
        /// otras formas), el usuario y la fecha de cierre.
        /// </summary>
        public void cerrarCaja(efCorteCaja corte)
        {
            calcularGastosCaja(corte);
            string id = corte.Id;
            List<efDocumento> ventas = consultarDonde<efDocumento>("documentoventa", d => d.IdCorteCaja == id && d.Estatus == 1);
            List<efDocumento> devoluciones = consultarDonde<efDocumento>("documentodevolucion", d => d.IdCorteCaja == id && d.Estatus == 1);
            List<string> idsVentas = ventas.Select(d => d.Id).ToList();
            List<efDesglose> renglonesVentas = consultarDonde<efDesglose>("desgloseventa", r => idsVentas.Contains(r.IdDocumento) && r.Estatus != 0);
            corte.VentaTotal = ventas.Sum(d => d.Total);
            corte.VentasIVA = renglonesVentas.Sum(r => r.Iva);
            corte.VentasIepsTotal = renglonesVentas.Sum(r => r.Ieps);
            corte.VentaInicio = ventas.FirstOrDefault()?.Folio ?? "";
            corte.VentaFin = ventas.LastOrDefault()?.Folio ?? "";
            corte.DevolucionTotal = devoluciones.Sum(d => d.Total);
            corte.DevolucionInicio = devoluciones.FirstOrDefault()?.Folio ?? "";
            corte.DevolucionFin = devoluciones.LastOrDefault()?.Folio ?? "";
            corte.VentasNetas = corte.VentaTotal - corte.DevolucionTotal;
            corte.ConteoMontoTotal = corte.ConteoEfectivo + corte.PagoCliente - corte.Efectivo;
            corte.UsuarioCierre = (sesion.Usuario ?? "").ToLower();
            corte.FechaCierre = ahora;
            editar(corte);
        }
        #endregion

        #region Importacion
        /// <summary>
        /// Columnas del texto de renglones que se leen para facturar.
        /// </summary>
        private static readonly string[] columnasDesglose = { "IdDocumento", "IdArticulo", "CodigoArticulo", "CodigoBarras", "Descripcion", "DescripcionExtensa", "ClaveProductosServicios", "UnidadMedida",
            "CantidadCapturada", "PrecioCapturado", "DescuentoCapturado", "ValorIva", "ValorIeps", "ValorIvaRetenido", "ValorIepsRetenido", "ValorIsr" };

        /// <summary>
        /// Importa texto separado por tabuladores (una linea por registro; con encabezados, la
        /// primera nombra las columnas). En una tabla desglose&lt;tipo&gt; agrega renglones al
        /// documento idDocumento, cada uno del articulo que nombra su IdArticulo, CodigoArticulo o
        /// CodigoBarras, con las demas columnas encima; un modo con "reemplazar" quita antes los
        /// renglones que tenia, y los IdDocumento de otros documentos quedan anotados como su
        /// origen (IdVentaCompra). En otra tabla guarda registros de su entidad: un modo con
        /// "agregar" solo inserta Id nuevos, los demas tambien actualizan. Regresa los Id guardados.
        /// </summary>
        public List<string> importarTexto(string texto, string tabla, string idDocumento, string modo, string tipoDesglose, bool encabezados, string directorioDatos)
        {
            List<string[]> filas = filasDeTexto(texto);
            string[] columnas = encabezados ? filas.FirstOrDefault() ?? new string[0] : columnasDesglose;
            if (encabezados && filas.Count > 0) filas.RemoveAt(0);
            modo = (modo ?? "").ToLower();
            string nombre = tabla.ToLower();
            if (!nombre.StartsWith("desglose"))
            {
                Type entidad = entidadDeTabla(nombre) ?? throw new Exception("No se puede importar a " + tabla);
                return (List<string>)GetType().GetMethod(nameof(importarRegistros), BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(entidad)
                    .Invoke(this, new object[] { clsADConexion.tablaDeEntidad(entidad), columnas, filas, modo.Contains("agregar") });
            }
            string tipo = clsHelpers.tipoDocumento(nombre.Substring("desglose".Length));
            modDocumento destino = new modDocumento { documento = documento(tipo, idDocumento) ?? throw new Exception("No existe el documento " + idDocumento) };
            if (modo.Contains("reemplazar"))
                foreach (efDesglose renglon in renglones(tipo, idDocumento)) eliminar(renglon);
            return importarRenglones(destino, columnas, filas);
        }
        /// <summary>
        /// Importa la plantilla con cada celda [ETIQUETA,Tipo] cambiada por el valor que el PLC
        /// tiene en esa etiqueta (vacia si no se lee).
        /// </summary>
        public List<string> importarTexto(string texto, string tabla, string modo, modConexionPlc plc)
        {
            string conValores = System.Text.RegularExpressions.Regex.Replace(texto ?? "", @"\[([^,\]]+),[^\]]*\]", m => clsPlc.leerEtiqueta(plc, m.Groups[1].Value.Trim()) ?? "");
            return importarTexto(conValores, tabla, "", modo, "", true, "");
        }
        private static List<string[]> filasDeTexto(string texto)
        {
            return (texto ?? "").Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Trim() != "").Select(l => l.Split('\t')).ToList();
        }
        private List<string> importarRenglones(modDocumento destino, string[] columnas, List<string[]> filas)
        {
            List<string> ids = new List<string>();
            List<string> origenes = new List<string>();
            int columnaDocumento = Array.FindIndex(columnas, c => c.Trim().Equals("IdDocumento", StringComparison.OrdinalIgnoreCase));
            foreach (string[] fila in filas)
            {
                string clave = new[] { "IdArticulo", "CodigoArticulo", "CodigoBarras" }.Select(c => Array.FindIndex(columnas, x => x.Trim().Equals(c, StringComparison.OrdinalIgnoreCase)))
                    .Where(i => i >= 0 && i < fila.Length && fila[i].Trim() != "").Select(i => fila[i].Trim()).FirstOrDefault();
                efArticulos articulo = clave == null ? null : buscarArticulo(clave);
                efDesglose renglon = articulo == null ? new efDesglose() : articuloSeleccionado(articulo, destino.documento);
                asignar(renglon, columnas, fila);
                if (columnaDocumento >= 0 && columnaDocumento < fila.Length && fila[columnaDocumento].Trim() != "" && !origenes.Contains(fila[columnaDocumento].Trim()))
                    origenes.Add(fila[columnaDocumento].Trim());
                insertarDesglose(renglon, destino);
                ids.Add(renglon.Id);
            }
            if (origenes.Count > 0 && !string.IsNullOrEmpty(destino.documento.Id))
            {
                efDocumento encabezado = documento(tipoDe(destino.documento), destino.documento.Id);
                encabezado.IdVentaCompra = string.Join(",", origenes);
                editar(encabezado);
                destino.documento.IdVentaCompra = encabezado.IdVentaCompra;
            }
            return ids;
        }
        private List<string> importarRegistros<X>(string nombre, string[] columnas, List<string[]> filas, bool soloNuevos) where X : efEntidad
        {
            clsAD<X> ad = datos<X>(nombre);
            List<string> ids = new List<string>();
            foreach (string[] fila in filas)
            {
                X registro = Activator.CreateInstance<X>();
                asignar(registro, columnas, fila);
                X guardado = string.IsNullOrEmpty(registro.Id) ? null : ad.consultar(registro.Id);
                if (guardado != null && soloNuevos) continue;
                if (guardado == null) agregar(registro);
                else
                {
                    asignar(guardado, columnas, fila);
                    editar(guardado);
                }
                // Como al guardarlo desde el editor de articulos: el articulo nuevo lleva su renglon de
                // existencias con su Id, que los listados y las etiquetas unen a el.
                if (guardado == null && registro is efArticulos) agregar(new efArticulosInventario { Id = registro.Id });
                ids.Add(registro.Id);
            }
            return ids;
        }
        /// <summary>
        /// Pone en la entidad los valores de las columnas que nombran sus propiedades (numeros con
        /// punto decimal); un nombre de 10 letras nombra tambien la propiedad mas corta que empieza
        /// con el (dBase corta los nombres: DESCRIPCIO es Descripcion). Las celdas vacias de
        /// columnas no de texto se dejan. La contrasena del correo (CorreoContrasena) se da escrita
        /// y queda encriptada, como la lee enviarExcelPorCorreo.
        /// </summary>
        private static void asignar(efEntidad entidad, string[] columnas, string[] fila)
        {
            for (int i = 0; i < columnas.Length && i < fila.Length; i++)
            {
                string columna = columnas[i].Trim();
                PropertyInfo propiedad = entidad.GetType().GetProperty(columna, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)
                    ?? (columna.Length == 10 ? entidad.GetType().GetProperties().Where(p => p.Name.StartsWith(columna, StringComparison.OrdinalIgnoreCase)).MinBy(p => p.Name.Length) : null);
                string valor = fila[i].Trim();
                if (propiedad == null || !propiedad.CanWrite || (valor == "" && propiedad.PropertyType != typeof(string))) continue;
                Type tipo = propiedad.PropertyType;
                propiedad.SetValue(entidad, tipo == typeof(string) ? valor : tipo.IsEnum ? Enum.Parse(tipo, valor, true)
                    : tipo == typeof(bool) && (valor == "0" || valor == "1") ? valor == "1" : Convert.ChangeType(valor, tipo, CultureInfo.InvariantCulture));
            }
            if (entidad is efConfiguraciones { Id: "CorreoContrasena" } contrasena && columnas.Take(fila.Length).Any(c => c.Trim().Equals("Valor", StringComparison.OrdinalIgnoreCase)))
                contrasena.Valor = clsHelpers.encriptarAES(contrasena.Valor);
        }
        /// <summary>
        /// Los renglones activos de esos documentos como texto para importarTexto (columnas
        /// columnasDesglose, numeros con punto decimal).
        /// </summary>
        public string descargarDesglosesFacturarLocal(List<string> ids, enumTablaDesglose tabla, bool encabezados)
        {
            List<efDesglose> lista = consultarDonde<efDesglose>(clsHelpers.descripcionListadoEnum(tabla), r => ids.Contains(r.IdDocumento) && r.Estatus != 0);
            IEnumerable<string> lineas = lista.Select(r => string.Join("\t", columnasDesglose.Select(c => Convert.ToString(typeof(efDesglose).GetProperty(c).GetValue(r), CultureInfo.InvariantCulture))));
            return string.Join("\r\n", encabezados ? lineas.Prepend(string.Join("\t", columnasDesglose)) : lineas);
        }
        /// <summary>
        /// Baja del servidor los renglones de esos documentos y los regresa como texto, igual que
        /// descargarDesglosesFacturarLocal.
        /// </summary>
        public string descargarDesglosesFacturar(List<string> ids, enumTablaDesglose tabla, bool encabezados, List<string> rutas)
        {
            descargarRenglones(clsHelpers.descripcionListadoEnum(tabla), obtenerUltimoToken(rutas), rutas, renglon => ids.Contains(((efDesglose)renglon).IdDocumento));
            return descargarDesglosesFacturarLocal(ids, tabla, encabezados);
        }
        /// <summary>
        /// Documento nuevo en captura con los renglones del texto; regresa su Id ("" si el texto no
        /// trae renglones).
        /// </summary>
        public string crearDocumentoDesdeTexto(string texto, enumDocumento documento)
        {
            modDocumento nuevo = inicializarDocumento(documento);
            List<string[]> filas = filasDeTexto(texto);
            if (filas.Count > 1) importarRenglones(nuevo, filas[0], filas.Skip(1).ToList());
            return nuevo.documento.Id;
        }
        #endregion

        #region Correo
        /// <summary>
        /// Envia por correo el documento que nombran nombreListado ("Excel" + documento, como
        /// "Excelcompra") e id, como hoja de calculo con sus renglones (documento + id + ".xlsx" en
        /// directorioDatos). El servidor SMTP sale de las configuraciones CorreoServidorSmtp,
        /// CorreoPuertoSmtp (587 si falta), CorreoSsl, CorreoUsuario, CorreoContrasena (encriptada
        /// con clsHelpers) y CorreoRemitente (el usuario si falta).
        /// </summary>
        public void enviarExcelPorCorreo(modCorreoElectronico correo, string nombreListado, string id, string directorioDatos)
        {
            string nombre = nombreListado.Replace("Excel", "");
            modDocumento documento = consultar(id, Enum.Parse<enumDocumento>(nombre, true));
            DataTable tabla = new DataTable();
            string[] columnas = { "Folio", "FechaDocumento", "NombreEmpresa", "CodigoArticulo", "Descripcion", "CantidadCapturada", "PrecioCapturado", "DescuentoCapturado", "Importe", "Iva", "Ieps", "Total" };
            foreach (string columna in columnas) tabla.Columns.Add(columna, columna.StartsWith("Fecha") ? typeof(DateTime) : Array.IndexOf(columnas, columna) < 5 ? typeof(string) : typeof(decimal));
            foreach (efDesglose renglon in documento.desgloses)
                tabla.Rows.Add(documento.documento.Folio, documento.documento.FechaDocumento, documento.documento.NombreEmpresa, renglon.CodigoArticulo, renglon.Descripcion,
                    renglon.CantidadCapturada, renglon.PrecioCapturado, renglon.DescuentoCapturado, renglon.Importe, renglon.Iva, renglon.Ieps, renglon.Total);
            string ruta = Path.Combine(string.IsNullOrEmpty(directorioDatos) ? Path.GetTempPath() : directorioDatos, nombre + id + ".xlsx");
            clsHelpers.escribirExcel(tabla, ruta, true);

            string servidor = consultarConfiguracion("CorreoServidorSmtp");
            if (servidor == "") throw new Exception("Falta configurar el servidor de correo (CorreoServidorSmtp)");
            string usuario = consultarConfiguracion("CorreoUsuario");
            string remitente = consultarConfiguracion("CorreoRemitente");
            using (SmtpClient cliente = new SmtpClient(servidor, consultarConfiguracion("CorreoPuertoSmtp", 587)))
            using (MailMessage mensaje = new MailMessage { From = new MailAddress(remitente == "" ? usuario : remitente), Subject = correo.Asunto ?? "", Body = correo.Cuerpo ?? "" })
            using (Attachment adjunto = new Attachment(ruta))
            {
                cliente.EnableSsl = consultarConfiguracion("CorreoSsl", false);
                if (usuario != "") cliente.Credentials = new NetworkCredential(usuario, clsHelpers.desEncriptarAES(consultarConfiguracion("CorreoContrasena")));
                foreach (string para in (correo.Para ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)) mensaje.To.Add(para);
                mensaje.Attachments.Add(adjunto);
                cliente.Send(mensaje);
            }
        }
        #endregion
    }
}
