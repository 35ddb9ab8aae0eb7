/*
 * Groups five device identity strings with five matching boolean flags in a plain struct that has
 * no logic of its own.
 */
namespace DEHFile.StandardReduced
{
    /// <summary>
    /// A struct of compare configuration params for the device identity values.
    /// </summary>
    public struct CompareConfiguration
    {
        #region Fields
        /// <summary>
        /// Each string field pairs with the IsEnum flag of the same name; a default instance of
        /// this struct leaves all five strings null and all flags false.
        /// </summary>
        public string CmpHDeviceName;
        public string CmpHDeviceTag;
        public string CmpHDeviceType;
        public string CmpHDeviceRevision;
        public string CmpHDeviceFwVersion;
        public bool CmpHDeviceTagIsEnum;
        public bool CmpHDeviceNameIsEnum;
        public bool CmpHDeviceTypeIsEnum;
        public bool CmpHDeviceRevisionIsEnum;
        public bool CmpHDeviceFwVersionIsEnum;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// The bool parameters follow a different order than the strings: the Tag flag comes before
        /// the Name flag, so positional callers must match this order.
        /// </summary>
        public CompareConfiguration(string CmpHDeviceName,
                                    string CmpHDeviceTag,
                                    string CmpHDeviceType,
                                    string CmpHDeviceRevision,
                                    string CmpHDeviceFwVersion,
                                    bool CmpHDeviceTagIsEnum,
                                    bool CmpHDeviceNameIsEnum,
                                    bool CmpHDeviceTypeIsEnum,
                                    bool CmpHDeviceRevisionIsEnum,
                                    bool CmpHDeviceFwVersionIsEnum)
        {
            // The this qualifier is required because each parameter has the same name as its field
            // and would otherwise hide it.
            this.CmpHDeviceName = CmpHDeviceName;
            this.CmpHDeviceTag = CmpHDeviceTag;
            this.CmpHDeviceType = CmpHDeviceType;
            this.CmpHDeviceRevision = CmpHDeviceRevision;
            this.CmpHDeviceFwVersion = CmpHDeviceFwVersion;
            this.CmpHDeviceTagIsEnum = CmpHDeviceTagIsEnum;
            this.CmpHDeviceNameIsEnum = CmpHDeviceNameIsEnum;
            this.CmpHDeviceTypeIsEnum = CmpHDeviceTypeIsEnum;
            this.CmpHDeviceRevisionIsEnum = CmpHDeviceRevisionIsEnum;
            this.CmpHDeviceFwVersionIsEnum = CmpHDeviceFwVersionIsEnum;
        }

        #endregion Constructor
    }
}
