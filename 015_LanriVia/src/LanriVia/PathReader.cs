/*
 * Builds a three-level cursor over numbers. A PathReader picks one SequenceGroup from Streams by
 * Index, a SequenceGroup picks one NumberSequence by its own index, and a NumberSequence yields
 * its doubles one at a time through ReadNext. ReadSegment walks the first two levels, and callers
 * then read values from the sequence it returns. A group starts before its first sequence, so
 * Advance must be called before GetCurrent or ReadSegment. CanvasItem is a separate record of
 * text, name, bounds, link fields and attributes, plus two child lists.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;

using System.Collections;
using System.Collections.Specialized;


namespace LanriVia
{
    internal class PathReader
    {
        public bool Visible = true;
        public bool IsClosed;
        public bool IsFilled;
        public bool IsSmooth;
        public Size Dimensions = Size.Empty;
        public int Index;
        public bool Enabled = true;
        public bool Printable = true;
        public SequenceGroup[] Streams;
        public bool Dashed;
        public bool Stroked;
        public bool Reversed;

        /// <summary>
        /// Only the upper bound is checked; a null Streams or a negative Index fails on the array
        /// access instead.
        /// </summary>
        public SequenceGroup CurrentStream()
        {
            if (this.Index >= this.Streams.Length)
                throw new Exception("Index out of bounds in text runs array.");

            return this.Streams[this.Index];
        }

        /// <summary>
        /// Returns the sequence rather than a number, and throws if the current group has not been
        /// advanced yet.
        /// </summary>
        public NumberSequence ReadSegment()
        {
            return this.CurrentStream().GetCurrent();
        }
    }

    internal class NumberSequence
    {
        public double[] values;
        public int position;

        public NumberSequence(double[] values)
        {
            this.values = values;
        }

        /// <summary>
        /// Example: for values {1.5, 2.0}, two calls return 1.5 and then 2.0, and a third call
        /// throws.
        /// </summary>
        public double ReadNext()
        {
            if (this.position >= this.values.Length)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));

            double value = this.values[this.position];
            this.position++;
            return value;
        }
    }

    internal class SequenceGroup
    {
        public NumberSequence[] streams;
        /// <summary>
        /// A value of -1 means "before the first sequence"; the first Advance moves it to 0.
        /// </summary>
        public int index = -1;

        public SequenceGroup(NumberSequence[] streams)
        {
            this.streams = streams;
        }

        public NumberSequence GetCurrent()
        {
            if (this.index < 0 || this.index >= this.streams.Length)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));

            return this.streams[this.index];
        }

        /// <summary>
        /// No bounds check is made here; moving past the end is only reported by the next
        /// GetCurrent.
        /// </summary>
        public void Advance()
        {
            this.index++;
        }
    }

    internal class CanvasItem
    {
        private System.Drawing.RectangleF bounds;
        private string text;
        private string name;
        private string href;
        private string title;
        private string key;
        private string prefix;
        private string suffix;
        private System.Collections.Specialized.NameValueCollection attributes;
        /// <summary>
        /// Both lists start empty and are handed out by reference, so callers fill them through the
        /// getters.
        /// </summary>
        private System.Collections.ArrayList items = new System.Collections.ArrayList();
        private System.Collections.ArrayList subitems = new System.Collections.ArrayList();

        public CanvasItem(string text, string name, RectangleF bounds, string prefix, string href, string title, string key, string suffix, NameValueCollection attributes)
        {
            this.text = text;
            this.name = name;
            this.bounds = bounds;
            this.href = href;
            this.title = title;
            this.key = key;
            this.prefix = prefix;
            this.suffix = suffix;
            this.attributes = attributes;
        }

        public string Text
        {
            get
            {
                return this.text;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public RectangleF Bounds
        {
            get
            {
                return this.bounds;
            }
        }

        public ArrayList Items
        {
            get
            {
                return this.items;
            }
        }

        public ArrayList Subitems
        {
            get
            {
                return this.subitems;
            }
        }

        public string Href
        {
            get
            {
                return this.href;
            }
        }

        public string Title
        {
            get
            {
                return this.title;
            }
        }

        public string Key
        {
            get
            {
                return this.key;
            }
        }

        public string Prefix
        {
            get
            {
                return this.prefix;
            }
        }

        public string Suffix
        {
            get
            {
                return this.suffix;
            }
        }

        public NameValueCollection Attributes
        {
            get
            {
                return this.attributes;
            }
        }
    }
}
