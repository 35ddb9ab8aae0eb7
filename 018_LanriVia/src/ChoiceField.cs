using System;
using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
	internal class ChoiceField : IRenderable
	{
		private ICustomRenderer renderer;
		protected internal override string KindName()
		{
			return PdfDocumentControl.DecryptString("餘因噎呔哖嚒咚吒啜0", 7);
		}
		public ChoiceField(PageGraphics graphics, RectangleF bounds, ICustomRenderer renderer) : base(graphics, bounds)
		{
			int key = 11;
			if (renderer == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("ҍ;ʳ˩\u0379Ο͵Ц", key));
			}
			this.renderer = renderer;
			this.BuildEntries();
		}
		protected override void RenderChildren(DocumentContext context)
		{
		}
		protected override void Update(PdfRenderState state)
		{
			RectangleF bounds = this.ᜍ();
			if (!bounds.IsEmpty)
			{
				base.Update(state);
			}
		}
		private void BuildEntries()
		{
			this.WriteRenderer();
		}
		private void WriteRenderer()
		{
			EntryWrapper entry = new EntryWrapper(this.renderer);
			this.ᝰ(PdfDocumentControl.DecryptString("ؼԞएภᇤ⍦⡨", 7), (PdfObject)entry);
		}
	}
}
