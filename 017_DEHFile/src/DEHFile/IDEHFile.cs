/*
 * Sets out what callers can do with a loaded device data file of either format. They can read its
 * header, error and format, and save or serialise it. They can get and set parameter values
 * directly or from a CDI transaction response, build CDI read and write requests, and list
 * parameter references or the write list.
 */
using System.Collections.Generic;

using CoDIA.BasicDataTypes;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CDI;

using EH.DeviceModel.DataAccess.Data.FileStructure;
using BinaryHeader = EH.DeviceModel.DataAccess.Data.BinaryHeader;

namespace DEHFile
{
    /// <summary>
    /// A device data file in either format: the old standard/reduced format or xDEH.
    /// </summary>
    public interface IDEHFile
    {
        BinaryHeader.BinaryHeader BinaryHeader { get; set; }

        FileError Error { get; }

        BinaryHeader.FileType FileFormat { get; }

        /// <summary>
        /// SaveTo returns its problem as a FileError, and ToByteArray gives one through its out
        /// parameter.
        /// </summary>
        FileError SaveTo(string file);

        byte[] ToByteArray(out FileError error);

        CoDIAValue GetParameterValue(string parameterReference);

        bool SetParameterValue(string parameterReference, CoDIAValue value);

        CoDIAValue SetParameterValue(string parameterReference, CDITransactionResponse transactionResponse);

        CDITransactionRequest GetCDIReadTransaction(string parameterReference);

        CDITransactionRequest GetCDIWriteTransaction(string parameterReference);

        string[] GetParameterReferences(eReferenceList listType);

        List<ParameterInfo> GetWriteList();
    }
}
