/*
 * Returns the volume serial number of the system drive, queried once through WMI's
 * Win32_LogicalDisk class and cached in a static field, so later calls skip the query and return
 * the same string.
 */
using System;
using System.Management;

namespace SelneLix.licensing
{
    public static class HardwareID
    {
        public static string GetHardwareID()
        {
            if (hwid == null)
            {
                String Drive = Environment.ExpandEnvironmentVariables("%SystemDrive%");
                ManagementObject dsk = new ManagementObject(
                    @"win32_logicaldisk.deviceid=""" + Drive + @"""");
                dsk.Get();
                string computerId = dsk["VolumeSerialNumber"].ToString(); 
                hwid = computerId;
            }

            return hwid;
        }

        private static string hwid = null;
    }
}
