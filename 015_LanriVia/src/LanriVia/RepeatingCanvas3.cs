/*
 * Builds a PDF dictionary for a rectangular element that registers itself with a parent canvas and
 * fills in most of its entries only when it is written. Construction stores the rectangle, adds a
 * label entry and hooks a ContentElement wrapper into the parent's children. Back color, spacing,
 * flags and owner are held in fields. WriteObject calls LayoutContent, which turns those fields
 * into dictionary entries, then writes the dictionary with the rectangle mapped through the
 * parent's renderer and restores the stored rectangle afterward.
 */
using System;
using System.Drawing;

namespace LanriVia
{
internal class RepeatingCanvas3 : PdfDictionary, IDrawable
{
private AnnotationParent source;
private float spacing;
private IFontProvider content;
private FieldSource flags;
private PdfElementBase owner;
private ContentElement contentElement;
private PdfContext document;
private Color backColor = Color.Empty;

public RepeatingCanvas3(PdfContext document, RectangleF bounds)
{
// A document is required because Content builds its provider from it and WriteContent reads its
// box mode.
if (document == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
this.document = document;
this.Bounds = bounds;
this.Initialize();
}

/// <summary>
/// The document comes from the parent, so the parent must be a RepeatingCanvas5.
/// </summary>
public RepeatingCanvas3(AnnotationParent source, RectangleF bounds) : this((source as RepeatingCanvas5).GetDocument(), bounds)
{
this.source = source;
// Source is still null while the chained constructor runs, so InitializeSource did nothing there;
// this call does the registration.
this.SetSource(source);
}

public RepeatingCanvas3(AnnotationParent source, RectangleF bounds, string text) : this(source, bounds)
{
this.Text = text;
}

public RectangleF Bounds
{
// An absent entry, or one that is not an ElementBox, yields RectangleF.Empty.
get { ElementBox box = this.GetValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)) as ElementBox; return box == null ? RectangleF.Empty : box.GetRectangle(); }
set { this.AddRect(value); }
}

public string Text
{
get { PdfString text = this.GetValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)) as PdfString; return text == null ? null : text.Text; }
// A new string entry is stored only when the text differs from the current one.
set { PdfString text = this.GetValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)) as PdfString; string current = text == null ? null : text.Text; if (current != value) this.AddText(value); }
}

public AnnotationParent Source { get { return this.source; } }

public Color BackColor
{
get { return this.backColor; }
set { if (this.backColor != value) this.backColor = value; }
}

public float Spacing
{
get { return this.spacing; }
set { if (this.spacing == value) return; this.spacing = value; }
}

public ActionSpec Content
{
// Created on first access, sized from the bounds at that moment, and reused afterward.
get { if (this.content == null) this.content = new IFontProvider(this.document, this.Bounds); return this.content; }
}

public FieldSource Flags
{
get { return this.flags; }
set { if (this.flags == value) return; this.flags = value; }
}

public EntryStyle Owner
{
get { return this.owner; }
// Values that are not a PdfElementBase are stored as null, which makes WriteOwner add no entry.
set { if (ReferenceEquals(this.owner, value)) return; this.owner = value as PdfElementBase; }
}

public virtual ElementKind GetDefaultKind() { return ElementKind.Default; }

public override void WriteObject(FilteredStreamWriter writer)
{
if (writer == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
this.LayoutContent();
// The stored rectangle is swapped for the transformed one only while the base class writes, then
// put back, so every write starts from the same untransformed value.
ElementBox box = this.GetValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)) as ElementBox;
// With no box there is nothing to transform, so the dictionary is written as it stands.
if (box == null) { base.WriteObject(writer); return; }
RectangleF bounds = box.GetRectangle();
box.SetRectangle(this.TransformBounds(bounds));
base.WriteObject(writer);
box.SetRectangle(bounds);
}

protected virtual void InitializeSource()
{
if (this.Source != null) this.SetSource(this.Source);
}

internal void SetSource(AnnotationParent source)
{
if (source == null) { throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)); }
RepeatingCanvas5 canvas = source as RepeatingCanvas5;
// One wrapper is created per instance and reused on later calls.
if (this.contentElement == null) { this.contentElement = new ContentElement(this); }
// A parent that is not a RepeatingCanvas5, or one that already holds the wrapper, causes an early
// return, and the source field is left as it was.
if (canvas == null || canvas.Children().Contains(this.contentElement)) return;
canvas.Children().Add(this.contentElement);
this.source = source;
}

internal virtual void Attach()
{
(this.Source as RepeatingCanvas5).Children().Remove(this.contentElement);
}

protected void AddValue(ElementKind kind)
{
// Zero is replaced by ElementKind.Default.
if (kind == 0) kind = ElementKind.Default;
TextElement value = new TextElement(PdfUtilities.EnumToString(kind));
this.SetValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), value);
}

protected void AddRect(RectangleF rect)
{
ElementBox box = new ElementBox(rect);
this.SetValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), box);
}

protected void AddText(string text)
{
PdfString value = new PdfString(text);
this.SetValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), value);
}

protected void AddElement(IViewport element)
{
if (!(element is IPdfObject)) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15), element as IPdfObject);
}

protected void AddLabel()
{
TextElement label = new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), label);
}

private void Initialize()
{
this.AddLabel();
this.backColor = Color.Empty;
this.spacing = 0f;
this.InitializeSource();
}

private void WriteAppearance()
{
this.InitializeSource();
Color color = this.BackColor;
// A color entry is added only for a non-empty color and only if the key is absent, so a later
// LayoutContent call keeps the earlier entry.
if (!color.IsEmpty && !this.ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)))
{
ElementList colors = new ElementList(PdfUtilities.CreateColorValues(this.BackColor));
this.SetValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), colors);
}

if (!this.ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)))
{
// The fallback array is [0, 0, spacing]; for example, a Spacing of 1.5 gives 0 0 1.5.
IntegerElement zero = new IntegerElement(0L); ElementList border = new ElementList();
border.Add(zero); border.Add(zero); border.Add(new PdfRealValue(this.Spacing));
this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), border);
}

if (!this.ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)))
this.AddValue(this.GetDefaultKind());
}

private void WriteContent()
{
if (this.content != null) this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), this.content);

// BoxMode.None2 forces the Print flag, and because it is merged into the field it stays set after
// writing.
if (this.document.GetBoxMode() == BoxMode.None2) this.flags |= FieldSource.Print;

// Zero flags produce no entry.
if (this.flags != 0) this.WriteFlags();

this.WriteOwner();
}

private void WriteOwner()
{
if (this.owner == null) return;
TextElement key = this.CreateKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
this.Add(key, this.owner);
}

protected virtual void LayoutContent()
{
this.WriteAppearance();
this.WriteContent();
}

internal RectangleF TransformBounds(RectangleF bounds)
{
RectangleF pdfRect = bounds;
// Without a parent the rectangle is returned unchanged.
if (this.source == null) return pdfRect;
RepeatingCanvasRenderer renderer = this.source.Renderer() as RepeatingCanvasRenderer;
// The renderer first adjusts the rectangle in place, then only its location is mapped through
// TransformPoint, so the size keeps the adjusted values.
renderer.AdvanceRectangle(ref pdfRect);
PointF location = renderer.TransformPoint(pdfRect.X, pdfRect.Y);
pdfRect.Location = location;

return pdfRect;
}

private void WriteFlags()
{
// The flags are stored as their integer value.
IntegerElement value = new IntegerElement((long)this.flags);
this.SetValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), value);
}
}
}
