using System;
using DradaVexPdf;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace LanriVia
{
    internal class RepeatingCanvas4 : RepeatingCanvasElement2, IModeAccessor, IBaseProperties
    {
        #region Members

        private AttachIconKind mode;

        public override AnnotationKind Placement()
        {

            return AnnotationKind.FileAttachment;

        }



        public AttachIconKind GetMode()
        {

            return mode;

        }


        public void SetMode(AttachIconKind A_0)
        {

            if (mode != A_0)
            {
                mode = A_0;
            }

        }

        #endregion


        #region Constructors

        public RepeatingCanvas4(System.Drawing.RectangleF A_0, CanvasContext A_1, ResourceNode A_2)
            : base(A_1, A_0)
        {
            SetFileResource(A_2);
        }

        #endregion


        #region Methods

        public override void Serialize(PdfStreamWriter A_0)
        {

            if (A_0 == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            }
            WriteIconName();
            base.Serialize(A_0);

        }

        #endregion


        #region Utilities


        private void SetFileResource(ResourceNode A_0)
        {

            if (A_0 == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            }
            PageWrapper i_ = new PageWrapper(A_0);
            SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), i_);

        }


        private void WriteIconName()
        {

            TextValue i_ = new TextValue(PdfHelper.EnumToString((System.Enum)GetMode()));
            SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), i_);

        }

        #endregion
    }
}
