/*
 * Runs the deploy program end to end by starting DatabaseDeploy.dll in a separate dotnet process
 * for each run, then checks the exit code, the combined console output and the resulting database
 * contents through Dapper queries. Each test instance owns a fresh temporary folder: it is the
 * working directory of every run, holds the copied appsettings.json and is the Data Source of
 * every connection string, so databases and logs never pass between tests. A few tests skip the
 * process and call Database, ApiConfig, GarteMex or a private Program method in the test process
 * instead. Dispose deletes the folder with everything written into it.
 */
using Dapper;
using DatabaseDeployLib;
using Microsoft.Data.SqlClient;
using Mimerex;
using Mimerex.API.Setting;
using Mimerex.Global.Connection;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

namespace DatabaseDeploy.Tests
{
	/// <summary>
	/// Runs the program as it is started (its Main keeps the parsed command line in a static field, so one
	/// process a run), in a temporary folder that holds its appsettings.json, its logs and, as the server,
	/// the database files.
	/// </summary>
	public class DeployTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance for each test. This initializer runs before the constructor
		/// body, so each test gets its own folder and it already exists when the settings file is
		/// copied.
		/// </summary>
		private readonly string folder = Directory.CreateTempSubdirectory().FullName;

		public DeployTests()
		{
			// Runs start with WorkingDirectory set to this folder, so the program reads this copy
			// of its settings.
			File.Copy(Path.Combine(AppContext.BaseDirectory, "appsettings.json"), Path.Combine(folder, "appsettings.json"));
		}

		public void Dispose()
		{
			// The recursive delete also removes the database files and the logs subfolder the runs
			// create.
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// For example, Conn("Shop") gives "Data Source=&lt;folder&gt;;Initial Catalog=Shop", and
		/// the database file then appears as Shop.db inside the folder.
		/// </summary>
		private string Conn(string db) => $"Data Source={folder};Initial Catalog={db}";

		private (int ExitCode, string Output) Run(params string[] args)
		{
			// Both streams must be redirected so the output can be asserted on, and redirection
			// requires UseShellExecute to be false.
			var info = new ProcessStartInfo("dotnet") { WorkingDirectory = folder, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
			// ArgumentList quotes each entry separately, so a connection string containing
			// semicolons reaches the program as one argument.
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "DatabaseDeploy.dll"));
			foreach (string arg in args)
				info.ArgumentList.Add(arg);
			using (var process = Process.Start(info))
			{
				// Stderr is drained asynchronously while stdout is read synchronously. Reading the
				// two one after the other could deadlock if the child filled the buffer of the
				// pipe that is not yet being read.
				var error = process.StandardError.ReadToEndAsync();
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				// The two streams are joined so the assertions find a message whichever stream it
				// was written to.
				return (process.ExitCode, output + error.Result);
			}
		}

		/// <summary>
		/// Each query opens and disposes its own connection, so nothing stays open between runs of
		/// the child process.
		/// </summary>
		private T Scalar<T>(string db, string sql)
		{
			using (var con = new SqlConnection(Conn(db)))
				return con.ExecuteScalar<T>(sql);
		}

		private void Execute(string db, string sql)
		{
			using (var con = new SqlConnection(Conn(db)))
				con.Execute(sql);
		}

		[Fact]
		public void NewDatabase_IsCreatedWithSchemaLanguageAndCurrentVersion()
		{
			var run = Run("/conn", Conn("Shop"), "/langid", "1029", "/collation", "Czech_CI_AS");

			Assert.Equal(0, run.ExitCode);
			Assert.Contains("Deploy successfull.", run.Output);
			// All later version assertions use this same current version number, 263.
			Assert.Equal(263, Scalar<int>("Shop", "SELECT iDbVersion FROM tDb"));
			Assert.Equal(1029, Scalar<int>("Shop", "SELECT iLangId FROM tDb"));
			// A fresh database must contain exactly one row marked as the system person.
			Assert.Equal(1, Scalar<int>("Shop", "SELECT COUNT(*) FROM tPerson WHERE bPersonSystem = 1"));
		}

		[Fact]
		public void CurrentDatabase_NeedsNoUpgrade()
		{
			// The first run creates the database, so the second one finds it already on the
			// current version and must report that without deploying again.
			Run("/conn", Conn("Shop"));

			var run = Run("/conn", Conn("Shop"));

			Assert.Equal(0, run.ExitCode);
			Assert.Contains("Database Shop is on version 263.", run.Output);
			// The expected text keeps the program's exact spelling "successfull".
			Assert.DoesNotContain("Deploy successfull.", run.Output);
		}

		[Fact]
		public void OlderDatabase_IsUpgraded_InAnUnsupportedLanguageOnlyWithAllLangs()
		{
			Run("/conn", Conn("Shop"));
			// Rewinding the version to 262 forces an upgrade, and language id 5 is one that a run
			// without /alllangs refuses.
			Execute("Shop", "UPDATE tDb SET iDbVersion = 262, iLangId = 5");

			var refused = Run("/conn", Conn("Shop"));
			Assert.Equal(1, refused.ExitCode);
			Assert.Contains("Deploy failed.", refused.Output);
			// The version still reads 262, which shows the refusal happened before any upgrade
			// step changed the database.
			Assert.Equal(262, Scalar<int>("Shop", "SELECT iDbVersion FROM tDb"));

			var upgraded = Run("/conn", Conn("Shop"), "/alllangs");
			Assert.Equal(0, upgraded.ExitCode);
			Assert.Contains("Upgrading from version 262 to 263", upgraded.Output);
			Assert.Equal(263, Scalar<int>("Shop", "SELECT iDbVersion FROM tDb"));
		}

		[Fact]
		public void NewDatabase_InAnUnsupportedLanguage_FailsBeforeItIsCreated()
		{
			var run = Run("/conn", Conn("Shop"), "/langid", "7");

			Assert.Equal(1, run.ExitCode);
			Assert.Contains("Deploy failed.", run.Output);
			// No Shop.db file exists, which shows the language check ran before the database was
			// created.
			Assert.False(File.Exists(Path.Combine(folder, "Shop.db")));
		}

		[Fact]
		public void FailingScript_IsReportedAsDeployError()
		{
			Run("/conn", Conn("Shop"));
			// A version of 0 makes the run apply scripts to a database that already holds the
			// schema. The test expects this to end in a "Deploy error:" message with exit code 1.
			Execute("Shop", "UPDATE tDb SET iDbVersion = 0");

			var run = Run("/conn", Conn("Shop"));

			Assert.Equal(1, run.ExitCode);
			Assert.Contains("Deploy error:", run.Output);
			Assert.DoesNotContain("Deploy successfull.", run.Output);
		}

		[Fact]
		public void Multitenant_CreatesTheRegistry_ThenDeploysEveryTenantWithItsOwnLog()
		{
			// The first /multitenant run only creates the registry with its Tenant table, so it
			// has no tenant to deploy yet.
			var created = Run("/conn", Conn("Registry"), "/multitenant");
			Assert.Equal(0, created.ExitCode);
			Assert.Contains("Database 'Registry' successfully created.", created.Output);
			Assert.Contains("No database to deploy.", created.Output);

			// Both tenant rows point at databases inside the same temporary folder, so the next
			// run creates them there.
			Execute("Registry", $"INSERT INTO Tenant (Organization, Domain, ConnectionString) VALUES ('A', 'a', '{Conn("TenantA")}'), ('B', 'b', '{Conn("TenantB")}')");
			// With /maxparallel 2, both tenants are deployed. Each tenant writes one log in the
			// logs folder, named after its database followed by "-" and a suffix.
			var run = Run("/conn", Conn("Registry"), "/multitenant", "/maxparallel", "2");

			Assert.Equal(0, run.ExitCode);
			Assert.Contains("2 databases to deploy.", run.Output);
			Assert.Contains("TenantA successfully deployed.", run.Output);
			Assert.Contains("TenantB successfully deployed.", run.Output);
			Assert.Equal(263, Scalar<int>("TenantA", "SELECT iDbVersion FROM tDb"));
			Assert.Equal(263, Scalar<int>("TenantB", "SELECT iDbVersion FROM tDb"));
			Assert.Single(Directory.GetFiles(Path.Combine(folder, "logs"), "TenantA-*.log"));
			Assert.Single(Directory.GetFiles(Path.Combine(folder, "logs"), "TenantB-*.log"));
		}

		[Fact]
		public void MultitenantFailure_BeforeTheLogsFolderExists_IsWrittenToTheTenantsLog()
		{
			// The stand-ins never fail in tenant setup, so the failure is handed to the logging directly.
			var logFile = Path.Combine(folder, "logs", "TenantA.log");
			// LogFailure is private and static, so it is found by reflection. It runs in the test
			// process, where the fresh folder has no logs subfolder yet.
			var logFailure = Type.GetType("DatabaseDeploy.Program, DatabaseDeploy").GetMethod("LogFailure", BindingFlags.NonPublic | BindingFlags.Static);

			// Arguments in order: true, the tenant name, the full log path and the exception whose
			// message must appear in the file.
			logFailure.Invoke(null, new object[] { true, "TenantA", logFile, new InvalidOperationException("Tenant setup failed.") });

			Assert.Contains("Tenant setup failed.", File.ReadAllText(logFile));
		}

		[Fact]
		public void Registry_WithoutMultitenant_DeploysNothing()
		{
			Run("/conn", Conn("Registry"), "/multitenant");

			// A registry opened without /multitenant is treated as having nothing to deploy, and
			// the output suggests the missing parameter.
			var run = Run("/conn", Conn("Registry"));

			Assert.Equal(0, run.ExitCode);
			Assert.Contains("Did you forget to add /multitenant parameter?", run.Output);
			Assert.Contains("No database to deploy.", run.Output);
		}

		/// <summary>
		/// The rows cover a parameter without a value and an unknown parameter, both exit code 1,
		/// and a run with no arguments, which exits 0 with a prompt. None of the three may create a
		/// .db file.
		/// </summary>
		[Theory]
		[InlineData(1, "Error: Parameter 'conn' needs value", "/conn")]
		[InlineData(1, "Error: unknown parameter 'bogus'", "/bogus")]
		[InlineData(0, "Specify database server name.")]
		public void CommandLineAndSettings_AreChecked(int exitCode, string message, params string[] args)
		{
			var run = Run(args);

			Assert.Equal(exitCode, run.ExitCode);
			Assert.Contains(message, run.Output);
			Assert.Empty(Directory.GetFiles(folder, "*.db"));
		}

		[Fact]
		public void GenerateModels_WithoutTheWindowsTools_EndsInItsOwnMessage()
		{
			// The deploy itself succeeds and exit code 0 is kept even though the model generation
			// step then prints its own error.
			var run = Run("/conn", Conn("Shop"), "/generatemodels");

			Assert.Equal(0, run.ExitCode);
			Assert.Contains("Deploy successfull.", run.Output);
			Assert.Contains("Error during generating models", run.Output);
		}

		[Fact]
		public void ApiConfig_ServesTheTenantsDatabaseAndItsSystemPerson()
		{
			// Deploys in process instead of starting the program, so the static provider state set
			// below lives in this process.
			new Database(Conn("Shop")).Deploy(1033, null, false, null, true);
			ApiConfig.InitLibrary();
			ApiConfig.ConfigureMimerexAPI(new Tenant(1, "A", "a", Conn("Shop"), false));

			// The current person id 1 and the database name both come from the tenant's connection
			// string configured just above.
			Assert.Equal(1, ProviderSetting.ApplicationContextProvider.GetCurrentPersonId());
			Assert.Equal("Shop", ProviderSetting.ApplicationContextProvider.GetDatabaseName());

			// DisposeLibrary clears the process-wide ConnectionProvider back to null.
			ApiConfig.DisposeLibrary();
			Assert.Null(ProviderSetting.ConnectionProvider);
		}

		[Fact]
		public void CheckDbVersion_AcceptsOnlyTheCurrentVersion()
		{
			// Deploy returns 0 on success.
			Assert.Equal(0, new Database(Conn("Shop")).Deploy(1033, null, false, null, true));
			using (var con = new SqlConnection(Conn("Shop")))
			{
				con.Open();
				Assert.True(GarteMex.CheckDbVersion(con, out string errMsg));

				// Any version other than 263 fails, with the exact message checked on the next
				// lines.
				con.Execute("UPDATE tDb SET iDbVersion = 262");
				Assert.False(GarteMex.CheckDbVersion(con, out errMsg));
				Assert.Equal("Error: Database is version 262, program requires version 263", errMsg);

				// A NULL version is reported as version 0.
				con.Execute("UPDATE tDb SET iDbVersion = NULL");
				Assert.False(GarteMex.CheckDbVersion(con, out errMsg));
				Assert.Contains("version 0,", errMsg);

				// With the Version column set to '263', the check passes even though iDbVersion is
				// 100.
				con.Execute("UPDATE tDb SET iDbVersion = 100, Version = '263'");
				Assert.True(GarteMex.CheckDbVersion(con, out errMsg));
			}
		}
	}
}
