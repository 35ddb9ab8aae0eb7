// Stand-in for the user-interaction services of the CoDIA DTM framework (function execution,
// messaging), which comes with the FDT frame application and is not to be had here.
using System;
using System.Collections;
using CoDIA.BasicDataTypes;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.AbstractService;
using CoDIA.Services.Application.UserInteraction.MessagingService;

namespace CoDIA.Services.Application.UserInteraction.FunctionExecutionService
{
    /// <summary>
    /// One running function, as its server hands it out.
    /// </summary>
    [Serializable]
    public abstract partial class FunctionInstanceHandle
    {
        /// <summary>
        /// The cancelable flag is dropped in this stub, so a handle holds no record of whether its
        /// function can be cancelled, unlike the framework's handle.
        /// </summary>
        protected FunctionInstanceHandle(bool cancelable)
        {
        }

        protected virtual void OnGetHashData(ArrayList customHashFields)
        {
        }
    }

    public abstract partial class FunctionResult
    {
        /// <summary>
        /// The hasData flag is dropped in this stub, so a result holds no record of whether it
        /// carries data, unlike the framework's result.
        /// </summary>
        protected FunctionResult(bool hasData)
        {
        }

        protected virtual void OnGetHashData(ArrayList customHashFields)
        {
        }
    }

    public partial class FunctionIdentifier
    {
        public FunctionIdentifier(string functionName)
        {
            FunctionName = functionName;
        }

        public string FunctionName { get; private set; }
    }

    /// <summary>
    /// The parameter text a function is called with.
    /// </summary>
    public partial class FunctionParameters
    {
        private readonly string _text;

        public FunctionParameters(string text)
        {
            _text = text;
        }

        public override string ToString()
        {
            return _text;
        }
    }

    [Serializable]
    public partial class FunctionNotFoundException : CoDIAException
    {
        public FunctionNotFoundException(string message) : base(message)
        {
        }
    }

    public partial interface IFunctionExecutionServer
    {
        void InvokeFunctionRequest(int requestId, FunctionIdentifier functionIdentifier);
        void InvokeFunctionRequest(int requestId, FunctionIdentifier functionIdentifier, FunctionParameters parameters);
        void CancelRequest(int requestId, FunctionInstanceHandle functionHandle);
    }

    public partial interface IFunctionExecutionClient : IAbstractClient
    {
        void InvokeFunctionResponse(int requestId, CoDIAException result, FunctionInstanceHandle functionHandle);
        void ProgressNotification(FunctionInstanceHandle functionHandle, LocalizedStringValue text, int percent);
        void FunctionFinishedNotification(CoDIAException result, FunctionInstanceHandle functionHandle, FunctionResult functionResult);
        void CancelResponse(int requestId, CoDIAException result, FunctionInstanceHandle functionHandle);
    }
}

namespace CoDIA.Services.Application.UserInteraction.MessagingService
{
    public partial interface IMessagingServer
    {
        void ShowErrorMessageRequest(int requestId, LocalizedStringValue title, LocalizedStringValue text);
    }

    public partial interface IMessagingClient : IAbstractClient
    {
        void ShowErrorMessageResponse(int requestId, CoDIAException result);
    }
}

namespace CoDIA.Extension.Services.Implementation.UserInteraction.MessagingService
{
    /// <summary>
    /// Messaging client of a port: each answer resumes the sequence that showed the message.
    /// </summary>
    public partial class MessagingClient : IMessagingClient
    {
        public void ShowErrorMessageResponse(int requestId, CoDIAException result)
        {
            CoRoutine.ContinueSequence(requestId, result);
        }
    }
}
