using System;
using DradaVexPdf;

namespace LanriVia
{
	internal class ArgumentSet
	{
		private object[] arguments = null;

		private bool changed = false;

		private PlaceholderKind owner;

		public object[] GetArguments()
		{
			return arguments;
		}

		public PlaceholderKind GetOwner()
		{
			return owner;
		}

		public bool GetChanged()
		{
			return changed;
		}

		public void SetChanged(bool value)
		{
			if (changed != value)
			{
				changed = value;
			}
		}

		public ArgumentSet(object[] arguments, PlaceholderKind owner)
		{
			if (arguments == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}
			this.arguments = arguments;
			this.owner = owner;
		}
	}
}
