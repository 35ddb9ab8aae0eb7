/*
 * Holds the per-renderer settings and graphics state used while metafile records are replayed, and
 * hands the enumeration a callback that routes each record to DispatchRecord on this instance.
 */
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing;

using LanriVia;

namespace LanriVia
{
    internal partial class ElementRenderer: CanvasBase
    {
        MetafileType metafileType;
        RenderContext renderContext;
        bool clipEnabled;
        bool smoothEdges;
        /// <summary>
        /// Owned by this renderer and released in Dispose, after which it is null and GetCache
        /// returns null.
        /// </summary>
        GdiState currentState = new GdiState();
        #region Constructors
        public ElementRenderer(MetafileType metafileType, RenderContext renderContext)
        {
            this.metafileType = metafileType;
            this.renderContext = renderContext;
            // When the context or its settings are null, clipping and edge smoothing stay at their
            // default of false.
            if (renderContext != null)
            {
                if (renderContext.GetSettings() != null )
                {
                    clipEnabled = renderContext.GetSettings().ClipEnabled;
                    smoothEdges = renderContext.GetSettings().SmoothEdges;
                }
            }
        }
        #endregion

        #region Public methods
        public override void Dispose()
        {
            base.Dispose();

            // The null check and reset let a repeated Dispose skip the already-released state.
            if (currentState != null)
            {
                currentState.Dispose();
                currentState = null;
            }
        }
        #endregion

        #region Private fields
        private SizeF pageSize = SizeF.Empty;
        #endregion

        private GdiState GetCache()
        {
            return currentState;
        }

        protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
        {
            // The delegate is bound to this instance, so records use this renderer's state.
            return new Graphics.EnumerateMetafileProc(DispatchRecord);
        }
    }
}
