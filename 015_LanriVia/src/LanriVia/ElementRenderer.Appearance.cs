/*
 * Builds appearance content for an element. BuildBlock draws the element's value as text through a
 * canvas layout. BuildPageElement writes the element's lines, with the current value's line
 * highlighted, into an ASCII content stream inside a new PdfResource. ParseColor turns a token
 * string into a PdfColor by stacking operand tokens until an operator token uses them up.
 * NormalizeText rewrites a token string before it is embedded. Both builders read the element
 * rectangle through ᜐ(document) and the value through ᜫ().
 */
using System;
using System.Drawing;
using System.Collections;
using System.IO;
using System.Text;
using System.Globalization;

namespace LanriVia
{
	internal partial class ElementRenderer : PdfObjectBase, IPageEventHandler, IDisposable, IElement, IPdfWritable
	{
		private void RenderPageFrame()
		{
			// ju and ᜬ are called only when document.jr returns an entry.
			if (document.jr(@"") != null)
			{
				document.ju(@"");
				ᜬ();
			}
		}


		private void ValidateLayout()
		{
		}

		private PdfResource BuildBlock()
		{
			// Nothing is drawn when awa reports false.
			if (!awa())
				return null;

			string assignedValue;

			object keyValuePair = ᜫ();
			// The value becomes text whether it is a PdfString, a plain string or some other
			// object, in that order.
			if (keyValuePair is PdfString)
				assignedValue = (keyValuePair as PdfString).Text();
			else if (keyValuePair is string)
				assignedValue = (string)keyValuePair;
			else
				assignedValue = keyValuePair.ToString();

			PdfString attribute = azo();

			RectangleF parentDescription = ᜐ(document);

			ICanvasLayout graphics = ug().og();

			IRenderContext storageFormat = graphics.ᢇ();
			storageFormat.ᤒ(GetAlignment());
			// Flag bit 4096 set gives orientation 0; clear gives orientation 1.
			storageFormat.ᤔ((Orientation)(((flags & 4096) > 0) ? 0 : 1));
			storageFormat.sa(ParseColor(attribute.Text()));

			// The page size turns the rectangle's Y around: Y becomes page height - Y -
			// awd().Height, so 800 - 100 - 20 gives 680.
			SizeF rectangleSize = ug().oe();

			// set rect height to useful height
			parentDescription.Y = rectangleSize.Height - parentDescription.Y - awd().Height;

			StyleInfo font = (uh() == null) ? uj() : uh();
			// A font size of zero is replaced by 70% of the height, so a height of 20 gives 14.
			if (font.ᢎ() == 0)
			{
				font.ᢏ(awd().Height * 0.7f);
			}

			// The rectangle is made at least as tall as the font's abk value so the text fits
			// vertically.
			parentDescription.Height = Math.Max(parentDescription.Height, font.abk());

			RectangleF originalClientRect = parentDescription;

			// measure the text
			SizeF textSize = graphics.ᢄ(assignedValue, font);

			// check if text width is greater than rect width
			if ((flags & 4096) == 0 && textSize.Width > originalClientRect.Width)
			{
				originalClientRect.Width = Int32.MaxValue; // max width so text does not overflow horizontally
				storageFormat.ᤒ(TextAlign.ᜁ);
			}

			// draw the text
			graphics.om(originalClientRect, assignedValue, font, storageFormat, parentDescription);

			// Drawing happens through graphics, so this method always returns null.
			return null;
		}




		private PdfColor ParseColor(string A_0)
		{
			// Null or empty input gives black, and black also stays the result when no operator
			// token appears.
			if (A_0 == null)
				return PdfColor.ᜀ(Color.Black);

			if (A_0 == String.Empty)
				return PdfColor.ᜀ(Color.Black);

			ByteReader textReader = new ByteReader(new MemoryStream(Encoding.ASCII.GetBytes(A_0)));
			textReader.ᜁ(0);

			Stack tokenStack = new Stack();

			PdfColor colorObj = PdfColor.ᜀ(Color.Black);

			string token = textReader.ᜄ();
			// Tokens are pushed until an operator token pops them. One operator pops one value for
			// a gray level. Another pops three, blue first, each scaled to 0–255 and truncated, so
			// 0.5 gives 127. A third pops four, taking the last pushed as the fourth argument. Too
			// few operands make Stack.Pop throw InvalidOperationException.
			while (token != null && token != String.Empty)
			{
				if (token == @"")
				{
					String strA = (String)tokenStack.Pop();
					float scalar = ParseFraction(strA);
					colorObj = new PdfColor(scalar);
				}
				else if (token == @"")
				{
					token = (string)tokenStack.Pop();
					byte blue = (byte)(ParseFraction(token) * 255f);
					token = (string)tokenStack.Pop();
					byte green = (byte)(ParseFraction(token) * 255f);
					token = (string)tokenStack.Pop();
					byte red = (byte)(ParseFraction(token) * 255f);
					colorObj = new PdfColor(red, green, blue);
				}
				else if (token == @"")
				{
					String strA;
					float valueD;
					float valueC;
					float valueB;
					float valueA;

					strA = (string)tokenStack.Pop();
					valueD = ParseFraction(strA);

					strA = (string)tokenStack.Pop();
					valueC = ParseFraction(strA);

					strA = (string)tokenStack.Pop();
					valueB = ParseFraction(strA);

					strA = (string)tokenStack.Pop();
					valueA = ParseFraction(strA);

					colorObj = new PdfColor(valueA, valueB, valueC, valueD);
				}
				else
				{
					tokenStack.Push(token);
				}

				// get next token
				token = textReader.ᜄ();
			}

			return colorObj;
		}

		private float ParseFraction(String A_0)
		{
			// The invariant culture makes "0.5" parse the same in every locale; a non-numeric
			// token throws FormatException.
			return (float)double.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Two RenderStep values map to their own alignment; every other step falls back to
		/// TextAlign.ᜁ.
		/// </summary>
		private TextAlign GetAlignment()
		{
			// set alignment
			switch (azl())
			{
				case RenderStep.ᜂ:
					return TextAlign.ᜂ;
				case RenderStep.ᜃ:
					return TextAlign.ᜃ;
				default:
					return TextAlign.ᜁ;
			}
		}



		private string NormalizeText(string A_0)
		{
			StringBuilder strB = new StringBuilder();

			ByteReader textReader = new ByteReader(new MemoryStream(Encoding.ASCII.GetBytes(A_0)));
			textReader.ᜁ(0);

			// The first token seeds parentTag, and each pass appends the previous token, so output
			// lags one token and the last token is appended after the loop. parentTag[0] needs the
			// first token to be non-empty.
			string parentTag = textReader.ᜄ();
			string token = textReader.ᜄ();

			while (token != null && token != String.Empty)
			{
				// parentTag is replaced only when the current token is one fixed operator and
				// parentTag parses to zero; in that case a non-numeric parentTag throws.
				if (token == @"" && double.Parse(parentTag, NumberStyles.Float, CultureInfo.InvariantCulture) == 0)
				{
					parentTag = @"";
				}

				strB.Append(parentTag);

				// A separator follows the token only when ᜃ rejects its first character.
				if (!textReader.ᜃ(parentTag[0]))
				{
					strB.Append(@"");
				}

				parentTag = token;
				token = textReader.ᜄ();
			}

			strB.Append(@"");
			strB.Append(parentTag);

			return strB.ToString();
		}


		private PdfResource BuildPageElement()
		{
			PageEventBase resources = new PageEventBase();

			StringBuilder res = new StringBuilder();

			PdfString tokenPos = azo();
			tokenPos.Text(NormalizeText(tokenPos.Text()));

			RectangleF cr = ᜐ(document);

			float textH = ᜎ(tokenPos.Text());
			float yd = -textH; // text baseline
			String[] lines = awh();

			// No lines means no appearance stream.
			if (lines == null || lines.Length == 0)
			{
				return null;
			}

			res.Append(@"");
			res.Append(@"");

			PathBuilder clipPath = new PathBuilder();
			clipPath.ᜇ(0f, cr.Height);

			int selectedIndex = -1;
			int startIndex = 0;

			object value = ᜫ();

			String text;
			if (value is string)
				text = value as string;
			else if (value is ElementList)
				text = ((value as ElementList).ItemAt(0) as PdfString).Text();
			else if (value is PdfString)
				text = (value as PdfString).Text();
			else
				throw new Exception(@"");

			text = avw(text);

			// The loop does not break, so when lines repeat, the last matching one is selected.
			for (int i = 0; i < lines.Length; i++)
			{
				if (lines[i] == text)
				{
					selectedIndex = i;
				}
			}

			if (selectedIndex > -1)
			{
				// Scrolls so that the selected line stays visible. For example, with a line height
				// of 10, a height of 35 and selection 5, 60 > 35, so startIndex = 5 - (int)2.5 =
				// 3.
				if (textH * (selectedIndex + 1) > cr.Height)
				{
					startIndex = selectedIndex - (int)(cr.Height / textH - 1f);
				}

				// Continuing that example, the highlight top is 35 - 3 × 10 - 2 = 3; the highlight
				// is inset by 1 on each side.
				float top = cr.Height - (selectedIndex - startIndex + 1) * textH - textH * 0.2f;
				float left = 1f;
				float width = cr.Width - 2f;
				PdfColor highlight = new PdfColor(SystemColors.ActiveCaption);

				res.Append(highlight.ᜀ(ColorModel.ᜀ, false));
				res.Append(@"");
				res.Append(left.ToString(CultureInfo.InvariantCulture));
				res.Append(@"");
				res.Append(top.ToString(CultureInfo.InvariantCulture));
				res.Append(@"");
				res.Append(width.ToString(CultureInfo.InvariantCulture));
				res.Append(@"");
				res.Append(textH.ToString(CultureInfo.InvariantCulture));
				res.Append(@"");
				res.Append(@"");
				res.Append(@"");
				res.Append(@"");
				res.Append(@"");
			}

			res.Append(@"");
			res.Append(@"");
			res.Append(tokenPos.Text());
			res.Append(@"");
			res.Append(clipPath.ToString());
			res.Append(@"");
			res.Append(@"");

			for (int i = startIndex; i < lines.Length; i++)
			{
				// Lines are drawn from startIndex on, and only the selected one is flagged for
				// highlighted drawing.
				ᜊ(res, tokenPos.Text(), yd, lines[i], i == selectedIndex);
			}

			res.Append(@"");
			res.Append(@"");
			res.Append(@"");
			res.Append(@"");

			// Encoding.ASCII turns any non-ASCII character in the stream into '?'.
			byte[] bytes = Encoding.ASCII.GetBytes(res.ToString());

			PdfResource resource = new PdfResource(resources, bytes);
			resource.ᥚ((int)resolver.ᜅ().ᜯ() != 0);
			resource.jp(@"", new ContentTemplate(@""));
			resource.jp(@"", new ContentTemplate(@""));

			PageEventBase pageResources = pageProvider.avc();
			// Existing page resources are wrapped in a new PageEventBase when present; otherwise
			// an empty one is used.
			if (pageResources == null)
				pageResources = new PageEventBase();
			else
				pageResources = new PageEventBase(pageResources);

			ElementList procSet = new ElementList();
			procSet.AddItem(new ContentTemplate(@""));
			procSet.AddItem(new ContentTemplate(@""));
			procSet.AddItem(new ContentTemplate(@""));
			pageResources.jp(@"", procSet);

			resource.jp(@"", pageResources);

			return resource;
		}

	}
}
