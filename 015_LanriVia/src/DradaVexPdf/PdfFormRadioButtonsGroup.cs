using System;
using System.Runtime.InteropServices;
using impl = LanriVia;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents a group of Radio Buttons in a PdfForm
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfFormRadioButtonsGroup : PdfFormField
    {
        #region Private constructors and methods

        internal impl.RadioButtonsGroupImpl Impl;

        internal PdfFormRadioButtonsGroup(impl.RadioButtonsGroupImpl formFieldImpl)
            : base(formFieldImpl)
        {
            this.Impl = formFieldImpl;
        }

        internal static PdfFormRadioButtonsGroup Create(impl.RadioButtonsGroupImpl formFieldImpl)
        {
            if (formFieldImpl == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("Ｑ\uff3b\uff32渄\ue4dcť\ud8a3\udfc6횄밒쿀㸜꼼漢⨐⠲⌴⌫歰㥀\ue58e шіҏ", 17));

            return new PdfFormRadioButtonsGroup(formFieldImpl);
        }

        #endregion

        /// <summary>
        /// Add a radio button to the radio buttons group with specified name and in a specified PDF page
        /// </summary>
        /// <param name="boundingRectangle">the button boundingrectangle in PDF page coordinate space</param>
        /// <param name="buttonName">the button name</param>
		public PdfFormRadioButton AddRadioButton(System.Drawing.RectangleF boundingRectangle, string buttonName)
		{
			try
			{
                return new PdfFormRadioButton(this.Impl.AddRadioButton(boundingRectangle, buttonName));
			}
			catch (Exception)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("圷ὰ\u0a4d\u20a6⾿⯠∨∪〮⸊⨀即腾ぴ띆⸔蠎挞蕜\u1c18冚⢘草学Ϻḿⴿ殿", 15));
			}
		}
        /// <summary>
        /// Add a radio button to the radio buttons group with specified name and in a specified PDF page
        /// </summary>
        /// <param name="boundingRectangle">the button boundingrectangle in PDF page coordinate space</param>
        /// <param name="buttonName">the button name</param>
        /// <param name="pdfPage">the PDF page where the radio button will be added</param>
		
		public PdfFormRadioButton AddRadioButton(System.Drawing.RectangleF boundingRectangle, string buttonName, PdfPage pdfPage)
		{
			try
			{
                return new PdfFormRadioButton(this.Impl.AddRadioButton(boundingRectangle, buttonName, pdfPage.Implementation));
			}
			catch (Exception)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("☟ᱩṼἾ〰≀Ⱝ⟯↸⟆✷└ᨀ㸂㺸궖﷨僚缰㞲䍴鮼긪āΔقύ\u200c≥", 0));
			}
		}
        /// <summary>
        /// Gets the number of radio buttons in the radio buttons group
        /// </summary>
		public int Count
		{
			get
			{
                return this.Impl.GetCount();
			}
		}

        /// <summary>
        /// Gets the radio button at a specified index
        /// </summary>
        /// <param name="index">the index of the radio button to get</param>
        /// <returns>the radio button</returns>
		public PdfFormRadioButton this[int index]
		{
			get
			{
				try
				{
                    return new PdfFormRadioButton(this.Impl.GetRadioButton(index));
				}
				catch (Exception)
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("ң⧥⥴⡾⓪⴮⟌硜蚞涠㖢藤ڴҘऺࠤ⠦٨¬⁈Σ", 3));
				}
			}
		}
        /// <summary>
        /// Gets the radio button with the specified name
        /// </summary>
        /// <param name="name">the radio button name</param>
        /// <returns>the radio button</returns>
		public PdfFormRadioButton this[string name]
		{
			get
			{
				try
				{
                    return new PdfFormRadioButton(this.Impl.GetRadioButton(name));
				}
				catch (Exception)
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("кр߀ệṁ⯬⵮⯶⯦⵫⵵⵬⸾꾙", 0));
				}
			}
		}
        /// <summary>
        /// Select the radio button with the specified index as the current selected radio button. The currently selected radio button will be deselected
        /// </summary>
        /// <param name="index">index of the radio button that will be selected</param>
		public void SetCheckedRadioButton(int index)
		{
			try
			{
                this.Impl.SetCheckedRadioButton(index);
			}
			catch (Exception)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("'Ђԋڔ흐ﰜ粤\ued4e惠銢쁤뻦남槪皬踮⡰⣲ⷴ⺶ⵯᔫё懓ノ\ue8c3☁", 9));
			}
		}
        /// <summary>
        /// Select the radio button with the specified name as the current selected radio button. The currently selected radio button will be deselected
        /// </summary>
        /// <param name="name">name of the radio button that will be selected</param>
		public void SetCheckedRadioButton(string name)
		{
			try
			{
                this.Impl.SetCheckedRadioButton(name);
			}
			catch (Exception)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("©ges㬮㥾ⴠに썖ᛘ\uf86fᎉ᠁Ḙཉ\ud8f9履ⴽ⳰欲贺⭜⴪㹜남묘綌꘎氘㩚夜撞", 9));
			}
		}
        /// <summary>
        /// Select the radio button object as the current selected radio button. The currently selected radio button will be deselected
        /// </summary>
        /// <param name="radioButton">the radio button object that will be selected</param>
		public void SetCheckedRadioButton(PdfFormRadioButton radioButton)
		{
			try
			{
				this.Impl.SetCheckedRadioButton(radioButton.Impl);
			}
			catch (Exception)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("ｉ\uff36ｱ２れ\uff38～█攆㑄斎軌譏髥输慚窊㴪焔⑌⑎⅞㕤㹚౜建敤蛶翸✴㧶", 9));
			}
		}
    }
}
