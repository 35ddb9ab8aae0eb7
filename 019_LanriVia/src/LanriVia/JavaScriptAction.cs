using System;
using DradaVexPdf;

namespace LanriVia
{
	internal class JavaScriptAction : ElementBase, ScriptHandle, ISourceProvider
	{
		private string script = null;

		public override RenderResult GetSource()
		{
			return RenderResult.JavaScript;
		}

		public string GetScript()
		{
			return script;
		}

		public void SetScript(string value)
		{
			script = value;
		}

		public JavaScriptAction(string scriptText)
		{
			if (scriptText == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}
			script = scriptText;
		}

		public override void Serialize(PdfStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			PrepareEntries();
			base.Serialize(writer);
		}

		private void PrepareEntries()
		{
			AddTypeEntry();
			AddScriptEntry();
		}

		private void AddScriptEntry()
		{
			TextValue key = MakeKey(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			PdfString value = new PdfString(script);
			SetElement(key, value);
		}

		private void AddTypeEntry()
		{
			TextValue key = MakeKey(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			TextValue value = new TextValue(PdfHelper.EnumToString(GetSource()));
			SetElement(key, value);
		}
	}
}
