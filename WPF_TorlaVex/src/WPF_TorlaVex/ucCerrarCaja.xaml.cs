using libOpravy;
using MaterialDesignThemes.Wpf;
using NLog;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Lógica de interacción para ucCerrarCaja.xaml
    /// </summary>
    public partial class ucCerrarCaja: UserControl
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        clsRegistro registro = new clsRegistro();
        System.Collections.Generic.List<string> id = new System.Collections.Generic.List<string>();
        string estadoActual = string.Empty;
        efDocumentoPago pagoActual = new efDocumentoPago();
        efDocumentoInventario inventarioActual = new efDocumentoInventario();
        string documento = string.Empty;

        /// Constructor de la clase
        /// Se agrega la información necesaria para mostrar la ventana
        /// <param name="_documento"> Tipo de documento enviado a editar </param>
        public ucCerrarCaja(string _documento)
        {
            InitializeComponent();
            documento = _documento;
        }

        /// <summary>
        /// Opens a new shift record and makes it the session's current one through
        /// App.SessionIdCaja.
        /// </summary>
        public void crearCaja()
        {
            efCorteCaja corte = new efCorteCaja();

            try
            {
                // Text that does not convert to a decimal, including an empty box, falls back to a
                // balance of zero instead of stopping the opening.
                corte.SaldoInicial = Convert.ToDecimal(txtSaldoInicial.Text);
            }
            catch (Exception)
            {
                corte.SaldoInicial = 0;
            }

            // The user name is stored lowercased, so comparisons against it should use lowercase
            // too.
            corte.UsuarioApertura = App.SessionModeloSesion.Usuario.ToLower();
            corte.FechaApertura =DateTime.Now;

            clsDocumentos <efCorteCaja> documentos = new clsDocumentos<efCorteCaja>(App.SessionConexiones, App.SessionModeloSesion);
            string id = documentos.agregar(corte);

            // The id returned when the record is added replaces any shift id the session already
            // held.
            App.SessionIdCaja = id;
        }

        /// Evento para verificar que solo se puedan escribir numeros
        private void esNumerico(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // The helper decides whether the typed text is rejected; if it throws, the input
                // is let through.
                e.Handled = dirLibrerias.clsHelpersWpf.esNumerico(sender, e);
            }
            catch (Exception)
            {
            }
        }
    }
}
