/*
 * Drives the 1734 ProtocolMapping directly, without a session. An open request fills a bag with
 * the channel's instance id, and every later call takes that same bag. Tests feed hand-built
 * DataExchangeResponse replies into CreateExecuteTransactionsResponse and check which request the
 * mapping sends next or which HART response ends the command. Small in-memory IBag, IBagContainer
 * and IDataSource classes supply bag storage and a fixed node id. The scan test steps
 * CreateIdentifyExecutionTransactionRequest through its states. The last test wires the mapping
 * into GatewayCommunicationClient and ParentCommunication for two lock rounds.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoDIA.Extension.Services.Implementation.Application.Communication.CommunicationManagementService.CIP;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP.Transaction;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Services.Application.Communication;
using CoDIA.Services.Application.Communication.TransactionManagementService;
using CoDIA.Services.Implementation.ServiceData.Application.Communication.CommunicationManagementService.HART;
using CoDIA.Services.Implementation.ServiceData.Application.Communication.ScanningService.HART;
using CoDIA.Services.Implementation.ServiceData.Application.Communication.TransactionManagementService.HART;
using DtmHost;
using Xunit;
using ZenbeFen.Components.CoDIAbased.CommunicationManagement;
using ZenbeFen.Components.CoDIAbased.GatewayInterfaces;
using ZenbeFen.Components.CoDIAbased.GatewayInterfaces.Infrastructure;
using ZenbeFen.Components.CoDIAbased.ProtocolMapping1734;

namespace GatewayDtm.Tests
{
    /// <summary>
    /// The rules of the HART-over-CIP mapping of the 1734 gateway and its scan state machine.
    /// </summary>
    public class MappingTests
    {
        /// <summary>
        /// AddProperty overwrites an existing key, and GetProperty returns null for a key that was
        /// never set.
        /// </summary>
        private class Bag : IBag
        {
            private readonly Dictionary<string, string> _properties = new Dictionary<string, string>();

            public void AddProperty(string key, string value) { _properties[key] = value; }

            public string GetProperty(string key) { return _properties.ContainsKey(key) ? _properties[key] : null; }
        }

        /// <summary>
        /// Ignores every association and returns the one bag it was built with for any key, so the
        /// client always works on the test's bag.
        /// </summary>
        private class OneBag : IBagContainer
        {
            private readonly IBag _bag;

            public OneBag(IBag bag) { _bag = bag; }

            public void AssociateBagWith(IBag bag, int key) { }
            public void AssociateBagWith(IBag bag, object key) { }
            public IBag GetBagByAssociation(int key) { return _bag; }
            public IBag GetBagByAssociation(object key) { return _bag; }
            public void RemoveBagAssociation(int key) { }
            public void RemoveBagAssociation(object key) { }
        }

        /// <summary>
        /// Always gives extended identifier 3, which the first test finds as the node id of the
        /// open request's CIP path.
        /// </summary>
        private class Slot : IDataSource
        {
            public string GetExtendedIdentifier() { return "3"; }
        }

        /// <summary>
        /// xUnit builds a new MappingTests instance per test, so each test gets its own mapping.
        /// </summary>
        private readonly ProtocolMapping _mapping = new ProtocolMapping(new Slot());

        /// <summary>
        /// Runs an open request for the channel, so the returned bag holds the instance id that
        /// later requests on it address.
        /// </summary>
        private IBag Opened(string channel)
        {
            Bag bag = new Bag();
            _mapping.CreateOpenConnectionRequest(bag, new HartOpenRequestParameters(null, 0, channel));
            return bag;
        }

        private static DataExchangeResponse Reply(byte service, params byte[] data)
        {
            return new DataExchangeResponse(new ServiceResponse(service), new CommunicationData(data));
        }

        /// <summary>
        /// Starts one HART command, number 1 with no data, and returns the single request it maps
        /// to.
        /// </summary>
        private TransactionRequestBase Start(int requestId, IBag bag)
        {
            return _mapping.CreateExecuteTransactionsRequest(requestId, bag, new TransactionRequestBase[] { new HartTransactionRequest(1, new byte[0]) }).Single();
        }

        /// <summary>
        /// Feeds one reply for request 7 and requires the mapping to answer with exactly one
        /// further request, not a response.
        /// </summary>
        private TransactionRequestBase Next(IBag bag, byte service, params byte[] reply)
        {
            TransactionResponseRequestContainer next = _mapping.CreateExecuteTransactionsResponse(7, bag, new TransactionResponseBase[] { Reply(service, reply) });
            Assert.True(next.IsRequests && next.Result.IsSuccess());
            return next.GetRequests().Single();
        }

        [Fact]
        public void Open_request_addresses_the_instance_after_the_channel_at_the_data_source_node()
        {
            Bag bag = new Bag();
            CIPOpenRequestParameters open = (CIPOpenRequestParameters)_mapping.CreateOpenConnectionRequest(bag, new HartOpenRequestParameters(null, 0, "Ch3"));

            // Worked case: Ch3 gives instance id 4, one above the channel number, and node id 3
            // comes from Slot. A channel name without a number breaks a contract.
            Assert.Equal("4", bag.GetProperty(ProtocolMapping.InstanceIdKey));
            Assert.Equal("3", open.CIPPath.CIPNodeID.ExtendedIdentifier.extendedIdentifier);
            Assert.Throws<ContractViolationException>(() => _mapping.CreateOpenConnectionRequest(new Bag(), new HartOpenRequestParameters(null, 0, "Ch")));
        }

        [Fact]
        public void HART_request_becomes_an_init_message_to_the_channel_instance_and_CIP_requests_pass()
        {
            IBag bag = Opened("Ch0");
            // HART command 13 with data 1, 2 on Ch0 becomes service 0x4E to class 0x35D, instance
            // 1. Its data is 13, 2, 1, 2: the command number, the data length, then the data.
            DataExchangeRequest init = (DataExchangeRequest)_mapping.CreateExecuteTransactionsRequest(7, bag, new TransactionRequestBase[] { new HartTransactionRequest(13, new byte[] { 1, 2 }) }).Single();
            DataExchangeRequest cip = new DataExchangeRequest(null, null, 0x0E, new CIPObjectAddress(new CIPObjectId(1, 1)), new CommunicationData(new byte[0]));

            Assert.Equal(0x4E, init.ServiceCode);
            Assert.Equal(0x35D, init.ObjectAddress.objectId.classId);
            Assert.Equal(1, init.ObjectAddress.objectId.instanceId);
            Assert.Equal(new byte[] { 13, 2, 1, 2 }, init.CommunicationData.byteArray);
            // A request that is already CIP passes through as the same object.
            Assert.Same(cip, _mapping.CreateExecuteTransactionsRequest(8, bag, new TransactionRequestBase[] { cip }).Single());
        }

        [Fact]
        public void Responses_poll_while_busy_or_running_and_end_in_the_HART_reply()
        {
            IBag bag = Opened("Ch0");
            TransactionRequestBase init = Start(7, bag);

            // Traced: a 0x20 answer to the init resends the same init. The answer 0x21 with 1, 9,
            // 4 becomes a 0x4F query carrying only the 9. That query is resent unchanged after
            // 0x22 and again after 0x20.
            Assert.Same(init, Next(bag, 0x4E, 0x20));
            DataExchangeRequest query = (DataExchangeRequest)Next(bag, 0x4E, 0x21, 1, 9, 4);
            Assert.Equal(0x4F, query.ServiceCode);
            Assert.Equal(new byte[] { 9 }, query.CommunicationData.byteArray);
            Assert.Same(query, Next(bag, 0x4F, 0x22));
            Assert.Same(query, Next(bag, 0x4F, 0x20));
            // The reply 0, 1, 0, 0x40, 2, 0xAA, 0xBB becomes command 1 with device status 0x40.
            // Its data is the two bytes after the length 2.
            TransactionResponseRequestContainer done = _mapping.CreateExecuteTransactionsResponse(7, bag, new TransactionResponseBase[] { Reply(0x4F, 0, 1, 0, 0x40, 2, 0xAA, 0xBB) });
            HartTransactionResponse hart = (HartTransactionResponse)done.GetResponses().Single();

            Assert.True(done.IsResponses && done.Result.IsSuccess());
            Assert.Equal(1, hart.CommandNumber);
            Assert.Equal(0x40, hart.DeviceStatus);
            Assert.Equal(new byte[] { 0xAA, 0xBB }, hart.CommunicationData);
            // A new command must still start on the same bag once the reply has ended the previous
            // one.
            Start(7, bag);
        }

        [Fact]
        public void Dead_replies_communication_errors_and_unknown_services_end_the_command_in_an_error()
        {
            IBag bag = Opened("Ch0");

            // Each case starts a new command first. In this case a 0x4E answer with 0x23 ends in a
            // communication error, on both the result and the HART response.
            Start(7, bag);
            TransactionResponseRequestContainer dead = _mapping.CreateExecuteTransactionsResponse(7, bag, new TransactionResponseBase[] { Reply(0x4E, 0x23, 0, 0, 0x87) });
            Assert.IsType<CommunicationErrorException>(dead.Result);
            Assert.IsType<CommunicationErrorException>(((HartTransactionResponse)dead.GetResponses().Single()).Error);

            Start(7, bag);
            // A CommunicationError in place of a data reply also ends in an error, carried in the
            // HART response's Error.
            TransactionResponseRequestContainer failed = _mapping.CreateExecuteTransactionsResponse(7, bag, new TransactionResponseBase[] { new CommunicationError(0x01) });
            Assert.IsType<CommunicationErrorException>(((HartTransactionResponse)failed.GetResponses().Single()).Error);

            Start(7, bag);
            // A reply with service 0x10, which is neither the init service 0x4E nor the query
            // service 0x4F, aborts the transaction.
            Assert.IsType<TransactionAbortedException>(_mapping.CreateExecuteTransactionsResponse(7, bag, new TransactionResponseBase[] { Reply(0x10) }).Result);
        }

        [Fact]
        public void Scan_asks_again_while_the_gateway_runs_and_reports_the_device_it_finds()
        {
            GatewayDevice gateway = new GatewayDevice();
            gateway.Add(new HartDevice { Channel = 0, Tag = "PT-101", ManufacturerId = 38, DeviceType = 5, DeviceId = 0x123456 });
            IBag bag = Opened("Ch0");
            ScanDevParameters scan = new ScanDevParameters(new HartScanParameters());

            // The first call puts one request into the scan parameters: service 0x4D to instance
            // 1, the instance for Ch0.
            _mapping.CreateIdentifyExecutionTransactionRequest(bag, scan);
            DataExchangeRequest request = (DataExchangeRequest)scan.TransactionRequests.Single();
            Assert.Equal(0x4D, request.ServiceCode);
            Assert.Equal(1, request.ObjectAddress.objectId.instanceId);

            // A reply holding only 0x22 makes the scan ask again, with a request pending and no
            // device found.
            scan.SetTransactionResponse(new TransactionResponseBase[] { new HartTransactionResponse(0, HartTransactionResponse.eStatusType.HART_COMMUNICATION_STATUS, 0, 0, new byte[] { 0x22 }) });
            _mapping.CreateIdentifyExecutionTransactionRequest(bag, scan);
            Assert.True(scan.IsTransactionRequest);
            Assert.False(scan.IsDeviceFound);

            // Here the gateway itself answers the scan's request. The mapped response yields
            // PT-101 and leaves no further request.
            scan.SetTransactionResponse(_mapping.CreateExecuteTransactionsResponse(1, bag, new[] { gateway.Execute(scan.TransactionRequests.Single()) }).GetResponses().ToArray());
            _mapping.CreateIdentifyExecutionTransactionRequest(bag, scan);
            Assert.False(scan.IsTransactionRequest);
            Assert.Equal("PT-101", ((HartFoundDevicesInformation)scan.FoundDevicesInformation).Devices.Single().Tag);

            // After clearing, the scan starts over. A reply with null data then ends with an empty
            // device list.
            scan.ClearTransactionResponse();
            _mapping.CreateIdentifyExecutionTransactionRequest(bag, scan);
            scan.SetTransactionResponse(new TransactionResponseBase[] { new HartTransactionResponse(0, HartTransactionResponse.eStatusType.HART_COMMUNICATION_STATUS, 0, 0, null) });
            _mapping.CreateIdentifyExecutionTransactionRequest(bag, scan);
            Assert.Empty(((HartFoundDevicesInformation)scan.FoundDevicesInformation).Devices);
        }

        [Fact]
        public void A_batch_keeps_its_failure_and_a_container_gives_only_its_own_kind()
        {
            IBag bag = Opened("Ch0");
            Start(7, bag);
            // A 0x21 answer only leads to a further query, so this container holds requests and no
            // responses.
            TransactionResponseRequestContainer next = _mapping.CreateExecuteTransactionsResponse(7, bag, new TransactionResponseBase[] { Reply(0x4E, 0x21, 1, 9, 4) });
            // In this batch the aborted first reply sets the result, even though the second is a
            // complete HART answer. Both still yield responses, and no request comes back.
            TransactionResponseRequestContainer batch = _mapping.CreateExecuteTransactionsResponse(7, bag, new TransactionResponseBase[] { Reply(0x10), Reply(0x4F, 0, 1, 0, 0x40, 2, 0xAA, 0xBB) });

            Assert.Empty(next.GetResponses());
            Assert.IsType<TransactionAbortedException>(batch.Result);
            Assert.Equal(2, batch.GetResponses().Count());
            Assert.Empty(batch.GetRequests());
        }

        [Fact]
        public void A_request_id_used_again_under_a_new_lock_polls_under_that_lock()
        {
            GatewayDevice gateway = new GatewayDevice();
            gateway.Add(new HartDevice { Channel = 0, Tag = "PT-101", ManufacturerId = 38, DeviceType = 5, DeviceId = 0x123456 });
            Bag bag = new Bag();
            // The client, the parent over the gateway and the child host are wired by hand before
            // the open. OneBag makes every bag lookup reach the bag the open request fills.
            HostClient child = new HostClient(new FrameHost(TextWriter.Null));
            GatewayCommunicationClient client = new GatewayCommunicationClient(_mapping);
            ParentCommunication parent = new ParentCommunication(gateway, client);
            client.SetCommHandler(child);
            client.SetParentServer(parent);
            client.SetBagContainer(new OneBag(bag));
            parent.OpenConnectionRequest(1, 0, "child", _mapping.CreateOpenConnectionRequest(bag, new HartOpenRequestParameters(null, 0, "Ch0")));
            // The handle is the open reply's first value. Each lock reply's second value is the
            // lock reference that the following execute and unlock carry.
            ConnectionHandle handle = (ConnectionHandle)child.Last("OpenConnectionResponse").Values[0];

            // Both rounds reuse request id 7 and the same lock and unlock ids. The second round
            // passes only if the reused id polls under the new lock reference.
            for (int round = 0; round < 2; round++)
            {
                client.LockConnectionRequest(2, handle);
                string lockReference = (string)child.Last("LockConnectionResponse").Values[1];
                client.ExecuteTransactionsRequest(7, handle, lockReference, new TransactionRequestBase[] { new HartTransactionRequest(0, new byte[0]) });
                Assert.True(child.Last("ExecuteTransactionsResponse").Result.IsSuccess(), "round " + round);
                client.UnlockConnectionRequest(3, handle, lockReference);
            }
        }
    }
}
