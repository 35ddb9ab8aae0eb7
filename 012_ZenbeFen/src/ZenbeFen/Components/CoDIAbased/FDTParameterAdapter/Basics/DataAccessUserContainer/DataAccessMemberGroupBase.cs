using System;
using System.Collections;
using CoDIA.BasicDataTypes;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.Logging;
using CoDIA.Services.Application.DataAccess;
using CoDIA.Infrastructure.Exceptions;
using DataAccessService = CoDIA.Services.Application.DataAccess.DataAccessService;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Basics.DataAccessUserContainer {

  // 
  // Generator: This class is used by the CoDIA 2.0 user container generator.
  // 
  // === Data Access Group Base ============================================== =DIAMOND GENERATED SNIPPET
  // 
  // This class can be used to create groups of data access objects that can be assigned fast and easy with 
  // a method call. The generator create specialized classes that inherit from this class for such groups.
  // I.e. a data access object for the device with ID 0 can be manipulatoed with the object 
  // 'Address_0[<instance>]'. Where '<instance>' is the device instance number, if there are multiple instances 
  // of that device on the same bus. Manipulating the value referenced by the data access object representent by 
  // array access stays local, no data is send to a device. 
  // Function GetWriteRequestData(): this function gets an array of data access objects and creates an array 
  // containing the write request data. For use with write data access calls to bus data access services.
  // 
  /// <summary>
  /// DataAccessMemberGroupBase - Class Template for Basic Element Container
  /// </summary>    
  public class DataAccessMemberGroupBase {

    /// <summary>
    /// Builds write requests only for the members whose BaseValue is set; members with no value are
    /// skipped silently.
    /// </summary>
    public DataAccessService.WriteRequestData[] GetWriteRequestData( params DataAccessMemberBase[] selection ) {

      ArrayList requestValues = new ArrayList();
      DataAccessService.WriteRequestData[] requestData = null;
      foreach ( DataAccessMemberBase da in selection ) {
        if(da.BaseValue != null) // The da class maybe contains no data, where no write request can be generated. 
          requestValues.Add( da.GetWriteRequestData() );
        // The array is rebuilt on every pass, so requestData stays null only when the selection is
        // empty, and the Ensure below then fails.
        requestData = (DataAccessService.WriteRequestData[]) requestValues.ToArray( typeof( DataAccessService.WriteRequestData ) );
      }
      DbC.Ensure(this, requestData != null, "GetWriteRequestData() produced empty selection.");
      return requestData;
    }

    /// <summary>
    /// sequence: this method implements the synchronous writing of parameters for synchronous
    /// application sequence execution
    /// </summary>
    [SynchronousExecutionAllowed]
    void Sequence_Write_Impl_3222412e(SequenceContext context, DataAccessService.IDataAccessServer daServer, params DataAccessMemberBase[] writeValues) {
      CoDIAException exception = default(CoDIAException);
      string message = default(string);

      // A negative position means ExecutionSequence was never started for this context, so there
      // is nothing to resume.
      if (context.ExecutionPosition < 0) {
        throw new ExecutionNotStartedException();
      }
      context.ExecutionState = SequenceContext.SequenceExecutionState.Running;

      // On a resumed call, the saved locals come off the context stack in the reverse of the order
      // they were pushed.
      if(context.ExecutionPosition != 0) {
        // will be skipped the first time the sequence function is called
        message = (string)context.PopObject();
        int i = (int)context.PopObject();
        DataAccessService.WriteRequestData[] requestData = (DataAccessService.WriteRequestData[])context.PopObject();
        exception = (CoDIAException)context.PopObject();
      }

      // Position 0 is the first entry and position 1 is a resume after the response arrived. Any
      // higher value means the sequence already finished.
      if (context.ExecutionPosition != 1) {
        if (context.ExecutionPosition > 1) {
          throw new ExecutionFinishedException();
        }
        // initializations will be executed the first time the sequence function is called
        exception = CoDIAException.Success;

        // Unlike GetWriteRequestData(), this path has no null-value filter, so every member is
        // sent even if BaseValue is null.
        DataAccessService.WriteRequestData[] requestData = new DataAccessService.WriteRequestData[writeValues.Length];
        for(int i=0;i<writeValues.Length;i++) {
          requestData[i] = writeValues[i].GetWriteRequestData();
        }

        daServer.WriteDataObjectsRequest( context.RequestIdentifier, requestData );
        // yield until arrival of response
        context.Yield();

        // When no response is available yet, the locals are saved and the sequence returns, to be
        // entered again at position 1 when the response arrives.
        if (context.WaitForResponse(1)) {
          context.PushObject(exception);
          context.PushObject(requestData);
          context.PushObject(writeValues.Length);
          context.PushObject(message);
          return;
        }
        context.BreakAfterYield = true;
      }

      // resume here on arrival of response, in the same pass or at position 1
      if(!context.ExecutionResult.IsSuccessful()) {
        // error handling
        message = "Could not successfully write parameters.";
        // The failure is logged and also returned through the sequence result; no exception is
        // thrown to the caller.
        Log.Error(typeof(DataAccessContainerBase), message, context.ExecutionResult.Result.ResponseCode);
        exception = new CoDIAException(message,context.ExecutionResult.Result.ResponseCode);
      }

      // This is reached both on success and on error, so the context always ends Finished with a
      // result set.
      context.SetSequenceResult(exception);
      context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
    }

    [CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound]
    [CoDIA.Infrastructure.AsynchronousExecution.SynchronousExecutionAllowed]
    void Sequence_Write_Proxy_3222412e(SequenceContext context) {
      // The parameter order must match the ExecuteSequence call in Sequence_Write: the server
      // comes first, then the member array.
      Object[] parameters = context.SequenceParameters;
      Sequence_Write_Impl_3222412e(context, (DataAccessService.IDataAccessServer) parameters[0], (DataAccessMemberBase[]) parameters[1]);
    }

    /// <summary>
    /// sequence: writes parameters
    /// </summary>
    public void Sequence_Write(CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context, CoDIA.Services.Application.DataAccess.DataAccessService.IDataAccessServer daServer, DataAccessMemberBase[] writeValues) {
      // The proxy unpacks the SequenceParameters so that the coroutine can call back into the
      // typed implementation.
      CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceFunction callback = new CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceFunction(Sequence_Write_Proxy_3222412e);

      // create context in case this is called as a synchronous call
      if (context == null) {
        context = new CoDIA.Infrastructure.AsynchronousExecution.SequenceContext();
      }
      // A finished context is disposed and cannot be reused; the caller must pass a new context or
      // null.
      if (context.IsDisposed()) {
        throw new ObjectDisposedException("SequenceContext","Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
      }
      context.ContextInformation.SequenceFunction = callback;

      // 
      // Use ExecuteSequence() to guarantee correct handling of asynchronous exceptions
      // ExecuteSequence() forwards parameters to the sequence function and may call this
      // sequence function again!
      CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context,daServer, writeValues);
    }
  }
}
