using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Services.Application.DataAccess.DataSynchronizationService;
using CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService.DataAccessClientData;

namespace CoDIA.Services.Application.DataAccess.DataAccessService.Proxy
{
	/// <summary>
	/// Proxy in front of the data access of a port that provides data synchronization. Reads and
	/// writes go to the port's server and its answers to the client; the server locks the dataset
	/// for its writes itself.
	/// </summary>
	public class DataAccessSynchronizationProxy : DataAccessProxy
	{
		public DataAccessSynchronizationProxy(IDataAccessClient client, IDataAccessServer server, IDataSynchronizationProvider provider)
			: base(client, server)
		{
		}

		protected override void Sequence_ReadDataObjects(SequenceContext context, int id, DataReference[] references)
		{
			if (context == null)
			{
				context = new SequenceContext();
			}
			context.ContextInformation.SequenceFunction = delegate(SequenceContext c)
			{
				if (c.ExecutionPosition == 0)
				{
					Reference.ReadDataObjectsRequest(c.RequestIdentifier, references);
					c.Yield();
					if (c.WaitForResponse(1))
					{
						return;
					}
				}
				ReadDataObjectsResponse response = (ReadDataObjectsResponse)c.ExecutionResult.Result;
				Client.ReadDataObjectsResponse(id, response.ResponseCode, response.DataObjects);
			};
			CoRoutine.ExecuteSequence(context);
		}

		protected override void Sequence_WriteDataObjects(SequenceContext context, int id, WriteRequestData[] datas)
		{
			if (context == null)
			{
				context = new SequenceContext();
			}
			context.ContextInformation.SequenceFunction = delegate(SequenceContext c)
			{
				if (c.ExecutionPosition == 0)
				{
					Reference.WriteDataObjectsRequest(c.RequestIdentifier, datas);
					c.Yield();
					if (c.WaitForResponse(1))
					{
						return;
					}
				}
				Client.WriteDataObjectsResponse(id, c.ExecutionResult.Result.ResponseCode, c.ExecutionResult.Result.ToObject() as int[]);
			};
			CoRoutine.ExecuteSequence(context);
		}
	}
}
