using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.Implementation;

namespace CoDIA.Services.Application.DataAccess.DataAccessService.Proxy
{
	/// <summary>
	/// This is a base class to be used by Dataserver implementations.  It implements all the CoDIAServices ProvidedServices for
	/// the IDataAccessServer.
	/// </summary>
public abstract class DataAccessDirect :
	CoDIA.Services.Implementation.ServiceBase,
	IDataAccessServer
		{
		/// <summary>
		/// Set once by the constructor and cleared in DisposeService; every response below goes
		/// through it, so a request arriving after disposal has no client to answer.
		/// </summary>
		private IDataAccessClient _Client;

		public DataAccessDirect(IDataAccessClient client)
			{
			_Client = client;
			}

		/// <summary>
		/// This procedure is to be overwritten.  It is intended to be a check for correct addressing of the
		/// data references that are passed in to the read and write requests.  If this method returns false
		/// the Data Accessor will send an "invalid request" response back to the client.
		/// </summary>
		/// <returns>True for a valid address.  False for an invalid address.</returns>
		protected virtual bool ValidateReference()
			{
			// The default accepts every reference. An override returning false makes read and
			// write answer with an error and an empty result without running the sequence.
			return true;
			}

		/// <summary>
		/// Provides the service client that is the link from this direct into the client side.  Can be used
		/// to immediately send the response without an additional entry.   This is a property available
		/// to the server implementation that inherits from the DataAccessDirect class.
		/// </summary>
		protected IDataAccessClient Client
			{
			get
				{
				return _Client;
				}
			}

		protected override void DisposeService()
			{
			base.DisposeService();
			// Cleared only after the base disposal has run.
			_Client = null;
			}

		/// <summary>
		/// This method provides the implementation of the "SetAccessModeRequest" for the server side.
		/// It immediately issues a setModeResponse back to the client, with "success" for the online mode.
		/// </summary>
		public virtual void SetAccessModeRequest(int requestId, DataAccessMode accessMode)
			{
			// Only Online succeeds; every other mode is answered with InvalidAccessModeException.
			_Client.SetAccessModeResponse(requestId, accessMode == DataAccessMode.Online ? CoDIAException.Success : new InvalidAccessModeException());
			}

		/// <summary>
		/// The sequence called by "ReadDataObjectsRequest", specific to the Direct type.
		/// </summary>
		[CoDIA.Infrastructure.AsynchronousExecution.Sequence()]
		protected abstract void Sequence_ReadDataObjects(CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context, int id, DataReference[] references);

		/// <summary>
		/// This method provides the implementation of the "ReadDataObjectsRequest" for the server side.
		/// </summary>
		public virtual void ReadDataObjectsRequest(int requestId, DataReference[] dataReferences)
			{
			if (ValidateReference())
				{
				// The sequence is started with a null context, and no response is sent here, so
				// the override must answer the client itself.
				Sequence_ReadDataObjects(null /* context */, requestId, dataReferences);
				}
			else
				{
				// A rejected read still gets an empty result array, never null.
				_Client.ReadDataObjectsResponse(requestId, new CannotReadDataObjectException(), new ReadResponseData[0]);
				}
			}

		/// <summary>
		/// The sequence called by "WriteDataObjectsRequest", specific to the Direct type.
		/// </summary>
		[CoDIA.Infrastructure.AsynchronousExecution.Sequence()]
		protected abstract void Sequence_WriteDataObjects(CoDIA.Infrastructure.AsynchronousExecution.SequenceContext context, int id, WriteRequestData[] datas);

		/// <summary>
		/// This method provides the implementation of the "WriteDataObjectsRequest" for the server side.
		/// </summary>
		public virtual void WriteDataObjectsRequest(int requestId, WriteRequestData[] writeRequestDatas)
			{
			if (ValidateReference())
				{ 
				Sequence_WriteDataObjects(null /* context */, requestId, writeRequestDatas);
				}
			else
				{
				// A rejected write gets an empty status array, never null.
				_Client.WriteDataObjectsResponse(requestId, new CannotWriteDataObjectException(), new int[0]);
				}
			}

		/// <summary>
		/// This method provides the implementation of the "CommitRequest" for the server side.
		/// It generates an immediate response to the client with a failure InvalidAccessModeException because this device is not an offline device.
		/// </summary>
		public virtual void CommitRequest(int requestId)
			{
			_Client.CommitResponse(requestId, new InvalidAccessModeException());
			}

		/// <summary>
		/// This method provides the implementation of the "RollbackRequest" for the server side.
		/// It generates an immediate response to the client with a failure InvalidAccessModeException because this device is not an offline device.
		/// </summary>
		public virtual void RollbackRequest(int requestId)
			{
			_Client.RollbackResponse(requestId, new InvalidAccessModeException());
			}

		/// <summary>
		/// This method provides the implementation of the "FreezeRequest" for the server side.
		/// It generates an immediate response to the client with a failure InvalidAccessModeException.
		/// </summary>
		public virtual void FreezeRequest(int requestId)
			{
			_Client.FreezeResponse(requestId, new InvalidAccessModeException());
			}
		}
}
