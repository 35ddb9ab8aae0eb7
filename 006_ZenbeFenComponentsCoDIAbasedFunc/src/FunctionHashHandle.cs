/*
 * Handle identifying one accepted function request; each instance numbers itself from a static
 * counter separate from the one in the result class.
 */
using System;
using System.Collections;

using CoDIA.Services.Application.UserInteraction.FunctionExecutionService;

namespace ZenbeFen.Components.CoDIAbased.FunctionHandling
{
    [Serializable]
    internal class FunctionHashHandle : FunctionInstanceHandle
    {
        /// <summary>
        /// Always increasing number (application wide).
        /// </summary>
        private static int _hashHeap;

        private readonly int _hashCode;

        public FunctionHashHandle():base(false)
        {
            _hashCode = _hashHeap++;
        }

        /// <summary>
        /// Adds nothing to customHashFields and does not call the base method.
        /// </summary>
        protected override void OnGetHashData(ArrayList customHashFields)
        {
        }
    }
}
