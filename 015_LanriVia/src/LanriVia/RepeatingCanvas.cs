/*
 * Holds a page box mode, canvas options, an enabled flag and a repeating flag fixed at
 * construction; Apply writes that repeating flag to a FilteredStreamWriter as "1" or "0".
 */
using System;

namespace LanriVia
{
	[Serializable]
	internal class RepeatingCanvas : IPdfObject
	{
		public new BoxMode Page()
		{
			return this.page;
		}

		public new void SetPage(BoxMode value)
		{
			this.page = value;
		}

		public new CanvasOptions Options()
		{
			return this.options;
		}

		public new void SetOptions(CanvasOptions value)
		{
			this.options = value;
		}

		public new bool IsEnabled()
		{
			return this.enabled;
		}

		public new void SetEnabled(bool value)
		{
			this.enabled = value;
		}

		/// <summary>
		/// A new canvas starts enabled.
		/// </summary>
		private bool enabled = true;
		public static string DefaultText;

		/// <summary>
		/// Only the constructor assigns this, so it cannot change afterwards.
		/// </summary>
		private bool isRepeating;

		private BoxMode page;

		private CanvasOptions options;

		public bool IsRepeating()
		{
			return this.isRepeating;
		}

		public static string ToMarkerText(bool value)
		{
			return (!value) ? "0" : "1";
		}

		public void Apply(FilteredStreamWriter writer)
		{
			// A null writer throws a plain Exception before anything is written.
			if (writer == null)
			{
				throw new Exception("Parent PdfTemplate is null");
			}
			writer.WriteText(ToMarkerText(this.IsRepeating()));
		}

		public RepeatingCanvas(bool isRepeating)
		{
			this.isRepeating = isRepeating;
		}

		/// <summary>
		/// Runs once, before the type is first used.
		/// </summary>
		static RepeatingCanvas()
		{
			RepeatingCanvas.DefaultText = "ᜄ";
		}
	}
}
