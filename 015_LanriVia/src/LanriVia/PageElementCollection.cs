/*
 * Defines a RepeatingSection subclass that holds a canvas element list and an integer position,
 * and adds both as entries when AddItems runs, after the base items. Create builds a preset
 * instance by setting the header, canvas, position and content in that order. SetPosition throws
 * for any value that fails IsValidPosition.
 */
using System;
namespace LanriVia
{
    /////////////////////////////////////////////////////////////////////////////
    internal class PageElementCollection : RepeatingSection
    {
        private static readonly int rowCount = 0;
        private ElementList canvas;
        private int position;

        public PageElementCollection()
        {
        }

        public ElementList GetCanvas()
        {
            return canvas;
        }

        public void SetCanvas(ElementList value)
        {
            // Compares references, so assigning the same list instance changes nothing, while a
            // different list with equal contents still replaces it.
            if ((object)canvas != (object)value)
            {
                canvas = value;
            }
        }

        public int GetPosition()
        {
            return position;
        }

        public void SetPosition(int value)
        {
            // The check runs before assignment, so a rejected value leaves the previous position
            // unchanged.
            if (!IsValidPosition(value))
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }

            if (position != value)
            {
                position = value;
            }
        }

        protected override int ComputeRowCount()
        {
            // Always zero, because rowCount is a static readonly field initialized to 0 and never
            // reassigned.
            return rowCount;
        }

        protected override void AddItems()
        {
            // Base items are added first, so the canvas and position entries follow them.
            base.AddItems();

            if (!jt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)))
            {
                TextElement v_key = new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
                Add(v_key, (IPdfObject)GetCanvas());
            }

            if (!jt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)))
            {
                // The int position is widened to long for IntegerElement.
                IntegerElement v_position = new IntegerElement((long)GetPosition());
                Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), v_position);
            }
        }

        public static PageElementCollection Create()
        {
            PageElementCollection  v_new_id_0;

            v_new_id_0 = new PageElementCollection();

            v_new_id_0.SetHeader(new ElementList(
                new int[] {
                    0,
                    1
                }
            ));

            v_new_id_0.SetCanvas(new ElementList(
                new int[] {
                    2
                }
            ));

            // 8 passes validation: 8 & 47 is 8, which is greater than zero.
            v_new_id_0.SetPosition(8);

            v_new_id_0.SetContent(new ElementList(
                new int[] {
                    0,
                    1,
                    0,
                    1,
                    0,
                    1
                }
            ));
            return v_new_id_0;
        }

        private bool IsValidPosition(int value)
        {            
            // Valid when the value shares at least one bit with 47; for example 16 & 47 is 0, so
            // 16 is rejected, and -1 & 47 is 47, so -1 is accepted.
            bool v_id_0 = ((value & 47) > (0));            

            return (v_id_0);
        }
        
        
    } // end PageElementCollection

    ///////////////////////////////////////////////////////////////////////////////
}
