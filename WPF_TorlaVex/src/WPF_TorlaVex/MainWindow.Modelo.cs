/*
 * Holds the window's settings objects and small helpers for session setup, logging out, moving
 * between tabs and scheduling the sync timer. The settings objects are filled from the database
 * and saved back by the controller part. Tab navigation moves one step, clamped at both ends, and
 * keeps the static tab index in step with the selection.
 */
using System;
using System.Data.Common;
using System.Printing;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using libOpravy;
using libTimbradoSelvenix;
using MaterialDesignThemes.Wpf;
using WPF_TorlaVex.ucPopups;

namespace WPF_TorlaVex
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Each object carries Id, Dato and Valor. For the PLC entries the Id includes the terminal
        /// id.
        /// </summary>
        private libOpravy.efConfiguraciones cnfPLCIp = new efConfiguraciones();
        private libOpravy.efConfiguraciones cnfPLCPath = new efConfiguraciones();
        private libOpravy.efConfiguraciones cnfPLCTimeOut = new efConfiguraciones();
        private libOpravy.efConfiguraciones cnfVersionSistema = new efConfiguraciones();

        private void cerrarSesion()
        {
            // Refuses to log out during a sync. The exception text reaches the user through the
            // calling handler's snackbar.
            if (sincronizando) throw new Exception("Sincronizando datos, espere un momento");
            winInicioSesion inicioSesion = new winInicioSesion();
            // The login window is created before this window closes and shown after.
            Close();
            inicioSesion.Show();
        }
        private void siguienteItem()
        {
            // With 3 tabs, an index of 2 equals Count - 1 and nothing moves. A negative index,
            // meaning no selection, is ignored too.
            if (_TabItemIndex < 0 || _TabItemIndex == (tabDocumento.Items.Count-1))
                return;
            tabDocumento.SelectedIndex = tabDocumento.SelectedIndex + 1;
            _TabItemIndex = tabDocumento.SelectedIndex;
        }
        private void anteriorItem()
        {
            if (_TabItemIndex < 0 || _TabItemIndex == 0)
                return;
            tabDocumento.SelectedIndex = tabDocumento.SelectedIndex - 1;
            _TabItemIndex = tabDocumento.SelectedIndex;
        }
        private void AsignarMinutosSincronizacion(string intervaloSincronizacion)
        {
            try
            {
                Temporizador.Tick += Temporizador_Tick;
                Temporizador.Interval = new TimeSpan(0, 10, 0);
                // For example, "60" gives a 60-minute interval. Text that is not a number throws,
                // and the catch only logs it.
                Temporizador.Interval = new TimeSpan(0, Convert.ToInt16(intervaloSincronizacion), 0);
                Temporizador.IsEnabled = true;

            }
            catch (Exception ex)
            {
                logger.Error(ex, "winMaster.AsignarMinutosSincronizacion");
            }
        }
        private void cargaInicial()
        {
            // The session model comes first, then the connections for the session's company, then
            // the company name for the title "Empresa [usuario]".
            App.SessionModeloSesion = Registro.crearModeloSesion();
            App.SessionConexiones = clsComun.conexion(App.SessionIdEmpresa);
            App.SessionNombreEmpresa = Registro.obtenerNombreEmpresa();
            txtTituloPrincipal.Text = $"{App.SessionNombreEmpresa} [{App.SessionUsuarioActual}]";
            
        }
        private void llenarVersionSistema()
        {
            clsReportes<efReportes> consultasSistema = new clsReportes<efReportes>(App.SessionConexiones, App.SessionModeloSesion);
            var versionSistema = consultasSistema.consultarConfiguracion("VersionSistema");

            cnfVersionSistema.Dato = "VersionSistema";
            cnfVersionSistema.Valor = versionSistema;

        }
    }
}
