// Stand-in for the DotNetCom e-mail component's DLLInfo: reports the facts of this replacement assembly.
using System.Reflection;

namespace DotNetCom
{
    public class DLLInfo
    {
        private static readonly Assembly Dll = typeof(DLLInfo).Assembly;

        public string GetFullName() { return Dll.FullName; }
        public string GetName() { return Dll.GetName().Name; }
        public string GetVersion() { return Dll.GetName().Version.ToString(); }
        public int GetMajorVersion() { return Dll.GetName().Version.Major; }
        public int GetMinorVersion() { return Dll.GetName().Version.Minor; }
        public int GetBuild() { return Dll.GetName().Version.Build; }
        public int GetMinorRevision() { return Dll.GetName().Version.MinorRevision; }
        public string GetCodeBase() { return Dll.CodeBase; }
    }
}
