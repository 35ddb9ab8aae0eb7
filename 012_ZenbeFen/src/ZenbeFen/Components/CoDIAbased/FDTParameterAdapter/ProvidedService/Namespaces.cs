// Namespaces of the provided services that the protocol classes import and that hold no class
// of this module.
namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ASyncExecution { internal static class NamespaceMarker { } }

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.BusCommunication { internal static class NamespaceMarker { } }

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProcessChannel { internal static class NamespaceMarker { } }

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.RequiredPool { internal static class NamespaceMarker { } }
