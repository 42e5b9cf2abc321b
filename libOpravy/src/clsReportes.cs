using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace libOpravy
{
    /// <summary>
    /// Reportes guardados (efReportes con su InstruccionSql y sus efReportesCampos): condiciones,
    /// ejecucion, formato de impresion HTML y exportacion a archivo.
    /// </summary>
    public class clsReportes<T> : clsDatos<T> where T : efEntidad
    {
        private const string inicioDesglose = "[INICIODESGLOSE]", finDesglose = "[FINDESGLOSE]";
        private static readonly Regex marcador = new Regex(@"\[(\w+)\]");
        private static readonly Regex nombreSimple = new Regex(@"^[A-Za-z0-9_]*$");
        private static readonly Regex tablaNombrada = new Regex(@"(?<![\w.])Tabla\.(\w+)");
        /// <summary>
        /// [AND] une las condiciones del usuario con un WHERE anterior de la misma consulta; sin
        /// el, las empieza.
        /// </summary>
        private static readonly Regex unirCondiciones = new Regex(@"\[AND\]");
        private static readonly Regex ultimoWhere = new Regex(@"\bWHERE\b(?!.*\bSELECT\b)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public clsReportes(List<modConexiones> conexionesEncriptadas, modSesion sesion) : base(conexionesEncriptadas, sesion)
        {
        }

        #region Definicion
        /// <summary>
        /// La version del reporte del usuario (Id seguido del usuario, el de la sesion si no se da
        /// otro) cuando existe; si no, el reporte con ese Id. null si no hay ninguno.
        /// </summary>
        public efReportes consultarReportePorUsuario(string id, string usuario = null)
        {
            clsAD<efReportes> bd = datos<efReportes>();
            return bd.consultar(id + (string.IsNullOrEmpty(usuario) ? sesion.Usuario : usuario)) ?? bd.consultar(id);
        }
        public List<efReportesCampos> consultarCampos(string idReporte)
        {
            return camposReporte(idReporte);
        }
        #endregion

        #region Condiciones
        /// <summary>
        /// Condiciones de una busqueda: filtro (y filtro2) se buscan en los campos de la seccion
        /// Condicion, valorVariable llena el primer campo de la seccion Valor, y la pagina es del
        /// tamano guardado en "RegistrosPorPagina" + idReporte (sin el, todos los renglones).
        /// </summary>
        public modCondicionesReporte configurarCondiciones(string filtro, string idReporte, string valorVariable = "", string filtro2 = "")
        {
            modCondicionesReporte condiciones = new modCondicionesReporte { RegistrosPorPagina = (int)consultarConfiguracion("RegistrosPorPagina" + idReporte, 0m) };
            foreach (string busqueda in new[] { filtro, filtro2 })
                if (!string.IsNullOrWhiteSpace(busqueda)) condiciones.busquedas.Add(busqueda.Trim());
            efReportesCampos variable = camposReporte(idReporte).Find(c => c.SeccionReporte == enumSeccionReporte.Valor.ToString());
            if (!string.IsNullOrEmpty(valorVariable) && variable != null)
            {
                condiciones.Variable1 = variable;
                condiciones.ValorVariable1 = valorVariable;
            }
            return condiciones;
        }
        /// <summary>
        /// Condiciones de la impresion de etiquetas: ids (separados por comas) es la lista del
        /// primer campo de la seccion Condicion; el campo [NOMBREDOCUMENTO] de la seccion Valor se
        /// llena con nombreDocumento y los otros con valor (por ejemplo la columna de las copias).
        /// </summary>
        public modCondicionesReporte condicionesEtiquetas(string ids, string idReporte, string valor, string nombreDocumento = "")
        {
            List<efReportesCampos> campos = camposReporte(idReporte);
            modCondicionesReporte condiciones = new modCondicionesReporte();
            efReportesCampos campoId = campos.Find(c => c.SeccionReporte == enumSeccionReporte.Condicion.ToString());
            if (campoId != null && !string.IsNullOrEmpty(ids))
            {
                condiciones.Condicion1 = campoId;
                condiciones.Criterio1 = enumCriterioReporte.EnLista.ToString();
                condiciones.Valor1 = ids;
            }
            foreach (efReportesCampos campo in campos.Where(c => c.SeccionReporte == enumSeccionReporte.Valor.ToString()))
                condiciones.variables[campo.CodigoCampo] = campo.CodigoCampo == "[NOMBREDOCUMENTO]" ? nombreDocumento : valor;
            return condiciones;
        }
        #endregion

        #region Ejecucion
        /// <summary>
        /// Corre el reporte con sus marcas llenas; con esBaseDatosGeneral en la base de cuentas
        /// (Admin), si no en la de la empresa. Llena condiciones.TotalPaginas.
        /// </summary>
        public DbDataReader ejecutarReporte(efReportes reporte, modCondicionesReporte condiciones, bool esBaseDatosGeneral = false)
        {
            string cadena = esBaseDatosGeneral ? conexiones[0].Admin : cadenaConexion;
            List<object> valores = new List<object>();
            return clsADConexion.lectura(cadena, prepararInstruccion(reporte, condiciones, valores, cadena), valores);
        }
        public DbDataReader ejecutarReporte(efReportes reporte, string textoBusqueda, string valorVariable, bool esBaseDatosGeneral)
        {
            return ejecutarReporte(reporte, configurarCondiciones(textoBusqueda, reporte.Id, valorVariable), esBaseDatosGeneral);
        }
        /// <summary>
        /// La busqueda avanzada: el servidor no ofrece correr reportes, asi que corre en la base
        /// local con los datos que la sincronizacion ya bajo.
        /// </summary>
        public DbDataReader ejecutarReporte(efReportes reporte, modCondicionesReporte condiciones, List<string> rutasApi, string token)
        {
            return ejecutarReporte(reporte, condiciones);
        }
        /// <summary>
        /// Los articulos con esos Id como renglones de documento (IdArticulo, CodigoArticulo,
        /// Descripcion, CantidadCapturada 1), para crear un documento con ellos.
        /// </summary>
        public DataTable ejecutarReporteTabla(List<string> ids, enumDocumento tipoDocumento)
        {
            if (ids.Count == 0) return new DataTable();
            string lista = string.Join(",", ids.Select((id, i) => "@p" + i));
            return tablaDe(clsADConexion.lectura(cadenaConexion, "SELECT Id IdArticulo, Codigo CodigoArticulo, Descripcion, 1 CantidadCapturada FROM Tabla.articulos WHERE Id IN (" + lista + ")", ids.Cast<object>().ToList()));
        }
        public string ejecutarReporteTexto(List<string> ids, enumDocumento tipoDocumento)
        {
            return clsHelpers.convertirTablaTexto(ejecutarReporteTabla(ids, tipoDocumento), 9, true);
        }
        /// <summary>
        /// El reporte como texto separado por tabuladores con encabezados (corre en la base local,
        /// como la busqueda avanzada).
        /// </summary>
        public string ejecutarReporteTexto(string idReporte, modCondicionesReporte condiciones, List<string> rutasApi, string token)
        {
            return clsHelpers.convertirTablaTexto(tablaDe(ejecutarReporte(datos<efReportes>().consultar(idReporte), condiciones, rutasApi, token)), 9, true);
        }
        /// <summary>
        /// Llena las marcas de InstruccionSql; los valores del usuario van como parametros.
        /// </summary>
        private string prepararInstruccion(efReportes reporte, modCondicionesReporte condiciones, List<object> valores, string cadena)
        {
            List<efReportesCampos> campos = camposReporte(reporte.Id);
            string instruccionSql = reporte.InstruccionSql ?? "";

            Dictionary<string, string> variables = new Dictionary<string, string>(condiciones.variables);
            if (!string.IsNullOrEmpty(condiciones.Variable1?.CodigoCampo)) variables[condiciones.Variable1.CodigoCampo] = condiciones.ValorVariable1 ?? "";
            foreach (efReportesCampos campo in campos.Where(c => c.SeccionReporte == enumSeccionReporte.Valor.ToString() && !string.IsNullOrEmpty(c.CodigoCampo)))
                variables.TryAdd(campo.CodigoCampo, "");
            foreach (KeyValuePair<string, string> variable in variables)
                instruccionSql = llenarVariable(instruccionSql, variable.Key, variable.Value, valores);
            // Las tablas que nombra el reporte y aun no existen se crean vacias, como al guardar.
            foreach (Match tabla in tablaNombrada.Matches(instruccionSql)) asegurarTabla(tabla.Groups[1].Value);

            List<string> filtros = new List<string>();
            foreach (string busqueda in condiciones.busquedas)
            {
                List<string> campoBusqueda = campos.Where(c => c.SeccionReporte == enumSeccionReporte.Condicion.ToString() && c.TipoCampo != enumTipoCampoReporte.Fechas.ToString() && !string.IsNullOrEmpty(c.NombreCampo))
                    .Select(c => c.NombreCampo + " LIKE " + parametro(valores, "%" + busqueda + "%")).ToList();
                if (campoBusqueda.Count > 0) filtros.Add("(" + string.Join(" OR ", campoBusqueda) + ")");
            }
            agregarFiltro(filtros, campos, condiciones.Condicion1, condiciones.Criterio1, condiciones.Valor1, valores);
            agregarFiltro(filtros, campos, condiciones.Condicion2, condiciones.Criterio2, condiciones.Valor2, valores);
            string campoFecha = campoDelReporte(campos, condiciones.CondicionFecha?.Id);
            if (campoFecha != "" && condiciones.FechaInicio != default) filtros.Add(campoFecha + " >= " + parametro(valores, condiciones.FechaInicio.Date));
            if (campoFecha != "" && condiciones.FechaFin != default) filtros.Add(campoFecha + " < " + parametro(valores, condiciones.FechaFin.Date.AddDays(1)));

            string agrupar = campoDelReporte(campos, condiciones.AgruparPor), ordenar = campoDelReporte(campos, condiciones.OrdenarPor);
            string grupo = agrupar == "" ? "" : "GROUP BY " + agrupar;
            string orden = ordenar == "" ? "" : "ORDER BY " + ordenar + (string.Equals(condiciones.FormaOrdenar, "DESC", StringComparison.OrdinalIgnoreCase) ? " DESC" : " ASC");
            instruccionSql = unirCondiciones.Replace(instruccionSql, m => ultimoWhere.IsMatch(instruccionSql.Substring(0, m.Index)) ? " AND " : " WHERE ")
                .Replace("[CAMPOAGRUPAR]", agrupar == "" ? " " : " " + agrupar + " Grupo, ")
                .Replace("[CONDICIONESUSUARIO]", " " + (filtros.Count == 0 ? "1=1" : string.Join(" AND ", filtros)) + " ");

            condiciones.TotalPaginas = 1;
            string paginacion = "";
            if (condiciones.RegistrosPorPagina > 0 && instruccionSql.Contains("[PAGINACION]"))
            {
                string conteo = "SELECT COUNT(*) FROM (" + instruccionSql.Replace("[ORDEN]", grupo).Replace("[PAGINACION]", "") + ") conteo";
                int registros;
                using (DbDataReader lector = clsADConexion.lectura(cadena, conteo, valores))
                    registros = lector.Read() ? Convert.ToInt32(lector[0]) : 0;
                condiciones.TotalPaginas = Math.Max(1, (registros + condiciones.RegistrosPorPagina - 1) / condiciones.RegistrosPorPagina);
                condiciones.NumeroPagina = Math.Clamp(condiciones.NumeroPagina, 1, condiciones.TotalPaginas);
                int desde = (condiciones.NumeroPagina - 1) * condiciones.RegistrosPorPagina;
                paginacion = clsADConexion.esSqlServer(cadena)
                    ? (orden == "" && instruccionSql.IndexOf("ORDER BY", StringComparison.OrdinalIgnoreCase) < 0 ? "ORDER BY (SELECT NULL) " : "") + "OFFSET " + desde + " ROWS FETCH NEXT " + condiciones.RegistrosPorPagina + " ROWS ONLY"
                    : "LIMIT " + condiciones.RegistrosPorPagina + " OFFSET " + desde;
            }
            return instruccionSql.Replace("[ORDEN]", " " + grupo + " " + orden + " ").Replace("[PAGINACION]", " " + paginacion + " ");
        }
        /// <summary>
        /// Pone el valor de una variable donde aparece su codigo: pegado a un nombre (como
        /// "Tabla.desglose[NOMBREDOCUMENTO]") solo acepta letras, numeros y guion bajo; en
        /// cualquier otro lugar va como parametro.
        /// </summary>
        private static string llenarVariable(string instruccionSql, string codigo, string valor, List<object> valores)
        {
            StringBuilder resultado = new StringBuilder();
            int inicio = 0, posicion;
            while ((posicion = instruccionSql.IndexOf(codigo, inicio, StringComparison.Ordinal)) >= 0)
            {
                resultado.Append(instruccionSql, inicio, posicion - inicio);
                char anterior = posicion > 0 ? instruccionSql[posicion - 1] : ' ';
                if (char.IsLetterOrDigit(anterior) || anterior == '_' || anterior == '.')
                {
                    if (!nombreSimple.IsMatch(valor)) throw new ArgumentException("El valor de " + codigo + " debe ser un nombre: " + valor);
                    resultado.Append(valor);
                }
                else resultado.Append(parametro(valores, valor));
                inicio = posicion + codigo.Length;
            }
            return resultado.Append(instruccionSql, inicio, instruccionSql.Length - inicio).ToString();
        }
        /// <summary>
        /// Filtro campo-criterio-valor; el campo debe ser del reporte y el criterio un operador de
        /// enumCriterioReporte (por nombre o por el operador mismo).
        /// </summary>
        private static void agregarFiltro(List<string> filtros, List<efReportesCampos> campos, efReportesCampos campo, string criterio, string valor, List<object> valores)
        {
            string nombreCampo = campoDelReporte(campos, campo?.Id);
            if (nombreCampo == "" || string.IsNullOrEmpty(valor)) return;
            enumCriterioReporte tipo = clsHelpers.convertir<enumCriterioReporte>(string.IsNullOrEmpty(criterio) ? "=" : criterio)
                ?? throw new ArgumentException("Criterio no valido: " + criterio);
            if (tipo == enumCriterioReporte.EnLista)
                filtros.Add(nombreCampo + " IN (" + string.Join(",", valor.Split(',').Select(v => parametro(valores, v.Trim()))) + ")");
            else
                filtros.Add(nombreCampo + " " + clsHelpers.descripcionListadoEnum(tipo) + " " + parametro(valores, tipo == enumCriterioReporte.Contiene ? "%" + valor + "%" : valor));
        }
        /// <summary>
        /// NombreCampo del campo del reporte cuyo Id (o NombreCampo) es el dado; "" si no es del
        /// reporte.
        /// </summary>
        private static string campoDelReporte(List<efReportesCampos> campos, string campo)
        {
            if (string.IsNullOrEmpty(campo)) return "";
            return campos.Find(c => c.Id == campo)?.NombreCampo ?? campos.Find(c => c.NombreCampo == campo)?.NombreCampo ?? "";
        }
        private static string parametro(List<object> valores, object valor)
        {
            valores.Add(valor);
            return "@p" + (valores.Count - 1);
        }
        /// <summary>
        /// Los renglones del lector en una tabla de columnas object (cierra el lector).
        /// </summary>
        private static DataTable tablaDe(DbDataReader lector)
        {
            DataTable tabla = new DataTable();
            using (lector)
            {
                for (int i = 0; i < lector.FieldCount; i++)
                {
                    string nombre = lector.GetName(i);
                    for (int n = 1; tabla.Columns.Contains(nombre); n++) nombre = lector.GetName(i) + n;
                    tabla.Columns.Add(nombre, typeof(object));
                }
                object[] valores = new object[lector.FieldCount];
                while (lector.Read())
                {
                    lector.GetValues(valores);
                    tabla.Rows.Add(valores);
                }
            }
            return tabla;
        }
        #endregion

        #region Impresion
        /// <summary>
        /// Los datos del reporte para el editor del formato: sus columnas y renglones.
        /// </summary>
        public DataTable camposImpresionHtml(efReportes reporte, modCondicionesReporte condiciones)
        {
            return tablaDe(ejecutarReporte(reporte, condiciones));
        }
        /// <summary>
        /// FormatoImpresion con los valores: cada [Columna] toma el valor del primer renglon, y lo
        /// que va entre [INICIODESGLOSE] y [FINDESGLOSE] se repite por renglon (un renglon con
        /// columna Copias se repite esas veces). Sin formato, o con tipoFormato tabla, los datos van
        /// como tabla. datos se usa en lugar de correr el reporte.
        /// </summary>
        public string formatoImpresionHtml(efReportes reporte, modCondicionesReporte condiciones, enumFormatosImpresionDocumentos tipoFormato, DbDataReader datos = null, DbDataReader _datosDetalle = null, bool esBaseDatosGeneral = false)
        {
            DataTable tabla = tablaDe(datos ?? ejecutarReporte(reporte, condiciones, esBaseDatosGeneral));
            string formato = reporte.FormatoImpresion;
            string estilo = tipoFormato == enumFormatosImpresionDocumentos.PAPEL_TICKER ? "<style>@page{size:80mm auto;margin:2mm}</style>"
                : tipoFormato == enumFormatosImpresionDocumentos.PAPEL_CARTA || tipoFormato == enumFormatosImpresionDocumentos.carta ? "<style>@page{size:letter}</style>" : "";
            if (string.IsNullOrWhiteSpace(formato) || tipoFormato == enumFormatosImpresionDocumentos.tabla)
                return estilo + clsHelpers.tablaHtml(tabla);
            DataRow primero = tabla.Rows.Count > 0 ? tabla.Rows[0] : null;
            int inicio = formato.IndexOf(inicioDesglose, StringComparison.Ordinal);
            int fin = inicio < 0 ? -1 : formato.IndexOf(finDesglose, inicio, StringComparison.Ordinal);
            if (fin < 0) return estilo + llenarMarcadores(formato, primero);
            string bloque = formato.Substring(inicio + inicioDesglose.Length, fin - inicio - inicioDesglose.Length);
            StringBuilder renglones = new StringBuilder();
            foreach (DataRow renglon in tabla.Rows)
            {
                int copias = renglon.Table.Columns.Contains("Copias") ? (int)clsHelpers.convertirDecimal(renglon["Copias"]) : 1;
                for (int copia = 0; copia < copias; copia++) renglones.Append(llenarMarcadores(bloque, renglon));
            }
            return estilo + llenarMarcadores(formato.Substring(0, inicio), primero) + renglones + llenarMarcadores(formato.Substring(fin + finDesglose.Length), primero);
        }
        private static string llenarMarcadores(string texto, DataRow renglon)
        {
            return marcador.Replace(texto, m => renglon != null && renglon.Table.Columns.Contains(m.Groups[1].Value)
                ? WebUtility.HtmlEncode(clsHelpers.textoCelda(renglon[m.Groups[1].Value])) : m.Value);
        }
        /// <summary>
        /// Corre un reporte para verlo: en Html y Dbase3 regresa la ruta del archivo guardado en
        /// directorioDatos; en otro caso el HTML. Corre en la base local.
        /// </summary>
        public string formatoImpresionReporte(efReportes reporte, modCondicionesReporte condiciones, string token, List<string> rutasApi, enumExtensionesArchivo extension, string directorioDatos)
        {
            if (extension == enumExtensionesArchivo.Dbase3)
                return exportar(extension, reporte.Id, ejecutarReporte(reporte, condiciones), Path.Combine(directorioDatos, reporte.Id), 9, true);
            string html = formatoImpresionHtml(reporte, condiciones, enumFormatosImpresionDocumentos.None);
            return extension == enumExtensionesArchivo.Html ? clsHelpers.guardarArchivoHtml(html, reporte.Id, directorioDatos) : html;
        }
        #endregion

        #region Exportacion
        /// <summary>
        /// Guarda los datos (un lector o una tabla) en ruta mas la extension del tipo de archivo y
        /// regresa la ruta: Excel, texto con el separador dado, XML, dBase o HTML.
        /// </summary>
        public string exportar(enumExtensionesArchivo extension, string idReporte, object datos, string ruta, int separador, bool encabezados)
        {
            DataTable tabla = datos as DataTable ?? tablaDe((DbDataReader)datos);
            tabla.TableName = string.IsNullOrEmpty(idReporte) ? "Reporte" : idReporte;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ruta)));
            string archivo;
            switch (extension)
            {
                case enumExtensionesArchivo.XLS:
                    clsHelpers.escribirExcel(tabla, archivo = ruta + ".xlsx", encabezados);
                    break;
                case enumExtensionesArchivo.txt:
                    File.WriteAllText(archivo = ruta + ".txt", clsHelpers.convertirTablaTexto(tabla, separador, encabezados), Encoding.UTF8);
                    break;
                case enumExtensionesArchivo.XML:
                case enumExtensionesArchivo.XML_AGENDA:
                    DataTable textos = new DataTable(tabla.TableName);
                    foreach (DataColumn columna in tabla.Columns) textos.Columns.Add(columna.ColumnName, typeof(string));
                    foreach (DataRow renglon in tabla.Rows) textos.Rows.Add(renglon.ItemArray.Select(clsHelpers.textoCelda).ToArray());
                    textos.WriteXml(archivo = ruta + ".xml");
                    break;
                case enumExtensionesArchivo.Dbase3:
                case enumExtensionesArchivo.Dbase4:
                case enumExtensionesArchivo.DBF:
                    clsHelpers.escribirDbase(tabla, archivo = ruta + ".dbf");
                    break;
                case enumExtensionesArchivo.Html:
                    File.WriteAllText(archivo = ruta + ".html", clsHelpers.tablaHtml(tabla), Encoding.UTF8);
                    break;
                default:
                    throw new NotSupportedException("No se exporta a " + extension);
            }
            return archivo;
        }
        #endregion
    }
}
