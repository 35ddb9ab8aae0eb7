/*
 * Holds the adapter module's version string as a compile-time constant.
 */
namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{
	internal class VersionInfo
		{
		internal const string ModuleVersion = "1.2.88.15685";
		}
}
