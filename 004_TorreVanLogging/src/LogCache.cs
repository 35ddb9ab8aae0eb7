/*
 * Holds one cache's buffered text, its scope, creation time and the highest severity appended so
 * far.
 */
using System;
using System.Text;

namespace TorreVan.Logging {
    public class LogCache {
        public System.DateTime Created = DateTime.Now;
        public string scope = "";
        public StringBuilder CacheContent = new StringBuilder(1000);
        public LogSeverity MaximumSeverity = LogSeverity.InfoUnimportant;
    }
}
