/*
 * Holds a layer's opacity percent (0–100) and blend mode, and writes them out as PDF dictionary
 * entries. SaveState records a snapshot of both values, HasChanges compares the current values
 * with it, and RestoreState rolls back to it. Before serializing, AddEntries fills any entries not
 * already present. Alpha comes from the percent, but full opacity and Normal mode are used instead
 * when the layer is disabled or its box mode is None2 or Disabled.
 */
using System;

namespace LanriVia
{
	internal partial class RepeatingCanvasOptions : PdfDictionary, ILayer
	{
		private int percent;

		private BlendModeKind mode;

		private string title;

		private bool isSaved;

		private int savedPercent;

		private BlendModeKind savedMode;

		public int GetPercent()
		{
			return this.percent;
		}

		/// <summary>
		/// The stored value is clamped, so SetPercent(150) stores 100 and SetPercent(-5) stores 0.
		/// </summary>
		public void SetPercent(int value)
		{
			if (this.percent != value)
			{
				this.percent = this.ClampPercent(value);
			}
		}

		public BlendModeKind GetMode()
		{
			return this.mode;
		}

		public void SetMode(BlendModeKind value)
		{
			if (this.mode != value)
			{
				this.mode = value;
			}
		}

		protected internal string GetTitle()
		{
			return this.title;
		}

		protected internal void SetTitle(string value)
		{
			if (value == null || value.Length == 0)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}
			if (this.title != value)
			{
				this.title = value;
			}
		}

		protected internal bool GetIsSaved()
		{
			return this.isSaved;
		}

		/// <summary>
		/// Returns true only when a snapshot has been taken and either percent or mode differs from
		/// it; before the first SaveState this always returns false.
		/// </summary>
		protected internal bool HasChanges()
		{
			if (this.percent == this.savedPercent && this.mode == this.savedMode)
			{
				return false;
			}
			return this.GetIsSaved();
		}

		public RepeatingCanvasOptions()
		{
			this.percent = 100;
			this.mode = BlendModeKind.Normal;
		}

		/// <summary>
		/// Chains to the parameterless constructor and then clamps, so passing 250 yields a percent
		/// of 100.
		/// </summary>
		public RepeatingCanvasOptions(int percent) : this()
		{
			this.percent = this.ClampPercent(percent);
			this.mode = BlendModeKind.Normal;
		}

		public RepeatingCanvasOptions(int percent, BlendModeKind mode) : this(percent)
		{
			this.mode = mode;
		}

		public override void WriteObject(FilteredStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			// Entries are added just before the base class writes, so the output reflects the
			// current percent and mode for any keys not already set.
			this.AddEntries();
			base.WriteObject(writer);
		}

		protected internal void SaveState()
		{
			this.isSaved = true;
			this.savedPercent = this.percent;
			this.savedMode = this.mode;
		}

		/// <summary>
		/// Has no effect unless HasChanges reports a difference from a recorded snapshot.
		/// </summary>
		protected internal void RestoreState()
		{
			if (this.HasChanges())
			{
				this.percent = this.savedPercent;
				this.mode = this.savedMode;
			}
		}

		/// <summary>
		/// Copies through the setters, so the target's title and snapshot stay untouched.
		/// </summary>
		protected internal void CopyTo(RepeatingCanvasOptions target)
		{
			if (target == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			target.SetPercent(this.GetPercent());
			target.SetMode(this.GetMode());
		}

		private int ClampPercent(int value)
		{
			if (value < 0)
			{
				return 0;
			}
			if (value > 100)
			{
				return 100;
			}
			return value;
		}

		private void AddEntries()
		{
			if (!this.ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11)))
			{
				this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11)));
			}
			if (!this.ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11)))
			{
				this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), new RepeatingCanvas(false));
			}
			if (!this.ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11)))
			{
				// The percent maps linearly to alpha, so 75 becomes 0.75; a disabled layer, or box
				// mode None2 or Disabled, forces the value to 1.
				float strokeAlpha = this.GetPercent() / 100f;
				if (!this.IsEnabled() || this.GetBoxMode() == BoxMode.None2 || this.GetBoxMode() == BoxMode.Disabled)
				{
					strokeAlpha = 1f;
				}
				this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), new PdfRealValue(strokeAlpha));
			}
			if (!this.ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11)))
			{
				float fillAlpha = this.GetPercent() / 100f;
				if (!this.IsEnabled() || this.GetBoxMode() == BoxMode.None2 || this.GetBoxMode() == BoxMode.Disabled)
				{
					fillAlpha = 1f;
				}
				this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), new PdfRealValue(fillAlpha));
			}
			if (!this.ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11)))
			{
				// The enum member's name itself is written as the blend value, so renaming a
				// BlendModeKind member changes the output.
				string blendMode = this.GetMode().ToString();
				if (!this.IsEnabled() || this.GetBoxMode() == BoxMode.None2 || this.GetBoxMode() == BoxMode.Disabled)
				{
					blendMode = BlendModeKind.Normal.ToString();
				}
				this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), new TextElement(blendMode));
			}
		}
	}
}
