// Stand-in for the basic data types of the CoDIA DTM framework, which comes with the FDT frame
// application and is not to be had here.
using System;
using CoDIA.Infrastructure.Localization;

namespace CoDIA.BasicDataTypes
{
    /// <summary>
    /// A localized text as a value that services pass on, for example to show it in a message box.
    /// </summary>
    public partial class LocalizedStringValue : LocalizedString
    {
        public LocalizedStringValue(string resourceSet, string key, string guid, string defaultText, string description, params object[] args)
            : base(resourceSet, key, guid, defaultText, description, args)
        {
        }
    }
}

namespace CoDIA.BasicDataTypes.Calc
{
    /// <summary>
    /// Handed to a dependency's calculation, which checks its arguments with it.
    /// </summary>
    public partial class CalcInfo
    {
        public void CheckArgument(object argument)
        {
            if (argument == null)
                throw new ArgumentNullException("argument", "A calculation argument is missing.");
        }
    }
}
