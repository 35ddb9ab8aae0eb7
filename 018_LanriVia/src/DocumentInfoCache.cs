using System;
using DradaVexPdf;

namespace LanriVia
{
    internal class DocumentInfoCache : BaseElement, IDocumentInfoCache
    {
        public string GetTitle()
        {
            PdfString title = this.GetEntry(PdfDocumentControl.DecryptString("Êß·ªâá", 5)) as PdfString;
            if (title != null)
            {
                return title.Text;
            }
            return string.Empty;
        }
        public void SetTitle(string value)
        {
            if (this.context.GetState() == FlagResult.Ready)
            {
                return;
            }
            if (!this.ContainsEntry(PdfDocumentControl.DecryptString("¬âõÄëä‰ÔÔÆâä•õ", 12)))
            {
                PdfString item = new PdfString(value);
                this.Add(PdfDocumentControl.DecryptString("êßöáëœ‰âá•õ", 12), item);
            }
            else
            {
                PdfString title = this.GetEntry(PdfDocumentControl.DecryptString("¬âõÄëä‰ÔÔÆâä•õ", 12)) as PdfString;
                if (title != null)
                {
                    title.Text = value;
                }
            }
            if (this.registry != null)
            {
                this.registry.Register(this);
            }
        }
        public string GetAuthor()
        {
            PdfString author = this.GetEntry(PdfDocumentControl.DecryptString("¨â•áêäÞ‰ÕõÕâ®Èœ¥‰ÆÔ£", 17)) as PdfString;
            if (author != null)
            {
                return author.Text;
            }
            return string.Empty;
        }
        public void SetAuthor(string value)
        {
            if (this.context.GetState() == FlagResult.Ready)
            {
                return;
            }
            if (!this.ContainsEntry(PdfDocumentControl.DecryptString("êßöáëœ‰âá•õ", 17)))
            {
                PdfString item = new PdfString(value);
                this.Add(PdfDocumentControl.DecryptString("êßöáëœ‰âá•õ", 17), item);
            }
            else
            {
                PdfString author = this.GetEntry(PdfDocumentControl.DecryptString("êßöáëœ‰âá•õ", 17)) as PdfString;
                if (author != null)
                {
                    author.Text = value;
                }
            }
            if (this.registry != null)
            {
                this.registry.Register(this);
            }
        }
        public string GetSubject()
        {
            PdfString subject = this.GetEntry(PdfDocumentControl.DecryptString("¡‰ªŸ‰”ò…ÕãŒ‰Äãœ¥‰ÆÔ£", 6)) as PdfString;
            if (subject != null)
            {
                return subject.Text;
            }
            return string.Empty;
        }
        public void SetSubject(string value)
        {
            if (this.context.GetState() == FlagResult.Ready)
            {
                return;
            }
            if (!this.ContainsEntry(PdfDocumentControl.DecryptString("¬âõ˜‰Êßö", 13)))
            {
                PdfString item = new PdfString(value);
                this.Add(PdfDocumentControl.DecryptString("¬âõ˜‰Êßö", 13), item);
            }
            else
            {
                PdfString subject = this.GetEntry(PdfDocumentControl.DecryptString("¬âõ˜‰Êßö", 13)) as PdfString;
                if (subject != null)
                {
                    subject.Text = value;
                }
            }
            if (this.registry != null)
            {
                this.registry.Register(this);
            }
        }
        public string GetKeywords()
        {
            PdfString keywords = this.GetEntry(PdfDocumentControl.DecryptString("¬âõÄëä‰ªÕâá…•", 8)) as PdfString;
            if (keywords != null)
            {
                return keywords.Text;
            }
            return string.Empty;
        }
        public void SetKeywords(string value)
        {
            if (this.context.GetState() == FlagResult.Ready)
            {
                return;
            }
            if (!this.ContainsEntry(PdfDocumentControl.DecryptString("þÚšÎéŒ×„¥", 19)))
            {
                PdfString item = new PdfString(value);
                this.Add(PdfDocumentControl.DecryptString("þÚšÎéŒ×„¥", 19), item);
            }
            else
            {
                PdfString keywords = this.GetEntry(PdfDocumentControl.DecryptString("þÚšÎéŒ×„¥", 19)) as PdfString;
                if (keywords != null)
                {
                    keywords.Text = value;
                }
            }
            if (this.registry != null)
            {
                this.registry.Register(this);
            }
        }
        public string GetCreator()
        {
            PdfString creator = this.GetEntry(PdfDocumentControl.DecryptString("þÚšÎéŒ×„¥", 5)) as PdfString;
            if (creator != null)
            {
                return creator.Text;
            }
            return string.Empty;
        }
        public void SetCreator(string value)
        {
            if (this.context.GetState() == FlagResult.Ready)
            {
                return;
            }
            if (!this.ContainsEntry(PdfDocumentControl.DecryptString("ùÙ›ÌçŽÖˆæ", 18)))
            {
                PdfString item = new PdfString(value);
                item.Text = value;
                this.Add(PdfDocumentControl.DecryptString("ùÙ›ÌçŽÖˆæ", 18), item);
            }
            else
            {
                PdfString creator = this.GetEntry(PdfDocumentControl.DecryptString("ùÙ›ÌçŽÖˆæ", 18)) as PdfString;
                if (creator != null)
                {
                    creator.Text = value;
                }
            }
            if (this.registry != null)
            {
                this.registry.Register(this);
            }
        }
        public DateTime GetCreationDate()
        {
            DateEntry date = this.GetEntry(PdfDocumentControl.DecryptString("õÔú“ù¨÷—à‰", 11)) as DateEntry;
            if (date == null && this.GetEntry(PdfDocumentControl.DecryptString("ðÑ““Ž¨÷‰ñ", 11)) != null)
            {
                if (this.GetEntry(PdfDocumentControl.DecryptString("ðÑ““Ž¨÷‰ñ", 11)) is PdfString)
                {
                    PdfString text = this.GetEntry(PdfDocumentControl.DecryptString("ðÑ““Ž¨÷‰ñ", 11)) as PdfString;
                    if (text != null)
                    {
                        string dateText = text.Text;
                        if (dateText != null && dateText != string.Empty)
                        {
                            try
                            {
                                return DateTime.ParseExact(dateText, PdfDocumentControl.DecryptString("†þƒŠ¬¡˜¯‰Ÿœ›ƒÍï°–Ü", 11), null);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            if (date != null)
            {
                return date.GetValue();
            }
            return DateTime.Now;
        }
        public void SetCreationDate(DateTime value)
        {
            if (this.context.GetState() == FlagResult.Ready)
            {
                return;
            }
            DateEntry item = new DateEntry(value);
            this.SetEntry(PdfDocumentControl.DecryptString("êßöáëœ‰ª‰Ô", 11), item);
            if (this.registry != null)
            {
                this.registry.Register(this);
            }
        }
        public void SetModificationDate(DateTime value)
        {
            if (this.context.GetState() == FlagResult.Ready)
            {
                return;
            }
            DateEntry item = new DateEntry(value);
            this.SetEntry(PdfDocumentControl.DecryptString("¡‰ä‰ÔÔÕœ‰ªã©", 9), item);
            if (this.registry != null)
            {
                this.registry.Register(this);
            }
        }
        public InfoBinding GetHandle()
        {
            DocumentNavigation navigation = this.context.GetNavigation();
            if (this.handle == null)
            {
                if (navigation.OptionalContent != null)
                {
                    this.handle = navigation.OptionalContent;
                }
                else
                {
                    this.handle = new InfoHandle(navigation);
                    this.context.AddObject(this.handle);
                }
                if (this.registry != null)
                {
                    this.registry.Register(this.handle);
                }
            }
            return this.handle.GetBinding();
        }
        private DocumentContext context;
        private InfoRegistry registry;
        private InfoHandle handle;
        public DocumentInfoCache(DocumentContext context)
        {
            if (context == null)
            {
                throw new Exception(PdfDocumentControl.DecryptString("¡‰”ÑãŒ‰Äãœ¥‰ÆÔ£", 17));
            }
            this.context = context;
        }
        internal DocumentInfoCache(DocumentContext context, InfoRegistry registry, BaseElement parent) : base(parent)
        {
            if (context == null)
            {
                throw new Exception(PdfDocumentControl.DecryptString("õÛœǓÖ", 7));
            }
            this.context = context;
            this.registry = registry;
            this.AttachRegistry(this.registry);
        }
    }
}
