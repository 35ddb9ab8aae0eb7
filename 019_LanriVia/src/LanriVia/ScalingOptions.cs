using System;

namespace LanriVia
{
	internal class ScalingOptions : PdfDictionary, PdfOpacity
	{
		private int opacity;
		private BlendMode blendMode;
		private string targetPageNumbers;
		private bool isBeginOpacityChange;
		private int saveOpacity;
		private BlendMode saveBlendMode;
		public int Percentage
		{
			get
			{
				return opacity;
			}
			set
			{
				int calculatedValue = CalculateOpacity(value);
				if (opacity != calculatedValue)
				{
					opacity = calculatedValue;
				}
			}
		}

		public BlendMode Mode
		{
			get
			{
				return blendMode;
			}
			set
			{
				if (blendMode != value)
				{
					blendMode = value;
				}
			}
		}

		protected internal string Caption
		{
			get
			{
				return targetPageNumbers;
			}
		}

		protected internal void SetCaption(string value)
		{
			if (value == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			if (value.Length == 0)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			if (targetPageNumbers != value)
			{
				targetPageNumbers = value;
			}
		}

		protected internal bool StateSaved
		{
			get
			{
				return isBeginOpacityChange;
			}
		}

		protected internal bool HasChanged()
		{
			if (opacity != saveOpacity || blendMode != saveBlendMode)
			{
				return StateSaved;
			}
			return false;
		}

		public ScalingOptions()
		{
			opacity = 100;
			blendMode = BlendMode.Normal;
		}

		public ScalingOptions(int opacity)
			: this()
		{
			this.opacity = CalculateOpacity(opacity);
			blendMode = BlendMode.Normal;
		}

		public ScalingOptions(int opacity, BlendMode blendMode)
			: this(opacity)
		{
			this.blendMode = blendMode;
		}

		public override void Serialize(PdfStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			Init();
			base.Serialize(writer);
		}

		protected internal void SaveState()
		{
			isBeginOpacityChange = true;
			saveOpacity = opacity;
			saveBlendMode = blendMode;
		}

		protected internal void RestoreState()
		{
			if (HasChanged())
			{
				opacity = saveOpacity;
				blendMode = saveBlendMode;
			}
		}

		protected internal void CopyTo(ScalingOptions parameters)
		{
			if (parameters == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}
			parameters.Percentage = Percentage;
			parameters.Mode = Mode;
		}

		private int CalculateOpacity(int opacity)
		{
			if (opacity > 100)
			{
				return 100;
			}
			if (opacity < 0)
			{
				return 0;
			}
			return opacity;
		}

		private void Init()
		{
			if (!ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)))
			{
				TextValue typeValue = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), typeValue);
			}
			if (!ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)))
			{
				BooleanItem flagValue = new BooleanItem(false);
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), flagValue);
			}
			if (!ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)))
			{
				float strokeOpacity = Percentage / 100f;
				if (!IsEnabled || Owner == ColorMode.PdfA || Owner == ColorMode.PdfX)
				{
					strokeOpacity = 1f;
				}
				PdfNumber strokeValue = new PdfNumber(strokeOpacity);
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), strokeValue);
			}
			if (!ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)))
			{
				float fillOpacity = Percentage / 100f;
				if (!IsEnabled || Owner == ColorMode.PdfA || Owner == ColorMode.PdfX)
				{
					fillOpacity = 1f;
				}
				PdfNumber fillValue = new PdfNumber(fillOpacity);
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), fillValue);
			}
			if (!ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)))
			{
				string blendName = Mode.ToString();
				if (!IsEnabled || Owner == ColorMode.PdfA || Owner == ColorMode.PdfX)
				{
					blendName = BlendMode.Normal.ToString();
				}
				TextValue blendValue = new TextValue(blendName);
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), blendValue);
			}
		}
	}
}
