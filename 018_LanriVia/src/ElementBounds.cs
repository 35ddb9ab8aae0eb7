using System.Runtime.InteropServices;
using System.Drawing;

namespace LanriVia
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    internal class ElementBounds
    {
        internal ElementBounds(ContentElement parentObject, int pageIndex,
            RectangleF clipBounds, int documentPageIndex)
        {
            this.parent = parentObject;
            this.pageIndex = pageIndex;
            this.clipBounds = clipBounds;
            this.documentPageIndex = documentPageIndex;
        }

        private ContentElement parent;

        private int pageIndex = -1;

        private RectangleF clipBounds = RectangleF.Empty;

        private int documentPageIndex = -1;
    }
}
