using Mimerex.API.Setting;

namespace Mimerex.API.Common
{
    /// <summary>
    /// Starts the library with no providers, for the host program to set, and drops them when it is disposed.
    /// </summary>
    public static class LibraryLifecycle
    {
        public static void Init()
        {
            ClearProviders();
        }

        public static void DisposeLibrary()
        {
            ClearProviders();
        }

        private static void ClearProviders()
        {
            ProviderSetting.ApplicationContextProvider = null;
            ProviderSetting.CacheSettingsProvider = null;
            ProviderSetting.ConnectionProvider = null;
            ProviderSetting.BackgroundJobClientProvider = null;
        }
    }
}
