using System;
using System.Collections;
using CoDIA.Services.Application.UserInteraction.FunctionExecutionService;

namespace CoDIA.Service.Application.UserInteraction.FunctionExecutionService.Utilities
{
	/// <summary>
	/// Utility class for a function instance handle with a hashing log
	/// of this object.
	/// </summary>
	[Serializable]
    public class FunctionHashHandle : FunctionInstanceHandle
    {
        /// <summary>
        /// Shared counter, so each new handle gets the next number: 0, 1, 2 and so on. Increments
        /// are not synchronised.
        /// </summary>
        private static int _HashHeap;
        private int _HashCode;

        public FunctionHashHandle()
            : base(false)
        {
            _HashCode = _HashHeap++;
        }

        /// <summary>
        /// Nothing is added to the hash fields, so _HashCode never takes part in hashing.
        /// </summary>
        protected override void OnGetHashData(ArrayList customHashFields)
        {
        }
    }
}
