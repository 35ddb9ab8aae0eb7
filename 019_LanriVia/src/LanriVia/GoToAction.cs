using System;
using DradaVexPdf;

namespace LanriVia
{
	internal class GoToAction : ElementBase, ITargetProvider, ISourceProvider
	{
		private NativeDestination target = null;

		public NativeDestination GetTarget()
		{
			return target;
		}

		public void SetTarget(NativeDestination value)
		{
			target = value;
		}

		public override RenderResult GetSource()
		{
			return RenderResult.GoTo;
		}

		public GoToAction(NativeDestination destination)
		{
			if (destination == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			}
			target = destination;
		}

		public override void Serialize(PdfStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}
			PrepareEntries();
			base.Serialize(writer);
		}

		private void PrepareEntries()
		{
			AddTypeEntry();
			AddDestinationEntry();
		}

		private void AddDestinationEntry()
		{
			TextValue key = MakeKey(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			SetElement(key, GetTarget() as PageDestination);
		}

		private void AddTypeEntry()
		{
			TextValue key = MakeKey(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			TextValue value = new TextValue(PdfHelper.EnumToString(GetSource()));
			SetElement(key, value);
		}
	}
}
