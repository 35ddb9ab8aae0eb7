#pragma warning disable
using System;
using System.Runtime.CompilerServices;

using DradaVexPdf;

namespace LanriVia
{
	internal class ParseException : Exception
	{
		public ParseException(string message)
			: this(message, null)
		{
		}

		public ParseException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
