using DradaVexPdf;

namespace LanriVia
{
    internal class ResetFormAction : ElementBase, FormFieldCollection, ISourceProvider
    {
        private FormFieldImpl[] m_items;
        private bool m_enabled;

        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        public override RenderResult GetSource()
        {
            return RenderResult.ResetForm;
        }

        public FormFieldImpl[] Items
        {
            get { return m_items; }
            set
            {
                if (m_items == value)
                    return;
                m_items = value;
            }
        }

        public ResetFormAction()
        {
            m_enabled = true;
        }

        public override void Serialize(PdfStreamWriter writer)
        {
            if (writer == null)
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            PrepareEntries();
            base.Serialize(writer);
        }

        private void PrepareEntries()
        {
            WriteFields();
            WriteFlags();
            WriteType();
        }

        private void WriteFields()
        {
            if (m_items == null || m_items.Length == 0)
                return;

            ElementList list = new ElementList();
            for (int i = 0; i < m_items.Length; i++)
            {
                CanvasElementBase element = m_items[i] as CanvasElementBase;
                list.AddElement(new PageWrapper(element));
            }

            TextValue key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            SetElement(key, list);
        }

        private void WriteType()
        {
            TextValue key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            TextValue value = MakeKey(PdfHelper.EnumToString(GetSource()));
            SetElement(key, value);
        }

        private void WriteFlags()
        {
            TextValue key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            int flags = Enabled ? 0 : 1;
            LongItem value = new LongItem(flags);
            SetElement(key, value);
        }
    }
}

namespace LanriVia
{
    internal class SubmitFormAction : ElementBase, SubmitFormImpl, ISourceProvider
    {
        private string m_url;
        private FormSubmitFlagValue m_flags;
        private FormFieldImpl[] m_items;

        public FormSubmitFlagValue Flags
        {
            get { return m_flags; }
            set
            {
                if (m_flags == value)
                    return;
                m_flags = value;
            }
        }

        public string Url
        {
            get { return m_url; }
            set
            {
                if (m_url == value)
                    return;
                m_url = value;
            }
        }

        public override RenderResult GetSource()
        {
            return RenderResult.SubmitForm;
        }

        public FormFieldImpl[] Items
        {
            get { return m_items; }
            set
            {
                if (m_items == value)
                    return;
                m_items = value;
            }
        }

        public bool Enabled
        {
            get { return (m_flags & FormSubmitFlagValue.Exclude) == 0; }
            set
            {
                if (value)
                {
                    m_flags &= ~FormSubmitFlagValue.Exclude;
                    return;
                }
                m_flags |= FormSubmitFlagValue.Exclude;
            }
        }

        public SubmitFormAction()
        {
        }

        public override void Serialize(PdfStreamWriter writer)
        {
            if (writer == null)
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            PrepareEntries();
            base.Serialize(writer);
        }

        private void PrepareEntries()
        {
            WriteFields();
            WriteType();
            WriteUrl();
            WriteFlags();
        }

        private void WriteFields()
        {
            if (m_items == null || m_items.Length == 0)
                return;

            ElementList list = new ElementList();
            for (int i = 0; i < m_items.Length; i++)
            {
                CanvasElementBase element = m_items[i] as CanvasElementBase;
                list.AddElement(new PageWrapper(element));
            }

            TextValue key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            SetElement(key, list);
        }

        private void WriteFlags()
        {
            TextValue key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            LongItem value = new LongItem((int)m_flags);
            SetElement(key, value);
        }

        private void WriteType()
        {
            TextValue key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
            TextValue value = MakeKey(PdfHelper.EnumToString(GetSource()));
            SetElement(key, value);
        }

        private void WriteUrl()
        {
            TextValue key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            PdfDictionary fileSpec = new PdfDictionary();
            TextValue typeKey = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            TextValue typeValue = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            fileSpec.SetElement(typeKey, typeValue);
            PdfString url = new PdfString(Url);
            fileSpec.SetElement(key, url);
            SetElement(key, fileSpec);
        }
    }
}
