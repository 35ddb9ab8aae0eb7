// Stand-in for namespaces of the maker's device-model data-access library that the device data
// file only imports: each holds one internal marker, so that the using directives resolve.

namespace EH.DeviceModel.DataAccess.Manager { internal static class NamespaceMarker { } }

namespace EH.DeviceModel.DataAccess.Data.DataTypes { internal static class NamespaceMarker { } }

namespace EH.DeviceModel.DataAccess.Data.DevicePart { internal static class NamespaceMarker { } }

namespace EH.DeviceModel.DataAccess.Data.DevicePart.Variable { internal static class NamespaceMarker { } }

namespace EH.DeviceModel.DataAccess.Data.DevicePart.Menu { internal static class NamespaceMarker { } }

namespace EH.DeviceModel.DataAccess.Data.FileStructureCreator { internal static class NamespaceMarker { } }
