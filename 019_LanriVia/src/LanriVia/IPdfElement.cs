/*
 * Gives every PDF object class one shared set of members without a common base class. A C#
 * extension block on IPdfElement adds the Owner, Parent and IsEnabled properties and the WriteTo
 * and Serialize methods. Each of them switches on the element's runtime type and forwards to that
 * class's own member. The getters return a fixed default for null or unlisted elements, and the
 * setters ignore such elements. Writing an unlisted or null element throws instead.
 */
using System;

namespace LanriVia
{
	/// <summary>
	/// A PDF object: dictionary, array, name, string, number, boolean, reference or stream.
	/// Each object class names its standard, colour space, enabled flag and writer in its own
	/// way; the members below reach them through the element's class.
	/// </summary>
	internal interface IPdfElement
	{
	}

	/// <summary>
	/// Each of the seven switches lists the same fifteen classes in the same order. A new element
	/// class must be added to all seven, or it silently reads defaults and fails to write.
	/// </summary>
	internal static class PdfElementMembers
	{
		/// <summary>
		/// Callers use these members as if IPdfElement declared them, for example element.Owner =
		/// ColorMode.Pdf or element.WriteTo(writer).
		/// </summary>
		extension(IPdfElement element)
		{
			/// <summary>PDF standard the object is written to</summary>
			public ColorMode Owner
			{
				get
				{
					// Type patterns never match null, so a null element or a class not listed here
					// falls through to the default below.
					switch (element)
					{
						case PdfDictionary d: return d.Owner;
						case ElementList l: return l.get_Owner();
						case LongItem n: return n.GetOwner();
						case PdfNumber n: return n.Style();
						case BooleanItem b: return b.Owner;
						case TextValue t: return t.Owner;
						case TextSink t: return t.Owner;
						case PdfString s: return s.GetFilter();
						case PdfReference r: return r.Owner;
						case PageWrapper w: return w.Owner;
						case FilterNode f: return f.Owner;
						case CanvasBox c: return c.Style;
						case CanvasProxy c: return c.GetStyle();
						case LayoutResult r: return r.Style();
						case RepeatingCanvasRenderer2 r: return r.RenderContext;
					}
					// This is the fallback for null and unlisted elements, so the getter always
					// returns a value.
					return ColorMode.Pdf;
				}
				set
				{
					// For null or an unlisted class no case matches and the value is dropped
					// without error, so a later get still returns ColorMode.Pdf rather than the
					// value that was set.
					switch (element)
					{
						case PdfDictionary d: d.Owner = value; break;
						case ElementList l: l.set_Owner(value); break;
						case LongItem n: n.SetOwner(value); break;
						case PdfNumber n: n.Style(value); break;
						case BooleanItem b: b.Owner = value; break;
						case TextValue t: t.Owner = value; break;
						case TextSink t: t.Owner = value; break;
						case PdfString s: s.SetFilter(value); break;
						case PdfReference r: r.Owner = value; break;
						case PageWrapper w: w.Owner = value; break;
						case FilterNode f: f.Owner = value; break;
						case CanvasBox c: c.Style = value; break;
						case CanvasProxy c: c.SetStyle(value); break;
						case LayoutResult r: r.Style(value); break;
						case RepeatingCanvasRenderer2 r: r.RenderContext = value; break;
					}
				}
			}

			/// <summary>Colour space the object's colours are written in</summary>
			public ColorSpaceKind Parent
			{
				get
				{
					switch (element)
					{
						case PdfDictionary d: return d.Context;
						case ElementList l: return l.get_Style();
						case LongItem n: return n.GetParent();
						case PdfNumber n: return n.Layout();
						case BooleanItem b: return b.Context;
						case TextValue t: return t.Reference;
						case TextSink t: return t.Reference;
						case PdfString s: return s.GetOwner();
						case PdfReference r: return r.Parent;
						case PageWrapper w: return w.Parent;
						case FilterNode f: return f.Context;
						case CanvasBox c: return c.Border;
						case CanvasProxy c: return c.GetBorder();
						case LayoutResult r: return r.Layout();
						case RepeatingCanvasRenderer2 r: return r.Canvas;
					}
					// The fallback works as it does for Owner: null and unlisted elements read as
					// Rgb.
					return ColorSpaceKind.Rgb;
				}
				set
				{
					// Setting this on an unlisted class has no effect, so its Parent stays Rgb.
					switch (element)
					{
						case PdfDictionary d: d.Context = value; break;
						case ElementList l: l.set_Style(value); break;
						case LongItem n: n.SetParent(value); break;
						case PdfNumber n: n.Layout(value); break;
						case BooleanItem b: b.Context = value; break;
						case TextValue t: t.Reference = value; break;
						case TextSink t: t.Reference = value; break;
						case PdfString s: s.SetOwner(value); break;
						case PdfReference r: r.Parent = value; break;
						case PageWrapper w: w.Parent = value; break;
						case FilterNode f: f.Context = value; break;
						case CanvasBox c: c.Border = value; break;
						case CanvasProxy c: c.SetBorder(value); break;
						case LayoutResult r: r.Layout(value); break;
						case RepeatingCanvasRenderer2 r: r.Canvas = value; break;
					}
				}
			}

			/// <summary>Whether the object is encrypted when written</summary>
			public bool IsEnabled
			{
				get
				{
					switch (element)
					{
						case PdfDictionary d: return d.IsEnabled;
						case ElementList l: return l.get_Visible();
						case LongItem n: return n.GetIsActive();
						case PdfNumber n: return n.Enabled();
						case BooleanItem b: return b.Visible;
						case TextValue t: return t.IsEnabled;
						case TextSink t: return t.IsEnabled;
						case PdfString s: return s.GetEnabled();
						case PdfReference r: return r.IsActive;
						case PageWrapper w: return w.IsEnabled;
						case FilterNode f: return f.IsEnabled;
						case CanvasBox c: return c.Visible;
						case CanvasProxy c: return c.IsVisible();
						case LayoutResult r: return r.Enabled();
						case RepeatingCanvasRenderer2 r: return r.IsEnabled;
					}
					// Null and unlisted elements read as enabled, so they are treated as encrypted
					// when written.
					return true;
				}
				set
				{
					// Setting false on an unlisted class is ignored, and a following read still
					// returns true.
					switch (element)
					{
						case PdfDictionary d: d.IsEnabled = value; break;
						case ElementList l: l.set_Visible(value); break;
						case LongItem n: n.SetIsActive(value); break;
						case PdfNumber n: n.Enabled(value); break;
						case BooleanItem b: b.Visible = value; break;
						case TextValue t: t.IsEnabled = value; break;
						case TextSink t: t.IsEnabled = value; break;
						case PdfString s: s.SetEnabled(value); break;
						case PdfReference r: r.IsActive = value; break;
						case PageWrapper w: w.IsEnabled = value; break;
						case FilterNode f: f.IsEnabled = value; break;
						case CanvasBox c: c.Visible = value; break;
						case CanvasProxy c: c.SetVisible(value); break;
						case LayoutResult r: r.Enabled(value); break;
						case RepeatingCanvasRenderer2 r: r.IsEnabled = value; break;
					}
				}
			}

			/// <summary>Writes the object in PDF syntax</summary>
			public void WriteTo(PdfStreamWriter writer)
			{
				// Unlike the properties, writing has no silent fallback, because an element that
				// no case handles would leave its place in the output empty.
				switch (element)
				{
					case PdfDictionary d: d.Serialize(writer); break;
					case ElementList l: l.WriteTo(writer); break;
					case LongItem n: n.WriteValue(writer); break;
					case PdfNumber n: n.WriteTo(writer); break;
					case BooleanItem b: b.ApplyTo(writer); break;
					case TextValue t: t.WriteTo(writer); break;
					case TextSink t: t.WriteTo(writer); break;
					case PdfString s: s.CopyFrom(writer); break;
					case PdfReference r: r.WriteTo(writer); break;
					case PageWrapper w: w.WriteTo(writer); break;
					case FilterNode f: f.Serialize(writer); break;
					case CanvasBox c: c.WriteTo(writer); break;
					case CanvasProxy c: c.AddElement(writer); break;
					case LayoutResult r: r.WriteTo(writer); break;
					case RepeatingCanvasRenderer2 r: r.Bind(writer); break;
					// The message is the runtime type name, or "null" when the element is null,
					// because no type pattern above matches null.
					default: throw new ArgumentException(element == null ? "null" : element.GetType().Name);
				}
			}

			/// <summary>Same as WriteTo</summary>
			public void Serialize(PdfStreamWriter writer)
			{
				// This calls the WriteTo extension above, so both names produce the same output
				// and throw the same way on null or unlisted elements.
				element.WriteTo(writer);
			}
		}
	}
}
