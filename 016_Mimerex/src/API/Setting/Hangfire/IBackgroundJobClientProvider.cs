using Hangfire;
using System;

namespace Mimerex.API.Setting.Hangfire
{
    /// <summary>
    /// The Hangfire client the library queues background jobs with: set by the host program in ProviderSetting.
    /// </summary>
    public interface IBackgroundJobClientProvider
    {
        Func<IBackgroundJobClient> GetProvider();
    }
}
