// Stand-in for the service bases of the CoDIA DTM framework, which comes with the FDT frame
// application and is not to be had here.
namespace CoDIA.Services.AbstractService
{
    /// <summary>
    /// Client side of any framework service: the object a server answers to.
    /// </summary>
    public partial interface IAbstractClient
    {
    }
}

namespace CoDIA.Services.Implementation
{
    /// <summary>
    /// Base of the server side of a framework service.
    /// </summary>
    public abstract partial class ServiceBase
    {
    }
}
