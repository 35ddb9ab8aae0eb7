using CoDIA.Services.Application.UserInteraction.FunctionExecutionService;

namespace ZenbeFen.Components.CoDIAbased.FunctionHandling
{
    /// <summary>
    /// Implementation of function handling.
    /// </summary>
    public class FunctionHandler
    {
        #region Interface

        /// <summary>
        /// Creates an instance of the service server.
        /// </summary>
        /// <param name="serviceClient">
        /// Reference to the service client
        /// </param>
        /// <returns>Reference to the created service server.</returns>
        public IFunctionExecutionServer GetServer(IFunctionExecutionClient serviceClient)
        {
            FunctionExecutionServer serviceServer = new FunctionExecutionServer(serviceClient);
            return serviceServer;
        }

        #endregion
    }
}
