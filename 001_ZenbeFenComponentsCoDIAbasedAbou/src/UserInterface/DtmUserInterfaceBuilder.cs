/*
 * Overrides layout lookup so that one named layout comes from an embedded XML resource, while
 * every other name is handled by the base builder.
 */
using ZenbeFen.Frameworks.GenericUI.Presentation;

namespace ZenbeFen.Components.CoDIAbased.AboutBoxDialog.UserInterface
{
    public class DtmUserInterfaceBuilder : ZenbeFen.Frameworks.GenericUI.Presentation.DtmUserInterfaceBuilder
    {
        public DtmUserInterfaceBuilder()
        {
        }

        protected override string GetUserInterfaceLayout(string layoutName)
        {
            // The comparison ignores case, so "custommodule" or "CUSTOMMODULE" also selects the
            // embedded layout.
            if (string.Compare(layoutName, "CustomModule", true) == 0)
            {
                return this.GetEmbeddedResourceString(typeof(DtmUserInterfaceBuilder), "CustomModuleUserInterfaceLayout.xml");
            }
            else
            {
                return base.GetUserInterfaceLayout(layoutName);
            }
        }
    }
}
