// The namespace of the xDEH data classes, which the device model reader imports; the classes it
// uses are those of the schema namespaces.
namespace DEHFile.xDEH.DEH { internal static class NamespaceMarker { } }
