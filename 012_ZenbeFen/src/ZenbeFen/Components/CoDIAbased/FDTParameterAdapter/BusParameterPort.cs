/*
 * Implements a port that registers with its main FDTParameterAdapter when activated and
 * deregisters when deactivated, each time before the base port's own activation or deactivation
 * runs. It also answers a services initialization request, but only after the main port has
 * started its dynamic services. All three operations follow the same pattern. An entry method
 * wraps a proxy in a SequenceFunction and hands it to CoRoutine.ExecuteSequence, and the proxy
 * forwards to an implementation. The implementation is a resumable step machine: ExecutionPosition
 * 0 runs the first step and may suspend awaiting one response, position 1 runs the closing step,
 * and any other position throws.
 */
using System;
using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;
using CoDIA.Services.Application.DataAccess.BaseSubscriptionService;
using CoDIA.Services.Application.DataAccess.DataAccessService;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{
	/// <summary>
	/// A user application port.
	/// </summary>
	[ProvidedService(typeof(IBaseSubscriptionServer), typeof(IBaseSubscriptionClient))]
	[PortDefinition("PORT_BUSPARAMETER", "BusParameterPort")]
	[ProvidedService(typeof(IDataAccessServer), typeof(IDataAccessClient))]
	public class BusParameterPort : DirectDataAccessProviderPortBase
	{
		public BusParameterPort()
			: base(false)
		{
		}

		/// <summary>
		/// Null when MainPort is not an FDTParameterAdapter, in which case the sequences below fail
		/// at their first call on Main.
		/// </summary>
		FDTParameterAdapter Main
		{ get { return MainPort as FDTParameterAdapter; } }

		/// <summary>
		/// A null context starts a fresh sequence, while a disposed context is rejected because its
		/// execution has already ended and cannot be restarted.
		/// </summary>
		protected void Sequence_StartDynamicServices(SequenceContext context)
		{
			SequenceFunction sequenceFunction = new SequenceFunction(Sequence_StartDynamicServices_Proxy_cd71b1e1);
			if ((context == null)) { context = new SequenceContext(); }
			if (context.IsDisposed())
			{
				throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
			}
			// CoRoutine.ExecuteSequence runs the delegate stored here, which reaches the
			// implementation through the proxy; this sequence takes no arguments.
			context.ContextInformation.SequenceFunction = sequenceFunction;
			object[] sequenceArgs = new object[0];
			CoRoutine.ExecuteSequence(context, sequenceArgs);
		}

		[SequenceImplementationFound()]
		void Sequence_StartDynamicServices_Proxy_cd71b1e1(SequenceContext context)
		{
			object[] localArgs = context.SequenceParameters;

			Sequence_StartDynamicServices_Impl_cd71b1e1(context);
		}

		void Sequence_StartDynamicServices_Impl_cd71b1e1(SequenceContext context)
		{
			// ExecutionPosition selects the step: below 0 the sequence was never started, 0 runs
			// the first step, 1 resumes after the awaited response, and above 1 means it has
			// already finished.
			if ((context.ExecutionPosition < 0))
			{
				throw new ExecutionNotStartedException();
			}
			context.ExecutionState = SequenceContext.SequenceExecutionState.Started;
			if (context.ExecutionPosition != 1)
			{
				if (context.ExecutionPosition > 1)
				{
					throw new ExecutionFinishedException();
				}

				// start the dynamic services of the main port
				Main.Sequence_StartDynamicServices(new SequenceContext(context));
				// The main port's sequence runs with a context built from this one. If
				// WaitForResponse(1) reports a pending response, the method returns; a later
				// re-entry at position 1 skips straight to sending the initialization response.
				context.Yield();
				if (context.WaitForResponse(1))
				{
					return;
				}
				// No wait is pending, so execution continues to the closing step within this same
				// call.
				context.BreakAfterYield = true;
			}

			// answer the services initialization request
			InitializeServicesResponse();
			context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
		}

		/// <summary>
		/// No setup is needed here; the work happens in the sequences started by activation and by
		/// the services request.
		/// </summary>
		protected override void Initialize()
		{
		}

		protected override void Sequence_ActivatePort(SequenceContext context)
		{
			SequenceFunction sequenceFunction = new SequenceFunction(Sequence_ActivatePort_Proxy_0cf71040);
			if ((context == null)) { context = new SequenceContext(); }
			if (context.IsDisposed())
			{
				throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
			}
			context.ContextInformation.SequenceFunction = sequenceFunction;
			object[] sequenceArgs = new object[0];
			CoRoutine.ExecuteSequence(context, sequenceArgs);
		}

		[SequenceImplementationFound()]
		void Sequence_ActivatePort_Proxy_0cf71040(SequenceContext context)
		{
			object[] localArgs = context.SequenceParameters;

			Sequence_ActivatePort_Impl_0cf71040(context);
		}

		void Sequence_ActivatePort_Impl_0cf71040(SequenceContext context)
		{
			if ((context.ExecutionPosition < 0))
			{
				throw new ExecutionNotStartedException();
			}
			context.ExecutionState = SequenceContext.SequenceExecutionState.Started;
			if (context.ExecutionPosition != 1)
			{
				if (context.ExecutionPosition > 1)
				{
					throw new ExecutionFinishedException();
				}

				// register this port with the main port and activate
				Main.AddPort(this);
				// Base activation runs in a child context after this port has been added to Main,
				// so the main port already knows the port while the base activation runs.
				base.Sequence_ActivatePort(context.NewChild());
				context.Yield();
				if (context.WaitForResponse(1))
				{
					return;
				}
				context.BreakAfterYield = true;
			}

			context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
		}

		protected override void Sequence_DeactivatePort(SequenceContext context)
		{
			SequenceFunction sequenceFunction = new SequenceFunction(Sequence_DeactivatePort_Proxy_e775a012);
			if ((context == null)) { context = new SequenceContext(); }
			if (context.IsDisposed())
			{
				throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
			}
			context.ContextInformation.SequenceFunction = sequenceFunction;
			object[] sequenceArgs = new object[0];
			CoRoutine.ExecuteSequence(context, sequenceArgs);
		}

		[SequenceImplementationFound()]
		void Sequence_DeactivatePort_Proxy_e775a012(SequenceContext context)
		{
			object[] localArgs = context.SequenceParameters;

			Sequence_DeactivatePort_Impl_e775a012(context);
		}

		void Sequence_DeactivatePort_Impl_e775a012(SequenceContext context)
		{
			if ((context.ExecutionPosition < 0))
			{
				throw new ExecutionNotStartedException();
			}
			context.ExecutionState = SequenceContext.SequenceExecutionState.Started;
			if (context.ExecutionPosition != 1)
			{
				if (context.ExecutionPosition > 1)
				{
					throw new ExecutionFinishedException();
				}

				// deregister this port with the main port and deactivate
				Main.RemovePort(this);
				// Removal from Main happens before the base deactivation runs in its child
				// context; a re-entry at position 1 only marks the sequence finished.
				base.Sequence_DeactivatePort(context.NewChild());
				context.Yield();
				if (context.WaitForResponse(1))
				{
					return;
				}
				context.BreakAfterYield = true;
			}

			context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
		}

		/// <summary>
		/// Passing null makes the entry method create a new context, so each request starts a fresh
		/// dynamic-services sequence.
		/// </summary>
		protected override void InitializeServicesRequest(RequiredServices requiredServices)
		{
			Sequence_StartDynamicServices(null);
		}
	}
}
