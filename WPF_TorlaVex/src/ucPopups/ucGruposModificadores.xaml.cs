/*
 * Popup content for creating or editing a modifier group attached to an article. The constructor
 * loads the group when an id is given, binds it as the DataContext and hooks the host popup's
 * Accept button. On Accept, the bound object is checked, completed from the article text box and
 * the required-capture combo, then added when its Id is empty or updated otherwise. After that the
 * main window's advanced-edit view is rebuilt for the article and the popup closes. Any exception
 * goes to the popup's error handler instead.
 */
using libOpravy;
using System;
using System.Windows;
using System.Windows.Controls;
using WPF_TorlaVex;
using static System.Net.Mime.MediaTypeNames;

namespace ucPopups
{
    /// <summary>
    /// Lógica de interacción para ucGruposModificadores.xaml
    /// </summary>
    public partial class ucGruposModificadores : UserControl
    {
        #region "Variables Locales"
        /// <summary>
        /// Hosting popup: its Accept button triggers the save, and it is closed once the save
        /// succeeds.
        /// </summary>
        winPopUp winPadre;
        winPrincipal winPadrePadre;
        string idConsultado = string.Empty;
        string idArticulo = string.Empty;
        /// <summary>
        /// Empty group kept when no id is given; otherwise it is replaced by the loaded record.
        /// </summary>
        efGruposModificadoresProductos efModificador = new efGruposModificadoresProductos();
        #endregion
        #region "Constructores"
        public ucGruposModificadores(string id, string idArticulo, winPopUp winPadre, winPrincipal winPadrePadre)
        {
            InitializeComponent();
            idConsultado = id;
            this.winPadre = winPadre;
            this.idArticulo = idArticulo;
            this.winPadrePadre = winPadrePadre;
            inicializarValores();
            winPadre.btnAceptar.Click += BtnAceptar_Click;
        }
        #endregion
        #region "Metodos y Funciones"
        private void editarModificador()
        {
            #region "Guardar información"
            var op = new clsCatalogos<efGruposModificadoresProductos>(App.SessionConexiones, App.SessionModeloSesion);
            // The bound DataContext is read back, so edits typed into bound fields are included;
            // for a new record it is the empty group bound by inicializarValores.
            efModificador = (efGruposModificadoresProductos)this.DataContext;
            // Throwing here reaches BtnAceptar_Click, so nothing is stored and the popup stays
            // open; only an exactly empty description is rejected.
            if (efModificador.DescripcionGrupo == "") { throw new Exception("No indicaste el campo de Descripcion"); }

            efModificador.IdArticulo = txtIdArticulo.Text;
            // Index 0 means not required and any other index means required, the same mapping
            // inicializarValores uses when it selects the item.
            if (cmbCapturaObligatoria.SelectedIndex == 0) { efModificador.CapturaObligatoria = false; } else { efModificador.CapturaObligatoria = true; }

            // An empty Id marks a group that has not been stored yet.
            if (efModificador.Id == "") { op.agregar(efModificador); } else { op.editar(efModificador); }
            #endregion
            #region "Actualizar Ventana y cerrar flotante"
            // The view is rebuilt with a new ucDatosArticulo so the main window shows the saved
            // group, and the popup is closed only after the save returned without error.
            ucDatosArticulo ucD = new ucDatosArticulo(winPadrePadre, idArticulo, false);
            winPadrePadre.actualizarVentana("edicionAvanzada", ucD);
            winPadre.Close();
            #endregion
        }
        private void inicializarValores()
        {
            // With no id there is nothing to load, so the empty group is bound with its defaults.
            if (idConsultado != "")
            {
                var op = new clsCatalogos<efGruposModificadoresProductos>(App.SessionConexiones, App.SessionModeloSesion);
                efModificador = op.consultar(idConsultado);
                //para obligatorios
                if (efModificador.CapturaObligatoria == false) { cmbCapturaObligatoria.SelectedIndex = 0; } else { cmbCapturaObligatoria.SelectedIndex = 1; }
            }
            // Bound after the load so the form shows the stored values; editarModificador reads
            // this same object back.
            this.DataContext = efModificador;
            // The article id always comes from the constructor argument, even for an existing
            // group.
            txtIdArticulo.Text = idArticulo;
        }
        #endregion
        #region "Eventos"
        private void BtnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                editarModificador();
            }
            catch (Exception ex)
            {
                // manejoError receives the exception along with the click's sender and event args.
                winPadre.manejoError(ex, sender, e);
            }
        }
        #endregion
    }
}
