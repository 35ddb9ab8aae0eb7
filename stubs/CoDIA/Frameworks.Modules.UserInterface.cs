// Stand-in for the parts of the CoDIA module builder that a DTM's user interface uses: the
// attribute by which the frame's module builder finds the user-interface control of a module,
// and the builder namespaces the user interface imports.
using System;

namespace CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes
{
    /// <summary>
    /// Marks the control class of a module; the frame creates it when it opens the user interface.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public partial class ControlAttribute : Attribute
    {
    }
}

namespace CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Common { internal static class NamespaceMarker { } }

namespace CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.ExtensionPoints { internal static class NamespaceMarker { } }
