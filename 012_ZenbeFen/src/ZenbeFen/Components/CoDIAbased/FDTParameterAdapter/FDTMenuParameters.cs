/*
 * Supplies the menu template placeholders: the name and descriptor are escaped text, while the
 * element documents are inserted as they are.
 */
using CoDIA.Utilities;
using CoDIA.Infrastructure.Text.xml.TemplateBasedXmlBuilder;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{	
	internal class FDTMenuParameters : XMLDocumentEscapeParameters
	{
		internal FDTMenuParameters(XMLDocument[] elements, string name, string descriptor)
		{
			AddParameter("$(Name)", Escape(name));
			AddParameter("$(Descriptor)", Escape(descriptor));
			AddParameter("$(Elements)", elements);
		}
	}
}
