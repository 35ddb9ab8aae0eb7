/*
 * Extends the CoDIA found-devices result so a scanning step can also return the ScanDevParameters
 * it worked on. The reference is set once in the constructor and cannot be changed afterwards.
 */
using CoDIA.Services.Application.Communication.ScanningService;

namespace ZenbeFen.Components.CoDIAbased.GatewayInterfaces.Infrastructure
{
    public class ScanDevicesResult : FoundDevicesInformation
    {
        #region Properties

        public ScanDevParameters ScanParameters
        {
            get;
            private set;
        }

        #endregion Properties

        #region ctor

        public ScanDevicesResult(ScanDevParameters scanParameters)
        {
            ScanParameters = scanParameters;
        }

        #endregion ctor
    }
}
