/*
 * Holds small data classes: a page with an index, a positioned owner with a handled flag, font
 * bytes with size and style, and layout elements with bounds, attributes and child lists.
 * PathStream, ReaderSequence and DoubleReader form a three-level cursor over numbers. The path
 * picks a segment by segmentIndex, the segment picks a reader by position, and the reader hands
 * out doubles one at a time; each level throws once its index runs past the end.
 * ElementBoundsComparer orders layout elements top to bottom, then left to right.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using DradaVexPdf;

namespace LanriVia
{
	  internal class ObjectReference
	  {
		private CanvasContext _Item;

		private int _Index = -1;

		public ObjectReference(CanvasContext item, int index)
		{
		  _Item = item;
		  _Index = index;
		}

		/// <summary>
		/// The index of the referenced object
		/// </summary>
		public int GetIndex
		{
		  get {return _Index;}
		}
	  }

	  internal class PdfState
	  {
		private bool _Handled;
		private RepeatingCanvas2 _Owner;
		private int _Position = -1;

		public PdfState(int position, RepeatingCanvas2 owner)
		{
		  _Position = position;
		  _Owner = owner;
		}

		/// <summary>
		/// Starts false and changes only through this setter.
		/// </summary>
		public bool Handled
		{
		  get {return _Handled;}
		  set {_Handled = value;}
		}

		public int Position
		{
		  get {return _Position;}
		}

		public RepeatingCanvas2 Owner
		{
		  get {return _Owner;}
		}
	  }

	/// <summary>
	  /// This class contains base font data: font data bytes, font size, font style
	  /// </summary>
	  internal class FontDescriptor2
	  {
		private byte[] _FontData;
		private float _FontSize = 10;
		private System.Drawing.FontStyle _Style;

		public FontDescriptor2(byte[] fontData, float fontSize, System.Drawing.FontStyle style)
		{
		  _FontData = fontData;
		  _FontSize = fontSize;
		  _Style = style;
		}

		/// <summary>
		/// The font data bytes
		/// </summary>
		public byte[] FontData
		{
		  get {return _FontData;}
		}

		/// <summary>
		/// The font size
		/// </summary>
		public float FontSize
		{
		  get {return _FontSize;}
		}

		/// <summary>
		/// The font style
		/// </summary>
		public System.Drawing.FontStyle Style
		{
		  get {return _Style;}
		}
	  }

	  internal class PathStream
	  {
		public bool HasMoveTo;
		public bool HasLineTo;
		public bool HasCurveTo;

		public bool IsEnabled = true;
		public System.Drawing.Size Extent = System.Drawing.Size.Empty;
		public bool UseCache = true;
		public bool ApplyClip = true;
		/// <summary>
		/// Indexed by segmentIndex; each entry holds the readers of one segment.
		/// </summary>
		public ReaderSequence[] segments;

		public ReaderSequence GetCurrentSegment()
		{
		  // Throws once segmentIndex reaches the segment count, e.g. index 2 with two segments.
		  if (segmentIndex >= segments.Length)
			throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("دصضجવરல౜ੜ຤ؤளੂ༻೴؊య؝ഞ෴ࢇহౘល", 15));

		  return segments[segmentIndex];
		}

		public DoubleReader ReadNumber()
		{
		  // Returns the current reader without advancing anything; values are consumed by calling
		  // ReadDouble on it.
		  return GetCurrentSegment().GetCurrent();
		}

		public bool IsClosed;
		public bool IsFilled;
		public bool IsStroked;
		public int segmentIndex;
	  }

	  internal class DoubleReader
	  {
		public double[] values;
		/// <summary>
		/// Index of the next value to hand out; because it is public, callers can rewind it or skip
		/// ahead.
		/// </summary>
		public int cursor = 0;

		public DoubleReader(double[] values)
		{
		  this.values = values;
		}

		public double ReadDouble()
		{
		  // Example: values {1.5, 2.0} yield 1.5, then 2.0, and a third call throws.
		  if (cursor >= values.Length)
		  {
			throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("داصزছૢேෞઘఎ෇ড౪๣", 3));
		  }

		  double nextValue = values[cursor];
		  cursor++;

		  return nextValue;
		}
	  }

	  internal class ReaderSequence
	  {
		public DoubleReader[] readers;
		/// <summary>
		/// Starts before the first reader, so Advance must run once before GetCurrent succeeds.
		/// </summary>
		public int position = -1;

		public ReaderSequence(DoubleReader[] readers)
		{
		  this.readers = readers;
		}

		public DoubleReader GetCurrent()
		{
		  int expectedLength = 19;

		  // Throws both before the first Advance and after advancing past the last reader.
		  if (position < 0 || position >= readers.Length)
		  {
			throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("דৠ༯ೈܔ൹ଲಭࠬ୵ત൘ೢ൰ี࿜Трепублика", expectedLength));
		  }

		  return readers[position];
		}

		public void Advance()
		{
		  position++;
		}
	  }

	  internal class LayoutElement
	  {
		private string _Name;
		private string _Text;
		private System.Drawing.RectangleF _Bounds;
		private string _Title;
		private string _Id;
		private string _ClassName;
		private string _Style;
		private string _Language;

		private NameValueCollection _Attributes;
		/// <summary>
		/// Children and Fragments start empty and are handed out as the same live lists, so callers
		/// fill them in place.
		/// </summary>
		private ArrayList _Children = new ArrayList();
		private ArrayList _Fragments = new ArrayList();

		public LayoutElement(string name, string text, System.Drawing.RectangleF bounds, string title, string id, string className, string style, string language, NameValueCollection attributes)
		{
		  _Name = name;
		  _Text = text;
		  _Bounds = bounds;
		  _Id = id;
		  _ClassName = className;
		  _Style = style;
		  _Title = title;
		  _Language = language;
		  _Attributes = attributes;
		}

		public string Name
		{
		  get {return _Name;}
		}

		public string Text
		{
		  get {return _Text;}
		}

		public System.Drawing.RectangleF Bounds
		{
		  get {return _Bounds;}
		}

		public ArrayList Children
		{
		  get {return _Children;}
		}

		public ArrayList Fragments
		{
		  get {return _Fragments;}
		}

		public string Id
		{
		  get {return _Id;}
		}

		public string ClassName
		{
		  get {return _ClassName;}
		}

		public string Style
		{
		  get {return _Style;}
		}

		public string Title
		{
		  get {return _Title;}
		}

		public string Language
		{
		  get {return _Language;}
		}

		public NameValueCollection Attributes
		{
		  get {return _Attributes;}
		}
	  }

	/// <summary>
	  /// This class is used for sorting the layout elements by their bounds
	  /// </summary>
	  internal class ElementBoundsComparer : IComparer
	  {
		/// <summary>
		/// Sorts by top edge, then left edge, then taller first, then wider first. E.g. equal Y and
		/// X with heights 30 and 20 give Sign(20 - 30) = -1, so the taller element comes first.
		/// </summary>
		public int Compare(object x, object y)
		{
		  LayoutElement thisElement;
		  LayoutElement anotherElement;
		  System.Drawing.RectangleF thisBounds;
		  System.Drawing.RectangleF anotherBounds;

		  if (x is LayoutElement && y is LayoutElement)
		  {
			thisElement = (LayoutElement) x;
			anotherElement = (LayoutElement) y;

			thisBounds = thisElement.Bounds;
			anotherBounds = anotherElement.Bounds;
			if (thisBounds.Y == anotherBounds.Y)
			{
			  if (thisBounds.X == anotherBounds.X)
			  {
				if (thisBounds.Height == anotherBounds.Height)
				{
				  if (thisBounds.Width == anotherBounds.Width)
					return thisElement == anotherElement ? 0 : -1;

				  return Math.Sign(anotherBounds.Width - thisBounds.Width);
				}

				return Math.Sign(anotherBounds.Height - thisBounds.Height);
			  }

			  return Math.Sign(thisBounds.X - anotherBounds.X);
			}

			return Math.Sign(thisBounds.Y - anotherBounds.Y);
		  }

		  // Any argument that is not a LayoutElement, null included, throws.
		  throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("َॼޝਸ଎ग", 11));
		}
	  }

	  internal class BoundsWrapper
	  {
		private System.Drawing.RectangleF _Bounds;

		public BoundsWrapper(System.Drawing.RectangleF bounds)
		{
		  _Bounds = bounds;
		}

		public System.Drawing.RectangleF Bounds
		{
		  get {return _Bounds;}
		}
	  }
}
