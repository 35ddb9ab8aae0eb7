using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.FFH1;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific
{
    /// <summary>
    /// Foundation Fieldbus H1: the bus information is the H1 management information of the
    /// device, with its node address and its physical device tag.
    /// </summary>
    public class FoundationFieldbus : BusAddressProtocol
    {
        public FoundationFieldbus()
            : base("FoundationFieldbus", null, null)
        {
        }

        protected override string GetBusInformation()
        {
            ListOfH1NmaVfds management = new ListOfH1NmaVfds();
            management.H1NmaVfd[0].nodeId = _datasetContainer.Address.Value;
            management.H1NmaVfd[0].SMIB.AddressAssignment.PdTag.tag = _datasetContainer.Tag.Value;
            return management.Mapper.Serialize(management);
        }

        protected override void SetBusInformation(string xmlStr)
        {
            H1NmaVfd device = new Mapper().Deserialize(xmlStr).H1NmaVfd[0];
            _datasetContainer.Address.Value = device.nodeId;
            _datasetContainer.Tag.Value = device.SMIB.AddressAssignment.PdTag.tag;
        }
    }
}
