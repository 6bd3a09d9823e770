// Stand-in for the namespace Microsoft.Research.Science.Data.NetCDF4 of an outside library: the project's files only import it,
// so it holds nothing but this marker, which lets the namespace exist in the stand-in assembly.
namespace Microsoft.Research.Science.Data.NetCDF4
{
    internal static class NamespaceMarker { }
}
