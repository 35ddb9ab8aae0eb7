using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace LanriVia
{
	internal partial class TextLayoutEngine : LayoutBase, IImageLayout
	{
		public ElementBox LayoutImages(PointF location, SizeF size, Image image, Image mask, DrawContext context)
		{
			if (image == null)
				throw new Exception("at least one template must be passed");
			if (mask == null)
				throw new Exception("at least one template must be passed");

			return LayoutImagesInRect(location, size, image, mask, context, RectangleF.Empty);
		}

		public ElementBox LayoutImagesInRect(PointF location, SizeF size, Image image, Image mask, DrawContext context, RectangleF clip)
		{
			if(image == null)
				throw new Exception("at least one template must be passed");
			if(mask == null)
				throw new Exception("at least one template must be passed");

			Image image1 = image.Clone() as Image;
			Image image2 = mask.Clone() as Image;
			ElementBox base_Font = ImageFactory.FromImage(image1);
			ElementBox base_Font2 = ImageFactory.FromImage(image2);
			return LayoutElementsInRect(location, size, base_Font, base_Font2, context, clip);
		}


		public ElementBox LayoutElements(PointF location, SizeF size, ElementBox image, ElementBox mask, DrawContext context)
		{
			if (image == null)
				throw new Exception("at least one template must be passed");
			if (mask == null)
				throw new Exception("at least one template must be passed");

			return LayoutElementsInRect(location, size, image, mask, context, RectangleF.Empty);
		}


		public ElementBox LayoutElementsInRect(PointF location, SizeF size, ElementBox image, ElementBox mask, DrawContext context, RectangleF clip)
		{
			if (image == null)
			{
				throw new Exception("at least one template must be passed");
			}
			if (mask == null)
			{
				throw new Exception("at least one template must be passed");
			}
			if (image.ᦹ())
			{
				return null;
			}
			bool allowBreak = context != null && context.ᥩ();
			float available = this.ᢡ(location.Y, context);
			LayoutBase current = this;
			DocumentSettings settings = this.contentSource;
			bool forceNewPage = context != null && context.asf() != null && context.asf().ᜋ;
			float offset = 0f;
			float totalHeight = size.Height > 0f
				? size.Height
				: PdfNumberFormatter.ᜀ((float)image.ᦸ(), LayoutMode.ᜅ, this.aly());
			bool paginate = true;
			if (context != null)
			{
				paginate = context.atb();
				if (context.atd())
				{
					paginate = false;
				}
			}
			int count = resources.ᜱ().Count;
			if ((object)settings is PageGraphics)
			{
				PageSlot slot = new PageSlot(false, resources.ᜱ().ayd((object)settings as PageGraphics), resources);
				if (context != null && context.ash() != null)
				{
					context.ash().ᜄ(slot);
				}
				if (slot.Selected())
				{
					int index = count;
					while (index < resources.ᜱ().Count)
					{
						resources.ᜱ().aye(resources.ᜱ().axs(index));
					}
					return null;
				}
			}
			int pageIndex = -1;
			RectangleF bounds = RectangleF.Empty;
			bool first = true;
			while (offset < totalHeight)
			{
				TextLayoutEngine engine = current as TextLayoutEngine;
				float sliceHeight = Math.Min(available, totalHeight - offset);
				RectangleF sliceBounds = new RectangleF(first ? location : new PointF(location.X, 0f), new SizeF(size.Width, sliceHeight));
				if (context != null && context.atf() && !context.atd())
				{
					clip = sliceBounds;
				}
				bounds = sliceBounds;
				if ((object)settings is PageGraphics)
				{
					pageIndex = resources.ᜱ().ayd((object)settings as PageGraphics);
				}
				if (context != null)
				{
					context.ata(bounds);
					context.asy(pageIndex);
				}
				ElementLayout layout = new ElementLayout(pageIndex, bounds, -1, resources);
				if (context != null && context.ash() != null)
				{
					context.ash().ᜄ(layout);
				}
				engine.ProcessLayout(location, size, image, mask, context, clip);
				BreakRecord breakRecord = new BreakRecord(pageIndex, bounds, -1, resources);
				if (context != null && context.ash() != null)
				{
					context.ash().ᜄ(breakRecord);
				}
				if (!paginate || !((object)this.contentSource is PageGraphics))
				{
					return image;
				}
				offset += available;
				if (!allowBreak || !(offset < totalHeight))
				{
					return image;
				}
				bool newPage = false;
				count = resources.ᜱ().Count;
				if ((object)settings is PageGraphics)
				{
					int nextIndex = resources.ᜱ().ayd((object)settings as PageGraphics) + 1;
					newPage = forceNewPage || nextIndex > count - 1;
				}
				settings = this.ᜅ(settings, forceNewPage);
				int settingsIndex = (object)settings is PageGraphics
					? resources.ᜱ().ayd((object)settings as PageGraphics)
					: -1;
				PageSlot nextSlot = new PageSlot(newPage, settingsIndex, resources);
				if (context != null && context.ash() != null)
				{
					context.ash().ᜄ(nextSlot);
				}
				if (nextSlot.Selected())
				{
					int index = Math.Max(settingsIndex, count);
					while (index < resources.ᜱ().Count)
					{
						resources.ᜱ().aye(resources.ᜱ().axs(index));
					}
					return null;
				}
				location.Y = -offset;
				available = settings.acd().ᢡ(0f, context);
				current = settings.acd();
				first = false;
			}
			return image;
		}

		public ElementBox ProcessLayout(PointF location, SizeF size, ElementBox image, ElementBox mask, DrawContext context, RectangleF clip)
		{
			if (image == null)
			{
				throw new Exception("at least one template must be passed");
			}
			if (mask == null)
			{
				throw new Exception("at least one template must be passed");
			}
			if (RenderBlockPair(location, size, image, mask, context, clip))
			{
				return null;
			}
			PdfImage colTempate = image as PdfImage;
			PdfImage bot = mask as PdfImage;

			ImageData structure = colTempate.ᡟ();
			ImageData structure2 = bot.ᡟ();
			structure.ᝮ(false);
			structure2.ᝮ(false);

			if (ChildEntry.ᜅ(structure.ᡢ(), (ChildEntry)null))
			{
				colTempate = resources.ajg().ᧈ(colTempate) as PdfImage;
			}

			if (ChildEntry.ᜅ(structure2.ᡢ(), (ChildEntry)null))
			{
				bot = resources.ajg().ᧈ(bot) as PdfImage;
			}

			structure = colTempate.ᡟ();
			location = this.ᜈ(location);
			size = this.ᜅ(size);
			structure2 = bot.ᡟ();
			ChildEntry mustBeFalse = new ChildEntry("MustBeFalse");
			structure.Add(mustBeFalse, new EntryWrapper(structure2));
			structure.ᝮ(structure.ᡠ());

			if (context != null)
			{
				structure.ᝮ(context.ᥳ());
			}

			structure2.ᝮ(structure2.ᡠ());
			structure2.ᝰ(true);
			structure2.ᝮ(ColorKind.ᜂ);

			if ((context != null && context.ath()) || (amf() && amh()))
			{
				structure.ᧂ(this.resources);
				structure2.ᧂ(this.resources);
			}

			if (context == null)
			{
				context = this.ᢥ();
			}

			this.WriteElementBounds(context, clip);

			if (size.Width <= 0.0f)
			{
				size.Width = PdfNumberFormatter.ᜀ((float)image.ᦷ(), LayoutMode.ᜅ, LayoutMode.ᜆ);
			}

			if (size.Height <= 0.0f)
			{
				size.Height = PdfNumberFormatter.ᜀ((float)image.ᦸ(), LayoutMode.ᜅ, LayoutMode.ᜆ);
			}

			location = this.ᜅ(location);
			location.Y -= size.Height;

			PdfPathBuilder val = new PdfPathBuilder();
			val.ᜇ(location.X, location.Y);
			val.ᜈ(size.Width, size.Height);

			this.WriteText(val);
			this.ᜅ(structure.ᡢ());
			this.ProcessElement(context);
			this.anp();

			this.contentSource.abw().ᝮ(colTempate);
			
			return structure;
		}

		public ElementBox LayoutImagesClipped(PointF location, SizeF size, Image image, Image mask, DrawContext context, RectangleF clip, bool clipped)
		{
			if (image == null)
			{
				throw new Exception("at least one template must be passed");
			}
			if (mask == null)
			{
				throw new Exception("at least one template must be passed");
			}
			Image image1 = image.Clone() as Image;
			Image image2 = mask.Clone() as Image;
			ElementBox base_Font = ImageFactory.FromImage(image1);
			ElementBox base_Font2 = ImageFactory.FromImage(image2);
			return this.ᢓ(location, size, base_Font, base_Font2, context, clip, clipped);
		}
	}
}
