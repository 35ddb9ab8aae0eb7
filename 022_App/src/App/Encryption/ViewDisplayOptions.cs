/*
 * Holds display settings for one view: list, view name, fields, query, view data and row limit as
 * text, plus default and paged flags. Each setting has a getter and a setter overload sharing one
 * name. No member checks or converts a value, and Copy returns a field-by-field duplicate.
 */
namespace App.Encryption
{
    internal sealed class ViewDisplayOptions
    {
        private bool isDefault;
        private bool isPaged;

        private TextBuffer listName = new TextBuffer();
        private TextBuffer viewName = new TextBuffer();
        private TextBuffer viewFields = new TextBuffer();
        private TextBuffer query = new TextBuffer();
        private TextBuffer viewData = new TextBuffer();
        /// <summary>
        /// The row limit is kept as text here, whereas ViewParameters keeps it as an int.
        /// </summary>
        private TextBuffer rowLimit = new TextBuffer();


        /// <summary>
        /// Both flags start false, and every buffer starts as a newly constructed TextBuffer.
        /// </summary>
        public ViewDisplayOptions()
        {
            this.isDefault = false;
            isPaged = false;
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

        public string ViewData()
        {
            return viewData.o();
        }

        public string RowLimit()
        {
            return rowLimit.o();
        }

        public bool IsDefault()
        {
            return this.isDefault;
        }

        public bool IsPaged()
        {
            return isPaged;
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

        public void ViewData(string value)
        {
            viewData.r(value);
        }

        public void RowLimit(string value)
        {
            rowLimit.r(value);
        }

        public void IsDefault(bool value)
        {
            this.isDefault = value;
        }

        public void IsPaged(bool value)
        {
            isPaged = value;
        }

        /// <summary>
        /// MemberwiseClone copies each field as it stands without calling any TextBuffer member.
        /// The result is returned as Object, so callers cast it back to ViewDisplayOptions.
        /// </summary>
        public System.Object Copy()
        {
            return base.MemberwiseClone();
        }
    }
}
