/*
 * Maps a function name to a new function object; only "StartHelpviewer" is recognized, compared
 * ordinally and ignoring case.
 */
using ZenbeFen.Components.CoDIAbased.FunctionHandling.Functions;
using ZenbeFen.Components.CoDIAbased.FunctionHandling.Interfaces;

namespace ZenbeFen.Components.CoDIAbased.FunctionHandling
{
    internal class DTMFunctionFactory
    {
        public IDTMFunction CreateFunction(string functionName)
        {
            if (string.Compare(functionName, "StartHelpviewer", System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                return new StartHelpviewerFunction();
            }

            // Any other name, including null, yields null, which the server reports as an unknown
            // function.
            return null;
        }
    }
}
