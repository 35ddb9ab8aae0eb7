// Stand-in for the design-by-contract check of the CoDIA infrastructure that a DTM's user
// interface calls on its parameters.
namespace CoDIA.Infrastructure.DesignByContract
{
    public static partial class DbC
    {
        public static void RequireParameterNotNull(object sender, object parameter)
        {
            Assert(sender, parameter != null, "required parameter is null");
        }
    }
}
