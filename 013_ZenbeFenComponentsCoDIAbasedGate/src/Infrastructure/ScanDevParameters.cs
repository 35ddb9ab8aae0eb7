/*
 * Carries the state of one device scan step as a ScanParameters subclass: the original scan
 * settings, found devices, outgoing transaction requests, incoming transaction responses and an
 * error text. Each value has a matching flag. Paired Set and Clear methods keep each value and its
 * flag in step, so callers test the flag rather than the value. The full constructor fills devices
 * and requests and clears responses and error. The other constructor records only the original
 * parameters.
 */
using System;
using CoDIA.BasicDataTypes;
using CoDIA.Services.Application.Communication.ScanningService;
using CoDIA.Services.Application.Communication.TransactionManagementService;

namespace ZenbeFen.Components.CoDIAbased.GatewayInterfaces.Infrastructure
{
    [Serializable]
    public class ScanDevParameters : ScanParameters
    {
        #region Properties

        public ScanParameters OriginScanParameters
        {
            get;
            private set;
        }

        public FoundDevicesInformation FoundDevicesInformation
        {
            get;
            private set;
        }

        public Boolean IsDeviceFound
        {
            get;
            private set;
        }

        public TransactionResponseBase[] TransactionResponses
        {
            get;
            private set;
        }

        public Boolean IsTransactionResponse
        {
            get;
            private set;
        }

        public TransactionRequestBase[] TransactionRequests
        {
            get;
            private set;
        }

        public Boolean IsTransactionRequest
        {
            get;
            private set;
        }

        public String Error
        {
            get;
            private set;
        }

        public Boolean IsError
        {
            get;
            private set;
        }

        #endregion Properties

        #region ctor

        /// <summary>
        /// OriginScanParameters stays null on this path; the responses and error start cleared,
        /// with their flags false.
        /// </summary>
        public ScanDevParameters(FoundDevicesInformation foundDevicesInformation, TransactionRequestBase[] transactionRequests)
        {
            SetFoundDevices(foundDevicesInformation);
            SetTransactionRequests(transactionRequests);
            ClearTransactionResponse();
            ClearError();
        }

        /// <summary>
        /// Only the original parameters are recorded; every flag stays false and every other
        /// property stays null until a Set method runs.
        /// </summary>
        public ScanDevParameters(ScanParameters scanParameters)
        {
            OriginScanParameters = scanParameters;
        }
        #endregion ctor

        #region Methods

        public void SetError(String error)
        {
            Error = error;
            // The flag is set even for a null or empty message, so IsError, not Error, tells
            // whether a failure was recorded.
            IsError = true;
        }

        public void ClearError()
        {
            Error = null;
            IsError = false;
        }

        public void ClearTransactionResponse()
        {
            TransactionResponses = null;
            IsTransactionResponse = false;
        }

        public void SetTransactionResponse(TransactionResponseBase[] transactionResponses)
        {
            TransactionResponses = transactionResponses;
            IsTransactionResponse = true;
        }

        public void SetFoundDevices(FoundDevicesInformation foundDevicesInformation)
        {
            FoundDevicesInformation = foundDevicesInformation;
            // The flag follows null-ness: a null argument gives IsDeviceFound false, and any
            // instance gives true.
            IsDeviceFound = (FoundDevicesInformation != null);
        }

        public void ClearTransactionRequests()
        {
            TransactionRequests = null;
            IsTransactionRequest = false;
        }

        public void SetTransactionRequests(TransactionRequestBase[] transactionRequests)
        {
            TransactionRequests = transactionRequests;
            // Unlike SetFoundDevices, the flag becomes true for any argument, including null or an
            // empty array.
            IsTransactionRequest = true;
        }

        #endregion Methods
    }
}
