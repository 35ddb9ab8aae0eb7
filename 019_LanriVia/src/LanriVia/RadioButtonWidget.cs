using System;
using System.Drawing;

namespace LanriVia
{
    /// <summary>
    /// The widget of a radio button belonging to a PDF form radio buttons group.
    /// </summary>
    internal class RadioButtonWidget : RepeatingCanvas8, FormRadioButtonImpl
	{
		private string fieldName;
		private ElementCollection2 group;
		private bool isChecked;
		#region Public methods

		/// <summary>
		/// Constructs a new RadioButtonWidget.
		/// </summary>
		/// <param name="owner">The canvas context this widget belongs to.</param>
		/// <param name="group">The radio buttons group this widget belongs to.</param>
		/// <param name="rect">A System.Drawing.RectangleF structure that specifies the widget location and size; it is made square.</param>
		/// <param name="fieldName">The field name.</param>
		public RadioButtonWidget(CanvasContext owner, ElementCollection2 group, RectangleF rect, string fieldName)
			: base (owner, (IPdfElement)group, fromCenterOfSquare(rect))
		{
			this.fieldName = fieldName;
            this.group = group;
		}

        private static RectangleF fromCenterOfSquare(RectangleF rect)
        {
            float w = Math.Min(rect.Width, rect.Height);
            
            return new RectangleF(rect.X, rect.Y, w, w);
        }

        public bool Checked
        {
            get
            {
                return isChecked;
            }
            set
            {
                isChecked = value;
            }
        }

        public string FieldName
        {
            get
            {
                return fieldName;
            }
        }

        /// <summary>
        /// Gets or sets the location and size of the widget.
        /// </summary>
        public new RectangleF Bounds
        {
            get
            {
                return base.Bounds();
            }
            set
            {
                SetBounds(value);
            }
        }

        #endregion

        #region Internal properties/fields

        private ElementCollection2 Group
        {
            get
            {
                return group;
            }
        }

        private ElementStyle Style
        {
            get
            {
                return group.Style;
            }
        }

        #endregion

        #region Public overrides

        /// <summary>
        /// Writes the appearance state and then the widget itself.
        /// </summary>
        /// <param name="writer">The PDF stream writer.</param>
        public override void Serialize(PdfStreamWriter writer)
        {
            WriteAppearanceState();
            base.Serialize(writer);
        }

        /// <summary>
        /// Overridden. Gets the annotation kind of the widget.
        /// </summary>
        public override AnnotationKind Placement()
		{
			return AnnotationKind.Widget;
		}

		string FormRadioButtonImpl.GetName()
		{
			return FieldName;
		}

		bool FormRadioButtonImpl.GetChecked()
		{
			return Checked;
		}

		RectangleF FormRadioButtonImpl.GetBoundingRectangle()
		{
			return Bounds;
		}

		void FormRadioButtonImpl.SetBoundingRectangle(RectangleF value)
		{
			Bounds = value;
		}

        #endregion

        #region Drawing

        internal void PaintCircle()
        {
            float margin = Math.Min(base.Bounds().Width, base.Bounds().Height) / 2f - 0.5f;
            DrawWidget(margin, Style.GetFont() == InternalBorderStyle.Inset);
        }

        private void DrawWidget(float radius, bool inset)
        {
            RectangleF rect = base.Bounds();
            CanvasContent canvas = Owner().GetPainter();

            // draw border
            if (inset)
                DrawInsetBorder(canvas, rect);
            else
                DrawFlatBorder(canvas, radius, rect);

            // draw check mark
            if (Group.IsAbsolute)
                canvas = Owner().GetPainter();
            else
                canvas = (((RepeatingCanvas3)Content()).Elements().GetItem(MakeKey(fieldName)) as RepeatingCanvas).Layout();

            RenderContext context = canvas.CreateDefaultOptions();
            context.SetStroke(RenderMode.FillAndStroke);
            PdfColor2 foreColor = Style.GetStrokeBrush();
            PdfColor2 markColor = foreColor.IsEmpty ? PdfColor2.FromColor(Color.Black) : Style.GetStrokeBrush();
            context.SetShadow(markColor);
            context.SetGlow(markColor);
            context.SetZoom(0.5f);

            bool flattened = Group.IsAbsolute;
            if (flattened || Checked)
                canvas.DrawCircleAt(GetCenter(rect, flattened), radius / 2f, context);
        }

        private void DrawInsetBorder(CanvasContent canvas, RectangleF rect)
        {
            RenderContext context = canvas.CreateDefaultOptions();
            context.SetShadow(Style.GetFillBrush());
            PdfColor2 backColor = context.GetShadow();
            if (backColor.IsEmpty)
                context.SetShadow(PdfColor2.FromColor(Color.White));

            context.SetGlow(PdfColor2.Empty);
            context.SetStroke(RenderMode.FillAndStroke);

            RectangleF outer = Deflate(rect, 0.5f);
            DrawBevel(canvas, outer, Color.Gray, Color.LightGray);

            RectangleF inner = Deflate(outer, 0.5f);
            canvas.StrokeCircleClipped(inner.X + inner.Width / 2f, inner.Y + inner.Width / 2f, inner.Width / 2f, context, RectangleF.Empty);
            DrawBevel(canvas, inner, Color.DimGray, Color.DarkGray);
        }

        private void DrawBevel(CanvasContent canvas, RectangleF rect, Color upperColor, Color lowerColor)
        {
            RenderContext context = canvas.CreateDefaultOptions();
            context.SetShadow(PdfColor2.Empty);
            context.SetZoom(0.5f);

            context.SetGlow(PdfColor2.FromColor(upperColor));
            canvas.LayoutAndDrawLines(rect, 45f, 180f, context, RectangleF.Empty);

            context.SetGlow(PdfColor2.FromColor(lowerColor));
            canvas.LayoutAndDrawLines(rect, 45f, -180f, context, RectangleF.Empty);
        }

        private RectangleF Deflate(RectangleF rect, float amount)
        {
            RectangleF result = rect;
            result.X += amount;
            result.Y += amount;
            result.Width -= amount + amount;
            result.Height -= amount + amount;
            return result;
        }

        private void DrawFlatBorder(CanvasContent canvas, float radius, RectangleF rect)
        {
            RenderContext context = canvas.CreateDefaultOptions();
            context.SetStroke(RenderMode.FillAndStroke);
            context.SetShadow(Style.GetFillBrush());
            context.SetZoom(0.5f);

            context.SetGlow(Style.GetFont() == InternalBorderStyle.Underline ? PdfColor2.Empty : Style.GetShadowBrush());
            PdfColor2 strokeColor = context.GetGlow();
            if (strokeColor.IsEmpty)
                context.SetGlow(PdfColor2.FromColor(Color.Black));

            canvas.DrawCircleClipped(GetCenter(rect, true), radius, context, rect);
        }

        /// <summary>
        /// Takes the widget off its page when its group leaves the document.
        /// </summary>
        internal void ResetState()
        {
            RemoveFromOwner();
        }

        private void WriteAppearanceState()
        {
            TextValue key = MakeKey("");
            TextValue state = isChecked ? MakeKey(fieldName) : MakeKey("");
            Add(key, (IPdfElement)state);
        }

        private PointF GetCenter(RectangleF rect, bool absolute)
        {
            float radius = Math.Min(base.Bounds().Height, base.Bounds().Width) / 2f;
            RectangleF square = fromCenterOfSquare(rect);
            float x = square.X;
            float y = square.Y;

            if (!absolute)
            {
                x = 0f;
                y = 0f;
            }

            return new PointF(radius + x, radius + y);
        }

        #endregion
	}
}
