/*
 * Draws one text-output record, read from unmanaged record memory, onto the managed canvas. If the
 * device context has a GDI world transform that rotates, scales or shears, it folds that transform
 * into the canvas and then uses record coordinates as they are. Otherwise it maps them through
 * TransformPoint and ScaleX. It copies the text and the optional per-character advances out of the
 * record, decodes glyphs or characters, and handles right-to-left order and opaque fills. From the
 * advances it derives extra character spacing, then calls RenderText while border segments,
 * background layers and cells for the text area are set. When bit 1 of TextAlign is set, it also
 * replays the record through ExtTextOut on the device context.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Text;

namespace LanriVia
{
	internal partial class ShapeRenderer : RendererBase
	{
		/// <summary>
		/// recordData points at the record body, and isUnicode selects two bytes per character
		/// instead of one.
		/// </summary>
		private void DrawText(IntPtr recordData, bool isUnicode)
		{
			TextRun run = (TextRun)ReadRecord(recordData, typeof(TextRun));
			Font font = DeviceContext().SelectedFont();
			FontSpec fontSpec = DeviceContext().SelectedFontSpec();
			// The font spec is used only when no Font object is selected.
			bool useFontSpec = font == null && fontSpec != null;
			RectangleF textBounds = PointData.ToRectangleF(run.Bounds);
			bool transformed = false;
			GraphicsState savedState = null;
			try
			{
				MatrixData worldTransform = default(MatrixData);
				// Only a non-identity linear part triggers this path; a world transform that only
				// translates through Dx and Dy leaves transformed false.
				if (GdiNative.GetWorldTransform(DeviceContext().Hdc(), ref worldTransform) &&
					(worldTransform.M11 != 1f || worldTransform.M12 != 0f || worldTransform.M21 != 0f || worldTransform.M22 != 1f))
				{
					try
					{
						// The state is saved here so the outer finally can undo the prepended
						// transform.
						savedState = Canvas().SaveState();
						if (clipEnabled)
						{
							BorderSegment[] borderSegments = renderContext.BorderSegments().FindInRange(renderContext.OffsetY() + textBounds.Y, renderContext.CurrentBox().Id, textBounds.Height);
							SetBorderSegments(borderSegments);
						}
						if (renderContext.BackgroundLayers().Count() > 0)
						{
							BackgroundLayer[] backgroundLayers = renderContext.BackgroundLayers().FindInRect(renderContext.CurrentBox().Id, textBounds.X, renderContext.OffsetY() + textBounds.Y, textBounds.Width, textBounds.Height);
							SetBackgroundLayers(backgroundLayers);
						}
						if (renderContext.Cells().Count() > 0)
						{
							Cell[] cells = renderContext.Cells().FindInRect(renderContext.CurrentBox().Id, textBounds.X, renderContext.OffsetY() + textBounds.Y, textBounds.Width, textBounds.Height);
							SetCells(cells);
						}
						// The clip is the text bounds padded by 5 units in width and height.
						RectangleF clipBounds = new RectangleF(textBounds.X, textBounds.Y, textBounds.Width + 5f, textBounds.Height + 5f);
						Canvas().SetClip(clipBounds, CombineMode.Intersect);
						((PathRenderer)(object)Canvas()).DrawPath();
						if (clipEnabled)
						{
							SetBorderSegments(null);
						}
						SetBackgroundLayers(null);
						SetCells(null);
						using (Matrix matrix = new Matrix(worldTransform.M11, worldTransform.M12, worldTransform.M21, worldTransform.M22, worldTransform.Dx, worldTransform.Dy))
						{
							// Prepend applies the world transform to drawing coordinates before
							// the canvas's existing transform.
							Canvas().MultiplyTransform(matrix, MatrixOrder.Prepend);
						}
						// From here on, reference points and advances are used in record units
						// without TransformPoint or ScaleX.
						transformed = true;
					}
					catch
					{
						// On any failure the overlays are cleared and the state is restored, so
						// the text is drawn in untransformed mode.
						if (clipEnabled)
						{
							SetBorderSegments(null);
						}
						SetBackgroundLayers(null);
						SetCells(null);
						if (savedState != null)
						{
							Canvas().RestoreState(savedState);
							savedState = null;
						}
					}
				}

				int charCount = run.Text.CharCount;
				// Record offsets count from a point 2 * RecordPrefixSize bytes before recordData,
				// so that amount is subtracted before adding the offset to recordData.
				int offset = run.Text.StringOffset - 2 * RendererBase.RecordPrefixSize;
				IntPtr textPtr = new IntPtr(recordData.ToInt64() + offset);
				// For example, 5 Unicode characters occupy 10 bytes, and 5 ANSI characters occupy
				// 5.
				int byteCount = isUnicode ? charCount * 2 : charCount;
				byte[] textBytes = new byte[byteCount];
				Marshal.Copy(textPtr, textBytes, 0, byteCount);
				float[] advances = null;
				float totalAdvance = -1f;
				// A DxOffset of 0 means the record has no advance array; advances then stay null
				// and totalAdvance stays -1.
				if (run.Text.DxOffset > 0)
				{
					offset = run.Text.DxOffset - 2 * RendererBase.RecordPrefixSize;
					IntPtr dxPtr = new IntPtr(recordData.ToInt64() + offset);
					int[] rawAdvances = new int[charCount];
					Marshal.Copy(dxPtr, rawAdvances, 0, charCount);
					int advanceCount = rawAdvances.Length;
					advances = new float[advanceCount];
					totalAdvance = 0f;
					for (int i = 0; i < advanceCount; i++)
					{
						// For example, raw advances 10, 12 and 8 give a totalAdvance of 30 when
						// transformed is true; otherwise each value is scaled first.
						advances[i] = transformed ? rawAdvances[i] : ScaleX((float)rawAdvances[i]);
						totalAdvance += advances[i];
					}
				}

				bool isGlyphs;
				ushort[] glyphs = null;
				string text = string.Empty;
				bool hasWideChars = false;
				TextFlags options = (TextFlags)run.Text.Options;
				bool rightToLeft = (options & TextFlags.RtlReading) != 0;
				// Glyph indices are honoured only when some font is available; otherwise the bytes
				// are decoded as text.
				if ((options & TextFlags.GlyphIndex) != 0 && (font != null || fontSpec != null))
				{
					isGlyphs = true;
					glyphs = ToGlyphs(textBytes);
					if (glyphs == null || glyphs.Length == 0)
					{
						// Returning here still runs the outer finally, so a prepended transform is
						// undone.
						return;
					}
					// Glyph runs are always treated as wide.
					hasWideChars = true;
				}
				else
				{
					isGlyphs = false;
					// Non-Unicode records are decoded with the system ANSI code page.
					text = isUnicode ? Encoding.Unicode.GetString(textBytes) : Encoding.Default.GetString(textBytes);
					if (text == null || text.Length == 0)
					{
						return;
					}
					char[] chars = text.ToCharArray();
					for (int i = 0; i < chars.Length; i++)
					{
						// The first character above 255 marks the run as wide.
						if (chars[i] > 255)
						{
							hasWideChars = true;
							break;
						}
					}
				}

				// A box with negative width and height and a zero extent, or a box of zero height,
				// draws nothing.
				if (run.Bounds.Width() < 0 && run.Bounds.Height() < 0 && run.Bounds.Extent().X == 0 && run.Bounds.Extent().Y == 0)
				{
					return;
				}
				if (run.Bounds.Height() == 0)
				{
					return;
				}

				// The layout size is made so large that it never limits the text; only the
				// location matters.
				RectangleF layoutRect = new RectangleF((float)run.Bounds.Left, (float)run.Bounds.Top, 2.1474836E+09f, 2.1474836E+09f);
				PointF reference = PathPoint.ToPointF(run.Text.Reference);
				PointF origin = transformed ? reference : TransformPoint(reference);
				FontDataInfo fontData = default(FontDataInfo);
				if (font != null)
				{
					fontData = GetFontData(font);
				}
				else if (useFontSpec)
				{
					fontData = fontSpec.Descriptor().ToFontData();
				}
				PointF location = origin;
				bool useLocation = true;
				// CreateStringFormat may move location and clear useLocation through the ref
				// arguments.
				StringFormat format = CreateStringFormat(text, fontData, ref location, isGlyphs, ref useLocation);
				// When transformed is true, the adjusted location is always used.
				if (useLocation || transformed)
				{
					layoutRect.Location = location;
				}

				int flags = run.Text.Options;
				// With option bits 2 and 4 both clear, text is neither clipped, wrapped nor
				// trimmed. If either is set, clipping stays on.
				if ((flags & 6) == 0)
				{
					format.FormatFlags |= StringFormatFlags.NoClip;
					format.FormatFlags |= StringFormatFlags.NoWrap;
					format.Trimming = StringTrimming.None;
				}
				else
				{
					format.FormatFlags &= ~StringFormatFlags.NoClip;
					// With bit 2 set, textBounds is first filled with the device context's
					// background colour, unless a covered region contains that area.
					if ((flags & 2) != 0)
					{
						Brush backgroundBrush = new SolidBrush(DeviceContext().BackgroundColor());
						try
						{
							RectangleF fillArea = textBounds;
							bool covered = false;
							if (renderContext.CoveredRegions().Count() > 0)
							{
								covered = renderContext.CoveredRegions().Contains(fillArea.X, renderContext.OffsetY() + fillArea.Y, fillArea.Width, fillArea.Height);
							}
							if (!covered)
							{
								if (clipEnabled)
								{
									BorderSegment[] fillBorders = renderContext.BorderSegments().FindInRange(renderContext.OffsetY() + fillArea.Y, renderContext.CurrentBox().Id, fillArea.Height);
									SetBorderSegments(fillBorders);
								}
								if (renderContext.BackgroundLayers().Count() > 0)
								{
									BackgroundLayer[] fillLayers = renderContext.BackgroundLayers().FindInRect(renderContext.CurrentBox().Id, fillArea.X, renderContext.OffsetY() + fillArea.Y, fillArea.Width, fillArea.Height);
									SetBackgroundLayers(fillLayers);
								}
								if (renderContext.Cells().Count() > 0)
								{
									Cell[] fillCells = renderContext.Cells().FindInRect(renderContext.CurrentBox().Id, fillArea.X, renderContext.OffsetY() + fillArea.Y, fillArea.Width, fillArea.Height);
									SetCells(fillCells);
								}
								// Only the unpadded textBounds is filled, while the overlays
								// looked up for the same area are in effect.
								Canvas().FillRectangles(backgroundBrush, new RectangleF[] { textBounds });
								if (clipEnabled)
								{
									SetBorderSegments(null);
								}
								SetBackgroundLayers(null);
								SetCells(null);
							}
						}
						finally
						{
							if (backgroundBrush != null)
							{
								backgroundBrush.Dispose();
							}
						}
					}
				}

				if (rightToLeft)
				{
					format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				}
				// textWidth is 0 when no advances exist, which later disables both spacing and the
				// width-overflow clip.
				float textWidth = advances != null ? Math.Abs(totalAdvance) : 0f;

				// A single glyph has no order to reverse, so it skips this block.
				if (rightToLeft && (!isGlyphs || glyphs.Length > 1))
				{
					PointF start;
					// Untransformed text with a known box width starts at the box's left edge and
					// keeps the layout's y coordinate.
					if (!transformed && (isGlyphs || textBounds.Width > 0f))
					{
						start = textBounds.Location;
						float startX = start.X;
						start = layoutRect.Location;
						layoutRect = new RectangleF(new PointF(startX, start.Y), new SizeF(2.1474836E+09f, 2.1474836E+09f));
					}
					else
					{
						start = layoutRect.Location;
						// Otherwise x moves left by the total advance minus the last advance. With
						// advances 10, 12 and 8 and a start x of 100, x becomes 100 - (30 - 8) =
						// 78.
						float shiftedX = advances != null && advances.Length > 0 ? start.X - (textWidth - Math.Abs(advances[advances.Length - 1])) : start.X;
						start = layoutRect.Location;
						layoutRect = new RectangleF(new PointF(shiftedX, start.Y), new SizeF(2.1474836E+09f, 2.1474836E+09f));
					}

					if (isGlyphs)
					{
						ushort[] reversedGlyphs = new ushort[glyphs.Length];
						for (int i = glyphs.Length - 1; i >= 0; i--)
						{
							reversedGlyphs[glyphs.Length - 1 - i] = glyphs[i];
						}
						glyphs = reversedGlyphs;
					}
					else if (hasWideChars && !useFontSpec)
					{
						// Wide text drawn with a Font keeps its order, and only paired brackets
						// are swapped; the string is replaced only if a swap happened.
						char[] source = text.ToCharArray();
						char[] mirrored = new char[source.Length];
						bool bracketMirrored = false;
						for (int i = 0; i < source.Length; i++)
						{
							mirrored[i] = source[i];
							switch (mirrored[i])
							{
							case '(':
								mirrored[i] = ')';
								bracketMirrored = true;
								break;
							case ')':
								mirrored[i] = '(';
								bracketMirrored = true;
								break;
							case '[':
								mirrored[i] = ']';
								bracketMirrored = true;
								break;
							case ']':
								mirrored[i] = '[';
								bracketMirrored = true;
								break;
							case '{':
								mirrored[i] = '}';
								bracketMirrored = true;
								break;
							case '}':
								mirrored[i] = '{';
								bracketMirrored = true;
								break;
							case '«':
								mirrored[i] = '»';
								bracketMirrored = true;
								break;
							case '»':
								mirrored[i] = '«';
								bracketMirrored = true;
								break;
							case '<':
								mirrored[i] = '>';
								bracketMirrored = true;
								break;
							case '>':
								mirrored[i] = '<';
								bracketMirrored = true;
								break;
							}
						}
						if (bracketMirrored)
						{
							text = new string(mirrored);
						}
					}
					else
					{
						// All other text is reversed and its brackets swapped. For example, "a(b"
						// becomes "b)a".
						char[] source = text.ToCharArray();
						char[] reversed = new char[source.Length];
						for (int i = source.Length - 1; i >= 0; i--)
						{
							int target = source.Length - 1 - i;
							reversed[target] = source[i];
							switch (reversed[target])
							{
							case '(':
								reversed[target] = ')';
								break;
							case ')':
								reversed[target] = '(';
								break;
							case '[':
								reversed[target] = ']';
								break;
							case ']':
								reversed[target] = '[';
								break;
							case '{':
								reversed[target] = '}';
								break;
							case '}':
								reversed[target] = '{';
								break;
							case '«':
								reversed[target] = '»';
								break;
							case '»':
								reversed[target] = '«';
								break;
							case '<':
								reversed[target] = '>';
								break;
							case '>':
								reversed[target] = '<';
								break;
							}
						}
						text = new string(reversed);
					}
				}

				float charSpacing = 0f;
				try
				{
					// Spacing spreads the gap between the advance total and the measured width
					// over the gaps between items.
					int itemCount = isGlyphs ? glyphs.Length : text.Length;
					StyleInfo measureFont;
					if (useFontSpec)
					{
						measureFont = ((PathRenderer)(object)Canvas()).CreateFontFromItem(fontSpec);
					}
					else if (isGlyphs)
					{
						measureFont = ((PathRenderer)(object)Canvas()).CreateFontFromGlyphs(glyphs, font);
					}
					else
					{
						measureFont = ((PathRenderer)(object)Canvas()).CreateFontFromText(text, font);
					}
					SizeF measured;
					if (clipEnabled)
					{
						// With clipping enabled, the text is measured against the section of the
						// first border segment instead of the canvas's current section.
						measured = renderContext.BorderSegments().Items()[0].Section().MeasureText(text, glyphs, isGlyphs, measureFont, null);
					}
					else
					{
						measured = ((PathRenderer)(object)Canvas()).CurrentSection().MeasureText(text, glyphs, isGlyphs, measureFont, null);
					}
					float measuredWidth = EnumHelper.ConvertUnits(measured.Width, LayoutConstants.SourceUnit, LayoutConstants.TargetUnit);
					float extraWidth = 0f;
					if (textWidth > 0f)
					{
						extraWidth = textWidth - measuredWidth;
					}
					// For example, a textWidth of 30, a measured width of 24 and 4 items give a
					// spacing of 6 / 3 = 2. A single item gets 0.
					if (extraWidth != 0f)
					{
						if (itemCount > 1)
						{
							charSpacing = extraWidth / (itemCount - 1);
						}
						else if (itemCount == 1)
						{
							charSpacing = 0f;
						}
					}
				}
				catch
				{
					// Any measuring failure falls back to no extra spacing.
					charSpacing = 0f;
				}

				RectangleF clipRect = RectangleF.Empty;
				// Without a current box, clip adjustment is on by default.
				bool adjustClip = true;
				if (renderContext != null && renderContext.CurrentBox() != null)
				{
					adjustClip = renderContext.CurrentBox().AdjustClip;
				}
				if (adjustClip && DeviceContext().TextAngle() == 0f && !transformed && (!rightToLeft || isGlyphs || textBounds.Width > 0f))
				{
					// Overflow means the advance total differs from the box width by more than 25
					// units for right-to-left text, or by more than 15 otherwise. For example, 130
					// against a box of 100 overflows.
					bool widthOverflow = textWidth > 0f && Math.Abs(textWidth - textBounds.Width) > (rightToLeft ? 25 : 15);
					bool heightOverflow = layoutRect.Y > textBounds.Bottom;
					if (widthOverflow || heightOverflow)
					{
						clipRect = textBounds;
						// Each overflowing dimension gets 1 unit of padding and each other
						// dimension gets 5.
						clipRect.Width = clipRect.Width + (widthOverflow ? 1 : 5);
						clipRect.Height = clipRect.Height + (heightOverflow ? 1 : 5);
					}
				}

				try
				{
					RectangleF drawArea = textBounds;
					bool covered = false;
					// Text whose area lies inside a covered region is not drawn at all.
					if (renderContext.CoveredRegions().Count() > 0)
					{
						covered = renderContext.CoveredRegions().Contains(drawArea.X, renderContext.OffsetY() + drawArea.Y, drawArea.Width, drawArea.Height);
					}
					if (!covered)
					{
						if (clipEnabled)
						{
							BorderSegment[] drawBorders = renderContext.BorderSegments().FindInRange(renderContext.OffsetY() + drawArea.Y, renderContext.CurrentBox().Id, drawArea.Height);
							SetBorderSegments(drawBorders);
						}
						if (renderContext.BackgroundLayers().Count() > 0)
						{
							BackgroundLayer[] drawLayers = renderContext.BackgroundLayers().FindInRect(renderContext.CurrentBox().Id, drawArea.X, renderContext.OffsetY() + drawArea.Y, drawArea.Width, drawArea.Height);
							SetBackgroundLayers(drawLayers);
						}
						if (renderContext.Cells().Count() > 0)
						{
							Cell[] drawCells = renderContext.Cells().FindInRect(renderContext.CurrentBox().Id, drawArea.X, renderContext.OffsetY() + drawArea.Y, drawArea.Width, drawArea.Height);
							SetCells(drawCells);
						}
						// clipRect stays Empty when no overflow clip applies.
						RenderText(text, font, fontSpec, useFontSpec, glyphs, isGlyphs, format, layoutRect, fontData, charSpacing, useLocation, clipRect);
						if (clipEnabled)
						{
							SetBorderSegments(null);
						}
						SetBackgroundLayers(null);
						SetCells(null);
					}
				}
				catch
				{
					// Drawing errors are swallowed after the overlays are cleared, so later
					// records still render.
					if (clipEnabled)
					{
						SetBorderSegments(null);
					}
					SetBackgroundLayers(null);
					SetCells(null);
				}
				finally
				{
					// The StringFormat is disposed whether drawing succeeded, failed or was
					// skipped.
					format.Dispose();
				}

				if (((int)DeviceContext().TextAlign() & 1) > 0)
				{
					// The advance pointer is recomputed from the record; it is IntPtr.Zero when
					// the record has no advances.
					offset = run.Text.DxOffset - 2 * RendererBase.RecordPrefixSize;
					IntPtr advancePtr = run.Text.DxOffset > 0 ? new IntPtr(recordData.ToInt64() + offset) : IntPtr.Zero;
					// Glyph bytes are decoded as Unicode, so each two-byte index passes through as
					// one character.
					string nativeText = isUnicode || isGlyphs ? Encoding.Unicode.GetString(textBytes) : Encoding.Default.GetString(textBytes);
					PathPoint textReference = run.Text.Reference;
					RendererBase.CheckResult(GdiNative.ExtTextOut(DeviceContext().Hdc(), textReference.X, textReference.Y, run.Text.Options, ref run.Text.Rectangle, nativeText, nativeText.Length, advancePtr));
				}
			}
			finally
			{
				// The catch above already restored and nulled the state, so restoring happens only
				// when the transform was actually applied.
				if (transformed && savedState != null)
				{
					Canvas().RestoreState(savedState);
				}
			}
		}
	}
}
