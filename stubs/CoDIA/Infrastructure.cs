// Stand-in for the infrastructure of the CoDIA DTM framework (exceptions, design by contract, trace
// logging, localized texts). The framework comes with the FDT frame application and is not to be
// had here; this file keeps only what the DTM parts call.
using System;
using System.Diagnostics;
using System.Globalization;

namespace CoDIA.Infrastructure.Exceptions
{
    /// <summary>
    /// Result of a framework call. Success is one shared instance, so callers compare by reference.
    /// </summary>
    [Serializable]
    public partial class CoDIAException : Exception
    {
        public static readonly CoDIAException Success = new CoDIAException("Success");

        public CoDIAException(string message) : base(message)
        {
        }

        public bool IsSuccess()
        {
            return ReferenceEquals(this, Success);
        }
    }
}

namespace CoDIA.Infrastructure.DesignByContract
{
    [Serializable]
    public partial class ContractViolationException : Exception
    {
        public ContractViolationException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A broken contract is traced and thrown as ContractViolationException.
    /// </summary>
    public static partial class DbC
    {
        public static void Assert(object sender, bool condition, string message)
        {
            if (!condition)
                Fail(sender, message);
        }

        public static void Fail(object sender, string message)
        {
            string text = (sender == null ? "" : sender.GetType().Name + ": ") + message;
            Trace.WriteLine("Contract failed: " + text);
            throw new ContractViolationException(text);
        }

        public static void RequireMemberNotNull(object sender, object member)
        {
            Assert(sender, member != null, "required member is null");
        }

        public static void RequireMemberNotNull(object member)
        {
            RequireMemberNotNull(null, member);
        }
    }
}

namespace CoDIA.Infrastructure.Logging
{
    /// <summary>
    /// Method trace written to System.Diagnostics.Trace.
    /// </summary>
    public static partial class LogTrace
    {
        public static partial class Method
        {
            public static void Enter(object sender, string method, string[] parameterNames, object[] parameterValues)
            {
                string[] parameters = new string[parameterNames.Length];
                for (int i = 0; i < parameters.Length; i++)
                    parameters[i] = parameterNames[i] + "=" + parameterValues[i];
                Trace.WriteLine(string.Format("{0}.{1}({2})", sender.GetType().Name, method, string.Join(", ", parameters)));
            }

            public static void TerminateNormally(object sender, string method, object result)
            {
                Trace.WriteLine(string.Format("{0}.{1} done: {2}", sender.GetType().Name, method, result));
            }

            public static void TerminateAbnormal(object sender, string reason, object detail)
            {
                Trace.WriteLine(string.Format("{0} failed: {1} ({2})", sender.GetType().Name, reason, detail));
            }
        }
    }
}

namespace CoDIA.Infrastructure.Localization
{
    /// <summary>
    /// A text of a resource set, known by its key. No resource set ships with the parts, so the
    /// default text stands, formatted with the arguments.
    /// </summary>
    public partial class LocalizedString
    {
        private readonly string _defaultText;
        private readonly object[] _arguments;

        public LocalizedString(string resourceSet, string key, string guid, string defaultText, string description, params object[] args)
        {
            _defaultText = defaultText;
            _arguments = args;
        }

        public override string ToString()
        {
            return _arguments.Length == 0 ? _defaultText : string.Format(CultureInfo.CurrentCulture, _defaultText, _arguments);
        }
    }

    /// <summary>
    /// An image of a resource set, known by its file name.
    /// </summary>
    public partial class LocalizedImage
    {
        public LocalizedImage(string resourceSet, string fileName)
        {
        }
    }
}
