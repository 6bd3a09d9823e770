// Stand-in for the namespace RadiosondeParsingLibrary.Enums of an outside library: the project's files only import it,
// so it holds nothing but this marker, which lets the namespace exist in the stand-in assembly.
namespace RadiosondeParsingLibrary.Enums
{
    internal static class NamespaceMarker { }
}
