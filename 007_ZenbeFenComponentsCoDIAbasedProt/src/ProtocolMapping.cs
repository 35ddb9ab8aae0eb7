/*
 * Translates HART-style gateway calls into CIP data-exchange requests and turns CIP replies back
 * into HART transaction responses. Opening a connection stores an instance id in the bag, and the
 * execute and identify calls read it back, so open must come first. A HART request goes out as a
 * pass-through init request and is remembered in _queryRequests under its requestId. The init
 * reply either fails, repeats the stored request while busy, or yields a query request that
 * replaces it. The query reply repeats while pending and finally becomes a HART response, at which
 * point the entry is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoDIA.BasicDataTypes;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.Exceptions;
using ZenbeFen.Components.CoDIAbased.GatewayInterfaces;
using ZenbeFen.Components.CoDIAbased.GatewayInterfaces.Infrastructure;
using CoDIA.Services.Application.Communication.CommunicationManagementService;
using CoDIA.Services.Application.Communication.ScanningService;
using CoDIA.Extension.DataTypes;
using CoDIA.Services.Application.Communication.TransactionManagementService;
using CoDIA.Services.Implementation.ServiceData.Application.Communication.CommunicationManagementService.DataLink;
using CoDIA.Services.Implementation.ServiceData.Application.Communication.CommunicationManagementService.HART;
using CoDIA.Services.Implementation.ServiceData.Application.Communication.ScanningService.HART;
using CoDIA.Services.Implementation.ServiceData.Application.Communication.TransactionManagementService.HART;
using ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure;
using ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure.DeviceSpecific;
using CoDIA.Extension.Services.Implementation.Application.Communication.CommunicationManagementService.CIP;
using CoDIA.Extension.Services.Implementation.Application.Communication.CommunicationManagementService.DataLink.CIP;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP.Transaction;

namespace ZenbeFen.Components.CoDIAbased.ProtocolMapping1734
{
    public class ProtocolMapping : IProtocolMapping, IScanningMapping
    {
        /// <summary>
        /// Bag key whose value is the instance id as a decimal string, written on open and parsed
        /// by the execute and identify methods.
        /// </summary>
        public const string InstanceIdKey = "InstanceId";

        readonly IDataSource _dataSource;
        readonly TopologyScanner _scanner;
        /// <summary>
        /// Holds the request to resend for each requestId while a HART exchange is in progress. It
        /// is added on execute, replaced when the init reply is DrInitiate, read on Busy or
        /// DrRunning, and removed on error or a final query reply.
        /// </summary>
        readonly Dictionary<int, CIPTransactionRequestBase> _queryRequests = new Dictionary<int, CIPTransactionRequestBase>();

        public ProtocolMapping(IDataSource dataSource)
        {
            _dataSource = dataSource;
            _scanner = new TopologyScanner();
        }

        /// <summary>
        /// The parameters must be HartOpenRequestParameters, otherwise the cast yields null and
        /// reading ChannelIdentifier throws. The instance id is the trailing channel number plus
        /// one: "Channel3" gives 3, stored as "4". Because later calls use byte.Parse on that
        /// string, the channel number must be at most 254.
        /// </summary>
        public OpenRequestParameters CreateOpenConnectionRequest(IBag bag, OpenRequestParameters parameters)
        {
            var openRequest = parameters as HartOpenRequestParameters;
            var instanceId = ParseInstanceId(openRequest.ChannelIdentifier) + 1;
            bag.AddProperty(InstanceIdKey, instanceId.ToString());
            var extendedIdentifier = _dataSource.GetExtendedIdentifier();
            // The CIP path points at the node named by the data source's extended identifier; the
            // channel only affects the instance id.
            var cipPath = new CIPPath(new CIPNodeID(new ExtendedIdentifier(extendedIdentifier)));
            var cipCommType = CommunicationType.USE_CIP_EXCHANGE;
            var openRequestParameters = new CIPOpenRequestParameters(cipPath, cipCommType);

            return openRequestParameters;
        }

        /// <summary>
        /// Takes the run of digits at the end of the identifier, so "Ch12" gives 12 and "Ch" gives
        /// an empty string that fails TryParse, as does any value above 255. If DbC.Fail returns,
        /// the result is 0.
        /// </summary>
        private byte ParseInstanceId(string channelIdentifier)
        {
            var channelId = (new string(channelIdentifier.Reverse().TakeWhile(c => Char.IsDigit(c)).Reverse().ToArray()));
            byte instanceId;

            if (!Byte.TryParse(channelId, out instanceId))
            {
                DbC.Fail(this, "can't determine instanceId from channel identifier");
            }
            return instanceId;
        }

        /// <summary>
        /// The parameters are ignored; an empty HART open response is always returned.
        /// </summary>
        public OpenResponseParameters CreateOpenConnectionResponse(IBag bag) { return CreateOpenConnectionResponse(bag, null); }
        public OpenResponseParameters CreateOpenConnectionResponse(IBag bag, OpenResponseParameters parameters)
        {
            var openResponseParameters = new HartOpenResponseParameters();
            return openResponseParameters;
        }

        /// <summary>
        /// The parameters are ignored; this overload returns CIP close parameters, unlike the
        /// parameterless overload, which returns HART ones.
        /// </summary>
        public CloseRequestParameters CreateCloseConnectionRequest(CloseRequestParameters parameters)
        {
            var closeRequestParameters = new CIPCloseRequestParameters();

            return closeRequestParameters;
        }

        public CloseResponseParameters CreateCloseConnectionResponse() { return CreateCloseConnectionResponse(null); }
        public CloseResponseParameters CreateCloseConnectionResponse(CloseResponseParameters parameters)
        {
            var closeResponseParameters = new HartCloseResponseParameters();
            return closeResponseParameters;
        }

        /// <summary>
        /// Abort requests and responses are fresh default objects; nothing is taken from the
        /// arguments.
        /// </summary>
        public AbortRequestParameters CreateAbortConnectionRequest(AbortRequestParameters parameters)
        {
            var abortRequestParameters = new AbortRequestParameters();
            return abortRequestParameters;

        }
        public AbortResponseParameters CreateAbortConnectionResponse(AbortResponseParameters parameters)
        {
            var abortResponseParameters = new AbortResponseParameters();
            return abortResponseParameters;

        }

        /// <summary>
        /// Builds one output slot per input, keeping order. CIP requests pass through untouched,
        /// and HART requests become init data-exchange requests. An input of any other type leaves
        /// its slot null.
        /// </summary>
        public TransactionRequestBase[] CreateExecuteTransactionsRequest(int requestId, IBag bag, TransactionRequestBase[] parameters)
        {
            var instanceId = byte.Parse(bag.GetProperty(InstanceIdKey));

            var transactionRequestBases = new TransactionRequestBase[parameters.Length];
            for (var i = 0; i < parameters.Length; i++)
            {
                var cipTransactionRequestBase = parameters[i] as CIPTransactionRequestBase;
                var hartTransactionRequest = parameters[i] as HartTransactionRequest;

                if (cipTransactionRequestBase != null)
                {
                    transactionRequestBases[i] = cipTransactionRequestBase;
                }
                else if (hartTransactionRequest != null)
                {
                    cipTransactionRequestBase = CreateDeviceInitRequest(instanceId, hartTransactionRequest);

                    // Dictionary.Add requires that requestId is not already pending. A second HART
                    // request under the same requestId, even in the same batch, throws
                    // ArgumentException.
                    _queryRequests.Add(requestId, cipTransactionRequestBase);

                    transactionRequestBases[i] = cipTransactionRequestBase;
                }
            }

            return transactionRequestBases;
        }

        /// <summary>
        /// The ladder init command is created from the HART command number, and Pack wraps the HART
        /// payload. The request is addressed to that command's class id and service code on the
        /// given instance.
        /// </summary>
        private CIPTransactionRequestBase CreateDeviceInitRequest(byte instanceId, HartTransactionRequest request)
        {
            var ladderDevCmd = new DeviceInitLadderCommand(request.CommandNumber);
            var data = ladderDevCmd.Pack(request.CommunicationData);

            return CreateDataExchangeRequest(ladderDevCmd.ClassId, ladderDevCmd.ServiceCode, instanceId, data);
        }

        /// <summary>
        /// The byte instance id widens to ushort for the CIP object id. The service name and code
        /// strings are left null, so only the numeric service code identifies the service.
        /// </summary>
        private DataExchangeRequest CreateDataExchangeRequest(ushort classId, byte serviceCode, ushort instanceId, byte[] data)
        {
            string scName = null;
            string scCode = null;
            var commData = new CommunicationData(data);
            var objAddress = new CIPObjectAddress(new CIPObjectId(classId, instanceId));
            DataExchangeRequest exchReq = new DataExchangeRequest(scName, scCode, serviceCode, objAddress, commData);

            return exchReq;
        }

        /// <summary>
        /// Converts each reply in order into one entry of the container's list. A
        /// CommunicationError drops the pending request for requestId but does not change the
        /// container's overall result.
        /// </summary>
        public TransactionResponseRequestContainer CreateExecuteTransactionsResponse(int requestId, IBag bag, TransactionResponseBase[] parameters)
        {
            var instanceId = byte.Parse(bag.GetProperty(InstanceIdKey));
            var transactionList = new List<TransactionResponseRequest>();
            var responseResult = CoDIAException.Success;

            foreach (var response in parameters)
            {
                TransactionResponseRequest transaction = null;
                if (response is CommunicationError)
                {
                    var errorResponse = response as CommunicationError;
                    _queryRequests.Remove(requestId);
                    transaction = CommunicationErrorException(errorResponse.errorCode);
                }
                else if (response is DataExchangeResponse)
                {
                    var result = CoDIAException.Success;
                    var cipResponse = response as DataExchangeResponse;
                    transaction = ConvertResponse(requestId, instanceId, cipResponse, out result);
                    // The container reports the last failing converted result, so a later success
                    // keeps an earlier failure within the same batch.
                    responseResult = result != CoDIAException.Success ? result : responseResult;
                }
                else
                {
                    // If DbC.Fail returns, the unknown reply is skipped, so the list can be
                    // shorter than the input.
                    DbC.Fail(this, "unknown response type: " + response);
                    continue;
                }

                transactionList.Add(transaction);
            }

            return new TransactionResponseRequestContainer(transactionList, responseResult);
        }

        /// <summary>
        /// Dispatches on the reply's service code: either of the two init codes, the query code or
        /// the scan code. Anything else becomes a TransactionAbortedException both as the result
        /// and inside the HART response.
        /// </summary>
        private TransactionResponseRequest ConvertResponse(int requestId, byte instanceId, DataExchangeResponse response, out CoDIAException responseResult)
        {
            bool initResponse = response.ServiceResponse.serviceCode == DeviceInitCommand.AssetSWPassThroughInit
                || response.ServiceResponse.serviceCode == DeviceInitLadderCommand.AssetSWPassThroughInit;// whitelabeled services, no documentation about constant, sniffed out
            if (initResponse)
            {
                return ConvertInitResponse(requestId, instanceId, response, out responseResult);
            }


            bool queryResponse = response.ServiceResponse.serviceCode == DeviceQueryCommand.AssetSWPassThroughQuery;
            if (queryResponse)
            {
                return ConvertQueryResponse(requestId, response, out responseResult);
            }

            bool scanResponse = response.ServiceResponse.serviceCode == DeviceScanCommand.AssetSWPassThroughScan;
            if (scanResponse)
            {
                return ConvertScanResponse(response, out responseResult);
            }

            responseResult = new TransactionAbortedException("Unexpected response");
            var hartTransactionResponse = new HartTransactionResponse(new TransactionAbortedException("Unexpected response"));
            return new TransactionResponseRequest(hartTransactionResponse);
        }
         
        /// <summary>
        /// Unpacks the init reply with a ladder init command. DrDead and every status not listed,
        /// including Success and DrRunning, end the exchange with a communication error. DrInitiate
        /// builds a query for the returned handle. Busy resends whatever request is stored for
        /// requestId, which throws KeyNotFoundException if none is stored.
        /// </summary>
        private TransactionResponseRequest ConvertInitResponse(int requestId, byte instanceId, DataExchangeResponse response, out CoDIAException responseResult)
        {
            var responseStatus = new DeviceInitLadderCommand();
            responseStatus.Unpack(response.CommunicationData.byteArray);
            TransactionResponseRequest transaction = null;

            switch (responseStatus.QueryStatus)
            {
                case CIPStatus.DrDead:
                    responseResult = new CommunicationErrorException();
                    transaction = CommunicationErrorException(responseStatus.Reason);
                    _queryRequests.Remove(requestId);
                    break;
                case CIPStatus.DrInitiate:
                    // The query reuses the command number echoed in the init reply, and its only
                    // payload is the single handle byte.
                    var queryCmd = new DeviceQueryCommand(responseStatus.CommandNumber);
                    var data = queryCmd.Pack(new[] { responseStatus.Handle });
                    var dataExchangeRequest = CreateDataExchangeRequest(queryCmd.ClassId, queryCmd.ServiceCode,
                                                                        instanceId, data);
                    // Replacing the entry means later Busy replies to the query resend the query,
                    // not the init request.
                    _queryRequests[requestId] = dataExchangeRequest;
                    // Wrapping a request rather than a response tells the caller to send this
                    // query next.
                    transaction = new TransactionResponseRequest(dataExchangeRequest);
                    responseResult = CoDIAException.Success;
                    break;
                case CIPStatus.Busy:
                    var pendingTransactionResponseRequest = _queryRequests[requestId];
                    transaction = new TransactionResponseRequest(pendingTransactionResponseRequest);
                    responseResult = CoDIAException.Success;
                    break;
                default:
                    responseResult = new CommunicationErrorException();
                    transaction = CommunicationErrorException(responseStatus.Reason);
                    _queryRequests.Remove(requestId);
                    break;
            }

            return transaction;
        }

        /// <summary>
        /// Wraps the single code byte in a one-element array so both overloads share one path.
        /// </summary>
        private TransactionResponseRequest CommunicationErrorException(byte errorCode) { return CommunicationErrorException(new[] { errorCode }); }
        private TransactionResponseRequest CommunicationErrorException(byte[] errorCode)
        {
            var communicationErrorException = new CommunicationErrorException();
            var communicationErrorResponse = new HartTransactionResponse(communicationErrorException);
            var transaction = new TransactionResponseRequest(communicationErrorResponse);
            return transaction;
        }

        /// <summary>
        /// Unpacks the query reply. DrDead fails and forgets the exchange. Busy and DrRunning
        /// resend the stored query. Any other status, including Success, is treated as final.
        /// </summary>
        private TransactionResponseRequest ConvertQueryResponse(int requestId, DataExchangeResponse response, out CoDIAException responseResult)
        {
            var responseStatus = new DeviceQueryCommand();
            responseStatus.Unpack(response.CommunicationData.byteArray);
            TransactionResponseRequest transaction;


            switch (responseStatus.QueryStatus)
            {
                case CIPStatus.DrDead:
                    responseResult = new CommunicationErrorException();
                    transaction = CommunicationErrorException(responseStatus.HartResponseCode);
                    _queryRequests.Remove(requestId);
                    break;
                case CIPStatus.Busy:
                case CIPStatus.DrRunning:
                    responseResult = CoDIAException.Success;
                    var pendingTransaction = _queryRequests[requestId];
                    transaction = new TransactionResponseRequest(pendingTransaction);
                    break;
                default:
                    responseResult = CoDIAException.Success;

                    // The final reply carries the command number, HART response code, device
                    // status and reply data into a HART communication-status response.
                    var commandResponse = new HartTransactionResponse(responseStatus.CommandNumber, HartTransactionResponse.eStatusType.HART_COMMUNICATION_STATUS, responseStatus.HartResponseCode,
                        responseStatus.HartDeviceStatus, responseStatus.HartReplyData);

                    transaction = new TransactionResponseRequest(commandResponse);

                    // The entry is removed only after the final response is built, so a later
                    // reply under this requestId finds nothing pending.
                    _queryRequests.Remove(requestId);
                    break;
            }

            return transaction;
        }

        /// <summary>
        /// Scan replies are always reported as Success and never touch _queryRequests. The CIP
        /// status byte is cast back to a byte and passed in the position where the query path
        /// passes the device status.
        /// </summary>
        private TransactionResponseRequest ConvertScanResponse(DataExchangeResponse response, out CoDIAException responseResult)
        {
            var responseStatus = new DeviceScanCommand();
            responseStatus.Unpack(response.CommunicationData.byteArray);
            TransactionResponseRequest transaction = null;

            responseResult = CoDIAException.Success;
            var commandResponse = new HartTransactionResponse(responseStatus.CommandNumber, HartTransactionResponse.eStatusType.HART_COMMUNICATION_STATUS,
                    responseStatus.HartCommStatus, (byte)responseStatus.QueryStatus, responseStatus.HartReply);
            transaction = new TransactionResponseRequest(commandResponse);

            return transaction;
        }

        public CloseRequestParameters CreateCloseConnectionRequest()
        {
            var closeRequestParameters = new HartCloseRequestParameters();
            return closeRequestParameters;
        }

        public ScanDevicesResult CreateIdentifyExecutionTransactionRequest(IBag bag, ScanDevParameters parameters)
        {
            // The bag holds only digits, so ParseInstanceId returns the stored value unchanged,
            // which is the channel number plus one.
            var openIdString = bag.GetProperty(InstanceIdKey);
            var instanceId = ParseInstanceId(openIdString);

            // Existing transaction requests are cleared before the scanner builds the scan request
            // for this instance.
            parameters.ClearTransactionRequests();
            var ret = _scanner.CreateScanningRequest(instanceId, parameters);

            return ret;
        }


        /// <summary>
        /// When the parameters are not HartScanParameters, the channel identifier stays null. The
        /// HART open parameters are built with null and 0 for their first two arguments.
        /// </summary>
        public OpenRequestParameters CreateOpenConnectionRequest(ScanParameters parameters)
        {
            var scanParameters = parameters as HartScanParameters;
            string channelIdentifier = null;

            if (scanParameters != null)
            {
                channelIdentifier = scanParameters.ChannelIdentifier;
            }

            var hartOpenRequestParameters = new HartOpenRequestParameters(null, 0, channelIdentifier);
            return hartOpenRequestParameters;
        }

        /// <summary>
        /// Always returns null; there is no cancel request to build.
        /// </summary>
        public ScanDevicesResult CreateCancelScanningRequest(IBag bag) { return null; }

        /// <summary>
        /// Returns a new HART scanning handle on every call.
        /// </summary>
        public ScanningHandle CreateScanningHandle()
        {
            var hartScanningHandle = new HartScanningHandle();
            return hartScanningHandle;
        }
    }
}
