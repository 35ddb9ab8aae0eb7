/*
 * Serves function execution requests from a client and answers on that same client through a fixed
 * sequence of callbacks. A request names a function, and the factory turns that name into a
 * function object. An unknown name gets a single error response with no handle. A known name gets
 * a success response carrying a fresh handle, then a zero progress notification. The function then
 * runs synchronously on the calling thread, with the parameters parsed first in the overload that
 * has them. Last comes a finish notification with a new result. Each request builds its own
 * function instance, so no function state is shared between requests.
 */
using ZenbeFen.Components.CoDIAbased.FunctionHandling.Interfaces;
using CoDIA.BasicDataTypes;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.Application.UserInteraction.FunctionExecutionService;
using CoDIA.Services.Implementation;

namespace ZenbeFen.Components.CoDIAbased.FunctionHandling
{
    internal class FunctionExecutionServer : ServiceBase, IFunctionExecutionServer
    {
        #region Fields

        /// <summary>
        /// Receives every response and notification; it is set once at construction and used for
        /// all requests.
        /// </summary>
        private readonly IFunctionExecutionClient _serviceClient;
        private readonly DTMFunctionFactory _functionFactory;

        #endregion

        #region Construction

        public FunctionExecutionServer(IFunctionExecutionClient serviceClient)
        {
            _serviceClient = serviceClient;
            _functionFactory = new DTMFunctionFactory();
        }

        #endregion

        #region IFunctionExecutionServer Member

        public void InvokeFunctionRequest(
            int requestId,
            FunctionIdentifier functionIdentifier)
        {
            IDTMFunction function = _functionFactory.CreateFunction(functionIdentifier.FunctionName);
            if (function == null)
            {
                // The error goes in place of a success code with a null handle, and no progress or
                // finish notification follows.
                _serviceClient.InvokeFunctionResponse(
                    requestId,
                    new FunctionNotFoundException("Unknown function name: " + functionIdentifier.FunctionName),
                    null);
            }
            else
            {
                // A new handle is made for each accepted request, so concurrent requests are told
                // apart by handle.
                FunctionHashHandle functionHandle = new FunctionHashHandle();
                // The handle reaches the client before any notification that refers to it.
                _serviceClient.InvokeFunctionResponse(
                    requestId,
                    CoDIAException.Success,
                    functionHandle);

                // Progress starts at 0 with no message, before the function has run.
                _serviceClient.ProgressNotification(
                    functionHandle,
                    (LocalizedStringValue) null,
                    0);

                function.Execute();

                // This is reached only when Execute returns; an exception from it would propagate
                // before the client is told the function finished.
                _serviceClient.FunctionFinishedNotification(
                    CoDIAException.Success,
                    functionHandle,
                    new DTMFunctionResult());
            }
        }

        public void InvokeFunctionRequest(
            int requestId,
            FunctionIdentifier functionIdentifier,
            FunctionParameters parameters)
        {
            IDTMFunction function = _functionFactory.CreateFunction(functionIdentifier.FunctionName);
            if (function == null)
            {
                _serviceClient.InvokeFunctionResponse(
                    requestId,
                    new FunctionNotFoundException("Unknown function name: " + functionIdentifier.FunctionName),
                    null);
            }
            else
            {
                FunctionHashHandle functionHandle = new FunctionHashHandle();
                _serviceClient.InvokeFunctionResponse(
                    requestId,
                    CoDIAException.Success,
                    functionHandle);

                _serviceClient.ProgressNotification(
                    functionHandle,
                    (LocalizedStringValue) null,
                    0);

                // Parse runs before Execute so a supplied help file path replaces the default; an
                // empty string keeps the default.
                function.Parse(parameters.ToString());
                function.Execute();

                _serviceClient.FunctionFinishedNotification(
                    CoDIAException.Success,
                    functionHandle,
                    new DTMFunctionResult());
            }
        }

        public void CancelRequest(
            int requestId,
            FunctionInstanceHandle functionHandle)
        {
            // The response acknowledges with success and echoes the given handle; no function
            // state is touched.
            _serviceClient.CancelResponse(requestId, CoDIAException.Success, functionHandle);
        }

        #endregion
    }
}
