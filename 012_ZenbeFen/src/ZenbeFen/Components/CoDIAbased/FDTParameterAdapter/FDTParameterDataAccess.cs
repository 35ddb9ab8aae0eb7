/*
 * Serves data-access reads and writes for a small set of named data objects of an FDT parameter
 * adapter, written as resumable sequences on the CoDIA coroutine infrastructure. The batch
 * sequences Sequence_ReadDataObjects and Sequence_WriteDataObjects loop over their requests, run
 * the single-object sequence for each in a child context, and answer Client with the collected
 * results. Each sequence has three parts: a starter binds a proxy and launches
 * CoRoutine.ExecuteSequence; the proxy unpacks SequenceParameters; and an Impl jumps by
 * ExecutionPosition to the step after its last wait. Local state that must survive a wait is
 * pushed onto the context before returning and popped in reverse order on re-entry. A
 * single-object write holds the dataset lock from the port's Synchronization until the write ends.
 * Exported-variable writes send to the device only those values that differ from what it currently
 * holds.
 */
using System;

using System.Xml;

using CoDIA.Extension.Frameworks.DataObjects;
using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules;

using CoDIA.BasicDataTypes;
using CoDIA.Services.Common.Mediator.MediatorService;
using CoDIA.Services.Application.UserInteraction.FunctionExecutionService;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Application.Logging.LogService;
using CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService;
using CoDIA.Services.Application.DataAccess.DataAccessService.Proxy;

using CoDIA.Infrastructure.Exceptions;
using CoDIA.Infrastructure.Utilities;
using CoDIA.Infrastructure.Logging;
using CoDIA.Infrastructure.AsynchronousExecution;
#pragma warning disable 108,114

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{
  /// <summary>
  /// All access to the adapter, its module configuration, dataset and device goes through
  /// _Port.Main, so the port must stay set until DisposeService runs.
  /// </summary>
  public class FDTParameterDataAccess
    : DataAccessDirect
  {
    /// <summary>
    /// Owning port; supplies both the adapter (Main) and the dataset lock used by the write
    /// sequence. Null after DisposeService.
    /// </summary>
    protected FDTParameterPort _Port;
    
    /// <summary>
    /// Resolved on every use rather than cached, so it follows the port's current adapter and
    /// throws once _Port has been cleared.
    /// </summary>
    protected FDTParameterAdapter _Main { get { return _Port.Main; } }
    
    public FDTParameterDataAccess(IDataAccessClient client, FDTParameterPort port)
      : base(client)
    {
      _Port = port;
    }
    
	/// <summary>
	/// Data-access server of the connected device as exposed by the adapter; the single-object
	/// write checks it for null before changing the access mode, while the exported-variables
	/// sequence calls it directly.
	/// </summary>
	private IDataAccessServer Device
    {
      get
      {
        return _Main.DataAccess;
      }
    }
    
	/// <summary>
	/// Base disposal runs first, then the port reference is dropped, so a sequence resuming
	/// afterwards can no longer reach the adapter.
	/// </summary>
	protected override void DisposeService()
    {
      base.DisposeService();
      
      _Port = null;
    }
    
	/// <summary>
	/// Resumable body of the single-object read. Position 0 dispatches on the reference text. A
	/// case that needs an asynchronous child sets position to 1 (bus information), 2
	/// (exported-variable documentation) or 3 (process channel identifiers), and the matching
	/// branch of the lower switch turns the child's result into a ReadResponseData. Cases answered
	/// directly leave position at 0 and skip the lower switch. For example, "FDTBusInformation"
	/// sets position 1, waits, and on success returns the child's result as a StringValue tagged
	/// with the caller's ClientReference.
	/// </summary>
	[CoDIA.Infrastructure.AsynchronousExecution.SynchronousExecutionAllowed()]
    private
    void Sequence_ReadDataObject_Impl_f29fb640(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context, global::CoDIA.Services.Application.DataAccess.DataReference reference)
      {
        // Kept across a wait because the error message at position 1 needs it; it is pushed before
        // suspending and popped on every re-entry.
        string reference_string = null;
        // A negative position means the sequence was never started; a position above 3 means it
        // already completed, since 3 is the highest wait point.
        if (context.ExecutionPosition < 0)
        {
          throw new CoDIA.Infrastructure.AsynchronousExecution.Implementation.ExecutionNotStartedException();
        }
        context.ExecutionState = global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext.SequenceExecutionState.Running;
        if (context.ExecutionPosition != 0)
        {
          reference_string = (string)context.PopObject();
        }
        if (context.ExecutionPosition > 3)
        {
          throw new CoDIA.Infrastructure.AsynchronousExecution.Implementation.ExecutionFinishedException();
        }
        int position = context.ExecutionPosition;
        if (position == 0)
        {
            reference_string = reference.DataObjectReference.ToString();
            // Exact, case-sensitive match on the reference text; any other name falls to default
            // and is reported as unreadable without waiting.
            switch(reference_string)
            {
              case "FDTExportedVariables":
                string ExportedVariables;
                // Exported variables are documented only while a connection exists and the module
                // configuration names them. A missing entry or the value "Unknown" gives an
                // immediate success with an empty string instead of an error.
                ExportedVariables = _Main.ModuleConfig["ExportedVariables"] as string;
                if ( _Main.HasConnection == true && 
                	ExportedVariables != null && ExportedVariables.Equals("Unknown") == false)
                {
                  global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext documentationContext;
                  // The documentation sequence runs in a context created from the current one, and
                  // WaitForResponse(2) below waits for its completion; the prefix string and the
                  // configured reference value are passed through as given.
                  documentationContext = new global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext(context);
                  (new FDTParameterDocumentation(_Main)).Sequence_GetDocumentation(documentationContext, new global::ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.FDTParameterDocumentation.FunctionHandle(documentationContext), "ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Parameter.", new DataObjectReferenceValue(_Main.ModuleConfig["ExportedVariables"] as string));
                  position = 2;
                }
                else
                {
                  context.SetSequenceResult(global::CoDIA.Infrastructure.Exceptions.CoDIAException.Success, new ReadResponseData(null, reference.ClientReference, new CoDIA.BasicDataTypes.StringValue(string.Empty)));
                }
                break;
              case "ProcessChannelIdentifiers":
                // The protocol-specific part produces the identifiers in a child context; position
                // 3 reads its result as a string array.
                _Main._ProtocolSpecific.Sequence_GetProcessChannelIdentifiers(context.NewChild(), _Main);
                position = 3;
                break;
              case "FDTTag":
                string FDTTag;
                // Read synchronously from the module dataset, so no wait is needed and position
                // stays 0; both casts must succeed or the member access throws.
                FDTTag = (((_Main.ModuleDataset as FDTParameterStore).DataObjectContainer as FDTParameterData).FDTTag.Value);
                context.SetSequenceResult(global::CoDIA.Infrastructure.Exceptions.CoDIAException.Success, new ReadResponseData(null, reference.ClientReference, new CoDIA.BasicDataTypes.StringValue(FDTTag)));
                break;
              case "FDTBusInformation":
                _Main._ProtocolSpecific.Sequence_GetBusInformationXMLDocument(context.NewChild(), _Main);
                position = 1;
                break;
              default:
                context.SetSequenceResult(new CoDIA.Services.Application.DataAccess.DataAccessService.CannotReadDataObjectException(reference.ToString()));
                break;
            }
            // Only the asynchronous cases get here. If WaitForResponse reports that the sequence
            // must suspend, the reference text and request are saved so the proxy can re-enter at
            // this position. Otherwise BreakAfterYield is set and the lower switch handles the
            // result inline.
            if (position != 0)
            {
              context.Yield();
              if (context.WaitForResponse(position))
              {
                context.PushObject(reference_string);
                context.SequenceParameters[0] = reference;
                return;
              }
              context.BreakAfterYield = true;
            }
        }
        switch(position)
        {
          case 1:
            global::CoDIA.Infrastructure.Exceptions.CoDIAException busInformationResult;
            CoDIA.BasicDataTypes.StringValue busInformationValue;
            // On success the child's result is converted to text. On failure the child's response
            // code becomes the inner exception and the value is null, but a ReadResponseData is
            // still returned so the client reference travels with the error.
            if (context.ExecutionResult.IsSuccessful())
            {
              busInformationResult = global::CoDIA.Infrastructure.Exceptions.CoDIAException.Success;
              busInformationValue = new CoDIA.BasicDataTypes.StringValue(context.ExecutionResult.Result.ToString());
            }
            else
            {
              busInformationResult = new CoDIA.Services.Application.DataAccess.DataAccessService.CannotReadDataObjectException("Could not provide: " + reference_string, (global::System.Exception)context.ExecutionResult.Result.ResponseCode);
              busInformationValue = null;
            }
            context.SetSequenceResult(busInformationResult, new ReadResponseData(null, reference.ClientReference, busInformationValue));
            break;
          case 2:
            // The documentation result is expected to be a string; a non-string object yields a
            // StringValue wrapping null rather than an error.
            if (context.ExecutionResult.IsSuccessful())
            {
              context.SetSequenceResult(global::CoDIA.Infrastructure.Exceptions.CoDIAException.Success, new ReadResponseData(null, reference.ClientReference, new StringValue(context.ExecutionResult.Result.ToObject() as string)));
            }
            else
            {
              context.SetSequenceResult(new CoDIA.Services.Application.DataAccess.DataAccessService.CannotReadDataObjectException(reference.DataObjectReference.ToString(), (global::System.Exception)context.ExecutionResult.Result.ResponseCode));
            }
            break;
          case 3:
            // Same pattern as position 2, but the child is expected to return a string array.
            if (context.ExecutionResult.IsSuccessful())
            {
              context.SetSequenceResult(global::CoDIA.Infrastructure.Exceptions.CoDIAException.Success, new ReadResponseData(null, reference.ClientReference, new CoDIA.BasicDataTypes.StringArrayValue(context.ExecutionResult.Result.ToObject() as string[])));
            }
            else
            {
              context.SetSequenceResult(new CoDIA.Services.Application.DataAccess.DataAccessService.CannotReadDataObjectException(reference.DataObjectReference.ToString(), (global::System.Exception)context.ExecutionResult.Result.ResponseCode));
            }
            break;
        }
        // Reached on every path that did not suspend, including the direct and default cases.
        context.ExecutionState = global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext.SequenceExecutionState.Finished;
      }
    
    /// <summary>
    /// Re-entry point registered with the coroutine; recovers the reference from
    /// SequenceParameters[0], which the Impl refreshes before each suspension.
    /// </summary>
    [CoDIA.Infrastructure.AsynchronousExecution.SynchronousExecutionAllowed()]
    [CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound()]
    private
    void Sequence_ReadDataObject_Proxy_f29fb640(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context)
      {
        Sequence_ReadDataObject_Impl_f29fb640(context, ((global::CoDIA.Services.Application.DataAccess.DataReference)(context.SequenceParameters[0])));
      }
    
	/// <summary>
	/// Starts a single-object read. A null context is replaced with a new one. A disposed context
	/// is rejected because its sequence has finished. The proxy is registered as the sequence
	/// function before ExecuteSequence passes the reference into the parameter slots.
	/// </summary>
	private
    void Sequence_ReadDataObject(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context, global::CoDIA.Services.Application.DataAccess.DataReference reference)
      {
        CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceFunction IT_this = Sequence_ReadDataObject_Proxy_f29fb640;
        if(null == context)
        {
          context = new global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext();
        }
        if(context.IsDisposed())
        {
          throw new global::System.ObjectDisposedException(typeof(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext).Name,
          	"Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
        }
        context.ContextInformation.SequenceFunction = IT_this;
        global::CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context, reference);
      }
  
    /// <summary>
    /// Resumable body of the single-object write, with wait points 1 (dataset lock), 2 (bus
    /// information stored), 3 (access mode switched), 4 (exported variables written) and 5 (dataset
    /// unlocked). Once the lock succeeds, every path ends by requesting the unlock, whether the
    /// write succeeded, failed or named an unknown object. A failed lock ends the sequence at once
    /// with CannotWriteDataObjectException and sends no unlock request. For example, writing
    /// "FDTTag" goes 0 then 1, stores the tag synchronously, skips 2 to 4 and waits only at 5.
    /// </summary>
    private
    void Sequence_WriteDataObject_Impl_492736d9(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context, global::CoDIA.Services.Application.DataAccess.DataAccessService.WriteRequestData element)
      {
        string element_string = null;
        if (context.ExecutionPosition < 0)
        {
          throw new CoDIA.Infrastructure.AsynchronousExecution.Implementation.ExecutionNotStartedException();
        }
        context.ExecutionState = global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext.SequenceExecutionState.Running;
        if (context.ExecutionPosition != 0)
        {
          element_string = (string)context.PopObject();
        }
        // Five is the last wait point, so any higher position means the sequence already finished.
        if (context.ExecutionPosition > 5)
        {
          throw new CoDIA.Infrastructure.AsynchronousExecution.Implementation.ExecutionFinishedException();
        }
        int position = context.ExecutionPosition;
        if (position == 0)
        {
            element_string = element.DataObjectReference.ToString();
            // The lock is requested before the object name is inspected, so even an unknown
            // reference waits for the lock and is then unlocked again.
            _Port.Synchronization.LockDatasetRequest(context.RequestIdentifier);
            context.Yield();
            if (context.WaitForResponse(1))
            {
              context.PushObject(element_string);
              context.SequenceParameters[0] = element;
              return;
            }
            context.BreakAfterYield = true;
            position = 1;
        }
        if (position == 1)
        {
            // A lock failure is logged and reported without touching the dataset.
            if (!context.ExecutionResult.IsSuccessful())
            {
              global::CoDIA.Infrastructure.Logging.Log.Error(this, "Sequence_WriteDataObject: could not lock the Dataset -- deny the request", (global::System.Exception)context.ExecutionResult.Result.ResponseCode);
              context.SetSequenceResult(new CoDIA.Services.Application.DataAccess.DataAccessService.CannotWriteDataObjectException("Could not lock the Dataset -- write not possible"));
              context.ExecutionState = global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext.SequenceExecutionState.Finished;
              return;
            }
              string BusInformation;
              string FDTTag;
              // Cases that start an asynchronous step move position past 1. FDTTag and default
              // leave it at 1, so they skip straight to the unlock.
              switch(element_string)
              {
              case "FDTBusInformation":
                // The value must be a StringValue; otherwise the cast yields null and the Value
                // access throws.
                BusInformation = ((element.Value as CoDIA.BasicDataTypes.StringValue).Value);
                _Main._ProtocolSpecific.Sequence_SetBusInformationXMLDocument(context.NewChild(), _Main, BusInformation);
                position = 2;
                break;
              case "FDTTag":
                FDTTag = ((element.Value as CoDIA.BasicDataTypes.StringValue).Value);
                ((_Main.ModuleDataset as FDTParameterStore).DataObjectContainer as FDTParameterData).FDTTag.Value = FDTTag;
                break;
              case "FDTExportedVariables":
                // Exported variables first switch the device to the lower-protocol access mode;
                // the values are written only after that response arrives at position 3. With no
                // device, position stays 1 and the sequence goes directly to unlocking.
                if(Device != null)
                {
                  Device.SetAccessModeRequest(context.RequestIdentifier, DataAccessMode.UseLowerProtocol);
                  position = 3;
                }
                break;
              default:
                context.SetSequenceResult(new CoDIA.Services.Application.DataAccess.DataAccessService.CannotWriteDataObjectException(element_string));
                break;
              }
              // Suspends for position 2 or 3 with the same save-and-return pattern as the read
              // sequence; a synchronous completion continues below with position unchanged.
              if (position != 1)
              {
                context.Yield();
                if (context.WaitForResponse(position))
                {
                  context.PushObject(element_string);
                  context.SequenceParameters[0] = element;
                  return;
                }
                context.BreakAfterYield = true;
              }
        }
        // A failed bus-information store becomes a write error but, like every other failure after
        // locking, still falls through to the unlock.
        if (position == 2 && !context.ExecutionResult.IsSuccessful())
        {
          context.SetSequenceResult(new CoDIA.Services.Application.DataAccess.DataAccessService.CannotWriteDataObjectException(element_string, (global::System.Exception)context.ExecutionResult.Result.ResponseCode));
        }
        if (position == 3)
        {
          // The exported-variable sequence runs in a child context; position 4 checks its result.
          Sequence_WriteExportedVariables(new global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext(context), (element.Value as CoDIA.BasicDataTypes.StringValue));
          context.Yield();
          if (context.WaitForResponse(4))
          {
            context.PushObject(element_string);
            context.SequenceParameters[0] = element;
            return;
          }
          context.BreakAfterYield = true;
          position = 4;
        }
        if (position == 4 && !context.ExecutionResult.IsSuccessful())
        {
          context.SetSequenceResult(new CoDIA.Services.Application.DataAccess.DataAccessService.CannotWriteDataObjectException("FDTExportedVariables", (global::System.Exception)context.ExecutionResult.Result.ResponseCode));
        }
        // Position 5 is only seen on re-entry after the unlock response, so this guard keeps the
        // unlock from being requested twice.
        if (position != 5)
        {
          _Port.Synchronization.UnlockDatasetRequest(context.RequestIdentifier);
          context.Yield();
          if (context.WaitForResponse(5))
          {
            context.PushObject(element_string);
            context.SequenceParameters[0] = element;
            return;
          }
          context.BreakAfterYield = true;
        }
        context.ExecutionState = global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext.SequenceExecutionState.Finished;
      }
    
    /// <summary>
    /// Re-entry point for the single-object write; the request is restored from
    /// SequenceParameters[0].
    /// </summary>
    [CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound()]
    private
    void Sequence_WriteDataObject_Proxy_492736d9(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context)
      {
        Sequence_WriteDataObject_Impl_492736d9(context, ((global::CoDIA.Services.Application.DataAccess.DataAccessService.WriteRequestData)(context.SequenceParameters[0])));
      }
    
	/// <summary>
	/// Starts a single-object write with the same context handling as the read starter: a null
	/// context is replaced, and a disposed one is rejected.
	/// </summary>
	private
    void Sequence_WriteDataObject(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context, global::CoDIA.Services.Application.DataAccess.DataAccessService.WriteRequestData element)
      {
        CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceFunction IT_this = Sequence_WriteDataObject_Proxy_492736d9;
        if(null == context)
        {
          context = new global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext();
        }
        if(context.IsDisposed())
        {
          throw new global::System.ObjectDisposedException(typeof(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext).Name,
          	"Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
        }
        context.ContextInformation.SequenceFunction = IT_this;
        global::CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context, element);
      }
    
	/// <summary>
	/// Batch read: calls the single-object read for each reference in turn, each in a child
	/// context, and waits at position 1 for it. A successful response is stored at the same index.
	/// A failed one leaves a null entry and replaces the overall result with that failure's
	/// response code, so the last failure wins. For example, with three references where the second
	/// fails, responses holds entries at 0 and 2 and null at 1, and result is the second read's
	/// code.
	/// </summary>
	[CoDIA.Infrastructure.AsynchronousExecution.SynchronousExecutionAllowed()]
    private
    void Sequence_ReadDataObjects_Impl_e81cd5b9(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context, int id, global::CoDIA.Services.Application.DataAccess.DataReference[] references)
      {
        CoDIA.Services.Application.DataAccess.DataAccessService.ReadResponseData[] responses = null;
        global::CoDIA.Infrastructure.Exceptions.CoDIAException result = null;
        // The loop index is unsigned and is saved together with the responses and result across
        // each wait.
        uint i = 0;
        if (context.ExecutionPosition < 0)
        {
          throw new CoDIA.Infrastructure.AsynchronousExecution.Implementation.ExecutionNotStartedException();
        }
        context.ExecutionState = global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext.SequenceExecutionState.Running;
        if (context.ExecutionPosition != 0)
        {
          // Popped in reverse order of the pushes made before the wait: i, then result, then
          // responses.
          i = (uint)context.PopObject();
          result = (global::CoDIA.Infrastructure.Exceptions.CoDIAException)context.PopObject();
          responses = (CoDIA.Services.Application.DataAccess.DataAccessService.ReadResponseData[])context.PopObject();
        }
        if (context.ExecutionPosition > 1)
        {
          throw new CoDIA.Infrastructure.AsynchronousExecution.Implementation.ExecutionFinishedException();
        }
        // On re-entry the loop continues at the saved index without reissuing that read. resuming
        // is cleared after the first pass, so the next index starts a new read.
        bool resuming = (context.ExecutionPosition == 1);
        if (!resuming)
        {
            // Fresh state is created only on the first entry. An empty references array skips the
            // loop and reports an empty response array with Success.
            responses = new CoDIA.Services.Application.DataAccess.DataAccessService.ReadResponseData[references.Length];
            result = CoDIA.Infrastructure.Exceptions.CoDIAException.Success;
            i = 0;
        }
            for(; i < references.Length; i++)
            {
              if (!resuming)
              {
                Sequence_ReadDataObject(new global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext(context), references[i]);
                context.Yield();
                if (context.WaitForResponse(1))
                {
                  context.PushObject(responses);
                  context.PushObject(result);
                  context.PushObject(i);
                  context.SequenceParameters[0] = ((object)(id));
                  context.SequenceParameters[1] = ((object)(references));
                  return;
                }
                context.BreakAfterYield = true;
              }
              resuming = false;
              if(context.ExecutionResult.IsSuccessful())
              {
                responses[i] = context.ExecutionResult.Result.ToObject() as CoDIA.Services.Application.DataAccess.DataAccessService.ReadResponseData;
              }
              else
              {
                result = context.ExecutionResult.Result.ResponseCode;
              }
            }
            // The outcome is delivered to the client under the caller's id, not returned as a
            // sequence result.
            Client.ReadDataObjectsResponse(id, result, responses);
            context.ExecutionState = global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext.SequenceExecutionState.Finished;
      }
    
    [CoDIA.Infrastructure.AsynchronousExecution.SynchronousExecutionAllowed()]
    [CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound()]
    private
    void Sequence_ReadDataObjects_Proxy_e81cd5b9(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context)
      {
        Sequence_ReadDataObjects_Impl_e81cd5b9(context, ((int)(context.SequenceParameters[0])), ((global::CoDIA.Services.Application.DataAccess.DataReference[])(context.SequenceParameters[1])));
      }
    
	/// <summary>
	/// Sealed override of the framework's batch-read entry point; it binds the resumable proxy and
	/// hands id and references to ExecuteSequence.
	/// </summary>
	protected sealed override
    void Sequence_ReadDataObjects(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context, int id, global::CoDIA.Services.Application.DataAccess.DataReference[] references)
      {
        CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceFunction IT_this = Sequence_ReadDataObjects_Proxy_e81cd5b9;
        if(null == context)
        {
          context = new global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext();
        }
        if(context.IsDisposed())
        {
          throw new global::System.ObjectDisposedException(typeof(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext).Name,
          	"Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
        }
        context.ContextInformation.SequenceFunction = IT_this;
        global::CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context, id, references);
      }
  
	/// <summary>
	/// Batch write: runs the single-object write for each request in order, each in a child
	/// context, and waits at position 1 for it. Because each single write waits for its own unlock,
	/// the requests are processed one after another. Every request's ClientReference is recorded
	/// whether or not it succeeded. A failure replaces the overall result with a
	/// CannotWriteDataObjectException wrapping its response code, so the last failure wins.
	/// </summary>
	[CoDIA.Infrastructure.AsynchronousExecution.SynchronousExecutionAllowed()]
    private
    void Sequence_WriteDataObjects_Impl_3bd6e25f(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context, int id, global::CoDIA.Services.Application.DataAccess.DataAccessService.WriteRequestData[] datas)
      {
        int[] donateResponses = null;
        global::CoDIA.Infrastructure.Exceptions.CoDIAException result = null;
        int donateIndex = 0;
        CoDIA.Services.Application.DataAccess.DataAccessService.WriteRequestData data = null;
        int index = 0;
        if (context.ExecutionPosition < 0)
        {
          throw new CoDIA.Infrastructure.AsynchronousExecution.Implementation.ExecutionNotStartedException();
        }
        context.ExecutionState = global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext.SequenceExecutionState.Running;
        if (context.ExecutionPosition != 0)
        {
          // Popped in reverse of the push order: index, data, donateIndex, result,
          // donateResponses.
          index = (int)context.PopObject();
          data = (CoDIA.Services.Application.DataAccess.DataAccessService.WriteRequestData)context.PopObject();
          donateIndex = (int)context.PopObject();
          result = (global::CoDIA.Infrastructure.Exceptions.CoDIAException)context.PopObject();
          donateResponses = (int[])context.PopObject();
        }
        if (context.ExecutionPosition > 1)
        {
          throw new CoDIA.Infrastructure.AsynchronousExecution.Implementation.ExecutionFinishedException();
        }
        // Re-entry resumes at the saved index and uses the saved request in data instead of
        // fetching it from datas again.
        bool resuming = (context.ExecutionPosition == 1);
        if (!resuming)
        {
            donateResponses = new int[datas.Length];
            result = CoDIA.Infrastructure.Exceptions.CoDIAException.Success;
            donateIndex = 0;
            index = 0;
        }
            for(; index < datas.Length; index++)
            {
              if (!resuming)
              {
                data = datas[index];
                Sequence_WriteDataObject(new global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext(context), data);
                context.Yield();
                if (context.WaitForResponse(1))
                {
                  context.PushObject(donateResponses);
                  context.PushObject(result);
                  context.PushObject(donateIndex);
                  context.PushObject(data);
                  context.PushObject(index);
                  context.SequenceParameters[0] = ((object)(id));
                  context.SequenceParameters[1] = ((object)(datas));
                  return;
                }
                context.BreakAfterYield = true;
              }
              resuming = false;
              if(!context.ExecutionResult.IsSuccessful())
              {
                result = new CoDIA.Services.Application.DataAccess.DataAccessService.CannotWriteDataObjectException((global::System.Exception)context.ExecutionResult.Result.ResponseCode);
              }
              // donateIndex advances in step with index, so the returned references line up with
              // the request order, one entry per request.
              donateResponses[donateIndex] = data.ClientReference;
              donateIndex = donateIndex + 1;
            }
            // The client is answered first, then the dataset's top-level node is told the
            // transaction finished; this happens once per batch, regardless of individual
            // failures.
            Client.WriteDataObjectsResponse(id, result, donateResponses);
            (_Main.ModuleDataset as FDTParameterStore).DataObjectContainer.ToplevelTreenode.TransactionFinished();
            context.ExecutionState = global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext.SequenceExecutionState.Finished;
      }
    
    [CoDIA.Infrastructure.AsynchronousExecution.SynchronousExecutionAllowed()]
    [CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound()]
    private
    void Sequence_WriteDataObjects_Proxy_3bd6e25f(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context)
      {
        Sequence_WriteDataObjects_Impl_3bd6e25f(context, ((int)(context.SequenceParameters[0])), ((global::CoDIA.Services.Application.DataAccess.DataAccessService.WriteRequestData[])(context.SequenceParameters[1])));
      }
    
	/// <summary>
	/// Sealed override of the framework's batch-write entry point; same context handling as the
	/// other starters.
	/// </summary>
	protected sealed override
    void Sequence_WriteDataObjects(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context, int id, global::CoDIA.Services.Application.DataAccess.DataAccessService.WriteRequestData[] datas)
      {
        CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceFunction IT_this = Sequence_WriteDataObjects_Proxy_3bd6e25f;
        if(null == context)
        {
          context = new global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext();
        }
        if(context.IsDisposed())
        {
          throw new global::System.ObjectDisposedException(typeof(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext).Name,
          	"Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
        }
        context.ContextInformation.SequenceFunction = IT_this;
        global::CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context, id, datas);
      }
  
    /// <summary>
    /// Writes exported variables given as XML text. Position 0 parses each Value element into
    /// references built from its fdt:nodeId and matching target strings, then reads all those
    /// references from the device in one request. Position 1 compares each value read with its
    /// target and writes back only the ones that differ, then waits at position 2. drarr and strarr
    /// are parallel arrays and are saved across both waits. If the read fails or nothing differs,
    /// the sequence finishes without a write.
    /// </summary>
    private
    void Sequence_WriteExportedVariables_Impl_fcf6f53e(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context, CoDIA.BasicDataTypes.StringValue argument)
      {
        global::CoDIA.Services.Application.DataAccess.DataReference[] drarr = null;
        string[] strarr = null;
        if (context.ExecutionPosition < 0)
        {
          throw new CoDIA.Infrastructure.AsynchronousExecution.Implementation.ExecutionNotStartedException();
        }
        context.ExecutionState = global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext.SequenceExecutionState.Running;
        if (context.ExecutionPosition != 0)
        {
          strarr = (string[])context.PopObject();
          drarr = (global::CoDIA.Services.Application.DataAccess.DataReference[])context.PopObject();
        }
        if (context.ExecutionPosition > 2)
        {
          throw new CoDIA.Infrastructure.AsynchronousExecution.Implementation.ExecutionFinishedException();
        }
        int position = context.ExecutionPosition;
        if (position == 0)
        {
            System.Collections.ArrayList references;
            references = new System.Collections.ArrayList();
            System.Collections.ArrayList enumeratorIndices;
            enumeratorIndices = new System.Collections.ArrayList();
            CoDIA.Utilities.XmlStringValueReader reader;
            // Each Value element found by MoveToNextElement contributes zero or more entries,
            // depending on the first content node inside its Variant child.
            reader = new CoDIA.Utilities.XmlStringValueReader(argument);
		  while (reader.MoveToNextElement("Value")) {
            	string referenceString = reader.GetAttribute("fdt:nodeId");
              if (reader.MoveToSubElement("Variant")) {
                	// Read followed by MoveToContent steps inside Variant to its first content
                	// node, whose name selects the kind of entry.
                	reader.Read();
            		reader.MoveToContent();
	                // Enumerator: adds one entry, with 0 as the second DataReference argument and
	                // the entry's index attribute as target. Nothing is added unless both Variable
	                // and EnumeratorEntry are found.
	                if (reader.Name == "EnumeratorVariable") {
		                if (reader.MoveToSubElement("Variable") && reader.MoveToSubElement("EnumeratorEntry")) {
		                	references.Add( new global::CoDIA.Services.Application.DataAccess.DataReference( new DataObjectReferenceValue(referenceString), 0));
							enumeratorIndices.Add(reader.GetAttribute("index"));
                    	}
              		}
	                else if (reader.Name == "BitEnumeratorVariable") {
		                // Bit enumerator: adds one entry per EnumeratorEntry under BitVariable,
		                // each with the same node id and 1 as the second argument. An empty
		                // BitVariable adds none. The loop reads until it reaches the BitVariable
		                // end tag.
		                if (reader.MoveToSubElement("BitVariable") && !reader.IsEmptyElement) {
		                	reader.Read();
		                	reader.MoveToContent();
		                	while(reader.NodeType != XmlNodeType.EndElement || reader.Name != "BitVariable") {
			              		if (reader.Name == "EnumeratorEntry") {
				                  	references.Add( new global::CoDIA.Services.Application.DataAccess.DataReference( new DataObjectReferenceValue(referenceString), 1));
				                  	enumeratorIndices.Add(reader.GetAttribute("index"));
                        		}
                        		reader.Read();
                        		reader.MoveToContent();
                        	}
                  		}		                
		            } 
	                else if (reader.Name == "StringData") {
	                	// The remaining kinds each take the target from a single attribute:
	                	// string, number or time, with 2, 3 and 4 as the second argument. Any
	                	// other node name adds nothing.
	                	references.Add( new global::CoDIA.Services.Application.DataAccess.DataReference( new DataObjectReferenceValue(referenceString), 2));
							enumeratorIndices.Add(reader.GetAttribute("string"));
                    }
	                else if (reader.Name == "NumberData") {
	                	references.Add( new global::CoDIA.Services.Application.DataAccess.DataReference( new DataObjectReferenceValue(referenceString), 3));
							enumeratorIndices.Add(reader.GetAttribute("number"));
                   }
	                else if (reader.Name == "TimeData") {
	                	references.Add( new global::CoDIA.Services.Application.DataAccess.DataReference( new DataObjectReferenceValue(referenceString), 4));
							enumeratorIndices.Add(reader.GetAttribute("time"));
                    }                    
              	}
            }
            // The two lists grow in step, so index j in drarr matches index j in strarr. For
            // example, a BitEnumeratorVariable with two entries plus one StringData gives three
            // references and three target strings.
            drarr = references.ToArray(typeof(global::CoDIA.Services.Application.DataAccess.DataReference)) as global::CoDIA.Services.Application.DataAccess.DataReference[];
            strarr = enumeratorIndices.ToArray(typeof(string)) as string[];
            // One request covers all parsed references; it is sent even when none were found.
            Device.ReadDataObjectsRequest(context.RequestIdentifier, drarr);
            context.Yield();
            if (context.WaitForResponse(1))
            {
              context.PushObject(drarr);
              context.PushObject(strarr);
              context.SequenceParameters[0] = ((object)(argument));
              return;
            }
            context.BreakAfterYield = true;
            position = 1;
        }
        if (position == 1)
        {
            global::CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService.DataAccessClientData.ReadDataObjectsResponse result;
            // The response's DataObjects are matched to strarr and drarr by position, so they must
            // come back in request order.
            result = context.ExecutionResult.Result as global::CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService.DataAccessClientData.ReadDataObjectsResponse;
            if (result.IsSuccessful())
            {
              System.Collections.ArrayList extRemoteVariables;
              extRemoteVariables = new System.Collections.ArrayList();
              uint j;
              j =0;
              foreach (CoDIA.Services.Application.DataAccess.DataAccessService.ReadResponseData remoteVariable in result.DataObjects)
              {
                // Values are compared as XML text. Only a differing one gets a WriteRequestData,
                // carrying FromXmlString of its target and client reference 0. For example, if the
                // text read for j = 1 differs from strarr[1] and all others match, exactly one
                // write request is built, for drarr[1].
                if (!remoteVariable.Value.ToXmlString().Equals(strarr[j]))
                {
                  extRemoteVariables.Add( new CoDIA.Services.Application.DataAccess.DataAccessService.WriteRequestData( drarr[j].DataObjectReference, 0, remoteVariable.Value.FromXmlString(strarr[j])));
                }
                j++;
              }
              // The write is issued only when at least one value differs; after its response at
              // position 2 the sequence simply finishes.
              if (extRemoteVariables.Count > 0)
              {
                Device.WriteDataObjectsRequest(context.RequestIdentifier, extRemoteVariables.ToArray(typeof(CoDIA.Services.Application.DataAccess.DataAccessService.WriteRequestData)) as CoDIA.Services.Application.DataAccess.DataAccessService.WriteRequestData[]);
                context.Yield();
                if (context.WaitForResponse(2))
                {
                  context.PushObject(drarr);
                  context.PushObject(strarr);
                  context.SequenceParameters[0] = ((object)(argument));
                  return;
                }
                context.BreakAfterYield = true;
              }
            }
        }
        context.ExecutionState = global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext.SequenceExecutionState.Finished;
      }
    
    /// <summary>
    /// Re-entry point; restores the XML argument from SequenceParameters[0].
    /// </summary>
    [CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound()]
    private
    void Sequence_WriteExportedVariables_Proxy_fcf6f53e(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context)
      {
        Sequence_WriteExportedVariables_Impl_fcf6f53e(context, ((CoDIA.BasicDataTypes.StringValue)(context.SequenceParameters[0])));
      }
    
	/// <summary>
	/// Starts the exported-variables write; called from the single-object write with a child
	/// context.
	/// </summary>
	private
    void Sequence_WriteExportedVariables(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context, CoDIA.BasicDataTypes.StringValue argument)
      {
        CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceFunction IT_this = Sequence_WriteExportedVariables_Proxy_fcf6f53e;
        if(null == context)
        {
          context = new global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext();
        }
        if(context.IsDisposed())
        {
          throw new global::System.ObjectDisposedException(typeof(global::CoDIA.Infrastructure.AsynchronousExecution.SequenceContext).Name,
          	"Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
        }
        context.ContextInformation.SequenceFunction = IT_this;
        global::CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context, argument);
      }
  }
}
