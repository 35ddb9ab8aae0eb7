/*
 * Models one radio button in an ElementGroup, with a square box and styling read from the group's
 * current state. DrawCircle works out a dot radius and either draws bevelled grey rings or a
 * filled, bordered circle. It then draws the dot on the group's source, or on the appearance state
 * named after the group when the group isn't ready. Before the object is written,
 * AddAppearanceState records an entry whose value depends on Checked, so Checked drives both the
 * dot and that entry.
 */
#pragma warning disable 1591

using System;

namespace LanriVia
{
    internal class RadioButtonWidget : RepeatingCanvas6, GroupItem
    {
        private string _groupName;
        private ElementGroup _group;
        private bool _isChecked;

        /// <summary>
        /// Keeps the origin and uses the shorter side for both sides: a 20 by 12 rect at (3, 4)
        /// becomes 12 by 12 at (3, 4).
        /// </summary>
        private static System.Drawing.RectangleF FixSizeToSquare(System.Drawing.RectangleF rect)
        {
            float side = Math.Min(rect.Width, rect.Height);
            return new System.Drawing.RectangleF(rect.X, rect.Y, side, side);
        }

        public bool Checked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
            }
        }

        public string GroupName
        {
            get
            {
                return _groupName;
            }
        }

        public System.Drawing.RectangleF Bounds2
        {
            get
            {
                return Bounds;
            }
            set
            {
                Bounds = value;
            }
        }

        private ElementGroup Group
        {
            get
            {
                return _group;
            }
        }

        private ElementBase GroupState
        {
            get
            {
                return _group.GetCurrentState();
            }
        }

        /// <summary>
        /// The rect is squared before the base constructor sees it, so Bounds is square from the
        /// start.
        /// </summary>
        public RadioButtonWidget(AnnotationParent parent, ElementGroup group, System.Drawing.RectangleF rect, string groupName)
            : base(parent, group, FixSizeToSquare(rect))
        {
            _groupName = groupName;
            _group = group;
        }

        public override void WriteObject(FilteredStreamWriter writer)
        {
            // The state entry must be added before the base write so that it ends up in the
            // written object.
            AddAppearanceState();
            base.WriteObject(writer);
        }

        public override ElementKind GetDefaultKind()
        {
            return ElementKind.Widget;
        }

        internal void DrawCircle()
        {
            float deltaX;
            System.Drawing.RectangleF rect = Bounds;

            float side = Math.Min(rect.Width, Bounds.Height);

            // delta is half the side less half a unit: a 12-unit side gives 5.5, the radius of the
            // circle; the dot later uses half of that, 2.75.
            deltaX = side / 2f - 0.5f;

            DrawCircleButtons(deltaX, GroupState.GetBorderStyle() == BorderStyleKind.Beveled);
        }

        private void DrawCircleButtons(float delta, bool beveled)
        {
            System.Drawing.RectangleF rect;
            BezierDrawer drawer;
            RenderContext context;
            PdfColor2 color;
            bool groupReady;

            rect = Bounds;
            drawer = Source.GetDrawer();

            if (beveled)
            {
                DrawCircleState(drawer, rect);
            }
            else
            {
                DrawCircleUnderLine(drawer, delta, rect);
            }

            // The same test is repeated below to decide both the target drawer and whether the
            // dot's center is offset by the box origin.
            if (Group.IsReady())
            {
                drawer = Source.GetDrawer();
            }
            else
            {
                drawer = (Content as IFontProvider).GetAppearanceStates().GetState(CreateName(_groupName)).GetDrawer();
            }

            context = drawer.CreatePageOptions();
            context.SetDrawFlags(DrawFlags.Normal);

            if (GroupState.GetForeColor().IsEmpty())
            {
                color = PdfColor2.FromColor(System.Drawing.Color.Black);
            }
            else
            {
                color = GroupState.GetForeColor();
            }
            context.SetFillColor(color);
            context.SetStrokeColor(color);
            context.SetLineWidth(0.5f);

            groupReady = Group.IsReady();
            // When the group isn't ready the dot is always drawn, since it goes into the
            // checked-state appearance; otherwise it is drawn only for a checked button.
            if (!groupReady || Checked)
            {
                drawer.DrawStringAtPointStyled(ComputeCenterPoint(rect, groupReady), delta / 2f, context);
            }
        }

        /// <summary>
        /// Draws two rings: the outer one 0.5 inside the bounds and the inner one 1 inside, with a
        /// filled circle between them whose fill falls back to white when the back color is empty.
        /// </summary>
        private void DrawCircleState(BezierDrawer drawer, System.Drawing.RectangleF rect)
        {
            RenderContext context;
            System.Drawing.RectangleF rect2;

            context = drawer.CreatePageOptions();
            context.SetFillColor(GroupState.GetBackColor());
            if (context.GetFillColor().IsEmpty())
            {
                context.SetFillColor(PdfColor2.FromColor(System.Drawing.Color.White));
            }
            context.SetStrokeColor(PdfColor2.Empty());
            context.SetDrawFlags(DrawFlags.Normal);

            rect2 = DeflateWidthHeight(rect, 0.5f);
            DrawEllipse(drawer, rect2, System.Drawing.Color.Gray, System.Drawing.Color.LightGray);

            rect = DeflateWidthHeight(rect2, 0.5f);
            drawer.DrawStringXyStyledInRect(rect.X + (rect.Width / 2f), rect.Y + (rect.Width / 2f), rect.Width / 2f, context, System.Drawing.RectangleF.Empty);
            DrawEllipse(drawer, rect, System.Drawing.Color.DimGray, System.Drawing.Color.DarkGray);
        }

        /// <summary>
        /// Strokes the outline twice with no fill and a 0.5 width, first with angles 45 and 180 in
        /// topColor, then 45 and -180 in bottomColor, giving a two-tone ring.
        /// </summary>
        private void DrawEllipse(BezierDrawer drawer, System.Drawing.RectangleF rect, System.Drawing.Color topColor, System.Drawing.Color bottomColor)
        {
            RenderContext context;

            context = drawer.CreatePageOptions();
            context.SetFillColor(PdfColor2.Empty());

            context.SetLineWidth(0.5f);

            context.SetStrokeColor(PdfColor2.FromColor(topColor));
            drawer.DrawTextRectangle(rect, 45f, 180f, context);

            context.SetStrokeColor(PdfColor2.FromColor(bottomColor));
            drawer.DrawTextRectangle(rect, 45f, -180f, context);
        }

        /// <summary>
        /// Shrinks every side by margin: (0, 0, 12, 12) with 0.5 becomes (0.5, 0.5, 11, 11); a side
        /// below twice the margin turns negative.
        /// </summary>
        private System.Drawing.RectangleF DeflateWidthHeight(System.Drawing.RectangleF rect, float margin)
        {
            System.Drawing.RectangleF result;

            result = rect;
            result.X += margin;
            result.Y += margin;
            result.Width -= 2 * margin;
            result.Height -= 2 * margin;
            return result;
        }

        private void DrawCircleUnderLine(BezierDrawer drawer, float delta, System.Drawing.RectangleF rect)
        {
            RenderContext context;

            context = drawer.CreatePageOptions();
            context.SetDrawFlags(DrawFlags.Normal);
            context.SetFillColor(GroupState.GetBackColor());
            context.SetLineWidth(0.5f);

            // The None style sets an empty stroke, and the check below then turns any empty
            // stroke, border color included, into black.
            if (GroupState.GetBorderStyle() == BorderStyleKind.None)
            {
                context.SetStrokeColor(PdfColor2.Empty());
            }
            else
            {
                context.SetStrokeColor(GroupState.GetBorderColor());
            }

            if (context.GetStrokeColor().IsEmpty())
            {
                context.SetStrokeColor(PdfColor2.FromColor(System.Drawing.Color.Black));
            }

            drawer.DrawStringAtPointInRect(ComputeCenterPoint(rect, true), delta, context, rect);
        }

        private void AddAppearanceState()
        {
            TextElement key;
            TextElement value;

            // The key and the unchecked value come from the same decoded text; a checked button
            // writes the group name as the value instead.
            key = CreateName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            if (_isChecked)
            {
                value = CreateName(_groupName);
            }
            else
            {
                value = CreateName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            }
            Add(key, value);
        }

        private System.Drawing.PointF ComputeCenterPoint(System.Drawing.RectangleF rect, bool useOffset)
        {
            float radius, x0, y0;
            System.Drawing.RectangleF r0;

            // The radius comes from the widget's own Bounds, not from rect: for Bounds (10, 20,
            // 12, 12) the result is (16, 26) with the offset and (6, 6) without it.
            radius = Math.Min(Bounds.Height, Bounds.Width) / 2f;

            r0 = FixSizeToSquare(rect);
            x0 = r0.X;
            y0 = r0.Y;

            if (!useOffset)
            {
                x0 = 0f;
                y0 = 0f;
            }

            return new System.Drawing.PointF(radius + x0, radius + y0);
        }
    }
}
