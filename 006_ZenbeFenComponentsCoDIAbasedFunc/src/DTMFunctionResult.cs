/*
 * Result object passed with each finish notification; each instance takes its own number from a
 * static counter shared by all result instances.
 */
using System.Collections;
using CoDIA.Services.Application.UserInteraction.FunctionExecutionService;

namespace ZenbeFen.Components.CoDIAbased.FunctionHandling
{
    internal class DTMFunctionResult : FunctionResult
    {
        private static int _hashHeap;

        private readonly int _hashCode;

        public DTMFunctionResult()
            : base(false)
        {
            // Post-increment, so the first result gets 0 and the next gets 1.
            _hashCode = _hashHeap++;
        }

        /// <summary>
        /// Called by GetHashData.
        /// </summary>
        /// <param name="customHashFields">Additional data for hash-value calculation.</param>
        protected override void OnGetHashData(ArrayList customHashFields)
        {
            // Adds no custom fields beyond whatever the base implementation supplies.
            base.OnGetHashData(customHashFields);
        }
    }
}
