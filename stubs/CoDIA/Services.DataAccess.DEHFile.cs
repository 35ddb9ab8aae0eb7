// Stand-in for the parts of the CoDIA data-access and function-execution services that the device
// data file calls: what a read asks for, the read answer taken from a sequence's result, and the
// exception of a function that cannot run. The framework comes with the FDT frame application
// and is not to be had here.
using System;
using CoDIA.BasicDataTypes;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.Exceptions;

namespace CoDIA.Services.Application.DataAccess
{
    public partial class DataReference
    {
        /// <summary>
        /// ReadForReading reads the value; ReadForReplacingMenuStructure reads a menu as the menu
        /// itself, with its entries.
        /// </summary>
        public enum DataReferenceOption
        {
            ReadForReading,
            ReadForReplacingMenuStructure
        }

        public DataReference(DataObjectReferenceValue dataObjectReference, DataReferenceOption option)
            : this(dataObjectReference, 0)
        {
            Option = option;
        }

        public DataReferenceOption Option { get; private set; }
    }
}

namespace CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService.DataAccessClientData
{
    public partial class ReadDataObjectsResponse
    {
        /// <summary>
        /// The read answer a sequence got: the one the data-access client handed on, or an empty
        /// one with the result code when the sequence got no data.
        /// </summary>
        public static ReadDataObjectsResponse FromResult(ExecutionResult result)
        {
            return result.Result as ReadDataObjectsResponse ?? new ReadDataObjectsResponse(result.Result.ResponseCode, null);
        }
    }
}

namespace CoDIA.Services.Application.UserInteraction.FunctionExecutionService
{
    [Serializable]
    public partial class CannotExecuteFunctionException : CoDIAException
    {
        public CannotExecuteFunctionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
