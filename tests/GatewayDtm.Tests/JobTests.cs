/*
 * Runs each gateway DTM job end to end. Each test builds a GatewayDevice holding HartDevice
 * entries, opens a GatewayDtmSession on it with the test's FrameHost, and calls one job. It then
 * checks either the replies collected by a HostClient or the messages recorded by the host. The
 * using blocks dispose each session before the test ends, so no session carries over between jobs.
 */
using System.IO;
using System.Linq;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP;
using CoDIA.Frameworks.DeviceApplicationModules.BaseModules.ScanningAndLoading.CIP;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.Application.Communication;
using CoDIA.Services.Application.Communication.CommunicationManagementService;
using CoDIA.Services.Application.Communication.TransactionManagementService;
using CoDIA.Services.Application.UserInteraction.FunctionExecutionService;
using CoDIA.Services.Implementation.ServiceData.Application.Communication.CommunicationManagementService.HART;
using CoDIA.Services.Implementation.ServiceData.Application.Communication.TransactionManagementService.HART;
using DtmHost;
using Xunit;
using ZenbeFen.Components.CoDIAbased.FunctionHandling;

// The sequence runtime keeps its sequences in one table for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GatewayDtm.Tests
{
    /// <summary>
    /// Each job of the gateway DTM as the host program runs it, on the stand-in gateway.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// xUnit creates a new JobTests instance for each test, so every test gets its own host.
        /// TextWriter.Null drops the host's text output, but its Messages list still records what
        /// the jobs report.
        /// </summary>
        private readonly FrameHost _host = new FrameHost(TextWriter.Null);

        /// <summary>
        /// Adds the devices in argument order. With no arguments the gateway has no devices, which
        /// is how the identification, topology, help and device-model tests use it.
        /// </summary>
        private static GatewayDevice Gateway(params HartDevice[] devices)
        {
            GatewayDevice gateway = new GatewayDevice();
            foreach (HartDevice device in devices)
                gateway.Add(device);
            return gateway;
        }

        /// <summary>
        /// Every device shares manufacturer 38, device type 5 and device id 0x123456. Tests
        /// therefore differ only in channel, tag and the busy and running counts, which default to
        /// zero.
        /// </summary>
        private static HartDevice Device(int channel, string tag, int busy = 0, int running = 0)
        {
            return new HartDevice { Channel = channel, Tag = tag, ManufacturerId = 38, DeviceType = 5, DeviceId = 0x123456, Busy = busy, Running = running };
        }

        [Fact]
        public void Identification_accepts_the_gateway()
        {
            using (GatewayDtmSession session = new GatewayDtmSession(_host, Gateway()))
                Assert.True(session.IdentifyDevice().IsSuccess());
            // A successful identification must leave the host's message list empty.
            Assert.Empty(_host.Messages);
        }

        [Theory]
        [InlineData(58, 2, 0, true)]
        [InlineData(58, 1, 0, false)]
        [InlineData(59, 1, 1, false)]
        public void Identification_takes_a_higher_revision_and_refuses_a_lower_one_or_another_vendor(int vendor, int major, int minor, bool accepted)
        {
            // Worked cases: vendor 58 at revision 2.0 passes because 2.0 is above the minimum 1.1.
            // Vendor 58 at 1.0 fails on the revision. Vendor 59 at 1.1 fails on the vendor,
            // although its revision meets the minimum.
            GatewayDevice gateway = Gateway();
            gateway.VendorId = (ushort)vendor;
            gateway.MajorRevision = (byte)major;
            gateway.MinorRevision = (byte)minor;
            using (GatewayDtmSession session = new GatewayDtmSession(_host, gateway))
            {
                CoDIAException result = session.IdentifyDevice();
                Assert.Equal(accepted, result.IsSuccess());
                if (!accepted)
                {
                    // A refusal is returned as a DeviceIdentificationFailedException result, not
                    // thrown. The two Single calls require exactly one host message, and it must
                    // name both the vendor and the revision seen.
                    Assert.IsType<DeviceIdentificationFailedException>(result);
                    Assert.Contains(string.Format("Vendor = {0} (expected: 58)", vendor), _host.Messages.Single());
                    Assert.Contains(string.Format("Revision = {0}.{1} (min. expected: 1.1)", major, minor), _host.Messages.Single());
                }
            }
        }

        [Fact]
        public void Child_DTM_runs_a_HART_command_through_the_gateway()
        {
            GatewayDevice gateway = Gateway(Device(0, "PT-101", busy: 1, running: 2));
            using (GatewayDtmSession session = new GatewayDtmSession(_host, gateway))
            {
                // Communicate runs a child DTM's full exchange on channel Ch0 and returns the
                // HostClient that collected each reply in arrival order.
                HostClient child = session.Communicate("Ch0", 0);

                // The expected order is register, open, protect, lock, execute, unlock and
                // unprotect. After that comes a second open that is aborted, then close and
                // unregister. A missing or reordered reply fails the test.
                Assert.Equal(new[] { "RegisterResponse", "OpenConnectionResponse", "ProtectConnectionResponse", "LockConnectionResponse", "ExecuteTransactionsResponse", "UnlockConnectionResponse",
                    "UnprotectConnectionResponse", "OpenConnectionResponse", "AbortConnectionResponse", "CloseConnectionResponse", "UnregisterResponse" }, child.Replies.Select(r => r.Name));
                Assert.All(child.Replies, r => Assert.True(r.Result.IsSuccess(), r.ToString()));
                // Values[1] of the execute reply holds the response array, and Single requires
                // exactly one response in it.
                HartTransactionResponse reply = (HartTransactionResponse)((TransactionResponseBase[])child.Last("ExecuteTransactionsResponse").Values[1]).Single();
                // The expected bytes include manufacturer id 38 and device type 5. They end with
                // 0x12, 0x34, 0x56, which is device id 0x123456 written high byte first.
                Assert.Equal(new byte[] { 254, 38, 5, 5, 7, 1, 1, 8, 0, 0x12, 0x34, 0x56 }, reply.CommunicationData);
                // Three is the device's busy count 1 plus its running count 2.
                Assert.Equal(3, gateway.BusyAnswers);
            }
        }

        [Fact]
        public void A_channel_without_device_ends_the_command_in_a_communication_error()
        {
            using (GatewayDtmSession session = new GatewayDtmSession(_host, Gateway(Device(0, "PT-101"))))
            {
                // The only device is on channel 0, so Ch1 finds nothing. The failure must appear
                // both as the reply's result and as the Error of its single HART response.
                Reply transaction = session.Communicate("Ch1", 0).Last("ExecuteTransactionsResponse");

                Assert.IsType<CommunicationErrorException>(transaction.Result);
                Assert.IsType<CommunicationErrorException>(((HartTransactionResponse)((TransactionResponseBase[])transaction.Values[1]).Single()).Error);
            }
        }

        [Fact]
        public void Requests_on_an_unknown_connection_are_refused()
        {
            using (GatewayDtmSession session = new GatewayDtmSession(_host, Gateway(Device(0, "PT-101"))))
            {
                // This HostClient holds no connection. Every request below uses the handle
                // unknown/9, and the server answers on this client instead of throwing.
                HostClient child = new HostClient(_host);
                ITransactionManagementServer server = session.Module.GetService<ITransactionManagementServer>(child);
                ConnectionHandle unknown = new ConnectionHandle("unknown", 9);

                server.ExecuteTransactionsRequest(_host.NextRequestId(), unknown, null, new TransactionRequestBase[] { new HartTransactionRequest(0, new byte[0]) });
                server.LockConnectionRequest(_host.NextRequestId(), unknown);
                server.CloseConnectionRequest(_host.NextRequestId(), unknown, new HartCloseRequestParameters());
                server.AbortConnectionRequest(_host.NextRequestId(), unknown, new AbortRequestParameters());

                // Execute, close and abort each refuse with their own exception type. The lock
                // refusal is checked only for failure, not for its type.
                Assert.IsType<InvalidConnectionHandleException>(child.Last("ExecuteTransactionsResponse").Result);
                Assert.False(child.Last("LockConnectionResponse").Result.IsSuccess());
                Assert.IsType<CannotCloseConnectionException>(child.Last("CloseConnectionResponse").Result);
                Assert.IsType<CannotAbortConnectionException>(child.Last("AbortConnectionResponse").Result);
            }
        }

        [Fact]
        public void Scan_reports_the_HART_device_of_each_channel()
        {
            using (GatewayDtmSession session = new GatewayDtmSession(_host, Gateway(Device(1, "TT-202"))))
            {
                // One device on channel 1 gives exactly one scan entry, carrying the tag and
                // identity numbers from Device. The device id is compared as an unsigned value.
                var found = session.Scan().Single();

                Assert.Equal("TT-202", found.Tag);
                Assert.Equal(38, found.ManufacturerId);
                Assert.Equal(5, found.DeviceTypeId);
                Assert.Equal(0x123456u, found.DeviceId);
            }
        }

        [Fact]
        public void Topology_takes_four_HART_children_and_refuses_other_buses()
        {
            using (GatewayDtmSession session = new GatewayDtmSession(_host, Gateway()))
            {
                // Worked case with six children: entries 0, 2, 3 and 4 are HART and fill the four
                // places. Entry 1 is refused for its bus. Entry 5, a fifth HART child, is refused
                // as over the limit.
                var validations = session.Topology(new[] { "hart", "other", "hart", "hart", "hart", "hart" });

                Assert.Equal(new[] { true, false, true, true, true, false }, validations.Select(v => v.IsSuccess()));
                Assert.Equal("Invalid channel BusProtocolId", validations[1].Message);
                Assert.Equal("Exceeded children count: 4", validations[5].Message);
                // The job removed its children again, which makes room.
                Assert.True(session.Topology(new[] { "hart" }).Single().IsSuccess());
            }
        }

        [Fact]
        public void StartHelpviewer_opens_the_help_file_or_the_given_one()
        {
            // The parent of the folder holding the FunctionHandler assembly, made absolute so it
            // can match the path the job expands %DeviceTypeDir% to.
            string deviceTypeDir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(FunctionHandler).Assembly.Location), ".."));
            using (GatewayDtmSession session = new GatewayDtmSession(_host, Gateway()))
            {
                // Mono starts no viewer for a document, so the open fails and names the file.
                Assert.Contains("opening file Help.html:", Assert.Throws<ContractViolationException>(() => session.InvokeFunction("StartHelpviewer", null)).Message);
                // When a path is given, %DeviceTypeDir% is replaced by that directory, so the
                // message names the full path.
                Assert.Contains("opening file " + deviceTypeDir + "/Help.html:", Assert.Throws<ContractViolationException>(() => session.InvokeFunction("StartHelpviewer", "%DeviceTypeDir%/Help.html")).Message);
                // An unknown function name is not thrown; instead the InvokeFunctionResponse
                // carries a FunctionNotFoundException.
                Assert.IsType<FunctionNotFoundException>(session.InvokeFunction("StartHelpViewerX", null).Last("InvokeFunctionResponse").Result);
            }
        }

        [Fact]
        public void Device_model_menus_resolve_and_the_slot_number_follows_the_CIP_path()
        {
            using (GatewayDtmSession session = new GatewayDtmSession(_host, Gateway()))
            {
                var entries = session.ReadDeviceModel();

                // Every entry that is not a parameter must resolve. The failure text names the
                // dataset, the menu and the unresolved name.
                Assert.All(entries.Where(e => e.Kind != "parameter"), e => Assert.True(e.Resolved, e.Dataset + "." + e.Menu + " names " + e.Name));
                Assert.Contains(entries, e => e.Menu == "RootDiagnosis" && e.Name == "RootOnlineConfigPageWithDeviceImage");
                // The slot number is read from the CIP path's node id. It is 3 by default and 5
                // once the node id is set to 5. It stays 5 when the node id is set to a
                // non-numeric text.
                Assert.Equal(3, session.SlotNumber);
                session.MainPort.Dataset.CIPAddress.CIPPath.Value = new CIPPath(new CIPNodeID(new ExtendedIdentifier("5")));
                Assert.Equal(5, session.SlotNumber);
                session.MainPort.Dataset.CIPAddress.CIPPath.Value = new CIPPath(new CIPNodeID(new ExtendedIdentifier("slot")));
                Assert.Equal(5, session.SlotNumber);
                // The descriptor values are compared as whole strings, so any change in their text
                // or order breaks these asserts.
                Assert.Equal("1734sc-IE2CH:dtmSpecific DD-Vers.:58-24-1-1;**DEVICE_TYPE::10;**PRODUCT_NAME::1734sc-IE2CH;**", session.Descriptor["ScanningInfo"]);
                Assert.Equal("1034,3082,1040,1041,1031,1033,1036,2052", session.Descriptor["SupportedLanguagesAsString"]);
                Assert.Equal("dtmSpecific", session.Descriptor["ClassificationAsString"]);
            }
        }
    }
}
