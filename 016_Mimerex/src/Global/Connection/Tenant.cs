namespace Mimerex.Global.Connection
{
    /// <summary>
    /// One row of the tenant registry's Tenant table: the tenant's own database and who it belongs to.
    /// </summary>
    public class Tenant
    {
        public Tenant(int id, string organization, string domain, string connectionString, bool isProvider)
        {
            Id = id;
            Organization = organization;
            Domain = domain;
            ConnectionString = connectionString;
            IsProvider = isProvider;
        }

        public int Id { get; }
        public string Organization { get; }
        public string Domain { get; }
        public string ConnectionString { get; }
        public bool IsProvider { get; }
    }
}
