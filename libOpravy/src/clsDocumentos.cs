using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace libOpravy
{
    /// <summary>
    /// Documentos, sus renglones, pagos y cortes de caja sobre la base de la empresa. Un documento
    /// vive en documento&lt;tipo&gt;, sus renglones en desglose&lt;tipo&gt; y sus datos CFDI en
    /// documentocfdi&lt;tipo&gt;, con el tipo en NombreTabla. Guardar un registro aplica lo que su
    /// cambio pide: los renglones recalculan su documento, un documento que entra o sale de una
    /// validacion con AfectaInventario mueve las existencias, y un pago o cobro en una validacion con
    /// AfectaFinanzas rebaja el saldo del documento que paga.
    /// </summary>
    public partial class clsDocumentos<T> : clsDatos<T> where T : efEntidad
    {
        /// <summary>Validaciones por Id, leidas una vez por objeto.</summary>
        private Dictionary<string, efValidaciones> validaciones;

        public clsDocumentos(List<modConexiones> conexionesEncriptadas, modSesion sesion) : base(conexionesEncriptadas, sesion)
        {
        }

        #region Tablas
        /// <summary>
        /// El tipo de documento de un encabezado, renglon o registro CFDI: su NombreTabla, o el de
        /// su clase (efDocumentoPago → "pago").
        /// </summary>
        internal static string tipoDe(efEntidad entidad)
        {
            string nombre = entidad is efDocumento documento ? documento.NombreTabla : entidad is efDesglose renglon ? renglon.NombreTabla : (entidad as efDocumentoCfdi)?.NombreTabla;
            if (!string.IsNullOrEmpty(nombre)) return clsHelpers.tipoDocumento(nombre);
            string tabla = clsADConexion.tablaDeEntidad(entidad.GetType());
            foreach (string prefijo in new[] { "documentocfdi", "documento", "desglose" })
                if (tabla.StartsWith(prefijo)) return tabla.Substring(prefijo.Length);
            return tabla;
        }
        /// <summary>
        /// La tabla de una entidad: documento, desglose o documentocfdi mas su tipo; las demas
        /// entidades, la de su clase.
        /// </summary>
        internal static string nombreTabla(efEntidad entidad)
        {
            string prefijo = entidad is efDocumento ? "documento" : entidad is efDesglose ? "desglose" : entidad is efDocumentoCfdi ? "documentocfdi" : null;
            return prefijo == null ? clsADConexion.tablaDeEntidad(entidad.GetType()) : prefijo + tipoDe(entidad);
        }
        private List<efDesglose> renglones(string tipo, string idDocumento)
        {
            return consultarDonde<efDesglose>("desglose" + tipo, r => r.IdDocumento == idDocumento && r.Estatus != 0);
        }
        private efDocumento documento(string tipo, string id)
        {
            return datos<efDocumento>("documento" + tipo).consultar(id);
        }
        private DateTime ahora => clsHelpers.DateNow(sesion.ZonaHoraria);
        #endregion

        #region Registros
        /// <summary>
        /// Inserta el registro en su tabla y regresa su Id (el siguiente consecutivo si viene
        /// vacio). Un documento sin folio toma su Id como folio y, sin validacion, la primera de su
        /// tipo; un corte de caja queda abierto en la terminal de la sesion.
        /// </summary>
        public string agregar<TE>(TE entidad) where TE : efEntidad
        {
            string nombre = nombreTabla(entidad);
            clsAD<TE> ad = datos<TE>(nombre);
            if (string.IsNullOrEmpty(entidad.Id)) entidad.Id = siguienteId(ad, nombre);
            if (entidad.FechaCreacion == default) entidad.FechaCreacion = ahora;
            string tipo = tipoDe(entidad);
            if (entidad is efDocumento documento)
            {
                documento.NombreTabla = tipo;
                if (string.IsNullOrEmpty(documento.Folio)) documento.Folio = documento.Id;
                if (string.IsNullOrEmpty(documento.NombreValidacion)) documento.NombreValidacion = validacionEn(tipo, (int)enumPosicionValidacion.validacion01, "");
                if (documento.FechaDocumento == default) documento.FechaDocumento = documento.FechaCreacion;
            }
            if (entidad is efDesglose renglon) renglon.NombreTabla = tipo;
            if (entidad is efDocumentoCfdi cfdi) cfdi.NombreTabla = tipo;
            if (entidad is efCorteCaja corte)
            {
                corte.TerminalCreacion = sesion.IdTerminal ?? "";
                corte.UsuarioCierre = "";
                if (string.IsNullOrEmpty(corte.Folio)) corte.Folio = corte.Id;
            }
            guardar(ad, null, entidad);
            return entidad.Id;
        }
        /// <summary>
        /// Guarda el registro sobre el que ya existe; false si no existe. Los datos CFDI de un
        /// documento con Id se insertan cuando aun no estan.
        /// </summary>
        public bool editar<TE>(TE entidad) where TE : efEntidad
        {
            clsAD<TE> ad = datos<TE>(nombreTabla(entidad));
            TE anterior = ad.consultar(entidad.Id);
            if (anterior == null)
            {
                if (!(entidad is efDocumentoCfdi) || string.IsNullOrEmpty(entidad.Id)) return false;
                agregar(entidad);
                return true;
            }
            guardar(ad, anterior, entidad);
            return true;
        }
        /// <summary>
        /// Marca el registro como eliminado (Estatus 0) y deshace lo que aplicaba; false si no
        /// existe.
        /// </summary>
        public bool eliminar<TE>(TE entidad) where TE : efEntidad
        {
            clsAD<TE> ad = datos<TE>(nombreTabla(entidad));
            TE anterior = ad.consultar(entidad.Id);
            if (anterior == null) return false;
            TE eliminado = ad.consultar(entidad.Id);
            eliminado.Estatus = 0;
            if (eliminado is efDesglose renglon) renglon.UsuarioModificacion = (entidad as efDesglose).UsuarioModificacion;
            guardar(ad, anterior, eliminado);
            entidad.Estatus = 0;
            return true;
        }
        /// <summary>
        /// Elimina un renglon anotando quien lo quito.
        /// </summary>
        public void eliminar(T entidad, string usuario)
        {
            if (entidad is efDesglose renglon) renglon.UsuarioModificacion = usuario ?? "";
            eliminar<T>(entidad);
        }
        /// <summary>
        /// El registro de la tabla de T con ese Id (la forma generica no aplica a un texto).
        /// </summary>
        public new T consultar(string id)
        {
            return base.consultar(id);
        }
        /// <summary>
        /// El registro guardado con el Id (y el NombreTabla) del dado, o null.
        /// </summary>
        public TE consultar<TE>(TE entidad) where TE : efEntidad
        {
            return datos<TE>(nombreTabla(entidad)).consultar(entidad.Id);
        }
        /// <summary>
        /// El valor de campo en el primer renglon de la tabla; la tabla puede nombrarse con
        /// enumTablaDocumento ("Ventas" es documentoventa) y se crea si falta.
        /// </summary>
        public new string consultar(string campo, string tabla, string condicion, string orden)
        {
            if (Enum.TryParse(tabla, true, out enumTablaDocumento tablaDocumento)) tabla = clsHelpers.descripcionListadoEnum(tablaDocumento);
            asegurarTabla(tabla);
            return base.consultar(campo, tabla, condicion, orden);
        }
        /// <summary>
        /// Escribe el registro y aplica su efecto: un renglon mueve existencias si su documento las
        /// tiene aplicadas y recalcula el documento; un documento mueve existencias al entrar o salir
        /// de una validacion con AfectaInventario, y un pago recalcula el saldo de lo que paga.
        /// </summary>
        private void guardar<TE>(clsAD<TE> ad, TE anterior, TE actual) where TE : efEntidad
        {
            actual.FechaModificacion = ahora;
            efDesglose renglon = actual as efDesglose;
            if (renglon != null)
            {
                if (renglon.CantidadCapturada != 0 || renglon.Cantidad == 0) calcularImportes(renglon);
                string tipo = tipoDe(renglon);
                if (afecta(documento(tipo, renglon.IdDocumento), v => v.AfectaInventario))
                {
                    if (anterior != null && anterior.Estatus != 0) moverExistencia(tipo, anterior as efDesglose, -1);
                    if (renglon.Estatus != 0) moverExistencia(tipo, renglon, 1);
                }
            }
            if (anterior == null) ad.agregar(actual);
            else ad.editar(actual, false);
            if (renglon != null) recalcularDocumento(tipoDe(renglon), renglon.IdDocumento);
            if (actual is efDocumento documentoActual)
            {
                efDocumento documentoAnterior = anterior as efDocumento;
                bool antes = afecta(documentoAnterior, v => v.AfectaInventario), despues = afecta(documentoActual, v => v.AfectaInventario);
                if (antes != despues) moverExistencias(documentoActual, despues ? 1 : -1);
                recalcularSaldoPagado(documentoAnterior);
                recalcularSaldoPagado(documentoActual);
            }
        }
        #endregion

        #region Validaciones
        private efValidaciones validacion(string id)
        {
            if (validaciones == null)
                validaciones = consultarDonde<efValidaciones>(clsADConexion.tablaDeEntidad(typeof(efValidaciones)), v => true).ToDictionary(v => v.Id);
            return id != null && validaciones.TryGetValue(id, out efValidaciones encontrada) ? encontrada : null;
        }
        /// <summary>
        /// Un documento guardado (Estatus 1) cuya validacion tiene la marca.
        /// </summary>
        private bool afecta(efDocumento documento, Func<efValidaciones, bool> marca)
        {
            efValidaciones actual = documento == null || documento.Estatus != 1 ? null : validacion(documento.NombreValidacion);
            return actual != null && marca(actual);
        }
        private List<efValidaciones> validacionesDe(string tipo)
        {
            validacion(null);
            return validaciones.Values.Where(v => v.NombreDocumento == tipo && v.Estatus != 0).OrderBy(v => v.Id).ToList();
        }
        /// <summary>
        /// La validacion en ese lugar entre las del tipo (la ultima si hay menos); sin validaciones,
        /// porDefecto.
        /// </summary>
        private string validacionEn(string tipo, int posicion, string porDefecto)
        {
            List<efValidaciones> lista = validacionesDe(tipo);
            return lista.Count == 0 ? porDefecto : lista[Math.Min(posicion, lista.Count) - 1].Id;
        }
        public string consultarValidacion(enumDocumento documento, enumPosicionValidacion posicion, string porDefecto)
        {
            return validacionEn(clsHelpers.tipoDocumento(documento), (int)posicion, porDefecto);
        }
        /// <summary>
        /// Las validaciones que pueden tomar esos documentos: las de su tipo, en orden.
        /// </summary>
        public List<efValidaciones> consultarValidacionesAplicables(List<string> ids, enumDocumento documento)
        {
            return validacionesDe(clsHelpers.tipoDocumento(documento));
        }
        #endregion

        #region Efectos
        /// <summary>
        /// Tipos que suben existencias; inventario las fija con lo contado; los demas las bajan.
        /// </summary>
        private static readonly string[] tiposEntrada = { "compra", "entrada", "solicitudentrada", "devolucion", "facturacompra" };

        private void moverExistencias(efDocumento documento, int signo)
        {
            string tipo = tipoDe(documento);
            foreach (efDesglose renglon in renglones(tipo, documento.Id))
            {
                moverExistencia(tipo, renglon, signo);
                if (tipo == "inventario") datos<efDesglose>("desglose" + tipo).editar(renglon, false);
            }
        }
        /// <summary>
        /// Aplica (signo 1) o deshace (-1) un renglon en la existencia de su articulo. Un conteo de
        /// inventario guarda en el renglon la existencia que habia y la deja en lo contado.
        /// </summary>
        private void moverExistencia(string tipo, efDesglose renglon, int signo)
        {
            if (string.IsNullOrEmpty(renglon.IdArticulo)) return;
            clsAD<efArticulosInventario> ad = datos<efArticulosInventario>();
            efArticulosInventario existencia = ad.consultar(renglon.IdArticulo);
            bool nueva = existencia == null;
            if (nueva) existencia = new efArticulosInventario { Id = renglon.IdArticulo, FechaCreacion = ahora };
            if (tipo != "inventario")
                existencia.InventarioGeneral += signo * (Array.IndexOf(tiposEntrada, tipo) >= 0 ? 1 : -1) * renglon.Cantidad;
            else if (signo > 0)
            {
                renglon.InventarioInicial = existencia.InventarioGeneral;
                renglon.InventarioFinal = existencia.InventarioGeneral = renglon.Cantidad;
            }
            else existencia.InventarioGeneral = renglon.InventarioInicial;
            existencia.FechaModificacion = ahora;
            if (nueva) ad.agregar(existencia);
            else ad.editar(existencia, false);
        }
        /// <summary>
        /// Importes del documento con sus renglones activos, y su saldo.
        /// </summary>
        private void recalcularDocumento(string tipo, string id)
        {
            efDocumento guardado = documento(tipo, id);
            if (guardado == null) return;
            List<efDesglose> activos = renglones(tipo, id);
            guardado.Importe = activos.Sum(r => r.Importe);
            guardado.Descuento = activos.Sum(r => r.Descuento);
            guardado.SubTotal = guardado.Importe - guardado.Descuento;
            guardado.Total = activos.Sum(r => r.Total);
            aplicarPagos(tipo, guardado);
        }
        /// <summary>
        /// Un pago o cobro rebaja el saldo de lo que paga: IdVentaCompra es una compra (o venta) e
        /// IdCotizacionRequisicion una requisicion (o cotizacion).
        /// </summary>
        private void recalcularSaldoPagado(efDocumento pago)
        {
            string tipo = pago == null ? "" : tipoDe(pago);
            if (tipo != "pago" && tipo != "cobro") return;
            bool cobro = tipo == "cobro";
            if (!string.IsNullOrEmpty(pago.IdVentaCompra)) recalcularSaldo(cobro ? "venta" : "compra", pago.IdVentaCompra);
            if (!string.IsNullOrEmpty(pago.IdCotizacionRequisicion)) recalcularSaldo(cobro ? "cotizacion" : "requisicion", pago.IdCotizacionRequisicion);
        }
        private void recalcularSaldo(string tipo, string id)
        {
            efDocumento guardado = documento(tipo, id);
            if (guardado != null) aplicarPagos(tipo, guardado);
        }
        /// <summary>
        /// Abono: lo pagado con pagos o cobros guardados cuya validacion afecta finanzas; el saldo
        /// es el total menos eso.
        /// </summary>
        private void aplicarPagos(string tipo, efDocumento guardado)
        {
            string id = guardado.Id;
            bool porCotizacion = tipo == "cotizacion" || tipo == "requisicion";
            List<efDocumento> pagos = consultarDonde<efDocumento>(clsHelpers.esDocumentoCliente(tipo) ? "documentocobro" : "documentopago",
                porCotizacion ? p => p.IdCotizacionRequisicion == id : p => p.IdVentaCompra == id);
            guardado.Abono = pagos.Where(p => afecta(p, v => v.AfectaFinanzas)).Sum(p => p.Total);
            guardado.Saldo = guardado.Total - guardado.Abono;
            datos<efDocumento>("documento" + tipo).editar(guardado, false);
        }
        #endregion
    }
}
