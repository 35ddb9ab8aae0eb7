/*
 * Reads the registry's Tenant table once, on the first get of Tenants, and gives back the same
 * list on each later get. The connection string is asked of the callback only at that first read.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;

namespace Mimerex.Global.Connection
{
    /// <summary>
    /// The tenants of a tenant registry database, read from its Tenant table on first use and kept.
    /// </summary>
    public class TenantCache
    {
        private readonly Func<string> connectionStringProvider;
        private List<Tenant> tenants;

        public TenantCache(Func<string> connectionStringProvider)
        {
            this.connectionStringProvider = connectionStringProvider;
        }

        public IEnumerable<Tenant> Tenants
        {
            get
            {
                if (tenants == null)
                {
                    using (var con = new SqlConnection(connectionStringProvider()))
                    {
                        // Tenant has no parameterless constructor, so Dapper builds each row
                        // through its constructor, matching the five selected columns to its
                        // parameters by name; rows come in id order.
                        tenants = con.Query<Tenant>("SELECT id, Organization, Domain, ConnectionString, IsProvider FROM Tenant ORDER BY id").AsList();
                    }
                }
                return tenants;
            }
        }
    }
}
