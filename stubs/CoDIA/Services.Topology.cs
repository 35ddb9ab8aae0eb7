// Stand-in for the FDT topology services of the CoDIA DTM framework (topology events, access to
// child DTMs), which comes with the FDT frame application and is not to be had here.
using System;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.AbstractService;
using CoDIA.Services.Extension.Fdt.Topology;
using CoDIA.Services.Extension.Fdt.Topology.DtmAccessService;

namespace CoDIA.Services.Extension.Fdt.Topology
{
    /// <summary>
    /// A channel of the parent DTM that children hang on.
    /// </summary>
    public partial class DtmChannel
    {
    }

    /// <summary>
    /// A child DTM in the frame's project.
    /// </summary>
    public partial class DtmReference
    {
        public DtmReference(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }

    /// <summary>
    /// A running instance of a child DTM.
    /// </summary>
    public partial class DtmInstance
    {
        public DtmInstance(DtmReference reference)
        {
            Reference = reference;
        }

        public DtmReference Reference { get; private set; }
    }

    public partial class NestedCallHandle
    {
    }
}

namespace CoDIA.Services.Extension.Fdt.Topology.TopologyEventsService
{
    public partial interface ITopologyEventsServer
    {
        void AddChildDtmRequest(int requestId, NestedCallHandle nestedCallHandle, DtmChannel dtmChannel, DtmReference dtmReference);
        void ChildDtmParametersChangedRequest(int requestId, NestedCallHandle nestedCallHandle, DtmReference dtmReference);
        void RemoveChildDtmRequest(int requestId, NestedCallHandle nestedCallHandle, DtmChannel dtmChannel, DtmReference dtmReference);
        void ValidateAddChildDtmRequest(int requestId, NestedCallHandle nestedCallHandle, DtmChannel dtmChannel, DtmReference dtmReference);
        void ValidateRemoveChildDtmRequest(int requestId, NestedCallHandle nestedCallHandle, DtmChannel dtmChannel, DtmReference dtmReference);
    }

    public partial interface ITopologyEventsClient : IAbstractClient
    {
        void AddChildDtmResponse(int requestId, CoDIAException result);
        void ChildDtmParametersChangedResponse(int requestId, CoDIAException result);
        void RemoveChildDtmResponse(int requestId, CoDIAException result);
        void ValidateAddChildDtmResponse(int requestId, CoDIAException result);
        void ValidateRemoveChildDtmResponse(int requestId, CoDIAException result);
    }

    [Serializable]
    public partial class CannotAddDtmException : CoDIAException
    {
        public CannotAddDtmException(string message) : base(message)
        {
        }
    }
}

namespace CoDIA.Services.Extension.Fdt.Topology.DtmAccessService
{
    public partial interface IDtmAccessServer
    {
        void AllocateDtmInstanceRequest(int requestId, NestedCallHandle nestedCallHandle, DtmReference dtmReference);
        void GetDtmParametersRequest(int requestId, NestedCallHandle nestedCallHandle, DtmInstance dtmInstance, string format);
        void ReleaseDtmInstanceRequest(int requestId, NestedCallHandle nestedCallHandle, DtmInstance dtmInstance);
    }

    public partial interface IDtmAccessClient : IAbstractClient
    {
        void AllocateDtmInstanceResponse(int requestId, CoDIAException result, DtmInstance dtmInstance);
        void GetDtmParametersResponse(int requestId, CoDIAException result, string fdtDtmParametersDocument);
        void ReleaseDtmInstanceResponse(int requestId, CoDIAException result);
    }
}

namespace CoDIA.Services.Implementation.Clients.Extension.Fdt.Topology.DtmAccessService
{
    /// <summary>
    /// DTM access client of a port: each answer resumes the sequence that asked, with the answer
    /// as its result.
    /// </summary>
    public partial class DtmAccessClient : IDtmAccessClient
    {
        public void AllocateDtmInstanceResponse(int requestId, CoDIAException result, DtmInstance dtmInstance)
        {
            CoRoutine.ContinueSequence(requestId, new DtmAccessClientData.AllocateDtmInstanceResponse(result, dtmInstance));
        }

        public void GetDtmParametersResponse(int requestId, CoDIAException result, string fdtDtmParametersDocument)
        {
            CoRoutine.ContinueSequence(requestId, new DtmAccessClientData.GetDtmParametersResponse(result, fdtDtmParametersDocument));
        }

        public void ReleaseDtmInstanceResponse(int requestId, CoDIAException result)
        {
            CoRoutine.ContinueSequence(requestId, result);
        }
    }

    public static partial class DtmAccessClientData
    {
        public partial class AllocateDtmInstanceResponse : SequenceResponse
        {
            public AllocateDtmInstanceResponse(CoDIAException result, DtmInstance dtmInstance)
                : base(result, new object[] { dtmInstance })
            {
                DtmInstance = dtmInstance;
            }

            public DtmInstance DtmInstance { get; private set; }
        }

        public partial class GetDtmParametersResponse : SequenceResponse
        {
            public GetDtmParametersResponse(CoDIAException result, string fdtDtmParametersDocument)
                : base(result, new object[] { fdtDtmParametersDocument })
            {
                FdtDtmParametersDocument = fdtDtmParametersDocument;
            }

            public string FdtDtmParametersDocument { get; private set; }
        }
    }
}
