// Stand-in for the .NET Framework's System.Deployment (ClickOnce), whose ApplicationDeployment
// Mono's System.Deployment lacks. Nothing here is deployed by ClickOnce, so CurrentDeployment
// throws InvalidDeploymentException, as it does for an application started directly.
namespace System.Deployment.Application
{
    public class ApplicationDeployment
    {
        private ApplicationDeployment() { }

        public static ApplicationDeployment CurrentDeployment
        {
            get { throw new InvalidDeploymentException("The application is not deployed by ClickOnce."); }
        }

        public Version CurrentVersion { get; private set; }
    }

    public class InvalidDeploymentException : Exception
    {
        public InvalidDeploymentException(string message) : base(message) { }
    }
}
