using System;
using System.Drawing;

namespace LanriVia
{

/// <summary>
/// Represents a substitute for an artifact that serves as a link. The link information is contained into an appearance stream
/// </summary>
internal class LinkControl: ControlBase, IElementHost, IPdfLinkSource
{
	private String target;
	private BaseElement linkElement;
	/// <summary>
	/// Gets or sets the URL where to navigate when the link annotation will be activated
	/// </summary>
    public String Target
    {
        get
        {
            return this.target;
        }
        set
        {
            if ((value == null) || (value.Length <= 0))
            {
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ឫᬌ᡹ᯈὤḻᐝ⽗᭩⻑᳍Ǐᡷ♼ḍḫ⩣ㅼ堣⥧ᘳ", 9));
            }
            if (value != target)
            {
                this.target = value;
            }
        }
    }
    /// <summary>
    /// Gets the type of the present artifact. The link information is contained into an appearance stream
    /// </summary>
    public override ElementKind Kind
    {
        get
        {
            return ElementKind.Link;
        }
    }
    /// <summary>
    /// Represents the constructor of an external graphics artifact into a PDF page
    /// </summary>
    /// <param name="position">The position into PDF page in points where the appearance stream will be placed</param>
    /// <param name="parent">The parent object of the present link annotation</param>
    /// <param name="url">The URL where to navigate when the link is activated</param>
    public LinkControl(RectangleF position, PageGraphics parent, String url): base(parent, position)
    {
        if ((url == null) || (url.Length <= 0))
        {
            throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ឫᬌ᡹ᯈὤḻᐝ⽗᭩⻑᳍Ǐᡷ♼", 4));
        }
        target = url;
        CreateLinkElement();
    }

    /// <summary>
    /// Attaches the link annotation to the given rendering context
    /// </summary>
    /// <param name="context">The rendering context</param>
    public override void Attach(RenderContext context)
    {
        if (context == null)
        {
            throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ឫᬌ᡹ᯈὤḻᐝ⽗᭩⻑᳍Ǐᡷ♼ℛ", 6));
        }
        UpdateLinkElement();
        base.Attach(context);
    }
    private void CreateLinkElement()
    {
        linkElement = new BaseElement();
        Add(DradaVexPdf.PdfDocumentControl.DecryptString("⁓ℐℏℼⅉↈↅↆↁↆ⃟℡⃔ↇ↷↲↖↕↭↳↸↼↻↳↷", 2), (PdfObject)linkElement);
    }

    private void UpdateLinkElement()
    {
        if (!linkElement.ContainsKey(DradaVexPdf.PdfDocumentControl.DecryptString("⁓ℐℏℼⅉↈↅↆↁↆ⃟℡⃔ↇ↷↲↖↕↭↳↸↼↻↳↷ↆ⅗ⅇ↻↯↲↖↳↚⅓ⅆↆⅉↈⅉↈ↻↯↲↖↳↚⅓ⅆↆⅉↈⅉↈↄↈ⅒↗↽↹Ↄ↊↘ↁↈↇ↚⅓⃟ℕℍ⃔ℏℋℑ↸↹↽", 12)))
        {
            ChildEntry entry = new ChildEntry(DradaVexPdf.PdfDocumentControl.DecryptString("", 12));
            linkElement.Add(DradaVexPdf.PdfDocumentControl.DecryptString("", 12), (PdfObject)entry);
        }
        PdfString url = new PdfString(Target);
        linkElement.Add(DradaVexPdf.PdfDocumentControl.DecryptString("", 12), (PdfObject)url);
    }
}

}
