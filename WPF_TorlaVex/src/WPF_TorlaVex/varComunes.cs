/// <summary>
/// Variables comunes del programa, importada con using static por la pantalla de importacion.
/// </summary>
public static class varComunes
{
}
