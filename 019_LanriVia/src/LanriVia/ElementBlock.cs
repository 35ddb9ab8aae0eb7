using System;
using DradaVexPdf;

namespace LanriVia
{
	internal class ElementBlock : RepeatingCanvas5, EnumeratedItem
	{
		#region definition

		private NativeDestination _content;

		private string _label;

		private ElementBlock _previous;

		private ElementBlock _next;

		private RepeatingCanvas5 _parent;

		private ElementBase _source;

		private PdfColor2 _style;

		private OutlineStyleValue _metadata;
		#endregion

		#region architecture

		public virtual NativeDestination get_Content()
		{
			return _content;
		}

		public virtual void set_Content(NativeDestination value)
		{
			if (_content != value)
			{
				_source = null;
				_content = value;
			}
		}

		public virtual string get_Label()
		{
			return _label;
		}

		public virtual void set_Label(string value)
		{
			if (value == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("<k}y\ue275\u0001蹒콅髇틘\u2fecꟇ齹\uddef蚣\u2dec\u10fa진\uf896ग\u06eb孄萍\u0379跣鿿ﭴ割ㄯ蠯\u20cd㾼뺰巑嶃緵쇔", 12));
			}
			if (_label != value)
			{
				_label = value;
			}
		}

		public virtual EnumeratedItem get_Parent()
		{
			return _parent as EnumeratedItem;
		}

		public virtual void SetCanvas(EnumeratedItem value)
		{
			if (_parent != value && value is RepeatingCanvas5)
			{
				_parent = value as RepeatingCanvas5;
			}
		}

		public void SetParent(RepeatingCanvas5 value)
		{
			_parent = value;
		}

		public ISourceProvider get_Source()
		{
			return _source;
		}

		public void set_Source(ISourceProvider value)
		{
			if (_source != value)
			{
				_content = null;
				_source = value as ElementBase;
			}
		}

		protected internal virtual ElementBlock get_Previous()
		{
			return _previous;
		}

		protected internal virtual void set_Previous(ElementBlock value)
		{
			if (_previous != value)
			{
				_previous = value;
			}
		}

		protected internal virtual ElementBlock get_Next()
		{
			return _next;
		}

		protected internal virtual void set_Next(ElementBlock value)
		{
			if (_next != value)
			{
				_next = value;
			}
		}

		public PdfColor2 get_Style()
		{
			return _style;
		}

		public void set_Style(PdfColor2 value)
		{
			if (PdfColor2.AreNotEqual(_style, value))
			{
				_style = value;
			}
		}

		public OutlineStyleValue get_Metadata()
		{
			return _metadata;
		}

		public void set_Metadata(OutlineStyleValue value)
		{
			if (_metadata != value)
			{
				_metadata = value;
			}
		}
		#endregion

		#region core

		public ElementBlock(RepeatingCanvas5 parent, string label, NativeDestination content)
		{
			if (label == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("<k}y\ue275\u0001蹒콅髇틘\u2fecꟇ齹\uddef蚣\u2dec\u10fa진\uf896ग\u06eb孄萍\u0379跣鿿ﭴ割ㄯ蠯\u20cd㾼뺰巑嶃緵쇔", 15));
			}
			if (parent == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("<k}y\ue275\u0001蹒콅髇틘\u2fecꟇ齹\uddef蚣\u2dec\u10fa진\uf896ग\u06eb孄萍\u0379跣鿿ﭴ割ㄯ蠯\u20cd㾼뺰巑嶃緵쇔", 15));
			}
			_parent = parent;
			set_Content(content);
			set_Label(label);
		}

		public ElementBlock(RepeatingCanvas5 parent, string label, ISourceProvider source)
		{
			if (label == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("<k}y\ue275\u0001蹒콅髇틘\u2fecꟇ齹\uddef蚣\u2dec\u10fa진\uf896ग\u06eb孄萍\u0379跣鿿ﭴ割ㄯ蠯\u20cd㾼뺰巑嶃緵쇔", 14));
			}
			if (parent == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("<k}y\ue275\u0001蹒콅髇틘\u2fecꟇ齹\uddef蚣\u2dec\u10fa진\uf896ग\u06eb孄萍\u0379跣鿿ﭴ割ㄯ蠯\u20cd㾼뺰巑嶃緵쇔", 14));
			}
			_parent = parent;
			set_Source(source);
			set_Label(label);
		}

		protected ElementBlock(PdfDictionary dictionary)
			: base(dictionary)
		{
			if (dictionary == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("<k}y\ue275\u0001蹒콅髇틘\u2fecꟇ齹\uddef蚣\u2dec\u10fa진\uf896ग\u06eb孄萍\u0379跣鿿ﭴ割ㄯ蠯\u20cd㾼뺰巑嶃緵쇔", 13));
			}
		}

		internal override void AddContent(ElementWalker walker)
		{
			walker.RegisterElement(this);
			base.AddContent(walker);
		}

		protected override void BuildEntries()
		{
			base.BuildEntries();
			if (IsEnabled())
			{
				return;
			}
			WriteLabelEntry(get_Label());
			WriteNextEntry(get_Next());
			WritePreviousEntry(get_Previous());
			WriteParentEntry(_parent);
			WriteContentEntry(get_Content());
			WriteSourceEntry();
			WriteStyleEntry(get_Style());
			WriteMetadataEntry(get_Metadata());
		}

		private void WriteLabelEntry(string label)
		{
			if (label == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ा牭印န韯娲ಫඩꭄ涔壵᠊岶羖꣞祔좻뫓䶏殕⍿㚵暪", 6));
			}
			PdfString text = new PdfString(label);
			SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("B", 6), text);
		}

		private void WriteStyleEntry(PdfColor2 style)
		{
			if (style.IsEmpty)
			{
				RemoveByName(RepeatingCanvasInPdfPageEventParams.DecodeString(",ॻN其欷阓繚ᰌ썕쨏۪빘ࡣ䨺⫈焰ꛦ⭾爞䑾縸ඛ\uf235", 13));
				return;
			}
			SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("B", 13), style.ToElementList());
		}

		private void WriteMetadataEntry(OutlineStyleValue metadata)
		{
			if (metadata == 0)
			{
				RemoveByName(RepeatingCanvasInPdfPageEventParams.DecodeString("0१N操副阏緕᰿백븟ۻ냞࡝䫱◂槱⛯爳䜾缵ූ\ud8d5", 5));
				return;
			}
			SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("B", 5), new LongItem((int)metadata));
		}

		private void WriteContentEntry(NativeDestination content)
		{
			if (content != null)
			{
				Add(RepeatingCanvasInPdfPageEventParams.DecodeString("B", 14), content as PageDestination);
				return;
			}
			RemoveByName(RepeatingCanvasInPdfPageEventParams.DecodeString("5ईN其条阴紏ᱏ쁅뻍ܯ냘ࡈ䫢⏞構Ⓤ爄䛽總෨\ud8b2쥄㙄sgᅉ쩁䛺㱓慧蕆ᙳ穨ᯏ䬉잁䦗瘑쯝㔬'߭挧몀恄Ꝝ䬌᨜敀孬䊪瀼", 14));
		}

		private void WriteNextEntry(ElementBlock next)
		{
			if (next != null)
			{
				PageWrapper value = new PageWrapper(next);
				Add(RepeatingCanvasInPdfPageEventParams.DecodeString("B", 13), value);
				return;
			}
			RemoveByName(RepeatingCanvasInPdfPageEventParams.DecodeString("1słN揣限阸耒᱅쁐뻎ۻ냘࡜䫱◂槱⛯爳䜾績ව멁㗠섂삩᳤⽍橐搻砲㦳裍ꄺ鱿즯ᯎ䭉ퟛꖨ杉萧ꖎ桵늇", 13));
		}

		private void WritePreviousEntry(ElementBlock previous)
		{
			if (previous != null)
			{
				PageWrapper value = new PageWrapper(previous);
				Add(RepeatingCanvasInPdfPageEventParams.DecodeString("B", 17), value);
				return;
			}
			RemoveByName(RepeatingCanvasInPdfPageEventParams.DecodeString("B", 17));
		}

		private void WriteParentEntry(RepeatingCanvas5 parent)
		{
			if (parent != null)
			{
				PageWrapper value = new PageWrapper(parent);
				Add(RepeatingCanvasInPdfPageEventParams.DecodeString("B", 11), value);
				return;
			}
			RemoveByName(RepeatingCanvasInPdfPageEventParams.DecodeString("ॷN揜观阱緘᱃뱍뮓ۻ냓࡝䫽⏠槿⛂短䝥縤\u0df3\ud843涫눯䯜ꬉ륳봂毀餻੦毎媯ꙁ拭㕗崫᜿\u05cfꉰꍀ脮ⅎ冀鿈穽㷾۰", 11));
		}

		private void WriteSourceEntry()
		{
			if (_source != null)
			{
				TextValue key = MakeKey(RepeatingCanvasInPdfPageEventParams.DecodeString("B", 5));
				Add(key, _source);
				return;
			}
			RemoveByName(RepeatingCanvasInPdfPageEventParams.DecodeString("8\u09fdN械街阌缎ᱨ쁌끛ۑ냋ࣘ䫦⏝標▾礀䝺縫ශ\udc9e쥣\ud9a0㞈㳄㶌ⲇ橒摺搻碮㦜蟄ꁷ誠轶法ⱈ蚩\ud83d\ude42ཬ糈󸺀\ud9d6", 5));
		}
		#endregion
	}
}
