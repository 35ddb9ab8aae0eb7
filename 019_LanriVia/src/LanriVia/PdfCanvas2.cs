using System.Collections;
using System.Collections.Specialized;
using System.Drawing;

namespace LanriVia
{
    internal class PdfCanvas2
    {
        private SortedList texts;
        private TextBlock2[] pages;
        private SortedList images;
        private SortedList graphics;
        private SortedList forms;
        private SortedList annotations;
        private ArrayList shapes;
        private SortedList anchors;
        private SortedList destinations;
        private Hashtable destinationsByName;
        private string title;
        private string author;
        private string subject;
        private string keywords;
        private string creator;
        private PdfOptions options = new PdfOptions();
        private PdfLayout layout = new PdfLayout();

        public PdfCanvas2()
        {
            this.texts = new SortedList(new ItemOrderComparer());
            this.images = new SortedList(new PageFragmentComparer());
            this.graphics = new SortedList(new ContentBoxComparer());
            this.forms = new SortedList(new ElementBoundsComparer());
            this.annotations = new SortedList(new ElementBoundsComparer());
            this.shapes = new ArrayList();
            this.anchors = new SortedList(new CanvasItemComparer());
            this.destinations = new SortedList(new TextRunComparer());
            this.destinationsByName = new Hashtable();
        }

        public SortedList Texts
        {
            get { return this.texts; }
        }

        public SortedList Images
        {
            get { return this.images; }
        }

        public SortedList Graphics
        {
            get { return this.graphics; }
        }

        public SortedList Forms
        {
            get { return this.forms; }
        }

        public SortedList Annotations
        {
            get { return this.annotations; }
        }

        public ArrayList Shapes
        {
            get { return this.shapes; }
        }

        public SortedList Anchors
        {
            get { return this.anchors; }
        }

        public SortedList Destinations
        {
            get { return this.destinations; }
        }

        public TextBlock2[] Pages
        {
            get { return this.pages; }
            set { this.pages = value; }
        }

        public string Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        public string Author
        {
            get { return this.author; }
            set { this.author = value; }
        }

        public string Subject
        {
            get { return this.subject; }
            set { this.subject = value; }
        }

        public string Keywords
        {
            get { return this.keywords; }
            set { this.keywords = value; }
        }

        public string Creator
        {
            get { return this.creator; }
            set { this.creator = value; }
        }

        public PdfOptions Options
        {
            get { return this.options; }
        }

        public PdfLayout Layout
        {
            get { return this.layout; }
        }

        public void AddText(float value, Side style, RectangleF bounds, bool flag)
        {
            TabSegment segment = new TabSegment(value, style, bounds, flag);
            this.texts.Add(segment, segment);
        }

        public void AddBorder(RectangleF bounds, bool flag)
        {
            BorderItem border = new BorderItem(bounds, flag);
            this.texts.Add(border, border);
        }

        public void AddLabel(RectangleF bounds, string text)
        {
            LabelItem label = new LabelItem(bounds, text);
            this.texts.Add(label, label);
        }

        public void AddSpace(RectangleF bounds)
        {
            LineBreakSegment lineBreak = new LineBreakSegment(bounds);
            this.texts.Add(lineBreak, lineBreak);
        }

        public void AddImage(uint order, RectangleF bounds, string text)
        {
            PageFragment fragment = new PageFragment(order, bounds, text);
            this.images.Add(fragment, fragment);
        }

        public void AddVector(uint order, RectangleF bounds, string label)
        {
            ContentBox box = new ContentBox(order, bounds, label);
            this.graphics.Add(box, box);
        }

        public void AddDestination(RectangleF bounds, string name)
        {
            if (name == null || name.Length == 0)
            {
                return;
            }
            PageTextRun run = new PageTextRun(bounds, name);
            this.destinations[run] = run;
            this.destinationsByName[name] = run;
        }

        public void AddAnchor(RectangleF bounds, string text, string destinationName)
        {
            if (destinationName == null)
            {
                return;
            }
            PageTextRun destination = (PageTextRun)this.destinationsByName[destinationName];
            if (destination == null)
            {
                return;
            }
            CanvasItem anchor = new CanvasItem(bounds, text, destinationName, destination);
            this.anchors[anchor] = anchor;
        }

        public void AddForm(string name, string text, RectangleF bounds, string id, string className, string tagName, string value, string style, NameValueCollection attributes)
        {
            LayoutElement element = new LayoutElement(name, text, bounds, id, className, tagName, value, style, attributes);
            this.forms[element] = element;
        }

        public void AddAnnotation(string name, string text, RectangleF bounds, string id, string className, string tagName, string value, string style, NameValueCollection attributes)
        {
            LayoutElement element = new LayoutElement(name, text, bounds, id, className, tagName, value, style, attributes);
            this.annotations[element] = element;
        }

        public void AddShape(RectangleF bounds)
        {
            BoundsWrapper shape = new BoundsWrapper(bounds);
            this.shapes.Add(shape);
        }
    }
}
