/*
 * Two helpers: a font class that scales fixed metrics by Size() and returns a shared width table,
 * and an index-based enumerator over an EntryListBase. The enumerator keeps an index and a cached
 * current item, and Reset and MoveNext refresh that item through UpdateCurrent; a typed subclass
 * casts each element to CanvasOwner.
 */
using System;
using System.Collections;
using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
	internal class ZapfDingbatsFont : FontBase
	{
		public override float GetLineHeight()
		{
			// Line height is 0.963 of the size, so size 10 gives 9.63.
			return 0.963f * Size();
		}

		public override int[] GetWidths()
		{
			return FontWidthTables.ZapfDingbatsWidths;
		}

		public override string GetResourceName()
		{
			int value = 18;
			return RepeatingCanvasInPdfPageEventParams.DecodeString("", value);
		}

		protected internal override float GetAscent()
		{
			return 0.82f * Size();
		}

		protected internal override float GetDescent()
		{
			// Descent is negative because it lies below the baseline: size 10 gives -1.43.
			return -0.143f * Size();
		}

		protected internal override float GetSpaceWidth()
		{
			return 0f;
		}

		public ZapfDingbatsFont() :
			base(FontReference.ZapfDingbats)
		{

		}

		public override Font CreateSystemFont()
		{
			int value = 0;
			return new Font(RepeatingCanvasInPdfPageEventParams.DecodeString("", value), Size(), FontStyle.Regular);
		}
	}

	internal class TypedCollectionEnumerator : CollectionEnumerator, ElementEnumerator, IEnumerator
	{
		public CanvasOwner CurrentItem()
		{
			// A null element passes through the cast as null, while an element of another type
			// throws.
			return (CanvasOwner)(object)CurrentElement();
		}

		/// <summary>
		/// ctor
		/// </summary>
		public TypedCollectionEnumerator(ElementCollection htmlBoxList)
			: base(htmlBoxList)
		{
		}
	}

	/// <summary>
	/// Base IEnumerator implementation
	/// </summary>
	internal class CollectionEnumerator : IEnumerator
	{
		private EntryListBase collection;
		private object current;
		/// <summary>
		/// After Reset the index is -1, so the first MoveNext moves to 0.
		/// </summary>
		private int index;

		protected EntryListBase GetCollection()
		{
			return collection;
		}

		object IEnumerator.Current
		{
			get
			{
				return current;
			}
		}

		public bool MoveNext()
		{
			// Count is read on every call, so on an empty collection this is false at once and
			// current stays null.
			bool hasNext = index + 1 < GetCollection().get_Count();
			if (hasNext)
			{
				index++;
				UpdateCurrent();
			}
			return (hasNext);
		}

		public void Reset()
		{
			index = -1;
			UpdateCurrent();
		}

		/// <summary>
		/// Gets the current element in the collection.
		/// </summary>
		public IPdfObject CurrentElement()
		{
			return ((IPdfObject)current);
		}

		public CollectionEnumerator(EntryListBase htmlBoxList)
		{
			int value = 1;
			// A null collection throws before any field is set.
			if (htmlBoxList == null)
			{
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", value));
			}
			collection = htmlBoxList;
			Reset();
		}

		private void UpdateCurrent()
		{
			// Current is null before the first MoveNext or once the index passes Count, and
			// otherwise holds the item at the index.
			current = ((index < 0) ? null : ((index >= GetCollection().get_Count()) ? null : GetCollection().GetItem(index)));
		}
	}
}
