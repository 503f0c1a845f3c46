namespace Debugger
{
    /// <summary>
    /// Holds nothing: the namespace Debugger is only imported (a using directive), and a namespace
    /// exists only through a type in it.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
