namespace LanriVia
{
    /// <summary>
    /// Stands for an object of the document that is written in its place
    /// </summary>
    internal interface IPdfLayer
    {
        IPdfElement GetContainer();
    }
}
