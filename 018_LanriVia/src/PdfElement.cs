using System;
using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
	internal class PdfElement : PdfObject2
	{
		private CertificateContext template;

		private string title;

        private DocumentContext context;

		private ICustomRenderer renderer;

		private PageGraphics graphics;

		private string label;

        private string caption;

        private ChoiceField field;

        private bool visible;

        private ElementOwner owner;

        public LayoutResult Content()
        {
            return field.ᡬ();
        }

        public string Label()
        {
            return label;
        }
        public void Label(string value)
        {
            if (label != value)
            {
                label = value;
            }
        }

        public string Caption()
        {
            return caption;
        }
        public void Caption(string value)
        {
            if (caption != value)
            {
                caption = value;
            }
        }

        public DocumentContext Document()
        {
            return context;
        }

        public string Title()
        {
            return title;
        }
        public void Title(string value)
        {
            if (title != value)
            {
                title = value;
            }
        }

        public Certificate Template()
        {
            return template;
        }

        public ElementValue Value()
        {
            return field.ᡮ().ᜩ();
        }
        public void Value(ElementValue value)
        {
            if (field.ᡮ().ᜩ() != value)
            {
                field.ᡮ().ᜪ(value);
            }
        }

        public bool Visible()
        {
            return visible;
        }
        public void Visible(bool value)
        {
            visible = value;
        }

        public ElementOwner Owner()
        {
            return owner;
        }
        public void Owner(ElementOwner value)
        {
            owner = value;
        }

		public PdfElement(DocumentContext context, Certificate font, PageGraphics pdfDocument, RectangleF rect)
		{
            int c = 0;
            if (context == null)
            {
                throw new Exception(PdfDocumentControl.DecryptString("ErdP1sn8TKb5UYTprfikkQzmf4iFv/7T2NBdk2qIU7Y=\n", c));
            }
            if (font == null)
            {
                throw new Exception(PdfDocumentControl.DecryptString("ErdP1sn8TKb5UYTprfikkQzmf4iFv/7T2NBdk2qIU7Y=\n", c));
            }
            this.context = context;
			this.template = font.Clone() as CertificateContext;
			this.graphics = pdfDocument;

            this.renderer = new ICustomRenderer(this.context, this);
            Document().ajc(this.renderer);

            PdfContentBuilder pdfDoc = context.ᜥ() as PdfContentBuilder;

            this.field = pdfDoc.AddCustomElement(pdfDocument, rect, this.renderer);
		}
	}
}
