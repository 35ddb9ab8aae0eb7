/*
 * Builds a tree of canvas nodes from a PDF dictionary, but only when the tree is first needed.
 * Process reads the first child and then each sibling through writer.WriteObject. For each child
 * it sets the container, color, flags, destination and name, and hands named children to ᨋ on the
 * layer. It then walks the layer's enumerator and processes each child in turn, so the whole
 * subtree is filled in depth first. The parent, next and layer getters call Process once before
 * they answer; the processed flag is shared state that stops a second run.
 */
using System;
using System.Drawing;
using DradaVexPdf;

#pragma warning disable

namespace LanriVia
{
    /// <summary>
    /// A node that fills its own children from its dictionary on first access rather than at
    /// construction.
    /// </summary>
    internal class RepeatingCanvas7 : RepeatingCanvas4
    {
        /// <summary>
        /// A null writer is rejected here, so every later WriteObject, LinkObjects and Context call
        /// can rely on writer being set.
        /// </summary>
        internal RepeatingCanvas7(PdfDictionary dictionary, PdfWriter pdfWriter): base(dictionary) {
            if (pdfWriter == null) {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("锐䠰㱲䗴啶嶸", 3));
            }
            writer = pdfWriter;
        }

        /// <summary>
        /// Runs Process before answering, so a caller never sees the parent link before the
        /// children have been read.
        /// </summary>
        protected internal override RepeatingCanvas4 GetParentCanvas() {
            if (!processed) {
                Process();
            }
            return base.GetParentCanvas();
        }

        protected internal override void SetParentCanvas(RepeatingCanvas4 canvas) {
            base.SetParentCanvas(canvas);
        }

        protected internal override RepeatingCanvas4 GetNextCanvas() {
            if (!processed) {
                Process();
            }
            return base.GetNextCanvas();
        }

        protected internal override void SetNextCanvas(RepeatingCanvas4 canvas) {
            base.SetNextCanvas(canvas);
        }

        public override CanvasLayer GetLayer() {
            if (!processed) {
                Process();
            }
            return base.GetLayer();
        }

        /// <summary>
        /// The setters only delegate and never trigger Process; only the three getters do.
        /// </summary>
        public override void SetLayer(CanvasLayer layer) {
            base.SetLayer(layer);
        }

        /// <summary>
        /// Gives String.Empty when the jt test on ajs() fails. If WriteObject returns something
        /// that is not a PdfString, `as` yields null and reading Text throws; Process catches that
        /// and leaves the name unset.
        /// </summary>
        private String ReadName() {
            if (ajs().jt(RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 4))) {
                return (writer.WriteObject(ajs().jr(RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 4))) as PdfString).Text;
            }
            return String.Empty;
        }

        /// <summary>
        /// The result starts as PdfColor2.Empty() and stays that way unless the entry exists and
        /// holds exactly three numeric components.
        /// </summary>
        private PdfColor2 ReadColor() {
            PdfColor2 result = PdfColor2.Empty();

            if (!ajs().jt(RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 11))) {
                return result;
            }

            ElementList values = writer.WriteObject(ajs().jr(RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 11))) as ElementList;
            // A list of any length other than three, or a value that is not an ElementList, falls
            // through to the empty color.
            if (values != null && values.Count == 3) {
                float red = 0f, green = 0f, blue = 0f;

                PdfRealValue realRed = values.ElementAt(0) as PdfRealValue;
                IntegerElement intRed = values.ElementAt(0) as IntegerElement;
                // Each component may be stored as a real or as an integer. Any other element type
                // stops the read at once and gives the empty color, even if earlier components
                // were valid.
                if (realRed != null)
                    red = (float)realRed.ᜄ();
                else if (intRed != null)
                    red = intRed.ᜄ();
                else
                    return result;

                PdfRealValue realGreen = values.ElementAt(1) as PdfRealValue;
                IntegerElement intGreen = values.ElementAt(1) as IntegerElement;
                if (realGreen != null)
                    green = (float)realGreen.ᜄ();
                else if (intGreen != null)
                    green = intGreen.ᜄ();
                else
                    return result;

                PdfRealValue realBlue = values.ElementAt(2) as PdfRealValue;
                IntegerElement intBlue = values.ElementAt(2) as IntegerElement;
                if (realBlue != null)
                    blue = (float)realBlue.ᜄ();
                else if (intBlue != null)
                    blue = intBlue.ᜄ();
                else
                    return result;

                // Each component is scaled by 255 and truncated by the byte cast, so [1, 0.5, 0]
                // gives (255, 127, 0), because 127.5 is cut to 127.
                result = new PdfColor2((byte)(red * 255f), (byte)(green * 255f), (byte)(blue * 255f));
            }

            return result;
        }

        /// <summary>
        /// Starts from ElementFlags2.ᜀ and ORs in the stored number. If the entry is missing or is
        /// neither real nor integer, ᜀ alone is returned.
        /// </summary>
        private ElementFlags2 ReadFlags() {
            ElementFlags2 result = ElementFlags2.ᜀ;

            if (ajs().jt(RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 16))) {
                int val = 0;
                // The entry goes through WriteObject twice, once for each type test; only one of
                // the two casts can succeed.
                PdfRealValue realValue = writer.WriteObject(ajs().jr(RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 16))) as PdfRealValue;
                IntegerElement intValue = writer.WriteObject(ajs().jr(RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 16))) as IntegerElement;
                if (realValue != null) {
                    val = (int)realValue.ᜄ();
                } else if (intValue != null) {
                    val = (int)intValue.ᜄ();
                } else {
                    return result;
                }

                // A stored value of 3 gives ᜀ | 3. A real value is truncated first, so 3.9 also
                // gives 3.
                result = (ElementFlags2)((int)result | val);
            }

            return result;
        }

        /// <summary>
        /// Builds a source from a destination entry, but only when no source is set yet, so an
        /// existing source is never replaced.
        /// </summary>
        private ElementContent2 ReadDestination() {
            if (ajs().jt(RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 5)) && base.GetSource() == null) {
                // The target may already be a destination list, or a TextElement or PdfString that
                // is passed to mf on writer.Context() to get a list.
                IPdfObject target = writer.WriteObject(ajs().jr(RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 5)));
                ElementList destination = target as ElementList;
                TextElement namedTarget = target as TextElement;
                PdfString stringTarget = target as PdfString;
                PdfContext context = writer.Context();

                // With no context, a name or string target cannot be turned into a list, so
                // destination stays null and the method returns null.
                if (context != null) {
                    if (TextElement.NotEquals(namedTarget, null)) {
                        destination = context.mf(namedTarget);
                    } else if (stringTarget != null) {
                        destination = context.mf(stringTarget);
                    }
                }

                if (destination == null) {
                    return null;
                }

                // Element 0 must lead, through ᜃ, to a PdfPageObject; anything else returns null
                // before a source is set.
                ContentElement pageReference = destination.ElementAt(0) as ContentElement;
                if (ContentElement.ᜄ(pageReference, null) || pageReference.ᜃ() == null) {
                    return null;
                }

                PdfPageObject page = pageReference.ᜃ() as PdfPageObject;
                if (page == null) {
                    return null;
                }

                // The source is set before the fit mode is checked, so a destination that holds
                // only a page still yields a page-only source.
                base.SetSource(new ElementContent2(page));

                // Elements 2, 3 and 4 are read as left, top and zoom when the mode matches. A
                // missing or non-numeric left or top stays 0.
                TextElement fitMode = destination.ElementAt(1) as TextElement;
                if (TextElement.NotEquals(fitMode, null) && fitMode.ᜄ() == RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 5)) {
                    PdfRealValue realLeft = destination.ElementAt(2) as PdfRealValue;
                    PdfRealValue realTop = destination.ElementAt(3) as PdfRealValue;
                    PdfRealValue realZoom = destination.ElementAt(4) as PdfRealValue;
                    IntegerElement intLeft = destination.ElementAt(2) as IntegerElement;
                    IntegerElement intTop = destination.ElementAt(3) as IntegerElement;
                    IntegerElement intZoom = destination.ElementAt(4) as IntegerElement;
                    float top = 0f, left = 0f, zoom = 0f;

                    // Top is turned around by subtracting it from the Height of page.oe(). For
                    // example, Height 792 and top 700 give 92.
                    if (realTop != null) {
                        top = (float)(page.oe().Height - realTop.ᜄ());
                    } else if (intTop != null) {
                        top = (float)((double)page.oe().Height - (double)intTop.ᜄ());
                    }

                    if (realLeft != null) {
                        left = (float)realLeft.ᜄ();
                    } else if (intLeft != null) {
                        left = intLeft.ᜄ();
                    }

                    base.GetSource().ko(new PointF(left, top));

                    // Zoom is applied only when element 4 is numeric; otherwise ឱ is not called,
                    // and the zoom in the source is left as it was.
                    if (realZoom != null || intZoom != null) {
                        if (realZoom != null)
                            zoom = (float)realZoom.ᜄ();
                        else
                            zoom = intZoom.ᜄ();
                        base.GetSource().ឱ(zoom);
                    }
                }

                return base.GetSource() as ElementContent2;
            }

            if (ajs().jt(RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 5)) && base.GetSource() == null) {
                IPdfObject target = (writer.WriteObject(ajs().jr(RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 5))) as PdfDictionary).jr(RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 5));
                ElementList destination = target as ElementList;
                TextElement namedTarget = target as TextElement;
                PdfString stringTarget = target as PdfString;
                PdfContext context = writer.Context();

                if (context != null) {
                    if (TextElement.NotEquals(namedTarget, null)) {
                        destination = context.mf(namedTarget);
                    } else if (stringTarget != null) {
                        destination = context.mf(stringTarget);
                    }
                }

                if (destination == null) {
                    return null;
                }

                ContentElement pageReference = destination.ElementAt(0) as ContentElement;
                if (ContentElement.ᜄ(pageReference, null) || pageReference.ᜃ() == null) {
                    return null;
                }

                PdfPageObject page = pageReference.ᜃ() as PdfPageObject;
                if (page == null) {
                    return null;
                }

                base.SetSource(new ElementContent2(page));

                TextElement fitMode = destination.ElementAt(1) as TextElement;
                if (TextElement.NotEquals(fitMode, null)) {
                    if (fitMode.ᜄ() == RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 5)) {
                        PdfRealValue realTop = destination.ElementAt(2) as PdfRealValue;
                        IntegerElement intTop = destination.ElementAt(2) as IntegerElement;
                        float top = 0f;

                        if (realTop != null) {
                            top = (float)(page.oe().Height - realTop.ᜄ());
                        } else if (intTop != null) {
                            top = (float)((double)page.oe().Height - (double)intTop.ᜄ());
                        }

                        base.GetSource().ko(new PointF(0f, top));
                    } else if (fitMode.ᜄ() == RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 5)) {
                        PdfRealValue realLeft = destination.ElementAt(2) as PdfRealValue;
                        PdfRealValue realTop = destination.ElementAt(3) as PdfRealValue;
                        PdfRealValue realZoom = destination.ElementAt(4) as PdfRealValue;
                        IntegerElement intLeft = destination.ElementAt(2) as IntegerElement;
                        IntegerElement intTop = destination.ElementAt(3) as IntegerElement;
                        IntegerElement intZoom = destination.ElementAt(4) as IntegerElement;
                        float top = 0f, left = 0f, zoom = 0f;

                        if (realTop != null) {
                            top = (float)(page.oe().Height - realTop.ᜄ());
                        } else if (intTop != null) {
                            top = (float)((double)page.oe().Height - (double)intTop.ᜄ());
                        }

                        if (realLeft != null) {
                            left = (float)realLeft.ᜄ();
                        } else if (intLeft != null) {
                            left = intLeft.ᜄ();
                        }

                        base.GetSource().ko(new PointF(left, top));

                        if (realZoom != null || intZoom != null) {
                            if (realZoom != null)
                                zoom = (float)realZoom.ᜄ();
                            else
                                zoom = intZoom.ᜄ();
                            base.GetSource().ឱ(zoom);
                        }
                    }
                }
            }

            // Returns whatever source the base holds, cast with `as`; if that source is not an
            // ElementContent2, the result is null.
            return base.GetSource() as ElementContent2;
        }

        /// <summary>
        /// Uses the dictionary of the canvas it is given but this node's writer. When the jt test
        /// fails it returns null, so the walk in Process ends at once.
        /// </summary>
        private RepeatingCanvas7 GetFirstChild(RepeatingCanvas7 canvas) {
            RepeatingCanvas7 result = null;

            PdfDictionary dictionary = canvas.ajs();
            if (dictionary.jt(RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 5))) {
                PdfDictionary child = (writer.WriteObject(dictionary.jr(RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 5))) as PdfDictionary);
                result = new RepeatingCanvas7(child, writer);
            }

            return result;
        }

        /// <summary>
        /// Unlike GetFirstChild, this passes each new sibling and its dictionary to
        /// writer.LinkObjects. It always builds a RepeatingCanvas7, so the `as` cast in Process
        /// does not lose it.
        /// </summary>
        private RepeatingCanvas4 GetNextSibling() {
            if (ajs().jt(RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 3))) {
                PdfDictionary dictionary = (writer.WriteObject(ajs().jr(RepeatingCanvasInPdfPageEventParams.DecodeString("欅䆉", 3))) as PdfDictionary);
                RepeatingCanvas4 next = new RepeatingCanvas7(dictionary, writer);
                writer.LinkObjects((IPdfObject)dictionary, (IPdfObject)next);
                return next;
            }

            return null;
        }

        /// <summary>
        /// The walk over first child and siblings must finish before the layer is enumerated; the
        /// recursion into children depends on the ᨋ calls made in the loop.
        /// </summary>
        internal void Process() {
            // Set before any work, so a call to an overriding getter during or after a failed run
            // does not start Process again.
            processed = true;
            RepeatingCanvas7 canvas = null;
            try {
                // If the first child cannot be read, Process returns with the flag already set,
                // and no child is ever filled in.
                canvas = GetFirstChild(this);
            } catch {
                return;
            }

            while (canvas != null) {
                canvas.SetContainer((CanvasOwner)this);

                // Each property has its own try block, so one bad entry, such as a malformed
                // color, does not keep the flags, destination or name from being read.
                try {
                    canvas.SetLayout(canvas.ReadColor());
                } catch {
                }

                try {
                    canvas.SetAlignment(canvas.ReadFlags());
                } catch {
                }

                try {
                    canvas.SetSource(canvas.ReadDestination());
                } catch {
                }

                try {
                    canvas.SetName(canvas.ReadName());
                } catch {
                }

                try {
                    // Only children whose GetName() result is not null are passed to ᨋ on the base
                    // layer, so only those are reached by the recursive pass below.
                    if (canvas.GetName() != null) {
                        base.GetLayer().ᨋ(canvas);
                    }
                } catch {
                }

                try {
                    // A failure while reading the next sibling returns at once, which also skips
                    // the recursive pass over the layer.
                    canvas = canvas.GetNextSibling() as RepeatingCanvas7;
                } catch {
                    return;
                }
            }

            // The layer is read through base.GetLayer() rather than the override, so this does not
            // route through Process again.
            ElementEnumerator enumerator = base.GetLayer().ᨐ();
            try {
                while (enumerator.MoveNext()) {
                    // A failing child Process is swallowed, so the remaining children are still
                    // processed.
                    RepeatingCanvas7 child = (RepeatingCanvas7)enumerator.ᨅ();
                    try {
                        child.Process();
                    } catch {
                    }
                }
            } finally {
                // The enumerator is disposed in finally, and only when it implements IDisposable,
                // so it is released even if the loop throws.
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// Set once by the constructor and shared by every child and sibling this node creates.
        /// </summary>
        private PdfWriter writer;
        /// <summary>
        /// Stays true after the first run, whether that run finished or returned early.
        /// </summary>
        private bool processed;
    }
}
