/*
 * Collects compile-time constants that describe one device type: identity numbers and strings, a
 * classification, supported cultures and a few flags, plus two nested classes of fixed parameter
 * paths and revision patterns. Nothing here runs. As const values they are copied into each
 * assembly that reads them when that assembly is compiled, so a change only takes effect after the
 * readers are rebuilt.
 */
using CoDIA.Infrastructure.Localization;
using CoDIA.Extension.EDDDataTypes.List;
using CoDIA.Extension.EDDDataTypes.ListItem;
using CoDIA.Infrastructure.Service;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP;
using CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP;
using CoDIA.Extension.Frameworks.DataObjects.RulesAndDependencies;
using CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects;
using CoDIA.Extension.Frameworks.EDDDataObjects.Attributes;
using CoDIA.Extension.Frameworks.DataObjects.FundamentalDataObjectContainer;
using CoDIA.Extension.Frameworks.DataObjects.Communication;
using CoDIA.Extension.Frameworks.DataObjects.Framework;
using CoDIA.BasicDataTypes.Calc;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.Implementation.Character.Extension.Fdt.Services.API.Enums;
using CoDIA.Infrastructure;
using CoDIA.Infrastructure.Helper;
using CoDIA.Services.Implementation.Character.Extension.Fdt.Devices.Application.Variants.Variables.ODA.MethodArgument;
using CoDIA.Services.Implementation.Character.Extension.Fdt.Devices.Device.Variables.ODA.crMethod;

class Configuration_DeviceModelBasis
{
    /// <summary>
    /// Version parts are separate string constants, so a reader compares them as text unless it
    /// parses them.
    /// </summary>
    public const string DTMVersionDeviceTypeMajor = "1"; public const string DTMVersionDeviceTypeMinor = "0"; public const string DTMVersionDeviceModelMajor = "3"; public const string DTMVersionDeviceModelMinor = "31"; public const string Date = "2019-05-08";
    public const ClassificationId Classification = ClassificationId.dtmSpecific;
    /// <summary>
    /// Culture names are separated by semicolons, and the string ends with one, so a plain split on
    /// ';' yields an empty last entry.
    /// </summary>
    public const string SupportedLanguages = "es-ES;it-IT;ja-JP;de-DE;en-US;fr-FR;zh-CHS;";
    public const uint ManufacturerID = 58; public const uint DeviceId = 24;
    public const string DeviceIdString = "1734sc-IE2CH";
    /// <summary>
    /// The compiler joins the pieces into "00.00.00"; the string is set independently of the
    /// numeric major, minor and revision constants beside it.
    /// </summary>
    public const uint DeviceVersion_Major = 1; public const uint DeviceVersion_Minor = 1; public const string DeviceVersion = "00." + "00." + "00"; public const uint DeviceRevision = 0;
    public const string ScanningInfoDisplayName = "1734sc-IE2CH";
    public const string NameMappingFile = "";
    public const string ProfileRevision = "";
    public const bool UseOfflineInDeviceCare = false;
    public const uint DeviceType = 10;
    /// <summary>
    /// Held as text rather than a number, so a reader has to parse it.
    /// </summary>
    public const string ParametersCount = "10000";


    internal class Parameters_Standard
    {
        public const string UploadMenu = "Upload_Root";
        public const string DownloadMenu = "Download_Root";
        public const string DeviceTag = "Parameters.DeviceTag";
        public const string DeviceType = "Parameters.DeviceType";
        public const string SlotNumber = "Parameters.SlotNumber";
    }

    internal class Information2Attributes
    {
        /// <summary>
        /// Matches one or more ASCII digits. The pattern has no anchors, so whether a whole value
        /// must be digits depends on how the reader applies it.
        /// </summary>
        public const string IdHardwareRevision = "[0-9]+";
        public const string IdSoftwareRevision = "[0-9]+";
    }
}
