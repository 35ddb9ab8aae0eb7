#pragma warning disable
using System;
using System.CodeDom.Compiler;
using System.Dynamic;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security;

using DradaVexPdf;

namespace LanriVia
{
	internal class EntryParser
	{
		public LicenseEntry Parse(string value)
		{
			LicenseEntry entry;
			try
			{
				entry = LicenseEntry.Parse(PayloadDecoder.Decode(value));
			}
			catch (Exception ex)
			{
				throw new ParseException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), value, ex.Message));
			}
			return entry;
		}
	}
}
