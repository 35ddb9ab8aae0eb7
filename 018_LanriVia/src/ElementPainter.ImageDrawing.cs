/*
 * Draws one element, either an image or a brush-filled rectangle, onto every output target that
 * belongs to this painter, with optional opacity, blending, masking or an indexed-colour form. The
 * packed mode value picks the path: one branch handles per-image opacity and indexed images, one
 * handles masks, and a switch on the mode handles the rest. The handled flag decides whether that
 * switch still runs. The output targets are either the surface or every lead segment's element,
 * plus every fallback run's current page and every end cap's current page. All of these share one
 * DrawContext, taken from the surface or from the first lead segment.
 */
using System;
using System.Drawing;

namespace LanriVia
{
	internal partial class ElementPainter : IDrawable
	{
		/// <summary>
		/// The method returns without drawing when the bounds are empty. sourceBounds is read only
		/// by the Direct case. interpolate is read only by the mask path.
		/// </summary>
		public void DrawElement(Image image, Brush brush, RectangleF bounds, RectangleF sourceBounds, uint mode, bool applyModeOpacity, Bitmap mask, bool interpolate)
		{
			// Because of the negated greater-than test, a NaN width or height also ends the call,
			// as well as zero and negative values.
			if (!(bounds.Width > 0f) || !(bounds.Height > 0f))
			{
				return;
			}
			this.DrawElements();
			// These are the defaults when there is no context: full opacity, and both indexed
			// images and masks allowed.
			int opacity = 100;
			bool allowIndexed = true;
			bool allowMask = true;
			if (this.context != null)
			{
				opacity = this.context.GetOpacity();
				this.context.Update();
				allowIndexed = this.context.AllowIndexedImages();
				allowMask = this.context.AllowImageMasks();
			}
			// Indexed images are turned off if the document has no transparency support or if its
			// conformance is Ready or Restricted. This holds even when the context allows them.
			if (!this.Document().SupportsTransparency() || this.Document().Conformance() == FlagResult.Ready || this.Document().Conformance() == FlagResult.Restricted)
			{
				allowIndexed = false;
			}
			SizeF size = new SizeF(bounds.Width, bounds.Height);
			// This is set only by paths that finished their painting. If it stays false, for
			// example after a swallowed exception or the unpremultiply branch, control falls
			// through to the mode switch below.
			bool handled = false;
			if (image != null)
			{
				if (applyModeOpacity)
				{
					DrawContext imageContext = null;
					// The target rule used all through the method: with no start decoration, the
					// surface supplies the context. Otherwise the first lead segment's element
					// supplies it. If there is a start decoration but no lead segments, the
					// context stays null and the branch does nothing.
					if (!this.hasStartDecoration)
					{
						imageContext = this.Surface().GetContext();
					}
					else if (this.leadSegments != null && this.leadSegments.Length > 0)
					{
						imageContext = this.leadSegments[0].Element().GetContext();
					}
					if (imageContext != null)
					{
						imageContext.SetState(DrawState.Started);
						// The mode packs an opacity byte in bits 16 to 23 and a flag byte in bits
						// 24 to 31. For example, 0x00800000 gives modeOpacity 128 and modeFlag 0.
						uint modeOpacity = mode >> 16 & 255u;
						uint modeFlag = mode >> 24 & 255u;
						if (modeFlag != 1u)
						{
							// Integer scaling from 0 to 255 onto 0 to 100. For example, 128 * 100
							// / 255 = 50, and 255 gives exactly 100, so no graphics state is
							// created.
							int imageOpacity = (int)(modeOpacity * 100u / 255u);
							if (imageOpacity != 100)
							{
								imageContext.SetGraphicsState(this.Document().CreateGraphicsState());
								imageContext.GraphicsState().SetOpacity(imageOpacity);
							}
							if (!this.hasStartDecoration)
							{
								this.Surface().PaintImage(bounds.Location, image, size, imageContext);
							}
							else if (this.leadSegments != null && this.leadSegments.Length > 0)
							{
								foreach (LayoutSegment segment in this.leadSegments)
								{
									segment.Element().PaintImage(bounds.Location, image, size, imageContext);
								}
							}
							if (this.fallbackRuns != null)
							{
								foreach (PageBox run in this.fallbackRuns)
								{
									run.CurrentPage().PaintImage(bounds.Location, image, size, imageContext);
								}
							}
							if (this.endCaps != null)
							{
								foreach (PageFrame cap in this.endCaps)
								{
									cap.CurrentPage().PaintImage(bounds.Location, image, size, imageContext);
								}
							}
							// This is set even when there are no targets to paint.
							handled = true;
						}
						else if (!allowIndexed)
						{
							try
							{
								this.UnpremultiplyAlpha(image);
							}
							catch (Exception)
							{
							}
						}
						else
						{
							try
							{
								// If the indexed conversion returns null, the plain path below
								// runs instead. Both the original image and its indexed form go to
								// each target.
								Bitmap indexed = this.ConvertToIndexed8(image);
								if (indexed != null)
								{
									if (!this.hasStartDecoration)
									{
										this.Surface().PaintIndexedImage(bounds.Location, size, image, indexed, imageContext);
									}
									else if (this.leadSegments != null && this.leadSegments.Length > 0)
									{
										foreach (LayoutSegment segment in this.leadSegments)
										{
											segment.Element().PaintIndexedImage(bounds.Location, size, image, indexed, imageContext);
										}
									}
									if (this.fallbackRuns != null)
									{
										foreach (PageBox run in this.fallbackRuns)
										{
											run.CurrentPage().PaintIndexedImage(bounds.Location, size, image, indexed, imageContext);
										}
									}
									if (this.endCaps != null)
									{
										foreach (PageFrame cap in this.endCaps)
										{
											cap.CurrentPage().PaintIndexedImage(bounds.Location, size, image, indexed, imageContext);
										}
									}
								}
								else
								{
									// The fallback fetches a new context from the same source and
									// applies the context opacity, not the opacity byte from the
									// mode.
									DrawContext plainContext = null;
									if (!this.hasStartDecoration)
									{
										plainContext = this.Surface().GetContext();
									}
									else if (this.leadSegments != null && this.leadSegments.Length > 0)
									{
										plainContext = this.leadSegments[0].Element().GetContext();
									}
									if (plainContext != null)
									{
										plainContext.SetState(DrawState.Started);
										if (opacity != 100)
										{
											plainContext.SetGraphicsState(this.Document().CreateGraphicsState());
											plainContext.GraphicsState().SetOpacity(opacity);
										}
										if (!this.hasStartDecoration)
										{
											this.Surface().PaintImage(bounds.Location, image, size, plainContext);
										}
										else if (this.leadSegments != null && this.leadSegments.Length > 0)
										{
											foreach (LayoutSegment segment in this.leadSegments)
											{
												segment.Element().PaintImage(bounds.Location, image, size, plainContext);
											}
										}
										if (this.fallbackRuns != null)
										{
											foreach (PageBox run in this.fallbackRuns)
											{
												run.CurrentPage().PaintImage(bounds.Location, image, size, plainContext);
											}
										}
										if (this.endCaps != null)
										{
											foreach (PageFrame cap in this.endCaps)
											{
												cap.CurrentPage().PaintImage(bounds.Location, image, size, plainContext);
											}
										}
									}
								}
								// This is reached after either the indexed path or the plain
								// fallback, even if the fallback found no context. An exception
								// skips it and leaves the switch to draw.
								handled = true;
							}
							catch (Exception)
							{
							}
						}
					}
				}
				else if (mask != null && allowMask)
				{
					DrawContext maskContext = null;
					if (!this.hasStartDecoration)
					{
						maskContext = this.Surface().GetContext();
					}
					else if (this.leadSegments != null && this.leadSegments.Length > 0)
					{
						maskContext = this.leadSegments[0].Element().GetContext();
					}
					if (maskContext != null)
					{
						maskContext.SetState(DrawState.Started);
						try
						{
							if (!this.hasStartDecoration)
							{
								this.Surface().PaintMaskedImage(bounds.Location, size, image, mask, maskContext, RectangleF.Empty, interpolate);
							}
							else if (this.leadSegments != null && this.leadSegments.Length > 0)
							{
								foreach (LayoutSegment segment in this.leadSegments)
								{
									segment.Element().PaintMaskedImage(bounds.Location, size, image, mask, maskContext, RectangleF.Empty, interpolate);
								}
							}
							if (this.fallbackRuns != null)
							{
								foreach (PageBox run in this.fallbackRuns)
								{
									run.CurrentPage().PaintMaskedImage(bounds.Location, size, image, mask, maskContext, RectangleF.Empty, interpolate);
								}
							}
							if (this.endCaps != null)
							{
								foreach (PageFrame cap in this.endCaps)
								{
									cap.CurrentPage().PaintMaskedImage(bounds.Location, size, image, mask, maskContext, RectangleF.Empty, interpolate);
								}
							}
							handled = true;
						}
						catch (Exception)
						{
						}
					}
				}
			}
			if (handled)
			{
				return;
			}
			// The whole mode value is cast, opacity and flag bytes included. A value that carries
			// those bytes matches a named case only if ElementKind defines that exact number;
			// otherwise it goes to default.
			switch ((ElementKind)mode)
			{
				case ElementKind.Hidden:
					return;
				// This is the only path that uses sourceBounds, drawing the source region in pixel
				// units through DrawImage rather than through the targets.
				case ElementKind.Direct:
					if (image != null)
					{
						this.DrawImage(image, bounds, sourceBounds, GraphicsUnit.Pixel);
					}
					return;
				case ElementKind.Screen:
				{
					if (image == null)
					{
						return;
					}
					DrawContext screenContext = null;
					if (!this.hasStartDecoration)
					{
						screenContext = this.Surface().GetContext();
					}
					else if (this.leadSegments != null && this.leadSegments.Length > 0)
					{
						screenContext = this.leadSegments[0].Element().GetContext();
					}
					if (screenContext == null)
					{
						return;
					}
					// The blend state is created and set before the context is marked Started. The
					// context opacity is not applied here.
					screenContext.SetGraphicsState(this.Document().CreateGraphicsState());
					screenContext.GraphicsState().SetBlendMode(BlendMode.Screen);
					screenContext.SetState(DrawState.Started);
					if (!this.hasStartDecoration)
					{
						this.Surface().PaintImage(bounds.Location, image, size, screenContext);
					}
					else if (this.leadSegments != null && this.leadSegments.Length > 0)
					{
						foreach (LayoutSegment segment in this.leadSegments)
						{
							segment.Element().PaintImage(bounds.Location, image, size, screenContext);
						}
					}
					if (this.fallbackRuns != null)
					{
						foreach (PageBox run in this.fallbackRuns)
						{
							run.CurrentPage().PaintImage(bounds.Location, image, size, screenContext);
						}
					}
					if (this.endCaps != null)
					{
						foreach (PageFrame cap in this.endCaps)
						{
							cap.CurrentPage().PaintImage(bounds.Location, image, size, screenContext);
						}
					}
					return;
				}
				case ElementKind.Multiply:
				{
					if (image == null)
					{
						return;
					}
					DrawContext multiplyContext = null;
					if (!this.hasStartDecoration)
					{
						multiplyContext = this.Surface().GetContext();
					}
					else if (this.leadSegments != null && this.leadSegments.Length > 0)
					{
						multiplyContext = this.leadSegments[0].Element().GetContext();
					}
					if (multiplyContext == null)
					{
						return;
					}
					// This mirrors the Screen case but uses the Multiply blend mode.
					multiplyContext.SetGraphicsState(this.Document().CreateGraphicsState());
					multiplyContext.GraphicsState().SetBlendMode(BlendMode.Multiply);
					multiplyContext.SetState(DrawState.Started);
					if (!this.hasStartDecoration)
					{
						this.Surface().PaintImage(bounds.Location, image, size, multiplyContext);
					}
					else if (this.leadSegments != null && this.leadSegments.Length > 0)
					{
						foreach (LayoutSegment segment in this.leadSegments)
						{
							segment.Element().PaintImage(bounds.Location, image, size, multiplyContext);
						}
					}
					if (this.fallbackRuns != null)
					{
						foreach (PageBox run in this.fallbackRuns)
						{
							run.CurrentPage().PaintImage(bounds.Location, image, size, multiplyContext);
						}
					}
					if (this.endCaps != null)
					{
						foreach (PageFrame cap in this.endCaps)
						{
							cap.CurrentPage().PaintImage(bounds.Location, image, size, multiplyContext);
						}
					}
					return;
				}
				case ElementKind.Background:
				{
					// With no context, both flags default to true, so the rectangle is always
					// filled.
					bool hasTransparency = this.context != null ? this.context.HasTransparency() : true;
					bool fillEnabled = this.context != null ? this.context.IsFillEnabled() : true;
					bool coversPage = false;
					// With a start decoration, the page-covering check compares against the
					// context bitmap's pixel size. Otherwise it compares against the surface page
					// size. Both sides are truncated to int, so bounds of 595.8 x 842.2 match a
					// 595 x 842 page.
					if (this.hasStartDecoration)
					{
						if (this.context != null && this.context.GetBitmap() != null)
						{
							coversPage = (int)bounds.Width == this.context.GetBitmap().PixelSize.Width && (int)bounds.Height == this.context.GetBitmap().PixelSize.Height;
						}
					}
					else
					{
						SizeF pageSize = this.Surface().Page().GetSize();
						coversPage = (int)bounds.Width == (int)pageSize.Width && (int)bounds.Height == (int)pageSize.Height;
					}
					// An opaque fill that covers the whole page is skipped when there is no
					// transparency.
					if (!hasTransparency && coversPage)
					{
						return;
					}
					if (fillEnabled)
					{
						// FillRectangles is used here instead of the target loops.
						this.FillRectangles(brush, new RectangleF[] { bounds });
					}
					return;
				}
				default:
				{
					// Without an image, only a SolidBrush produces output. Other brushes and a
					// disabled fill end the call silently.
					if (image == null)
					{
						if (!(brush is SolidBrush))
						{
							return;
						}
						bool fillEnabled = this.context != null ? this.context.IsFillEnabled() : true;
						if (!fillEnabled)
						{
							return;
						}
						DrawContext brushContext = PdfPaintWriter.CreateBrushDrawing(this, brush);
						// A brush whose graphics state has opacity 0 would paint nothing, so the
						// call ends.
						if (brushContext != null && brushContext.GraphicsState() != null && brushContext.GraphicsState().GetOpacity() == 0)
						{
							return;
						}
						if (!this.hasStartDecoration)
						{
							// Every target receives the same brush context and this painter's
							// Canvas.
							this.Surface().PaintRectangle(bounds, brushContext, this.Canvas());
						}
						else if (this.leadSegments != null && this.leadSegments.Length > 0)
						{
							foreach (LayoutSegment segment in this.leadSegments)
							{
								segment.Element().PaintRectangle(bounds, brushContext, this.Canvas());
							}
						}
						if (this.fallbackRuns != null)
						{
							foreach (PageBox run in this.fallbackRuns)
							{
								run.CurrentPage().PaintRectangle(bounds, brushContext, this.Canvas());
							}
						}
						if (this.endCaps != null)
						{
							foreach (PageFrame cap in this.endCaps)
							{
								cap.CurrentPage().PaintRectangle(bounds, brushContext, this.Canvas());
							}
						}
						return;
					}
					// The default path for an image: the context opacity is applied only when it
					// differs from 100, and the same context is then reused for every target.
					DrawContext imageContext = null;
					if (!this.hasStartDecoration)
					{
						imageContext = this.Surface().GetContext();
					}
					else if (this.leadSegments != null && this.leadSegments.Length > 0)
					{
						imageContext = this.leadSegments[0].Element().GetContext();
					}
					if (imageContext == null)
					{
						return;
					}
					imageContext.SetState(DrawState.Started);
					if (opacity != 100)
					{
						imageContext.SetGraphicsState(this.Document().CreateGraphicsState());
						imageContext.GraphicsState().SetOpacity(opacity);
					}
					if (!this.hasStartDecoration)
					{
						this.Surface().PaintImage(bounds.Location, image, size, imageContext);
					}
					else if (this.leadSegments != null && this.leadSegments.Length > 0)
					{
						foreach (LayoutSegment segment in this.leadSegments)
						{
							segment.Element().PaintImage(bounds.Location, image, size, imageContext);
						}
					}
					if (this.fallbackRuns != null)
					{
						foreach (PageBox run in this.fallbackRuns)
						{
							run.CurrentPage().PaintImage(bounds.Location, image, size, imageContext);
						}
					}
					if (this.endCaps != null)
					{
						foreach (PageFrame cap in this.endCaps)
						{
							cap.CurrentPage().PaintImage(bounds.Location, image, size, imageContext);
						}
					}
					return;
				}
			}
		}
	}
}
