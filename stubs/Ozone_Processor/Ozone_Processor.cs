// Stand-in for the namespace Ozone_Processor of an outside library: the project's files only import it,
// so it holds nothing but this marker, which lets the namespace exist in the stand-in assembly.
namespace Ozone_Processor
{
    internal static class NamespaceMarker { }
}
