/*
 * Resolves objects through the loaded writer and looks up keys in the catalog's name tree.
 * ResolveItems finds the names dictionary, and ResolveElement walks down it with FindMatch and
 * IsMatch, which test each child's limits. BinarySearchNode searches the sorted key/value pairs of
 * a leaf. The file also generates unique random names and growing indentation strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LanriVia
{
	internal partial class ElementWalker
	{
		internal IPdfElement ConvertNode(IPdfElement A_0, bool A_1, int A_2)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			// Without a loaded file there is nothing to resolve against, so the element is
			// returned unchanged.
			if (contentStream == null)
			{
				return A_0;
			}
			A_0 = contentStream.ResolveObjectCore(A_0, A_1, A_2);
			return A_0;
		}

		internal IPdfElement ConvertNodeAt(IPdfElement A_0, int A_1)
		{
			return this.ConvertNode(A_0, true, A_1);
		}

		internal PdfWriter Converter()
		{
			return contentStream;
		}

		internal ElementList ConvertSource(TextValue A_0)
		{
			return ResolveItems(new PdfString(A_0.Text));
		}

		internal ElementList ResolveItems(PdfString A_0)
		{
			PdfDictionary catalog = Content();
			ElementList result = null;
			// Each failed step (null key, no names dictionary, no entry found) returns null rather
			// than throwing.
			if (A_0 == null)
			{
				return result;
			}
			PdfDictionary names = PdfWriter.UnwrapObject(catalog[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)]) as PdfDictionary;
			if (names == null)
			{
				return result;
			}
			IPdfElement element = this.ResolveElement(names, A_0);
			if (element == null)
			{
				return result;
			}
			result = ToItemList(element);
			return result;
		}

		private IPdfElement ResolveElement(PdfDictionary A_0, PdfString A_1)
		{
			bool found = false;
			PdfDictionary node = A_0;
			IPdfElement result = null;
			// The visited set ends the walk if a node reappears, so a cyclic tree yields null
			// instead of looping forever.
			HashSet<PdfDictionary> visited = new HashSet<PdfDictionary>();
			while (!found)
			{
				// The walk also stops on a null node or a node lacking the tested key; result is
				// only set by BinarySearchNode.
				if (node == null)
				{
					break;
				}
				if (!visited.Add(node))
				{
					break;
				}
				if (node.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)))
				{
					node = this.FindMatch(node, A_1);
				}
				else if (node.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)))
				{
					result = this.BinarySearchNode(node, A_1);
					found = true;
				}
				else
				{
					break;
				}
			}
			return result;
		}

		private PdfDictionary FindMatch(PdfDictionary A_0, PdfString A_1)
		{
			ElementList kids = PdfWriter.UnwrapObject(A_0[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)]) as ElementList;
			PdfDictionary match = null;
			if (kids == null)
			{
				return match;
			}
			IEnumerator enumerator = kids.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					match = PdfWriter.UnwrapObject((IPdfElement)enumerator.Current) as PdfDictionary;
					if (IsMatch(match, A_1))
					{
						break;
					}
					// match is reset after each miss, so a non-matching last child is not
					// returned.
					match = null;
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			return match;
		}

		/// <summary>
		/// The range is inclusive. For limits ("b","f"): "b" and "f" match by equality, "d" lies
		/// strictly between and matches, and "a" fails because the lower limit compares greater.
		/// </summary>
		private bool IsMatch(PdfDictionary A_0, PdfString A_1)
		{
			if (A_0 == null)
			{
				return false;
			}
			ElementList limits = A_0[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16)] as ElementList;
			if (limits == null)
			{
				return false;
			}
			// Malformed limits with fewer than two entries never match.
			if (limits.Count < 2)
			{
				return false;
			}
			PdfString lower = limits.GetItem(0) as PdfString;
			PdfString upper = limits.GetItem(1) as PdfString;
			int lowerCompare = PdfString.Compare(lower, A_1);
			int upperCompare = PdfString.Compare(upper, A_1);
			if (lowerCompare == 0)
			{
				return true;
			}
			if (upperCompare == 0)
			{
				return true;
			}
			if (lowerCompare >= 0)
			{
				return false;
			}
			if (upperCompare <= 0)
			{
				return false;
			}
			return true;
		}

		private IPdfElement BinarySearchNode(PdfDictionary A_0, PdfString A_1)
		{
			ElementList names = PdfWriter.UnwrapObject(A_0[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)]) as ElementList;
			if (names == null)
			{
				return null;
			}
			// The array alternates key and value, and a trailing odd item is ignored. With 6 items
			// there are 3 pairs: middle 1 compares item 2, and a match returns item 3.
			int pairCount = names.Count / 2;
			int low = 0;
			int high = pairCount - 1;
			int middle = 0;
			bool found = false;
			while (!found)
			{
				middle = (low + high) / 2;
				// The bounds check comes after computing middle; an empty array (high = -1)
				// returns null on the first pass.
				if (low > high)
				{
					return null;
				}
				PdfString name = PdfWriter.UnwrapObject(names.GetItem(middle * 2)) as PdfString;
				int compare = PdfString.Compare(A_1, name);
				if (compare > 0)
				{
					low = middle + 1;
				}
				else if (compare < 0)
				{
					high = middle - 1;
				}
				else
				{
					found = true;
				}
			}
			return PdfWriter.UnwrapObject(names.GetItem(middle * 2 + 1));
		}

		internal string GenerateUniqueName(string A_0)
		{
			string alphabet = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5);
			string name = string.Empty;
			Random random = new Random();
			// Each candidate is six random alphabet characters plus a separator and the given
			// suffix. Candidates are redrawn until unused, and the chosen name is then recorded in
			// namedObjects.
			do
			{
				name = string.Empty;
				for (int i = 0; i < 6; i++)
				{
					int index = random.Next(alphabet.Length);
					name = name + alphabet[index].ToString();
				}
				name = name + DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5) + A_0;
			}
			while (this.namedObjects.Contains(name));
			this.namedObjects[name] = name;
			return name;
		}

		internal string NextIndent()
		{
			// Returns char 110 ('n') repeated nextId times, then increments the counter; with
			// nextId 2 the result is "nn" and nextId becomes 3.
			int length = nextId;
			nextId = length + 1;
			return new string((char)110, length);
		}

		private static ElementList ToItemList(IPdfElement A_0)
		{
			PdfDictionary dictionary = A_0 as PdfDictionary;
			ElementList result = A_0 as ElementList;
			// A list is returned as is. A dictionary yields its keyed value, unwrapped once if it
			// is a PageWrapper, or null when that value is not a list.
			if (dictionary == null)
			{
				return result;
			}
			A_0 = dictionary[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)];
			PageWrapper wrapper = A_0 as PageWrapper;
			if (wrapper != null)
			{
				A_0 = wrapper.Inner;
			}
			result = A_0 as ElementList;
			return result;
		}

		public bool IsExpanded()
		{
			return isEncrypted;
		}

		public bool IsCollapsed()
		{
			return isCollapsed;
		}
	}
}
