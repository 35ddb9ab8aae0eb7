using System;
using System.Drawing;
using DradaVexPdf;


namespace LanriVia
{
    internal class TextAnnotation : RepeatingCanvasElement2, IAnnotation, IBaseProperties
    {
        private bool isOpen;
        private IconType icon;

        #region Texts
        public override AnnotationKind Placement()
        {
            return AnnotationKind.Text;
        }

        public bool IsOpen()
        {
            return isOpen;
        }
        public void SetIsOpen(bool value)
        {
            if (isOpen == value)
            {
                return;
            }

            isOpen = value;
        }

        public IconType Icon()
        {
            return icon;
        }
        public void SetIcon(IconType value)
        {
            if (icon == value)
            {
                return;
            }

            icon = value;
        }

        #endregion


        public TextAnnotation(RectangleF bounds, CanvasContext owner, string name) : base(owner, bounds, name)
        {
            Initialize();
        }


        public override void Serialize(PdfStreamWriter writer)
        {
            if (writer == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }

            WriteEntries();
            base.Serialize(writer);
        }

        #region Private methods

        private void Initialize()
        {
            this.icon = IconType.Note;
        }

        private void WriteEntries()
        {
            var flag = new BooleanItem(IsOpen());
            Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), flag);
            var noteType = new TextValue(Icon().ToString());
            Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), noteType);
        }
        #endregion
    }
}
