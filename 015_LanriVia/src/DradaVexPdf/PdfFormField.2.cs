using System;
using System.Runtime.InteropServices;
using System.Drawing;
using DradaVexPdf;

namespace DradaVexPdf
{
        [ClassInterface(ClassInterfaceType.AutoDual)]
        public class PdfFormField
        {
            internal LanriVia.PdfObjectBase Impl;

            internal PdfFormField(LanriVia.PdfObjectBase A_0)
            {
                this.Impl = A_0;
            }

            public PdfActionBase Action
            {
                set
                {
                    try
                    {
                        this.Impl.GetActionTarget().SetAction(value.Implementation);
                    }
                    catch (Exception)
                    {
                        throw new DradaVexPdfException("Error setting PdfFormField.Action\r\n");
                    }
                }
            }

            public string Name
            {
                get
                {
                    return this.Impl.GetName();
                }
                set
                {
                    try
                    {
                        this.Impl.SetName(value);
                    }
                    catch (Exception)
                    {
                        throw new DradaVexPdfException("Error setting PdfFormField.Name\r\n");
                    }
                }
            }

            public object Value
            {
                get
                {
                    return this.Impl.GetValue();
                }
                set
                {
                    try
                    {
                        this.Impl.SetValue(value);
                    }
                    catch (Exception)
                    {
                        throw new DradaVexPdfException("Error setting PdfFormField.Value\r\n");
                    }
                }
            }

            public object DefaultValue
            {
                get
                {
                    return this.Impl.GetDefaultValue();
                }
                set
                {
                    try
                    {
                        this.Impl.SetDefaultValue(value);
                    }
                    catch (Exception)
                    {
                        throw new DradaVexPdfException("Error setting PdfFormField.DefaultValue\r\n");
                    }
                }
            }

            public bool ReadOnly
            {
                get
                {
                    return this.Impl.GetReadOnly();
                }
                set
                {
                    try
                    {
                        this.Impl.SetReadOnly(value);
                    }
                    catch (Exception)
                    {
                        throw new DradaVexPdfException("Error setting PdfFormField.ReadOnly\r\n");
                    }
                }
            }

            public bool Required
            {
                get
                {
                    return this.Impl.GetRequired();
                }
                set
                {
                    try
                    {
                        this.Impl.SetRequired(value);
                    }
                    catch (Exception)
                    {
                        throw new DradaVexPdfException("Error setting PdfFormField.Required\r\n");
                    }
                }
            }

            public bool Export
            {
                get
                {
                    return Impl.GetExport();
                }
                set
                {
                    try
                    {
                        this.Impl.SetExport(value);
                    }
                    catch (Exception)
                    {
                        throw new DradaVexPdfException("Error setting PdfFormField.Export\r\n");
                    }
                }
            }

            public string ToolTip
            {
                get
                {
                    return this.Impl.GetToolTip();
                }
                set
                {
                    try
                    {
                        this.Impl.SetToolTip(value);
                    }
                    catch (Exception)
                    {
                        throw new DradaVexPdfException("Error setting PdfFormField.ToolTip\r\n");
                    }
                }
            }

            public PdfFormFieldStyle Style
            {
                get
                {
                    return PdfFormFieldStyle.Wrap(this.Impl.GetStyle());
                }
                set
                {
                    try
                    {
                        this.Impl.SetStyle(value.StyleImpl);
                    }
                    catch (Exception)
                    {
                        throw new DradaVexPdfException("Error setting PdfFormField.Style\r\n");
                    }
                }
            }

            public RectangleF BoundingRectangle
            {
                get
                {
                    return this.Impl.GetBoundingRectangle();
                }
                set
                {
                    try
                    {
                        this.Impl.SetBoundingRectangle(value);
                    }
                    catch (Exception)
                    {
                        throw new DradaVexPdfException("Error setting PdfFormField.BoundingRectangle\r\n");
                    }
                }
            }

            public bool Flatten
            {
                get
                {
                    return this.Impl.GetFlatten();
                }
                set
                {
                    try
                    {
                        this.Impl.SetFlatten(value);
                    }
                    catch (Exception)
                    {
                        throw new DradaVexPdfException("Error setting PdfFormField.Flatten\r\n");
                    }
                }
            }
        }
}
