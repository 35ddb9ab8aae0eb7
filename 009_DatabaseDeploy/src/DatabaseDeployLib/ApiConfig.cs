/*
 * Adapts the shared API library to the deployment tool. InitLibrary installs process-wide
 * providers for application context, cache settings, connections and background jobs. Each
 * provider reads the current tenant from an AsyncLocal context, which ConfigureMimerexAPI sets.
 * Because of this, parallel deployments in different flows can each see their own tenant.
 * ConfigureMimerexAPI must run in the calling flow before any library call that reaches these
 * providers.
 */
using Mimerex.API.Common;
using Mimerex.API.Context;
using Mimerex.API.Setting;
using Mimerex.API.Setting.Hangfire;
using Mimerex.Global.Connection;
using Hangfire;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq.Expressions;
using System.Threading;

namespace DatabaseDeployLib;


public static class ApiConfig
{
	/// <summary>
	/// Replaces the whole context for the current async flow, so a later call overwrites both
	/// fields.
	/// </summary>
	public static void ConfigureMimerexAPI(Tenant mimerexTenant, int? systemPersonId = null)
	{
		SetContext(new CallContextInfo
		{
			MimerexTenant = mimerexTenant,
			SystemPersonIdCache = systemPersonId
		});
	}

	public static void InitLibrary()
	{
		LibraryLifecycle.Init();
		ProviderSetting.ApplicationContextProvider = new ApplicationContextProvider();
		ProviderSetting.CacheSettingsProvider = new CacheSettingsProvider();
		ProviderSetting.ConnectionProvider = new DatabaseDeployConnectionProvider();
		ProviderSetting.BackgroundJobClientProvider = new BackgroundJobClientProvider();
	}

	public static void DisposeLibrary()
	{
		LibraryLifecycle.DisposeLibrary();
	}

	private class ApplicationContextProvider : IApplicationContextProvider
	{
		public string GetApplicationName() => "DatabaseDeploy";

		/// <summary>
		/// Prefers the cached id from ConfigureMimerexAPI, then the system person looked up by the
		/// library, and finally 0.
		/// </summary>
		public int GetCurrentPersonId() => GetContext().SystemPersonIdCache ?? Person.GetSystem()?.iPersonId ?? 0;

		public string GetDatabaseName()
		{
			using var connection = MakeNewConnection(GetContext().MimerexTenant);
			// The name comes from the connection string's catalog, so the connection is never
			// opened here.
			return connection.Database;
		}

		public string GetOrganization() => GetContext().MimerexTenant.Organization ?? string.Empty;

		public string GetUserComputerName() => "";

		public string GetUserIPAddress() => "";

		public string GetConnectionString() => "";
	}

	private class DatabaseDeployConnectionProvider : IDbConnectionProvider
	{
		/// <summary>
		/// Each call creates a new, unopened connection to the current tenant, and there is never
		/// an ambient transaction. ReleaseConnection disposes whatever it is handed.
		/// </summary>
		public IDbConnection GetDbConnection() => MakeNewConnection(GetContext().MimerexTenant);

		public IDbTransaction GetDbTransaction() => null;

		public void RegisterAfterCommitAction(Action commitAction)
		{
		}

		public void ReleaseConnection(IDbConnection connection)
		{
			connection.Dispose();
		}

		public void TransactionCreated(IDbTransaction transaction)
		{
		}

		public void TransactionEnded()
		{
		}
	}

	private class CacheSettingsProvider : ICacheSettingsProvider
	{
		public ICacheSettingsProvider.CacheMode GetCacheMode() => ICacheSettingsProvider.CacheMode.InProcessMemory;

		public string GetCachePrefix()
		{
			var info = GetContext();
			// Keeps cache entries separate per tenant. For example, tenant Id 7 gives the prefix
			// "TenantCache_7".
			return $"TenantCache_{info.MimerexTenant.Id}";
		}

		public string GetRedisConnectionString() => null;

		public string GetStorageConnectionString() => null;
	}

	private class BackgroundJobClientProvider : IBackgroundJobClientProvider
	{
		public Func<IBackgroundJobClient> GetProvider()
		{
			var info = GetContext();
			// One client factory is created per tenant Domain and reused afterwards. Tenants with
			// the same Domain share the factory built from the first one's connection string.
			return ClientMap.GetOrAdd(info.MimerexTenant.Domain, 
				_ => MimerexBackgroundJob.MimerexBackgroundJobClientFactory(info.MimerexTenant.ConnectionString));
		}

		private static readonly ConcurrentDictionary<string, Func<IBackgroundJobClient>> ClientMap = new();
	}

	private struct CallContextInfo
	{
		public int? SystemPersonIdCache;
		public Tenant MimerexTenant;
	}

	/// <summary>
	/// CallContextInfo is a struct, so reading before any SetContext yields default values with a
	/// null tenant.
	/// </summary>
	private static AsyncLocal<CallContextInfo> Context = new AsyncLocal<CallContextInfo>();

	private static CallContextInfo GetContext()
	{
		return Context.Value;
	}

	private static void SetContext(CallContextInfo contextInfo)
	{
		Context.Value = contextInfo;
	}

	private static SqlConnection MakeNewConnection(Tenant mimerexTenant)
	{
		return new SqlConnection(mimerexTenant.ConnectionString);
	}
}
