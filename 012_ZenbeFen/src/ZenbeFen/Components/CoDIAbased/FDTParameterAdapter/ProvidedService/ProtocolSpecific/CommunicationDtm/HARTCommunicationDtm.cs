namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.CommunicationDtm
{
    /// <summary>
    /// The parameters of a HART communication DTM: the same bus information as a HART device, the
    /// slave address.
    /// </summary>
    public class HARTCommunicationDtm : HART
    {
        public HARTCommunicationDtm()
        {
        }
    }
}
