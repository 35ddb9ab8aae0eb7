using System;
using System.Collections;
using System.Text;
using System.IO;

namespace LanriVia
{
	internal sealed partial class FontTableReader
	{
		static FontTableReader()
		{
			SyncRoot = new object();

			SymbolNames = new string[]
			{
				"False".Substring(3, 1),
				"False".Substring(3, 1),
				"==80N65B2O65N54B9C0ENJ7SNP".Substring(10, 1),
				"==80N65B2O65N54B9C0ENJ7SNP".Substring(1, 1),
				"==80N65B2O65N54B9C0ENJ7SNP".Substring(13, 1),
				"==80N65B2O65N54B9C0ENJ7SNP".Substring(16, 1),

				"0SULJBG58B4Z17EECU95FC!MN93WI6FBO98KJKZ24CVpkey".Substring(37, 1),
				"0SULJBG58B4Z17EECU95FC!MN93WI6FBO98KJKZ24CVpkey".Substring(42, 1),
				"0SULJBG58B4Z17EECU95FC!MN93WI6FBO98KJKZ24CVpkey".Substring(1, 1)
			};
			

			GlyphNames = new string[]
			{
				"-56EKgOxqqnKiEV9y3O5AB6GHYPjm8pn2+h0VWMdykEGpF9KXl0TWk=".Substring(45, 1),
				"UxTjX8pm5*MMnRiEOct2MKD7yII=panelLogo".Substring(1, 1),
				"".Substring(0, 1).ToUpper(),
				"fq".Substring(1, 1),
				"fq".Substring(1, 1),
				"268" + (char) (999 - 979) + "0F0H06A0E18H2096326CJ4BA2EAA63C6" + (char) (859 - 840) + "08A16K870416EI4EAC4FFG24BICE0B06486JJ28I8G66DD82A06J0EAF80000",
				"Urr".Substring(0, 1),
				"2FGGCD65E59D47HA63EHJ464E554.7E14" + (char) (556 - 546) + "" + ' ' + "H2.B70GB5CJHB78K8O57JN45WKH0JE76FLEBIF15DL".Substring(43, 1),
				"xJEA05XM40ZD52CN1100Q504500052000P51MXQW008000VJF22008333G305R".Substring(49, 1),
				""
			};
			

			CodeLengths = new int[] {0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4};
			

			DefaultEncoding = Encoding.GetEncoding(GlyphNames[0]);
		}

		
		private string name = string.Empty;
		private bool isEnabled = true;

		private void SetCodeToGlyph(Hashtable value)
		{
			if (codeToGlyph != value)
			{
				codeToGlyph = value;
			}
		}

		private Hashtable GetGlyphToCode()
		{
			if (glyphToCode == null)
			{
				glyphToCode = new Hashtable();
			}

			return glyphToCode;
		}

		private void SetGlyphToCode(Hashtable value)
		{
			if (glyphToCode != value)
			{
				glyphToCode = value;
			}
		}

		private Hashtable GetUsedGlyphs()
		{
			if (usedGlyphs == null)
			{
				usedGlyphs = new Hashtable();
			}

			return usedGlyphs;
		}

		private Hashtable GetReverseMap()
		{
			if (reverseMap == null)
			{
				reverseMap = new Hashtable();
			}

			return reverseMap;
		}
		
		public FontTableReader(Encoding pdfEncoding, FontLoader docSecurityHandler)
		{
			if (pdfEncoding == null)
			{
				throw new Exception(SymbolNames[0]);
			}

			if (docSecurityHandler == null)
			{
				throw new Exception(SymbolNames[1]);
			}

			encoding = pdfEncoding;
			fontSource = docSecurityHandler;
			SetFontHandle(IntPtr.Zero);
			if (docSecurityHandler.GetFontFilePath() != null && docSecurityHandler.GetFontFilePath() != "")
			{
				SetFontFilePath(docSecurityHandler.GetFontFilePath());
			}
		}
		

		public FontTable ReadFontTable(BinaryReader fontReader)
		{
			if (fontReader == null)
			{
				throw new Exception(GlyphNames[4]);
			}

			if (fontReader.BaseStream.CanSeek)
			{
				fontReader.BaseStream.Position = 0;
			}

			return ReadGlyphMetrics(fontReader);
		}

		public byte[] WriteFile(string fontFilelName, Hashtable gidMap, bool fullSubset, ArrayList charCodesToAdd, bool fontDataFromPdf)
		{
			if (fontFilelName == null)
			{
				throw new Exception(GlyphNames[7]);
			}

			if (gidMap == null)
			{
				throw new Exception(GlyphNames[9]);
			}

			SetFontFilePath(fontFilelName);

			SetSubsetMap(CloneTable(gidMap));
			SetFullSubset(fullSubset);
			SetGlyphList(new ArrayList(GetSubsetMap().Keys));

			byte[] toRet = null;
			
			using (Stream fontreader = OpenFontFile(fontFilelName))
			{
				using (BinaryReader br = new BinaryReader(fontreader, GetReaderEncoding()))
				{
					toRet = WriteStream(br, gidMap, fullSubset, charCodesToAdd, fontDataFromPdf);
				}
			}

			return toRet;
		}

		public byte[] WriteStream(BinaryReader br, Hashtable gidMap, bool fullSubset, ArrayList charCodesToAdd,
		                bool fontDataFromPdf)
		{
			if (br == null)
			{
				throw new Exception(GlyphNames[3]);
			}

			if (fontDataFromPdf)
			{
				if (br.BaseStream.CanSeek)
				{
					br.BaseStream.Position = 0;
				}

				byte[] fontData = new byte[br.BaseStream.Length];
				br.BaseStream.Read(fontData, 0, (int)br.BaseStream.Length);
				return fontData;
			}

			if (gidMap == null)
			{
				throw new Exception(GlyphNames[6]);
			}

			SetSubsetMap(CloneTable(gidMap));
			SetFullSubset(fullSubset);
			SetGlyphList(new ArrayList(GetSubsetMap().Keys));

			if (br.BaseStream.CanSeek)
			{
				br.BaseStream.Position = 0;
			}

			ReadFontTables(br);
			SetGlyphToCode(ReadHeadTable(br));
			SetGlyphList(ReadIndexTable(br));

			WriteObjectRefs(br, charCodesToAdd);

			BuildIndexTable(br);
			WriteChunks(br);

			return ComposeBytes(br);
		}

		public Hashtable CloneTable(Hashtable toS)
		{
			return CloneTableFiltered(toS, false);
		}

		public Hashtable CloneTableFiltered(Hashtable toS, bool withNotdef)
		{
			if (toS == null)
			{
				throw new Exception(GlyphNames[1]);
			}

			Hashtable nmap = new Hashtable();
			IDictionaryEnumerator ide = toS.GetEnumerator();

			while (ide.MoveNext())
			{
				int newc = (char)((DictionaryEntry)ide.Current).Key;

				TableEntry coded = FindCachedEntry(newc);

				if (coded == null)
				{
					continue;
				}

				if (withNotdef && newc == 173)
				{
					newc = 45;
				}

				if (withNotdef && newc == 160)
				{
					newc = 32;
				}

				nmap[coded.GetGlyphKey()] = newc;
			}

			return nmap;
		}

		public int GetGlyphIndex(char pdfcharc)
		{
			TableEntry converted = null;

			if (HasEncodingMap())
			{
				if (pdfcharc >= GetEncodingMap().Length)
				{
					converted = null;
				}
				else
				{
					converted = FindCachedEntry(Convert.ToInt32(GetEncodingMap()[Convert.ToInt32(pdfcharc)]));
				}
			}
			else
			{
				converted = FindCachedEntry(Convert.ToInt32(pdfcharc));
			}

			if (converted != null)
			{
				return converted.GetGlyphIndex();
			}

			return 0;
		}
	}
}
