/*
 * Tests the rules below the jobs, mostly through InitializeFor and through sessions made with
 * JobTests.Session, and in a few cases directly on library classes such as the FF H1 mapper and
 * the member group write. Time-based tests drive the session's Timer with Advance, so the delay of
 * the device model services is tested without waiting. Two private classes supply the device side:
 * TagMember, a member with a fixed value, and RefusingDevice, which answers writes with an error.
 * Each test gets its own host and output through the constructor.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using CoDIA.BasicDataTypes;
using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.Application.DataAccess;
using CoDIA.Services.Application.DataAccess.BaseSubscriptionService;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Extension.Fdt.Application.DataAccess.FdtChannelParameterService;
using CoDIA.Services.Extension.Fdt.Topology;
using DtmHost;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Basics.DataAccessUserContainer;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.FFH1;
using Xunit;

namespace FDTParameterAdapter.Tests
{
    /// <summary>
    /// The rules the jobs rest on: the protocol choice, the configuration errors, the bus
    /// information of each protocol, the data access answers, and the opening and release of
    /// the device model's services.
    /// </summary>
    public class RuleTests
    {
        private readonly StringWriter _output = new StringWriter();
        private readonly FrameHost _host;

        public RuleTests()
        {
            _host = new FrameHost(_output);
        }

        [Theory]
        [InlineData("DeviceDtm", "MasterSlaveBus.busAddress", "MasterSlaveBus")]
        [InlineData("DeviceDtm", "HART", "SlaveAddress")]
        [InlineData("DeviceDtm", "SlaveAddress.slaveAddress", "SlaveAddress")]
        [InlineData("DeviceDtm", "CDI", "CDIAddress")]
        [InlineData("DeviceDtm", "FF", "ListOfH1NmaVfds")]
        [InlineData("DeviceDtm", "AMI", "AMIDevice")]
        [InlineData("DeviceDtm", "ModbusTCP", "Schema ModbusTCP")]
        [InlineData("DeviceDtm", "ModbusSerial", "Schema ModbusSerial")]
        [InlineData("DeviceDtm", "CIP", "CIPNode")]
        [InlineData("DeviceDtm", "FLEX", "FLEXNode")]
        [InlineData("CommunicationDtm", "HART", "SlaveAddress")]
        public void Each_bus_address_chooses_its_protocol(string dtmKind, string busAddress, string busInformation)
        {
            // InitializeFor returns the name of the bus information it chooses, or a schema name
            // for the Modbus kinds; a communication DTM with HART gets the same SlaveAddress as a
            // device DTM.
            Assert.Equal(busInformation, FdtParameterAdapterSession.InitializeFor(_host, dtmKind, busAddress, JobTests.EdsFile));
        }

        /// <summary>
        /// The known values differ by kind: the communication DTM list leaves out CIP, so CIP fails
        /// there like an unknown value, while PB is refused outright.
        /// </summary>
        [Theory]
        [InlineData("DeviceDtm", "Interbus", true, "unknown value for ModuleConfig BusAddress := Interbus\nknown values are 'Profibus', 'PB', 'HART', 'FoundationFieldbus', 'FF', 'CDI', 'AMI', 'ModbusTCP', 'ModbusSerial', 'CIP', 'FLEX'")]
        [InlineData("DeviceDtm", null, true, "unset ModuleConfig: BusAddress\nknown values are 'Profibus', 'PB', 'HART', 'FoundationFieldbus', 'FF', 'CDI', 'AMI', 'ModbusTCP', 'ModbusSerial', 'CIP', 'FLEX'")]
        [InlineData("CommunicationDtm", "CIP", true, "unknown value for ModuleConfig BusAddress := CIP\nknown values are 'Profibus', 'PB', 'HART', 'FoundationFieldbus', 'FF', 'CDI', 'AMI', 'ModbusTCP', 'ModbusSerial', 'FLEX'")]
        [InlineData("CommunicationDtm", "PB", true, "PB communication DTMs are not supported")]
        [InlineData("Tool", "HART", true, "unknown value for ModuleConfig DtmKind := Tool\nknown values are 'CommunicationDtm', 'DeviceDtm'.")]
        [InlineData("DeviceDtm", "CIP", false, "please define \"EDSFile\"")]
        public void Initialize_refuses_a_configuration_it_does_not_know(string dtmKind, string busAddress, bool edsFile, string error)
        {
            // The null EDS case is tried with CIP, whose error asks for the file.
            string result = FdtParameterAdapterSession.InitializeFor(_host, dtmKind, busAddress, edsFile ? JobTests.EdsFile : null);
            // Only the start and the end are checked, so any text the session adds between the
            // prefix and the message is allowed.
            Assert.StartsWith("error: ", result);
            Assert.EndsWith(error, result);
        }

        [Theory]
        [InlineData("Profibus", "//MasterSlaveBus/@busAddress", "12")]
        [InlineData("CDI", "//CDIAddress/@address", "3")]
        [InlineData("AMI", "//*[local-name()='AMINodeID']/@nodeIdentifier", "node-7")]
        [InlineData("ModbusTCP", "//*[local-name()='ModbusTCP']/@tcpAddress", "10.0.0.9")]
        [InlineData("FLEX", "//*[local-name()='ExtendedIdentifier']/@extendedIdentifier", "5")]
        [InlineData("CIP", "//*[local-name()='ExtendedIdentifier']/@extendedIdentifier", "10.0.0.5")]
        public void Bus_information_written_is_read_back(string busAddress, string attribute, string value)
        {
            // never keeps the device model services closed, as the last tests show.
            using (FdtParameterAdapterSession session = JobTests.Session(_host, busAddress, "never"))
            {
                XmlDocument bus = new XmlDocument();
                bus.LoadXml(session.ReadFdtParameter("FDTBusInformation"));
                // The attribute is set through XPath on the document that was read, so the rest of
                // the bus information goes back as it was; local-name() matches elements whatever
                // their namespace.
                bus.SelectSingleNode(attribute).Value = value;
                Assert.True(session.WriteFdtParameter("FDTBusInformation", bus.OuterXml).IsSuccess());
                bus.LoadXml(session.ReadFdtParameter("FDTBusInformation"));
                Assert.Equal(value, bus.SelectSingleNode(attribute).Value);
            }
        }

        /// <summary>
        /// The result of a write, which must end within a few seconds.
        /// </summary>
        private static CoDIAException Within(Func<CoDIAException> write)
        {
            // The write runs on the thread pool, so a write that never answers fails this test
            // after 10 s instead of stalling the run; task.Result then only reads a finished task.
            Task<CoDIAException> task = Task.Run(write);
            Assert.True(task.Wait(TimeSpan.FromSeconds(10)), "the write did not end");
            return task.Result;
        }

        [Fact]
        public void HART_bus_information_without_a_slave_address_is_refused_and_keeps_the_address()
        {
            using (FdtParameterAdapterSession session = JobTests.Session(_host, "HART", "never"))
            {
                // Address 7 is set first so the refused writes can be seen to leave it in place.
                Assert.True(session.WriteFdtParameter("FDTBusInformation", "<BusInformation><SlaveAddress slaveAddress=\"7\"/></BusInformation>").IsSuccess());
                // A MasterSlaveBus element carries no slave address, and the write comes back as
                // an error result rather than as a throw.
                Assert.IsType<CannotWriteDataObjectException>(session.WriteFdtParameter("FDTBusInformation", "<BusInformation><MasterSlaveBus busAddress=\"9\"/></BusInformation>"));
                // The empty bus information is wrapped in Within, which bounds the time it may
                // take to answer.
                Assert.IsType<CannotWriteDataObjectException>(Within(() => session.WriteFdtParameter("FDTBusInformation", "<BusInformation/>")));
                Assert.Contains("slaveAddress=\"7\"", session.ReadFdtParameter("FDTBusInformation"));
                // Refused writes must still release the dataset lock.
                Assert.False(session.DataSynchronization.Locked);
            }
        }

        [Fact]
        public void Empty_elements_in_the_exported_variables_write_nothing()
        {
            using (FdtParameterAdapterSession session = JobTests.Session(_host, "HART"))
            {
                // The tag Value has no Variant, the slot number is 3 (the value the device
                // documents in JobTests), and the bit variable is empty, so no value differs from
                // the device model and nothing is written.
                string variables = "<Variables xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">"
                    + "<Variable><Value fdt:nodeId=\"Parameters.DeviceTag\"/></Variable>"
                    + "<Variable><Value fdt:nodeId=\"Parameters.SlotNumber\"><Variant><NumberData number=\"3\"/></Variant></Value></Variable>"
                    + "<Variable><Value fdt:nodeId=\"Parameters.DeviceType\"><Variant><BitEnumeratorVariable><BitVariable/></BitEnumeratorVariable></Variant></Value></Variable>"
                    + "</Variables>";
                // The write must succeed, and end in time, even with elements that carry no value.
                Assert.True(Within(() => session.WriteFdtParameter("FDTExportedVariables", variables)).IsSuccess());
                Assert.DoesNotContain("device model write", _output.ToString());
            }
        }

        [Fact]
        public void FF_H1_access_rights_read_back_as_written()
        {
            ListOfH1NmaVfds management = new ListOfH1NmaVfds();
            // True and false are set on two fields so that a default of either value could not
            // pass both asserts.
            management.H1NmaVfd[0].SMIB.AddressAssignment.PdTag.readAccess = true;
            management.H1NmaVfd[0].SMIB.AddressAssignment.DeviceId.readAccess = false;
            Mapper mapper = new Mapper();
            // Serialize and then Deserialize through one Mapper give back the structure, from
            // which the address assignment is read.
            AddressAssignment read = mapper.Deserialize(mapper.Serialize(management)).H1NmaVfd[0].SMIB.AddressAssignment;
            Assert.True(read.PdTag.readAccess);
            Assert.False(read.DeviceId.readAccess);
        }

        [Fact]
        public void Without_device_data_the_exported_variables_are_empty_and_their_write_reaches_nothing()
        {
            using (FdtParameterAdapterSession session = JobTests.Session(_host, "HART", "never"))
            {
                // With never there is no device data: the exported variables read as an empty
                // string, and a write still reports success while nothing reaches the device
                // model.
                Assert.Equal(string.Empty, session.ReadFdtParameter("FDTExportedVariables"));
                Assert.True(session.WriteFdtParameter("FDTExportedVariables", "<Variables><Variable><Value fdt:nodeId=\"Parameters.DeviceTag\" xmlns:fdt=\"x\"><Variant><StringData string=\"X\"/></Variant></Value></Variable></Variables>").IsSuccess());
                Assert.DoesNotContain("device model write", _output.ToString());
            }
        }

        [Fact]
        public void Unknown_parameters_and_a_locked_dataset_are_refused()
        {
            using (FdtParameterAdapterSession session = JobTests.Session(_host, "HART", "never"))
            {
                // An unknown name fails differently on each path: the read throws, while the write
                // returns the exception as its result.
                Assert.Throws<CannotReadDataObjectException>(() => session.ReadFdtParameter("FDTSomething"));
                Assert.IsType<CannotWriteDataObjectException>(session.WriteFdtParameter("FDTSomething", "x"));
                // The failed write must not leave the dataset locked.
                Assert.False(session.DataSynchronization.Locked);

                // A second client locks the dataset through the session's data synchronization, so
                // the session's own write cannot take the lock.
                session.DataSynchronization.Connect(new CoDIA.Services.Implementation.Clients.Application.DataAccess.DataSynchronizationService.DataSynchronizationClient()).LockDatasetRequest(_host.NextRequestId());
                CoDIAException locked = session.WriteFdtParameter("FDTTag", "TIC-1");
                Assert.IsType<CannotWriteDataObjectException>(locked);
                // The reason is carried as the inner exception's message.
                Assert.Equal("Could not lock the Dataset -- write not possible", locked.InnerException.Message);
                // FDTTag was never written in this session, so it still reads empty after the
                // refused write.
                Assert.Equal(string.Empty, session.ReadFdtParameter("FDTTag"));
            }
        }

        /// <summary>
        /// A member named Parameters.DeviceTag whose value is always TIC-1 and which ignores any
        /// value assigned to it.
        /// </summary>
        private class TagMember : DataAccessMemberBase
        {
            public TagMember() : base("Parameters.DeviceTag") { }
            public override CoDIAValue BaseValue { get { return new StringValue("TIC-1"); } }
            public override void Assign(CoDIAValue val) { }
        }

        /// <summary>
        /// A device that refuses every write, at once or when told to answer.
        /// </summary>
        private class RefusingDevice : IDataAccessServer
        {
            /// <summary>
            /// AnswerAtOnce makes the answer come inside the write call; otherwise the test calls
            /// Answer after Sequence_Write returns.
            /// </summary>
            public bool AnswerAtOnce;
            /// <summary>
            /// Kept so that Answer can resume the sequence that waits on this request.
            /// </summary>
            public int RequestId;
            public void WriteDataObjectsRequest(int requestId, WriteRequestData[] writeRequestDatas)
            {
                RequestId = requestId;
                if (AnswerAtOnce)
                    Answer();
            }
            /// <summary>
            /// ContinueSequence resumes the sequence waiting on RequestId, with the given exception
            /// as the answer.
            /// </summary>
            public void Answer() { CoRoutine.ContinueSequence(RequestId, new CoDIAException("device refused")); }
            public void SetAccessModeRequest(int requestId, DataAccessMode accessMode) { }
            public void ReadDataObjectsRequest(int requestId, DataReference[] dataReferences) { }
            public void CommitRequest(int requestId) { }
            public void RollbackRequest(int requestId) { }
            public void FreezeRequest(int requestId) { }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void A_group_write_the_device_refuses_reports_the_failure(bool answerAtOnce)
        {
            // Both cases make Sequence_Write meet the refusal: once before it returns from sending
            // the write, and once after, when the test calls Answer.
            RefusingDevice device = new RefusingDevice { AnswerAtOnce = answerAtOnce };
            SequenceContext context = new SequenceContext();
            new DataAccessMemberGroupBase().Sequence_Write(context, device, new DataAccessMemberBase[] { new TagMember() });
            if (!answerAtOnce)
                device.Answer();
            // context receives the outcome, whose response code carries the device's exception as
            // InnerException.
            Assert.False(context.SequenceResult.ResponseCode.IsSuccess());
            Assert.Equal("device refused", context.SequenceResult.ResponseCode.InnerException.Message);
        }

        [Fact]
        public void Subscriptions_are_answered_with_an_error()
        {
            using (FdtParameterAdapterSession session = JobTests.Session(_host, "HART", "never"))
            {
                FdtClient client = new FdtClient();
                IBaseSubscriptionServer server = session.Connect<IBaseSubscriptionServer>(FdtParameterAdapterSession.PortFdtParameter, client);
                // A subscription is refused as an invalid reference, and publish and unsubscribe
                // of id 1 then find no subscription.
                server.SubscribeRequest(_host.NextRequestId(), new[] { new DataReference(new DataObjectReferenceValue("FDTTag"), 0) });
                Assert.IsType<InvalidDataReferenceException>(client.Result);
                server.PublishRequest(_host.NextRequestId(), 1);
                Assert.IsType<UnknownSubscriptionException>(client.Result);
                server.UnsubscribeRequest(_host.NextRequestId(), 1);
                Assert.IsType<UnknownSubscriptionException>(client.Result);
            }
        }

        /// <summary>
        /// For CIP, a get on an assembly missing from the EDS file names that assembly, and a set
        /// on a known one is refused as not implemented; HART and Profibus refuse a get.
        /// </summary>
        [Theory]
        [InlineData("CIP", "Assem9", false, "EDSAssembly not defined: Assem9")]
        [InlineData("CIP", "Assem1", true, "ChannelParameterService not implemented for CIP.")]
        [InlineData("HART", "Ch0", false, "ChannelParameterService not implemented for HART.")]
        [InlineData("Profibus", "Ch0", false, "ChannelParameterService not implemented for Profibus.")]
        public void Channel_parameter_requests_the_protocol_cannot_serve_are_refused(string busAddress, string channel, bool set, string error)
        {
            using (FdtParameterAdapterSession session = JobTests.Session(_host, busAddress, "never"))
            {
                FdtClient client = new FdtClient();
                IFdtChannelParameterServer server = session.Connect<IFdtChannelParameterServer>(FdtParameterAdapterSession.PortFdtParameter, client);
                // set picks the request type, with minimal FDT XML for a set.
                if (set)
                    server.SetChannelParameterRequest(_host.NextRequestId(), new DtmChannel { Identifier = channel }, new SetRequestParameter("<FDT/>"));
                else
                    server.GetChannelParameterRequest(_host.NextRequestId(), new DtmChannel { Identifier = channel }, new GetRequestParameter());
                Assert.IsType<InvalidParameterException>(client.Result);
                Assert.Equal(error, client.Result.Message);
            }
        }

        [Fact]
        public void FDT_parameter_port_takes_the_online_access_mode_only()
        {
            using (FdtParameterAdapterSession session = JobTests.Session(_host, "HART", "never"))
            {
                FdtClient client = new FdtClient();
                IDataAccessServer server = session.Connect<IDataAccessServer>(FdtParameterAdapterSession.PortFdtParameter, client);
                // Online is accepted and UseLowerProtocol is refused; the commit that follows is
                // also refused with InvalidAccessModeException.
                server.SetAccessModeRequest(_host.NextRequestId(), DataAccessMode.Online);
                Assert.True(client.Result.IsSuccess());
                server.SetAccessModeRequest(_host.NextRequestId(), DataAccessMode.UseLowerProtocol);
                Assert.IsType<InvalidAccessModeException>(client.Result);
                server.CommitRequest(_host.NextRequestId());
                Assert.IsType<InvalidAccessModeException>(client.Result);
            }
        }

        [Fact]
        public void Device_model_services_stay_closed_with_never()
        {
            using (FdtParameterAdapterSession session = JobTests.Session(_host, "HART", "never"))
                Assert.False(session.MainPort.DynamicServicesConnected);
        }

        [Fact]
        public void A_start_during_the_delay_prolongs_it()
        {
            using (FdtParameterAdapterSession session = JobTests.Session(_host, "HART", "onDemand"))
            {
                // Activating and then deactivating opens the bus parameter port and closes it,
                // which starts the delay before the services close.
                DirectDataAccessProviderPortBase port = (DirectDataAccessProviderPortBase)session.Port(FdtParameterAdapterSession.PortBusParameter);
                port.ActivatePort();
                port.DeactivatePort();
                // At 10 s into the delay the port's services start again. 10 s later they are
                // still connected, though 20 s have passed since the close, and 5 s more ends
                // them.
                session.Timer.Advance(TimeSpan.FromSeconds(10));
                port.InitializeServices(new RequiredServices());
                session.Timer.Advance(TimeSpan.FromSeconds(10));
                Assert.True(session.MainPort.DynamicServicesConnected);
                session.Timer.Advance(TimeSpan.FromSeconds(5));
                Assert.False(session.MainPort.DynamicServicesConnected);
            }
        }

        [Fact]
        public void A_release_ports_request_during_the_delay_ends_it_at_the_next_second_and_is_answered_once()
        {
            using (FdtParameterAdapterSession session = JobTests.Session(_host, "HART", "onDemand"))
            {
                DirectDataAccessProviderPortBase port = (DirectDataAccessProviderPortBase)session.Port(FdtParameterAdapterSession.PortBusParameter);
                port.ActivatePort();
                port.DeactivatePort();
                // Three seconds into the delay, ReleasePorts leaves the services connected until
                // the timer's next one-second step, which closes them.
                session.Timer.Advance(TimeSpan.FromSeconds(3));
                session.MainPort.StatemachineContribution.ReleasePorts(4711);
                Assert.True(session.MainPort.DynamicServicesConnected);
                session.Timer.Advance(TimeSpan.FromSeconds(1));
                Assert.False(session.MainPort.DynamicServicesConnected);
                // Advancing 20 s more lets the delay run past its end. Splitting on the answer
                // line and counting the pieces minus one shows that request 4711 was answered
                // once.
                session.Timer.Advance(TimeSpan.FromSeconds(20));
                Assert.Equal(1, _output.ToString().Split(new[] { "release ports #4711: success" }, StringSplitOptions.None).Length - 1);
            }
        }
    }
}
