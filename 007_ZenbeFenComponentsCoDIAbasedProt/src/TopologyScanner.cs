/*
 * Runs a device scan per channel as a resumable state machine driven by repeated
 * CreateScanningRequest calls. Each channel gets its own ScanStateMachine, created on first use
 * and kept in a dictionary. Each call advances the machine until a request must go out or a result
 * is ready. A send step puts a scan request into the parameters and returns. The next call, with
 * responses filled in by the caller, decodes the reply and then either sends again while the reply
 * status is DrRunning, or publishes the found devices and returns to Start.
 */
namespace ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure
{
    using System.Collections.Generic;

    using CoDIA.Infrastructure.DesignByContract;
    using CoDIA.Services.Application.Communication.ScanningService;
    using CoDIA.Services.Application.Communication.TransactionManagementService;
    using CoDIA.Services.Implementation.ServiceData.Application.Communication.ScanningService.HART;
    using CoDIA.Services.Implementation.ServiceData.Application.Communication.TransactionManagementService.HART;

    using ZenbeFen.Components.CoDIAbased.GatewayInterfaces.Infrastructure;
    using ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure.DeviceSpecific;
    using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP;
    using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP.Transaction;

    internal class TopologyScanner
    {
        /// <summary>
        /// Start moves straight to Send, Send issues the request, Sent decodes its response, and
        /// Finish publishes the result and always leads back to Start in the same call.
        /// </summary>
        private enum ScanState
        {
            Start = 1,

            Send = 2,

            Sent = 3,

            Finish = 4
        }

        public TopologyScanner()
        {
            _machines = new Dictionary<int, ScanStateMachine>();
        }

        /// <summary>
        /// </summary>
        /// <param name="channelId">
        /// </param>
        /// <param name="parameters">
        /// </param>
        /// <returns>
        /// </returns>
        public ScanDevicesResult CreateScanningRequest(int channelId, ScanDevParameters parameters)
        {
            ScanStateMachine machine = GetOrAddStateMachine(channelId);
            ScanDevicesResult result = machine.Handle(channelId, parameters);
            return result;
        }

        /// <summary>
        /// </summary>
        /// <param name="channelId"></param>
        /// <returns></returns>
        private ScanStateMachine GetOrAddStateMachine(int channelId)
        {
            if (_machines.TryGetValue(channelId, out var result))
            {
                return result;
            }

            // Machines are created lazily and reused, so a scan in progress on a channel resumes
            // on that channel's next call.
            result = new ScanStateMachine(channelId);
            _machines[channelId] = result;
            return result;
        }

        private readonly IDictionary<int, ScanStateMachine> _machines;

        private class ScanStateMachine
        {
            /// <summary>
            /// </summary>
            /// <param name="channelId">
            /// </param>
            public ScanStateMachine(int channelId)
            {
                _channelId = channelId;
                _handled = false;
                _state = ScanState.Start;
                _result = null;
            }

            /// <summary>
            /// </summary>
            /// <param name="channelId">
            /// </param>
            /// <param name="parameters">
            /// </param>
            /// <returns>
            /// </returns>
            public ScanDevicesResult Handle(int channelId, ScanDevParameters parameters)
            {
                // Through CreateScanningRequest the ids always match, since machines are keyed by
                // the channel they were built with.
                if (channelId != _channelId)
                {
                    DbC.Fail(this, "Incorrect channel identifier");
                }

                _parameters = parameters;
                // Start and a DrRunning response do not set _handled. A call from Start therefore
                // also sends, and a call from Sent can go on to send again or to Finish before
                // returning.
                while (!_handled)
                {
                    HandleInternal();
                }

                // Reset so the next call runs at least one step. The returned _result is the one
                // built by the most recent send, even when this call only processed a response.
                _handled = false;
                return _result;
            }

            private void HandleInternal()
            {
                switch (_state)
                {
                    case ScanState.Start:
                        _state = ScanState.Send;
                        break;
                    case ScanState.Send:
                        SendScanCommand();
                        break;
                    case ScanState.Sent:
                        HandleSendScanCommandResponse();
                        break;
                    case ScanState.Finish:
                        HandleFoundDevices();
                        break;
                }
            }

            private void SendScanCommand()
            {
                // A new command per send keeps fields decoded from an earlier reply out of this
                // scan.
                _scanCommand = new DeviceScanCommand();
                var packedData = _scanCommand.Pack(null);
                // The request targets the command's ClassId with the channel number as instance
                // id, and uses the scan service code and the null body from Pack.
                var address = new CIPObjectAddress(new CIPObjectId(_scanCommand.ClassId, (ushort)_channelId));
                var request = new DataExchangeRequest(null, null, _scanCommand.ServiceCode, address, new CommunicationData(packedData));
                _parameters.SetTransactionRequests(new TransactionRequestBase[] { request });
                _result = new ScanDevicesResult(_parameters);
                // Stopping here hands the request to the caller, which must send it and supply the
                // responses before the next call.
                _state = ScanState.Sent;
                _handled = true;
            }

            private void HandleSendScanCommandResponse()
            {
                // Without a response the machine drops back to Start, and the next call sends a
                // fresh request.
                if (_parameters.TransactionResponses == null || _parameters.TransactionResponses.Length == 0)
                {
                    _state = ScanState.Start;
                    _handled = true;
                    return;
                }

                // Only the first response is read; one that is not a HartTransactionResponse
                // becomes null and fails the contract check.
                var response = _parameters.TransactionResponses[0] as HartTransactionResponse;
                DbC.RequireMemberNotNull(response);
                // Clearing before decoding keeps a later call from processing the same response
                // again.
                _parameters.ClearTransactionResponse();
                if (response.CommunicationData == null)
                {
                    // A response without data publishes an empty device list and ends this scan.
                    _parameters.SetFoundDevices(new HartFoundDevicesInformation());
                    _state = ScanState.Start;
                    _handled = true;
                    return;
                }

                _scanCommand.Unpack(response.CommunicationData);
                // On DrRunning the loop goes back to Send and issues a new request in this same
                // call; any other status goes to Finish.
                if (_scanCommand.QueryStatus == CIPStatus.DrRunning)
                {
                    _state = ScanState.Send;
                }
                else
                {
                    _state = ScanState.Finish;
                }
            }

            private void HandleFoundDevices()
            {
                var scanResult = new HartFoundDevicesInformation();
                // Only a Success status adds a device, so each scan reports at most one device,
                // and otherwise an empty list is published.
                if (_scanCommand.QueryStatus == CIPStatus.Success)
                {
                    string tag = _scanCommand.Tag;
                    byte manufacturerId = _scanCommand.ManufacturerId;
                    byte deviceTypeId = _scanCommand.DeviceTypeId;
                    // The preamble count is fixed at 0 and addressing at long-frame extended,
                    // whatever the reply says.
                    int preambleCount = 0;
                    byte deviceId1 = _scanCommand.Address1; // deviceId >> 16
                    byte deviceId2 = _scanCommand.Address2; // (deviceId >> 8) & 0xFF
                    byte deviceId3 = _scanCommand.Address3; // deviceId & 0xFF
                    byte universalCommandRev = _scanCommand.UniversalCommandRev;
                    byte softwareRev = _scanCommand.SoftWareRevision;
                    byte hardwareRev = _scanCommand.HardWareRevision;
                    ushort extManufacturer = _scanCommand.ExtendedManufacturer;
                    eBusProtocol busProtocol = eBusProtocol.Hart;
                    eAddressingMode addressMode = eAddressingMode.LongFrameExtended;
                    byte transSpecRev = _scanCommand.DevRev;
                    var deviceInfo =
                        new HartFoundDeviceInformation(
                            tag,
                            manufacturerId,
                            deviceTypeId,
                            (byte)preambleCount,
                            deviceId1,
                            deviceId2,
                            deviceId3,
                            null,
                            universalCommandRev,
                            softwareRev,
                            hardwareRev,
                            _scanCommand.DeviceId,
                            _scanCommand.HartFlags,
                            transSpecRev,
                            extManufacturer,
                            busProtocol,
                            addressMode);
                    scanResult.Add(deviceInfo);
                }

                _parameters.SetFoundDevices(scanResult);
                // Ending in Start leaves the machine ready for a new scan on this channel.
                _state = ScanState.Start;
                _handled = true;
            }

            private readonly int _channelId;
            private bool _handled;
            private ScanState _state;
            private ScanDevicesResult _result;
            private ScanDevParameters _parameters;
            private DeviceScanCommand _scanCommand;
        }
    }
}
