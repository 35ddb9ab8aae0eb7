/*
 * Models a radio-button group as a canvas element whose children are RadioButtonWidget objects,
 * and tracks which child is checked in selectedIndex. Buttons are added through AddElement or
 * CreateElement, and the first one added becomes checked. SelectElement moves the checked flag and
 * updates the index, and SelectByName and SelectItem both end in a call to it. BuildEntries writes
 * a name entry, the checked child's GroupName and a list of references to every child. Drawing
 * hands off to each child's DrawCircle, and AttachLayer registers LoadElement as a context
 * callback that DetachLayer removes again.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace LanriVia
{
    /// <summary>
    /// Group of radio buttons with one selected button
    /// </summary>
    internal class ElementGroup : CanvasElement, RadioButtonsGroupImpl, NativeFormField
    {
        /// <summary>
        /// Index into GetChildren() of the checked button; CreateElement sets it to 0 for the first
        /// button, and afterwards only SelectElement changes it.
        /// </summary>
        private int selectedIndex;

        /// <summary>
        /// Gets the button with the specified group name
        /// </summary>
        public GroupItem this[string name]
        {
            get
            {
                // Linear search in child order, so when group names repeat the first matching
                // button is returned; null is returned when nothing matches.
                for (int i = 0; i < GetChildren().Count; i++)
                {
                    GroupItem item = GetChildren()[i] as GroupItem;
                    if (item.GroupName == name)
                    {
                        return item;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the button at the specified index
        /// </summary>
        public GroupItem this[int index]
        {
            get
            {
                // Both bounds are checked before the list access, so an out-of-range index raises
                // this exception rather than the list's own.
                if (index >= GetChildren().Count || index < 0)
                {
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
                }

                return GetChildren()[index] as GroupItem;
            }
        }

        public int ItemCount()
        {
            return GetChildren().Count;
        }

        protected internal override string GetHeaderText()
        {
            return DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ElementGroup(AnnotationParent parent)
            : base(parent, RectangleF.Empty)
        {
            // The flags are changed in two calls, so the second call reads the result of the
            // first: Radio and NoToggleToOff end up set and PushButton cleared.
            this.SetFlags((this.GetFlags() | (ElementFlags.NoToggleToOff | ElementFlags.Radio)));
            this.SetFlags((this.GetFlags() & (~ElementFlags.PushButton)));
        }

        protected override void BuildEntries()
        {
            // Entries are written in this order: name, selected value, child references.
            // AddSelectedValue indexes the children with selectedIndex, so building entries needs
            // at least one button in the group.
            PutEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), CreateName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)));
            AddSelectedValue();
            AddChildReferences();
        }

        /// <summary>
        /// Draws all buttons of the group
        /// </summary>
        protected override void DrawWith(PdfContext context)
        {
            // Each child is cast to RadioButtonWidget, which is the type CreateElement adds.
            foreach (object child in GetChildren())
            {
                ((RadioButtonWidget)child).DrawCircle();
            }
        }

        public override void AttachLayer(PdfContext context)
        {
            context.AddCallback(new ElementCallback(this.LoadElement));
        }

        public override void DetachLayer(PdfContext context)
        {
            // A fresh delegate is passed here, but .NET delegates with the same target and method
            // compare equal, so it matches the one registered in AttachLayer.
            context.RemoveCallback(new ElementCallback(this.LoadElement));
            foreach (object child in GetChildren())
            {
                ((RadioButtonWidget)child).Attach();
            }
        }

        /// <summary>
        /// Left empty; the group is built with RectangleF.Empty bounds in the constructor.
        /// </summary>
        protected override void AddBoundsToCursor(RepeatingCanvas6 cursor)
        {
        }

        /// <summary>
        /// Adds a radio button to the group
        /// </summary>
        public GroupItem AddElement(RectangleF bounds, string text)
        {
            // Null text is rejected here, and the button is then created on the canvas from
            // GetCanvas().
            if (text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
            }

            return CreateElement(bounds, text, GetCanvas());
        }

        /// <summary>
        /// Adds a radio button to the group; the first button becomes the selected one
        /// </summary>
        public GroupItem CreateElement(RectangleF bounds, string text, AnnotationParent parent)
        {
            if (text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }

            if (parent == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }

            RadioButtonWidget button = new RadioButtonWidget(parent, this, bounds, text);

            // Example: when the group has no children, the new button is checked and selectedIndex
            // becomes 0; buttons added later stay unchecked until selected.
            if (GetChildren().Count < 1)
            {
                selectedIndex = 0;
                button.Checked = true;
            }

            GetChildren().Add(button);
            return button;
        }

        /// <summary>
        /// Selects the button at the specified index
        /// </summary>
        public void SelectElement(int index)
        {
            if (index < 0)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            }

            if (index >= GetChildren().Count)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            }

            // Selecting the current index changes nothing. Otherwise the new button is checked,
            // then the old one is unchecked, and the index is updated last, because the old button
            // is looked up by selectedIndex. Example: selectedIndex 0 and SelectElement(2) checks
            // child 2, unchecks child 0 and sets selectedIndex to 2.
            if (index != selectedIndex)
            {
                (GetChildren()[index] as RadioButtonWidget).Checked = true;
                (GetChildren()[selectedIndex] as RadioButtonWidget).Checked = false;
                selectedIndex = index;
            }
        }

        /// <summary>
        /// Selects the button with the specified group name
        /// </summary>
        public void SelectByName(string name)
        {
            bool found = false;
            int i = 0;
            // i is declared outside the loop so that after the break it still holds the matching
            // index; when no name matches, the method returns without selecting anything or
            // throwing.
            for (; i < GetChildren().Count; i++)
            {
                if ((GetChildren()[i] as RadioButtonWidget).GroupName == name)
                {
                    found = true;
                    break;
                }
            }

            if (found)
            {
                SelectElement(i);
            }
        }

        /// <summary>
        /// Selects the specified button
        /// </summary>
        public void SelectItem(GroupItem item)
        {
            if (item == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            }

            // Items that are not in this group are rejected here, so the IndexOf call below finds
            // a real position.
            if (!GetChildren().Contains(item as IPdfObject))
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            }

            SelectElement(GetChildren().IndexOf(item as IPdfObject));
        }

        /// <summary>
        /// Adds the references of all buttons
        /// </summary>
        private void AddChildReferences()
        {
            ElementList Add_Text = new ElementList();
            // One ContentElement per child, in child order, each wrapping the child as an
            // IPdfObject.
            for (int i = 0; i < GetChildren().Count; i++)
            {
                ContentElement rep = new ContentElement(GetChildren()[i] as IPdfObject);
                Add_Text.Add(rep);
            }

            Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), Add_Text);
        }

        /// <summary>
        /// Writes the name of the selected button
        /// </summary>
        private void AddSelectedValue()
        {
            // The value is a name built from the GroupName of the child at selectedIndex.
            SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), CreateName((GetChildren()[this.selectedIndex] as RadioButtonWidget).GroupName));
            SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), CreateName((GetChildren()[this.selectedIndex] as RadioButtonWidget).GroupName));
        }
    }
}
