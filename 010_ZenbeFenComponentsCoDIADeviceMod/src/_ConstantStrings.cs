/*
 * Small classes whose ToString overrides return fixed identification strings: the classification,
 * the manufacturer and device IDs, the protocol name, a scanning-info record and a list of
 * language IDs. The classification and scanning-info values are built from the ClassificationId
 * enum and Configuration_DeviceModelBasis. The language list is derived at call time by splitting
 * a semicolon-separated string and turning each culture name into its numeric LCID. The enums at
 * the end assign numeric codes to classifications, protocols and user levels.
 */
using System;
using System.Collections;
using System.Globalization;

    public class ClassificationAsString
    {
        public override string ToString()
        {
            // Enum ToString gives the member name "dtmSpecific", not the number 16.
            return ClassificationId.dtmSpecific.ToString();
        }
    }

    public class ManufacturerIDAsString
    {
        public override string ToString()
        {
            return Configuration_DeviceModelBasis.ManufacturerID.ToString();
        }
    }

    public class DeviceIdAsString
    {
        public override string ToString()
        {
            return Configuration_DeviceModelBasis.DeviceId.ToString();
        }
    }
    
    public class ParameterAdapter_ProtocolAsString
    {
        public override string ToString()
        {
            return "CIP";
        }
    }
    
    
    public class ScanningInfo
    {
        public override string ToString()
        {
            // Placeholders {0} and {7} receive the same literal name, {1} is written as the enum
            // name, and {4} and {5} are fixed at 1.
            return string.Format("{0}:{1} DD-Vers.:{2}-{3}-{4}-{5};**DEVICE_TYPE::{6};**PRODUCT_NAME::{7};**",
                                 "1734sc-IE2CH",
                                 ClassificationId.dtmSpecific, Configuration_DeviceModelBasis.ManufacturerID, Configuration_DeviceModelBasis.DeviceId, 1, 1, Configuration_DeviceModelBasis.DeviceType, "1734sc-IE2CH");
        }
    }

    public class SupportedLanguagesAsString
    {
        public override string ToString()
        {

            string supportedLanguages;

            // The trailing semicolon makes Split return a final empty element, which the check
            // below skips.
            supportedLanguages = "es-ES;it-IT;ja-JP;de-DE;en-US;fr-FR;zh-CHS;";

            string[] supportedLanguagesArray;

            supportedLanguagesArray = supportedLanguages.Split(';');            

            ArrayList decIds = new ArrayList();
          

            for (int i = 0; i < supportedLanguagesArray.Length; i++)
            {
                try
                {
                   
                    // The name is replaced before the culture lookup, so the LCID of zh-CN is the
                    // one emitted.
                    if (supportedLanguagesArray[i] == "zh-CHS")
                        supportedLanguagesArray[i] = "zh-CN";
                    
                    // es-ES adds two entries, the literal 1034 first and then its culture LCID, so
                    // seven languages yield eight IDs.
                    if (supportedLanguagesArray[i] == "es-ES") 
                        decIds.Add(1034.ToString());
                    
                    if (supportedLanguagesArray[i] != null && supportedLanguagesArray[i] != string.Empty)
                        decIds.Add(CultureInfo.CreateSpecificCulture(supportedLanguagesArray[i]).LCID.ToString());
                    
                }
                catch (Exception e) { throw (new Exception("Unknown language " + supportedLanguagesArray[i], e)); }

                
            }

            //join all elements of the string array with comma
            return string.Join(",", (string[])decIds.ToArray(typeof(string)));
            
        }
    }

    /// <summary>
    /// Members count up from flow = 0 to electrochemicalAnalyser = 15, so dtmSpecific = 16 matches
    /// its position anyway.
    /// </summary>
    internal enum ClassificationId
    {
        flow = 0,
        level,
        pressure,
        temperature,
        valve,
        positioner,
        actuator,
        nc_rc,
        encoder,
        speedDrive,
        hmi,
        analogInput,
        analogOutput,
        digitalInput,
        digitalOutput,
        electrochemicalAnalyser,
        dtmSpecific = 16,
    }

    /// <summary>
    /// Implicit values run from Hart = 0 to EthernetIP = 8.
    /// </summary>
    internal enum Protocol
    {
        Hart = 0,
        ProfibusDP,
        ProfibusPA,
        FF_H1,
        CDI_Serial,
        CDI_USB,
        CDI_EIP,
        Modbus_Serial,
        EthernetIP
    }

namespace ZenbeFen.Components.CoDIA.DeviceModel
{
    public enum EnumFDTUserLevel
    {
        FDTUserLevel_enObserver = 0,
        FDTUserLevel_enOperator = 1,
        FDTUserLevel_enMaintenance = 2,
        FDTUserLevel_enPlanningEngineer = 3
    }

    /// <summary>
    /// No member has value 0, so a default-initialised value of this enum has no name.
    /// </summary>
    public enum EnumLocalUserLevel
    {
        LocalUserLevel_Operator = 1,
        LocalUserLevel_Maintenance = 2,
        LocalUserLevel_Service = 3,            
        LocalUserLevel_Production = 4,            
        LocalUserLevel_Development = 5
    }
}
