/*
 * Supplies the placeholders for one variable element. Plain text values are escaped, while the
 * node, variant and unit are inserted unescaped as given.
 */
using System;
using CoDIA.Utilities;
using CoDIA.Infrastructure.Text.xml.TemplateBasedXmlBuilder;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{	
	internal class FDTVariableParameters : XMLDocumentEscapeParameters
	{
		private const string Writable = "fdt:writeAccess=\"$\"";

		internal FDTVariableParameters(string name, string descriptor, string node, string status,
		           string display, XMLDocument variant, XMLDocument unit, XMLDocument[] ranges, object bWritable)
		{
			AddParameter("$(Name)", Escape(name));
			AddParameter("$(Descriptor)", Escape(descriptor));
			AddParameter("$(Node)", node);
			AddParameter("$(Value)", Escape(display));
			AddParameter("$(Variant)", variant);
			AddParameter("$(Unit)", unit);
		
			// Ranges are wrapped in a single fdt:Ranges fragment only when some exist; otherwise
			// the placeholder gets null.
			if (ranges != null && ranges.Length > 0)
				AddParameter("$(Ranges)", new XMLDocumentFragment("fdt:Ranges", ranges).ToString());
			else
				AddParameter("$(Ranges)", null as string);

			// A null flag leaves the write-access attribute out. Any other object must be a boxed
			// bool, or the cast throws InvalidCastException.
			AddParameter("$(Writable)", (bWritable == null) ? null : Writable.Replace("$", Escape((bool)bWritable)));
			
			AddParameter("$(Status)", Escape(status));
		}
	}
}
