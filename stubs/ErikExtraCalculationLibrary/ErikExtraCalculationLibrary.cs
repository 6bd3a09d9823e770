// Stand-in for the namespace ErikExtraCalculationLibrary of an outside library: the project's files only import it,
// so it holds nothing but this marker, which lets the namespace exist in the stand-in assembly.
namespace ErikExtraCalculationLibrary
{
    internal static class NamespaceMarker { }
}
