using Mimerex.API.Context;
using Mimerex.API.Setting.Hangfire;

namespace Mimerex.API.Setting
{
    /// <summary>
    /// The providers the host program hands to the library after LibraryLifecycle.Init.
    /// </summary>
    public static class ProviderSetting
    {
        public static IApplicationContextProvider ApplicationContextProvider { get; set; }
        public static ICacheSettingsProvider CacheSettingsProvider { get; set; }
        public static IDbConnectionProvider ConnectionProvider { get; set; }
        public static IBackgroundJobClientProvider BackgroundJobClientProvider { get; set; }
    }
}
