using System;
using System.Runtime.InteropServices;
using impl = LanriVia;

namespace DradaVexPdf
{
    /// <summary>
    /// Displays interactive list box in an acrobat form field
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfFormListBox : PdfFormField
    {
        #region Private constructors and methods
        
        internal impl.ListBoxImpl Impl;

        internal PdfFormListBox(impl.ListBoxImpl formFieldImpl)
            : base(formFieldImpl)
        {
            this.Impl = formFieldImpl;
        }

        internal static PdfFormListBox Create(impl.ListBoxImpl formFieldImpl)
        {
            if (formFieldImpl == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("Тюуч\u07c1院\u3e5bℙ\uf866\u05a9⡴㑶\u243d㤿Ⴕ⻑벦Ⓐ\u096a последний", 7));

            return new PdfFormListBox(formFieldImpl);
        }
        
        #endregion

        /// <summary>
        /// Gets or sets an array of strings that represents the items of the list box field
        /// </summary>
		public string[] ListItems
		{
			get
			{
                return this.Impl.GetListItems();
			}
			set
			{
				this.Impl.SetListItems(value);
			}
		}

        /// <summary>
        /// Gets or sets the font for list box
        /// </summary>
		public PdfFont Font
		{
			get
			{
				try
				{
                    var font = this.Impl.GetFont();
                    return PdfFont.Create(font);
				}
				catch (Exception)
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("Мосчд଩u⚺䒼┾\u26fdⅿ\u04bbPi䳽䠿ㄿ䀿\u0d6c", 2));
				}
			}
			set
			{
				try
				{
                    this.Impl.SetFont(value.implementation);
				}
				catch (Exception)
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
				}
			}
		}

        /// <summary>
        /// Gets or sets the value choosing whether more than one item can be selected in the list box
        /// </summary>
		public bool AllowMultiSelect
		{
			get
			{
                return this.Impl.GetAllowMultiSelect();
			}
			set
			{
				try
				{
                    this.Impl.SetAllowMultiSelect(value);
				}
				catch (Exception)
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("фуз≰\u200d☁⚚⮤ⓡ\ue871\ue8b1\ue725鏿㢿\u2ffb\u0d6cࠓßịˀ҃", 10));
				}
			}
		}

        /// <summary>
        /// Gets or sets the value choosing whether the items in the list box are sorted
        /// </summary>
		public bool SortItems
		{
			get
			{
                return this.Impl.GetSortItems();
			}
			set
			{
				try
				{
                    this.Impl.SetSortItems(value);
				}
				catch (Exception)
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("тфщ⬽☀◨⟇⮜⢄䟈翬\u04e0ڨের\ue743", 10));
				}
			}
		}

        /// <summary>
        /// Gets or sets the value choosing whether the text is spell-checked after the user edits it
        /// </summary>
		public bool SpellChecking
		{
			get
			{
                return this.Impl.GetSpellChecking();
			}
			set
			{
				try
				{
                    this.Impl.SetSpellChecking(value);
				}
				catch (Exception)
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("Рӓ尀ل☚ⷔpᑘᅚṜ⑞Ⅶ┚お﹘荷֨ǴᠶᶼЙ⏈。\u0535䥅", 18));
				}
			}
		}

        /// <summary>
        /// Gets or sets the value choosing whether the control sends itemchanged client events whenever the selection changes. Used in interactive web forms to update other components after user choses another item in the list box. The server-side must be enabled for this function - PdfForm.CommitToClientEvents must be true
        /// </summary>
		public bool CommitOnSelectionChanged
		{
			get
			{
                return this.Impl.GetCommitOnSelChange();
			}
			set
			{
				try
				{
                    this.Impl.SetCommitOnSelChange(value);
				}
				catch (Exception)
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("сфёᷘ⚈⪨⏽⪷⪔⺠臛ᠸ\u0555ٻ䗋", 8));
				}
			}
		}
    }
}
