/*
 * Keeps the data-access and base-subscription servers of the dynamic required services, opening
 * and releasing them through coroutine sequences that move a four-state flag between Closed,
 * Opening, Opened and Closing. Each sequence Impl is re-entered when a waited response arrives,
 * and ExecutionPosition tells it where to resume. Starting waits for a running release to finish,
 * then fetches the services. A timed release counts down in one-second delays before releasing, so
 * the last bus parameter port going away does not close the connection at once. A framework
 * release-ports request cuts the countdown short and is answered with success once the state is
 * Closed.
 */
using System;
using System.Collections;

using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Infrastructure.Logging;
using CoDIA.Services.Implementation.Clients.Application.DataAccess.BaseSubscriptionService;

using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Application.DataAccess.BaseSubscriptionService;
using CoDIA.Services.Infrastructure.Base.TimerService;
using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{
	public partial class FDTParameterAdapter
		{
		/// <summary>
		/// True while a timed countdown runs; it keeps a second timed release from starting another
		/// countdown and keeps untimed releases from closing during it.
		/// </summary>
		private bool _waitForTimeout;
		/// <summary>
		/// Created only when a start finds a release in progress; the release wakes it after
		/// closing.
		/// </summary>
		private SequenceWaitEvent _WaitClosing;

		/// <summary>
		/// Set to 15 at the end of every start and lowered once per elapsed one-second delay, so 15
		/// gives roughly 15 seconds before a timed release; a start during the countdown resets it
		/// and pushes the release back.
		/// </summary>
		private int _DynamicRequiredServicesTimeout;
		private enum eDynamicServicesState
			{
			Closed, Opening, Opened, Closing
			};
		private eDynamicServicesState _DynamicRequiredServicesConnected;
		private IDataAccessServer _DataAccess;
		private IBaseSubscriptionServer _BaseSubscription;

		public string Configuration
			{
			get
				{
				// "always" opens the services during initialization, "never" makes starting do
				// nothing but reset the countdown, and other values open them only when a start is
				// requested.
				return this.ModuleConfig[@"DataConnection"] as string;
				}
			}

		public IDataAccessServer DataAccess
			{
			get
				{
				return _DataAccess;
				}
			}

		public IBaseSubscriptionServer BaseSubscription
			{
			get
				{
				return _BaseSubscription;
				}
			}

		private readonly BaseSubscriptionClient _BaseSubscriptionClient = new BaseSubscriptionClient();

		public BaseSubscriptionClient BaseSubscriptionClient
			{
			get
				{
				return _BaseSubscriptionClient;
				}
			}

		public bool HasConnection
			{
			get
				{
				// True from a successful start until the services are released.
				return !(DataAccess == null);
				}
			}

		[CoDIA.Infrastructure.AsynchronousExecution.Sequence()]
		private void Sequence_InitializeDynamicServices(CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context)
			{
			if (context == null)
				{
				context = new SequenceContext();
				}
			context.ContextInformation.SequenceFunction = Sequence_InitializeDynamicServices_Impl;
			CoRoutine.ExecuteSequence(context);
			}

		private void Sequence_InitializeDynamicServices_Impl(CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context)
			{
			// Only the first entry with "always" starts the services; the resumed run at position
			// 1 falls through to the response.
			if (context.ExecutionPosition == 0 && Configuration == "always")
				{
				Sequence_StartDynamicServices(new SequenceContext(context) /* context */);
				context.Yield();
				if (context.WaitForResponse(1))
					{
					return;
					}
				}
			this.InitializeServicesResponse();
			}

		[CoDIA.Infrastructure.AsynchronousExecution.Sequence()]
		internal void Sequence_StartDynamicServices(CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context)
			{
			if (context == null)
				{
				context = new SequenceContext();
				}
			context.ContextInformation.SequenceFunction = Sequence_StartDynamicServices_Impl;
			CoRoutine.ExecuteSequence(context);
			}

		/// <summary>
		/// Position 1 resumes after the wait for a running release, position 2 after the services
		/// were connected.
		/// </summary>
		private void Sequence_StartDynamicServices_Impl(CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context)
			{
			RequiredServices requiredServices = null;
			int position = context.ExecutionPosition;
			if (Configuration != "never")
				{
				// A start arriving while the release is still running waits on _WaitClosing until
				// that release signals it.
				if (position == 0 && _DynamicRequiredServicesConnected == eDynamicServicesState.Closing)
					{
					if (_WaitClosing == null)
						{
						_WaitClosing = new SequenceWaitEvent();
						}
					_WaitClosing.Sequence_WaitOne(context.NewChild());
					context.Yield();
					if (context.WaitForResponse(1))
						{
						return;
						}
					position = 1;
					}
				if (position == 1)
					{
					// Clearing _WaitClosing means the next release will not think a start is still
					// waiting.
					_WaitClosing = null;
					_DynamicRequiredServicesConnected = eDynamicServicesState.Closed;
					}
				// The position check keeps a resumed run from opening twice; in Opening or Opened
				// nothing is opened here.
				if (position != 2 && _DynamicRequiredServicesConnected == eDynamicServicesState.Closed)
					{
					_DynamicRequiredServicesConnected = eDynamicServicesState.Opening;
					Sequence_GetDynamicServices(new SequenceContext(context) /* context */);
					context.Yield();
					if (context.WaitForResponse(2))
						{
						return;
						}
					position = 2;
					}
				if (position == 2)
					{
					// The child result carries the RequiredServices, and both servers sit under
					// the "DataAccessPort" alias named in the class's DynamicRequiredService
					// attributes.
					requiredServices = context.ExecutionResult.Result.ToObject() as RequiredServices;
					_DataAccess = requiredServices.GetService("DataAccessPort", typeof(IDataAccessServer)) as IDataAccessServer;
					_BaseSubscription = requiredServices.GetService("DataAccessPort", typeof(IBaseSubscriptionServer)) as IBaseSubscriptionServer;
					_DynamicRequiredServicesConnected = eDynamicServicesState.Opened;
					}
				}
			_DynamicRequiredServicesTimeout = 15;
			}

		[CoDIA.Infrastructure.AsynchronousExecution.Sequence()]
		internal void Sequence_StopDynamicServices(CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context, bool useTimeout)
			{
			 // The given context is not used; a new top-level release sequence is run.
			 Sequence_ReleaseDynamicServices(null, useTimeout);
			}

		/// <summary>
		/// Holds a framework release-ports request that is still unanswered;
		/// UndefinedRequestIdentifier means none.
		/// </summary>
		int _releaseDynamicServicesId = CoRoutine.UndefinedRequestIdentifier;
		[CoDIA.Infrastructure.AsynchronousExecution.Sequence()]
		private void Sequence_ReleaseDynamicServices(CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context, bool useTimeout)
			{
			if (context == null)
				{
				context = new SequenceContext();
				}
			context.ContextInformation.SequenceFunction = Sequence_ReleaseDynamicServices_Proxy;
			// useTimeout travels with the context and comes back to the Proxy as
			// SequenceParameters[0].
			CoRoutine.ExecuteSequence(context, useTimeout);
			}

		private void Sequence_ReleaseDynamicServices_Proxy(CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context)
			{
			Sequence_ReleaseDynamicServices_Impl(context, (bool)context.SequenceParameters[0]);
			}

		/// <summary>
		/// Position 1 resumes after a one-second delay of the countdown, position 2 after the
		/// services were released.
		/// </summary>
		private void Sequence_ReleaseDynamicServices_Impl(CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context, bool useTimeout)
			{
			bool recalledOldRequest = false;
			int position = context.ExecutionPosition;
			// The countdown starts on a first timed call when none is running, and continues when
			// a delay answer resumes at position 1.
			if (position == 1 || (position == 0 && useTimeout && !_waitForTimeout))
				{
				if (position == 0)
					{
					_waitForTimeout = true;
					}
				else
					{
					_DynamicRequiredServicesTimeout--;
					}
				// The loop also stops as soon as a framework release request is pending, since
				// that request sets the countdown to zero.
				while (_DynamicRequiredServicesTimeout > 0 && _releaseDynamicServicesId == CoRoutine.UndefinedRequestIdentifier)
					{
					((ITimerServer)ApplicationServer).DelayRequest(context.RequestIdentifier, ModuleName, new TimeSpan(0, 0, 1));
					context.Yield();
					if (context.WaitForResponse(1))
						{
						return;
						}
					_DynamicRequiredServicesTimeout--;
					}
				_waitForTimeout = false;
				}
			// A release is skipped here while a countdown is pending, which leaves the closing to
			// the sequence that is counting down.
			if (position != 2 && _DynamicRequiredServicesConnected == eDynamicServicesState.Opened && !_waitForTimeout)
				{
				_DynamicRequiredServicesConnected = eDynamicServicesState.Closing;
				base.Sequence_ReleaseDynamicServices(context.NewChild());
				context.Yield();
				if (context.WaitForResponse(2))
					{
					return;
					}
				position = 2;
				}
			if (position == 2)
				{
				_DataAccess = null;
				_BaseSubscription = null;
				_DynamicRequiredServicesConnected = eDynamicServicesState.Closed;
				// When a start is waiting on the close, it is woken and the framework answer is
				// not sent on this pass.
				if (_WaitClosing != null)
					{
					recalledOldRequest = true;
					_WaitClosing.ContinueWaitingSequences();
					}
				}
			if (_DynamicRequiredServicesConnected == eDynamicServicesState.Closed && !recalledOldRequest)
				{
				if (_releaseDynamicServicesId != CoRoutine.UndefinedRequestIdentifier)
					{
					StatemachineContribution.ModuleReleasePortsResponse(_releaseDynamicServicesId, CoDIAException.Success);
					_releaseDynamicServicesId = CoRoutine.UndefinedRequestIdentifier;
					}
				}
			}

		private void ReleaseDynamicServicesRequest(int id)
			{
			_releaseDynamicServicesId = id;
			// Zero ends any running countdown at its next resume, and the untimed call closes at
			// once unless a countdown is still pending.
			_DynamicRequiredServicesTimeout = 0;
			Sequence_StopDynamicServices(null, false);
			}

		System.Collections.ArrayList _BusParameterPorts = new System.Collections.ArrayList();
		internal void AddPort(BusParameterPort port)
			{
			_BusParameterPorts.Add(port);
			}

		internal void RemovePort(BusParameterPort port)
			{
			_BusParameterPorts.Remove(port);
			// When the last bus parameter port is gone, the services are released after the delay.
			if (_BusParameterPorts.Count == 0)
				{
				// This release is timed, so a port added again during the countdown keeps the open
				// services.
				Sequence_StopDynamicServices(null, true);
				}
			}
		}
}
