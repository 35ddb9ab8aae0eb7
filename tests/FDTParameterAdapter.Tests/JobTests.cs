/*
 * Runs each job of the adapter against a FrameHost whose output goes to a StringWriter, and
 * asserts on that captured text as well as on return values. Session builds a device DTM session
 * from a bus address, the EDS file and a data connection mode, with a GatewayDevice as its device
 * model. Tests read and write named FDT parameters through the session, or connect a client to one
 * of its ports and check the client's result right after each request returns. Sessions are
 * disposed by using blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using CoDIA.BasicDataTypes;
using CoDIA.Services.Application.DataAccess;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Extension.Fdt.Application.DataAccess.FdtChannelParameterService;
using CoDIA.Services.Extension.Fdt.Topology;
using DtmHost;
using Xunit;

// The sequence runtime keeps its sequences in one table for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FDTParameterAdapter.Tests
{
    /// <summary>
    /// Each job of the FDT parameter adapter as the host program runs it, with the device model
    /// of the gateway DTM beside it.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Shared with RuleTests and resolved from the test binaries' folder, so it does not depend
        /// on the current directory.
        /// </summary>
        public static readonly string EdsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fdt-device.eds");

        private readonly StringWriter _output = new StringWriter();
        private readonly FrameHost _host;

        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own output and host.
        /// </summary>
        public JobTests()
        {
            _host = new FrameHost(_output);
        }

        internal static FdtParameterAdapterSession Session(FrameHost host, string busAddress, string dataConnection = "always")
        {
            // dataConnection is passed through unchanged; the tests use always, onDemand and never
            // to control whether the device model services connect.
            return new FdtParameterAdapterSession(host, FdtParameterAdapterSession.Configuration(FdtParameterAdapterSession.DeviceDtm, busAddress, EdsFile, dataConnection), new GatewayDevice());
        }

        [Fact]
        public void Initialize_chooses_the_protocol_of_the_bus_address()
        {
            new FdtParameterAdapterDtm().Register(_host);
            // The run still ends with 0 although the Interbus configuration reports an error,
            // which appears only in the output.
            Assert.Equal(0, _host.Run(new[] { "fdt-init" }));
            Assert.Contains("DeviceDtm PB: MasterSlaveBus" + Environment.NewLine, _output.ToString());
            Assert.Contains("DeviceDtm Interbus: error: FDTParameterAdapter: unknown value for ModuleConfig BusAddress := Interbus", _output.ToString());
        }

        [Fact]
        public void FDT_parameter_port_writes_and_reads_tag_and_bus_information()
        {
            using (FdtParameterAdapterSession session = Session(_host, "HART"))
            {
                Assert.True(session.WriteFdtParameter("FDTTag", "TIC-4711").IsSuccess());
                Assert.Equal("TIC-4711", session.ReadFdtParameter("FDTTag"));
                Assert.True(session.WriteFdtParameter("FDTBusInformation", "<BusInformation><SlaveAddress slaveAddress=\"7\"/></BusInformation>").IsSuccess());
                Assert.Contains("slaveAddress=\"7\"", session.ReadFdtParameter("FDTBusInformation"));
                // Locks counts the times the lock was taken: two successful writes give 2, and
                // Locked is false once both are done.
                Assert.Equal(2, session.DataSynchronization.Locks);
                Assert.False(session.DataSynchronization.Locked);
            }
        }

        [Fact]
        public void FDT_parameter_port_documents_the_exported_variables_and_writes_back_only_changed_values()
        {
            using (FdtParameterAdapterSession session = Session(_host, "HART"))
            {
                XmlDocument documentation = new XmlDocument();
                documentation.LoadXml(session.ReadFdtParameter("FDTExportedVariables"));
                XmlElement tag = (XmlElement)documentation.SelectSingleNode("//Value[@*[local-name()='nodeId']='Parameters.DeviceTag']/Variant/StringData");
                Assert.StartsWith("FMP5x", tag.GetAttribute("string"));
                Assert.NotNull(documentation.SelectSingleNode("//Value[@*[local-name()='nodeId']='Parameters.SlotNumber']/Variant/NumberData[@number='3']"));

                // Written back unchanged, the variables cause no device write; after one attribute
                // changes, exactly one write line appears, for that variable.
                Assert.True(session.WriteFdtParameter("FDTExportedVariables", documentation.OuterXml).IsSuccess());
                Assert.DoesNotContain("device model write", _output.ToString());

                tag.SetAttribute("string", "FDT-TAG");
                Assert.True(session.WriteFdtParameter("FDTExportedVariables", documentation.OuterXml).IsSuccess());
                Assert.Equal(new[] { "  offline device model write: Parameters.DeviceTag = FDT-TAG" }, _output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Where(l => l.Contains("device model write")));
                // The transaction-finished line must be the last thing printed.
                Assert.EndsWith("FDT parameter dataset: transaction finished" + Environment.NewLine, _output.ToString());
                Assert.Equal("FDT-TAG", session.DeviceModel.MainPort.Tag.Value);
            }
        }

        [Fact]
        public void FDT_parameter_port_gives_the_process_channels()
        {
            using (FdtParameterAdapterSession session = Session(_host, "CIP"))
                Assert.Equal("Assem1 Assem2", session.ReadFdtParameter("ProcessChannelIdentifiers"));
        }

        [Fact]
        public void Bus_parameter_port_reads_and_writes_the_dataset_directly()
        {
            using (FdtParameterAdapterSession session = Session(_host, "HART"))
            {
                session.WriteFdtParameter("FDTTag", "TIC-4711");
                FdtClient client = new FdtClient();
                // Connect returns the port's server and routes its answers to client, whose Result
                // and Read are read straight after each request.
                IDataAccessServer server = session.Connect<IDataAccessServer>(FdtParameterAdapterSession.PortBusParameter, client);
                server.WriteDataObjectsRequest(_host.NextRequestId(), new[] { new WriteRequestData(new DataObjectReferenceValue("BusParameters.Address"), 0, new NumberValue(9u)) });
                Assert.True(client.Result.IsSuccess());
                server.ReadDataObjectsRequest(_host.NextRequestId(), new[] { new DataReference(new DataObjectReferenceValue("FDTTag"), 0), new DataReference(new DataObjectReferenceValue("BusParameters.Address"), 1) });
                Assert.Equal("TIC-4711", client.Read[0].Value.ToXmlString());
                Assert.Equal("9", client.Read[1].Value.ToXmlString());
                // Address 9, written on the bus parameter port, shows up in the bus information
                // read through the FDT parameter port, so both ports work on one dataset.
                Assert.Contains("slaveAddress=\"9\"", session.ReadFdtParameter("FDTBusInformation"));
            }
        }

        [Fact]
        public void Documentation_ports_document_a_menu_of_the_device_model()
        {
            using (FdtParameterAdapterSession session = Session(_host, "HART"))
            {
                // Documentation reports for both the online and the offline documentation ports,
                // and the output holds the nodeIds of the menu's variables.
                Assert.True(session.Documentation("Parameters"));
                string output = _output.ToString();
                Assert.Contains("PORT_ONLINEDOCUMENTATION: success", output);
                Assert.Contains("PORT_OFFLINEDOCUMENTATION: success", output);
                Assert.Contains("fdt:nodeId=\"Parameters.DeviceType\"", output);
            }
        }

        [Fact]
        public void Device_model_services_open_with_the_bus_parameter_port_and_close_after_the_delay()
        {
            using (FdtParameterAdapterSession session = Session(_host, "HART", "onDemand"))
            {
                // With onDemand the services open with the bus parameter port, and the output
                // shows them still connected 14 s after the port closed.
                Assert.True(session.DynamicServices());
                Assert.Contains("port closed 14 s ago, device model services: True", _output.ToString());
            }
        }

        [Fact]
        public void Channel_parameters_and_FF_H1_data_serialise_and_read_back()
        {
            using (FdtParameterAdapterSession session = Session(_host, "CIP"))
            {
                FdtClient client = new FdtClient();
                session.Connect<IFdtChannelParameterServer>(FdtParameterAdapterSession.PortFdtParameter, client)
                    .GetChannelParameterRequest(_host.NextRequestId(), new DtmChannel { Identifier = "Assem1" }, new GetRequestParameter());
                // The channel XML from the CIP request is read back with the CIP schema's mapper,
                // giving the tag, id and two members of Assem1.
                var fdt = ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.CIPChannelParameterSchemaContainer.FDT.Mapper.Deserialize(client.Channel.Xml);
                Assert.Equal("Assem1", fdt.FDTChannel.tag);
                Assert.Equal("Input Data", fdt.FDTChannel.id);
                Assert.Equal(2, fdt.FDTChannel.AssemblyMembers.Length);
            }
            using (FdtParameterAdapterSession session = Session(_host, "FF"))
            {
                // Replace changes nothing unless the read XML holds an empty tag attribute; the
                // last assert checks that the new tag was kept.
                string bus = session.ReadFdtParameter("FDTBusInformation").Replace("tag=\"\"", "tag=\"FF-TAG\"");
                Assert.True(session.WriteFdtParameter("FDTBusInformation", bus).IsSuccess());
                Assert.Contains("tag=\"FF-TAG\"", session.ReadFdtParameter("FDTBusInformation"));
            }
        }
    }
}
