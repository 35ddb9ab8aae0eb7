/*
 * Supplies the variant template placeholders; the format is escaped, but the type, display text
 * and list are passed unchanged.
 */
using System;
using CoDIA.Utilities;
using CoDIA.Infrastructure.Text.xml.TemplateBasedXmlBuilder;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{	
	internal class FDTVariantParameters : XMLDocumentEscapeParameters
	{
		/// <summary>
		/// Builds the length attribute, so 4 gives byteLength="4"; zero gives null and no attribute
		/// is written.
		/// </summary>
		private string BitLength(uint argument)
		{
			if (argument != 0)
				return "byteLength=\"" + argument + "\"";
				
			return null;
		}

		internal FDTVariantParameters(string type, uint bitlen, string display, string format, XMLDocument[] list)
		{
			AddParameter("$(Type)", type);
			AddParameter("$(Length)", BitLength(bitlen));
			AddParameter("$(Format)", Escape(format));
			AddParameter("$(Value)", display);
			AddParameter("$(List)", list);
		}
	}
}
