/*
 * Holds the plug-in's settings and converts them between fields and an XML text. LoadAppSettings
 * reads either the settings file or a text passed in, overwrites every field and replaces the
 * mapping table; SaveAppSettings writes the same shape back to that file. GetSearchMappings hands
 * out the live mapping table, and the search options form refills it in place before it calls the
 * save.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace MSCRM2011
{
    /// <summary>
    /// The plug-in's settings, kept as one XML text: in a file of the user's application data, or
    /// handed over by the chat client in the third field of the plug-in data. For example:
    /// &lt;AppSettings ContactAreaOff="true" ChatCreatesIncident="false" ChatCreatesActivity="true"
    /// ChatActivityName="new_webchat" UrlOrganizationName="Contoso"&gt;&lt;SearchType&gt;account&lt;/SearchType&gt;
    /// &lt;SearchMapping Type="account" ColumnHeaders="Name,E-mail" SearchFields="name"
    /// ColumnFields="name,emailaddress1" FetchXML="" /&gt;&lt;/AppSettings&gt;
    /// </summary>
    public class AppSettings
    {
        public bool ContactAreaOff;
        public bool ChatCreatesIncident;
        public bool ChatCreatesActivity;
        public string ChatActivityName = "";
        public string UrlOrganizationName = "";
        /// <summary>The contact types the chat client offers for searching.</summary>
        public List<string> SearchTypeList = new List<string>();
        private Hashtable SearchMappings = new Hashtable();

        /// <summary>Keyed by the lower-case entity type.</summary>
        public Hashtable GetSearchMappings()
        {
            // Returns the live table, not a copy, so whatever callers put in it is what
            // SaveAppSettings writes.
            return SearchMappings;
        }

        private static string SettingsFile
        {
            // Both the parameterless load and the save use this one path, so a saved file is what
            // the next load reads.
            get { return Path.Combine(Application.LocalUserAppDataPath, "settings.xml"); }
        }

        public void LoadAppSettings()
        {
            // With no file, the fields keep the values they already hold, such as the defaults of
            // a new instance.
            if (File.Exists(SettingsFile))
            {
                LoadAppSettings(File.ReadAllText(SettingsFile));
            }
        }

        public void LoadAppSettings(string Data)
        {
            // Parsing happens before any field is assigned, so malformed XML throws and leaves the
            // earlier settings as they were.
            XElement X = XElement.Parse(Data);
            // An absent attribute casts to null and falls back to false; a value XML can't read as
            // a boolean, such as "yes", throws a FormatException.
            ContactAreaOff = (bool?)X.Attribute("ContactAreaOff") ?? false;
            ChatCreatesIncident = (bool?)X.Attribute("ChatCreatesIncident") ?? false;
            ChatCreatesActivity = (bool?)X.Attribute("ChatCreatesActivity") ?? false;
            ChatActivityName = (string)X.Attribute("ChatActivityName") ?? "";
            UrlOrganizationName = (string)X.Attribute("UrlOrganizationName") ?? "";
            // The list is replaced, not appended to, with one entry per SearchType element, kept
            // in the case it was written.
            SearchTypeList = X.Elements("SearchType").Select(T => T.Value).ToList();
            // Clearing first drops any type the new text no longer mentions.
            SearchMappings.Clear();
            foreach (XElement M in X.Elements("SearchMapping"))
            {
                SearchMapping SM = new SearchMapping();
                // A missing attribute casts to null, which Split turns into an empty list.
                SM.ColumnHeaders = SearchMapping.Split((string)M.Attribute("ColumnHeaders"));
                SM.SearchFields = SearchMapping.Split((string)M.Attribute("SearchFields"));
                SM.ColumnFields = SearchMapping.Split((string)M.Attribute("ColumnFields"));
                SM.FetchXML = (string)M.Attribute("FetchXML") ?? "";
                // Keys are lower-cased and set through the indexer, so Type="Account" followed by
                // Type="account" leaves only the second mapping.
                SearchMappings[((string)M.Attribute("Type")).ToLower()] = SM;
            }
        }

        public void SaveAppSettings()
        {
            // The booleans are written as true or false, which the nullable-bool casts in the
            // loader read back.
            XElement X = new XElement("AppSettings",
                new XAttribute("ContactAreaOff", ContactAreaOff),
                new XAttribute("ChatCreatesIncident", ChatCreatesIncident),
                new XAttribute("ChatCreatesActivity", ChatCreatesActivity),
                new XAttribute("ChatActivityName", ChatActivityName),
                new XAttribute("UrlOrganizationName", UrlOrganizationName),
                SearchTypeList.Select(T => new XElement("SearchType", T)));
            foreach (DictionaryEntry E in SearchMappings)
            {
                SearchMapping SM = (SearchMapping)E.Value;
                X.Add(new XElement("SearchMapping",
                    new XAttribute("Type", E.Key),
                    new XAttribute("ColumnHeaders", string.Join(",", SM.ColumnHeaders)),
                    new XAttribute("SearchFields", string.Join(",", SM.SearchFields)),
                    new XAttribute("ColumnFields", string.Join(",", SM.ColumnFields)),
                    new XAttribute("FetchXML", SM.FetchXML)));
            }
            // The whole file is overwritten as one unindented line.
            File.WriteAllText(SettingsFile, X.ToString(SaveOptions.DisableFormatting));
        }
    }
}
