// Stand-in for the parts of the CoDIA sequence runtime that the FDT parameter adapter calls: child
// sequences that hand their result to the parent, requests answered by several servers, events that
// sequences wait on, and the [Sequence] marker. The runtime comes with the FDT frame application
// and is not to be had here.
using System;
using System.Collections.Generic;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;
using CoDIA.Infrastructure.Exceptions;

namespace CoDIA.Infrastructure.AsynchronousExecution
{
    /// <summary>
    /// Marks a method written as a sequence.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public partial class SequenceAttribute : Attribute
    {
    }

    public partial class SequenceContext
    {
        /// <summary>
        /// A child context: the sequence run on it continues the parent with its result when it
        /// ends.
        /// </summary>
        public SequenceContext(SequenceContext parent) : this()
        {
            Parent = parent;
        }

        public SequenceContext Parent { get; private set; }

        public SequenceContext NewChild()
        {
            return new SequenceContext(this);
        }

        public void SetSequenceResult(CoDIAException result)
        {
            SetSequenceResult(result, new object[0]);
        }

        public void SetSequenceResult(CoDIAException result, object value)
        {
            SetSequenceResult(result, new object[] { value });
        }

        /// <summary>
        /// One request identifier for each of count servers; the sequence that yields on them is
        /// continued once all have answered, with their answers in ExecutionResult.MultipleResults.
        /// </summary>
        public AsyncRequestCollection CreateAsyncRequests(int count)
        {
            return new AsyncRequestCollection(this, count);
        }

        /// <summary>
        /// Marks where the sequence waits for all answers of the requests, which it or its child
        /// sequence created.
        /// </summary>
        public void Yield(AsyncRequestCollection requests)
        {
            if (requests.Owner != this && requests.Owner.Parent != this)
                throw new InvalidOperationException("The requests were created for another sequence.");
        }
    }

    public partial class ExecutionResult
    {
        public AsyncResultCollection MultipleResults
        {
            get { return Result.ToObject() as AsyncResultCollection; }
        }
    }

    public partial class SequenceResponse
    {
        /// <summary>
        /// The first value of the response, or null when it has none.
        /// </summary>
        public object ToObject()
        {
            return ResponseParameters == null || ResponseParameters.Length == 0 ? null : ResponseParameters[0];
        }

        public override string ToString()
        {
            object value = ToObject();
            return value == null ? null : value.ToString();
        }
    }

    public static partial class CoRoutine
    {
        public const int UndefinedRequestIdentifier = -1;

        /// <summary>
        /// A sequence on a child context that has ended continues its parent with its result.
        /// </summary>
        static partial void SequenceFinished(SequenceContext context)
        {
            if (context.IsDisposed() && context.Parent != null)
                ContinueSequence(context.Parent.RequestIdentifier, context.SequenceResult ?? new SequenceResponse(CoDIAException.Success, new object[0]));
        }

        /// <summary>
        /// Makes a context wait for the answer to a request identifier without running it first.
        /// </summary>
        internal static void Await(SequenceContext context, SequenceFunction onAnswer)
        {
            context.RequestIdentifier = System.Threading.Interlocked.Increment(ref _lastRequestIdentifier);
            context.ContextInformation.SequenceFunction = onAnswer;
            context.ExecutionPosition = 1;
            context.IsWaiting = true;
            Contexts[context.RequestIdentifier] = context;
        }
    }

    public partial class RequestIdentifierCollection
    {
        protected readonly int[] _identifiers;

        protected RequestIdentifierCollection(int count)
        {
            _identifiers = new int[count];
        }

        public int this[int index]
        {
            get { return _identifiers[index]; }
        }
    }

    /// <summary>
    /// The request identifiers of one sequence toward several servers. Each answer is kept at the
    /// index of its request; the last one continues the sequence.
    /// </summary>
    public partial class AsyncRequestCollection : RequestIdentifierCollection
    {
        private readonly AsyncResultCollection _results;
        private int _pending;

        internal AsyncRequestCollection(SequenceContext owner, int count) : base(count)
        {
            Owner = owner;
            _results = new AsyncResultCollection(count);
            _pending = count;
            for (int i = 0; i < count; i++)
            {
                int index = i;
                SequenceContext answer = new SequenceContext();
                CoRoutine.Await(answer, delegate(SequenceContext c) { Answered(index, c.ExecutionResult.Result); });
                _identifiers[i] = answer.RequestIdentifier;
            }
        }

        internal SequenceContext Owner { get; private set; }

        private void Answered(int index, SequenceResponse response)
        {
            _results[index] = response;
            if (--_pending == 0)
                CoRoutine.ContinueSequence(Owner.RequestIdentifier, CoDIAException.Success, _results);
        }
    }

    public partial class AsyncResultCollection
    {
        private readonly SequenceResponse[] _results;

        internal AsyncResultCollection(int count)
        {
            _results = new SequenceResponse[count];
        }

        public SequenceResponse this[int index]
        {
            get { return _results[index]; }
            internal set { _results[index] = value; }
        }
    }

    /// <summary>
    /// Sequences wait on it until ContinueWaitingSequences lets all of them go on.
    /// </summary>
    public partial class SequenceWaitEvent
    {
        private readonly List<SequenceContext> _waiting = new List<SequenceContext>();

        public void Sequence_WaitOne(SequenceContext context)
        {
            if (context == null)
                context = new SequenceContext();
            context.ContextInformation.SequenceFunction = delegate(SequenceContext c)
            {
                if (c.ExecutionPosition == 0 && c.WaitForResponse(1))
                    _waiting.Add(c);
            };
            CoRoutine.ExecuteSequence(context);
        }

        public void ContinueWaitingSequences()
        {
            SequenceContext[] waiting = _waiting.ToArray();
            _waiting.Clear();
            foreach (SequenceContext context in waiting)
                CoRoutine.ContinueSequence(context.RequestIdentifier);
        }
    }
}
