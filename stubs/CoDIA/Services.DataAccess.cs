// Stand-in for the data-access service contracts of the CoDIA DTM framework, which comes with the
// FDT frame application and is not to be had here. The device-model ports name them only.
namespace CoDIA.Services.Application.DataAccess.DataAccessService
{
    public partial interface IDataAccessServer
    {
    }

    public partial interface IDataAccessClient
    {
    }
}

namespace CoDIA.Services.Application.DataAccess.BaseSubscriptionService
{
    public partial interface IBaseSubscriptionServer
    {
    }

    public partial interface IBaseSubscriptionClient
    {
    }
}

namespace CoDIA.Services.Application.DataAccess.DataSynchronizationService
{
    public partial interface IDataSynchronizationServer
    {
    }
}
