using System.Runtime.InteropServices;

namespace LanriVia
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    internal class ElementHandle
    {
        internal ElementHandle(ContentElement parentObject, int index, bool isVisible)
        {
            this.parent = parentObject;
            this.index = index;
            this.visible = isVisible;
        }

        public ContentElement Page
        {
            get { return parent; }
        }

        internal bool IsComplete
        {
            get { return this.isComplete; }
        }

        private ContentElement parent;

        private int index = -1;

        private bool visible;

        private bool isComplete = false;
    }
}
