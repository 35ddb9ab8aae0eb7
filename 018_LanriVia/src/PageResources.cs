namespace LanriVia
{
    internal class PageResources
    {
        private Document document;

        private ResourceTable resources;

        private ResourceEntry[] entries;

        internal PageResources(Document logArea, ResourceTable logItem, ResourceEntry[] paramInfos)
        {
            this.document = logArea;
            this.resources = logItem;
            this.entries = paramInfos;
        }

        public ResourceTable Resources
        {
            get { return resources; }
        }

        public ResourceEntry[] Entries
        {
            get { return entries; }
        }
    } // class
} // namespace
