/*
 * Lets the user pick a validation for the documents whose ids are passed, inside a winPopUp host
 * window. The constructor fills the combo with the validations the document layer returns as
 * applicable to those ids and that document type. It sets a fresh efValidaciones as DataContext
 * and attaches itself to the host's Aceptar button.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using libOpravy;

namespace WPF_TorlaVex.ucPopups
{
    /// <summary>
    /// Lógica de interacción para UCCambiarValidacion.xaml
    /// </summary>
    public partial class ucCambiarValidacion : UserControl
    {
        private winPopUp winPadre;
        public Boolean aceptado = false;
        public efValidaciones validacion = new efValidaciones();
        List<efValidaciones> validaciones = new List<efValidaciones>();

        public ucCambiarValidacion(winPopUp winPadre, List<String> ids, enumDocumento nombreDocumento, String validacionActual)
        {
            InitializeComponent();

            this.winPadre = winPadre;
            this.txtValidacionActual.Text = validacionActual;

            // The host's own Aceptar button is reused, so its Click lands in BtnAceptar_Click
            // below.
            winPadre.btnAceptar.Click += BtnAceptar_Click;

            inicializarValores(ids, nombreDocumento);
        }

        private void inicializarValores(List<String> ids, enumDocumento nombreDocumento)
        {
            clsDocumentos<efDocumentoRequisicion> bdDocumentos = new clsDocumentos<efDocumentoRequisicion>(App.SessionConexiones, App.SessionModeloSesion);
            validaciones = bdDocumentos.consultarValidacionesAplicables(ids, nombreDocumento);
            this.cmbNombreValidacion.ItemsSource = validaciones;
            this.DataContext = validacion;
        }


        private void BtnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // aceptado is set before Close, so it already reads true once the host window has
                // closed; any failure goes to the host's manejoError.
                aceptado = true;
                winPadre.Close();
            }
            catch (Exception ex)
            {
                winPadre.manejoError(ex, sender, e, "", "");
            }
        }
    }
}
