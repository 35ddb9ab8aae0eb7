/*
 * Presents a list of native outline entries as an enumerable, COM-visible collection of PdfOutline
 * wrappers tied to one PdfDocument. The document constructor gets its list by calling mj on the
 * document's native object, while Create wraps any other CanvasLayer, such as the one an outline
 * gives for its children. Reads, inserts and removals go straight to the CanvasLayer and each
 * entry handed out is wrapped anew, so the wrappers keep nothing beyond their handle. Failures
 * inside native calls surface as DradaVexPdfException.
 */
using LanriVia;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfOutlinesCollection : IEnumerable
	{
		/// <summary>
		/// Passed to every PdfOutline this collection creates, so children and parents stay tied to
		/// the same document.
		/// </summary>
		private PdfDocument pdfDocument;

		internal CanvasLayer nativeCollection;

		private PdfOutlinesCollection()
		{
		}

		internal PdfOutlinesCollection(PdfDocument document)
		{
			this.pdfDocument = document;
			this.nativeCollection = document.nativeDocument.mj();
		}

		/// <summary>
		/// Rejects a null list; callers that may have none, such as ChildOutlines, check for null
		/// first.
		/// </summary>
		internal static PdfOutlinesCollection Create(PdfDocument document, CanvasLayer nativeCollection)
		{
			if (nativeCollection == null)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), new object[0]));
			}
			return new PdfOutlinesCollection
			{
				pdfDocument = document,
				nativeCollection = nativeCollection
			};
		}

		/// <summary>
		/// Each call starts a new enumerator over the native list.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return new PdfOutlinesCollection.OutlineEnumerator(this);
		}

		public PdfDocument PdfDocument
		{
			get
			{
				return this.pdfDocument;
			}
		}

		public int Count
		{
			get
			{
				int result;
				try
				{
					result = this.nativeCollection.Count;
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), new object[0]));
				}
				return result;
			}
		}

		public PdfOutline this[int index]
		{
			get
			{
				CanvasOwner outline;
				try
				{
					outline = this.nativeCollection.ᨇ(index);
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), new object[0]));
				}
				PdfOutline result;
				// Checked outside the try because PdfOutline.Create would throw on null; a null
				// entry gives null instead.
				if (outline == null)
				{
					result = null;
				}
				else
				{
					result = PdfOutline.Create(this.pdfDocument, outline);
				}
				return result;
			}
		}

		public PdfOutline AddOutline(string text, PdfDestination destination)
		{
			CanvasOwner outline;
			try
			{
				CanvasLayer collection = this.nativeCollection;
				string title = text;
				IViewport nativeDestination;
				if (destination != null)
				{
					nativeDestination = destination.nativeDestination;
				}
				else
				{
					nativeDestination = null;
				}
				// Create runs after the try, so a null result from ᨉ raises Create's own exception
				// rather than this one.
				outline = collection.ᨉ(title, nativeDestination);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), new object[0]));
			}
			return PdfOutline.Create(this.pdfDocument, outline);
		}

		public PdfOutline AddOutlineAtIndex(int index, string text, PdfDestination destination)
		{
			CanvasOwner outline;
			try
			{
				CanvasLayer collection = this.nativeCollection;
				int position = index;
				string title = text;
				IViewport nativeDestination;
				if (destination != null)
				{
					nativeDestination = destination.nativeDestination;
				}
				else
				{
					nativeDestination = null;
				}
				outline = collection.ᨍ(position, title, nativeDestination);
			}
			catch (Exception ex)
			{
				// Unlike the other members, this one passes the native error message into the
				// format.
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), ex.Message));
			}
			return PdfOutline.Create(this.pdfDocument, outline);
		}

		public void RemoveOutline(PdfOutline outline)
		{
			try
			{
				// A null outline argument fails when its handle is read, and that error is also
				// wrapped.
				this.nativeCollection.ᨌ(outline.nativeOutline);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), new object[0]));
			}
		}

		public void RemoveOutline(int index)
		{
			try
			{
				// If the indexer returns null, reading its handle throws inside the try, so a null
				// entry also ends in the wrapped exception.
				this.nativeCollection.ᨌ(this[index].nativeOutline);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), new object[0]));
			}
		}

		public void RemoveAll()
		{
			try
			{
				// Takes the first entry again on each pass because removal shifts the rest down;
				// three entries take three passes.
				while (this.nativeCollection.Count > 0)
				{
					this.nativeCollection.ᨌ(this.nativeCollection.ᨇ(0));
				}
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), new object[0]));
			}
		}

		/// <summary>
		/// Adapts the native enumerator, turning each raw item into a PdfOutline on demand.
		/// </summary>
		private class OutlineEnumerator : IEnumerator
		{
			private PdfOutlinesCollection collection;

			private IEnumerator innerEnumerator;

			public OutlineEnumerator(PdfOutlinesCollection collection)
			{
				try
				{
					this.collection = collection;
					this.innerEnumerator = collection.nativeCollection.ᨐ();
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
				}
			}

			public bool MoveNext()
			{
				bool result;
				try
				{
					result = this.innerEnumerator.MoveNext();
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
				}
				return result;
			}

			public void Reset()
			{
				try
				{
					this.innerEnumerator.Reset();
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
				}
			}

			public object Current
			{
				get
				{
					object result;
					try
					{
						// Each read of Current builds a new wrapper, and an item that is not a
						// CanvasOwner or is null fails and is rethrown as DradaVexPdfException.
						result = PdfOutline.Create(this.collection.PdfDocument, (CanvasOwner)this.innerEnumerator.Current);
					}
					catch
					{
						throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
					}
					return result;
				}
			}
		}
	}
}
