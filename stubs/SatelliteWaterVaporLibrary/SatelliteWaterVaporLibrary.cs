// Stand-in for the namespace SatelliteWaterVaporLibrary of an outside library: the project's files only import it,
// so it holds nothing but this marker, which lets the namespace exist in the stand-in assembly.
namespace SatelliteWaterVaporLibrary
{
    internal static class NamespaceMarker { }
}
