/*
 * Shows and changes the customer or supplier of an open document inside a winPopUp host. In every
 * path, clsHelpers.esDocumentoCliente on tipoDocumento picks whether the clients or the suppliers
 * catalog is searched and read. The constructor stores the document model and then loads the
 * document's current company, its observations and its price level. Later picks from the search or
 * new-client dialogs reload the text and assign the chosen company to modConsultado through the
 * document layer. Choosing a price level writes it straight into the document.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using libOpravy;
using ucMDI;

namespace WPF_TorlaVex.ucPopups
{
    /// <summary>
    /// Lógica de interacción para UCClienteDatos.xaml
    /// </summary>
    public partial class ucClienteDatos : UserControl
    {
        enumDocumento tipoDocumento;
        public modDocumento modConsultado = new modDocumento();
        winPopUp winPadre;

        public ucClienteDatos(modDocumento modConsultado, enumDocumento tipoDocumento, winPopUp winPadre)
        {
            this.modConsultado = modConsultado;
            this.tipoDocumento = tipoDocumento;
            this.winPadre = winPadre;

            InitializeComponent();
            inicializarValores();
        }

        /// <summary>
        /// Unboxes the selected level; if nothing is selected, the cast of null throws and the
        /// SelectionChanged handler passes the error to manejoError.
        /// </summary>
        private void cambiarPrecio()
        {
            this.modConsultado.documento.PrecioPreferente = (int)this.cmbPrecioPreferente.SelectedItem;
        }

        /// <summary>
        /// The levels are boxed ints 1 to 5; a price level that is not one of them leaves the combo
        /// with no selection.
        /// </summary>
        private void llenarCombos()
        {
            cmbPrecioPreferente.Items.Add(1);
            cmbPrecioPreferente.Items.Add(2);
            cmbPrecioPreferente.Items.Add(3);
            cmbPrecioPreferente.Items.Add(4);
            cmbPrecioPreferente.Items.Add(5);
        }

        /// <summary>
        /// Opens a quick search over clients or suppliers and, if it is accepted, loads and assigns
        /// only the first selected id; an empty selection list makes the [0] index throw, which
        /// btnEditarCliente_Click hands to manejoError.
        /// </summary>
        private void buscarCliente()
        {
            winPopUp popUp = new winPopUp("ACEPTAR");
            if (clsHelpers.esDocumentoCliente(tipoDocumento))
            {
                ucBusquedaRapida ucConsulta = new ucBusquedaRapida("ListadoBuscarClientes",popUp,"","",false,"");
                popUp.crearVentana("Editar Cliente", ucConsulta);

                popUp.ShowDialog();
                if (popUp.aceptado && ucConsulta.idSeleccionados != null)
                {
                    String idCliente = ucConsulta.idSeleccionados[0];
                    if (idCliente != null)
                    {
                        llenarDatosCliente(idCliente, true);
                    }
                }
            }
            else
            {
                ucBusquedaRapida ucConsulta = new ucBusquedaRapida("ListadoProveedores", popUp, "", "",false,"");
                popUp.crearVentana("Editar Proveedor", ucConsulta);

                popUp.ShowDialog();
                if (popUp.aceptado && ucConsulta.idSeleccionados != null)
                {
                    String idProveedor = ucConsulta.idSeleccionados[0];
                    if (idProveedor != null)
                    {
                        llenarDatosCliente(idProveedor, true);
                    }
                }
            }
        }

        /// <summary>
        /// Client documents get a new-client form only when they are invoices, the only type for
        /// which inicializarValores shows the button; for supplier documents this opens the same
        /// supplier search as buscarCliente.
        /// </summary>
        private void nuevoCliente()
        {
            winPopUp popUp = new winPopUp("ACEPTAR");
            if (clsHelpers.esDocumentoCliente(tipoDocumento))
            {


                if (this.tipoDocumento == enumDocumento.Factura)
                {
                    ucDatosClienteFacturacion ucDatosClienteFacturacion = new ucDatosClienteFacturacion();
                    popUp.crearVentana("Cliente nuevo", ucDatosClienteFacturacion);

                    popUp.ShowDialog();
                    if (!popUp.aceptado) return;

                    // The object from the form replaces the one built here, and its NombreEmpresa
                    // is copied from RazonSocial before agregar saves it; a null id from agregar
                    // skips loading.
                    efClientes cliente = new efClientes();
                    cliente = ucDatosClienteFacturacion.cliente;
                    cliente.NombreEmpresa = cliente.RazonSocial;
                    clsCatalogos<efClientes> bdClientes = new clsCatalogos<efClientes>(App.SessionConexiones, App.SessionModeloSesion);
                    String idCliente = bdClientes.agregar(cliente);
                    if (idCliente != null)
                    {
                        llenarDatosCliente(idCliente, true);
                    }
                }
            }
            else
            {
                ucBusquedaRapida ucConsulta = new ucBusquedaRapida("ListadoProveedores", popUp, "", "", false, "");
                popUp.crearVentana("Editar Proveedor", ucConsulta);

                popUp.ShowDialog();
                if (popUp.aceptado && ucConsulta.idSeleccionados != null)
                {
                    String idProveedor = ucConsulta.idSeleccionados[0];
                    if (idProveedor != null)
                    {
                        llenarDatosCliente(idProveedor, true);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the record from the clients or suppliers catalog and shows it as five lines: id,
        /// RFC, company name, fiscal regime and an address joined by single spaces, so empty
        /// address parts leave doubled spaces.
        /// </summary>
        private void llenarDatosCliente(String idClienteProveedor, Boolean asignarClienteProveedor = false)
        {
            efClientesProveedores clienteProveedor = new efClientesProveedores();
            if (clsHelpers.esDocumentoCliente(tipoDocumento))
            {
                clsCatalogos<efClientes> bdClientes = new clsCatalogos<efClientes>(App.SessionConexiones, App.SessionModeloSesion);
                clienteProveedor = bdClientes.consultar(idClienteProveedor);

                this.txtDatosCliente.Text = clienteProveedor.Id + System.Environment.NewLine + clienteProveedor.Rfc + System.Environment.NewLine + clienteProveedor.NombreEmpresa + System.Environment.NewLine + clienteProveedor.RegimenFiscal + System.Environment.NewLine + (clienteProveedor.Calle + " " + clienteProveedor.NumeroExterior + " " + clienteProveedor.NumeroInterior + " " + clienteProveedor.Colonia + " " + clienteProveedor.Municipio + " " + clienteProveedor.Pais);
                // On calls after llenarCombos, this replaces the selected level with the chosen
                // record's level.
                this.cmbPrecioPreferente.SelectedItem = clienteProveedor.PrecioPreferente;
                this.txtVendedor.Text = clienteProveedor.CodigoVendedor;

            }
            else
            {
                clsCatalogos<efProveedores> bdProveedores = new clsCatalogos<efProveedores>(App.SessionConexiones, App.SessionModeloSesion);
                clienteProveedor = bdProveedores.consultar(idClienteProveedor);

                this.txtDatosCliente.Text = clienteProveedor.Id + System.Environment.NewLine + clienteProveedor.Rfc + System.Environment.NewLine + clienteProveedor.NombreEmpresa + System.Environment.NewLine + clienteProveedor.RegimenFiscal + System.Environment.NewLine + (clienteProveedor.Calle + " " + clienteProveedor.NumeroExterior + " " + clienteProveedor.NumeroInterior + " " + clienteProveedor.Colonia + " " + clienteProveedor.Municipio + " " + clienteProveedor.Pais);
                this.cmbPrecioPreferente.SelectedItem = clienteProveedor.PrecioPreferente;
                this.txtVendedor.Text = clienteProveedor.CodigoVendedor;
            }

            // Only picks from the dialogs pass true; the initial load shows the document's
            // existing company without handing it to empresaSeleccionada again.
            if (asignarClienteProveedor)
            {
                clsDocumentos<efDocumento> bdDocumentos = new clsDocumentos<efDocumento>(App.SessionConexiones, App.SessionModeloSesion);
                bdDocumentos.empresaSeleccionada(this.modConsultado, clienteProveedor);
            }
        }

        private void inicializarValores()
        {
            this.llenarDatosCliente(this.modConsultado.documento.IdEmpresa, false);
            // Aceptar writes the box back to the document, so it starts with its observations.
            this.TxtObservaciones.Text = this.modConsultado.documento.Observaciones;
            this.llenarCombos();
            // The combo had no items when llenarDatosCliente ran, so the document's price level is
            // selected now.
            this.cmbPrecioPreferente.SelectedItem = this.modConsultado.documento.PrecioPreferente;
            // Only invoices can create a client from here; for other types the button keeps the
            // visibility set in the XAML.
            if (this.tipoDocumento == enumDocumento.Factura)
            {
                this.btnNuevoCliente.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Each event handler here wraps its work in try/catch and hands any exception, with the
        /// sender and event args, to the host's manejoError.
        /// </summary>
        private void cmbPrecioPreferente_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                cambiarPrecio();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e, "", "");
            }
        }

        private void btnEditarCliente_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                buscarCliente();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e, "", "");
            }
        }

        private void btnNuevoCliente_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                nuevoCliente();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e, "", "");
            }
        }
    }
}
