using System;
using System.Drawing;

#pragma warning disable 1591

namespace LanriVia
{
	internal class CjkFont : CanvasElement2
	{
		private CjkFontName fontName;

		private static RepeatingCanvasParams[] fontParams;

		private ElementList descendantFonts;

		private RepeatingCanvasParams currentParams;

		public CjkFontName FontName
		{
			get
			{
				return fontName;
			}
		}

		private PageRegion GetFontDescriptor()
		{
			return currentParams.Margins;
		}

		private bool IsIdentity()
		{
			return fontName.ToString().IndexOf("Identity") != -1;
		}

		private bool IsVertical()
		{
			return fontName.ToString().IndexOf("Vertical") != -1;
		}

		private int GetHeiseiKakuGothicIndex()
		{
			return 0 + (IsIdentity() ? 1 : 0) + (IsVertical() ? 2 : 0);
		}

		private int GetHeiseiMinchoIndex()
		{
			return 4 + (IsIdentity() ? 1 : 0) + (IsVertical() ? 2 : 0);
		}

		private int GetHanyangGothicIndex()
		{
			return 8 + (IsIdentity() ? 1 : 0) + (IsVertical() ? 2 : 0);
		}

		private int GetHanyangShinMyeongJoIndex()
		{
			return 12 + (IsIdentity() ? 1 : 0) + (IsVertical() ? 2 : 0);
		}

		private int GetMonotypeHeiIndex()
		{
			return 16 + (IsIdentity() ? 1 : 0) + (IsVertical() ? 2 : 0);
		}

		private int GetMonotypeSungIndex()
		{
			return 20 + (IsIdentity() ? 1 : 0) + (IsVertical() ? 2 : 0);
		}

		private int GetSinoTypeSongIndex()
		{
			return 24 + (IsIdentity() ? 1 : 0) + (IsVertical() ? 2 : 0);
		}

		private int GetFontIndex()
		{
			switch (FontName)
			{
				case CjkFontName.HeiseiKakuGothicW5:
					return GetHeiseiKakuGothicIndex();
				case CjkFontName.HeiseiMinchoW3:
					return GetHeiseiMinchoIndex();
				case CjkFontName.HanyangSystemsGothicMedium:
					return GetHanyangGothicIndex();
				case CjkFontName.HanyangSystemsShinMyeongJoMedium:
					return GetHanyangShinMyeongJoIndex();
				case CjkFontName.MonotypeHeiMedium:
					return GetMonotypeHeiIndex();
				case CjkFontName.MonotypeSungLight:
					return GetMonotypeSungIndex();
				case CjkFontName.SinoTypeSongLight:
					return GetSinoTypeSongIndex();
			}
			return -1;
		}

		private string GetEncodingName()
		{
			return currentParams.Title;
		}

		private ElementList GetDescendantFonts()
		{
			return descendantFonts;
		}

		public override string GetFontKey()
		{
			return PdfHelper.EnumToString(FontName);
		}

		public override string GetFontResourceKey()
		{
			return currentParams.Margins.GetName();
		}

		protected override void AddFontEntries()
		{
			base.AddFontEntries();
			SetEncoding(GetEncodingName());
			SetDescendantFonts(GetDescendantFonts());
		}

		public override void Serialize(PdfStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception("Empty SpanElement pointer passed in");
			}
			PrepareDescendantFont();
			base.Serialize(writer);
		}

		public override bool IsEquivalentTo(CanvasElement2 other)
		{
			if (other == null)
			{
				return false;
			}
			return GetFontResourceKey() == other.GetFontResourceKey();
		}

		protected internal override float GetAscender()
		{
			return 0f;
		}

		protected internal override float GetDescender()
		{
			return 0f;
		}

		protected internal override float GetSpaceWidth()
		{
			return 0f;
		}

		public override float GetCharWidth(char c)
		{
			if (c >= '\u0100')
			{
				return 12f;
			}
			return 6f;
		}

		public override float GetLineHeight()
		{
			return GetFontSize();
		}

		public override int[] GetCharWidthTable()
		{
			return new int[0];
		}

		public override FontHandle Build(ElementWalker walker)
		{
			return CreateCopy();
		}

		public override FontHandle CreateCopy()
		{
			CjkFont cjkFont = new CjkFont(FontName);
			cjkFont.SetFontSize(GetFontSize());
			return cjkFont;
		}

		public CjkFont()
		{
		}
	
		public CjkFont(CjkFontName fontName)
			: this()
		{
			this.fontName = fontName;
			InitializeFonts();
		}
	
		static CjkFont()
		{
			fontParams = CreateFontParams();
		}
	
		internal void InitializeFonts()
		{
			SetFontType(CidFontType2.Type0);
			SetFontEncoding(FontEncoding.Unknown);
			currentParams = fontParams[GetFontIndex()].Clone() as RepeatingCanvasParams;
		}
	
		private static RepeatingCanvasParams[] CreateFontParams()
		{
			ElementList obj = ElementList.ParseElements("44af403c158f4d3e8fd741c8e7e6c13f");
			TextAttribute factory = new TextAttribute("9f4086f6d2ab422fab703b2898357d40");
			PageLabel2 factory2 = new PageLabel2("085ace91e52a495496e7e0bed3048c24", "9bbc4e17839f36a560357c233654bfe9", 2);
			Rectangle[] array = new Rectangle[3]
			{
				new Rectangle(-92, -250, 1102, 1172),
				new Rectangle(-92, -250, 1102, 1932),
				new Rectangle(-123, -257, 1124, 1167)
			};
			int[] array2 = new int[11]
			{
				0, 875, -125, 250, 718, 500, 93, 93, 689, 1000,
				500
			};
			int[] array3 = new int[11]
			{
				0, 857, -143, 250, 718, 500, 93, 93, 702, 1000,
				500
			};
			ElementList obj2 = ElementList.ParseElements("ca19209263186b9ec23dc7dd287f9e47");
			TextAttribute factory3 = new TextAttribute("43934b1fd472b1591ef3075d8b675839");
			PageLabel2 factory4 = new PageLabel2("1075050d4e136a4c24e0a2a9be87395f", "9c792730789981bc761de2fd34634c74", 1);
			Rectangle[] array4 = new Rectangle[2]
			{
				new Rectangle(-6, -145, 1009, 1025),
				new Rectangle(0, -148, 1001, 1028)
			};
			int[] array5 = new int[11]
			{
				0, 880, -120, 250, 880, 616, 93, 93, 1000, 1000,
				500
			};
			ElementList obj3 = ElementList.ParseElements("fe2ef0bfe2d8e09b3843584bc8f2eeba");
			PageLabel2 factory5 = new PageLabel2("700916f6a6e2f5edc95204dbeae64238", "7007e3ee3fbdf6d3aee20347ddd5681d", 0);
			Rectangle[] array6 = new Rectangle[2]
			{
				new Rectangle(-45, -250, 1060, 1137),
				new Rectangle(-160, -249, 1175, 1137)
			};
			ElementList obj4 = ElementList.ParseElements("2f15fb9481c542b3af7a67185c00f235");
			PageLabel2 factory6 = new PageLabel2("4f4cb6ca01404b33a3f031a25628dabb", "830b18186aa24237036415170466264d", 2);
			Rectangle rect = new Rectangle(-25, -254, 1025, 1134);
			return new RepeatingCanvasParams[28]
			{
				new RepeatingCanvasParams("2ab1ca059b0e6b796bf03d52a694f2a5", obj, factory, factory2, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 4, array[0], array2)),
				new RepeatingCanvasParams("e99638bc70e6bf87af78cef5d29a885a", obj, factory, factory2, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 4, array[0], array2)),
				new RepeatingCanvasParams("957c62822e6a05994d00eb5c25987455", obj, factory, factory2, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 4, array[1], array2)),
				new RepeatingCanvasParams("a7e8b01ef0c61b6265f4dde345f50670", obj, factory, factory2, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 4, array[0], array2)),
				new RepeatingCanvasParams("45dd3c4b1f0e71582d2e6fb7cb988ab9", obj, factory, factory2, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 6, array[2], array3)),
				new RepeatingCanvasParams("83b4d54edd9a64c8ee0e974b98efd2c6", obj, factory, factory2, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 6, array[2], array3)),
				new RepeatingCanvasParams("1bae5a27e975a92b87d01bc74da8dcb6", obj, factory, factory2, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 6, array[2], array3)),
				new RepeatingCanvasParams("4f8df6abb9d5a748f8232bbff05889b8", obj, factory, factory2, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 6, array[2], array3)),
				new RepeatingCanvasParams("1b2cc6fed7d6e861295d44c561f3d130", obj2, factory3, factory4, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 4, array4[0], array5)),
				new RepeatingCanvasParams("fe9172beb59312cbfd4e5f19bbcbc9cf", obj2, factory3, factory4, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 4, array4[0], array5)),
				new RepeatingCanvasParams("feb6f59be343c736392927cb8abe2e3b", obj2, factory3, factory4, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 4, array4[0], array5)),
				new RepeatingCanvasParams("3e95fbc22b04a99aecec451af9d2a74d", obj2, factory3, factory4, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 4, array4[0], array5)),
				new RepeatingCanvasParams("bd24133b7a3f33ee2dd4d191f7446a17", obj2, factory, factory4, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 6, array4[1], array5)),
				new RepeatingCanvasParams("aae79a2b16c8fc49ed19b725aab8098a", obj2, factory, factory4, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 6, array4[1], array5)),
				new RepeatingCanvasParams("6d9459957df0a29863190b5b372e6bf2", obj2, factory, factory4, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 6, array4[1], array5)),
				new RepeatingCanvasParams("d6db52264f11ee005be18e081a3a710a", obj2, factory, factory4, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 6, array4[1], array5)),
				new RepeatingCanvasParams("5575d5fce95b0fd2bb5bdf96a2a22661", obj3, factory3, factory5, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 4, array6[0], array5)),
				new RepeatingCanvasParams("0eda95332ceeb6e81c6a46651fe96dd9", obj3, factory3, factory5, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 4, array6[0], array5)),
				new RepeatingCanvasParams("78ac892e9473d2d6bbc5591fa5977956", obj3, factory3, factory5, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 4, array6[0], array5)),
				new RepeatingCanvasParams("ce63e108129bbe9064c1529bd6a8fb7b", obj3, factory3, factory5, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 4, array6[0], array5)),
				new RepeatingCanvasParams("e0db0491388a850324bee06f1b368130", obj3, factory, factory5, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 6, array6[1], array5)),
				new RepeatingCanvasParams("916db31b56e3c50e8221ad36548e3eac", obj3, factory, factory5, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 6, array6[1], array5)),
				new RepeatingCanvasParams("3de265c528895eb2861d2da037635c4b", obj3, factory, factory5, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 6, array6[1], array5)),
				new RepeatingCanvasParams("4bc6d54783d8bdb2ad79b534d5313631", obj3, factory, factory5, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 6, array6[1], array5)),
				new RepeatingCanvasParams("742bade2692e3401dffd79f40dc6e6d6", obj4, factory, factory6, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 6, rect, array5)),
				new RepeatingCanvasParams("9975c382fadcaf6c15e30cf8ede5d545", obj4, factory, factory6, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 6, rect, array5)),
				new RepeatingCanvasParams("ff82334852a981f01f25dfec637c0aca", obj4, factory, factory6, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 6, rect, array5)),
				new RepeatingCanvasParams("4ef77052f459476f4cd08873ae9410f5", obj4, factory, factory6, new PageRegion("6e72dcb42ee1dfcd4d3092592e3ce929", 6, rect, array5))
			};
		}
	
		private void PrepareDescendantFont()
		{
			BuildDescendantFont(GetFontDescriptor());
			GetFontDescriptor().SetAttribute(currentParams.Canvas);
		}
	
		private void BuildDescendantFont(PageRegion descriptor)
		{
			if (descriptor == null)
			{
				throw new Exception("Empty PdfFontDescriptor pointer passed in");
			}
			RepeatingCanvasContent classicPdfFont = new RepeatingCanvasContent();
			classicPdfFont.Canvas = CidFontType.CIDFontType2;
			classicPdfFont.Label = GetFontResourceKey();
			classicPdfFont.Barcode = descriptor;
			PageLabel2 cIDSystemInfoType = new PageLabel2();
			cIDSystemInfoType.DocumentId = currentParams.Options.DocumentId;
			cIDSystemInfoType.ExternalFileName = currentParams.Options.ExternalFileName;
			cIDSystemInfoType.ProGuid = currentParams.Options.ProGuid;
			classicPdfFont.Shape = cIDSystemInfoType;
			classicPdfFont.PageNumber = 1000;
			classicPdfFont.Html = currentParams.Content;
			RepeatingCanvasHandler2 classicPdfFont2 = new RepeatingCanvasHandler2();
			classicPdfFont2.Header = GetFontResourceKey();
			ElementList obj = new ElementList();
			PageWrapper psArrNum = new PageWrapper(classicPdfFont);
			obj.AddElement(psArrNum);
			descendantFonts = obj;
			classicPdfFont2.Canvas = obj;
			classicPdfFont2.Footer = currentParams.Title;
			classicPdfFont2.Header = GetFontResourceKey();
		}
	
		private void SetEncoding(string encodingName)
		{
			TextValue textValue = new TextValue(encodingName);
			SetElementByName("c6fdb20150c84c5c9fec367e26d26795", textValue);
		}
	
		private void SetDescendantFonts(ElementList fonts)
		{
			if (fonts == null)
			{
				throw new Exception("Empty PdfArray pointer passed in");
			}
			SetElementByName("6900b8c36db54f2e8ec7dbe0106dc1b1", fonts);
		}
	}
}
