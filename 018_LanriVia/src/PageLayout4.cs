using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

namespace LanriVia
{
	internal class PageLayout4
	{
		internal ItemFactory bodyLayer;
		private bool keepTogether;
		private bool allowBreak;
		private int[] pageIndexes;
		private ArrangeMode currentPage;
		private DocumentContext document;
		private ElementAnchor anchor;
		private bool isMeasured;
		private RectangleF bounds;
		private ElementSide floatSide;
		private ArrayList pendingInvocations;
		private PageSection section;
		private int pageOffset;
		private int pageCountOffset;

		internal ArrayList contentItems = new ArrayList();
		internal ArrayList marginItems = new ArrayList();
		internal ArrayList overlayItems = new ArrayList();
		private bool autoLayout = true;

		public event ItemObserver LayoutComplete;

		internal PageLayout4(DocumentContext document, SizeF size)
		{
			if (document == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ᜀᜁ", 9));
			}
			this.document = document;
			this.bounds = new RectangleF(0f, 0f, 0f, 0f);
			this.bounds.Size = size;
			this.keepTogether = true;
			this.allowBreak = true;
			this.autoLayout = true;
			this.isMeasured = true;
		}

		internal PageLayout4(DocumentContext document, RectangleF bounds)
		{
			if (document == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ᜀᜂ", 10));
			}
			this.document = document;
			this.bounds = bounds;
			this.keepTogether = true;
			this.allowBreak = true;
			this.autoLayout = true;
			this.isMeasured = true;
		}

		public void RaiseLayoutComplete(ItemGroup args)
		{
			if (LayoutComplete != null)
			{
				LayoutComplete(args);
			}
		}

		public ElementSide FloatSide
		{
			set
			{
				if (floatSide == value)
				{
					return;
				}
				if (Section != PageSection.None)
				{
					return;
				}
				floatSide = value;
			}
		}

		public RectangleF Bounds
		{
			get { return this.bounds; }
		}

		public bool IsMeasured
		{
			set
			{
				if (this.isMeasured == value)
				{
					return;
				}
				this.isMeasured = value;
			}
		}

		public bool NeedsMeasure
		{
			get { return !this.isMeasured; }
		}

		public SizeF BoundsSize
		{
			get { return this.bounds.Size; }
		}

		public float BoundsWidth
		{
			get { return this.Bounds.Width; }
		}

		public float BoundsHeight
		{
			get { return this.Bounds.Height; }
		}

		public LayoutBase PageGraphics
		{
			get
			{
				if (this.currentPage == null)
				{
					this.currentPage = this.CreateCurrentPage();
				}
				return this.currentPage.GetLayout();
			}
		}

		public bool KeepTogether
		{
			get { return this.keepTogether; }
		}

		public bool AllowBreak
		{
			get { return this.allowBreak; }
		}

		public bool AutoLayout
		{
			get { return this.autoLayout; }
		}

		public ElementAnchor Anchor
		{
			set
			{
				if (this.anchor == value)
				{
					return;
				}
				if (Section != PageSection.None)
				{
					return;
				}
				this.anchor = value;
			}
		}

		internal ArrangeMode CurrentPage
		{
			get
			{
				if (this.currentPage == null)
				{
					this.currentPage = this.CreateCurrentPage();
				}
				return this.currentPage;
			}
		}

		internal PageSection Section
		{
			get { return this.section; }
			set
			{
				if (this.section == value)
				{
					return;
				}
				this.ApplySection(value);
				this.section = value;
			}
		}

		public int PageOffset
		{
			set { pageOffset = value; }
		}

		public int PageCountOffset
		{
			set { pageCountOffset = value; }
		}

		private ArrayList PendingInvocations
		{
			get
			{
				if (this.pendingInvocations == null)
				{
					this.pendingInvocations = new ArrayList();
				}
				return this.pendingInvocations;
			}
		}

		internal void LayoutElement(IEntryValue element, bool applyPending)
		{
			if (element == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ᜀᜃ", 9));
			}
			RectangleF elementBounds = ComputeElementBounds(element);
			element.GetLayout().DrawSizedPage(elementBounds.Location, elementBounds.Size, CurrentPage);
			if (applyPending)
			{
				this.ExecutePendingInvocations(element, elementBounds, applyPending);
			}
		}

		internal RectangleF ComputeElementBounds(IEntryValue element)
		{
			if (element == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ᜀᜄ", 5));
			}
			RectangleF result = this.bounds;
			if (floatSide != ElementSide.None)
			{
				result = this.ComputeSideBounds(element);
			}
			else if (this.anchor != ElementAnchor.None)
			{
				result = this.ComputeAnchoredBounds(element.GetSize());
			}
			return result;
		}

		internal bool CanPlaceElement(PageGraphics element)
		{
			if (element == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 4));
			}
			int pageIndex = this.document.GetPages().IndexOf(element);
			bool result = false;
			if (pageIndex == 0)
			{
				if (!AutoLayout)
				{
					return false;
				}
				return KeepTogether;
			}
			if (AllowBreak)
			{
				result = AllowBreak == (pageIndex % 2 != 0);
			}
			if (result)
			{
				return result;
			}
			if (KeepTogether)
			{
				result = KeepTogether == (pageIndex % 2 == 0);
			}
			if (result)
			{
				return result;
			}
			if (this.pageIndexes == null)
			{
				return result;
			}
			result = Array.BinarySearch(this.pageIndexes, pageIndex) >= 0;
			return result;
		}

		private RectangleF ComputeAnchoredBounds(SizeF area)
		{
			SizeF size = BoundsSize;
			RectangleF result = new RectangleF(0f, 0f, size.Width, size.Height);
			switch (this.anchor)
			{
				case ElementAnchor.MiddleCenter:
					result.Location = new PointF(area.Width / 2f - size.Width / 2f, area.Height / 2f - size.Height / 2f);
					break;
				case ElementAnchor.TopLeft:
					result.Location = new PointF(0f, 0f);
					break;
				case ElementAnchor.TopRight:
					result.Location = new PointF(area.Width - size.Width, 0f);
					break;
				case ElementAnchor.BottomLeft:
					result.Location = new PointF(0f, area.Height - size.Height);
					break;
				case ElementAnchor.BottomRight:
					result.Location = new PointF(area.Width - size.Width, area.Height - size.Height);
					break;
				case ElementAnchor.TopCenter:
					result.Location = new PointF(area.Width / 2f - size.Width / 2f, 0f);
					break;
				case ElementAnchor.BottomCenter:
					result.Location = new PointF(area.Width / 2f - size.Width / 2f, area.Height - size.Height);
					break;
				case ElementAnchor.MiddleLeft:
					result.Location = new PointF(0f, area.Height / 2f - size.Height / 2f);
					break;
				case ElementAnchor.MiddleRight:
					result.Location = new PointF(area.Width - size.Width, area.Height / 2f - size.Height / 2f);
					break;
			}
			return result;
		}

		private RectangleF ComputeSideBounds(IEntryValue element)
		{
			if (element == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ᜀᜅ", 15));
			}
			SizeF size = BoundsSize;
			RectangleF result = new RectangleF(0f, 0f, size.Width, size.Height);
			if (Section != PageSection.None)
			{
				result = this.ComputeSectionBounds(element);
			}
			else
			{
				result = this.ComputeAlignedBounds(element);
			}
			return result;
		}

		private RectangleF ComputeAlignedBounds(IEntryValue element)
		{
			if (element == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ᜀᜆ", 6));
			}
			SizeF elementSize = element.GetSize();
			SizeF size = BoundsSize;
			RectangleF result = new RectangleF(0f, 0f, size.Width, size.Height);
			switch (floatSide)
			{
				case ElementSide.Top:
					result.Location = new PointF(0f, 0f);
					break;
				case ElementSide.Right:
					result.Location = new PointF(elementSize.Width - BoundsSize.Width, 0f);
					break;
				case ElementSide.Fill:
					result.Location = new PointF(0f, 0f);
					break;
				case ElementSide.Bottom:
					result.Location = new PointF(0f, elementSize.Height - BoundsSize.Height);
					break;
				case ElementSide.Left:
					result.Location = new PointF(0f, 0f);
					break;
			}
			return result;
		}

		private RectangleF ComputeSectionBounds(IEntryValue element)
		{
			if (element == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ᜀᜇ", 13));
			}
			SizeF elementSize = element.GetSize();
			SizeF size = BoundsSize;
			RectangleF result = new RectangleF(0f, 0f, size.Width, size.Height);
			switch (floatSide)
			{
				case ElementSide.Bottom:
					result.Location = new PointF(-element.GetLeftMargin(), elementSize.Height);
					break;
				case ElementSide.Top:
					result.Location = new PointF(-element.GetLeftMargin(), -element.GetTopMargin());
					break;
				case ElementSide.Left:
					result.Location = new PointF(-element.GetLeftMargin(), 0f);
					break;
				case ElementSide.Right:
					result.Location = new PointF(elementSize.Width, 0f);
					break;
			}
			return result;
		}

		private ArrangeMode CreateCurrentPage()
		{
			ArrangeMode page = this.document.CreatePage(this.bounds.Size);
			(page.GetLayout() as TextLayoutEngine).SetPageTarget(new PageTarget(this.HandleLayoutRequest));
			return page;
		}

		private void ApplySection(PageSection value)
		{
			if (value == PageSection.None)
			{
				return;
			}
			switch (value)
			{
				case PageSection.Header:
					this.FloatSide = ElementSide.Top;
					break;
				case PageSection.Footer:
					this.FloatSide = ElementSide.Bottom;
					break;
				case PageSection.LeftMargin:
					this.FloatSide = ElementSide.Left;
					break;
				case PageSection.RightMargin:
					this.FloatSide = ElementSide.Right;
					break;
			}
			this.Anchor = ElementAnchor.None;
		}

		private void HandleLayoutRequest(object sender, LayoutRequest request)
		{
			switch (request.GetKind())
			{
				case OperationKind.TextInRectangle:
				case OperationKind.TextAtPoint:
					this.QueueRequest(request);
					break;
			}
		}

		private void QueueRequest(LayoutRequest request)
		{
			if (request.GetKind() != OperationKind.TextAtPoint && request.GetKind() != OperationKind.TextInRectangle)
			{
				return;
			}
			if (request.GetArguments() == null)
			{
				return;
			}
			if (request.GetArguments().Length <= 1)
			{
				return;
			}
			string text = (string)request.GetArguments()[1];
			bool hasToken = PageNumberFormatter.ContainsPageToken(text);
			if (!hasToken)
			{
				return;
			}
			request.SetHandled(true);
			PendingInvocation invocation = new PendingInvocation(request.GetArguments(), request.GetKind());
			this.PendingInvocations.Add(invocation);
		}

		private void ExecutePendingInvocations(IEntryValue element, RectangleF area, bool replaceTokens)
		{
			if (element == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 10));
			}
			if (this.pendingInvocations != null && this.pendingInvocations.Count > 0)
			{
				int count = this.PendingInvocations.Count;
				for (int i = 0; i < count; i++)
				{
					PendingInvocation invocation = this.PendingInvocations[i] as PendingInvocation;
					if (invocation.Kind != OperationKind.TextAtPoint && invocation.Kind != OperationKind.TextInRectangle)
					{
						continue;
					}
					object[] args = new object[invocation.Arguments.Length];
					invocation.Arguments.CopyTo(args, 0);
					string text = (string)args[1];
					PageInfo info = default(PageInfo);
					info.PageNumber = this.document.GetPages().IndexOf(element) + 1 + pageOffset;
					info.PageTotal = this.document.GetPages().Count + pageCountOffset;
					if (replaceTokens)
					{
						text = PageNumberFormatter.ReplacePageTokens(text, info);
					}
					args[1] = text;
					DrawContext context = null;
					DrawState savedState = DrawState.Normal;
					int contextIndex = args.Length - 2;
					if (contextIndex >= 0)
					{
						context = args[contextIndex] as DrawContext;
						if (context != null)
						{
							savedState = context.GetState();
							context.SetState(DrawState.Suspended);
						}
					}
					Delegate operation;
					if (invocation.Kind != OperationKind.TextAtPoint)
					{
						RectangleF rect = (RectangleF)args[0];
						rect.X += area.X;
						rect.Y += area.Y;
						args[0] = rect;
						this.OffsetClipRectangle(args, area);
						operation = new PdfMatrixOperation(element.GetLayout().FitTextCore);
					}
					else
					{
						PointF point = (PointF)args[0];
						point.X += area.X;
						point.Y += area.Y;
						args[0] = point;
						this.OffsetClipRectangle(args, area);
						operation = new PdfClipOperation(element.GetLayout().DrawTextCore);
					}
					operation.DynamicInvoke(args);
					if (context != null)
					{
						context.SetState(savedState);
					}
				}
			}
			if (!replaceTokens)
			{
				return;
			}
			int pageNumber = this.document.GetPages().IndexOf(element) + 1 + pageOffset;
			int pageCount = this.document.GetPages().Count + pageCountOffset;
			for (int i = 0; i < contentItems.Count; i++)
			{
				TextElement item = contentItems[i] as TextElement;
				if (item != null)
				{
					item.Draw((PageGraphics)element, area, pageNumber, pageCount);
				}
			}
		}

		private void OffsetClipRectangle(object[] args, RectangleF area)
		{
			if (args.Length <= 4)
			{
				return;
			}
			RectangleF clip = (RectangleF)args[4];
			if (!(clip != RectangleF.Empty))
			{
				return;
			}
			clip.X += area.X;
			clip.Y += area.Y;
			args[4] = clip;
		}

		private class PageNumberFormatter
		{
			private static readonly string[] PageTokens;
			private static Regex pageNumberPattern;
			private static Regex pageCountPattern;

			public static bool ContainsPageToken(string text)
			{
				if (text == null)
				{
					throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ᜀᜈ", 2));
				}
				bool result = pageNumberPattern.Match(text).Success;
				if (result)
				{
					return result;
				}
				result = pageCountPattern.Match(text).Success;
				return result;
			}

			public static string ReplacePageTokens(string text, PageInfo info)
			{
				if (text == null)
				{
					throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ᜀᜉ", 10));
				}
				text = pageNumberPattern.Replace(text, info.PageNumber.ToString());
				text = pageCountPattern.Replace(text, info.PageTotal.ToString());
				return text;
			}

			static PageNumberFormatter()
			{
				PageTokens = new string[] { DradaVexPdf.PdfDocumentControl.DecryptString("ᜀᜊ", 10), DradaVexPdf.PdfDocumentControl.DecryptString("ᜀᜋ", 10) };
				pageNumberPattern = new Regex(DradaVexPdf.PdfDocumentControl.DecryptString("ᜀᜌ", 10), RegexOptions.Compiled);
				pageCountPattern = new Regex(DradaVexPdf.PdfDocumentControl.DecryptString("ᜀᜍ", 10), RegexOptions.Compiled);
			}
		}

		private class PendingInvocation
		{
			private object[] arguments;
			private OperationKind kind;

			public object[] Arguments
			{
				get { return this.arguments; }
			}

			public OperationKind Kind
			{
				get { return this.kind; }
			}

			public PendingInvocation(object[] arguments, OperationKind kind)
			{
				if (arguments == null)
				{
					throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ᜀ", 9));
				}
				this.arguments = arguments;
				this.kind = kind;
			}
		}

		private struct PageInfo
		{
			public int PageNumber;
			public int PageTotal;
		}
	}
}
