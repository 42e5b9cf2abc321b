using libOpravy;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Lógica de interacción para ucDatosSucursal.xaml
    /// </summary>
    public partial class ucDatosSucursal : UserControl
    {
        private readonly winPrincipal winPadre;
        private efSucursales sucursal = new efSucursales();

        public ucDatosSucursal(winPrincipal winPadre, string listado, string id = "")
        {
            this.winPadre = winPadre;
            InitializeComponent();
            inicializarValores(id);
        }

        #region Datos
        private void inicializarValores(string id)
        {
            cmbRegimenFiscal.ItemsSource = clsHelpers.descripcionesEnum<c_RegimenFiscal>();
            if (id != "")
            {
                clsCatalogos<efSucursales> bd = new clsCatalogos<efSucursales>(App.SessionConexiones, App.SessionModeloSesion);
                sucursal = bd.consultar(id);
            }
            mostrarCertificados();
            DataContext = sucursal;
        }

        private void mostrarCertificados()
        {
            lblArchivoCer.Text = string.IsNullOrEmpty(sucursal.ArchivoCer) ? "Sin archivo" : "Cargado";
            lblArchivoKey.Text = string.IsNullOrEmpty(sucursal.ArchivoKey) ? "Sin archivo" : "Cargado";
        }

        /// <summary>
        /// The chosen file as Base64 text, the form the stamping reads; null when the dialog is
        /// cancelled.
        /// </summary>
        private string leerArchivo(string filtro)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = filtro;
            if (openFileDialog.ShowDialog() != true) return null;
            return Convert.ToBase64String(File.ReadAllBytes(openFileDialog.FileName));
        }

        private void aceptar()
        {
            // The password is stored encrypted, as the stamping decrypts it; left empty, the
            // stored one stays.
            if (txtContrasenaCertificado.Password != "")
                sucursal.ContrasenaCertificado = clsHelpers.encriptarAES(txtContrasenaCertificado.Password);

            clsCatalogos<efSucursales> bd = new clsCatalogos<efSucursales>(App.SessionConexiones, App.SessionModeloSesion);
            if (sucursal.Id == "")
                bd.agregar(sucursal);
            else
                bd.editar(sucursal);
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
        private void btnArchivoCer_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                sucursal.ArchivoCer = leerArchivo("Certificado|*.cer") ?? sucursal.ArchivoCer;
                mostrarCertificados();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

        private void btnArchivoKey_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                sucursal.ArchivoKey = leerArchivo("Llave privada|*.key") ?? sucursal.ArchivoKey;
                mostrarCertificados();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e);
            }
        }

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
