/*
 * Contract for a server-run function: optional Parse of parameters, then Execute.
 */
namespace ZenbeFen.Components.CoDIAbased.FunctionHandling.Interfaces
{
    internal interface IDTMFunction
    {
        void Execute();
        void Parse(string parameters);
    }
}
