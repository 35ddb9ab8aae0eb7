/*
 * Works out where a field's appearance streams go on pages and unlinks widgets from their parents.
 * CollectBoxes chooses a source for the boxes: one box per child widget when the status is Loaded,
 * an existing appearance entry in this dictionary, or a buffer freshly built by the bindings
 * delegate. BuildBoxes accepts either a direct stream or a dictionary of states keyed by name.
 * BuildBox pairs the placement rectangle with the stream's own box. Small helpers shape values for
 * the Content and Source getters, fetch fonts, and perform the one-time owner emission.
 */
using System;
using System.Collections;
using System.Drawing;

using DradaVexPdf;
using Object = System.Object;

namespace LanriVia
{

	internal partial class RepeatingCanvasRenderer2 : FormFieldImpl, IDrawable, IDisposable, IPdfElement, IPageRenderer
	{
		/// <summary>
		/// Outside the Loaded status only this dictionary's own entry is unlinked from the given
		/// parent. In the Loaded status each child in the list is unlinked against a wrapper around
		/// that child's own dictionary, and a missing list means there is nothing to do.
		/// </summary>
		private void RenderChildren(PageWrapper parent)
		{
			IPdfElement element;
			if (Status != LoadStatus.Loaded)
			{
				element = dataStore[RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)];
				this.AttachToParent(element, parent);
				return;
			}
			element = dataStore[RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)];
			ElementList children = resolver.ResolveObject(element) as ElementList;
			if (children == null)
			{
				return;
			}
			int count = children.Count;
			for (int i = 0; i < count; i++)
			{
				FilterNode node = resolver.ResolveObject(children.GetItem(i)) as FilterNode;
				element = node.Dictionary[RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)];
				PageWrapper wrapper = new PageWrapper(node.Dictionary);
				this.AttachToParent(element, wrapper);
			}
		}

		/// <summary>
		/// Despite its name, this removes the parent wrapper from the canvas's element list and
		/// then registers the canvas with the resolver as a changed object. The element must
		/// resolve to a RepeatingCanvas6.
		/// </summary>
		private void AttachToParent(IPdfElement element, PageWrapper parent)
		{
			RepeatingCanvas6 canvas = resolver.ResolveObject(element) as RepeatingCanvas6;
			IPdfElement target = canvas;
			canvas.GetElements().RemoveElement(parent);
			resolver.AddPageObject(target);
		}

		/// <summary>
		/// With an entry present and a status other than ᜄ, boxes come from the entry. Statuses ᜁ
		/// and ᜅ use the entry only before HasStarted is true. All other cases fall through to
		/// generating a buffer.
		/// </summary>
		private RepeatingCanvasRenderer2.PageBox[] CollectBoxes()
		{
			if (Status == LoadStatus.Loaded)
			{
				return this.CollectChildBoxes();
			}
			IPdfElement element = dataStore[RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)];
			if (element != null && Status != LoadStatus.ᜄ)
			{
				if (Status != LoadStatus.ᜁ && Status != LoadStatus.ᜅ)
				{
					return this.BuildBoxes(element, dataStore);
				}
				if (!HasStarted)
				{
					return this.BuildBoxes(element, dataStore);
				}
			}
			RepeatingCanvasRenderer2.PageBox[] array = new RepeatingCanvasRenderer2.PageBox[1];
			// A null buffer makes the method return null, which ProcessEntries treats as nothing
			// to place. A generated buffer is registered with the resolver so it gets written out.
			ContentBuffer buffer = bindings.Invoke();
			if (buffer == null)
			{
				return null;
			}
			array[0] = this.BuildBox(buffer, dataStore);
			resolver.AddPageObject(buffer);
			return array;
		}

		/// <summary>
		/// Children whose state lookup finds no appearance are skipped. A null item list gives an
		/// empty array, never null, so ProcessEntries simply loops zero times.
		/// </summary>
		private RepeatingCanvasRenderer2.PageBox[] CollectChildBoxes()
		{
			ArrayList arrayList = new ArrayList();
			if (LoadItems != null)
			{
				int count = LoadItems.Count;
				for (int i = 0; i < count; i++)
				{
					PdfDictionary dictionary = (LoadItems.GetItem(i) as FilterNode).Dictionary;
					IPdfElement element = dictionary[RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)];
					RepeatingCanvasRenderer2.PageBox[] array = this.BuildBoxes(element, dictionary);
					if (array != null)
					{
						arrayList.Add(array[0]);
					}
				}
			}
			return (RepeatingCanvasRenderer2.PageBox[])arrayList.ToArray(typeof(RepeatingCanvasRenderer2.PageBox));
		}

		/// <summary>
		/// Always returns either one box or null. It returns null only when the state dictionary
		/// has no entry for the name read from the parent. A value that is neither a stream nor a
		/// dictionary throws.
		/// </summary>
		private RepeatingCanvasRenderer2.PageBox[] BuildBoxes(IPdfElement element, PdfDictionary parent)
		{
			PdfDictionary dictionary = resolver.ResolveObject(element) as PdfDictionary;
			IPdfElement entry = dictionary[RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)];
			IPdfElement value = resolver.ResolveObject(entry);
			RepeatingCanvasRenderer2.PageBox[] array = new RepeatingCanvasRenderer2.PageBox[1];
			if (value is ContentBuffer)
			{
				ContentBuffer buffer = value as ContentBuffer;
				array[0] = this.BuildBox(buffer, parent);
				return array;
			}
			if (!(value is PdfDictionary))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}
			PdfDictionary states = value as PdfDictionary;
			string name = this.ReadName(parent);
			entry = states[name];
			if (entry == null)
			{
				return null;
			}
			dictionary = resolver.ResolveObject(entry) as PdfDictionary;
			array[0] = this.BuildBox(dictionary as ContentBuffer, parent);
			return array;
		}

		/// <summary>
		/// The placement comes from the parent's rectangle. When the stream lacks its own box, one
		/// of the same size at the origin is stored into it. Example: parent [100 200 300 250]
		/// gives bounds (100,200,200×50) and clip (0,0,200×50).
		/// </summary>
		private RepeatingCanvasRenderer2.PageBox BuildBox(ContentBuffer buffer, PdfDictionary parent)
		{
			RectangleF bounds = this.GetBounds(parent);
			RectangleF clipBounds;
			IPdfElement element = buffer[RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)];
			if (element == null)
			{
				clipBounds = bounds;
				clipBounds.Location = RectangleF.Empty.Location;
				CanvasBox box = new CanvasBox(clipBounds);
				buffer.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), box);
			}
			else
			{
				ElementList list = resolver.ResolveObject(element) as ElementList;
				clipBounds = this.ReadRectangle(list);
			}
			return new RepeatingCanvasRenderer2.PageBox(new PageWrapper(buffer), bounds, clipBounds, parent[RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)]);
		}

		private RectangleF GetBounds(PdfDictionary dictionary)
		{
			IPdfElement element = dictionary[RepeatingCanvasInPdfPageEventParams.DecodeString("", 9)];
			ElementList list = resolver.ResolveObject(element) as ElementList;
			return this.ReadRectangle(list);
		}

		/// <summary>
		/// Requires exactly four entries and throws for a null list or any other count. Each entry
		/// is resolved before conversion, so indirect numbers work.
		/// </summary>
		private RectangleF ReadRectangle(ElementList list)
		{
			if (list == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}
			if (list.Count != 4)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}
			double[] array = new double[list.Count];
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				IPdfElement element = list.GetItem(i);
				Object value = resolver.ResolveObject(element);
				array[i] = PdfHelper.ToDouble(value);
			}
			return RepeatingCanvasRenderer2.RectangleFromCoordinates(array);
		}

		/// <summary>
		/// Reads two corners, not a size, and does not reorder them. [10 20 110 70] gives X 10, Y
		/// 20, width 100, height 50, while reversed corners give negative sizes.
		/// </summary>
		private static RectangleF RectangleFromCoordinates(double[] coordinates)
		{
			return new RectangleF
			{
				X = (float)coordinates[0],
				Y = (float)coordinates[1],
				Width = (float)(coordinates[2] - coordinates[0]),
				Height = (float)(coordinates[3] - coordinates[1])
			};
		}

		/// <summary>
		/// Throws when the name entry is absent. The resolved entry is read as a TextValue.
		/// </summary>
		private string ReadName(PdfDictionary dictionary)
		{
			IPdfElement element = dictionary[RepeatingCanvasInPdfPageEventParams.DecodeString("", 16)];
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			TextValue value = resolver.ResolveObject(element) as TextValue;
			return value.Text;
		}

		/// <summary>
		/// Despite its name, this disposes nothing. It emits this renderer to the owner once, and
		/// isReady turns every later call into a no-op.
		/// </summary>
		private void Dispose2()
		{
			if (!this.isReady)
			{
				owner.Emit(this);
				this.isReady = true;
			}
		}

		/// <summary>
		/// Same lookup as the Content getter but without NormalizeValue, so callers see the raw
		/// PdfString, ElementList or other object.
		/// </summary>
		private Object GetOrCreateValue()
		{
			if (cachedValue != null)
			{
				return cachedValue;
			}
			return contentFactory.Invoke();
		}

		private Object NormalizeValue(Object value)
		{
			if (value is PdfString)
			{
				return (value as PdfString).GetText();
			}
			if (!(value is TextValue))
			{
				return value;
			}
			string text = (value as TextValue).Text;
			Object result = text;
			// Under status ᜂ a TextValue becomes a bool: true whenever its text differs from the
			// decoded constant.
			if (Status == LoadStatus.ᜂ)
			{
				result = text != RepeatingCanvasInPdfPageEventParams.DecodeString("", 3);
			}
			return result;
		}

		/// <summary>
		/// Looks the name up first in the owner page dictionary's annotations, then in the canvas
		/// child layout. The document's default font is used when neither yields a font.
		/// ResolvePageInfo must be a RepeatingCanvas6 for the second lookup.
		/// </summary>
		private FontHandle LookupByName(string name)
		{
			RepeatingCanvas6 canvas = ResolvePageInfo as RepeatingCanvas6;
			IPdfElement element = owner.GetPageDictionary().GetAnnotations()[name];
			if (element == null)
			{
				element = canvas.GetChildLayout().GetAnnotations()[name];
			}
			PdfDictionary dictionary = resolver.ResolveObject(element) as PdfDictionary;
			FontHandle result = null;
			if (dictionary != null)
			{
				result = FontFactory.ResolveFontObject(dictionary, resolver);
			}
			if (result == null)
			{
				result = ResolvePageInfo.GetDocument().GetDefaultFont();
			}
			return result;
		}
	}

}
