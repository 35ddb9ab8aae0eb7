using System.Collections.Generic;
using System.Linq;

namespace DatabaseDeployLib;

/// <summary>
/// The database languages the program supports, by Windows language ID.
/// </summary>
public static class Languages
{
	private static readonly Dictionary<int, string> Supported = new Dictionary<int, string>
	{
		{ 1029, "Czech" },
		{ 1033, "English" },
	};

	public static bool IsSupported(int langId) => Supported.ContainsKey(langId);

	public static string SupportedLanguages() => string.Join(", ", Supported.Select(l => $"{l.Key} ({l.Value})"));
}
