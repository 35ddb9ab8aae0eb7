namespace Mimerex.API.Context
{
    /// <summary>
    /// Who and where the library runs for: set by the host program in ProviderSetting.
    /// </summary>
    public interface IApplicationContextProvider
    {
        string GetApplicationName();
        int GetCurrentPersonId();
        string GetDatabaseName();
        string GetOrganization();
        string GetUserComputerName();
        string GetUserIPAddress();
        string GetConnectionString();
    }
}
