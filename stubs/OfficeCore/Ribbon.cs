// Stand-in for the ribbon interfaces of the Office core library (office.dll): the add-in hands its
// ribbon to the host through IRibbonExtensibility, and the host hands IRibbonUI and IRibbonControl
// to the add-in's ribbon callbacks.
namespace Microsoft.Office.Core
{
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    public interface IRibbonUI
    {
        void Invalidate();
    }

    public interface IRibbonControl
    {
    }
}
