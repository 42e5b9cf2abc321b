using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Security.RightsManagement;
using static System.Formats.Asn1.AsnWriter;
using Microsoft.Web.WebView2.Core;
using System.Text.Json;
using System.Drawing.Printing;
using libOpravy;
using WPF_TorlaVex;


namespace ucMDI
{
    /// <summary>
    /// Lógica de interacción para ucPrinicipal.xaml
    /// </summary>
    public partial class ucPrinicipal : UserControl
    {
        #region Declaracion de variables globales



        private readonly winPrincipal winPadre;
        private bool inicializandoConfiguraciones;
        private bool formularioCargadoCorrectamente = false;
        private bool navegadorInicializado = false;

        #endregion

        #region Constructor del control ucPrincipal
        public ucPrinicipal(winPrincipal winPadre)
        {
            this.winPadre = winPadre;
            InitializeComponent();
            inicializarValores();
        }
        #endregion

        #region Inicializacion general de itemns del formulario

        private void inicializarValores()
        {
            inicializarConfiguraciones();
        }

        /// <summary>
        /// The flag is raised and dropped with nothing between the two assignments.
        /// guardarConfiguracion checks it so that saves triggered while settings are being applied
        /// are ignored.
        /// </summary>
        private void inicializarConfiguraciones()
        {
            inicializandoConfiguraciones = true;
            inicializandoConfiguraciones = false;
        }

        private void guardarConfiguracion(string nombreConfiguracion)
        {
            // Returns early while settings are being initialised, so change handlers fired by that
            // setup cannot persist anything.
            if (inicializandoConfiguraciones) { return; }

        }
        #endregion

        #region Cargar datos de formulario

        #region Cargar datos pagina html
        /// <summary>
        /// Draws the home-screen charts. The page is built on the first call only if the browser
        /// control already has a CoreWebView2; otherwise it is initialised first, because
        /// NavigateToString needs a ready CoreWebView2.
        /// </summary>
        private async Task cargarGraficasDatos()
        {
            if (!navegadorInicializado) await inicializarNavegador();

            // Each script block redeclares ctx and myChart with var, so each later block
            // overwrites the previous variables. The earlier charts stay drawn, but only the last
            // chart remains reachable through myChart.
            string paginaHtml = @"
                                <!DOCTYPE html>
                                <html>

                                <head>
                                  <title>TODO supply a title</title>
                                  <meta charset=""UTF-8"">
                                  <meta name=""viewport"" content=""width=device-width, initial-scale=1.0"">
                                  <script src=""https://cdnjs.cloudflare.com/ajax/libs/Chart.js/2.8.0/Chart.js""></script>
                                </head>

                                <body>
                                  <div>
                                  <canvas id=""graficaIngresosEgresos"" width=""200"" height=""50"">Uno</canvas>
                                  <canvas id=""graficaVentasSemanales"" width=""200"" height=""50"">Dos</canvas>
                                  </div>
                                  <br>
                                  <canvas id=""graficaTop5Articulos"" width=""200"" height=""50""></canvas>
                                  <br>
                                  <canvas id=""graficaTop5Clientes"" width=""200"" height=""50""></canvas>
                                </body>
                                <script>
                                  var ctx = document.getElementById(""graficaIngresosEgresos"").getContext(""2d"");
                                  var myChart = new Chart(ctx, {
                                    type: ""bar"",
                                    data: {
                                      labels: ['Ingresos', 'Egresos'],
                                      datasets: [{
                                        label: 'Balance simple de dinero',
                                        data: [10000.23, 9000.31],
                                        backgroundColor: [
                                          '#17B1F480',
                                          '#C917F480',
                                          '#F45A1780',
                                          '#43F41780'
                                        ]
                                      }]
                                    },
                                    options: {
                                      scales: {
                                        yAxes: [{
                                          ticks: {
                                            beginAtZero: true
                                          }
                                        }]
                                      }
                                    }
                                  });
                                </script>
                                <script>
                                  var ctx = document.getElementById(""graficaVentasSemanales"").getContext(""2d"");
                                  var myChart = new Chart(ctx, {
                                    type: ""bar"",
                                    data: {
                                      labels: ['Lun', 'Mar', 'Mie', 'Jue', 'Vie', 'Sab'],
                                      datasets: [{
                                        label: 'Ventas de la semana',
                                        data: [10000.23, 9000.31, 15000.15, 18362.17, 7254.14, 6521.74],
                                        backgroundColor: [
                                          '#17B1F480',
                                          '#C917F480',
                                          '#F45A1780',
                                          '#43F41780',
                                          '#17F44080',
                                          '#175DF480',
                                          '#F417CB80',
                                          '#F4AF1780',
                                          '#F4176F80',
                                          '#DEF41780'
                                        ]
                                      }]
                                    },
                                    options: {
                                      scales: {
                                        yAxes: [{
                                          ticks: {
                                            beginAtZero: true
                                          }
                                        }]
                                      }
                                    }
                                  });
                                </script>
                                <script>
                                  var ctx = document.getElementById(""graficaTop5Articulos"").getContext(""2d"");
                                  var myChart = new Chart(ctx, {
                                    type: ""pie"",
                                    data: {
                                      labels: ['Licencias G17', 'Licencias GC15', 'Hardware y equipo computo', 'Licencias TorlaVex', 'Licencias AdminPro'],
                                      datasets: [{
                                        label: 'Top 5 Articulos',
                                        data: [1202893, 158236, 238694, 4652874, 84521],
                                        backgroundColor: [
                                          '#17B1F480',
                                          '#C917F480',
                                          '#F45A1780',
                                          '#43F41780',
                                          '#17F44080'
                                        ]
                                      }]
                                    },
                                    options: {
                                      scales: {
                                        yAxes: [{
                                          ticks: {
                                            beginAtZero: true
                                          }
                                        }]
                                      }
                                    }
                                  });
                                </script>
                                <script>
                                  var ctx = document.getElementById(""graficaTop5Clientes"").getContext(""2d"");
                                  var myChart = new Chart(ctx, {
                                    type: ""polarArea"",
                                    data: {
                                      labels: ['Laura Gómez', 'Carlos Ruiz', 'Comercializadora de Licores', 'Boticas del Valle SA de CV', 'Super Market'],
                                      datasets: [{
                                        label: 'Top 5 Clientes',
                                        data: [120306, 54874, 65214, 190632, 90524],
                                        backgroundColor: [
                                          '#43F41780',
                                          '#17F44080',
                                          '#175DF480',
                                          '#F417CB80',
                                          '#F4AF1780',
                                          '#F4176F80',
                                          '#DEF41780'
                                        ]
                                      }]
                                    },
                                    options: {
                                      scales: {
                                        yAxes: [{
                                          ticks: {
                                            beginAtZero: true
                                          }
                                        }]
                                      }
                                    }
                                  });
                                </script>

                                </html>
                                ";
            // Replaces whatever page is loaded. The markup has no data from the program: every
            // series is a fixed literal, and Chart.js is fetched from a CDN, so the charts render
            // only when that host can be reached.
            navegadorWeb.CoreWebView2.NavigateToString(paginaHtml);
        }
        #endregion

        #endregion
        #region WebView2

        /// <summary>
        /// Prepares the WebView2 runtime for navegadorWeb and marks it ready so later calls skip
        /// this step.
        /// </summary>
        private async Task inicializarNavegador()
        {
            // The user-data folder name is appended directly to App.SessionDirectorioDatos with no
            // separator. The combined path is only correct if that value already ends with one.
            string carpetaDatos = ($"{App.SessionDirectorioDatos}navegadorucPrincipal");

            if (!Directory.Exists(carpetaDatos)) Directory.CreateDirectory(carpetaDatos);

            var opciones = new CoreWebView2EnvironmentOptions(null, null, null, false)
            {
                AdditionalBrowserArguments = "--kiosk-printing"
            };

            // The control starts on this environment: the user-data folder and the options above.
            var entorno = await CoreWebView2Environment.CreateAsync("", carpetaDatos, opciones);
            await navegadorWeb.EnsureCoreWebView2Async(entorno);
            // Set only after initialisation succeeds. If an await above throws, the flag stays
            // false and the next load tries again.
            navegadorInicializado = true;
        }
        #endregion


        #region Metodos y Eventos
        /// <summary>
        /// Loaded can fire more than once, for example each time the control is re-added to the
        /// visual tree. The flag keeps the page from being rebuilt after the first successful load.
        /// </summary>
        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Evitar la carga de datos multipes veces
                if (!formularioCargadoCorrectamente) await cargarGraficasDatos();
                // This runs only when cargarGraficasDatos finishes without throwing. A failed
                // first load therefore retries on the next Loaded event.
                formularioCargadoCorrectamente = true;
            }
            catch (Exception ex)
            {
                // The parent window receives every failure from initialisation or navigation.
                // Because this is an async void handler, an exception not caught here would reach
                // the dispatcher.
                winPadre.manejoError(ex, sender, e);
            }
        }


        #endregion

    }
}
