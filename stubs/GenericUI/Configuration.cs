// Stand-in for the configuration of the maker's GenericUI framework: the settings of the DTM user
// interface, read from the config of its control module. It keeps only what the user-interface
// module calls.
using System;

namespace ZenbeFen.Frameworks.GenericUI.Configuration
{
    public interface IDtmSettings
    {
        /// <summary>
        /// The menu of the device model that the identification area shows.
        /// </summary>
        string DtmIdentificationAreaMenu { get; }

        /// <summary>
        /// The access (OFFLINE or ONLINE) of the root menus the user interface shows.
        /// </summary>
        string RootMenuAccess { get; }
    }

    public class GuiConfiguration
    {
        public GuiConfiguration(Func<string, string> getConfigAttribute)
        {
            DtmSettings = new DtmSettings(getConfigAttribute("DtmIdentificationAreaMenu"), getConfigAttribute("RootMenuAccess"));
        }

        public IDtmSettings DtmSettings { get; private set; }
    }

    internal class DtmSettings : IDtmSettings
    {
        public DtmSettings(string dtmIdentificationAreaMenu, string rootMenuAccess)
        {
            DtmIdentificationAreaMenu = dtmIdentificationAreaMenu;
            RootMenuAccess = rootMenuAccess;
        }

        public string DtmIdentificationAreaMenu { get; private set; }

        public string RootMenuAccess { get; private set; }
    }
}
