using System;
using System.Drawing;

namespace LanriVia
{

    // Repeating element holding a list of child names and a page event object
    internal abstract class RepeatingElement2 : CanvasElementBase, IItem, FormFieldImpl
    {
        private string[] childNames;
        private FontHandle pageEvent;

        #region Properties

        // Gets or sets the page event object
        public FontHandle PageEvent
        {
            get { return pageEvent; }
            set
            {
                if (value == null) throw new Exception("PdfDocument can't be set to null");
                if (pageEvent != value) pageEvent = PdfHelper.ResolveObject(value);
            }
        }

        // Gets or sets the child names
        public string[] ChildNames
        {
            get { return childNames; }
            set { if (value == null) throw new Exception("Texts can't be set to null"); childNames = value.Clone() as string[]; }
        }

        // Gets or sets the collapsed flag
        public bool Collapsed
        {
            get { return (Flags & ElementFlags.Collapsed) != 0; }
            set { if (value) Flags = Flags | ElementFlags.Collapsed; else Flags = Flags & ~ElementFlags.Collapsed; }
        }

        // Gets or sets a value indicating whether the child names are sorted
        public bool Fitted
        {
            get { return (Flags & ElementFlags.Fitted) != 0; }
            set { if (value) Flags = Flags | ElementFlags.Fitted; else Flags = Flags & ~ElementFlags.Fitted; }
        }

        // Gets or sets a value indicating whether the element is visible
        public bool Visible
        {
            get { return (Flags & ElementFlags.Hidden) == 0; }
            set { if (!value) Flags = Flags | ElementFlags.Hidden; else Flags = Flags & ~ElementFlags.Hidden; }
        }

        // Gets or sets the stretchable flag
        public bool Stretchable
        {
            get { return (Flags & ElementFlags.Stretchable) != 0; }
            set { if (value) Flags = Flags | ElementFlags.Stretchable; else Flags = Flags & ~ElementFlags.Stretchable; }
        }
        
        #endregion 
 

        #region Constructor

        // Initializes class instance
        public RepeatingElement2(CanvasContext htmlToPdfConv, RectangleF locatorRect, string[] texts, FontHandle pdfDocument) : base(htmlToPdfConv, locatorRect)
        {
            if (texts == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            if (pdfDocument == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));

            ChildNames = texts;
            this.PageEvent = pdfDocument;
        }
        #endregion 


        #region Methods

        // Makes sure the child names exist before serializing
        public override void Serialize(PdfStreamWriter writer)
        {
            if (writer == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));

            if (childNames == null)
            {
                childNames = new string[0];
            }
            base.Serialize(writer);
        }

        #endregion

        #region Internal methods

        // Gets the element title
        protected internal override string GetTitle()
        {
            return DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9);
        }

        // Initializes the element and adds the child names
        protected override void OnInitialize()
        {
            base.OnInitialize();
            AddChildNames();
        }

        // Adds the child names as a list of strings
        private void AddChildNames()
        {
            PdfString childName;
            TextValue key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            ElementList list = new ElementList();

            for (int i = 0; i < this.ChildNames.Length; i++)
            {
                childName = new PdfString(this.ChildNames[i]);
                list.AddElement(childName);
            }

            Add(key, list);
        }
        #endregion 
    }

}
