using System.Runtime.InteropServices;
using DradaVexPdf;

namespace DradaVexPdf
{
        [ClassInterface(ClassInterfaceType.AutoDual)]
        public class PdfFormCheckBox : PdfFormField
        {
            internal LanriVia.CheckBoxCore CheckBoxImpl;

            internal PdfFormCheckBox(LanriVia.CheckBoxCore A_0) : base(A_0)
            {
                this.CheckBoxImpl = A_0;
            }

            internal static PdfFormCheckBox Wrap(LanriVia.CheckBoxCore A_0)
            {
                if (A_0 == null)
                {
                    throw new DradaVexPdfException("Error creating DradaVexPdfFormCheckBox.");
                }
                return new PdfFormCheckBox(A_0);
            }

            public bool Checked
            {
                get
                {
                    return this.CheckBoxImpl.GetChecked();
                }
                set
                {
                    this.CheckBoxImpl.SetChecked(value);
                }
            }
        }
}
