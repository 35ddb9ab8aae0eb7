namespace Mimerex.API.Setting
{
    /// <summary>
    /// Where the library caches: set by the host program in ProviderSetting.
    /// </summary>
    public interface ICacheSettingsProvider
    {
        enum CacheMode
        {
            InProcessMemory,
            Redis
        }

        CacheMode GetCacheMode();
        string GetCachePrefix();
        string GetRedisConnectionString();
        string GetStorageConnectionString();
    }
}
