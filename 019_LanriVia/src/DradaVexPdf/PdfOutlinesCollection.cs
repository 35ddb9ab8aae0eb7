using System;
using System.Collections;

namespace DradaVexPdf
{
	/// <summary>
	/// Represents a collection of PDF outlines in a PDF document. 
	/// It can be accessed using the Outlines property of the PdfDocument class.
	/// </summary>
	public class PdfOutlinesCollection : IEnumerable
	{
		#region Private Fields

		/// <summary>
		/// The internal PDF document
		/// </summary>
		PdfDocument _pdfDocument;

		/// <summary>
		/// The internal outlines collection
		/// </summary>
		internal LanriVia.PageList Tree;

		#endregion


		#region Constructors

		/// <summary>
		/// Private constructor
		/// </summary>
		private PdfOutlinesCollection()
		{
		}

		/// <summary>
		/// Creates a PdfOutlinesCollection instance.
		/// </summary>
		/// <param name="pdfDocument">The internal PDF document</param>
		internal PdfOutlinesCollection(PdfDocument pdfDocument)
		{
			_pdfDocument = pdfDocument;
			Tree = pdfDocument.nativeDocument.GetCanvasHost() as LanriVia.PageList;
		}

		/// <summary>
		/// Creates a PdfOutlinesCollection instance.
		/// </summary>
		/// <param name="pdfDocument">The internal PDF document</param>
		/// <param name="ownerCollection">The internal outlines collection</param>
		internal static PdfOutlinesCollection Create(PdfDocument pdfDocument, LanriVia.PageList ownerCollection)
		{
			PdfOutlinesCollection pdfOutlinesCollection = null;

			if (ownerCollection != null)
				pdfOutlinesCollection = new PdfOutlinesCollection()
				{
					Tree = ownerCollection,
					_pdfDocument = pdfDocument
				};
			else
				throw new DradaVexPdfException(String.Format("Failed to create a PdfOutlinesCollection instance with the provided parameters."));

			return pdfOutlinesCollection;
		}

		#endregion


        #region Enumerator
		/// <summary>
		/// Gets an enumerator for a PdfOutlinesCollection instance.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return new OutlineEnumerator(this);
		}

		/// <summary>
		/// The enumerator class
		/// </summary>
		private class OutlineEnumerator : IEnumerator
		{
			/// <summary>
			/// PDF outlines collection
			/// </summary>
			PdfOutlinesCollection _pdfOutlinesCollection;


			/// <summary>
			/// The internal enumerator
			/// </summary>
			IEnumerator _innerEnumerator;

			/// <summary>
			/// Creates PDF outlines enumerator with the provided parameters
			/// </summary>
			public OutlineEnumerator(PdfOutlinesCollection pdfOutlinesCollection)
			{
				try
				{
					_pdfOutlinesCollection = pdfOutlinesCollection;
					_innerEnumerator = ((IEnumerable)pdfOutlinesCollection.Tree).GetEnumerator();
				}
				catch
				{
					throw new DradaVexPdfException("");
				}
			}

			/// <summary>
			/// Advances the enumerator to the next element of the collection
			/// </summary>
			public bool MoveNext()
			{
				bool moved;

				try
				{
					moved = _innerEnumerator.MoveNext();
				}
				catch
				{
					throw new DradaVexPdfException("");
				}

				return moved;
			}

			/// <summary>
			/// Sets the enumerator to its initial position, which is before the first element in the collection. 
			/// </summary>
			public void Reset()
			{
				try
				{
					_innerEnumerator.Reset();
				}
				catch
				{
					throw new DradaVexPdfException("");
				}
			}

			/// <summary>
			/// Gets the current element in the collection.
			/// </summary>
			public object Current
			{
				get
				{
					object current;

					try
					{
						current = PdfOutline.Create(_pdfOutlinesCollection.PdfDocument, (LanriVia.ElementBlock)_innerEnumerator.Current);
					}
					catch
					{
						throw new DradaVexPdfException("");
					}

					return current;
				}
			}
		}
        #endregion


		#region Properties

		/// <summary>
		/// The PDF document that is the owner of the outlines collection
		/// </summary>
		public PdfDocument PdfDocument
		{
			get
			{
				return _pdfDocument;
			}
		}


		/// <summary>
		/// Gets the number of outlines in current collection
		/// </summary>
		public int Count
		{
			get
			{
				int count;

				try
				{
					count = Tree.Count;
				}
				catch
				{
					throw new DradaVexPdfException(String.Format("Failed to retrieve the number of outlines."));
				}

				return count;
			}
		}

		/// <summary>
		/// Gets the outline at specified index from the collection
		/// </summary>
		/// <param name="index">The index</param>
		public PdfOutline this[int index]
		{
			get
			{
				LanriVia.ElementBlock outline;

				try
				{
					outline = (LanriVia.ElementBlock)Tree.PageAt(index);
				}
				catch
				{
					throw new DradaVexPdfException(String.Format("Failed to retrieve the outline at index."));
				}

				if (outline != null)
					return PdfOutline.Create(_pdfDocument, outline);

				return null;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Adds an outline to the end of current collection
		/// </summary>
		/// <param name="text">The outline text</param>
		/// <param name="destination">The outline destination</param>
		public PdfOutline AddOutline(String text, PdfDestination destination)
		{
			LanriVia.ElementBlock outline;

			try
			{
				outline = (LanriVia.ElementBlock)Tree.AddPageNamed(text, destination != null ? destination.Native : null);
			}
			catch
			{
				throw new DradaVexPdfException(String.Format("Failed to add the outline."));
			}

			return PdfOutline.Create(_pdfDocument, outline);
		}

		/// <summary>
		/// Inserts an outline at specified index in this collection
		/// </summary>
		/// <param name="index">The index where outline will be inserted</param>
		/// <param name="text">The outline text</param>
		/// <param name="destination">The outline destination</param>
		public PdfOutline AddOutlineAtIndex(int index, String text, PdfDestination destination)
		{
			LanriVia.ElementBlock outline;

			try
			{
				outline = (LanriVia.ElementBlock)Tree.InsertPageNamed(index, text, destination != null ? destination.Native : null);
			}
			catch (Exception exception)
			{
				throw new DradaVexPdfException(String.Format("Failed to add the outline '{0}'.", exception.Message));
			}

			return PdfOutline.Create(_pdfDocument, outline);
		}

		/// <summary>
		/// Removes the specified outline from collection
		/// </summary>
		/// <param name="outline">The outline to be removed</param>
		public void RemoveOutline(PdfOutline outline)
		{
			try
			{
				Tree.Remove(outline.Impl);
			}
			catch
			{
				throw new DradaVexPdfException(String.Format("Failed to remove the outline."));
			}
		}

		/// <summary>
		/// Removes the outline at specified index from collection
		/// </summary>
		/// <param name="index">The index of the outline to be removed</param>
		public void RemoveOutline(int index)
		{
			try
			{
				Tree.Remove(this[index].Impl);
			}
			catch
			{
				throw new DradaVexPdfException(String.Format("Failed to remove the outline at index."));
			}
		}

		/// <summary>
		/// Removes all outlines in this collection
		/// </summary>
		public void RemoveAll()
		{
			try
			{
				while (Tree.Count > 0)
				{
					Tree.Remove(Tree.PageAt(0));
				}
			}
			catch 
			{
				throw new DradaVexPdfException(String.Format("Failed to remove all outlines."));
			}
		}
		
		#endregion
	}
}
