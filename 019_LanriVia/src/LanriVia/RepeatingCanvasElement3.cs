using System;
using System.Collections;
using System.Drawing;
using System.IO;

using DradaVexPdf;

namespace LanriVia
{
	internal class RepeatingCanvasElement3 : RepeatingCanvas6
	{
		private PdfWriter _pdfdocument;
		private ArrayList _pdfelementids_list = new ArrayList();

		public RepeatingCanvasElement3(ElementWalker context, PdfWriter pdfdocument, PdfDictionary elements, int repeatingelementindex)
			: base(context, elements)
		{
			if (pdfdocument == null)
				throw new Exception("PDF document can be null");

			IPdfElement pdfelementiddynobj;
			IPdfElement contentsdynobj;

			Locked = true;
			_pdfdocument = pdfdocument;

			Source = pdfdocument.ResolveObjectCore(this[RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)], false, repeatingelementindex);
			InitChildLayout();

			// get the page box, inherited from a parent if the page doesn't define it
			pdfelementiddynobj = this[RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)];
			if (pdfelementiddynobj == null)
				pdfelementiddynobj = GetInheritedElement(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			if (!(pdfelementiddynobj is ElementList) && pdfelementiddynobj is PdfReference)
				pdfelementiddynobj = _pdfdocument.ResolveObjectWithMode(pdfelementiddynobj, false);

			try
			{
				Box = new CanvasBox(GetRectangle(pdfelementiddynobj as ElementList));
			}
			catch
			{
				Box = new CanvasBox(PageSizeConverter.ToSizeF(DradaVexPdf.PdfPageSize.A4));
			}
			Margins = GetOrientation();
			SetElements(pdfdocument.ResolveObjectWithMode(this[RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)], false) as ElementList);

			contentsdynobj = this[RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)];
			if (contentsdynobj == null)
			{
				SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), pdfelementiddynobj);
			}
			else
			{
				pdfelementiddynobj = _pdfdocument.ResolveObjectWithMode(contentsdynobj, false);
				if (!(pdfelementiddynobj is ElementList))
				{
					ElementList elementslist = new ElementList();
					elementslist.AddElement(new PageWrapper(pdfelementiddynobj));
					pdfelementiddynobj = elementslist;
				}
				SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), pdfelementiddynobj);
				try
				{
					foreach (IPdfElement pelementid in pdfelementiddynobj as ElementList)
					{
						IPdfElement celementid = _pdfdocument.ResolveObject(pelementid);
						_pdfelementids_list.Add(new PageWrapper(celementid));
					}
				}
				catch
				{
				}
			}
			ContentSize = GetBoxSize();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override PdfPageDictionary GetChildLayout()
		{
			RegisterChildLayout();
			return base.GetChildLayout();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void SetChildLayout(PdfPageDictionary layout)
		{
			base.SetChildLayout(layout);
			RegisterChildLayout();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override RepeatingCanvas2 GetTopAnchor()
		{
			return null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void SetTopAnchor(RepeatingCanvas2 anchor)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override RepeatingCanvas2 GetBottomAnchor()
		{
			return null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void SetBottomAnchor(RepeatingCanvas2 anchor)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override RepeatingCanvas2 GetLeftAnchor()
		{
			return null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void SetLeftAnchor(RepeatingCanvas2 anchor)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override RepeatingCanvas2 GetRightAnchor()
		{
			return null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void SetRightAnchor(RepeatingCanvas2 anchor)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override bool GetShowOnFirstPage()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void SetShowOnFirstPage(bool show)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override bool GetShowOnLastPage()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void SetShowOnLastPage(bool show)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override bool GetShowOnEvenPages()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void SetShowOnEvenPages(bool show)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override bool GetShowOnOddPages()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void SetShowOnOddPages(bool show)
		{
		}

		public override ElementGroup GetUnsupportedValue()
		{
			RepeatingCanvas clone;
			MemoryStream ms;
			byte[] pelementbytes;

			// collect the decoded content of all the page content streams in a single template
			clone = new RepeatingCanvas(GetDocument(), GetBoxSize());
			((BitmapData2)clone).SetChildLayout(GetChildLayout().Clone() as PdfPageDictionary);
			ElementList elementslist = CreateElementList();
			ms = new MemoryStream();
			foreach (IPdfElement element in elementslist)
			{
				ContentBuffer contentbuffer = _pdfdocument.ResolveObject(element) as ContentBuffer;
				contentbuffer.ProcessItems();
				contentbuffer.RemoveByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
				pelementbytes = contentbuffer.ToBytes();
				ms.Write(pelementbytes, 0, pelementbytes.Length);
			}
			pelementbytes = ms.ToArray();
			clone.SetBytes(pelementbytes);
			clone.SetText(Guid.NewGuid().ToString());

			return clone;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override CanvasContent GetPainter()
		{
			_pdfdocument.AddPageObject((IPdfElement)this);
			return base.GetPainter();
		}

		protected override void RenderElement(IPdfElement element, PdfStreamWriter writer)
		{
			if (IsRenderable(element))
				base.RenderElement(element, writer);
		}

		protected override void UpdateLayout()
		{
		}

		private RectangleF GetRectangle(ElementList boxlist)
		{
			double left, bottom, right, top;
			object value;

			value = _pdfdocument.ResolveObject(boxlist.GetItem(0));
			left = ToNumber(value);
			value = _pdfdocument.ResolveObject(boxlist.GetItem(1));
			bottom = ToNumber(value);
			value = _pdfdocument.ResolveObject(boxlist.GetItem(2));
			right = ToNumber(value);
			value = _pdfdocument.ResolveObject(boxlist.GetItem(3));
			top = ToNumber(value);
			return new RectangleF(Math.Min((float)left, (float)right), Math.Min((float)bottom, (float)top), Math.Abs((float)(right - left)), Math.Abs((float)(top - bottom)));
		}

		private double ToNumber(object value)
		{
			return PdfHelper.ToDouble(value);
		}

		private PageOrientation GetOrientation()
		{
			SizeF size = GetBoxSize();
			if (!(size.Height > size.Width))
				return PageOrientation.Portrait2;
			return PageOrientation.Landscape2;
		}

		private bool IsRenderable(IPdfElement element)
		{
			bool notowned = !_pdfelementids_list.Contains(element);
			bool referenced = false;
			if (element is PageWrapper)
				element = (element as PageWrapper).Inner;
			_pdfdocument.GetReference(element, out referenced);
			return notowned | referenced;
		}

		private IPdfElement GetInheritedElement(string name)
		{
			IPdfElement value = null;
			bool found = false;
			PdfDictionary dictionary = this;

			while (!found)
			{
				value = dictionary[RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)];
				if (value == null)
					return value;
				dictionary = _pdfdocument.ResolveObjectWithMode(value, false) as PdfDictionary;
				if (dictionary.ContainsName(name))
				{
					found = true;
					value = _pdfdocument.ResolveObject(dictionary[name]);
				}
			}
			return value;
		}

		private void RegisterChildLayout()
		{
			if (_pdfdocument != null && base.GetChildLayout() != null)
				base.GetChildLayout().WriteAll(_pdfdocument);

			IPdfElement layoutdynobj = this[RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)];
			if (layoutdynobj is PdfReference || layoutdynobj is PageWrapper)
			{
				_pdfdocument.ResolveObjectWithMode(layoutdynobj, false);
				_pdfdocument.AddPageObject((IPdfElement)base.GetChildLayout());
				return;
			}
			_pdfdocument.AddPageObject((IPdfElement)this);
		}

		private void InitChildLayout()
		{
			IPdfElement layoutdynobj;
			PdfDictionary layoutdictionary;
			PdfPageDictionary layout = null;

			layoutdynobj = this[RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)];
			layoutdictionary = _pdfdocument.ResolveObjectWithMode(layoutdynobj, false) as PdfDictionary;
			if (layoutdictionary != null)
			{
				layout = new PdfPageDictionary(layoutdictionary, _pdfdocument);
			}
			else
			{
				layoutdynobj = GetInheritedElement(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
				if (layoutdynobj != null)
				{
					layoutdictionary = _pdfdocument.ResolveObjectWithMode(layoutdynobj, false) as PdfDictionary;
					layout = new PdfPageDictionary(layoutdictionary, _pdfdocument);
				}
			}
			if (layout == null)
				layout = new PdfPageDictionary();

			base.SetChildLayout(layout);

			if (layoutdynobj is PageWrapper || layoutdynobj is PdfReference)
			{
				_pdfdocument.MapReference(layoutdictionary, layout);
				((PdfDictionary)this).SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), new PageWrapper(layout));
				return;
			}
			((PdfDictionary)this).SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), layout);
		}
	}
}
