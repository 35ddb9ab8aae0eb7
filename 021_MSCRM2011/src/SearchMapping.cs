using System;
using System.Collections.Generic;
using System.Linq;

namespace MSCRM2011
{
    /// <summary>
    /// How one contact type is searched and shown: either the fields matched by a plain search or a
    /// FetchXML query with %SearchFor% and %SearchExact%, and the result columns with their headers.
    /// </summary>
    public class SearchMapping
    {
        public List<string> ColumnHeaders = new List<string>();
        public List<string> SearchFields = new List<string>();
        public List<string> ColumnFields = new List<string>();
        public string FetchXML = "";

        /// <summary>"name, emailaddress1" gives name and emailaddress1; an empty text gives none.</summary>
        public static List<string> Split(string List)
        {
            return (List ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(F => F.Trim()).ToList();
        }
    }
}
