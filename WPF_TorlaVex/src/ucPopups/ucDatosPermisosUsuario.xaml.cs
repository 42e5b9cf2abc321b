/*
 * Edits one user's permission record and that user's start-screen setting inside the main window.
 * The constructor loads the efPermisos record by id, binds it as DataContext, fills the
 * price-level combos and then loads the saved start screen into cmbPantallaIncio, which needs the
 * record's Usuario to be loaded first. Changing the combo saves that setting right away, while the
 * accept button writes the bound record back on a worker thread and then returns to the listing.
 * Each event handler passes its exceptions to the parent window's manejoError.
 */
using libOpravy;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WPF_TorlaVex;

namespace ucPopups {
    public partial class ucDatosPermisosUsuario : UserControl {
        private Boolean inicializandoConfiguraciones = false;
        private readonly winPrincipal winPadre;
        /// <summary>
        /// The loaded record, also used as DataContext, so bound edits change this same object
        /// until guardarPermisos reads it back.
        /// </summary>
        public efPermisos permisosConsultados;
        private enumopcionMenu ventanaPrincipal;

        public ucDatosPermisosUsuario(winPrincipal winPadre, String idConsultado) {
            this.winPadre = winPadre;
            InitializeComponent();
            inicializarValores(idConsultado);
        }

        /// <summary>
        /// While inicializandoConfiguraciones is true, selection changes are ignored and nothing is
        /// written.
        /// </summary>
        private void guardarConfiguracion(String nombreConfiguracion) {
            if(inicializandoConfiguraciones) { return; }
            this.ventanaPrincipal = (clsHelpers.convertir<enumopcionMenu>(this.cmbPantallaIncio.SelectedValue)).Value;
            clsCatalogos<efConfiguraciones> bdConfiguraciones = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
            // Only the "ventanaPrincipal" name is written, under a key made of that name with the
            // user name appended, so each user keeps a separate start screen.
            if(nombreConfiguracion == "ventanaPrincipal") bdConfiguraciones.editarConfiguracion(nombreConfiguracion + this.permisosConsultados.Usuario, this.ventanaPrincipal, false);
        }

        private void inicializarConfiguraciones() {
            this.cmbPantallaIncio.ItemsSource = clsHelpers.descripcionesEnum<enumopcionMenu>();
            clsCatalogos<efConfiguraciones> bdConfiguraciones = new clsCatalogos<efConfiguraciones>(App.SessionConexiones, App.SessionModeloSesion);
            this.ventanaPrincipal = bdConfiguraciones.consultarConfiguracion<enumopcionMenu>("ventanaPrincipal", enumopcionMenu.Inicio, true, this.permisosConsultados.Usuario);
            // Assigning SelectedValue raises cmbPantallaIncio_SelectionChanged, which then runs
            // guardarConfiguracion.
            this.cmbPantallaIncio.SelectedValue = this.ventanaPrincipal;
        }

        private void cambiarContrasena() {
            clsCuentasUsuarioEmpresas<efUsuarios> bdd = new clsCuentasUsuarioEmpresas<efUsuarios>(App.SessionConexiones, App.SessionModeloSesion, true);
            // Single quotes are doubled for the SQL literal, so a'b becomes a''b; a null Usuario
            // gives Usuario = ''.
            String where = $"Usuario = '{this.permisosConsultados.Usuario?.Replace("'", "''")}'";
            List<efUsuarios> usuarios = bdd.consultar("usuarios", where, "");
            // No matching row throws; with several matches only the first is used.
            if(usuarios.Count < 1) {
                throw new Exception("No se encontro el usuario");
            }
            var miUsuario = usuarios[0];

            winPopUp ventanaNueva = new winPopUp("ACEPTAR");
            // The popup's own accept button is hidden; ucOlvidePassword gets the popup window
            // instead.
            ventanaNueva.btnAceptar.Visibility = Visibility.Hidden;
            ucOlvidePassword olvidePassword = new ucOlvidePassword(miUsuario.Id, ventanaNueva);
            ventanaNueva.crearVentana("Cambiar Contraseña", olvidePassword);
            ventanaNueva.ShowDialog();
            // Runs once the modal dialog has closed.
            this.winPadre.mostrarSnackBar("Se cambio la Contraseña Correctamente");
        }

        private async Task guardarPermisos() {
            // Reading DataContext back picks up whatever the bindings changed before saving.
            this.permisosConsultados = (efPermisos)this.DataContext;
            clsCuentasUsuarioEmpresas<efPermisos> bd = new clsCuentasUsuarioEmpresas<efPermisos>(App.SessionConexiones, App.SessionModeloSesion, false);
            await Task.Run(() => {
                // An empty Id marks a record not yet stored, so it is inserted into "permisos";
                // any other Id updates the existing row. The database work runs on a worker thread
                // so the UI stays responsive.
                if(this.permisosConsultados.Id == "") {
                    bd.agregar(this.permisosConsultados, "permisos");
                } else {
                    bd.editar(this.permisosConsultados);
                }
            });
            //Si el administrador que esta editando es el usuario actual, se actualizan los permisos
            if(this.permisosConsultados.Usuario.ToLower() == App.SessionUsuarioActual.ToLower()) {
                App.SessionPermisosUsuarioActual = this.permisosConsultados;
            }
        }

        private void inicializarValores(String idConsultado) {
            clsCatalogos<efPermisos> bd = new clsCatalogos<efPermisos>(App.SessionConexiones, App.SessionModeloSesion);
            this.permisosConsultados = bd.consultar(idConsultado);
            // The price levels 0 to 5 that the user may sell between, boxed as the bound ints.
            cmbPrecioInferior.ItemsSource = cmbPrecioSuperior.ItemsSource = Enumerable.Range(0, 6).ToList();
            // DataContext is set before inicializarConfiguraciones, which reads
            // permisosConsultados.Usuario.
            this.DataContext = permisosConsultados;
            this.inicializarConfiguraciones();
        }

        private void regresar() {
            var listadoPermisos = new ucMDI.ucListados(winPadre, "ListadoPermisos", enumCatalogo.Permisos, null, "", true);
            winPadre.existeVentana("Listado Usuarios");
        }

        private void cmbPantallaIncio_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                this.guardarConfiguracion("ventanaPrincipal");
            } catch(Exception variableErrores) {
                winPadre.manejoError(variableErrores, sender, e);
            }
        }

        private void btnCambiarPassword_Click(object sender, RoutedEventArgs e) {
            try {
                this.cambiarContrasena();
            } catch(Exception variableErrores) {
                winPadre.manejoError(variableErrores, sender, e);
            }
        }

        /// <summary>
        /// Async void handler: regresar runs only after the save finishes, so a failed save leaves
        /// the form open with the error handled.
        /// </summary>
        private async void btnAceptar_Click(object sender, RoutedEventArgs e) {
            try {
                //Se debe edita el objeto con los datos generales para despues acceder a las propiedades
                await this.guardarPermisos();
                this.regresar();
            } catch(Exception variableErrores) {
                winPadre.manejoError(variableErrores, sender, e);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e) {
            try {
                // Leaves without saving to the database.
                this.regresar();
            } catch(Exception variableErrores) {
                winPadre.manejoError(variableErrores, sender, e);
            }
        }
    }
}
