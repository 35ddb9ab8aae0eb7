/*
 * Declares internal contracts: a byte sink that writes under an object id with an encryption
 * handler, a viewport, a form field, and a disposable document reader.
 */
using System;
using System.Drawing;

namespace LanriVia
{
    internal interface IByteSink
    {
        bool IsReady();
        void Write(EncryptionHandler encryption, long objectId);
        void Flush();
    }

    /// <summary>
    /// Each setting is a method pair: the parameterless overload reads the value and the
    /// one-argument overload writes it.
    /// </summary>
    internal interface IViewport
    {
        PointF Origin();
        void Origin(PointF value);
        float Zoom();
        void Zoom(float value);
        AnnotationParent Mode();
        void Mode(AnnotationParent value);
        DestinationViewKind Offset();
        void Offset(DestinationViewKind value);
    }

    internal interface IFormField
    {
        ActionSpec Action();
        string Title();
        void Title(string value);
        FieldSource Source();
        void Source(FieldSource value);
        CertificateEntry Rules();
        string Label();
        void Label(string value);
        string Hint();
        void Hint(string value);
        bool IsRequired();
        void IsRequired(bool value);
        LayoutSpec Layout();
        void Layout(LayoutSpec value);
    }

    /// <summary>
    /// Inheriting IDisposable lets a reader be placed in a using block.
    /// </summary>
    internal interface IDocumentReader : IDisposable
    {
        bool HasMore();
    }
}
