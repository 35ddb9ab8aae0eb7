using CoDIA.Infrastructure.DesignByContract;
using Infrastructure = BribeVik.Infrastructure;

namespace DEHFile.xDEH
{
    /// <summary>
    /// This class allowes access to the schema definitions and common
    /// names.
    /// </summary>
    public class Constants
    {
        #region uri path  constants

        /// <summary>
        /// Marks the highest package format version this code declares support for; raise it only
        /// together with matching schema changes.
        /// </summary>
        public const ulong HighestSupportedVersion = 1;

        /// <summary>Path for the "data" component.</summary>
        public const string URI_Data = "/DEH_Data.xml";

        /// <summary>Path for the "menu" structure component.</summary>
        public const string URI_MenuStructure_xml = "/DEH_MenuStructure.xml";

        /// <summary>Path for the "menu" structure schema.</summary>
        public const string URI_MenuStructure_xsd = "/DEH_MenuStructure.xsd";

        /// <summary>Path for the "write list" structure component.</summary>
        public const string URI_WriteList_xml = "/DEH_WriteList.xml";

        /// <summary>Path for the "write list" structure schema.</summary>
        public const string URI_WriteList_xsd = "/DEH_WriteList.xsd";

        public static string Schema_MenuStructure
        {
            get
            {
                // Reads the schema text by its embedded resource name, which must match the
                // namespace and file name the resource is built under.
                string schema = Infrastructure.GetSchema(
                    @"DEHFile.xDEH.Schemas.DEH_MenuStructure.xsd");
                // A missing resource makes the contract check fail here instead of returning null
                // to the caller.
                DbC.RequireParameterNotNull(
                    schema);
                return schema;
            }
        }

        public static string Schema_WriteList
        {
            get
            {
                // Loaded again on every access; nothing is cached.
                string schema = Infrastructure.GetSchema(
                    @"DEHFile.xDEH.Schemas.DEH_WriteList.xsd");
                DbC.RequireParameterNotNull(
                    schema);

                return schema;
            }
        }

        #endregion uri path  constants
    }
}
