/*
 * Opens a help file by starting a process for its name. The default name is used unless Parse
 * supplies a rooted path, taken as given, or a relative string whose "%DeviceTypeDir%" placeholder
 * is replaced. Start failures are caught and passed to DbC.Fail with the file name and message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using ZenbeFen.Components.CoDIAbased.FunctionHandling.Interfaces;
using CoDIA.Infrastructure.DesignByContract;

namespace ZenbeFen.Components.CoDIAbased.FunctionHandling.Functions
{
    internal class StartHelpviewerFunction : IDTMFunction
    {
        public const string DefaultHelpFileName = "Help.html";
        public string HelpFileName
        {
            get;
            private set;
        }

        #region Construction

        public StartHelpviewerFunction()
        {
            HelpFileName = DefaultHelpFileName;
        }

        #endregion

        #region IDTMFunction Member

        public void Execute()
        {
            try
            {
                Process.Start(HelpFileName);
            }
            catch (Exception ex)
            {
                DbC.Fail(this, string.Format("Error while opening file {0}: {1}",
                                                HelpFileName, ex.Message));
            }
        }

        public void Parse(string parameters)
        {
            if (string.IsNullOrEmpty(parameters))
            {
                return;
            }
            // A rooted path is used as is, with no placeholder expansion.
            if (Path.IsPathRooted(parameters))
            {
                HelpFileName = parameters;
                return;
            }
            HelpFileName = ExpandVariables(parameters);
        }

        #endregion

        #region Helper

        private string ExpandVariables(string parameters)
        {
            // The directory holding the executing assembly, e.g. "...\Dev\bin" for
            // "...\Dev\bin\x.dll".
            string strExeFilePath = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName;
            // The parent of that directory, so "...\Dev\bin" becomes "...\Dev".
            string strAbsoluteUser = Path.GetFullPath(Path.Combine(strExeFilePath, ".."));

            // The replacement is case-sensitive, so "%DeviceTypeDir%\Help.html" becomes
            // "...\Dev\Help.html", and a string without the placeholder comes back unchanged.
            string newParameter = parameters.Replace("%DeviceTypeDir%", strAbsoluteUser);

            return newParameter;
        }

        #endregion
    }
}
