// Stand-in for the sequence runtime of the CoDIA DTM framework, which comes with the FDT frame
// application and is not to be had here. A sequence is a resumable method: it sends a request,
// yields, and is entered again at a later position when ContinueSequence hands it the response.
// Saved locals live on the context between the entries.
using System;
using System.Collections.Generic;
using System.Threading;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;
using CoDIA.Infrastructure.Exceptions;

namespace CoDIA.Infrastructure.AsynchronousExecution
{
    /// <summary>
    /// One run of a sequence: its request identifier, the position it is entered at, its
    /// parameters, the saved locals and the last response.
    /// </summary>
    public partial class SequenceContext
    {
        public enum SequenceExecutionState
        {
            Unknown,
            Running,
            Executing,
            Finished,
            FinishingSynchronously,
            Started,
            InProgress,
            Resumed,
            EXECUTING,
            FINISHED,
            processingimplementation,
            endOfExecution
        }

        private readonly List<object> _savedObjects = new List<object>();
        private bool _disposed;

        public SequenceContext()
        {
            ExecutionPosition = -1;
            ContextInformation = new SequenceContextInformation();
            ExecutionResult = new ExecutionResult(new SequenceResponse(CoDIAException.Success, new object[0]));
        }

        public int RequestIdentifier { get; internal set; }

        public int ExecutionPosition { get; internal set; }

        public SequenceExecutionState ExecutionState { get; set; }

        public bool BreakAfterYield { get; set; }

        public object[] SequenceParameters { get; internal set; }

        public SequenceContextInformation ContextInformation { get; private set; }

        public ExecutionResult ExecutionResult { get; internal set; }

        /// <summary>
        /// What the sequence reported through SetSequenceResult, or null.
        /// </summary>
        public SequenceResponse SequenceResult { get; private set; }

        internal bool IsExecuting { get; set; }

        internal bool IsWaiting { get; set; }

        internal bool ResponseArrived { get; set; }

        /// <summary>
        /// Marks where the sequence gives way to its response. A response that arrives while the
        /// sequence runs is put into ExecutionResult at once.
        /// </summary>
        public void Yield()
        {
        }

        /// <summary>
        /// False when the response has already arrived, so the sequence goes on in the same pass;
        /// true when it must return and wait, to be entered again at nextPosition.
        /// </summary>
        public bool WaitForResponse(int nextPosition)
        {
            ExecutionPosition = nextPosition;
            if (ResponseArrived)
            {
                ResponseArrived = false;
                return false;
            }
            IsWaiting = true;
            return true;
        }

        public void PushObject(object value)
        {
            _savedObjects.Add(value);
        }

        public object PopObject()
        {
            object value = _savedObjects[_savedObjects.Count - 1];
            _savedObjects.RemoveAt(_savedObjects.Count - 1);
            return value;
        }

        /// <summary>
        /// The saved locals in the order they were pushed.
        /// </summary>
        public object[] PeekObjects()
        {
            return _savedObjects.ToArray();
        }

        public void SetSequenceResult(CoDIAException result, object[] values)
        {
            SequenceResult = new SequenceResponse(result, values);
        }

        public bool IsDisposed()
        {
            return _disposed;
        }

        internal void Dispose()
        {
            _disposed = true;
            _savedObjects.Clear();
        }
    }

    public partial class SequenceContextInformation
    {
        public SequenceFunction SequenceFunction { get; set; }

        public SequenceDiagnosticThread DiagnosticThread { get; set; }
    }

    public partial class ExecutionResult
    {
        public ExecutionResult(SequenceResponse result)
        {
            Result = result;
        }

        public SequenceResponse Result { get; private set; }

        public bool IsSuccessful()
        {
            return Result.IsSuccessful();
        }
    }

    /// <summary>
    /// A response handed to a sequence: the result code and the values that came after it.
    /// </summary>
    public partial class SequenceResponse
    {
        public SequenceResponse(CoDIAException responseCode, object[] responseParameters)
        {
            ResponseCode = responseCode;
            ResponseParameters = responseParameters;
        }

        public CoDIAException ResponseCode { get; private set; }

        public object[] ResponseParameters { get; private set; }

        public bool IsSuccessful()
        {
            return ResponseCode != null && ResponseCode.IsSuccess();
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public partial class SynchronousExecutionAllowedAttribute : Attribute
    {
    }

    /// <summary>
    /// Runs sequences and resumes them. A sequence that returns without waiting is finished, and
    /// its context is disposed.
    /// </summary>
    public static partial class CoRoutine
    {
        private static readonly Dictionary<int, SequenceContext> Contexts = new Dictionary<int, SequenceContext>();
        private static int _lastRequestIdentifier;

        public static void ExecuteSequence(SequenceContext context, params object[] sequenceParameters)
        {
            context.RequestIdentifier = Interlocked.Increment(ref _lastRequestIdentifier);
            context.SequenceParameters = sequenceParameters;
            context.ExecutionPosition = 0;
            Contexts[context.RequestIdentifier] = context;
            Run(context);
        }

        /// <summary>
        /// Resumes a sequence with success and no values, as a queue does when its turn comes.
        /// </summary>
        public static void ContinueSequence(int requestIdentifier)
        {
            ContinueSequence(requestIdentifier, new SequenceResponse(CoDIAException.Success, new object[0]));
        }

        public static void ContinueSequence(int requestIdentifier, CoDIAException result, params object[] responseParameters)
        {
            ContinueSequence(requestIdentifier, new SequenceResponse(result, responseParameters));
        }

        /// <summary>
        /// Hands the response to the sequence of that request identifier. A sequence that is still
        /// running takes it at its next WaitForResponse; a waiting one is entered again. A response
        /// that no sequence waits for is dropped.
        /// </summary>
        public static void ContinueSequence(int requestIdentifier, SequenceResponse response)
        {
            SequenceContext context;
            if (!Contexts.TryGetValue(requestIdentifier, out context))
                return;
            context.ExecutionResult = new ExecutionResult(response);
            if (context.IsExecuting)
                context.ResponseArrived = true;
            else
                Run(context);
        }

        private static void Run(SequenceContext context)
        {
            context.IsExecuting = true;
            context.IsWaiting = false;
            try
            {
                context.ContextInformation.SequenceFunction(context);
            }
            catch
            {
                context.IsWaiting = false;
                throw;
            }
            finally
            {
                context.IsExecuting = false;
                if (!context.IsWaiting)
                {
                    Contexts.Remove(context.RequestIdentifier);
                    context.Dispose();
                }
            }
            SequenceFinished(context);
        }

        static partial void SequenceFinished(SequenceContext context);

        public static partial class Diagnostic
        {
            public static partial class AutomaticBreakpoints
            {
                /// <summary>
                /// True when a breakpoint is set at the sequence's position; none can be set here.
                /// </summary>
                public static bool ProcessAtomaticBreak(SequenceContext context)
                {
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// Debugging aid of the runtime that steps a sequence on a thread of its own. It is switched
    /// off here (AreDiagThreadsEnabled is false), so none is ever created.
    /// </summary>
    public partial class SequenceDiagnosticThread
    {
        public SequenceDiagnosticThread(string name, SequenceFunction function, SequenceContext context)
        {
            throw new NotSupportedException("Sequence diagnostics are switched off.");
        }

        public static bool AreDiagThreadsEnabled
        {
            get { return false; }
        }

        public bool IsDiagThreadContext { get; private set; }

        public bool GoOn { get; private set; }

        public object TempLocals { get; set; }

        public void Start()
        {
        }

        public void DiagThreadReady()
        {
        }

        public WaitHandle GetWaitEvent()
        {
            return null;
        }

        public void GotoNextYield()
        {
        }

        public void Close()
        {
        }
    }
}

namespace CoDIA.Infrastructure.AsynchronousExecution.Implementation
{
    public delegate void SequenceFunction(SequenceContext context);

    [AttributeUsage(AttributeTargets.Method)]
    public partial class SequenceImplementationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public partial class SequenceImplementationFoundAttribute : Attribute
    {
    }

    [Serializable]
    public partial class ExecutionNotStartedException : Exception
    {
        public ExecutionNotStartedException() : base("The sequence was not started.")
        {
        }
    }

    [Serializable]
    public partial class ExecutionFinishedException : Exception
    {
        public ExecutionFinishedException() : base("The sequence has already finished.")
        {
        }
    }
}
