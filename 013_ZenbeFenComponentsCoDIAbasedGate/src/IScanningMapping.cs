/*
 * Declares the conversions a scanning flow needs: open and close connection requests, a scan step
 * and a cancel step, and a scanning handle factory.
 */
using CoDIA.Services.Application.Communication.CommunicationManagementService;
using CoDIA.Services.Application.Communication.ScanningService;
using ZenbeFen.Components.CoDIAbased.GatewayInterfaces.Infrastructure;

namespace ZenbeFen.Components.CoDIAbased.GatewayInterfaces
{
    public interface IScanningMapping
    {
        CloseRequestParameters CreateCloseConnectionRequest();
        /// <summary>
        /// The returned ScanDevicesResult exposes a ScanDevParameters, so found devices, pending
        /// requests, responses or an error can all be read from one object.
        /// </summary>
        ScanDevicesResult CreateIdentifyExecutionTransactionRequest(IBag bag, ScanDevParameters parameters);
        OpenRequestParameters CreateOpenConnectionRequest(ScanParameters parameters);
        ScanDevicesResult CreateCancelScanningRequest(IBag bag);
        ScanningHandle CreateScanningHandle();
    }
}
