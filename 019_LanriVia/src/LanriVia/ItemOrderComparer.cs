using System;
using System.Collections;
using DradaVexPdf;

namespace LanriVia
{
    internal class ItemOrderComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            FlowSegment first = null;
            FlowSegment second = null;
            if (x is FlowSegment)
            {
                if (y is FlowSegment)
                {
                    first = (FlowSegment)x;
                    second = (FlowSegment)y;
                }
                else
                {
                    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
                }
            }
            else
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }

            if (first.PrimaryOrder() != second.PrimaryOrder())
            {
                return Math.Sign(first.PrimaryOrder() - second.PrimaryOrder());
            }

            if (first is TabSegment)
            {
                return first == second ? 0 : -1;
            }
            if (second is TabSegment)
            {
                return 1;
            }

            if (first.SecondaryOrder() == second.SecondaryOrder())
            {
                return first == second ? 0 : -1;
            }
            return Math.Sign(-(first.SecondaryOrder() - second.SecondaryOrder()));
        }
    }
}
