/*
 * Supplies the $(Low) and $(High) template placeholders, each escaped for XML before insertion.
 */
using CoDIA.BasicDataTypes;
using CoDIA.Utilities;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{	
	internal class FDTRangeParameters : XMLDocumentEscapeParameters
	{
		internal FDTRangeParameters(string low, string high)
		{
			AddParameter("$(Low)", Escape(low));
			AddParameter("$(High)", Escape(high));
		}
	}
}
