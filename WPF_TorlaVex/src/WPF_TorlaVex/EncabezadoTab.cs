/*
 * Pairs a tab's title text with an object for its tab item.
 */
namespace WPF_TorlaVex
{
    public class EncabezadoTab
    {
        public string Titulo { get; set; }
        public object TabItemObj { get; set; }

    }
}
