using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using LanriVia;

namespace DradaVexPdf
{
	// Token: 0x02000010 RID: 16
	public delegate void HtmlLoadedDelegate(HtmlLoadedParams eventParams);

	// Token: 0x0200001E RID: 30
	public delegate void LayoutingInPdfPageDelegate(LayoutingInPdfPageParams eventParams);

	// Token: 0x02000011 RID: 17
	public delegate void PdfPageAddedFromAnotherDocDelegate(PdfPageAddedFromAnotherDocParams eventParams);

	// Token: 0x0200002A RID: 42
	public delegate void PdfPageConvertedToHtmlDelegate(PdfPageConvertedToHtmlParams eventParams);

	// Token: 0x02000027 RID: 39
	public delegate void PdfPageCreatingDelegate(PdfPageCreatingParams eventParams);

	// Token: 0x0200001F RID: 31
	public delegate void PdfPageLayoutingDelegate(PdfPageLayoutingParams eventParams);

	// Token: 0x02000020 RID: 32
	public delegate void PdfPageLayoutingEndedDelegate(PdfPageLayoutingEndedParams eventParams);

	// Token: 0x02000031 RID: 49
	public delegate void PdfPageRasterizedDelegate(PdfPageRasterizedParams eventParams);

	// Token: 0x02000046 RID: 70
	public delegate void PdfPrinterBeforePrintPageDelegate(PdfPrinterBeforePrintPageParams eventParams);

	// Token: 0x02000044 RID: 68
	public delegate void PdfPrinterPagePrintDelegate(PdfPrinterPagePrintParams eventParams);

	// Token: 0x02000045 RID: 69
	public delegate void PdfPrinterPagePrintedDelegate(PdfPrinterPagePrintedParams eventParams);

	// Token: 0x02000036 RID: 54
	public delegate void PdfImageExtractedDelegate(PdfImageExtractedParams eventParams);

	// Token: 0x02000022 RID: 34
	public delegate void RepeatingCanvasInPdfPageDelegate(RepeatingCanvasInPdfPageEventParams eventParams);

	// Token: 0x02000004 RID: 4
	public enum CertificatesStoreTypes
	{
		// Token: 0x0400008A RID: 138
		Personal,
		// Token: 0x0400008B RID: 139
		Root,
		// Token: 0x0400008C RID: 140
		CertificationAuthority,
		// Token: 0x0400008D RID: 141
		Publishers
	}

	// Token: 0x02000005 RID: 5
	public enum ConversionTriggerMode
	{
		// Token: 0x0400008F RID: 143
		Auto,
		// Token: 0x04000090 RID: 144
		WaitTime,
		// Token: 0x04000091 RID: 145
		Manual
	}

	// Token: 0x0200000C RID: 12
	public enum PdfAnchoringMode
	{
		// Token: 0x04000094 RID: 148
		None,
		// Token: 0x04000095 RID: 149
		Centered,
		// Token: 0x04000096 RID: 150
		TopLeft,
		// Token: 0x04000097 RID: 151
		TopRight,
		// Token: 0x04000098 RID: 152
		BottomLeft,
		// Token: 0x04000099 RID: 153
		BottomRight
	}

	// Token: 0x0200003F RID: 63
	public enum PdfAttachIconType
	{
		// Token: 0x0400009B RID: 155
		PushPin,
		// Token: 0x0400009C RID: 156
		Paperclip
	}

	// Token: 0x0200006B RID: 107
	public enum PdfBlendingMode
	{
		// Token: 0x0400009E RID: 158
		Normal,
		// Token: 0x0400009F RID: 159
		Multiply,
		// Token: 0x040000A0 RID: 160
		Screen,
		// Token: 0x040000A1 RID: 161
		Overlay,
		// Token: 0x040000A2 RID: 162
		Darken,
		// Token: 0x040000A3 RID: 163
		Lighten,
		// Token: 0x040000A4 RID: 164
		Dodge,
		// Token: 0x040000A5 RID: 165
		Burn,
		// Token: 0x040000A6 RID: 166
		HardLight,
		// Token: 0x040000A7 RID: 167
		SoftLight,
		// Token: 0x040000A8 RID: 168
		Difference,
		// Token: 0x040000A9 RID: 169
		Exclusion,
		// Token: 0x040000AA RID: 170
		Hue,
		// Token: 0x040000AB RID: 171
		Saturation,
		// Token: 0x040000AC RID: 172
		Color,
		// Token: 0x040000AD RID: 173
		Luminosity
	}

	// Token: 0x0200003C RID: 60
	public enum PdfBorderStyle
	{
		// Token: 0x040000AF RID: 175
		Default = -1,
		// Token: 0x040000B0 RID: 176
		NoBorder,
		// Token: 0x040000B1 RID: 177
		FixedSingle,
		// Token: 0x040000B2 RID: 178
		Fixed3D
	}

	// Token: 0x02000053 RID: 83
	public enum PdfColorProfile
	{
		// Token: 0x040000B4 RID: 180
		Default,
		// Token: 0x040000B5 RID: 181
		Custom
	}

	// Token: 0x02000047 RID: 71
	public enum PdfColorSpace
	{
		// Token: 0x040000B7 RID: 183
		Rgb,
		// Token: 0x040000B8 RID: 184
		Cmyk,
		// Token: 0x040000B9 RID: 185
		GrayScale
	}

	// Token: 0x02000042 RID: 66
	public enum PdfDestinationViewMode
	{
		// Token: 0x040000BB RID: 187
		XYZ,
		// Token: 0x040000BC RID: 188
		Fit,
		// Token: 0x040000BD RID: 189
		FitH,
		// Token: 0x040000BE RID: 190
		FitV,
		// Token: 0x040000BF RID: 191
		FitB,
		// Token: 0x040000C0 RID: 192
		FitBH,
		// Token: 0x040000C1 RID: 193
		FitBV
	}

	// Token: 0x02000014 RID: 20
	public enum PdfDockingMode
	{
		// Token: 0x040000C3 RID: 195
		None,
		// Token: 0x040000C4 RID: 196
		TopEdge,
		// Token: 0x040000C5 RID: 197
		BottomEdge,
		// Token: 0x040000C6 RID: 198
		LeftEdge,
		// Token: 0x040000C7 RID: 199
		RightEdge,
		// Token: 0x040000C8 RID: 200
		Fill
	}

	// Token: 0x02000060 RID: 96
	public enum PdfEncryptionLevel
	{
		// Token: 0x040000CA RID: 202
		Low = 1,
		// Token: 0x040000CB RID: 203
		High = 2,
		// Token: 0x040000CC RID: 204
		VeryHigh
	}

	// Token: 0x0200005E RID: 94
	public enum PdfEncryptionMode
	{
		// Token: 0x040000CE RID: 206
		RC4 = 1,
		// Token: 0x040000CF RID: 207
		AES = 2
	}

	// Token: 0x0200005F RID: 95
	[Flags]
	public enum PdfFormSubmitFlags
	{
		// Token: 0x040000D1 RID: 209
		Default = 0,
		// Token: 0x040000D2 RID: 210
		IncludeExclude = 1,
		// Token: 0x040000D3 RID: 211
		IncludeNoValueFields = 2,
		// Token: 0x040000D4 RID: 212
		ExportFormat = 4,
		// Token: 0x040000D5 RID: 213
		GetMethod = 8,
		// Token: 0x040000D6 RID: 214
		SubmitCoordinates = 16,
		// Token: 0x040000D7 RID: 215
		XFDF = 32,
		// Token: 0x040000D8 RID: 216
		IncludeAppendSaves = 64,
		// Token: 0x040000D9 RID: 217
		IncludeAnnotations = 128,
		// Token: 0x040000DA RID: 218
		SubmitPDF = 256,
		// Token: 0x040000DB RID: 219
		CanonicalFormat = 512,
		// Token: 0x040000DC RID: 220
		ExclNonUserAnnots = 1024,
		// Token: 0x040000DD RID: 221
		ExclFKey = 2048,
		// Token: 0x040000DE RID: 222
		EmbedForm = 8192
	}

	// Token: 0x02000019 RID: 25
	public enum PdfFullScreenExitMode
	{
		// Token: 0x040000E0 RID: 224
		None,
		// Token: 0x040000E1 RID: 225
		Outlines,
		// Token: 0x040000E2 RID: 226
		Thumbnails,
		// Token: 0x040000E3 RID: 227
		OptionalContent
	}

	// Token: 0x02000062 RID: 98
	public enum PdfGradientDirection
	{
		// Token: 0x040000E5 RID: 229
		Horizontal,
		// Token: 0x040000E6 RID: 230
		Vertical,
		// Token: 0x040000E7 RID: 231
		ForwardDiagonal,
		// Token: 0x040000E8 RID: 232
		BackwardDiagonal
	}

	// Token: 0x0200003B RID: 59
	public enum PdfLineCapStyle
	{
		// Token: 0x040000EA RID: 234
		Default = -1,
		// Token: 0x040000EB RID: 235
		ButtCap,
		// Token: 0x040000EC RID: 236
		RoundCap,
		// Token: 0x040000ED RID: 237
		ProjectingSquareCap
	}

	// Token: 0x0200003D RID: 61
	public enum PdfLineDashPattern
	{
		// Token: 0x040000EF RID: 239
		Default = -1,
		// Token: 0x040000F0 RID: 240
		Solid,
		// Token: 0x040000F1 RID: 241
		Dash,
		// Token: 0x040000F2 RID: 242
		Dot,
		// Token: 0x040000F3 RID: 243
		DashDot,
		// Token: 0x040000F4 RID: 244
		DashDotDot
	}

	// Token: 0x0200003E RID: 62
	public enum PdfLineJoinStyle
	{
		// Token: 0x040000F6 RID: 246
		Default = -1,
		// Token: 0x040000F7 RID: 247
		MiterJoin,
		// Token: 0x040000F8 RID: 248
		RoundJoin,
		// Token: 0x040000F9 RID: 249
		BevelJoin
	}

	// Token: 0x02000017 RID: 23
	[Flags]
	public enum PdfOutlineStyle
	{
		// Token: 0x040000FB RID: 251
		Normal = 0,
		// Token: 0x040000FC RID: 252
		Italic = 1,
		// Token: 0x040000FD RID: 253
		Bold = 2
	}

	// Token: 0x02000058 RID: 88
	public enum PdfPageLayout
	{
		// Token: 0x040000FF RID: 255
		SinglePage,
		// Token: 0x04000100 RID: 256
		OneColumn,
		// Token: 0x04000101 RID: 257
		TwoColumnLeft,
		// Token: 0x04000102 RID: 258
		TwoColumnRight
	}

	// Token: 0x02000018 RID: 24
	public enum PdfPageMode
	{
		// Token: 0x04000104 RID: 260
		None,
		// Token: 0x04000105 RID: 261
		Outlines,
		// Token: 0x04000106 RID: 262
		Thumbnails,
		// Token: 0x04000107 RID: 263
		OptionalContent,
		// Token: 0x04000108 RID: 264
		Attachments,
		// Token: 0x04000109 RID: 265
		FullScreen
	}

	// Token: 0x0200002F RID: 47
	public enum PdfPageOrientation
	{
		// Token: 0x0400010B RID: 267
		Portrait,
		// Token: 0x0400010C RID: 268
		Landscape
	}

	// Token: 0x02000061 RID: 97
	public enum PdfPageRotation
	{
		// Token: 0x0400010E RID: 270
		R0 = 0,
		// Token: 0x0400010F RID: 271
		R90 = 90,
		// Token: 0x04000110 RID: 272
		R180 = 180,
		// Token: 0x04000111 RID: 273
		R270 = 270
	}

	// Token: 0x0200003A RID: 58
	public enum PdfPrintColor
	{
		// Token: 0x04000113 RID: 275
		Rgb,
		// Token: 0x04000114 RID: 276
		BlackWhite,
		// Token: 0x04000115 RID: 277
		GrayScale
	}

	// Token: 0x02000025 RID: 37
	public enum PdfReadingOrder
	{
		// Token: 0x04000117 RID: 279
		LeftToRight,
		// Token: 0x04000118 RID: 280
		RightToLeft
	}

	// Token: 0x02000048 RID: 72
	public enum PdfStandard
	{
		// Token: 0x0400011A RID: 282
		Pdf,
		// Token: 0x0400011B RID: 283
		PdfA,
		// Token: 0x0400011C RID: 284
		PdfX
	}

	// Token: 0x02000056 RID: 86
	public enum PdfStandardFont
	{
		// Token: 0x0400011E RID: 286
		Default,
		// Token: 0x0400011F RID: 287
		TimesRoman,
		// Token: 0x04000120 RID: 288
		Helvetica,
		// Token: 0x04000121 RID: 289
		Courier,
		// Token: 0x04000122 RID: 290
		Symbol,
		// Token: 0x04000123 RID: 291
		TimesBold,
		// Token: 0x04000124 RID: 292
		HelveticaBold,
		// Token: 0x04000125 RID: 293
		CourierBold,
		// Token: 0x04000126 RID: 294
		ZapfDingbats,
		// Token: 0x04000127 RID: 295
		TimesItalic,
		// Token: 0x04000128 RID: 296
		HelveticaOblique,
		// Token: 0x04000129 RID: 297
		CourierOblique,
		// Token: 0x0400012A RID: 298
		TimesBoldItalic,
		// Token: 0x0400012B RID: 299
		HelveticaBoldOblique,
		// Token: 0x0400012C RID: 300
		CourierBoldOblique
	}

	// Token: 0x02000029 RID: 41
	public enum PdfTextExtractMode
	{
		// Token: 0x0400012E RID: 302
		KeepPositioning,
		// Token: 0x0400012F RID: 303
		KeepReadingOrder
	}

	// Token: 0x02000035 RID: 53
	public enum PdfTextHAlign
	{
		// Token: 0x04000131 RID: 305
		Default,
		// Token: 0x04000132 RID: 306
		Left,
		// Token: 0x04000133 RID: 307
		Center,
		// Token: 0x04000134 RID: 308
		Right,
		// Token: 0x04000135 RID: 309
		Justify
	}

	// Token: 0x02000067 RID: 103
	public enum PdfTextNoteIconType
	{
		// Token: 0x04000137 RID: 311
		Note,
		// Token: 0x04000138 RID: 312
		Comment,
		// Token: 0x04000139 RID: 313
		Help,
		// Token: 0x0400013A RID: 314
		Insert,
		// Token: 0x0400013B RID: 315
		Key,
		// Token: 0x0400013C RID: 316
		NewParagraph,
		// Token: 0x0400013D RID: 317
		Paragraph
	}

	// Token: 0x02000037 RID: 55
	public enum PdfTextOrder
	{
		// Token: 0x0400013F RID: 319
		LeftToRight,
		// Token: 0x04000140 RID: 320
		RightToLeft
	}

	// Token: 0x0200006A RID: 106
	public enum PdfTextVAlign
	{
		// Token: 0x04000142 RID: 322
		Top,
		// Token: 0x04000143 RID: 323
		Middle,
		// Token: 0x04000144 RID: 324
		Bottom
	}

	// Token: 0x0200004F RID: 79
	public enum ProxyProtocol
	{
		// Token: 0x04000146 RID: 326
		Default,
		// Token: 0x04000147 RID: 327
		Socks5,
		// Token: 0x04000148 RID: 328
		HTTP,
		// Token: 0x04000149 RID: 329
		Caching
	}

	// Token: 0x02000043 RID: 67
	public enum RasterImageColorSpace
	{
		// Token: 0x0400014B RID: 331
		Rgb,
		// Token: 0x0400014C RID: 332
		BlackWhite,
		// Token: 0x0400014D RID: 333
		GrayScale
	}

	// Token: 0x02000006 RID: 6
	public class PdfTextNote
	{
		// Token: 0x06000059 RID: 89 RVA: 0x00002696 File Offset: 0x00000896
		private PdfTextNote()
		{
		}

		// Token: 0x17000025 RID: 37
		// (get) Token: 0x0600005A RID: 90 RVA: 0x00002BFC File Offset: 0x00000DFC
		// (set) Token: 0x0600005B RID: 91 RVA: 0x00002C54 File Offset: 0x00000E54
		public bool IsOpen
		{
			get
			{
				bool result;
				try
				{
					result = this.annotation.IsOpen();
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("H@G\u0002WCPFP\u0013RTMAR notified", 14), new object[0]));
				}
				return result;
			}
			set
			{
				try
				{
					this.annotation.SetIsOpen(value);
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("H@G\u0002WCPFP\u0013RTMAR notified", 9), new object[0]));
				}
			}
		}

		// Token: 0x17000026 RID: 38
		// (get) Token: 0x0600005C RID: 92 RVA: 0x00002C94 File Offset: 0x00000E94
		// (set) Token: 0x0600005D RID: 93 RVA: 0x00000713 File Offset: 0x000001F3
		public PdfTextNoteIconType IconType
		{
			get
			{
				PdfTextNoteIconType result;
				try
				{
					result = PdfEnumConverter.ToPublicTextNoteIcon(this.annotation.Icon());
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("H@G\u0002WCPFP\u0013RTMAR notified", 14), new object[0]));
				}
				return result;
			}
			set
			{
				try
				{
					this.annotation.SetIcon(PdfEnumConverter.ToInternalTextNoteIcon(value));
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("H@G\u0002WCPFP\u0013RTMAR notified", 15), new object[0]));
				}
			}
		}

		// Token: 0x0600005E RID: 94 RVA: 0x000026A2 File Offset: 0x000008A2
		internal static PdfTextNote Create(PdfDocument A_0, IAnnotation A_1)
		{
			if (A_1 == null)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("Gisposed document. R R Ps Sead or Mrite binary data in R FisposedG R W", 12), new object[0]));
			}
			return new PdfTextNote
			{
				annotation = A_1,
				document = A_0
			};
		}

		// Token: 0x04000084 RID: 132
		private IAnnotation annotation;

		// Token: 0x04000085 RID: 133
		private PdfDocument document;
	}

	// Token: 0x02000007 RID: 7
	public class PdfViewer
	{
		// Token: 0x17000027 RID: 39
		// (get) Token: 0x0600005F RID: 95 RVA: 0x000026DB File Offset: 0x000008DB
		// (set) Token: 0x06000060 RID: 96 RVA: 0x000026E3 File Offset: 0x000008E3
		public bool HideToolbar
		{
			get
			{
				return this.hideToolbar;
			}
			set
			{
				this.hideToolbar = value;
			}
		}

		// Token: 0x17000028 RID: 40
		// (get) Token: 0x06000061 RID: 97 RVA: 0x000026EC File Offset: 0x000008EC
		// (set) Token: 0x06000062 RID: 98 RVA: 0x000026F4 File Offset: 0x000008F4
		public bool HideMenuBar
		{
			get
			{
				return this.hideMenuBar;
			}
			set
			{
				this.hideMenuBar = value;
			}
		}

		// Token: 0x17000029 RID: 41
		// (get) Token: 0x06000063 RID: 99 RVA: 0x000026FD File Offset: 0x000008FD
		// (set) Token: 0x06000064 RID: 100 RVA: 0x00002705 File Offset: 0x00000905
		public bool HideWindowUI
		{
			get
			{
				return this.hideWindowUI;
			}
			set
			{
				this.hideWindowUI = value;
			}
		}

		// Token: 0x1700002A RID: 42
		// (get) Token: 0x06000065 RID: 101 RVA: 0x0000270E File Offset: 0x0000090E
		// (set) Token: 0x06000066 RID: 102 RVA: 0x00002716 File Offset: 0x00000916
		public bool FitWindow
		{
			get
			{
				return this.fitWindow;
			}
			set
			{
				this.fitWindow = value;
			}
		}

		// Token: 0x1700002B RID: 43
		// (get) Token: 0x06000067 RID: 103 RVA: 0x0000271F File Offset: 0x0000091F
		// (set) Token: 0x06000068 RID: 104 RVA: 0x00002727 File Offset: 0x00000927
		public bool CenterWindow
		{
			get
			{
				return this.centerWindow;
			}
			set
			{
				this.centerWindow = value;
			}
		}

		// Token: 0x1700002C RID: 44
		// (get) Token: 0x06000069 RID: 105 RVA: 0x00002730 File Offset: 0x00000930
		// (set) Token: 0x0600006A RID: 106 RVA: 0x00002738 File Offset: 0x00000938
		public bool DisplayDocTitle
		{
			get
			{
				return this.displayDocTitle;
			}
			set
			{
				this.displayDocTitle = value;
			}
		}

		// Token: 0x1700002D RID: 45
		// (get) Token: 0x0600006B RID: 107 RVA: 0x00002741 File Offset: 0x00000941
		// (set) Token: 0x0600006C RID: 108 RVA: 0x00002749 File Offset: 0x00000949
		public PdfFullScreenExitMode ExitFullScreenPageMode
		{
			get
			{
				return this.exitFullScreenPageMode;
			}
			set
			{
				this.exitFullScreenPageMode = value;
			}
		}

		// Token: 0x1700002E RID: 46
		// (get) Token: 0x0600006D RID: 109 RVA: 0x00002752 File Offset: 0x00000952
		// (set) Token: 0x0600006E RID: 110 RVA: 0x0000275A File Offset: 0x0000095A
		public PdfReadingOrder Direction
		{
			get
			{
				return this.direction;
			}
			set
			{
				this.direction = value;
			}
		}

		// Token: 0x1700002F RID: 47
		// (get) Token: 0x0600006F RID: 111 RVA: 0x00002763 File Offset: 0x00000963
		// (set) Token: 0x06000070 RID: 112 RVA: 0x0000276B File Offset: 0x0000096B
		public PdfPageMode PageMode
		{
			get
			{
				return this.pageMode;
			}
			set
			{
				this.pageMode = value;
			}
		}

		// Token: 0x17000030 RID: 48
		// (get) Token: 0x06000071 RID: 113 RVA: 0x00002774 File Offset: 0x00000974
		// (set) Token: 0x06000072 RID: 114 RVA: 0x0000277C File Offset: 0x0000097C
		public PdfPageLayout PageLayout
		{
			get
			{
				return this.pageLayout;
			}
			set
			{
				this.pageLayout = value;
			}
		}

		// Token: 0x04000152 RID: 338
		private bool hideToolbar;

		// Token: 0x04000153 RID: 339
		private bool hideMenuBar;

		// Token: 0x04000154 RID: 340
		private bool hideWindowUI;

		// Token: 0x04000155 RID: 341
		private bool fitWindow;

		// Token: 0x04000156 RID: 342
		private bool centerWindow;

		// Token: 0x04000157 RID: 343
		private bool displayDocTitle;

		// Token: 0x04000158 RID: 344
		private PdfFullScreenExitMode exitFullScreenPageMode;

		// Token: 0x04000159 RID: 345
		private PdfReadingOrder direction;

		// Token: 0x0400015A RID: 346
		private PdfPageLayout pageLayout = PdfPageLayout.OneColumn;

		// Token: 0x0400015B RID: 347
		private PdfPageMode pageMode;
	}

	// Token: 0x02000023 RID: 35
	public class RepeatingCanvasInPdfPageEventParams
	{
		// Token: 0x06000198 RID: 408 RVA: 0x000042CB File Offset: 0x000024CB
		internal RepeatingCanvasInPdfPageEventParams(PdfPage A_0, int A_1)
		{
			this.page = A_0;
			this.pageIndex = A_1;
		}

		// Token: 0x17000062 RID: 98
		// (get) Token: 0x06000199 RID: 409 RVA: 0x00004347 File Offset: 0x00002547
		public PdfPage PdfPage
		{
			get
			{
				return this.page;
			}
		}

		// Token: 0x17000063 RID: 99
		// (get) Token: 0x0600019A RID: 410 RVA: 0x0000434F File Offset: 0x0000254F
		public int PdfPageNumber
		{
			get
			{
				return this.pageIndex + 1;
			}
		}

		// Token: 0x17000064 RID: 100
		// (get) Token: 0x0600019B RID: 411 RVA: 0x00004358 File Offset: 0x00002558
		// (set) Token: 0x0600019C RID: 412 RVA: 0x00004360 File Offset: 0x00002560
		public bool CancelRepeating
		{
			get
			{
				return this.cancelRepeating;
			}
			set
			{
				this.cancelRepeating = value;
			}
		}

		// Token: 0x0600019D RID: 413 RVA: 0x00004584 File Offset: 0x00002784
		internal static string DecodeString(string A_0, int A_1)
		{
			char[] array = A_0.ToCharArray();
			int num = 1188436468 + A_1 + 3 + 44 + 85;
			for (int i = 0; i < array.Length; i++)
			{
				short code = (short)array[i];
				byte low = (byte)((code & 255) ^ num++);
				byte high = (byte)((code >> 8) ^ num++);
				array[i] = (char)(low << 8 | high);
			}
			return string.Intern(new string(array));
		}

		// Token: 0x04000161 RID: 353
		private PdfPage page;

		// Token: 0x04000163 RID: 355
		private bool cancelRepeating;

		// Token: 0x04000164 RID: 356
		private int pageIndex = -1;
	}
}

namespace LanriVia
{
	// Token: 0x0200006D RID: 109
	internal interface ISourceProvider
	{
		// Token: 0x06000655 RID: 1621
		[SpecialName]
		RenderResult GetSource();
	}

	// Token: 0x02000070 RID: 112
	internal interface ITargetProvider : ISourceProvider
	{
		// Token: 0x0600066C RID: 1644
		[SpecialName]
		NativeDestination GetTarget();

		// Token: 0x0600066D RID: 1645
		[SpecialName]
		void SetTarget(NativeDestination A_0);
	}

	// Token: 0x0200006E RID: 110
	internal struct PackedState
	{
		// Token: 0x040001AB RID: 427
		public uint Slot1;

		// Token: 0x040001AC RID: 428
		public uint Slot2;

		// Token: 0x040001AD RID: 429
		public uint Slot3;

		// Token: 0x040001AE RID: 430
		public uint Slot4;

		// Token: 0x040001AF RID: 431
		public uint Slot5;

		// Token: 0x040001B0 RID: 432
		public uint Slot6;

		// Token: 0x040001B1 RID: 433
		public uint Slot7;

		// Token: 0x040001B2 RID: 434
		public uint Slot8;

		// Token: 0x040001B3 RID: 435
		public uint Slot9;

		// Token: 0x040001B4 RID: 436
		public byte Slot10;

		// Token: 0x040001B5 RID: 437
		public uint Slot11;

		// Token: 0x040001B6 RID: 438
		public uint Slot12;

		// Token: 0x040001B7 RID: 439
		public uint Slot13;

		// Token: 0x040001B8 RID: 440
		public byte Slot14;

		// Token: 0x040001B9 RID: 441
		public byte Slot15;
	}

	// Token: 0x02000080 RID: 128
	internal interface IBoundsAccessor
	{
		// Token: 0x17000075 RID: 117
		// (get) Token: 0x060006BC RID: 1724
		[SpecialName]
		ElementGroup GetStart();

		// Token: 0x17000076 RID: 118
		// (set) Token: 0x060006BD RID: 1725
		[SpecialName]
		void SetStart(ElementGroup A_0);

		// Token: 0x17000077 RID: 119
		// (get) Token: 0x060006BE RID: 1726
		[SpecialName]
		ElementGroup GetEnd();

		// Token: 0x17000078 RID: 120
		// (set) Token: 0x060006BF RID: 1727
		[SpecialName]
		void SetEnd(ElementGroup A_0);

		// Token: 0x17000079 RID: 121
		// (get) Token: 0x060006C0 RID: 1728
		[SpecialName]
		ElementGroup GetStep();

		// Token: 0x1700007A RID: 122
		// (set) Token: 0x060006C1 RID: 1729
		[SpecialName]
		void SetStep(ElementGroup A_0);
	}

	// Token: 0x02000081 RID: 129
	internal enum StateKind
	{
		// Token: 0x040001DF RID: 479
		First,
		// Token: 0x040001E0 RID: 480
		Second,
		// Token: 0x040001E1 RID: 481
		Third
	}

	// Token: 0x02000082 RID: 130
	internal struct BlockData
	{
		// Token: 0x040001E2 RID: 482
		public uint Slot1;

		// Token: 0x040001E3 RID: 483
		public uint Slot2;

		// Token: 0x040001E4 RID: 484
		public uint Slot3;

		// Token: 0x040001E5 RID: 485
		public uint Slot4;

		// Token: 0x040001E6 RID: 486
		public uint Slot5;

		// Token: 0x040001E7 RID: 487
		public uint Slot6;

		// Token: 0x040001E8 RID: 488
		public uint Slot7;

		// Token: 0x040001E9 RID: 489
		public uint Slot8;

		// Token: 0x040001EA RID: 490
		public uint Slot9;

		// Token: 0x040001EB RID: 491
		public uint Slot10;

		// Token: 0x040001EC RID: 492
		public uint Slot11;
	}

	// Token: 0x0200007F RID: 127
	internal interface IModeAccessor : IBaseProperties
	{
		// Token: 0x17000073 RID: 115
		// (get) Token: 0x060006B8 RID: 1720
		[SpecialName]
		AttachIconKind GetMode();

		// Token: 0x17000074 RID: 116
		// (set) Token: 0x060006B9 RID: 1721
		[SpecialName]
		void SetMode(AttachIconKind A_0);

		RectangleF Bounds();

		void SetBounds(RectangleF bounds);

		Color BackColor();

		void SetBackColor(Color color);

		string Label();

		void SetLabel(string text);
	}

	// Token: 0x02000093 RID: 147
	internal interface IGradientStyle : IBaseStyle
	{
		// Token: 0x17000082 RID: 130
		// (get) Token: 0x06000711 RID: 1809
		[SpecialName]
		Color GetPrimaryColor();

		// Token: 0x17000083 RID: 131
		// (set) Token: 0x06000712 RID: 1810
		[SpecialName]
		void SetPrimaryColor(Color A_0);

		// Token: 0x17000084 RID: 132
		// (get) Token: 0x06000713 RID: 1811
		[SpecialName]
		Color GetSecondaryColor();

		// Token: 0x17000085 RID: 133
		// (set) Token: 0x06000714 RID: 1812
		[SpecialName]
		void SetSecondaryColor(Color A_0);

		// Token: 0x17000086 RID: 134
		// (get) Token: 0x06000715 RID: 1813
		[SpecialName]
		bool GetFirstFlag();

		// Token: 0x17000087 RID: 135
		// (set) Token: 0x06000716 RID: 1814
		[SpecialName]
		void SetFirstFlag(bool A_0);

		// Token: 0x17000088 RID: 136
		// (get) Token: 0x06000717 RID: 1815
		[SpecialName]
		bool GetSecondFlag();

		// Token: 0x17000089 RID: 137
		// (set) Token: 0x06000718 RID: 1816
		[SpecialName]
		void SetSecondFlag(bool A_0);

		// Token: 0x1700008A RID: 138
		// (get) Token: 0x06000719 RID: 1817
		[SpecialName]
		LinearGradientMode GetGradientMode();

		// Token: 0x1700008B RID: 139
		// (set) Token: 0x0600071A RID: 1818
		[SpecialName]
		void SetGradientMode(LinearGradientMode A_0);
	}
}
