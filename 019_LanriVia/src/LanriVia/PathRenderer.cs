using System.Drawing;
using System.Drawing.Imaging;

namespace LanriVia
{
	internal partial class PathRenderer : GraphicsCallbackBase
	{
		private MetafileType metafileType;

		private RenderContext renderContext;

		private bool contextSettingA;

		private bool contextSettingB;

		private CanvasState CurrentState
		{
			get
			{
				return this.canvasState;
			}
		}

		private CanvasState canvasState = new CanvasState();

		private SizeF cachedSize = SizeF.Empty;

		public PathRenderer(MetafileType metafileType, RenderContext renderContext)
		{
			this.metafileType = metafileType;
			this.renderContext = renderContext;
			// Both settings stay false when the context or its ᠫ() result is null.
			if (renderContext != null && renderContext.ᠫ() != null)
			{
				this.contextSettingA = renderContext.ᠫ().ᜂ;
				this.contextSettingB = renderContext.ᠫ().ᜃ;
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			// The field is nulled after release, so a repeated Dispose call skips this block.
			if (this.canvasState != null)
			{
				this.canvasState.Dispose();
				this.canvasState = null;
			}
		}

		protected override Graphics.EnumerateMetafileProc CreateMetafileProc()
		{
			// Each enumerated metafile record is handed to PlayRecord.
			return new Graphics.EnumerateMetafileProc(this.PlayRecord);
		}
	}
}
