using CoDIA.Services.Application.Communication.CommunicationManagementService;


namespace ZenbeFen.Components.CoDIAbased.CommunicationManagement
{
    /// <summary>
    /// Inherits <see cref="OpenRequestParameters" />, internally we can control the new open connection.
    /// </summary>
    internal sealed class InternalOpenRequestParameters : OpenRequestParameters
    {
        /// <summary>
        /// The caller's original parameters, kept alongside the flag since this wrapper itself is
        /// built with the base constructor only.
        /// </summary>
        public OpenRequestParameters Parameters { get; private set; }
        /// <summary>
        /// Set only through the constructor.
        /// </summary>
        public bool IsNewConnection { get; private set; }

        /// <summary>
        /// Constructor overloading with new properties to control the new flow.
        /// </summary>
        public InternalOpenRequestParameters(OpenRequestParameters parameters, bool isNewConnection) : base()
        {
            Parameters = parameters;
            IsNewConnection = isNewConnection;
        }
    }
}
