/*
 * Defines two IPdfElement kinds. PdfReference identifies an object by an object id and a page
 * index, compares and hashes by that pair, and writes itself as the text "id-page". PageWrapper
 * holds another element, storing a layer's container in place of the layer, and compares by the
 * held element's identity. At write time PageWrapper asks the renderer of the writer's owning
 * walker to resolve it, then writes whatever element comes back, so the writer's Owner must be set
 * first.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

#pragma warning disable CA1416

namespace LanriVia
{
    internal class PdfReference : IPdfElement
    {
        private long objectId;
        private int pageIndex;
        private ColorMode owner;
        private ColorSpaceKind parent;

        public ColorMode Owner
        {
            get { return this.owner; }
            set { this.owner = value; }
        }

        public ColorSpaceKind Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }

        private bool isActive = true;

        public bool IsActive
        {
            get { return this.isActive; }
            set { this.isActive = value; }
        }

        /// <summary>
        /// Both parts are fixed here and have no setters, so equality and the hash stay stable
        /// while the object sits in a hash table.
        /// </summary>
        public PdfReference(long A_0, int A_1)
        {
            this.objectId = A_0;
            this.pageIndex = A_1;
        }

        /// <summary>
        /// Example: object id 12 on page 0 gives "12-0"; WriteTo emits exactly this text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}-{1}", this.ObjectId, this.PageIndex);
        }

        public override bool Equals(object obj)
        {
            PdfReference b = obj as PdfReference;
            // This comparison goes through operator ==, which handles null before touching any
            // member.
            if (b == (PdfReference)null)
            {
                return false;
            }
            if (b.ObjectId != this.ObjectId)
            {
                return false;
            }
            return b.PageIndex == this.PageIndex;
        }

        public override int GetHashCode()
        {
            // Equal pairs give equal sums and so equal hashes. Example: id 1 and page 2 give 3
            // shifted left 24 bits, which is 50331648. Larger sums keep only their low 32 bits
            // after the cast, so the result can wrap or go negative.
            return (int)((this.objectId + this.pageIndex) << 24);
        }

        public static bool operator ==(PdfReference A_0, PdfReference A_1)
        {
            object obj = A_0;
            object obj2 = A_1;
            // Comparing as object gives reference identity and avoids calling this operator again.
            if (obj == obj2)
            {
                return true;
            }
            if (obj == null || obj2 == null)
            {
                return false;
            }
            if (A_0.ObjectId != A_1.ObjectId)
            {
                return false;
            }
            return A_0.PageIndex == A_1.PageIndex;
        }

        public static bool operator !=(PdfReference A_0, PdfReference A_1)
        {
            return !(A_0 == A_1);
        }

        public long ObjectId
        {
            get { return this.objectId; }
        }

        public int PageIndex
        {
            get { return this.pageIndex; }
        }

        public void WriteTo(PdfStreamWriter A_0)
        {
            A_0.WriteString(this.ToString());
        }
    }
    internal class PageWrapper : IPdfElement
    {
        private IPdfElement inner;
        private bool isWrapper;
        private ColorMode owner;
        private ColorSpaceKind parent;

        public ColorMode Owner
        {
            get { return this.owner; }
            set { this.owner = value; }
        }

        public ColorSpaceKind Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }

        private bool isEnabled = true;

        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { this.isEnabled = value; }
        }

        internal IPdfElement Inner
        {
            get { return this.inner; }
        }

        internal bool IsWrapper
        {
            get { return this.isWrapper; }
            set { this.isWrapper = value; }
        }

        public PageWrapper(IPdfElement A_0)
        {
            if (A_0 == null)
            {
                throw new Exception("trigger keyFromDifferentCategory");
            }
            // A layer is never stored itself; its container is, so wrapping a layer and wrapping
            // its container compare equal.
            if (A_0 is IPdfLayer)
            {
                this.inner = ((IPdfLayer)A_0).GetContainer();
                return;
            }
            this.inner = A_0;
        }

        public void WriteTo(PdfStreamWriter A_0)
        {
            if (A_0 == null)
            {
                throw new Exception("trigger serializeTo");
            }
            // Serialization is delegated: the renderer of the writer's Owner maps this wrapper to
            // an element, and that element writes itself. Owner must be set on the writer before
            // this call.
            A_0.Owner.Renderer().Resolve(this).WriteTo(A_0);
        }

        public override bool Equals(object obj)
        {
            PageWrapper b = obj as PageWrapper;
            if (b == (PageWrapper)null)
            {
                return false;
            }
            // IPdfElement is an interface, so == here compares the wrapped elements by reference.
            return b.inner == this.inner;
        }

        public override int GetHashCode()
        {
            // This matches Equals: the same inner instance always yields the same hash.
            return this.inner.GetHashCode();
        }

        public static bool operator ==(PageWrapper A_0, PageWrapper A_1)
        {
            object obj = A_0;
            object obj2 = A_1;
            if (obj != obj2)
            {
                if (obj == null || obj2 == null)
                {
                    return false;
                }
                return A_0.Equals(A_1);
            }
            return true;
        }

        public static bool operator !=(PageWrapper A_0, PageWrapper A_1)
        {
            return !(A_0 == A_1);
        }
    }
}
