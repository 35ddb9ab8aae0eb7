// Stand-in for namespaces of the CoDIA DTM framework that the parts only import: each holds one
// internal marker, so that the using directives resolve.
namespace CoDIA.BasicDataTypes
{
    internal static class NamespaceMarker
    {
    }
}
