using System;

namespace DatabaseDeployLib;

/// <summary>
/// Thrown by Database.Deploy when the database is already on the version the program requires.
/// </summary>
public class UpgradeNotNeededException : Exception
{
	public UpgradeNotNeededException() : base("The database is on the current version.")
	{
	}
}
