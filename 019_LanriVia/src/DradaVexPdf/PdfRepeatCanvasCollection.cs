using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using LanriVia;

namespace DradaVexPdf
{
	/// <summary>
	/// Represents the collection of PdfRepeatCanvas objects added at the Pdf document level (repeating the canvases on the pages from a page index to the last page of the document)
	/// </summary>
	public class PdfRepeatCanvasCollection
	{
        PdfDocument document;
        CanvasGroup canvasGroup;

        internal PdfRepeatCanvasCollection(PdfDocument pdfDocument)
        {
            try
            {
                document = pdfDocument;
                canvasGroup = pdfDocument.nativeDocument.Metadata;
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("\x9eba\xa811\x9241\x9157\x9b95\x9290\x9983\x9f32\x8884\x8fa0\x8d96\x91a6\x80f4\xb46f\x8c89\x9479\x9148\x9f55\x9af1\x8b57\x9119\x8802\x9201\x95c4\x8e3f\x889a\x877e\x872c\xb237", 3), new object[] { }));
            }
        }

		internal PdfRepeatCanvas CreateCanvasOfSize(float width, float height)
		{
            RepeatingCanvas2 pageCanvasData;
            try
            {
                pageCanvasData = canvasGroup.AddCanvas(new SizeF(width, height));
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("\x9eba\xa811\x9241\x9157\x9b95\x8eed\x9c83\x9370\x8889\x902d\x97da\x8eab\x8302\x8527\x9449\x96a1\xaae7\x9376\x85e6\x9ff9\x912a\x9dc4\xadd0\x83f7\x8175\xa75b\xb00b\x8f3a\x9a62\x8f98\x877d\x9664\x8350\x9378?>\x9dbe\x91cf\x99d8\x8eb7\x90f8\x9109\x9c53\x8704", 16), new object[] { }));
            }
            PdfRepeatCanvas pdfRepeatCanvas = PdfRepeatCanvas.Create(document, pageCanvasData);
			pageCanvasData.AddRenderingHandler(new RenderingHandler(RenderCanvasWithDelegates));
			return pdfRepeatCanvas;
		}

		internal PdfRepeatCanvas CreateCanvasInBounds(RectangleF repeatPosition)
		{
            RepeatingCanvas2 pageCanvasData;
            try
            {
                pageCanvasData = canvasGroup.AddCanvas(repeatPosition);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("\x9eba\xa811\x9241\x9157\x9b95\x8eed\x9c83\x9370\x8889\x902d\x97da\x8eab\x8302\x8527\x9449\x96a1\xaae7\x9376\x85e6\x9ff9\x912a\x9dc4\xadd0\x83f7\x8175\xab67\xb317\x8f8a\x9ca5\x8f39\x8701\x9065\x8348\x9370\x8b4d\x875b\x8735\xb366\x8b48", 13), new object[] { }));
            }
            PdfRepeatCanvas pdfRepeatCanvas = PdfRepeatCanvas.Create(document, pageCanvasData);
			pageCanvasData.AddRenderingHandler(new RenderingHandler(RenderCanvasWithDelegates));
			return pdfRepeatCanvas;
		}

		/// <summary>
		/// Gets the PdfDocument this PdfRepeatCanvasesCollection collection is added to 
		/// </summary>
		public PdfDocument PdfDocument
		{
			get	{ return document; }
		}

		/// <summary>
		/// Gets the number of PdfRepeatCanvas objects in the collection
		/// </summary>
		public int Count
		{
			get 
            {
                int count;
                try
                {
                    count = canvasGroup.Count;
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("\x9eba\xa811\x9241\x9157\x9b95\x95d7\x80bf\xb5f2\x95aa\x9c8b\x959a\x9895\x9acc\x90d1\x8717\x8c45\xa31c\xbdfb\xb070\x894a\x9cc7\xaa6e\x94c6\x9cf4\xab6b\abec\xaa0f\x9624\x943d\x957f\x8a32\xa052", 12), new object[] { }));
                }
                return count; 
            }
		}

        internal PdfDocumentHeader Header
        {
            set
            {
                try
                {
                    canvasGroup.Header = value.canvasCore;
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("\x9eba\xa811\x8b39\x89c7\xb153\x9882\x8b9a\xa9b7\x875a\x8ab5\x8d10\x9a29\x8fde\x8e79\x9c84\x95a8\x804b\x9aa1\x93d9\x8222\x94af\xb239\x8d7c\x99df\xaf0c\x916e\x8655\x8c47\x8fd1\x9fc8\x8e69\x8be9\x944c\x82d0", 7), new object[] { }));
                }
            }
            get
            {
                if (canvasGroup != null)
                {
                    if (canvasGroup.Header != null)
                    {
                        return new PdfDocumentHeader(document, canvasGroup.Header);
                    }
                }
                return null;
            }
        }

        internal PdfDocumentFooter Footer
        {
            set
            {
                try
                {
                    canvasGroup.Footer = value.canvasCore;
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("\x9eba\xa811\x8b05\x984a\xb21d\x94e9\x8c28\x9708\x8713\x8453\x8851\x8bda\x97f8\x8716\x9055\x91ac\x85e1\x9839\x8ad7\x8a4a\x96fc\x986d\x8288\x92a6\x87b8\x8038\x90fe\x8c1a\x93d8\x8c80\x9b02\x9490", 11), new object[] { }));
                }
            }
            get
            {
                if (canvasGroup != null)
                {
                    if (canvasGroup.Footer != null)
                    {
                        return new PdfDocumentFooter(document, canvasGroup.Footer);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets an IEnumerator object that can be used to iterate through the collection. 
        /// </summary>
        /// <returns>IEnumarator object to iterate the collection</returns>
        public IEnumerator GetEnumerator()
		{
			return new RepeatCanvasEnumerator(this);
		}

		/// <summary>
		/// Gets the PdfRepeatCanvas at a specific index in the collection. Returns null if index is out of bounds
		/// </summary>
		public PdfRepeatCanvas this[int index]
		{
			get 
			{ 
                RepeatingCanvas2 pageCanvasData;
                try
                {
                    pageCanvasData = canvasGroup[index];
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("\x9eba\xa811\x8be2\xb339\xa55a\x9f19\x83c3\x954b\x8487\x83a9\x991d\x8c81\x8299\x9640\x898e\x883a\x9da7\x8aba\x97f2\x9863\x915c\x9cfb\x829c\x8e5b\x856e\x9b39\x8be4\x8b80\xae0a\xb400\x816b\x8dae\x9b33\x8944\x899b\x989c\x8b23", 18), new object[] { }));
                }
                if (pageCanvasData != null)
                {
                    return PdfRepeatCanvas.Create(document, pageCanvasData);
                }

                return null;
			}
		}

        void RenderCanvasWithDelegates(PdfState canvasState)
        {
            foreach (PdfRepeatCanvas repeatCanvas in canvasState.Owner.pendingElements)
            {
                RepeatingCanvasInPdfPageEventParams repeatTo = new RepeatingCanvasInPdfPageEventParams(document.Pages[canvasState.Position], canvasState.Position);
                repeatCanvas.RaiseRepeatingInPdfPage(repeatTo);
                if (repeatTo.CancelRepeating)
                {
                    canvasState.Handled = true;
                }
            }
        }

        class RepeatCanvasEnumerator : IEnumerator
		{
			PdfRepeatCanvasCollection collection;
			IEnumerator canvasEnumerator;

			public RepeatCanvasEnumerator(PdfRepeatCanvasCollection canvases)
			{
                collection = canvases;
                try
                {
                    canvasEnumerator = canvases.canvasGroup.Canvases.GetEnumerator();
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("\x7bc4\xfbaa\x6ec4\xb320\x6edf\xe2e8\xa20d\x9dce\x915a\x8883\x9bc9\x847b\x8707\x9fe9", 12));
                }
			}

			public bool MoveNext()
            {
                try
                {
                    return canvasEnumerator.MoveNext();
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("\xa625\x2d6f\x5ad9\xa493\x7197\x1f95\xe197\x7245\x197c\xf5cf\x574f\x2924\x7f09\x6c01\xad3f\x24b3", 16));
                }
            }

			public void Reset()
            {
                try
                {
                    canvasEnumerator.Reset();
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("\x8919\xf52f\xad12\xf34f\x39b9\xea37\xd534\xbacb\x695d\xb146\x6c18\x991f\x20b3", 3));
                }
			}

			public object Current
			{
				get
				{
                    try
                    {
                        return PdfRepeatCanvas.Create(collection.document, (RepeatingCanvas2)canvasEnumerator.Current);
                    }
                    catch
                    {
                        throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("\x5f7b\xa60d\xe827\x2356\x5725\x3830\xd66b\xd82d\x199e\x5596\x6991\x225e\x272a\x60bf", 13));
                    }
				}
			}
		}

	}
}
