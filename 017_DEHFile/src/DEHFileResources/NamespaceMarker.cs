// The device data file's own resource namespace, which the managers import. The texts they show
// come from the host's localisation bundle, so nothing is kept here.
namespace DEHFileResources { internal static class NamespaceMarker { } }
