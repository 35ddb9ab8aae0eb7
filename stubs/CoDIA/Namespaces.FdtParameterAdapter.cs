// Stand-in for namespaces of the CoDIA DTM framework that the FDT parameter adapter only imports:
// each holds one internal marker, so that the using directives resolve.

namespace CoDIA.Components.DataContainers { internal static class NamespaceMarker { } }

namespace CoDIA.Components.DataContainers.DataTypeServices { internal static class NamespaceMarker { } }

namespace CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules.DtmBaseModule { internal static class NamespaceMarker { } }

namespace CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules.ServiceHandlers.FdtDataAccess.FdtIoSupervisorService { internal static class NamespaceMarker { } }

namespace CoDIA.Frameworks.FrameworkUtils.PluginManagement { internal static class NamespaceMarker { } }

namespace CoDIA.Frameworks.Services.TransducerConfiguration.FdtConfigurator { internal static class NamespaceMarker { } }

namespace CoDIA.Infrastructure.Communication { internal static class NamespaceMarker { } }

namespace CoDIA.Infrastructure.DataModelManagement { internal static class NamespaceMarker { } }

namespace CoDIA.Infrastructure.DataRecordTypes { internal static class NamespaceMarker { } }

namespace CoDIA.Infrastructure.Exceptions.Creation { internal static class NamespaceMarker { } }

namespace CoDIA.Infrastructure.Utilities { internal static class NamespaceMarker { } }

namespace CoDIA.Infrastructure.XmlSerializer { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Application.Logging.LogService { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Common.Mediator.MediatorService { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Extension.BasicDataTypes { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Extension.Components { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Extension.Components.TypeServices { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Extension.DataTypes.XmlBasedDataTypeService { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Extension.EDDDataTypes { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Extension.EDDDataTypes.DataAccess { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Extension.Fdt.Application.DataAccess.FdtParameterService { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Extension.Fdt.Application.DataAccess.FdtServiceUtility { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Extension.Fdt.FDT103 { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Extension.Fdt.Topology.DeviceIdentification { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Extension.Frameworks.BasicDataObjects { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Extension.Frameworks.BasicDataObjects.Application.DataAccess.DataObjectService { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Extension.Frameworks.BasicDataObjects.DataAccess.DataObjectService { internal static class NamespaceMarker { } }

namespace CoDIA.Services.ExtensionUtils { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Extensions.Fdt.DtmUtilities { internal static class NamespaceMarker { } }

namespace CoDIA.Services.Services.Fdt.DtmUtilities { internal static class NamespaceMarker { } }
