/*
 * Adds to the partial renderer a check on its current value, two small nested value types and four
 * private delegate signatures.
 */
using System;
using System.Drawing;

namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer2 : FormFieldImpl, IDrawable, IDisposable, IPdfElement, IPageRenderer
	{
		/// <summary>
		/// Null gives false, any non-string object gives true, and a string is true only when its
		/// length is above zero, so "" gives false.
		/// </summary>
		private bool IsNonEmptyString()
		{
			object obj = this.GetOrCreateValue();
			if (obj == null)
			{
				return false;
			}
			if (!(obj is string))
			{
				return true;
			}
			string text = (string)obj;
			return text.Length != 0;
		}

		private ContentBuffer BuildElement()
		{
			return null;
		}

		/// <summary>
		/// Copies of this struct share the Source and Owner objects but not the rectangles.
		/// </summary>
		private struct PageBox
		{
			public PageWrapper Source;

			public RectangleF Bounds;

			public RectangleF ClipBounds;

			public IPdfElement Owner;

			public PageBox(PageWrapper source, RectangleF bounds, RectangleF clipBounds, IPdfElement owner)
			{
				this.Source = source;
				this.Bounds = bounds;
				this.ClipBounds = clipBounds;
				this.Owner = owner;
			}
		}

		private struct LabelSize
		{
			public string Label;

			public float Size;

			public LabelSize(string label, float size)
			{
				this.Label = label;
				this.Size = size;
			}
		}

		private delegate object ContentFactory();

		private delegate void ContentChangedHandler(object value);

		private delegate void RenderState();

		private delegate ContentBuffer ElementFactory();
	}
}
