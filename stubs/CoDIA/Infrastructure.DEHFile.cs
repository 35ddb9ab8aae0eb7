// Stand-in for the parts of the CoDIA infrastructure that the device data file calls: more log
// levels, a contract with its cause, and localized texts with their default text and arguments.
// The framework comes with the FDT frame application and is not to be had here.
using System;
using System.Diagnostics;

namespace CoDIA.Infrastructure.Logging
{
    public static partial class Log
    {
        public static void Trace(object sender, string message)
        {
            Write("trace", sender, message, null);
        }

        public static void Critical(object sender, string message)
        {
            Write("critical", sender, message, null);
        }

        /// <summary>
        /// Which levels are written; all are, to System.Diagnostics.Trace.
        /// </summary>
        public static partial class IsEnabledFor
        {
            public static bool Debug(object sender)
            {
                return true;
            }
        }
    }
}

namespace CoDIA.Infrastructure.DesignByContract
{
    public static partial class DbC
    {
        public static void Ensure(object sender, bool condition, string message, Exception cause)
        {
            if (!condition)
                Fail(sender, cause == null ? message : message + ": " + cause.Message);
        }
    }
}

namespace CoDIA.Infrastructure.Localization
{
    public partial class LocalizedString
    {
        public string DefaultText
        {
            get { return _defaultText; }
        }

        public object[] StringArgs
        {
            get { return _arguments.Length == 0 ? null : _arguments; }
        }
    }

    public partial interface IResourceManager
    {
        string GetString(LocalizedString text);
    }
}
