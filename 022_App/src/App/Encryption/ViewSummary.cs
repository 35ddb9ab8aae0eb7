/*
 * Records one view's list, name, type, URL and id, plus a view count, through getter and setter
 * overloads sharing one name; Copy returns a field-by-field duplicate.
 */
namespace App.Encryption
{
    internal sealed class ViewSummary
    {
        /// <summary>
        /// Starts at 0 and changes only through the ViewCount setter; no member keeps it in step
        /// with the text fields.
        /// </summary>
        private int viewCount;
        private TextBuffer listName = new TextBuffer();
        private TextBuffer viewName = new TextBuffer();
        private TextBuffer viewType = new TextBuffer();
        private TextBuffer viewUrl = new TextBuffer();
        private TextBuffer viewId = new TextBuffer();

        public ViewSummary()
        {
            viewCount = 0;
        }

        public string ListName()
        {
            return listName.o();
        }

        public string ViewName()
        {
            return viewName.o();
        }

        public string ViewType()
        {
            return viewType.o();
        }

        public string ViewUrl()
        {
            return viewUrl.o();
        }

        public string ViewId()
        {
            return viewId.o();
        }

        public int ViewCount()
        {
            return viewCount;
        }

        public void ListName(string value)
        {
            listName.r(value);
        }

        public void ViewName(string value)
        {
            viewName.r(value);
        }

        public void ViewType(string value)
        {
            viewType.r(value);
        }

        public void ViewUrl(string value)
        {
            viewUrl.r(value);
        }

        public void ViewId(string value)
        {
            viewId.r(value);
        }

        public void ViewCount(int value)
        {
            viewCount = value;
        }

        /// <summary>
        /// MemberwiseClone returns an Object of the same type holding the same field values, which
        /// callers cast back to ViewSummary.
        /// </summary>
        public System.Object Copy()
        {
            return base.MemberwiseClone();
        }
    }
}
