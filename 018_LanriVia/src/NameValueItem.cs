using System;
using System.Collections.Generic;

using System.Resources;

using System.Drawing;

using System.Reflection;
using System.Runtime.InteropServices;

namespace LanriVia
{
	internal class NameValueItem
	{
		
		private string name;

		private string value;


		public NameValueItem(string A_0, string A_1)
		{

			
			this.name = A_0;
			
			this.value = A_1;
		}

		public string Name
		{

			get
			{
				
				return this.name;
			}
		}

		public string Value
		{

			get
			{
				
				return this.value;
			}
		}
	}


	internal class NameValueList : System.Collections.IEnumerable
	{
		private System.Collections.Specialized.NameValueCollection lg = new System.Collections.Specialized.NameValueCollection();

		public NameValueList()
		{
		}

		public int Count
		{

			get
			{
				
				return this.lg.Count;
			}
		}

		

		public System.Collections.IEnumerator GetEnumerator()
		{
			
			return new NameValueEnumerator(this);
		}

		public NameValueItem this[int A_0]
		{
			get
			{
				string b;	
					
				string x;
					


				if (A_0 >= 0 && A_0 < lg.Count)
				{
					
					b = this.lg.Keys[A_0];
					x = this.lg[b];
				}
				else
				{
					
					return null;
				}

				
				return new NameValueItem(b, x);
			}
		}

		
		private class NameValueEnumerator : System.Collections.IEnumerator
		{
			
			private NameValueList list;

			private int position = -1;

			public NameValueEnumerator(NameValueList A_0)
			{
				
				list = A_0;
			}
			public bool MoveNext()
			{
				
				this.position++;
				return this.position < list.Count;
			}
			public void Reset()
			{
				
				this.position = -1;
			}
			public object Current
			{
				
				get
				{
					
					return list[this.position];
				}
			}
		}
	}


	internal class PdfConverter
	{
		
		private ElementCollection2 elements;

		internal PdfContext settings;
		
		internal IContentBuilder engine;
		internal PdfConverter(PdfContext A_0, IContentBuilder A_1)
		{

			
			settings = A_0;
			this.engine = A_1;
			elements = new ElementCollection2(this);
		}

		public FlagWrapper ConvertToImage(ContentElement A_0, System.Drawing.RectangleF A_1)
		{
			ITextElement b;
			


			try
			{
				b = this.engine.ᣌ(A_0.ᜅ, A_1);
			}
			catch
			{
				throw new DradaVexPdf.DradaVexPdfException(
				string.Format(DradaVexPdf.PdfDocumentControl.DecryptString("", 10)
				));
			}

			
			if ((b == null))
			{
				
				return null;
			}
			return FlagWrapper.Wrap(b);
		}

		public BitmapResult ConvertToBitmap(ContentElement A_0, System.Drawing.RectangleF A_1, string[] A_2, DocumentHandle A_3)
		{
			IFormattedText b;
			
			try
			{
				b = this.engine.ᣐ(A_0.ᜅ, A_1, A_2, A_3.Source);
			}
			catch
			{
				throw new DradaVexPdf.DradaVexPdfException(
				string.Format(DradaVexPdf.PdfDocumentControl.DecryptString("", 15)
				));
			}

			
			if ((b == null))
			{
				
				return null;
			}

			
			return BitmapResult.Wrap(b);
		}

		public TextWrapper ConvertToPage(ContentElement A_0, System.Drawing.RectangleF A_1, string A_2, DocumentHandle A_3)
		{
			ICaption b;
			

			
			try
			{
				b = this.engine.ᣖ(A_0.ᜅ, A_1, A_2, A_3.Source);
			}
			catch
			{
				throw new DradaVexPdf.DradaVexPdfException(
				string.Format(DradaVexPdf.PdfDocumentControl.DecryptString("", 8)
				));
			}

			
			if ((b == null))
			{
				
				return null;
			}
			return TextWrapper.Wrap(b);
		}

		public OptionsWrapper ConvertToDocument(ContentElement A_0, System.Drawing.RectangleF A_1, string A_2, DocumentHandle A_3)
		{
			ILabel b;
			

			
			try
			{
				b = this.engine.ᣔ(A_0.ᜅ, A_1, A_2, A_3.Source);
			}
			catch
			{
				throw new DradaVexPdf.DradaVexPdfException(
				string.Format(DradaVexPdf.PdfDocumentControl.DecryptString("", 19)
				));
			}

			
			if ((b == null))
			{
				
				return null;
			}

			
			return OptionsWrapper.Wrap(b);
		}

		public ObjectWrapper ConvertToPages(ContentElement A_0, System.Drawing.RectangleF A_1, string[] A_2, DocumentHandle A_3)
		{
			IListElement b;
			
			try
			{
				b = this.engine.ᣒ(A_0.ᜅ, A_1, A_2, A_3.Source);
			}
			catch
			{
				throw new DradaVexPdf.DradaVexPdfException(
				string.Format(DradaVexPdf.PdfDocumentControl.DecryptString("", 4)
				));
			}

			
			if ((b == null))
			{
				
				return null;
			}

			
			return ObjectWrapper.Wrap(b);
		}

		public PageWrapper ConvertToWrapper(ContentElement A_0)
		{
			ITextItem b;
			
			try
			{
				b = this.engine.ᣍ(A_0.ᜅ);
			}
			catch
			{
				throw new DradaVexPdf.DradaVexPdfException(
				string.Format(DradaVexPdf.PdfDocumentControl.DecryptString("", 13)
				));
			}

			
			if ((b == null))
			{
				
				return null;
			}

			
			return PageWrapper.Wrap(b);
		}

	}


	internal class ConverterFactory
	{
		internal IElementStyle engine;
		
		private ConverterFactory()
		{
			
		}

		
		internal static ConverterFactory Create(IElementStyle A_0)
		{
			ConverterFactory b;
			

			if (A_0 == null)
			{
				
				throw new DradaVexPdf.DradaVexPdfException(
				DradaVexPdf.PdfDocumentControl.DecryptString("", 6));
			}

			
			b = new ConverterFactory();
			b.engine = A_0;
			
			return b;
		}

		
		public void SetPageSize(RotationKind A_0)
		{
			this.engine.ᣧ(PdfEnumConverter.ToRotationAngle(A_0));
		}

		public void SetMargins(PageColor A_0)
		{
			this.engine.ᣩ(A_0.brush);
		}

		public void SetHeader(PageColor A_0)
		{
			this.engine.ᣫ(A_0.brush);
		}

		public void SetFooter(PageColor A_0)
		{
			this.engine.ᣭ(A_0.brush);
		}
	}
	
	
	internal class BitmapResult : ControlWrapper
	{
		internal IFormattedText result;
		
		internal BitmapResult(IFormattedText A_0) : 
				base(A_0)
		{
			this.result = A_0;
		}

		
		internal static BitmapResult Wrap(IFormattedText A_0)
		{
			BitmapResult b;
			
			if (A_0 == null)
			{
				
				throw new DradaVexPdf.DradaVexPdfException(
				DradaVexPdf.PdfDocumentControl.DecryptString("", 15));
			}

			
			b = new BitmapResult(A_0);
			return b;
		}

	}


	internal class WrappedResult
	{
		internal PdfFormItem inner;
		
		internal WrappedResult(PdfFormItem A_0)
		{
			
			this.inner = A_0;
		}
	}
	
	
	[DefaultMember("Item")]
	internal class PageWrapper : ControlWrapper
	{
		internal ITextItem page;
		
		internal PageWrapper(ITextItem A_0) : 
				base(A_0)
		{
			this.page = A_0;
		}

		
		internal static PageWrapper Wrap(ITextItem A_0)
		{
			

			if (A_0 == null)
			{
				
				throw new DradaVexPdf.DradaVexPdfException(
				DradaVexPdf.PdfDocumentControl.DecryptString("", 14));
			}

			
			return new PageWrapper(A_0);
		}

		
		public WrappedResult AddPage(System.Drawing.RectangleF A_0, string A_1, ContentElement A_2)
		{
			WrappedResult b;
			
			try
			{
				
				
				b = new WrappedResult(this.page.aqv(A_0, A_1, A_2.ᜅ));
			}
			catch
			{
				throw new DradaVexPdf.DradaVexPdfException(
				 DradaVexPdf.PdfDocumentControl.DecryptString("", 9));
			}

			
			return b;
		}

		
		public void RemovePage(WrappedResult A_0)
		{
			
			try
			{
				
				this.page.aqy(A_0.inner);
			}
			catch
			{
				throw new DradaVexPdf.DradaVexPdfException(
				 DradaVexPdf.PdfDocumentControl.DecryptString("", 8));
			}

			
		}

	}


	[ClassInterface(ClassInterfaceType.AutoDual)]
	internal partial class ComPdfObjectInfo
	{
		
		private int objectNumber;
		private int generationNumber;
		private ContentElement element;

		internal ComPdfObjectInfo(int A_0, int A_1, ContentElement A_2, TextElement A_3)
		{

			
			this.objectNumber = A_0;
			this.generationNumber = A_1;
			this.element = A_2;
			this.target = A_3;
		}
	}



	[ClassInterface(ClassInterfaceType.AutoDual)]
	internal class ComIndexedDocument
	{
		
		private ContentElement element;
		
		private int index = -1;

		internal ComIndexedDocument(ContentElement A_0, int A_1)
		{

			
			this.element = A_0;
			this.index = A_1;
		}
	}



	[ClassInterface(ClassInterfaceType.AutoDual)]
	internal class ComRectangleInfo
	{
		
		private ContentElement element;
		
		private int index = -1;
		
		private System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
		
		private int pageNumber = -1;

		internal ComRectangleInfo(ContentElement A_0, int A_1, System.Drawing.RectangleF A_2, int A_3)
		{

			
			this.element = A_0;
			this.index = A_1;
			this.bounds = A_2;
			this.pageNumber = A_3;
		}
	}


	internal abstract class ConverterBase
	{
		internal ConverterCore converter;

		/// <summary>
		/// Protected constructor
		/// </summary>
		protected ConverterBase()
		{
		}
	}



	internal class HtmlConverter : ConverterBase
	{
		internal PdfWriter engine;

		public HtmlConverter(string A_0)
		{
			
			try
			{
				
				this.engine = DocumentContext.ajd();
				
				this.engine.ᨐ(A_0);
				base.converter = this.engine;
			}
			catch
			{
				throw new DradaVexPdf.DradaVexPdfException(
				DradaVexPdf.PdfDocumentControl.DecryptString("", 18)
				);
			}


		}

		
		
		public PdfDocument Document
		{
			get
			{
				return (PdfDocument)(this.engine.ᨍ());
			}
			set
			{
				try
				{
					this.engine.ᨎ(((PdfDocumentImpl)(value)));
				}
				catch
				{
					throw new DradaVexPdf.DradaVexPdfException(
					DradaVexPdf.PdfDocumentControl.DecryptString("", 19)
					);
				}
			}
		}
	}


	internal class OptionsWrapper : ControlWrapper
	{
		internal ILabel options;

		internal OptionsWrapper(ILabel A_0) : 
				base(A_0)
		{
			this.options = A_0;
		}

		
		internal static OptionsWrapper Wrap(ILabel A_0)
		{
			OptionsWrapper b;
			
			if (A_0 == null)
			{
				
				throw new DradaVexPdf.DradaVexPdfException(
				DradaVexPdf.PdfDocumentControl.DecryptString("", 7));
			}

			
			b = new OptionsWrapper(A_0);
			return b;
		}

		
		public void SetString(string A_0)
		{
			
			try
			{
				
				this.options.ara(A_0);
			}
			catch
			{
				throw new DradaVexPdf.DradaVexPdfException(
				 DradaVexPdf.PdfDocumentControl.DecryptString("", 4));
			}

			
		}

		
		public void SetBool(bool A_0)
		{
			try
			{
				
				this.options.ᤂ(A_0);
			}
			catch
			{
				throw new DradaVexPdf.DradaVexPdfException(
				 DradaVexPdf.PdfDocumentControl.DecryptString("", 13)
				);
			}
		}

		
		public void SetFlag(bool A_0)
		{
			try
			{
				this.options.ᤄ(A_0);
			}
			catch
			{
				throw new DradaVexPdf.DradaVexPdfException(
				 DradaVexPdf.PdfDocumentControl.DecryptString("", 5)
				);
			}


		}
	}
	
	
	internal class ConversionRequest
	{
		internal int pageIndex;
		internal ContentElement source;
		internal System.Drawing.RectangleF bounds;

		internal ConversionRequest(int A_0, ContentElement A_1, System.Drawing.RectangleF A_2)
		{
			
			this.pageIndex = A_0;
			this.source = A_1;
			this.bounds = A_2;
		}
	}
}
