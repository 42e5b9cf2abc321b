using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace libOpravy
{
    public partial class clsDocumentos<T> where T : efEntidad
    {
        #region Documentos
        /// <summary>
        /// Documento nuevo en captura (Estatus -1, sin Id hasta su primer renglon) para el cliente
        /// o proveedor general 000000, con la primera validacion de su tipo.
        /// </summary>
        public modDocumento inicializarDocumento(enumDocumento documento)
        {
            string tipo = clsHelpers.tipoDocumento(documento);
            modDocumento nuevo = new modDocumento();
            nuevo.documento.Id = "";
            nuevo.documento.NombreTabla = nuevo.documentocfdi.NombreTabla = tipo;
            nuevo.documento.Estatus = -1;
            nuevo.documento.FechaDocumento = ahora;
            nuevo.documento.CodigoMoneda = "MXN";
            nuevo.documento.TipoCambio = 1;
            nuevo.documento.NombreValidacion = validacionEn(tipo, (int)enumPosicionValidacion.validacion01, "");
            nuevo.documento.IdEmpresa = "000000";
            empresaSeleccionada(nuevo, "000000");
            return nuevo;
        }
        /// <summary>
        /// El documento guardado con sus datos CFDI y sus renglones activos.
        /// </summary>
        public modDocumento consultar(string id, enumDocumento documento, bool _opcion = false)
        {
            string tipo = clsHelpers.tipoDocumento(documento);
            modDocumento consultado = new modDocumento { documento = this.documento(tipo, id) ?? throw new Exception("No existe el documento " + id) };
            efDocumentoCfdi cfdi = new efDocumentoCfdi { Id = id, NombreTabla = tipo };
            if (clsHelpers.esDocumentoCfdi(tipo)) consultado.documentocfdi = consultar(cfdi) ?? cfdi;
            else consultado.documentocfdi = cfdi;
            consultado.desgloses = renglones(tipo, id);
            return consultado;
        }
        /// <summary>
        /// El renglon con ese Id entre los del documento en pantalla.
        /// </summary>
        public efDesglose consultar(string id, List<efDesglose> desgloses)
        {
            return desgloses?.FirstOrDefault(r => r.Id == id);
        }
        public efDesglose consultarDesglose(string id, enumDocumento documento)
        {
            return datos<efDesglose>("desglose" + clsHelpers.tipoDocumento(documento)).consultar(id);
        }
        /// <summary>
        /// Los renglones activos del documento de desglose.IdDocumento en la tabla de su tipo.
        /// </summary>
        public List<efDesglose> consultarDesgloses(efDesglose desglose)
        {
            return renglones(tipoDe(desglose), desglose.IdDocumento);
        }
        /// <summary>
        /// Pone en el documento (sin guardarlo) el cliente o proveedor y sus datos fiscales.
        /// </summary>
        public void empresaSeleccionada(modDocumento documento, efClientesProveedores empresa)
        {
            if (empresa == null) return;
            efDocumento encabezado = documento.documento;
            efDocumentoCfdi cfdi = documento.documentocfdi;
            encabezado.IdEmpresa = empresa.Id;
            encabezado.NombreEmpresa = cfdi.RazonSocial = empresa.NombreEmpresa ?? "";
            encabezado.PrecioPreferente = empresa.PrecioPreferente;
            encabezado.Pais = empresa.Pais ?? "";
            cfdi.Rfc = empresa.Rfc ?? "";
            cfdi.RegimenFiscal = empresa.RegimenFiscal ?? "";
            if (!(empresa is efClientes cliente)) return;
            encabezado.CodigoPostal = cliente.CodigoPostal ?? "";
            if (!string.IsNullOrEmpty(cliente.RazonSocial)) cfdi.RazonSocial = cliente.RazonSocial;
            cfdi.UsoCfdi = cliente.UsoCfdi ?? "";
            encabezado.FormaPago = cfdi.FormaPago = cliente.FormaPago ?? "";
            cfdi.MetodoPago = cliente.MetodoPago ?? "";
        }
        /// <summary>
        /// Lo mismo con el Id: un cliente en documentos de cliente, si no un proveedor.
        /// </summary>
        public void empresaSeleccionada(modDocumento documento, string idEmpresa)
        {
            if (clsHelpers.esDocumentoCliente(documento.documento.NombreTabla)) empresaSeleccionada(documento, datos<efClientes>().consultar(idEmpresa));
            else empresaSeleccionada(documento, datos<efProveedores>().consultar(idEmpresa));
        }
        /// <summary>
        /// Guarda el documento: uno en captura pasa a guardado (Estatus 1), con lo que su validacion
        /// aplica (una venta o compra en captura toma la ultima validacion de su tipo que afecta
        /// inventario, V05-Venta o C05-Compra); guarda sus datos CFDI y recalcula sus importes.
        /// </summary>
        public void guardarDocumento(modDocumento documento)
        {
            efDocumento encabezado = documento.documento;
            string tipo = tipoDe(encabezado);
            if (encabezado.Estatus == -1 && (tipo == "venta" || tipo == "compra")) encabezado.NombreValidacion = validacionesDe(tipo).LastOrDefault(v => v.AfectaInventario)?.Id ?? encabezado.NombreValidacion;
            if (encabezado.Estatus == -1) encabezado.Estatus = 1;
            if (string.IsNullOrEmpty(encabezado.Id)) agregar(encabezado);
            else editar(encabezado);
            if (clsHelpers.esDocumentoCfdi(tipo))
            {
                documento.documentocfdi.Id = encabezado.Id;
                documento.documentocfdi.NombreTabla = tipo;
                editar(documento.documentocfdi);
            }
            recalcularDocumento(tipo, encabezado.Id);
            copiarImportes(this.documento(tipo, encabezado.Id), encabezado);
        }
        /// <summary>
        /// Guarda los datos CFDI de un documento timbrado.
        /// </summary>
        public void guardarDocumentosCfdi(efDocumentoCfdi documentoCfdi, bool subir, bool sincronizar)
        {
            editar(documentoCfdi);
        }
        /// <summary>
        /// El documento esta guardado y no eliminado.
        /// </summary>
        public bool esDocumentoActivo(modDocumento documento)
        {
            efDocumento guardado = string.IsNullOrEmpty(documento.documento.Id) ? null : consultar(documento.documento);
            return guardado != null && guardado.Estatus != 0;
        }
        /// <summary>
        /// Liga un documento con el que le dio origen: el origen queda en IdCotizacionRequisicion
        /// (cotizacion o requisicion) o IdVentaCompra (los demas), y con marcarFactura el origen
        /// guarda el Id en IdFactura. Sin idOrigen, los origenes son los ya anotados en el documento
        /// (al importar renglones de otros documentos).
        /// </summary>
        public void relacionarDocumentos(string id, enumDocumento documento, string idOrigen, enumDocumento documentoOrigen, bool marcarFactura)
        {
            string tipoOrigen = clsHelpers.tipoDocumento(documentoOrigen);
            efDocumento destino = this.documento(clsHelpers.tipoDocumento(documento), id) ?? throw new Exception("No existe el documento " + id);
            bool porCotizacion = tipoOrigen == "cotizacion" || tipoOrigen == "requisicion";
            if (!string.IsNullOrEmpty(idOrigen))
            {
                if (porCotizacion) destino.IdCotizacionRequisicion = idOrigen;
                else destino.IdVentaCompra = idOrigen;
                editar(destino);
            }
            if (!marcarFactura) return;
            foreach (string idRelacionado in (porCotizacion ? destino.IdCotizacionRequisicion : destino.IdVentaCompra).Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                efDocumento origen = this.documento(tipoOrigen, idRelacionado);
                if (origen == null) continue;
                origen.IdFactura = id;
                editar(origen);
            }
        }
        /// <summary>
        /// Nuevo documento en captura del tipo destino con el cliente y los renglones activos del
        /// origen, ligado a el; regresa su Id.
        /// </summary>
        public string duplicarDocumento(string idOrigen, enumDocumento origen, enumDocumento destino)
        {
            modDocumento fuente = consultar(idOrigen, origen);
            modDocumento nuevo = inicializarDocumento(destino);
            empresaSeleccionada(nuevo, fuente.documento.IdEmpresa);
            nuevo.documento.PrecioPreferente = fuente.documento.PrecioPreferente;
            nuevo.documento.DesglosarPrecio = fuente.documento.DesglosarPrecio;
            nuevo.documento.Observaciones = fuente.documento.Observaciones;
            foreach (efDesglose renglon in fuente.desgloses)
            {
                efDesglose copia = new efDesglose();
                foreach (System.Reflection.PropertyInfo propiedad in typeof(efDesglose).GetProperties()) propiedad.SetValue(copia, propiedad.GetValue(renglon));
                copia.Id = "";
                copia.FechaCreacion = default;
                insertarDesglose(copia, nuevo);
            }
            relacionarDocumentos(nuevo.documento.Id, destino, idOrigen, origen, false);
            return nuevo.documento.Id;
        }
        /// <summary>
        /// Todos los documentos existen y se sincronizaron despues de su ultimo cambio.
        /// </summary>
        public bool consultarFechaSincronizacion(List<string> ids, enumDocumento documento)
        {
            string tipo = clsHelpers.tipoDocumento(documento);
            return ids.All(id => this.documento(tipo, id) is efDocumento d && d.FechaSincronizacion >= d.FechaModificacion);
        }
        /// <summary>
        /// El registro de mayor Id de la tabla.
        /// </summary>
        public T consultarUltimo(string tabla)
        {
            return consultarDonde<T>(tabla.ToLower(), x => true).LastOrDefault();
        }
        private static void copiarImportes(efDocumento desde, efDocumento hacia)
        {
            hacia.Importe = desde.Importe;
            hacia.Descuento = desde.Descuento;
            hacia.SubTotal = desde.SubTotal;
            hacia.Total = desde.Total;
            hacia.Abono = desde.Abono;
            hacia.Saldo = desde.Saldo;
        }
        #endregion

        #region Renglones
        /// <summary>
        /// El articulo activo con ese codigo de barras, codigo o Id; null si no hay.
        /// </summary>
        public efArticulos buscarArticulo(string texto)
        {
            return consultarDonde<efArticulos>("articulos", a => a.Estatus == 1 && (a.CodigoBarras == texto || a.Codigo == texto || a.Id == texto)).FirstOrDefault();
        }
        public List<efArticulos> buscarArticulos(List<string> ids)
        {
            List<efArticulos> encontrados = consultarDonde<efArticulos>("articulos", a => ids.Contains(a.Id));
            return ids.Select(id => encontrados.FirstOrDefault(a => a.Id == id)).Where(a => a != null).ToList();
        }
        /// <summary>
        /// Renglon nuevo (una pieza) de un articulo para el documento. El precio de un documento de
        /// cliente es la lista PrecioPreferente del cliente o, sin ella, la de DesglosarPrecio; el de
        /// un documento de proveedor es el ultimo costo.
        /// </summary>
        public efDesglose articuloSeleccionado(efArticulos articulo, efDocumento documento)
        {
            string tipo = tipoDe(documento);
            int lista = documento.PrecioPreferente;
            if (lista < 1 || lista > 4) lista = Enum.TryParse(documento.DesglosarPrecio, out enumTipoDesglose desglose) && desglose <= enumTipoDesglose.Precio4 ? (int)desglose + 1 : 1;
            decimal precio = !clsHelpers.esDocumentoCliente(tipo) ? articulo.UltimoCosto : lista == 2 ? articulo.Precio2 : lista == 3 ? articulo.Precio3 : lista == 4 ? articulo.Precio4 : articulo.Precio1;
            efDesglose renglon = new efDesglose
            {
                Id = "",
                IdDocumento = documento.Id ?? "",
                NombreTabla = tipo,
                IdArticulo = articulo.Id,
                CodigoArticulo = articulo.Codigo ?? "",
                CodigoBarras = articulo.CodigoBarras ?? "",
                CodigosProveedor = articulo.CodigosProveedor ?? "",
                Descripcion = articulo.Descripcion ?? "",
                DescripcionExtensa = articulo.Descripcion ?? "",
                ClaveProductosServicios = articulo.ClaveProductosServicios ?? "",
                UnidadMedida = articulo.UnidadMedida ?? "",
                UnidadCapturada = articulo.UnidadMedida ?? "",
                ObjetoImpuesto = "02-Sí objeto de impuesto",
                CantidadCapturada = 1,
                PrecioCapturado = precio,
                ValorIva = articulo.Iva,
                ValorIeps = articulo.Ieps,
                Costo = articulo.UltimoCosto,
                UsuarioCreacion = sesion.Usuario ?? "",
            };
            return calcularImportes(renglon);
        }
        public List<efDesglose> articuloSeleccionado(List<efArticulos> articulos, efDocumento documento)
        {
            return articulos.Select(a => articuloSeleccionado(a, documento)).ToList();
        }
        /// <summary>
        /// Importes del renglon con lo capturado: el precio capturado trae los impuestos, que se
        /// separan (IEPS sobre el importe con descuento, IVA sobre ese importe mas el IEPS); las
        /// retenciones se calculan sobre el importe con descuento y se restan del total.
        /// </summary>
        public efDesglose calcularImportes(efDesglose desglose)
        {
            desglose.Cantidad = desglose.CantidadCapturada;
            desglose.PrecioUnitario = Math.Round(desglose.PrecioCapturado / ((1 + desglose.ValorIeps / 100) * (1 + desglose.ValorIva / 100)), 6);
            desglose.Importe = Math.Round(desglose.Cantidad * desglose.PrecioUnitario, 2);
            desglose.Descuento = Math.Round(desglose.Importe * desglose.DescuentoCapturado / 100, 2);
            desglose.BaseIeps = desglose.Importe - desglose.Descuento;
            desglose.Ieps = Math.Round(desglose.BaseIeps * desglose.ValorIeps / 100, 2);
            desglose.BaseIva = desglose.BaseIeps + desglose.Ieps;
            desglose.Iva = Math.Round(desglose.BaseIva * desglose.ValorIva / 100, 2);
            desglose.IvaRetenido = Math.Round(desglose.BaseIeps * desglose.ValorIvaRetenido / 100, 2);
            desglose.IepsRetenido = Math.Round(desglose.BaseIeps * desglose.ValorIepsRetenido / 100, 2);
            desglose.Isr = Math.Round(desglose.BaseIeps * desglose.ValorIsr / 100, 2);
            desglose.Total = desglose.BaseIva + desglose.Iva - desglose.IvaRetenido - desglose.IepsRetenido - desglose.Isr;
            return desglose;
        }
        /// <summary>
        /// Agrega el renglon al documento; un documento sin Id se guarda primero (en captura), con
        /// sus datos CFDI si su tipo los tiene.
        /// </summary>
        public void insertarDesglose(efDesglose desglose, modDocumento documento)
        {
            efDocumento encabezado = documento.documento;
            if (string.IsNullOrEmpty(encabezado.Id))
            {
                agregar(encabezado);
                if (clsHelpers.esDocumentoCfdi(encabezado.NombreTabla))
                {
                    documento.documentocfdi.Id = encabezado.Id;
                    documento.documentocfdi.NombreTabla = encabezado.NombreTabla;
                    agregar(documento.documentocfdi);
                }
            }
            desglose.Id = "";
            desglose.IdDocumento = encabezado.Id;
            desglose.NombreTabla = tipoDe(encabezado);
            desglose.Estatus = 1;
            if (string.IsNullOrEmpty(desglose.UsuarioCreacion)) desglose.UsuarioCreacion = sesion.Usuario ?? "";
            agregar(desglose);
            copiarImportes(this.documento(tipoDe(encabezado), encabezado.Id), encabezado);
            (documento.desgloses ??= new List<efDesglose>()).Add(desglose);
        }
        public void insertarDesgloses(List<efDesglose> desgloses, modDocumento documento)
        {
            foreach (efDesglose desglose in desgloses) insertarDesglose(desglose, documento);
        }
        /// <summary>
        /// Acumula: si el documento ya tiene un renglon activo del articulo le suma la cantidad; si
        /// no, lo agrega.
        /// </summary>
        public void verificarDesglose(efDesglose desglose, modDocumento documento)
        {
            efDocumento encabezado = documento.documento;
            efDesglose existente = string.IsNullOrEmpty(encabezado.Id) ? null : renglones(tipoDe(encabezado), encabezado.Id).FirstOrDefault(r => r.IdArticulo == desglose.IdArticulo);
            if (existente == null)
            {
                insertarDesglose(desglose, documento);
                return;
            }
            existente.CantidadCapturada += desglose.CantidadCapturada;
            editar(existente);
            copiarImportes(this.documento(tipoDe(encabezado), encabezado.Id), encabezado);
            documento.desgloses?.RemoveAll(r => r.Id == existente.Id);
            documento.desgloses?.Add(existente);
        }
        public void verificarDesgloses(List<efDesglose> desgloses, modDocumento documento)
        {
            foreach (efDesglose desglose in desgloses) verificarDesglose(desglose, documento);
        }
        /// <summary>
        /// Los renglones activos del documento para la tabla de la pantalla (registros con Id,
        /// CodigoBarras, Descripcion, CantidadCapturada, PrecioCapturado, DescuentoCapturado y Total).
        /// Las conexiones que pasa la pantalla son las de la sesion, con las que se construyo.
        /// </summary>
        public Task<List<DbDataRecord>> obtenerDesglose(string idDocumento, string nombreDocumento, List<modConexiones> _conexionesEncriptadas)
        {
            return Task.Run(() =>
            {
                string nombre = "desglose" + clsHelpers.tipoDocumento(nombreDocumento);
                asegurarTabla(nombre);
                List<DbDataRecord> registros = new List<DbDataRecord>();
                using (DbDataReader lector = clsADConexion.lectura(cadenaConexion,
                    "SELECT Id, CodigoBarras, Descripcion, CantidadCapturada, PrecioCapturado, DescuentoCapturado, Total FROM Tabla." + nombre + " WHERE IdDocumento = @p0 AND Estatus <> 0 ORDER BY Id", new object[] { idDocumento ?? "" }))
                {
                    DbEnumerator renglon = new DbEnumerator(lector);
                    while (renglon.MoveNext()) registros.Add((DbDataRecord)renglon.Current);
                }
                return registros;
            });
        }
        /// <summary>
        /// Peso de la bascula de la terminal (puerto en la configuracion
        /// ConfiguracionPuertoBascula + terminal): el primer numero de su respuesta sin "kg" ni "+";
        /// vacio sin puerto, sin respuesta o sin numero.
        /// </summary>
        public string obtenerPeso()
        {
            string puerto = consultarConfiguracion("ConfiguracionPuertoBascula" + sesion.IdTerminal);
            string respuesta = string.IsNullOrEmpty(puerto) ? null : clsBascula.pesar(puerto);
            if (respuesta == null) return "";
            foreach (string parte in respuesta.Replace("kg", "").Replace("+", "").Replace("\r", "").Split('='))
                if (decimal.TryParse(parte.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal _)) return parte.Trim();
            return "";
        }
        #endregion
    }
}
