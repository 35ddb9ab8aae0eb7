/*
 * Signals that processing should stop, as a CoDIA exception classified as a warning rather than an
 * error. Every constructor passes that classification to the base. Those without a message use the
 * fixed text, and those with an inner exception keep it as the cause.
 */
using System;
using System.Runtime.Serialization;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService
{
	#region class AbortProcessingException
	
	
	[Serializable]
	public class AbortProcessingException : CoDIA.Infrastructure.Exceptions.CoDIAException
	{ 
        private const string ExceptionMessage =
            "need to abort processing";

        private const CoDIA.Infrastructure.Exceptions.ExceptionClassification ExceptionClass =
            CoDIA.Infrastructure.Exceptions.ExceptionClassification.Warning;


        public AbortProcessingException()
            : base(ExceptionClass, ExceptionMessage)
        {
        }

        public AbortProcessingException(Exception innerException)
            : base(ExceptionClass, ExceptionMessage, innerException)
        {
        }

        public AbortProcessingException(string message)
            : base(ExceptionClass, message)
        {
        }

        public AbortProcessingException(string message, Exception innerException)
            : base(ExceptionClass, message, innerException)
        {
        }

        /// <summary>
        /// Restores the exception from serialized data; deserialization of this Serializable
        /// exception calls this constructor.
        /// </summary>
        protected AbortProcessingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }


	#endregion
}
