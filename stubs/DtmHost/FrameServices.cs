// Stand-in for the services the FDT frame application gives the DTMs it hosts (message boxes,
// access to installed DTMs), and for the client side that the frame or a child DTM holds toward a
// DTM's services.
using System;
using System.Collections.Generic;
using System.Linq;
using CoDIA.BasicDataTypes;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP.Transaction;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.Application.Communication;
using CoDIA.Services.Application.Communication.CommunicationManagementService;
using CoDIA.Services.Application.Communication.ScanningService;
using CoDIA.Services.Application.Communication.TransactionManagementService;
using CoDIA.Services.Application.UserInteraction.FunctionExecutionService;
using CoDIA.Services.Application.UserInteraction.MessagingService;
using CoDIA.Services.Extension.Fdt.Topology;
using CoDIA.Services.Extension.Fdt.Topology.DtmAccessService;
using CoDIA.Services.Extension.Fdt.Topology.TopologyEventsService;
using CoDIA.Services.Implementation;
using CoDIA.Services.Implementation.ServiceData.Application.Communication.ScanningService.HART;
using CoDIA.Services.Implementation.ServiceData.Application.Communication.TransactionManagementService.HART;

namespace DtmHost
{
    /// <summary>
    /// Shows a DTM's message box on the host's output and answers it with OK.
    /// </summary>
    public class MessagingServer : ServiceBase, IMessagingServer
    {
        private readonly FrameHost _host;
        private readonly IMessagingClient _client;

        public MessagingServer(FrameHost host, IMessagingClient client)
        {
            _host = host;
            _client = client;
        }

        public void ShowErrorMessageRequest(int requestId, LocalizedStringValue title, LocalizedStringValue text)
        {
            string message = title + ": " + text;
            _host.Messages.Add(message);
            _host.Output.WriteLine("message box: " + message.Replace("\n", "\n  "));
            _client.ShowErrorMessageResponse(requestId, CoDIAException.Success);
        }
    }

    /// <summary>
    /// Gives a DTM instances of the DTMs installed in the frame and their FDT parameters.
    /// </summary>
    public class DtmAccessServer : ServiceBase, IDtmAccessServer
    {
        private readonly FrameHost _host;
        private readonly IDtmAccessClient _client;

        public DtmAccessServer(FrameHost host, IDtmAccessClient client)
        {
            _host = host;
            _client = client;
        }

        public void AllocateDtmInstanceRequest(int requestId, NestedCallHandle nestedCallHandle, DtmReference dtmReference)
        {
            if (_host.DtmParameters.ContainsKey(dtmReference.Id))
                _client.AllocateDtmInstanceResponse(requestId, CoDIAException.Success, new DtmInstance(dtmReference));
            else
                _client.AllocateDtmInstanceResponse(requestId, new CoDIAException("No DTM " + dtmReference.Id + " is installed."), null);
        }

        public void GetDtmParametersRequest(int requestId, NestedCallHandle nestedCallHandle, DtmInstance dtmInstance, string format)
        {
            _client.GetDtmParametersResponse(requestId, CoDIAException.Success, _host.DtmParameters[dtmInstance.Reference.Id]);
        }

        public void ReleaseDtmInstanceRequest(int requestId, NestedCallHandle nestedCallHandle, DtmInstance dtmInstance)
        {
            _client.ReleaseDtmInstanceResponse(requestId, CoDIAException.Success);
        }
    }

    /// <summary>
    /// One response or notification a client got.
    /// </summary>
    public class Reply
    {
        public Reply(string name, int requestId, CoDIAException result, object[] values)
        {
            Name = name;
            RequestId = requestId;
            Result = result;
            Values = values;
        }

        public string Name { get; private set; }

        public int RequestId { get; private set; }

        public CoDIAException Result { get; private set; }

        public object[] Values { get; private set; }

        public override string ToString()
        {
            string result = Result == null ? "" : " " + (Result.IsSuccess() ? "success" : Result.GetType().Name + " (" + Result.Message + ")");
            return Name + (RequestId == 0 ? "" : " #" + RequestId) + result + string.Concat(Values.Select(v => " " + Describe(v)));
        }

        private static string Describe(object value)
        {
            ConnectionHandle handle = value as ConnectionHandle;
            HartTransactionResponse hart = value as HartTransactionResponse;
            HartFoundDevicesInformation devices = value as HartFoundDevicesInformation;
            DataExchangeResponse cip = value as DataExchangeResponse;
            if (handle != null)
                return "connection " + handle.ConnectionName;
            if (hart != null)
                return hart.Error != null ? "[HART error: " + hart.Error.Message + "]"
                    : string.Format("[HART command {0}: response code {1}, device status {2}, data {3}]", hart.CommandNumber, hart.CommunicationStatus, hart.DeviceStatus, BitConverter.ToString(hart.CommunicationData ?? new byte[0]));
            if (cip != null)
                return string.Format("[CIP service 0x{0:X2}: {1}]", cip.ServiceResponse.serviceCode, BitConverter.ToString(cip.CommunicationData.byteArray));
            if (devices != null)
                return string.Join(", ", devices.Devices.Select(d => string.Format("[device {0}: manufacturer {1}, type {2}, id {3}]", d.Tag, d.ManufacturerId, d.DeviceTypeId, d.DeviceId)).ToArray());
            TransactionResponseBase[] responses = value as TransactionResponseBase[];
            return responses != null ? string.Join(" ", responses.Select(Describe).ToArray()) : value == null ? "-" : value.ToString();
        }
    }

    /// <summary>
    /// The client side that the frame, or a child DTM in it, holds toward the services of a DTM:
    /// it records and prints every response and notification.
    /// </summary>
    public class HostClient : ITransactionManagementClient, IScanningClient, ITopologyEventsClient, IFunctionExecutionClient
    {
        private readonly FrameHost _host;

        public HostClient(FrameHost host)
        {
            _host = host;
            Replies = new List<Reply>();
        }

        public List<Reply> Replies { get; private set; }

        /// <summary>
        /// The last reply of that name, which must have come.
        /// </summary>
        public Reply Last(string name)
        {
            Reply reply = Replies.LastOrDefault(r => r.Name == name);
            if (reply == null)
                throw new InvalidOperationException("No " + name + " came.");
            return reply;
        }

        private void Record(string name, int requestId, CoDIAException result, params object[] values)
        {
            Reply reply = new Reply(name, requestId, result, values);
            Replies.Add(reply);
            _host.Output.WriteLine("  " + reply);
        }

        public void OpenConnectionResponse(int requestId, CoDIAException result, ConnectionHandle handle, OpenResponseParameters parameters) { Record("OpenConnectionResponse", requestId, result, handle); }
        public void CloseConnectionResponse(int requestId, CoDIAException result, CloseResponseParameters parameters) { Record("CloseConnectionResponse", requestId, result); }
        public void AbortConnectionResponse(int requestId, CoDIAException result, AbortResponseParameters parameters) { Record("AbortConnectionResponse", requestId, result); }
        public void ProtectConnectionResponse(int requestId, CoDIAException result, ConnectionHandle handle) { Record("ProtectConnectionResponse", requestId, result, handle); }
        public void UnprotectConnectionResponse(int requestId, CoDIAException result, ConnectionHandle handle) { Record("UnprotectConnectionResponse", requestId, result, handle); }
        public void RegisterResponse(int requestId, CoDIAException result) { Record("RegisterResponse", requestId, result); }
        public void UnregisterResponse(int requestId, CoDIAException result) { Record("UnregisterResponse", requestId, result); }
        public void ConnectionAbortedNotification(ConnectionHandle handle, AbortResponseParameters parameters) { Record("ConnectionAbortedNotification", 0, null, handle); }
        public void ConnectionClosingNotification(ConnectionHandle handle) { Record("ConnectionClosingNotification", 0, null, handle); }
        public void CommunicationEnabledNotification() { Record("CommunicationEnabledNotification", 0, null); }
        public void CommunicationDisabledNotification() { Record("CommunicationDisabledNotification", 0, null); }
        public void ProtectedStateChangedNotification(ConnectionHandle handle, bool newState) { Record("ProtectedStateChangedNotification", 0, null, handle, newState); }
        public void ExecuteTransactionsResponse(int requestId, CoDIAException result, ConnectionHandle handle, TransactionResponseBase[] transactionResponses) { Record("ExecuteTransactionsResponse", requestId, result, handle, transactionResponses); }
        public void LockConnectionResponse(int requestId, CoDIAException result, ConnectionHandle handle, string lockReference) { Record("LockConnectionResponse", requestId, result, handle, lockReference); }
        public void UnlockConnectionResponse(int requestId, CoDIAException result, ConnectionHandle handle) { Record("UnlockConnectionResponse", requestId, result, handle); }
        public void LockStateChangedNotification(ConnectionHandle handle, bool newLockState) { Record("LockStateChangedNotification", 0, null, handle, newLockState); }
        public void StartScanResponse(int requestId, CoDIAException result, ScanningHandle handle) { Record("StartScanResponse", requestId, result); }
        public void ScanUpdateNotification(ScanningHandle handle, FoundDevicesInformation foundDevices) { Record("ScanUpdateNotification", 0, null, foundDevices); }
        public void ScanFinishedNotification(CoDIAException result, ScanningHandle handle, FoundDevicesInformation foundDevices) { Record("ScanFinishedNotification", 0, result, foundDevices); }
        void IScanningClient.CancelResponse(int requestId, CoDIAException result, ScanningHandle handle) { Record("CancelScanResponse", requestId, result); }
        public void AddChildDtmResponse(int requestId, CoDIAException result) { Record("AddChildDtmResponse", requestId, result); }
        public void ChildDtmParametersChangedResponse(int requestId, CoDIAException result) { Record("ChildDtmParametersChangedResponse", requestId, result); }
        public void RemoveChildDtmResponse(int requestId, CoDIAException result) { Record("RemoveChildDtmResponse", requestId, result); }
        public void ValidateAddChildDtmResponse(int requestId, CoDIAException result) { Record("ValidateAddChildDtmResponse", requestId, result); }
        public void ValidateRemoveChildDtmResponse(int requestId, CoDIAException result) { Record("ValidateRemoveChildDtmResponse", requestId, result); }
        public void InvokeFunctionResponse(int requestId, CoDIAException result, FunctionInstanceHandle functionHandle) { Record("InvokeFunctionResponse", requestId, result); }
        public void ProgressNotification(FunctionInstanceHandle functionHandle, LocalizedStringValue text, int percent) { Record("ProgressNotification", 0, null, percent); }
        public void FunctionFinishedNotification(CoDIAException result, FunctionInstanceHandle functionHandle, FunctionResult functionResult) { Record("FunctionFinishedNotification", 0, result); }
        void IFunctionExecutionClient.CancelResponse(int requestId, CoDIAException result, FunctionInstanceHandle functionHandle) { Record("CancelFunctionResponse", requestId, result); }
    }
}
