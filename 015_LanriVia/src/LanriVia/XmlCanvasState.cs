using System;
using System.IO;
using System.Xml;

namespace LanriVia
{
    /// <summary>
    /// A content stream that holds an XML document and stores it as its data
    /// </summary>
    internal class XmlCanvasState : ContentBase
    {
        // the XML document kept by this stream
        private XmlDocumentHolder document;

        #region Public Methods and Properties

        /// <summary>
        /// Gets the XML document kept by this stream
        /// </summary>
        public XmlDocumentHolder Document
        {
            get 
            { 
                return document; 
            }
        }
        
        #endregion


        #region Constructor

        /// <summary>
        /// Creates the stream from the document of a handler and registers it in that handler
        /// </summary>
        public XmlCanvasState(RepeatingCanvasHandler handler)
        {
            if (handler == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ȪǘƮ\u0561»ˮϢͱɺ̨ȸ̶Ȥȵ\u0557Ϡɼȳʰδ˳϶̼˷ՋԱՅԢ՜ԮԢԲخԸ֮ؤܰӦౘख", 4));

            document = new XmlDocumentHolder(handler.Document);
            RegisterInHandler(handler);
            InitEntries();
        }

        /// <summary>
        /// Creates the stream from an existing stream and loads the XML document from its data
        /// </summary>
        internal XmlCanvasState(ContentBase source)
            : base((PdfDictionary)source, source.GetData())
        {
            DecodeData();

            //  load the xml document from the stream data
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            System.IO.MemoryStream memStream = new MemoryStream(this.GetData());
            try
            {
                xmlDoc.Load(memStream);
                document = new XmlDocumentHolder(xmlDoc);
            }
            catch
            {
                document = new XmlDocumentHolder();
            }
        }

        #endregion

        #region Internal Methods and Properties

        /// <summary>
        /// Stores the XML document as the stream data and writes the stream
        /// </summary>
        public override void Write(FilteredStreamWriter writer)
        {
            if (writer == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ȪǘƮ\u0561»ˮϢͱɺ̨ȸ̶Ȥȵ\u0557Ϡɼȳʰδ˳϶̼˷ՋԱՅԢ՜ԮԢԲخԸ֮ؤܰӦౘख", 2));

            InitEntries();
            SaveDocument();
            SetFilterEnabled(false);
            base.Write(writer);
        }
         
        #endregion

        #region Private Methods

        private void RegisterInHandler(RepeatingCanvasHandler handler)
        {
            const int elemDataIndex = 14;

            if (handler == null)
                return;

            //  add a reference to this stream in the handler
            ContentElement reference = new ContentElement(this);
            handler.Put(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ǨɪȬ˪ɦ̧ͩΦξ̪˲ʶɢ˼̦̻Ѿͺ˻Կٸްڼئ̨ۼ֮ڴѴ֮ݴص൜ق൘వ※र", elemDataIndex), reference);
        }

        private void SaveDocument()
        {
            XmlDocument xmlDoc = Document.GetXmlDocument();
            using (MemoryStream memStream = new MemoryStream())
            {
                xmlDoc.Save(memStream);
                memStream.Position = 0L;
                byte[] data = new byte[memStream.Length];
                memStream.Read(data, 0, data.Length);
                SetData(data);
            }
        }

        private void InitEntries()
        {
            const int entryIndex = 6;

            TextElement key = CreateTextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", entryIndex));
            TextElement value = CreateTextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", entryIndex));
            SetEntry(key, value);

            key = CreateTextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", entryIndex));
            value = CreateTextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", entryIndex));
            SetEntry(key, value);
        }

        #endregion
    }
}
