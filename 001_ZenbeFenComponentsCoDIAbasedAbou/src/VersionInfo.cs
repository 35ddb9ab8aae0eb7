/*
 * Holds the module version as a compile-time constant string.
 */
namespace ZenbeFen.Components.CoDIAbased.AboutBoxDialog
{
    internal class VersionInfo
    {
        public VersionInfo()
        {
        }
        
        internal const string ModuleVersion = "1.2.88.15685";
    }
}
