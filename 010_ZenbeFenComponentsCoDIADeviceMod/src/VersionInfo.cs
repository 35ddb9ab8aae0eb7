/*
 * Keeps the module version as one internal compile-time string constant.
 */
namespace ZenbeFen.Components.CoDIA.DeviceModel
{
    class VersionInfo
    {
        internal const string ModuleVersion = "1.0.3.31";
    }
}
