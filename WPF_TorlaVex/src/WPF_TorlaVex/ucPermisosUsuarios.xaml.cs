using NLog;
using System;
using System.ComponentModel.Design;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace WPF_TorlaVex
{
    /// <summary>
    /// Interaction logic for ucPermisosUsuarios.xaml
    /// </summary>
    public partial class ucPermisosUsuarios : UserControl
    {
        public libOpravy.efPermisos Permisos;
        private static string id = string.Empty;
        private string idInicial = string.Empty;
        private bool permisosCargados = true;
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private clsRegistro registro = new clsRegistro();

        /// <summary>
        /// Muestra el cuadro de detalle referente a los permisos de un usuario en específico
        /// </summary>
        /// <param name="usuario">Usuario del cual desea visualizar sus configuraciones generales</param>
        /// <param name="nuevo">Bandera de control que identifica si es una captura nueva. Opción próxima a cancelar</param>
        public ucPermisosUsuarios(string usuario, bool nuevo)
        {
            InitializeComponent();
            llenarCombos();

            // id is static, so every instance of this dialog shares it; the value set here is the
            // one read by any other open instance.
            id = registro.obtenerIdPermiso(usuario);
            // idInicial keeps the id as it was at load time, and guardarPermisos uses it to choose
            // between adding and editing.
            idInicial = id;
            Permisos = obtenerPermisos(id);
            DataContext = Permisos;
        }

        /// <summary>
        /// Muestra el cuadro de detalle referente a los permisos de un usuario en específico
        /// </summary>
        /// <param name="id">Identificador del documento del usuario en donde se guardan los permisos</param>
        public ucPermisosUsuarios(string id)
        {
            InitializeComponent();
            llenarCombos();
            // Unlike the other constructor, this one never assigns the static id field.
            Permisos = obtenerPermisos(id);
            idInicial = id;
            DataContext = Permisos;
        }

        /// <summary>
        /// Guarda los permisos del usuario y cierra el cuadro de diálogo
        /// </summary>
        /// <param name="sender">Sender del evento</param>
        /// <param name="e">RoutedEventArgs del evento</param>
        private async void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            // The Aceptar button shows an indeterminate progress indicator until the save
            // finishes, then clears it.
            MaterialDesignThemes.Wpf.ButtonProgressAssist.SetIsIndeterminate(btnAceptarAA, true);
            try
            {
                await guardarPermisos();
            }
            catch (Exception err)
            {
                MaterialDesignThemes.Wpf.ButtonProgressAssist.SetIsIndeterminate(btnAceptarAA, false);
                MessageBox.Show(err.Message);
                return;
            }
            // guardarPermisos has already closed the dialog and set SessionBotonDialogo; these two
            // lines repeat both steps.
            MaterialDesignThemes.Wpf.DialogHost.CloseDialogCommand.Execute(this, this);
            App.SessionBotonDialogo = "Aceptar";
            MaterialDesignThemes.Wpf.ButtonProgressAssist.SetIsIndeterminate(btnAceptarAA, false);
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Guarda o edita los permisos del usuario
        /// </summary>
        private async Task guardarPermisos()
        {
            try
            {
                libOpravy.clsCuentasUsuarioEmpresas<libOpravy.efPermisos> bd = new libOpravy.clsCuentasUsuarioEmpresas<libOpravy.efPermisos>(App.SessionConexiones, App.SessionModeloSesion, false);
                if (!permisosCargados && idInicial != "") throw new InvalidOperationException("No se pudieron cargar los permisos del usuario; no se guardaron los cambios.");
                await Task.Run(() =>
                {
                    // An empty idInicial means no permissions record was found when the dialog
                    // opened, so a new record is added under "permisos"; otherwise the loaded
                    // record is edited in place.
                    if (idInicial == "") bd.agregar(Permisos, "permisos");
                    else bd.editar(Permisos);
                });
            }
            catch (Exception err)
            {
                logger.Error(err, "guardarPermisos, ucPermisosUsuarios");
                throw;
            }
            //Asignar nuevos permisos al usuario actualmente logueado
            if (Permisos.Usuario.ToLower() == App.SessionUsuarioActual.ToLower()) App.SessionPermisosUsuarioActual = Permisos;
            // Closing here also ends the dialog when the save is started from
            // btnOtorgarPermisos_Click, not only from Aceptar.
            MaterialDesignThemes.Wpf.DialogHost.CloseDialogCommand.Execute(this, this);
            App.SessionBotonDialogo = "Aceptar";
        }

        /// <summary>
        /// Obtiene los permisos del usuario
        /// </summary>
        /// <param name="id">Id del usuario a consultar los permisos</param>
        private libOpravy.efPermisos obtenerPermisos(string id)
        {
            libOpravy.efPermisos permisos = new libOpravy.efPermisos();
            try
            {
                libOpravy.clsCuentasUsuarioEmpresas<libOpravy.efPermisos> bd = new libOpravy.clsCuentasUsuarioEmpresas<libOpravy.efPermisos>(App.SessionConexiones, App.SessionModeloSesion, false);
                permisos = bd.consultarPermiso(id);
            }
            catch (Exception err)
            {
                logger.Error(err, "obtenerPermisos, ucPermisosUsuarios");
                permisosCargados = false;
            }
            // When the query throws, the caller still gets a new, empty efPermisos, so the dialog
            // always has a non-null DataContext.
            return permisos;
        }

        #region Métodos generales
        /// <summary>
        /// Llena los combobox de número de precio
        /// </summary>
        private void llenarCombos()
        {
            // Both combos offer price numbers 0 to 5 as boxed ints, and the bound values must
            // match these items.
            cmbPrecioInferior.Items.Add(0);
            cmbPrecioInferior.Items.Add(1);
            cmbPrecioInferior.Items.Add(2);
            cmbPrecioInferior.Items.Add(3);
            cmbPrecioInferior.Items.Add(4);
            cmbPrecioInferior.Items.Add(5);

            cmbPrecioSuperior.Items.Add(0);
            cmbPrecioSuperior.Items.Add(1);
            cmbPrecioSuperior.Items.Add(2);
            cmbPrecioSuperior.Items.Add(3);
            cmbPrecioSuperior.Items.Add(4);
            cmbPrecioSuperior.Items.Add(5);
        }

        private void chcClientesCrear_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Establece todos los permisos con valor positivo o negativo
        /// </summary>
        /// <param name="asignar">Valor positivo o negativo a asignar</param>
        private async Task asignarPermisos(bool asignar)
        {
            // Every public property of efPermisos is visited, including non-permission ones such
            // as Usuario.
            foreach (var propiedad in Permisos.GetType().GetProperties())
            {
                if (propiedad.GetType() == Type.GetType("system.boolean")) propiedad.SetValue(propiedad, asignar);
                //Obtener el valor actual de la propiedad
                var valor = propiedad.GetValue(Permisos)?.ToString();
                // Any property whose value reads as "False" is set to true, whatever the asignar
                // argument is; a null value is skipped.
                if (valor == "False") propiedad.SetValue(Permisos, true);
            }
            // Reassigning the same instance to DataContext is what the bound controls get after
            // the values change.
            DataContext = Permisos;
        }

        private async void chcOtorgarPermisos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                await asignarPermisos(true);
            }
            catch (Exception err)
            {
            }
        }

        private async void chcOtorgarPermisos_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Muestra la pantalla de mensaje de confirmación
        /// </summary>
        /// <param name="textoMensaje">Cadena con el mensaje a mostrar</param>
        private async Task mostrarMensaje(string textoMensaje)
        {
            ucConfirmacion mensaje = new ucConfirmacion();
            mensaje.Message.Text = textoMensaje;
            await MaterialDesignThemes.Wpf.DialogHost.Show(mensaje, "ucDialogo");
        }

        private async void btnOtorgarPermisos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // SessionBotonDialogo is cleared first so that a leftover "Aceptar" from an
                // earlier dialog does not count as confirming this one.
                App.SessionBotonDialogo = "";
                await mostrarMensaje("Estás seguro de otorgar todos los permisos al usuario?");
                // The confirmation dialog sets SessionBotonDialogo to "Aceptar" on acceptance; any
                // other value leaves the permissions unchanged.
                if (App.SessionBotonDialogo == "Aceptar")
                {
                    App.SessionBotonDialogo = "";
                    // All rights are granted and saved at once, without waiting for Aceptar.
                    await asignarPermisos(true);
                    await guardarPermisos();
                    MaterialDesignThemes.Wpf.DialogHost.CloseDialogCommand.Execute(this, this);
                }
            }
            catch (Exception err)
            {
                logger.Error(err, "btnOtorgarPermisos_Click, ucPermisosUsuarios");
                MessageBox.Show(err.Message);
            }
        }

        private async void btnCambiarPassword_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await cambiarPassword();
            }
            catch (Exception err)
            {
                logger.Error(err, "btnCambiarPassword_Click, ucPermisosUsuarios");
            }
        }

        private async Task cambiarPassword()
        {
        }
        #endregion
    }
}
