using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace LanriVia
{
	/// <summary>
	/// A renderer that replays metafile records on a render context.
	/// </summary>
	internal partial class ShapeRenderer : RendererBase
	{
		/// <summary>
		/// The metafile type passed to the constructor.
		/// </summary>
		private MetafileType metafileType;

		/// <summary>
		/// The render context associated with this renderer.
		/// </summary>
		private IRenderContext renderContext;

		/// <summary>
		/// True if clipping is enabled by the context settings.
		/// </summary>
		private bool clipEnabled;

		/// <summary>
		/// True if images are enabled by the context settings.
		/// </summary>
		private bool isImageEnabled;

		/// <summary>
		/// Gets the current graphics state.
		/// </summary>
		private RenderContext Handle
		{
			get { return graphicsState; }
		}

		/// <summary>
		/// The current graphics state.
		/// </summary>
		private RenderContext graphicsState = new RenderContext();

		/// <summary>
		/// The page size (empty if not set).
		/// </summary>
		private System.Drawing.SizeF pageSize = System.Drawing.SizeF.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="ShapeRenderer"/> class.
		/// </summary>
		/// <param name="metafileType">Type of the meta file.</param>
		/// <param name="doc">The render context.</param>
		public ShapeRenderer(MetafileType metafileType, IRenderContext doc)
		{
			this.metafileType = metafileType;
			// The context is kept even when null; only the settings read below check for it.
			renderContext = doc;

			// Without a context or settings, clipping and images both stay false, their field
			// default.
			if (doc != null && doc.GetSettings() != null)
			{
				clipEnabled = doc.GetSettings().ClipEnabled;
				isImageEnabled = doc.GetSettings().ImageEnabled;
			}
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			if (graphicsState != null)
			{
				graphicsState.Dispose();
				// Clearing the field makes a repeated Dispose skip the release, and Handle returns
				// null from here on.
				graphicsState = null;
			}
		}

		protected override Graphics.EnumerateMetafileProc CreateMetafileProc()
		{
			// Each record enumerated from the metafile is handed to PlayRecord through this
			// delegate.
			return new Graphics.EnumerateMetafileProc(PlayRecord);
		}
	}
}
