/*
 * Runs a command-line database deployment. It reads a connection string from configuration or
 * /conn, builds a list of Tenant targets, and deploys each one in parallel through
 * DatabaseDeployLib.Database. The target list is either one plain database or every row of a
 * tenant database (/multitenant). Progress goes to the console, or to a per-database log file when
 * more than one database is deployed. The process returns 1 when argument parsing fails or any
 * deployment fails, and 0 otherwise. Before any deployment starts, ApiConfig.InitLibrary must run,
 * and ConfigureMimerexAPI must run for each tenant.
 */
#region using

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Diagnostics;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using DatabaseDeployLib;
using Microsoft.Extensions.DependencyInjection;
using System.Linq;
using System.IO;
using Microsoft.Data.SqlClient;
using Dapper;
using Mimerex.Global.Connection;

#endregion using

namespace DatabaseDeploy
{
	/// <summary>
	/// Each value is the integer id that CmdLine.AddParam registered, so adding a member here also
	/// needs an AddParam call, or the indexer lookups in Main throw.
	/// </summary>
	internal enum CmdParam
	{
		Conn,
		LangId,
		Collation,
		AllLangs,
		GenerateModels,
		Multitenant,
		BatchSize,
	}

	internal class Program
	{
		/// <summary>
		/// Holds the parsed switches that Main and GenerateNewModels read after Parse has run once.
		/// </summary>
		private static CmdLine CmdLine = new CmdLine();

		/// <summary>
		/// Guards the shared counter in the parallel loop so each tenant gets a distinct zero-based
		/// index.
		/// </summary>
		private static object lockObj = new object();

		private const string LogsFolderName = "logs";

		/// <summary>
		/// Used when /maxparallel is absent, is not an integer, or is below 1.
		/// </summary>
		private const int DefaultBatchSize = 10;

		/// <summary>
		/// Prefixes a local timestamp and restores the previous console colour, so later plain
		/// output keeps its colour.
		/// </summary>
		private static void WriteColorLine(ConsoleColor col, string txt)
		{
			ConsoleColor old = Console.ForegroundColor;
			Console.ForegroundColor = col;
			Console.WriteLine($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {txt}");
			Console.ForegroundColor = old;
		}

		private static void ShowHelp()
		{
			Console.WriteLine($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}]\r\n" +
				"Syntax: \r\n" +
				"-------\r\n" +
				"DatabaseDeploy.exe { [/conn <connection string>] [/langid <id>] [/collation] [/multitenant] [/maxparallel <number>]}\r\n" +
				"\r\n" +
				"Params:\r\n" +
				"-------\r\n" +
				"/conn <connection string>   - connection string to the database\r\n" +
				$"/langId <id>                - ID of the database language. Supported values:\r\n" +
				$"                               {Languages.SupportedLanguages()}\r\n" +
				$"                            Note: this parameter is only applied when creating a new database.\r\n" +
				$"/collation <collation>      - collation to be used when creating a new database\r\n" +
				$"/multitenant                - connect to the tenant database and deploy all the databases or create a new tenant database\r\n" +
				$"/maxparallel <number>       - maximum number of parallel deployments (default {DefaultBatchSize})"
				);
		}

		private static void WaitForKey()
		{
		}

		/// <summary>
		/// Runs only with /generatemodels. It runs the text-template tool twice with the connection
		/// string as a template parameter, and writes the generated ModelGenerator.cs files into
		/// two source folders. Any error is reported and swallowed, so it never changes the
		/// deployment's result.
		/// </summary>
		private static void GenerateNewModels(string connectionString)
		{
			if (CmdLine[(int)CmdParam.GenerateModels].IsPresent)
			{
				WriteColorLine(ConsoleColor.White, "Generating new models...");
				try
				{
					// The template paths are relative to the working directory, four levels up.
					string path = "..\\..\\..\\..";
					string applicationFilename = Path.Combine(GetVsInstallDir(), "Common7\\IDE\\TextTransform.exe");
					ProcessStartInfo info = new ProcessStartInfo();
					info.CreateNoWindow = false;
					info.UseShellExecute = false;
					info.FileName = applicationFilename;
					info.WindowStyle = ProcessWindowStyle.Hidden;
					info.Arguments = $"-out \"{path}\\Common\\MIMEREX.API\\Common\\Model\\Database\\ModelGenerator.cs\" \"{path}\\Common\\MIMEREX.API\\Common\\Model\\Database\\ModelGenerator.tt\" -a \"!!parameterConnString!{connectionString}\"";
					// If the tool is not found under the path vswhere reported, a fixed location
					// under Program Files (x86) is tried next. If that is also missing, generation
					// is skipped with a message.
					if (!File.Exists(info.FileName))
					{
						info.FileName = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + $"\\Microsoft Visual Studio\\2019\\Enterprise\\Common7\\IDE\\TextTransform.exe";
					}
					if (!File.Exists(info.FileName))
					{
						WriteColorLine(ConsoleColor.Red, "Database models were not generated.");
						WriteColorLine(ConsoleColor.Red, $"Reason: missing VS_studio_version\\Enterprise\\Common7\\IDE\\TextTransform.exe");
						return;

					}

					using (Process proc = Process.Start(info))
					{
						proc.WaitForExit();
					}

					// The second template is run only after the first process has exited, because
					// both runs reuse the same start info.
					info.Arguments = $"-out \"{path}\\Mimerex.WebApp\\Models\\Database\\ModelGenerator.cs\" \"{path}\\Mimerex.WebApp\\Models\\Database\\ModelGenerator.tt\" -a \"!!parameterConnString!{connectionString}\"";
					using (Process proc = Process.Start(info))
					{
						proc.WaitForExit();
					}
				}
				catch (Exception ex)
				{
					WriteColorLine(ConsoleColor.Red, "Error during generating models");
					WriteColorLine(ConsoleColor.Red, ex.ToString());
				}
			}
		}

		/// <summary>
		/// Asks vswhere for the latest installation path and returns its trimmed standard output.
		/// The result may be empty when nothing is installed.
		/// </summary>
		private static string GetVsInstallDir()
		{
			ProcessStartInfo info = new ProcessStartInfo();
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.FileName = @"C:\Program Files (x86)\Microsoft Visual Studio\Installer\vswhere.exe";
			info.WindowStyle = ProcessWindowStyle.Hidden;
			info.Arguments = "-latest -property ResolvedInstallationPath";
			using (Process proc = Process.Start(info))
			{
				// Standard output is read to the end before WaitForExit, so a full output pipe
				// cannot block the child process while this process waits.
				string vsDirectory = proc.StandardOutput.ReadToEnd().Trim();
				proc.WaitForExit();
				return vsDirectory;
			}
		}

		/// <summary>
		/// Start DatabaseDeploy.exe { [/conn connectionString] [/langid id] [/collation] [/multitenant] }
		/// </summary>
		/// <param name="args">Command line arguments.</param>
		/// <returns>0 if success</returns>
		static int Main(string[] args)
		{
			var builder = Host.CreateApplicationBuilder(args);
			// Clears the default sources, so only the two JSON files below feed configuration, and
			// later ones override earlier ones.
			builder.Configuration.Sources.Clear();

			// The local settings file is looked up two directories above the content root. Being
			// optional, a missing file is ignored.
			var rootPath = Path.GetFullPath(Path.Combine(builder.Environment.ContentRootPath, "..", "..", "appsettings.local.json"));
			builder.Configuration
				.AddJsonFile("appsettings.json", optional: true, reloadOnChange: true)
				.AddJsonFile(rootPath, optional: true, reloadOnChange: true);

			using var host = builder.Build();

			try
			{
				// A CmdLineException for an unknown, repeated or unbound token ends the run with
				// exit code 1 and the help text.
				CmdLine.Parse(args);
			}
			catch (Exception ex)
			{
				WriteColorLine(ConsoleColor.Red, ex.Message);
				ShowHelp();
				WaitForKey();
				return 1;
			}

			// Only /conn and /langid require a value. A bare /collation simply leaves the
			// collation null.
			foreach (var param in new[] { CmdParam.Conn, CmdParam.LangId })
			{
				if (CmdLine[(int)param].IsPresent && CmdLine[(int)param].Value is null)
				{
					WriteColorLine(ConsoleColor.Red, $"Error: Parameter '{CmdLine[(int)param].Name}' needs value");
					ShowHelp();
					WaitForKey();
					return 1;
				}
			}

			// The configured "Db" connection string is the default, and /conn replaces it.
			var connectionString = builder.Configuration.GetConnectionString("Db")!;
			if (CmdLine[(int)CmdParam.Conn].IsPresent)
			{
				connectionString = CmdLine[(int)CmdParam.Conn].Value;
			}
			else
			{
				bool isError = false;
				// Without /conn, a configured string that still contains these placeholder texts
				// stops the run before any connection. Exit code 0 is returned in that case.
				if (connectionString.Contains("database-server-name"))
				{
					isError = true;
					WriteColorLine(ConsoleColor.Red, "Specify database server name.");
				}
				if (connectionString.Contains("db-name"))
				{
					isError = true;
					WriteColorLine(ConsoleColor.Red, "Specify database name.");
				}
				if (isError)
				{
					WaitForKey();
					return 0;
				}
			}

			// A LangId from configuration is overridden by /langid. DeployDatabase turns a missing
			// or non-numeric value into 0.
			var langId = builder.Configuration.GetValue<string>("LangId");
			if (CmdLine[(int)CmdParam.LangId].IsPresent)
			{
				langId = CmdLine[(int)CmdParam.LangId].Value;
			}

			string collation = null;
			if (CmdLine[(int)CmdParam.Collation].IsPresent)
			{
				collation = CmdLine[(int)CmdParam.Collation].Value;
			}

			var maxParallel = DefaultBatchSize;
			if (CmdLine[(int)CmdParam.BatchSize].IsPresent)
			{
				// For example, "/maxparallel 4" gives 4, while "/maxparallel 0" or "/maxparallel
				// x" falls back to 10.
				if (!int.TryParse(CmdLine[(int)CmdParam.BatchSize].Value, out maxParallel) || maxParallel < 1)
				{
					maxParallel = DefaultBatchSize;
				}
			}

			var canUpgradeUnsupportedLang = CmdLine[(int)CmdParam.AllLangs].IsPresent;

			var data = new List<Tenant>();
			var isMultitenant = CmdLine[(int)CmdParam.Multitenant].IsPresent;

			// With /multitenant, the targets are the rows of the tenant database. Without it, one
			// target with id 1 wraps the given database, unless that database has a Tenant table.
			// In that case nothing is deployed.
			if (isMultitenant)
			{
				data = GetOrCreateTenantDb(connectionString).AsList();
			} else if (!IsTenantDb(connectionString))
			{
				data.Add(new Tenant(1, String.Empty, String.Empty, connectionString, false));
			} else
			{
				WriteColorLine(ConsoleColor.Red, $"Provided database is a tenant database. Did you forget to add /multitenant parameter?");
			}

			if (!data.Any())
			{
				WriteColorLine(ConsoleColor.Yellow, "No database to deploy.");
			} else
			{
				var tenantCount = data.Count();
				if(isMultitenant)
				{
					// For example, 3 tenants print "3 databases to deploy." and 1 prints "1
					// database to deploy.".
					WriteColorLine(ConsoleColor.White, $"{tenantCount} database{(tenantCount > 1 ? "s" : String.Empty)} to deploy.");
				}

				// Installs the library's global providers once, before any deployment.
				// DisposeLibrary below runs after the loop.
				ApiConfig.InitLibrary();

				var counter = 0;
				var overallSuccess = true;
				// Runs at most maxParallel deployments at once. Each deployment's result is folded
				// into overallSuccess.
				Parallel.ForEach(data, new ParallelOptions { MaxDegreeOfParallelism = maxParallel }, tenant =>
				{
					int current;
					lock (lockObj)
					{
						current = counter++;
					}
					// Per-database log files and numbered messages are used only when more than
					// one target exists. A tenant database with a single row therefore logs to the
					// console like a plain deployment.
					if (DeployDatabase(langId, collation, canUpgradeUnsupportedLang, tenant, tenantCount > 1, current, tenantCount) != 0)
					{
						overallSuccess = false;
					}
				});

				// In multitenant mode, a summary banner follows the per-database lines.
				if (isMultitenant)
				{
					if (overallSuccess)
					{
						LogSuccess(false, null);
					}
					else
					{
						LogFailure(false, null, null, null);
					}
				}

				ApiConfig.DisposeLibrary();

				if (!overallSuccess)
				{
					return 1;
				}
			}

			return 0;
		}

		/// <summary>
		/// Deploys one target and returns 0 on success or when no upgrade is needed, and 1 on
		/// failure. The first index (counter 0) also triggers model generation after a successful
		/// deploy.
		/// </summary>
		private static int DeployDatabase(string langId, string collation, bool canUpgradeUnsupportedLang, Tenant tenant, bool isMultitenantDeploy, int counter, int tenantCount)
		{
			var dbName = new SqlConnectionStringBuilder(tenant.ConnectionString).InitialCatalog;
			// For example, catalog "Sales" at 14:05 gives ./logs/Sales-20240101-1405.log when the
			// date part is 20240101.
			var logFile = Path.Combine(".", LogsFolderName, $"{dbName}-{DateTime.Now.ToString("yyyyMMdd-HHmm")}.log");
			try
			{
				int id = 0;
				// TryParse leaves id at 0 for a null or non-numeric langId.
				int.TryParse(langId, out id);

				// Sets this flow's tenant context, which the library's providers read during
				// Deploy.
				ApiConfig.ConfigureMimerexAPI(tenant);

				var db = new DatabaseDeployLib.Database(tenant.ConnectionString);

				db.OnDeployCanceled += new DatabaseDeployLib.Database.DeployCancelledHandler(Deploy_Cancelled);
				db.OnDeployError += new DatabaseDeployLib.Database.DeployErrorHandler(Deploy_Error);
				db.OnDeployCompleted += new DatabaseDeployLib.Database.DeployCompletedHandler(Deploy_Completed);

				// In multitenant mode, the logs folder is created before OutputLogFile is set.
				// Message and event handlers then write to the file instead of the console.
				if (isMultitenantDeploy)
				{
					WriteColorLine(ConsoleColor.White, $"Deploying {dbName} ({counter + 1}/{tenantCount}).");
					Directory.CreateDirectory(LogsFolderName);
					db.OutputLogFile = logFile;
					db.OnMessage += new DatabaseDeployLib.Database.MessageHandler(Deploy_Message_Multitenant);
				}
				else
				{
					db.OnMessage += new DatabaseDeployLib.Database.MessageHandler(Deploy_Message);
				}

				int iDeploy = db.Deploy(id, null, canUpgradeUnsupportedLang, collation, true);
				// A result of 1 returns failure without LogFailure. Any messages about it come
				// only through the deploy events.
				if (iDeploy == 1)
					return 1;

				LogSuccess(isMultitenantDeploy, dbName);
				if (counter == 0)
				{
					GenerateNewModels(tenant.ConnectionString);
				}
			}
			catch (UpgradeNotNeededException)
			{
				// A database that is already current counts as success, but it skips the success
				// line and model generation.
				if(isMultitenantDeploy)
				{
					WriteColorLine(ConsoleColor.DarkGreen, $"{dbName} is on the current version. No upgrade required...");
				}
				return 0;
			}
			catch (Exception e)
			{
				// The exception text goes to the console and, in multitenant mode, is also
				// appended to the log file.
				LogFailure(isMultitenantDeploy, dbName, logFile, e);

				return 1;
			}

			return 0;
		}

		/// <summary>
		/// Main calls this with a null dbName and exception for the overall multitenant banner.
		/// DeployDatabase passes the real values.
		/// </summary>
		private static void LogFailure(bool isMultitenantDeploy, string dbName, string logFile, Exception e)
		{
			if (isMultitenantDeploy)
			{
				if (e != null)
				{
					// The failure can come before DeployDatabase created the logs folder.
					Directory.CreateDirectory(Path.GetDirectoryName(logFile));
					WriteLineToFile(logFile, e.ToString());
				}
				WriteColorLine(ConsoleColor.Red, dbName + " deployment failed. " + (e != null ? $"Error: {e}" : String.Empty));

			}
			else
			{
				if (e != null)
				{
					WriteColorLine(ConsoleColor.Red, e.ToString());
				}
				WriteColorLine(ConsoleColor.Red, "-----------------------------------------------------------");
				WriteColorLine(ConsoleColor.Red, "  Deploy failed.");
				WriteColorLine(ConsoleColor.Red, "-----------------------------------------------------------");
			}
		}

		/// <summary>
		/// In multitenant mode it prints one line per database. Otherwise it prints a banner, which
		/// is also the overall summary after a multitenant run.
		/// </summary>
		private static void LogSuccess(bool isMultitenantDeploy, string dbName)
		{
			if (isMultitenantDeploy)
			{
				WriteColorLine(ConsoleColor.DarkGreen, dbName + " successfully deployed.");

			}
			else
			{
				WriteColorLine(ConsoleColor.DarkGreen, "-----------------------------------------------------------");
				WriteColorLine(ConsoleColor.DarkGreen, "  Deploy successfull.");
				WriteColorLine(ConsoleColor.DarkGreen, "-----------------------------------------------------------");
			}
		}

		/// <summary>
		/// Returns the tenants to deploy. If the tenant database does not exist yet, it is created
		/// with an empty Tenant table and the list returned is empty. A query failure is reported
		/// and also gives an empty list.
		/// </summary>
		private static IEnumerable<Tenant> GetOrCreateTenantDb(string connectionString)
		{
			DbInfo db = new DbInfo(connectionString);

			WriteColorLine(ConsoleColor.White, "-----------------------------------------------------------");
			WriteColorLine(ConsoleColor.White, $"Database: {db.DbName} ({db.DbServer})");
			WriteColorLine(ConsoleColor.White, "-----------------------------------------------------------");

			if(db.IsNewDatabase)
			{
				try
				{
					CreateTenantDatabase(connectionString, db);
				}
				catch(Exception e)
				{
					WriteColorLine(ConsoleColor.Red, $"Error during creating a new tenant database '{db.DbName}'. Error: {e}");

				}
				return new List<Tenant>();
			}

			try
			{
				// TenantCache reads the Tenant rows through the given connection string. Only a
				// SqlException is caught here.
				return new TenantCache(() => connectionString).Tenants;
			}
			catch(SqlException e)
			{
				WriteColorLine(ConsoleColor.Red, $"Invalid tenant database '{db.DbName}'. Error: {e}");
				return new List<Tenant>();
			}
		}

		/// <summary>
		/// Creates the database through the master connection and then the Tenant table inside it.
		/// The table's columns match the ones IsTenantDb and the tenant list expect.
		/// </summary>
		private static void CreateTenantDatabase(string connectionString, DbInfo db)
		{
			using (var sqlConn = new SqlConnection(db.MasterConString))
			{
				WriteColorLine(ConsoleColor.White, "Creating a new tenant database '" + db.DbName + "'.");
				// QuoteIdentifier brackets the name, so a catalog with spaces or brackets still
				// forms one identifier.
				sqlConn.Execute("create database " + new SqlCommandBuilder().QuoteIdentifier(db.DbName));
			}
			
			using (var sqlConn = new SqlConnection(connectionString))
			{
				sqlConn.Execute(@"create table Tenant (
                        id int identity(1,1) constraint PK_Tenant_id primary key clustered,
                        Organization nvarchar(255),
                        Domain nvarchar(255),
                        ConnectionString nvarchar(max),
                        IsProvider bit not null default (0)
                    )");
			}

			WriteColorLine(ConsoleColor.White, "Database '" + db.DbName + "' successfully created.");
		}

		private static bool IsTenantDb(string connectionString)
		{
			try
			{
				using (var sqlConn = new SqlConnection(connectionString))
				{
					// Selecting the five named columns makes a missing table or column raise a
					// SqlException. A failed connection also raises one, so either case reports
					// the database as not a tenant database.
					sqlConn.ExecuteScalar("select top 1 1 from (SELECT id, Organization, Domain, ConnectionString, IsProvider FROM Tenant) tenants");
					return true;
				}
			}
			catch (SqlException)
			{
				return false;
			}
		}

		private static void Deploy_Completed(DatabaseDeployLib.Database db, EventArgs e)
		{
			WriteLine(db, "Deploy completed...", ConsoleColor.Cyan);
		}

		private static void Deploy_Error(DatabaseDeployLib.Database db, DeployErrorEventArgs e)
		{
			WriteLine(db, $"Deploy error: {e.Exception}", ConsoleColor.Cyan);
		}

		private static void Deploy_Cancelled(DatabaseDeployLib.Database db, EventArgs e)
		{
			WriteLine(db, "Deploy was cancelled.", ConsoleColor.Cyan);
		}

		private static void WriteLine(DatabaseDeployLib.Database db, string text, ConsoleColor color)
		{
			// if a logfile is specified the console output is logged to the file
			// otherwise it is written to the console
			if(!String.IsNullOrEmpty(db.OutputLogFile))
			{
				WriteLineToFile(db.OutputLogFile, text);
			} else
			{
				WriteColorLine(color, text);
			}
		}

		/// <summary>
		/// Appends one line, creating the file if needed. The folder must already exist.
		/// </summary>
		private static void WriteLineToFile(string file, string text)
		{
			File.AppendAllText(file, text + Environment.NewLine);
		}

		/// <summary>
		/// Maps the message type to a console colour: progress is white, warnings are yellow,
		/// errors are red, and other types are gray.
		/// </summary>
		private static void Deploy_Message(object sender, DeployMessageEventArgs e)
		{
			ConsoleColor color = ConsoleColor.Gray;
			switch (e.Message.MessageType)
			{
				case DeployMessageType.Progress:
					color = ConsoleColor.White;
					break;

				case DeployMessageType.Warning:
					color = ConsoleColor.Yellow;
					break;

				case DeployMessageType.Error:
					color = ConsoleColor.Red;
					break;

				default:
					color = ConsoleColor.Gray;
					break;
			}
			WriteColorLine(color, e.Message.Text);
		}

		private static void Deploy_Message_Multitenant(object sender, DeployMessageEventArgs e)
		{
			// Ignores messages whose sender is not a Database, because the log file path is read
			// from the sender.
			if (!(sender is DatabaseDeployLib.Database)) return;
			WriteLine((DatabaseDeployLib.Database)sender, e.Message.Text, ConsoleColor.Gray);
		}

		private static int GetSystemPersonId(SqlConnection con)
		{
			using (var cmd = new SqlCommand("SELECT TOP 1 iPersonId FROM tPerson WHERE bPersonSystem=1", con))
			{
				// When no system person exists, ExecuteScalar returns null, so the result falls
				// back to 1.
				return (int?)cmd.ExecuteScalar() ?? 1;
			}
		}
	}
}
