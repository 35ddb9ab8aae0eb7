namespace LanriVia
{
    internal class ConfigOptions
    {
        private bool isEnabled = true;

        private string title;
        private string author;

        public string Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        public string Author
        {
            get { return this.author; }
            set { this.author = value; }
        }

        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { this.isEnabled = value; }
        }
    } // class
} // namespace
