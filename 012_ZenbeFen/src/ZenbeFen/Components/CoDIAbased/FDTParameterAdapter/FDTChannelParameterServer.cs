/*
 * Serves get and set of channel parameters for an FDT port. Each request runs the adapter's
 * protocol-specific sequence as a child of a fresh SequenceContext. When that child has answered,
 * it passes the response code, and for a get the returned parameters, to the client under the
 * caller's request id. The client and adapter references are shared by all requests until
 * DisposeService clears them.
 */
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Services.Extension.Fdt.Application.DataAccess.FdtChannelParameterService;
using CoDIA.Services.Extension.Fdt.Topology;
using CoDIA.Services.Implementation;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{
    /// <summary>
    /// Channel parameter service of the FDT parameter port: each request runs the channel
    /// parameter sequence of the protocol and answers the client with its result.
    /// </summary>
    public class FDTChannelParameterServer : ServiceBase, IFdtChannelParameterServer
    {
        private IFdtChannelParameterClient _Client;
        private FDTParameterAdapter _Main;
        private FDTParameterPort _Port;

        public FDTChannelParameterServer(IFdtChannelParameterClient client, FDTParameterAdapter main, FDTParameterPort port)
        {
            _Client = client;
            _Main = main;
            _Port = port;
        }

        public void GetChannelParameterRequest(int requestId, DtmChannel channel, GetRequestParameter parameter)
        {
            SequenceContext context = new SequenceContext();
            context.ContextInformation.SequenceFunction = delegate(SequenceContext c)
            {
                // On the first pass the child sequence is started; if WaitForResponse says the one
                // response is still due, the function returns. The reply below then reads the
                // child's result from ExecutionResult.
                if (c.ExecutionPosition == 0)
                {
                    _Main._ProtocolSpecific.Sequence_GetChannelParameterRequest(c.NewChild(), _Main, channel, parameter);
                    c.Yield();
                    if (c.WaitForResponse(1))
                    {
                        return;
                    }
                }
                // The as cast gives null when the result is not a GetResponseParameter, and the
                // client then gets the response code with a null parameter.
                _Client.GetChannelParameterResponse(requestId, c.ExecutionResult.Result.ResponseCode, c.ExecutionResult.Result.ToObject() as GetResponseParameter);
            };
            CoRoutine.ExecuteSequence(context);
        }

        public void SetChannelParameterRequest(int requestId, DtmChannel channel, SetRequestParameter parameter)
        {
            SequenceContext context = new SequenceContext();
            context.ContextInformation.SequenceFunction = delegate(SequenceContext c)
            {
                if (c.ExecutionPosition == 0)
                {
                    _Main._ProtocolSpecific.Sequence_SetChannelParameterRequest(c.NewChild(), _Main, channel, parameter);
                    c.Yield();
                    if (c.WaitForResponse(1))
                    {
                        return;
                    }
                }
                _Client.SetChannelParameterResponse(requestId, c.ExecutionResult.Result.ResponseCode);
            };
            CoRoutine.ExecuteSequence(context);
        }

        protected override void DisposeService()
        {
            base.DisposeService();
            _Client = null;
            _Main = null;
            _Port = null;
        }
    }
}
