using CoDIA.Frameworks.BasicDataObjects;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;
using CoDIA.Services.Extension.Fdt.Application.DataAccess.FdtChannelParameterService;
using CoDIA.Services.Extension.Fdt.Topology;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific
{
    /// <summary>
    /// The part of the FDT parameter adapter that depends on the bus protocol: the bus information
    /// document, the process channels and their parameters, and the container of the bus
    /// parameters in the dataset. Each sequence sets its result on the context it runs on.
    /// </summary>
    public interface IProtocolSpecifics
    {
        void Sequence_GetBusInformationXMLDocument(SequenceContext context, FDTParameterAdapter main);

        void Sequence_SetBusInformationXMLDocument(SequenceContext context, FDTParameterAdapter main, string xmlStr);

        void Sequence_GetProcessChannelIdentifiers(SequenceContext context, FDTParameterAdapter main);

        void Sequence_GetChannelParameterRequest(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, GetRequestParameter parameter);

        void Sequence_SetChannelParameterRequest(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, SetRequestParameter parameter);

        BasicDataObjectContainerBase GetDatasetContainer();
    }

    /// <summary>
    /// Starts a sequence that runs to its end in one pass on the given context, or on a new one
    /// when it is null.
    /// </summary>
    internal static class ProtocolSequence
    {
        internal static void Run(SequenceContext context, SequenceFunction sequence)
        {
            if (context == null)
            {
                context = new SequenceContext();
            }
            context.ContextInformation.SequenceFunction = sequence;
            CoRoutine.ExecuteSequence(context);
        }
    }
}
