namespace LanriVia {
	using System;
	using System.Collections;
	using DradaVexPdf;
	using System.Drawing;
	using System.Reflection;
	using System.Runtime.CompilerServices;


    ///Represents the list of pages of a PDF document.
    [DefaultMember("Item")]
    internal class PageCollection : IEnumerable
    {
        /// GetEnumerator method - IEnumerable interface implementation
        ///
        ///Returns an enumerator that iterates through a collection
        ///
        public IEnumerator GetEnumerator()
        {
            return new PageEnumerator(this);
        }
        private class PageEnumerator : IEnumerator
        {
            private PageCollection owner;
            private IEnumerator inner;

            public PageEnumerator(PageCollection collection)
            {
                int key = 16;
                owner = collection;
                try {
                    inner = collection.Document().ni.ᜱ().ayf();
                }
                catch { throw new DradaVexPdfException(PdfDocumentControl.DecryptString("塕摔怗手媾", key)); }
            }

            public bool MoveNext()
            {
                bool result;
                int key = 13;
                try {
                    result = inner.MoveNext();
                }
                catch { throw new DradaVexPdfException(PdfDocumentControl.DecryptString("困摬悳悞帋叩増", key)); }
                return result;
            }

            public void Reset()
            {
                int key = 7;
                try {
                    inner.Reset();
                }
                catch { throw new DradaVexPdfException(PdfDocumentControl.DecryptString("勁摶悳懹叏墐奆墜", key)); }
            }

            public object Current
            {
                get
                {
                    object result;
                    int key = 19;
                    try {
                        result = ContentElement.ᜋ(owner.Document(), (PageGraphics)inner.Current);
                    }
                    catch { throw new DradaVexPdfException(PdfDocumentControl.DecryptString("勁摶悪寑戦周奈嗑", key)); }
                    return result;
                }
            }
        }

        /// Document property
        [SpecialName]
        public PdfContext Document()
        {
            return document;
        }
        private PdfContext document;

        internal PageCollection(PdfContext context)
        {
            document = context;
        }


        /// Count property
        [SpecialName]
        public int Count()
        {
            int result;
            int key = 5;
            try {
                result = document.ni.ᜱ().Count;
            }
            catch { throw new DradaVexPdfException(string.Format(PdfDocumentControl.DecryptString("户嘟接怗寚扷個娤劵噴嵰嚢扺敮墭声斎彏वा宆怋徍操憀懳噶归央勑嘐搊枍怩挏嘮刏嚜歞徍怗寚扷個娤劵噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手媾刵媕徍憁悉懹掛娲摛嚇敌撫落安墏條怙宠以媡徍孠儓偡叏剩偒嵋嚇徍憂慜怗寚扷個娤劵噴嵰嚢扺敮墭嘊径嗾冤", key))); }
            return result;
        }

        /// get_Item method
        [SpecialName]
        public ContentElement Item(int index)
        {
            int key = 12;
            PageGraphics page;
            try {
                page = document.ni.ᜱ().axs(index);
            }
            catch { throw new DradaVexPdfException(string.Format(PdfDocumentControl.DecryptString("沭榋侯奂徍怗寚扷個娤劵噴嵰嚢扺敮墭悘懹堤敮墭操拑忰国埞抑庥噴以勑嘐搊枍怩挏嘮刏嚜歞徍怗寚扷個娤劵噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手媾刵媕徍憁悉懹掛娲摛嚇敌撫落安墏條怙宠以媡徍孠儓偡叏剩偒嵋嚇徍憂慜怗寚扷個娤劵噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手憘烙操憀懳噶归央勑嘐搊枍怩挏嘮刏嚜歞徍榇悤信媶諒噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手憘烙操憀懳噶归央勑嘐搊枍怩挏嘮刏嚜歞徍丸掛娲摛嚇敌撫落噴以勑嘐搊枍怩挏嘮刏嚜歞徍丸掛娲摛嚇敌撫落嘊径嗾冤", key))); }
            if (page == null) {
                return null;
            }
            return ContentElement.ᜋ(document, page);
        }

        /// Add method
        public ContentElement AddPage(DradaVexPdf.PdfPageSize pageSize, PageMargins margins, DradaVexPdf.PdfPageOrientation orientation)
        {
            PageGraphics page;
            int key = 9;
            try {
                page = document.ni.ᜱ().axw(new System.Drawing.SizeF(pageSize.Width, pageSize.Height), PdfEnumConverter.ToOrientationKind(orientation), margins.ᜀ);
            }
            catch { throw new DradaVexPdfException(string.Format(PdfDocumentControl.DecryptString("怗寚扷個娤劵噴嵰嚢扺敮墭嬘夐埏宄勔徍墷处勔懹曆訥傱吥佚嘑居彂墁基吉嵙嚜歞徍怗寚扷個娤劵噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手媾刵媕徍憁悉懹掛娲摛嚇敌撫落安墏條怙宠以媡徍孠儓偡叏剩偒嵋嚇徍憂慜怗寚扷個娤劵噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手憘烙操憀懳噶归央勑嘐搊枍怩挏嘮刏嚜歞徍榇悤信媶諒噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手憘烙操憀懳噶归央勑嘐搊枍怩挏嘮刏嚜歞徍丸掛娲摛嚇敌撫落嘊径嗾冤", key))); }
            return ContentElement.ᜋ(document, page);
        }

        /// Insert method
        public ContentElement InsertPage(int index, DradaVexPdf.PdfPageSize pageSize, PageMargins margins, DradaVexPdf.PdfPageOrientation orientation)
        {
            int key = 0;
            PageGraphics page;
            try {
                page = document.ni.ᜱ().axx(index, new System.Drawing.SizeF(pageSize.Width, pageSize.Height), PdfEnumConverter.ToOrientationKind(orientation), margins.ᜀ);
            }
            catch { throw new DradaVexPdfException(string.Format(PdfDocumentControl.DecryptString("怗寚扷個娤劵噴嵰嚢扺敮墭嬘夐埏宄勔徍墷处勔懹曆訥傱吥佚嘑居彂墁基吉嵙嚜歞徍怗寚扷個娤劵噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手媾刵媕徍憁悉懹掛娲摛嚇敌撫落安墏條怙宠以媡徍孠儓偡叏剩偒嵋嚇徍憂慜怗寚扷個娤劵噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手憘烙操憀懳噶归央勑嘐搊枍怩挏嘮刏嚜歞徍榇悤信媶諒噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手憘烙操憀懳噶归央勑嘐搊枍怩挏嘮刏嚜歞徍丸掛娲摛嚇敌撫落嘊径嗾冤", key))); }
            return ContentElement.ᜋ(document, page);
        }

        /// Add method
        public int Add2(ContentElement element)
        {
            int result;
            int key = 14;
            try {
                result = document.ni.ᜱ().Add(element.ᜅ);
            }
            catch { throw new DradaVexPdfException(string.Format(PdfDocumentControl.DecryptString("歋嚀API夸侊噚汈宆怋徍怗寚扷個娤劵噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手媾刵媕徍憁悉懹掛娲摛嚇敌撫落安墏條怙宠以媡徍孠儓偡叏剩偒嵋嚇徍憂慜怗寚扷個娤劵噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手憘烙操憀懳噶归央勑嘐搊枍怩挏嘮刏嚜歞徍榇悤信媶諒噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手憘烙操憀懳噶归央勑嘐搊枍怩挏嘮刏嚜歞徍丸掛娲摛嚇敌撫落嘊径嗾冤", key))); }
            return result;
        }


        /// Insert method
        public void Insert(int index, ContentElement element)
        {
            int key = 9;
            try {
                document.ni.ᜱ().axy(index, element.ᜅ);
            }
            catch { throw new DradaVexPdfException(string.Format(PdfDocumentControl.DecryptString("怗寚扷個娤劵噴嵰嚢扺敮墭嬘夐埏宄勔徍墷处勔懹曆訥傱吥佚嘑居彂墁基吉嵙嚜歞徍怗寚扷個娤劵噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手媾刵媕徍憁悉懹掛娲摛嚇敌撫落安墏條怙宠以媡徍孠儓偡叏剩偒嵋嚇徍憂慜怗寚扷個娤劵噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手憘烙操憀懳噶归央勑嘐搊枍怩挏嘮刏嚜歞徍榇悤信媶諒噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手憘烙操憀懳噶归央勑嘐搊枍怩挏嘮刏嚜歞徍丸掛娲摛嚇敌撫落嘊径嗾冤", key))); }
        }


        /// IndexOf method
        public int IndexOf(ContentElement element)
        {
            int result;
            int key = 4;
            try {
                result = document.ni.ᜱ().ayd(element.ᜅ);
            }
            catch { throw new DradaVexPdfException(string.Format(PdfDocumentControl.DecryptString("歋嚀API復帀央怤庺桋咜勔勀惃蔭歶堸抄催祴穮雡禍要蔭獭俩陲祴歞徍怗寚扷個娤劵噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手媾刵媕徍憁悉懹掛娲摛嚇敌撫落安墏條怙宠以媡徍孠儓偡叏剩偒嵋嚇徍憂慜怗寚扷個娤劵噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手憘烙操憀懳噶归央勑嘐搊枍怩挏嘮刏嚜歞徍榇悤信媶諒噴嵰嚢扺敮墭曇憀壥歲逤域财憑咜夡喿季敶劀懧自汚彪怆手憘烙操憀懳噶归央勑嘐搊枍怩挏嘮刏嚜歞徍丸掛娲摛嚇敌撫落嘊径嗾冤", key))); }
            return result;
        }
    }
}

namespace LanriVia {

	using System;
	using System.Collections.Generic;
	using System.Collections;
	using System.Runtime.CompilerServices;
	using DradaVexPdf;

	/// Represents the options of a PDF document.
	internal class DocumentOptions
	{
		#region Public Properties

		/// <summary>
		/// Gets whether printing is allowed
		/// </summary>
		[SpecialName]
		public bool AllowPrinting()
		{
		    return this.allowPrinting;
		}
		private bool allowPrinting;

		/// <summary>
		/// Gets whether copying is allowed
		/// </summary>
		[SpecialName]
		public bool AllowCopying()
		{
		    return this.allowCopying;
		}
		private bool allowCopying;

		/// <summary>
		/// Gets the tags
		/// </summary>
		[SpecialName]
		public string[] Tags()
		{
		    return this.tags;
		}
		private string[] tags;

		/// <summary>
		/// Gets the maximum number of pages
		/// </summary>
		[SpecialName]
		public int MaxPages()
		{
		    return this.maxPages;
		}
		private int maxPages;

		/// <summary>
		/// Gets whether links are enabled
		/// </summary>
		[SpecialName]
		public bool EnableLinks()
		{
		    return this.enableLinks;
		}
		private bool enableLinks;

		/// <summary>
		/// Gets the title
		/// </summary>
		[SpecialName]
		public string Title()
		{
		    return this.title;
		}
		private string title;
		#endregion

		public DocumentOptions()
		{
			int key = 17;
			this.allowCopying = true;
			this.enableLinks = true;
			this.title = PdfDocumentControl.DecryptString("", key);
			this.maxPages = -1;
		}
	}
}

namespace LanriVia {

	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using DradaVexPdf;
	using System.Drawing;


	/// Represents a color used to fill PDF content.
	internal class PageColor
	{
		internal ColorBrush brush;

		internal PageColor(ColorBrush colorBrush)
		{
			brush = colorBrush;
		}

		public PageColor(Color color)
		{
			int key = 19;
			try {
				this.brush = new ColorBrush(color);
			}
			catch { throw new DradaVexPdfException(string.Format(PdfDocumentControl.DecryptString("啤嗼缀", key), new object[0])); }
		}


		/// Creates a new instance from a color
		[SpecialName]
		public static PageColor FromColor(Color color)
		{
		    return new PageColor(color);
		}
	}
}

namespace LanriVia {

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	
	using DradaVexPdf;
	using System.Drawing;


	/// Represents a stored element slot.
	internal class PageSlot
	{
		/// Selected flag
		private bool selected;


		#region Public Properties

		/// <summary>
		/// Gets the index
		/// </summary>
		[SpecialName]
		public int Index()
		{
			return this.index;
		}
		private int index = -1;

		/// <summary>
		/// Gets whether the slot is visible
		/// </summary>
		[SpecialName]
		public bool Visible()
		{
			return this.visible;
		}
		private bool visible;

		/// <summary>
		/// Gets the element object
		/// </summary>
		[SpecialName]
		public DocumentContext Element()
		{
			return this.element;
		}
		private DocumentContext element;
		#endregion
		
		#region Public Methods

		/// <summary>
		/// Creates a new instance of the PageSlot class
		/// </summary>
		/// <param name="visible">Whether the slot is visible</param>
		/// <param name="index">The index</param>
		/// <param name="element">The element object</param>
		public PageSlot(bool visible, int index, DocumentContext element)
		{
			this.visible = visible;
			this.index = index;
			this.element = element;
		}
		
		[SpecialName]
		public bool Selected()
		{
		    return this.selected;
		}
		[SpecialName]
		public void Selected(bool value)
		{
		    this.selected = value;
		}

		#endregion		
	}
}

namespace LanriVia {

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using DradaVexPdf;
	using System.Drawing;


	/// Represents the placement of an element on a PDF page.
	internal class ElementLayout
	{
		#region Public Properties

		/// <summary>
		/// Gets the pdf page index
		/// </summary>
		[SpecialName]
		public int PageIndex()
		{
			return this.pageIndex;
		}
		private int pageIndex = -1;

		/// <summary>
		/// Gets the bounding rectangle
		/// </summary>
		[SpecialName]
		public System.Drawing.RectangleF Bounds()
		{
			return this.bounds;
		}
		private System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;

		/// <summary>
		/// Gets the order
		/// </summary>
		[SpecialName]
		public int Order()
		{
			return this.order;
		}
		private int order = -1;

		/// <summary>
		/// Gets the element object
		/// </summary>
		[SpecialName]
		public DocumentContext Element()
		{
			return this.element;
		}
		private DocumentContext element;
		#endregion
		
		#region Public Methods
		/// <summary>
		/// Creates a new instance of the ElementLayout class
		/// </summary>
		/// <param name="pageIndex">The pdf page index</param>
		/// <param name="bounds">The bounding rectangle of the element</param>
		/// <param name="order">The order</param>
		/// <param name="element">The element object</param>
		public ElementLayout(int pageIndex, System.Drawing.RectangleF bounds, int order, DocumentContext element)
		{
			this.pageIndex = pageIndex;
			this.bounds = bounds;
			this.order = order;
			this.element = element;
		}

		#endregion
		
	}
}

namespace LanriVia {

	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using DradaVexPdf;


	/// <summary>
	/// Holds the state of a path
	/// </summary>
	internal class PathState
	{
		#region Public fields

		public bool isEnabled = true ;
		public bool isClosed;
		public bool isFilled;
		public bool isStroked;
		
		public System.Drawing.Size size = System.Drawing.Size.Empty ;
		public int index;
		public bool hasBorder = true;
		public bool hasShadow = true;
		public PathIterator[] blocks;
		public bool isRotated;
		public bool isScaled;
		public bool isClipped;
		#endregion
		
		#region Public methods

		/// <summary>
		/// Returns the current block
		/// </summary>
		public PathIterator CurrentBlock()
		{
			if(index >= blocks.Length) {
				throw new Exception(PdfDocumentControl.DecryptString("夎儎劜粸吹塒剪咮嬲", 3));
			}
			return blocks[index];
		}
		/// <summary>
		/// Returns the coordinates reader of the current block
		/// </summary>
		public CoordinateReader NextCoordinates()
		{
			return CurrentBlock().NextReader();
		}
		#endregion
	}
}

namespace LanriVia {

	using System;
	using System.Collections.Generic;
	using DradaVexPdf;

	/// <summary>
	/// Reads a sequence of coordinates
	/// </summary>
	internal class CoordinateReader
	{
		#region Public fields

		public double[] values;
		public int position;
		#endregion

		#region Public methods

		public CoordinateReader(double[] coordinates)
		{
			this.values = coordinates;
		}

		/// <summary>
		/// Returns the next value
		/// </summary>
		public double Read()
		{
			double result ;
            if (position >= values.Length)
            {
                throw new Exception(PdfDocumentControl.DecryptString("旖俊旛旊氚玥氎窔", 12));
            }
			result = values[position];
			position++;
			return result ;
		}
		#endregion
	}
}

namespace LanriVia {

		using System;
		using System.Collections.Generic;
		using System.Drawing;
		using DradaVexPdf;


		/// <summary>
		/// Iterates over coordinate readers
		/// </summary>
		internal class PathIterator
		{
		#region Public Methods
		public PathIterator(CoordinateReader[] coordinateReaders)
		{
			readers = coordinateReaders;
		}

		/// <summary>
		/// Returns the reader at the current position
		/// </summary>
		public CoordinateReader NextReader()
		{
			if (cursor >= 0 && cursor < readers.Length)
			{
				return readers[cursor];
			}
			throw new Exception(PdfDocumentControl.DecryptString("旖俊旛旊氚玥氎窔", 6));
		}
		/// <summary>
		/// Moves to the next position
		/// </summary>
		public void Advance()
		{
			cursor++;
		}
		#endregion

		#region Public fields

		public CoordinateReader[] readers ;
		public int cursor = -1;
		#endregion
	}
}
