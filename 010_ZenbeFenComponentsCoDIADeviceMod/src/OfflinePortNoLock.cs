using CoDIA.Extension.Frameworks.DeviceApplicationModules.BaseModules;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Services.Application.DataAccess.BaseSubscriptionService;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Application.DataAccess.DataSynchronizationService;

namespace ZenbeFen.Components.CoDIA.DeviceModel
{
    /// <summary>
    ///A PortBuilder usually provides a single "PortModule".
    /// 
    /// In this PortModule, you can implement any protocol specific program logic.
    /// In addition to these you can implement any device specific program logic that is not covered by the protocol go here.
    /// </summary>
    [PortDefinition("PORT_OFFLINENOLOCK", "OfflinePortNoLock")]
    [RequiredService("t_DtmBusinessObject", "PORT_DATASYNCHRONIZATION", "DataSync", typeof (IDataSynchronizationServer))]
    [ProvidedService(typeof(IDataAccessServer), typeof(IDataAccessClient))]
    [ProvidedService(typeof(IBaseSubscriptionServer), typeof(IBaseSubscriptionClient))]
    public class OfflinePortNoLock : DataAccessServerOfflinePortBase
    {
        /// <summary>
        /// Passes false to the offline port base, like the other ports in this module.
        /// </summary>
        public OfflinePortNoLock()
            : base(false)
        {
        }

        protected override void Initialize()
        {
        }

        /// <summary>
        /// The DataSync service comes from the RequiredService attribute, so nothing is requested
        /// here.
        /// </summary>
        protected override void InitializeServicesRequest(RequiredServices requiredServices)
        {
            InitializeServicesResponse();
        }
        #region activate
        /// <summary>
        /// This method contains the implementation of the ActivateOfflinePort() sequence.
        /// It is called via a co-routine-based algorithm.
        /// Sequences are synchronization points that must be implemented by the user.
        /// Inside a sequence any asynchronous services (e.g. GetValue) can be called.
        /// When the return values of these asynchronous functions are accessed inside the sequence, 
        /// the sequence is interrupted. This means that the return values are not already there. 
        /// As soon as the return values of your asynchronous functions are in place the sequence is restarted at this point. 
        /// In other words: the portion the sequence already traversed is executed only once - 
        /// it is not invoked when the response values are received (this is exactly the trick 
        /// to circumvent the keyword "await" which is lacking in .NET 3.5). "
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_ActivateOfflinePort_Impl_4bc5c8df(SequenceContext context)
        {
            // initialize (is called only once)
            if (context.ExecutionPosition < 0)
            {
                // A negative position means the co-routine never started this sequence, so running
                // it would be an error.
                throw new global::CoDIA.Infrastructure.AsynchronousExecution.Implementation.ExecutionNotStartedException();
            }

            // normal execution
            context.ExecutionState = SequenceContext.SequenceExecutionState.Running;

            // execute the handler at the current position
            if (context.ExecutionPosition == 0)
            {
            }


            // finish
            if (context.ExecutionPosition > 0)
            {
                // Only position 0 exists; any later position means the sequence has already run to
                // its end.
                throw new global::CoDIA.Infrastructure.AsynchronousExecution.Implementation.ExecutionFinishedException();
            } // end if
            else
            {
                // The sequence makes no asynchronous calls, so it completes in one pass at
                // position 0.
                context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
            } // end if else
        }

        /// <summary>
        /// The co-routine engine calls this proxy, and the proxy forwards to the implementation;
        /// the sequence takes no parameters.
        /// </summary>
        [global::CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound()]
        [SynchronousExecutionAllowed()]
        private void Sequence_ActivateOfflinePort_Proxy_4bc5c8df(SequenceContext context)
        {
            // unpack parameters according to the declaration 
            object[] param = context.SequenceParameters;
            Sequence_ActivateOfflinePort_Impl_4bc5c8df(context);
        }

        /// <summary>
        /// Activating the offline port needs no work of its own, but it still runs through the
        /// co-routine so that callers see the usual sequence life cycle.
        /// </summary>
        protected override void Sequence_ActivateOfflinePort(SequenceContext context)
        {
            // initialize members

            var func = new global::CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceFunction(this.Sequence_ActivateOfflinePort_Proxy_4bc5c8df);

            // create a context object if not yet existing
            if (context == null)
            {
                // A null context starts a fresh run.
                context = new SequenceContext();
            } // end if

            // exceptions
            if (context.IsDisposed())
            {
                // A disposed context belongs to a finished run and cannot be reused; callers have
                // to pass a new context or null.
                throw new System.ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            } // end if

            // store in context object
            context.ContextInformation.SequenceFunction = func;

            // pack parameters
            object[] param = new object[] {
                    };

            // here the co-routine magic starts
            global::CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context, param);
        }
        #endregion

        #region deactivate
        /// <summary>
        /// This method contains the implementation of the DeactivateOfflinePort() sequence.
        /// It is called via a co-routine-based algorithm.
        /// Sequences are synchronization points that must be implemented by the user.
        /// Inside a sequence any asynchronous services (e.g. GetValue) can be called.
        /// When the return values of these asynchronous functions are accessed inside the sequence, 
        /// the sequence is interrupted. This means that the return values are not already there. 
        /// As soon as the return values of your asynchronous functions are in place the sequence is restarted at this point. 
        /// In other words: the portion the sequence already traversed is executed only once - 
        /// it is not invoked when the response values are received (this is exactly the trick 
        /// to circumvent the keyword "await" which is lacking in .NET 3.5). "
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_DeactivateOfflinePort_Impl_60f079b7(SequenceContext context)
        {

            // initialize (is called only once)
            if (context.ExecutionPosition < 0)
            {
                // Same start check as in the activate sequence.
                throw new global::CoDIA.Infrastructure.AsynchronousExecution.Implementation.ExecutionNotStartedException();
            }

            // normal execution
            context.ExecutionState = SequenceContext.SequenceExecutionState.Running;

            // execute the handler at the current position
            if (context.ExecutionPosition == 0)
            {
            }


            // finish
            if (context.ExecutionPosition > 0)
            {
                // Position 0 is the only step, so any later position means the sequence has
                // finished.
                throw new global::CoDIA.Infrastructure.AsynchronousExecution.Implementation.ExecutionFinishedException();
            } // end if
            else
            {
                context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
            } // end if else
        }

        /// <summary>
        /// The co-routine engine runs this proxy, which forwards to the implementation and takes no
        /// parameters.
        /// </summary>
        [global::CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound()]
        [SynchronousExecutionAllowed()]
        private void Sequence_DeactivateOfflinePort_Proxy_60f079b7(SequenceContext context)
        {
            // unpack parameters according to the declaration 
            object[] param = context.SequenceParameters;
            Sequence_DeactivateOfflinePort_Impl_60f079b7(context);
        }

        /// <summary>
        /// Deactivation follows the same empty sequence pattern as activation.
        /// </summary>
        protected override void Sequence_DeactivateOfflinePort(SequenceContext context)
        {
            // initialize members

            var func = new global::CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceFunction(this.Sequence_DeactivateOfflinePort_Proxy_60f079b7);

            // create a context object if not yet existing
            if (context == null)
            {
                // A null context starts a fresh run.
                context = new SequenceContext();
            } // end if

            // exceptions
            if (context.IsDisposed())
            {
                // A finished, disposed context cannot be restarted.
                throw new System.ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            } // end if

            // store in context object
            context.ContextInformation.SequenceFunction = func;

            // pack parameters
            object[] param = new object[] {
                    };

            // here the co-routine magic starts
            global::CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context, param);
        }
        #endregion
    }
}
