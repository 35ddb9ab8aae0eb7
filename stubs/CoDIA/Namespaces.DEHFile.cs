// Stand-in for namespaces of the CoDIA DTM framework that the device data file only imports: each
// holds one internal marker, so that the using directives resolve.

namespace CoDIA.Infrastructure.Setup { internal static class DEHFileNamespaceMarker { } }

namespace CoDIA.EntityServices.Query { internal static class DEHFileNamespaceMarker { } }

namespace CoDIA.EntityServices.EntityDataModel { internal static class DEHFileNamespaceMarker { } }

namespace CoDIA.EntityServices.EntityManager { internal static class DEHFileNamespaceMarker { } }

namespace CoDIA.Services.Implementation.DataAccess.DataAccessService { internal static class DEHFileNamespaceMarker { } }

namespace CoDIA.Services.Implementation.Clients.Application.UserInteraction.EntityAccessService { internal static class DEHFileNamespaceMarker { } }

namespace CoDIA.Services.Application.UserInteraction.EntityAccessService { internal static class DEHFileNamespaceMarker { } }

namespace CoDIA.Extension.Interfaces.Frameworks.DataObjects.Communication { internal static class DEHFileNamespaceMarker { } }

namespace CoDIA.Extension.Services.Interfaces.Application { internal static class DEHFileNamespaceMarker { } }
