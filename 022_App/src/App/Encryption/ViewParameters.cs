/*
 * Carries the inputs for one view request: list, view name, fields, query, type and id as text,
 * and the row limit as an int. Each value has a getter and a setter overload sharing one name, and
 * no setter validates its input. Copy returns a field-by-field duplicate.
 */
using System;
namespace App.Encryption
{
    internal sealed class ViewParameters
    {

        /// <summary>
        /// Starts at 0, unlike the 100 that SoapViewCommand uses; nothing in this class substitutes
        /// a default.
        /// </summary>
        private int rowLimit;
        private TextBuffer listName = new TextBuffer();
        private TextBuffer viewName = new TextBuffer();
        private TextBuffer viewFields = new TextBuffer();
        private TextBuffer query = new TextBuffer();
        private TextBuffer viewType = new TextBuffer();
        private TextBuffer viewId = new TextBuffer();


        public ViewParameters()
        {
            rowLimit = 0;
        }
        public string ListName()
        {
            return listName.o();
        }

        public string ViewName()
        {
            return viewName.o();
        }

        public string ViewFields()
        {
            return viewFields.o();
        }

        public string Query()
        {
            return query.o();
        }

        public string ViewType()
        {
            return viewType.o();
        }

        public string ViewId()
        {
            return viewId.o();
        }

        public int RowLimit()
        {
            return rowLimit;
        }

        public void ListName(string value)
        {
            listName.r(value);
        }

        public void ViewName(string value)
        {
            viewName.r(value);
        }

        public void ViewFields(string value)
        {
            viewFields.r(value);
        }

        public void Query(string value)
        {
            query.r(value);
        }

        public void ViewType(string value)
        {
            viewType.r(value);
        }

        public void ViewId(string value)
        {
            viewId.r(value);
        }

        public void RowLimit(int value)
        {
            rowLimit = value;
        }

        /// <summary>
        /// MemberwiseClone returns an Object of the same type holding the same field values, which
        /// callers cast back to ViewParameters.
        /// </summary>
        public System.Object Copy()
        {
            return base.MemberwiseClone();
        }
    }
}
