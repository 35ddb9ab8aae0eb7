/*
 * Supplies the unit template placeholders. The descriptor becomes a whole attribute, so "bar"
 * gives descriptor="bar"; the one-argument constructor leaves $(Descriptor) empty, so no attribute
 * is written.
 */
using System;
using CoDIA.Utilities;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{	
	internal class FDTUnitParameters : XMLDocumentEscapeParameters
	{
		private const string Descriptor = "descriptor=\"$\"";
		
		internal FDTUnitParameters(string unit)
		{
			AddParameter("$(Unit)", Escape(unit));
			AddParameter("$(Descriptor)", string.Empty);
		}
		
		internal FDTUnitParameters(string unit, string descriptor)
		{
			AddParameter("$(Unit)", Escape(unit));
			AddParameter("$(Descriptor)", Descriptor.Replace("$", Escape(descriptor)));
		}
	}
}
