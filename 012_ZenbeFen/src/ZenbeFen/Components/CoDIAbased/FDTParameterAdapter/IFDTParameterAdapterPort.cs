namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{
    /// <summary>
    /// Marks the ports of the FDT parameter adapter that serve FDT parameters or documentation.
    /// </summary>
    public interface IFDTParameterAdapterPort
    {
    }
}
