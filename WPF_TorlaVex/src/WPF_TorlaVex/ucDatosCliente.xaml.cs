using libOpravy;
using System;
using System.Windows;
using System.Windows.Controls;
using WPF_TorlaVex.ucPopups;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Lógica de interacción para ucDatosCliente.xaml
    /// </summary>
    public partial class ucDatosCliente : UserControl
    {
        private readonly winPrincipal winPadre;
        /// <summary>
        /// "proveedor" edits the suppliers table; any other value edits the customers table.
        /// </summary>
        private readonly string tipo;
        private efClientesProveedores registro;

        public ucDatosCliente(winPrincipal winPadre, string tipo, string id = "")
        {
            this.winPadre = winPadre;
            this.tipo = tipo;
            InitializeComponent();
            inicializarValores(id);
        }

        #region Datos
        private void inicializarValores(string id)
        {
            for (int precio = 1; precio <= 5; precio++)
                cmbPrecioPreferente.Items.Add(precio);
            ucDatosClienteFacturacion.llenarCombosFiscales(cmbRegimenFiscal, cmbUsoCfdi, cmbFormaPago, cmbMetodoPago);

            // Customers carry the invoicing data and suppliers an e-mail address; each form shows
            // only the fields of its table.
            bool esProveedor = tipo == "proveedor";
            divRazonSocial.Visibility = divCodigoPostal.Visibility = divFacturacion.Visibility = esProveedor ? Visibility.Collapsed : Visibility.Visible;
            divCorreo.Visibility = esProveedor ? Visibility.Visible : Visibility.Collapsed;
            lblTitulo.Content = esProveedor ? "Proveedor" : "Cliente";

            if (esProveedor)
                registro = consultarRegistro<efProveedores>(id);
            else
                registro = consultarRegistro<efClientes>(id);
            // The combos were filled above, so the stored values find their items when bound.
            DataContext = registro;
        }

        /// <summary>
        /// The stored record, or a new one when the id is empty.
        /// </summary>
        private T consultarRegistro<T>(string id) where T : efClientesProveedores, new()
        {
            if (id == "") return new T();
            clsCatalogos<T> bd = new clsCatalogos<T>(App.SessionConexiones, App.SessionModeloSesion);
            return bd.consultar(id);
        }

        /// <summary>
        /// A record without Id is added (agregar gives it the next Id); otherwise it is updated.
        /// </summary>
        private void guardar<T>(T registro) where T : efClientesProveedores
        {
            clsCatalogos<T> bd = new clsCatalogos<T>(App.SessionConexiones, App.SessionModeloSesion);
            if (registro.Id == "")
                bd.agregar(registro);
            else
                bd.editar(registro);
        }

        private void aceptar()
        {
            if (registro is efProveedores proveedor)
                guardar(proveedor);
            else
                guardar((efClientes)registro);
            regresar();
        }

        /// <summary>
        /// Shows again the screen that opened this one (the listing).
        /// </summary>
        private void regresar()
        {
            winPadre.existeVentana(winPadre.tituloVentanaAnterior);
        }
        #endregion

        #region Eventos
        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                aceptar();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                regresar();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }
        #endregion
    }
}
