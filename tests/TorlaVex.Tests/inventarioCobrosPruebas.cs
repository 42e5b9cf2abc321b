using libOpravy;
using Xunit;

namespace TorlaVex.Tests
{
    public class inventarioCobrosPruebas
    {
        private readonly string cadena = baseTemporal.nueva();
        private readonly modSesion sesion = new modSesion { Usuario = "Ana", IdTerminal = "T1" };
        private readonly clsDocumentos<efDocumento> datos;

        /// <summary>
        /// Empresa con las validaciones de venta, compra y factura que siembra la
        /// actualizacion, el cliente y proveedor generales y Aceite a 64.10 sin IVA con 24 en
        /// existencia.
        /// </summary>
        public inventarioCobrosPruebas()
        {
            foreach ((string id, string documento, bool inventario, bool finanzas) in new[] { ("V03-Pedido", "venta", false, false), ("V04-Entregado", "venta", true, false), ("V05-Venta", "venta", true, false),
                ("C03-Pedido", "compra", false, false), ("C04-Recibido", "compra", false, false), ("C05-Compra", "compra", true, false), ("FV01-Capturando", "facturaventa", false, false) })
                new clsAD<efValidaciones>(cadena, sesion).agregar(new efValidaciones { Id = id, NombreDocumento = documento, AfectaInventario = inventario, AfectaFinanzas = finanzas });
            new clsAD<efClientes>(cadena, sesion).agregar(new efClientes { Id = "000000", NombreEmpresa = "PUBLICO EN GENERAL" });
            new clsAD<efProveedores>(cadena, sesion).agregar(new efProveedores { Id = "000000", NombreEmpresa = "PROVEEDOR GENERAL" });
            new clsAD<efArticulos>(cadena, sesion).agregar(new efArticulos { Id = "000001", Codigo = "ACEITE", Descripcion = "Aceite", Precio1 = 64.10m, UltimoCosto = 50 });
            new clsAD<efArticulosInventario>(cadena, sesion).agregar(new efArticulosInventario { Id = "000001", InventarioGeneral = 24 });
            datos = bd<efDocumento>();
        }
        private clsDocumentos<X> bd<X>() where X : efEntidad
        {
            return new clsDocumentos<X>(new List<modConexiones> { new modConexiones { Usuario = clsHelpers.encriptarAES(cadena) } }, sesion);
        }
        /// <summary>Documento nuevo con un renglon de Aceite, como lo captura ucDocumentos.</summary>
        private modDocumento capturar(enumDocumento tipo, decimal cantidad)
        {
            modDocumento nuevo = datos.inicializarDocumento(tipo);
            efDesglose renglon = datos.articuloSeleccionado(datos.buscarArticulo("ACEITE"), nuevo.documento);
            renglon.CantidadCapturada = cantidad;
            datos.insertarDesglose(renglon, nuevo);
            return nuevo;
        }
        private decimal existencia()
        {
            return new clsAD<efArticulosInventario>(cadena, sesion).consultar("000001").InventarioGeneral;
        }

        [Fact]
        public void ventaYCompraGuardadasMuevenExistencias()
        {
            datos.guardarDocumento(capturar(enumDocumento.ventadirecta, 3));
            Assert.Equal(21m, existencia());
            datos.guardarDocumento(capturar(enumDocumento.ordencompra, 6));
            Assert.Equal(27m, existencia());
        }

        [Fact]
        public void facturaVaciaTimbradaNoBloqueaLaSiguiente()
        {
            modDocumento vacia = datos.inicializarDocumento(enumDocumento.facturaventa);
            clsDocumentos<efDesglose> bdg = bd<efDesglose>();
            bdg.editar(vacia.documento);
            bdg.editar(vacia.documentocfdi);
            modDocumento factura = capturar(enumDocumento.facturaventa, 1);
            Assert.Single(datos.consultar(factura.documento.Id, enumDocumento.facturaventa).desgloses);
        }
    }
}
