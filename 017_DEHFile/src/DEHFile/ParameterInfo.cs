using CoDIA.BasicDataTypes;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CDI;

namespace DEHFile
{
    /// <summary>
    /// One entry of the write list: the parameter, the value to write and the CDI transaction that
    /// writes it (null when the parameter has no CDI address).
    /// </summary>
    public class ParameterInfo
    {
        public ParameterInfo(string name, CoDIAValue value, CDITransactionRequest transaction)
        {
            Name = name;
            Value = value;
            Transaction = transaction;
        }

        public string Name { get; private set; }

        public CoDIAValue Value { get; private set; }

        public CDITransactionRequest Transaction { get; private set; }
    }
}
