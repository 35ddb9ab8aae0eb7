/*
 * Holds an ordered list of PDF objects and writes it out as a bracketed array with single spaces
 * between items. Items come from constructors that wrap int or float arrays, copy another list or
 * an entry collection, or from Parse, which turns space-separated tokens into integer elements.
 * Most adders reject null items by throwing. SortFrom runs once per instance: it passes each item
 * that is not a ContentElement through a PdfWriter and stores the result in the same slot, and
 * later calls return at once.
 */
using System;
using System.Reflection;
using System.Collections;
namespace LanriVia
{
    [Serializable]
    [DefaultMember("Item")]
    internal class ElementList : CollectionBase, IList, ICollection, IEnumerable, ICloneable, IPdfObject, IPdfNode
    {
		/// <summary>
		/// Set by the first SortFrom call and never cleared, so that pass runs at most once per
		/// instance.
		/// </summary>
		private bool isSorted;
		private BoxMode context;
		private CanvasOptions sorter;
		public BoxMode Context
		{
			get
			{
				return this.context;
			}
			set
			{
				this.context = value;
			}
		}
		public CanvasOptions Sorter
		{
			get
			{
				return this.sorter;
			}
			set
			{
				this.sorter = value;
			}
		}
		private bool ownsElements = true;
		public bool
			OwnsElements
		{
			get
			{
				return this.ownsElements;
			}
			set
			{
				this.ownsElements = value;
			}
		}
		public IPdfObject
			ElementAt(int index)
		{
			if (this.IsOutOfRange(index))
			{
				throw new Exception("");
			}
			return List[index] as IPdfObject;
		}
        /// <summary>
        /// Replaces the item at index rather than inserting, so Count stays the same; SortFrom
        /// relies on this to swap each item for its written form without shifting later items.
        /// </summary>
        public void
            InsertAt(int index, IPdfObject element)
        {
            if (this.IsOutOfRange(index))
            {
                throw new Exception("");
            }
            if (element == null)
            {
                throw new Exception("");
            }
            List[index] = element;
        }
        public bool
			IsSorted
		{
			get
			{
				return this.isSorted;
			}
		}
		public ElementList()
		{
		}
		public ElementList(EntryListBase entries)
		{
            if (entries == null)
            {
                throw new Exception("");
            }
            // A null element throws and abandons the half-filled list; the finally block still
            // disposes the enumerator whenever it implements IDisposable.
            CollectionEnumerator enumerator = entries.bam();
            try
            {
                while (enumerator.MoveNext())
                {
                    IPdfObject current = enumerator.CurrentElement();
                    if (current == null)
                    {
                        throw new Exception("");
                    }
                    List.Add(current);
                }
            }
            finally
            {
                IDisposable disposable = (object)enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
		}
		public ElementList(int[] values)
		{
            int index = 0;
            int length = values.Length;
            while (index < length)
            {
                // Each int is widened to long for IntegerElement; for example {3, 5} gives two
                // integer items in that order.
                List.Add(new IntegerElement((long)values[index]));
                index++;
            }
		}
		public ElementList(float[] values)
		{
            if (values == null)
            {
                throw new Exception("");
            }
            int index = 0;
            int length = values.Length;
            while (index < length)
            {
                List.Add(new PdfRealValue(values[index]));
                index++;
            }
		}
		/// <summary>
		/// Copies item references one at a time through Add, so both lists share the same element
		/// objects; isSorted starts false in the copy.
		/// </summary>
		internal ElementList(ElementList source)
		{
            int index = 0;
            while (index < source.Count)
            {
                this.Add(source.ElementAt(index));
                index++;
            }
		}
		public void
			Add(IPdfObject element)
		{
            if (element == null)
            {
                throw new Exception("");
            }
            List.Add(element);
		}
		/// <summary>
		/// Calls List.Insert, so the element goes in before the item now at index and later items
		/// move up one; on [a b], SetElementAt(0, c) gives [c a b].
		/// </summary>
		public void
			SetElementAt(int index, IPdfObject element)
		{
            if (element == null)
            {
                throw new Exception("");
            }
            List.Insert(index, element);
		}
		public void
			AddRange(IPdfObject[] elements)
		{
            if (elements == null)
            {
                throw new Exception("");
            }
            for (int i = 0; i < elements.Length; i++)
            {
                IPdfObject element = elements[i];
                if (element == null)
                {
                    throw new Exception("");
                }
                List.Add(element);
            }
		}
		public void
			Remove(IPdfObject element)
		{
            if (element == null)
            {
                throw new Exception("");
            }
            List.Remove(element);
		}
		public bool
			Contains(IPdfObject element)
		{
            return List.Contains(element);
		}
		public int
			IndexOf(IPdfObject element)
		{
            return List.IndexOf(element);
		}
		public void
			Sort(PdfWriter writer)
		{
            // Position -1 is handed straight to WriteObjectAt; its meaning is decided by the
            // writer.
            SortFrom(writer, -1);
		}
		public void
			SortFrom(PdfWriter writer, int position)
		{
            if (this.isSorted)
            {
                return;
            }
            // The flag is set before the loop, so an exception partway through still leaves the
            // list marked as sorted, and a retry does nothing.
            this.isSorted = true;
            int index = 0;
            while (index < Count)
            {
                IPdfObject element = this.ElementAt(index);
                if (!(element is ContentElement))
                {
                    IPdfObject written = writer.WriteObjectAt(element, position);
                    // A scalar result is wrapped in a ContentElement, so any later pass would skip
                    // that slot.
                    if (element is ScalarElement)
                    {
                        written = new ContentElement(written);
                    }
                    this.InsertAt(index, written);
                }
                index++;
            }
		}
		public static ElementList
			CreateFromFloats(float[] values)
		{
            return new ElementList(values);
		}
        public static ElementList
            Parse(string text)
        {
            if (text == null)
            {
                throw new Exception("");
            }
            ElementList result = new ElementList();
            // Splits on single spaces only, so two spaces in a row give an empty token, and
            // AddToken throws on it.
            string[] tokens = text.Split(' ');
            int index = 0;
            int length = tokens.Length;
            while (index < length)
            {
                string token = tokens[index];
                // A token containing the marker has every occurrence removed, and the rest becomes
                // a one-item nested list added as a single element of the result.
                if (token.IndexOf(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)) != -1)
                {
                    token = token.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), string.Empty);
                    token = token.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), string.Empty);
                    ElementList nested = new ElementList();
                    AddToken(nested, token);
                    result.Add(nested);
                }
                else
                {
                    AddToken(result, token);
                }
                index++;
            }
            return result;
        }
        private static void AddToken(ElementList list, string token)
        {
            if (list == null)
            {
                throw new Exception("");
            }
            if (token == null)
            {
                throw new Exception("");
            }
            if (token.Length == 0)
            {
                throw new Exception("");
            }
            // The token is read with PdfUtilities.ParseInt and stored as a long integer element.
            IntegerElement value = new IntegerElement((long)PdfUtilities.ParseInt(token));
            list.Add(value);
        }

        public virtual void
            Render(FilteredStreamWriter writer)
        {
            if (writer == null)
            {
                throw new Exception("");
            }
            writer.WriteText("[");
            int i = 0;
            int count = Count;
            while (i < count)
            {
                (List[i] as IPdfObject).Render(writer);
                // No separator follows the last item: three items give "[", item, " ", item, " ",
                // item, "]", and an empty list gives "[]".
                if (i + 1 != count)
                {
                    writer.WriteText(" ");
                }
                i++;
            }
            writer.WriteText("]");
        }
		private bool
			IsOutOfRange(int index)
		{
            // Negative indexes and indexes above Count are rejected.
            return (index < 0) || (index > List.Count);
		}
		public object
			Clone()
		{
            // MemberwiseClone is shallow: the clone shares the inner storage that CollectionBase
            // holds, so changes made through one show in the other. It also copies isSorted and
            // the other fields as they are.
            return MemberwiseClone();
		}
    }
}
