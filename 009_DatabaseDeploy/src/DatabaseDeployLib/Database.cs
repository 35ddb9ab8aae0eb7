using Dapper;
using Microsoft.Data.SqlClient;
using Mimerex;
using Mimerex.Global.Connection;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace DatabaseDeployLib;

/// <summary>
/// Deploys one database: creates it when it does not exist, applies the schema scripts numbered above its
/// version and writes the version the program requires (GarteMex.CurrentGarteMex) into tDb.
/// </summary>
public class Database
{
	public delegate void DeployCancelledHandler(Database db, EventArgs e);
	public delegate void DeployErrorHandler(Database db, DeployErrorEventArgs e);
	public delegate void DeployCompletedHandler(Database db, EventArgs e);
	public delegate void MessageHandler(object sender, DeployMessageEventArgs e);

	public event DeployCancelledHandler OnDeployCanceled;
	public event DeployErrorHandler OnDeployError;
	public event DeployCompletedHandler OnDeployCompleted;
	public event MessageHandler OnMessage;

	private const string ScriptPrefix = "DatabaseDeployLib.Scripts.";

	private readonly string connectionString;

	public Database(string connectionString)
	{
		this.connectionString = connectionString;
	}

	/// <summary>
	/// Set when the messages of this deployment go to a log file rather than the console.
	/// </summary>
	public string OutputLogFile { get; set; }

	/// <summary>
	/// Returns 0 when deployed and 1 when the deployment failed or was cancelled. A language the program
	/// does not support stops it before any change: for a new database always, for an existing one unless
	/// canUpgradeUnsupportedLang. A database already on the current version throws UpgradeNotNeededException
	/// when throwIfUpgradeNotNeeded, and is otherwise left as it is.
	/// </summary>
	public int Deploy(int langId, CancellationToken? cancellationToken, bool canUpgradeUnsupportedLang, string collation, bool throwIfUpgradeNotNeeded)
	{
		var info = new DbInfo(connectionString);
		Message(DeployMessageType.Progress, $"Database: {info.DbName} ({info.DbServer})");
		if (info.IsNewDatabase)
		{
			if (!Languages.IsSupported(langId))
				throw new ArgumentException($"Language {langId} is not supported. Supported values: {Languages.SupportedLanguages()}", nameof(langId));
			Message(DeployMessageType.Progress, $"Creating database {info.DbName}...");
			using (var master = new SqlConnection(info.MasterConString))
			{
				master.Execute("create database " + new SqlCommandBuilder().QuoteIdentifier(info.DbName) + (collation == null ? "" : " collate " + collation));
			}
		}

		using (var con = new SqlConnection(connectionString))
		{
			con.Open();
			int version = 0;
			if (!info.IsNewDatabase)
			{
				if (GarteMex.CheckDbVersion(con, out _))
				{
					Message(DeployMessageType.Info, $"Database {info.DbName} is on version {GarteMex.CurrentGarteMex}.");
					if (throwIfUpgradeNotNeeded)
						throw new UpgradeNotNeededException();
					return 0;
				}
				version = con.ExecuteScalar<int?>("SELECT iDbVersion FROM tDb") ?? 0;
				if (version > int.Parse(GarteMex.CurrentGarteMex))
					throw new InvalidOperationException($"The database is on version {version}, newer than {GarteMex.CurrentGarteMex} that this program deploys.");
				langId = con.ExecuteScalar<int>("SELECT iLangId FROM tDb");
				if (!Languages.IsSupported(langId))
				{
					if (!canUpgradeUnsupportedLang)
						throw new InvalidOperationException($"The database language {langId} is not supported; upgrading it needs /alllangs.");
					Message(DeployMessageType.Warning, $"The database language {langId} is not supported.");
				}
				Message(DeployMessageType.Progress, $"Upgrading from version {version} to {GarteMex.CurrentGarteMex}...");
			}

			try
			{
				var assembly = Assembly.GetExecutingAssembly();
				var scripts = assembly.GetManifestResourceNames()
					.Where(n => n.StartsWith(ScriptPrefix))
					.Select(n => (Name: n, Version: int.Parse(Path.GetFileNameWithoutExtension(n.Substring(ScriptPrefix.Length)))))
					.Where(s => s.Version > version)
					.OrderBy(s => s.Version);
				foreach (var script in scripts)
				{
					if (cancellationToken?.IsCancellationRequested == true)
					{
						OnDeployCanceled?.Invoke(this, EventArgs.Empty);
						return 1;
					}
					Message(DeployMessageType.Progress, $"Applying script {script.Version}...");
					using (var reader = new StreamReader(assembly.GetManifestResourceStream(script.Name)))
					{
						con.Execute(reader.ReadToEnd());
					}
				}
				con.Execute("UPDATE tDb SET iDbVersion = @version, iLangId = @langId", new { version = int.Parse(GarteMex.CurrentGarteMex), langId });
			}
			catch (Exception e)
			{
				Message(DeployMessageType.Error, e.Message);
				OnDeployError?.Invoke(this, new DeployErrorEventArgs(e));
				return 1;
			}
		}
		Message(DeployMessageType.Progress, $"Database {info.DbName} is on version {GarteMex.CurrentGarteMex}.");
		OnDeployCompleted?.Invoke(this, EventArgs.Empty);
		return 0;
	}

	private void Message(DeployMessageType type, string text)
	{
		OnMessage?.Invoke(this, new DeployMessageEventArgs(new DeployMessage(type, text)));
	}
}
