using System;
using System.Collections;
using System.Drawing;


namespace LanriVia
{
	internal partial class RepeatingCanvasHandler2 : NativeFormField, IPageEventHandler, IDisposable, IPdfObject, IPageWriter
	{
		#region Private methods

		/// <summary>
		/// Removes the given reference from the pages that hold the widgets of this field
		/// </summary>
		/// <param name="canvasReference">The reference to remove</param>
		private void RenderRepeatingCanvases(ContentElement canvasReference)
		{
			if (GetMode() != RenderMode.RadioGroup)
			{
				IPdfObject canvasObject = pageCanvas.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
				ApplyCanvas(canvasObject, canvasReference);
				return;
			}

			IPdfObject listObject = pageCanvas.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			ElementList elements = objectResolver.WriteObject(listObject) as ElementList;
			if (elements == null)
			{
				return;
			}

			int elementsCount = elements.Count;
			for (int i = 0; i < elementsCount; i++)
			{
				PdfItem item = objectResolver.WriteObject(elements.ElementAt(i)) as PdfItem;
				IPdfObject canvasObject = item.GetDictionary().GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
				ContentElement elementReference = new ContentElement(item.GetDictionary());
				ApplyCanvas(canvasObject, elementReference);
			}
		}

		/// <summary>
		/// Removes a reference from the children of a page and queues the page for writing
		/// </summary>
		/// <param name="canvasObject">The page object</param>
		/// <param name="canvasReference">The reference to remove</param>
		private void ApplyCanvas(IPdfObject canvasObject, ContentElement canvasReference)
		{
			RepeatingCanvas5 canvas = objectResolver.WriteObject(canvasObject) as RepeatingCanvas5;
			IPdfObject queuedObject = canvas;
			canvas.Children().Remove(canvasReference);
			objectResolver.QueueObject(queuedObject);
		}

		/// <summary>
		/// Gets the entries with the appearance contents of this field
		/// </summary>
		/// <returns>The entries, or null when no content is available</returns>
		private CanvasEntry[] GetCanvasEntries()
		{
			if (GetMode() == RenderMode.RadioGroup)
			{
				return CollectEntries();
			}

			IPdfObject appearance = pageCanvas.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			if (appearance != null && GetMode() != RenderMode.PushButton)
			{
				if ((GetMode() != RenderMode.Text && GetMode() != RenderMode.Choice) || !IsDirty)
				{
					return BuildEntries(appearance, pageCanvas);
				}
			}

			CanvasEntry[] entries = new CanvasEntry[1];
			ContentBase content = contentState();
			if (content == null)
			{
				return null;
			}

			entries[0] = BuildEntry(content, pageCanvas);
			objectResolver.QueueObject(content);
			return entries;
		}

		/// <summary>
		/// Gets the entries of all child elements
		/// </summary>
		/// <returns>The entries found in the child elements</returns>
		private CanvasEntry[] CollectEntries()
		{
			ArrayList entriesArrayList = new ArrayList();

			if (LoadElements() != null)
			{
				int elementsCount = LoadElements().Count;
				for (int i = 0; i < elementsCount; i++)
				{
					PdfDictionary elementDictionary = (LoadElements().ElementAt(i) as PdfItem).GetDictionary();
					IPdfObject appearance = elementDictionary.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
					CanvasEntry[] elementEntries = BuildEntries(appearance, elementDictionary);
					if (elementEntries != null)
					{
						entriesArrayList.Add(elementEntries[0]);
					}
				}
			}

			return (CanvasEntry[])entriesArrayList.ToArray(typeof(CanvasEntry));
		}

		/// <summary>
		/// Gets the entry of an appearance dictionary
		/// </summary>
		/// <param name="appearance">The appearance object</param>
		/// <param name="owner">The dictionary that owns the appearance</param>
		/// <returns>The entries, or null when the current state has no content</returns>
		private CanvasEntry[] BuildEntries(IPdfObject appearance, PdfDictionary owner)
		{
			PdfDictionary appearanceDictionary = objectResolver.WriteObject(appearance) as PdfDictionary;
			IPdfObject contentObject = appearanceDictionary.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			IPdfObject resolvedContent = objectResolver.WriteObject(contentObject);
			CanvasEntry[] entries = new CanvasEntry[1];

			if (resolvedContent is ContentBase)
			{
				ContentBase content = resolvedContent as ContentBase;
				entries[0] = BuildEntry(content, owner);
				return entries;
			}

			if (!(resolvedContent is PdfDictionary))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			}

			PdfDictionary statesDictionary = resolvedContent as PdfDictionary;
			string stateName = ReadStringValue(owner);
			contentObject = statesDictionary.GetItem(stateName);
			if (contentObject == null)
			{
				return null;
			}

			appearanceDictionary = objectResolver.WriteObject(contentObject) as PdfDictionary;
			entries[0] = BuildEntry(appearanceDictionary as ContentBase, owner);
			return entries;
		}

		/// <summary>
		/// Creates the entry of a content, setting its box from the owner rectangle when it has none
		/// </summary>
		/// <param name="content">The content</param>
		/// <param name="owner">The dictionary that owns the content</param>
		/// <returns>The created entry</returns>
		private CanvasEntry BuildEntry(ContentBase content, PdfDictionary owner)
		{
			RectangleF innerRectangle;
			RectangleF outerRectangle = GetPageBounds(owner);
			IPdfObject boxObject = content.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

			if (boxObject == null)
			{
				innerRectangle = outerRectangle;
				innerRectangle.Location = RectangleF.Empty.Location;
				ElementBox elementBox = new ElementBox(innerRectangle);
				content.SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), elementBox);
			}
			else
			{
				ElementList boxValues = objectResolver.WriteObject(boxObject) as ElementList;
				innerRectangle = ReadBounds(boxValues);
			}

			return new CanvasEntry(new ContentElement(content), outerRectangle, innerRectangle,
				owner.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)));
		}

		/// <summary>
		/// Gets the rectangle of a dictionary
		/// </summary>
		/// <param name="dictionary">The dictionary</param>
		/// <returns>The rectangle</returns>
		private RectangleF GetPageBounds(PdfDictionary dictionary)
		{
			IPdfObject rectangleObject = dictionary.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			ElementList rectangleValues = objectResolver.WriteObject(rectangleObject) as ElementList;
			return ReadBounds(rectangleValues);
		}

		/// <summary>
		/// Reads a rectangle from a list with four coordinates
		/// </summary>
		/// <param name="values">The list with coordinates</param>
		/// <returns>The rectangle</returns>
		private RectangleF ReadBounds(ElementList values)
		{
			if (values == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}

			if (values.Count != 4)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}

			double[] coordinates = new double[values.Count];
			int valuesCount = values.Count;
			for (int i = 0; i < valuesCount; i++)
			{
				IPdfObject valueObject = values.ElementAt(i);
				object resolvedValue = objectResolver.WriteObject(valueObject);
				coordinates[i] = PdfUtilities.ToDouble(resolvedValue);
			}

			return ToRectangle(coordinates);
		}

		/// <summary>
		/// Creates a rectangle from its corner coordinates
		/// </summary>
		/// <param name="coordinates">The left, bottom, right and top coordinates</param>
		/// <returns>The rectangle</returns>
		private static RectangleF ToRectangle(double[] coordinates)
		{
			RectangleF rectangle = RectangleF.Empty;
			rectangle.X = (float)coordinates[0];
			rectangle.Y = (float)coordinates[1];
			rectangle.Width = (float)(coordinates[2] - coordinates[0]);
			rectangle.Height = (float)(coordinates[3] - coordinates[1]);
			return rectangle;
		}

		/// <summary>
		/// Reads the state name of a dictionary
		/// </summary>
		/// <param name="dictionary">The dictionary</param>
		/// <returns>The state name</returns>
		private string ReadStringValue(PdfDictionary dictionary)
		{
			IPdfObject stateObject = dictionary.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			if (stateObject == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}

			TextElement stateElement = objectResolver.WriteObject(stateObject) as TextElement;
			return stateElement.GetText();
		}

		/// <summary>
		/// Detaches this handler once
		/// </summary>
		private void Dispose2()
		{
			if (isDisposed)
			{
				return;
			}

			documentRoot.AttachElement(this);
			isDisposed = true;
		}

		/// <summary>
		/// Gets the cached value or creates it
		/// </summary>
		/// <returns>The value</returns>
		private object GetValue2()
		{
			if (cachedValue == null)
			{
				return valueFactory();
			}

			return cachedValue;
		}

		/// <summary>
		/// Converts a PDF value to a string, or to a boolean for check boxes
		/// </summary>
		/// <param name="value">The PDF value</param>
		/// <returns>The converted value</returns>
		private object ConvertValue(object value)
		{
			if (value is PdfString)
			{
				return (value as PdfString).Text;
			}

			if (!(value is TextElement))
			{
				return value;
			}

			object convertedValue = (value as TextElement).GetText();
			if (GetMode() == RenderMode.CheckBox)
			{
				convertedValue = convertedValue as string != DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14);
			}

			return convertedValue;
		}

		/// <summary>
		/// Finds the font with the given resource name, falling back to the document default font
		/// </summary>
		/// <param name="fontName">The font resource name</param>
		/// <returns>The font</returns>
		private TextFont FindElement(string fontName)
		{
			RepeatingCanvas5 canvas = GetPageContext() as RepeatingCanvas5;
			IPdfObject fontObject = documentRoot.Content().FontResources().GetItem(fontName);

			if (fontObject == null)
			{
				fontObject = canvas.Contents().FontResources().GetItem(fontName);
			}

			PdfDictionary fontDictionary = objectResolver.WriteObject(fontObject) as PdfDictionary;
			TextFont font = null;

			if (fontDictionary != null)
			{
				font = FontFactory.Create(fontDictionary, objectResolver);
			}

			if (font == null)
			{
				font = GetPageContext().GetDocument().DefaultFont();
			}

			return font;
		}

		/// <summary>
		/// Sets the value from a string or from an array of strings
		/// </summary>
		/// <param name="value">The new value</param>
		private void SetValue(object value)
		{
			if (value == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}

			if (value is string)
			{
				PdfString text = new PdfString(value as string);
				pageCanvas.SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), text);
				return;
			}

			if (!(value is string[]))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}

			ElementList valuesList = new ElementList();
			string[] values = value as string[];
			for (int i = 0; i < values.Length; i++)
			{
				PdfString item = new PdfString(values[i]);
				valuesList.Add(item);
			}

			pageCanvas.SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), valuesList);
			cachedValue = valuesList;
		}

		#endregion
	}
}
