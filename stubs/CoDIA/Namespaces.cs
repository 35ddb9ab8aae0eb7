// Stand-in for namespaces of the CoDIA DTM framework that the parts only import: each holds one
// internal marker, so that the using directives resolve.

namespace CoDIA.Services.Application.Communication.DataAcquisitionService { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Implementation.ServiceData.Application.Communication.CommunicationManagementService.DataLink { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.Services.Implementation.Application.Communication.CommunicationManagementService.DataLink.CIP { internal static class NamespaceMarker { } }

namespace CoDIA.Communication { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.EDDDataTypes.General { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.EDDDataTypes.Parser { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.Frameworks.DataObjects.ChannelFramework { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.Frameworks.DataObjects.Communication { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.Frameworks.DataObjects.FundamentalDataObjectContainer { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP.Characteristics { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP.Data { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.Frameworks.DataObjects.Protocols.IO_Link { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.Frameworks.DeviceApplicationModules.BaseModules.DeviceModelCommunicationManager { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.Frameworks.EDDDataObjects.COMMUNICATION { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.Frameworks.EDDDataObjects.EDDDataStorage { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.Frameworks.EDDDataObjects.Framework { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.Interfaces.Frameworks.DataObjects { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.Interfaces.Frameworks.DataObjects.Framework { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.Interfaces.Frameworks.EDDDataObjects.Device { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.Interfaces.Frameworks.EDDDataObjects.EDDDataStorage { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.Interfaces.Frameworks.EDDDataStorage { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.Managed { internal static class NamespaceMarker { } }

namespace CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.Managed.Services { internal static class NamespaceMarker { } }

namespace CoDIA.Frameworks.DeviceApplicationModules.BasicCommLib { internal static class NamespaceMarker { } }

namespace CoDIA.Infrastructure.Configuration { internal static class NamespaceMarker { } }

namespace CoDIA.Infrastructure.Helper { internal static class NamespaceMarker { } }

namespace CoDIA.Infrastructure.Service { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Application.Logging.MessageLogger { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Implementation.Character.Extension.Fdt.Devices.Application.Variants.Variables.ODA.MethodArgument { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Implementation.Character.Extension.Fdt.Devices.Device.Variables.ODA.crMethod { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Implementation.Character.Extension.Fdt.Services.API.Enums { internal static class NamespaceMarker { } }
