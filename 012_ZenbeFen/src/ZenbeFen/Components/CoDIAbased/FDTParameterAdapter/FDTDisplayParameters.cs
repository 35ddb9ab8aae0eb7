/*
 * Fills the $(Value) template placeholder with the display text, escaped for XML.
 */
using CoDIA.Utilities;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{	
	internal class FDTDisplayParameters : XMLDocumentEscapeParameters
	{
		internal FDTDisplayParameters(string display)
		{
			AddParameter("$(Value)", Escape(display));
		}
	}
}
