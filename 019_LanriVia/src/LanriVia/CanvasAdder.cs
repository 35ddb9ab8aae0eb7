/*
 * Holds two small types. CanvasAdder is a PdfDictionary that stores styled text under the text
 * itself as the key. StyledElement is a view over state tied to an ElementWalker: its properties
 * read and write an EncryptionHandler that is created from the walker on first use and then kept.
 * Each boolean property maps to one ElementFlags bit of the handler's password-source value.
 * StyledElement also offers ItemLoader factories and builds a single PageElement renderer, which
 * it caches for later calls.
 */
using System;
using System.Drawing;

namespace LanriVia
{
   /// <summary>
   /// Entries are added through AddText; both constructors only defer to PdfDictionary.
   /// </summary>
   internal class CanvasAdder:  PdfDictionary
   {
      public CanvasAdder()
      {
      }
      internal CanvasAdder(PdfDictionary source) : base(source)
      {
      }
      /// <summary>
      /// Null text throws; otherwise the style is wrapped in a PageWrapper and stored under the
      /// text string.
      /// </summary>
      public void AddText(StyledText text)
      {
         if ((text == null ) )
            throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
         PageWrapper wrapper = new PageWrapper(text.GetStyle());
         Add(text.GetText(), (IPdfElement )wrapper);
      }
   }

   /// <summary>
   /// All state lives in the lazily created handler and the cached renderer, and the walker given
   /// to the constructor is required and reused for both.
   /// </summary>
   internal sealed class StyledElement
   {
      public string  Title
      {
         get { return GetState().GetOwnerPassword() ; }
         set { GetState().SetOwnerPassword(value); }
      }
      public string  Caption
      {
         get { return GetState().GetUserPassword() ; }
         set { GetState().SetUserPassword(value); }
      }
      public bool  IsBold
      {
         // Each flag getter tests one bit. The setter ORs the bit in to set it or ANDs with its
         // complement to clear it, leaving the other bits unchanged; for example, clearing NoPrint
         // from NoPrint|Hidden leaves Hidden.
         get { return (GetState().GetPasswordSource() & ElementFlags .NoPrint)> 0; }
         set
         {
            ElementFlags k = value ?GetState().GetPasswordSource()| ElementFlags .NoPrint:GetState().GetPasswordSource()& ~ElementFlags .NoPrint;
            GetState().SetPasswordSource(k);
         }
      }
      public bool  IsItalic
      {
         get { return (GetState().GetPasswordSource() & ElementFlags .Hidden)> 0; }
         set
         {
            ElementFlags k = value ?GetState().GetPasswordSource()| ElementFlags .Hidden:GetState().GetPasswordSource()& ~ElementFlags .Hidden;
            GetState().SetPasswordSource(k);
         }
      }
      public bool  IsUnderlined
      {
         get { return (GetState().GetPasswordSource() & ElementFlags .Collapsed)> 0; }
         set
         {
            ElementFlags k = value ?GetState().GetPasswordSource()| ElementFlags .Collapsed:GetState().GetPasswordSource()& ~ElementFlags .Collapsed;
            GetState().SetPasswordSource(k);
         }
      }
      public bool  IsStrikethrough
      {
         get { return (GetState().GetPasswordSource() & ElementFlags .Fitted)> 0; }
         set
         {
            ElementFlags k = value ?GetState().GetPasswordSource()| ElementFlags .Fitted:GetState().GetPasswordSource()& ~ElementFlags .Fitted;
            GetState().SetPasswordSource(k);
         }
      }
      public bool  IsOutlined
      {
         get { return (GetState().GetPasswordSource() & ElementFlags .ShowOnFirstPage)> 0; }
         set
         {
            ElementFlags k = value ?GetState().GetPasswordSource()| ElementFlags .ShowOnFirstPage:GetState().GetPasswordSource()& ~ElementFlags .ShowOnFirstPage;
            GetState().SetPasswordSource(k);
         }
      }
      public bool  IsLocked
      {
         get { return (GetState().GetPasswordSource() & ElementFlags .Locked)> 0; }
         set
         {
            ElementFlags k = value ?GetState().GetPasswordSource()| ElementFlags .Locked:GetState().GetPasswordSource()& ~ElementFlags .Locked;
            GetState().SetPasswordSource(k);
         }
      }
      public ElementTarget  Target
      {
         get { return GetState().GetKeyStrength(); }
         set
         {
            // Writes only when the value differs, so setting the current target makes no handler
            // call.
            if ( GetState().GetKeyStrength() != value)
            {
               GetState().SetKeyStrength(value);
            }
         }
      }
      internal PageElement  GetRenderer
      {
         get { return renderer; }
      }
      /// <summary>
      /// Creates the handler on first access; later calls return the same instance.
      /// </summary>
      internal EncryptionHandler GetState()
      {
         if (handler == null )
         {
            CreateHandler();
         }
         return handler;
      }
      public StyledElement(ElementWalker walker)
      {
         if ((walker == null ) )
            throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
         this.walker = walker;
      }
      /// <summary>
      /// Each factory returns a new ItemLoader typed as NativeCertificateList, and the instance
      /// CreateElement overloads just forward to these.
      /// </summary>
      public static NativeCertificateList CreateDefault()
      {
         return new ItemLoader();
      }
      public static NativeCertificateList CreateFrom(ElementSpec spec)
      {
         return new ItemLoader(spec);
      }
      public static NativeCertificateList CreateFrom(string source, string option)
      {
         return new ItemLoader(source, option);
      }
      public NativeCertificateList CreateElement()
      {
         return CreateDefault();
      }
      public NativeCertificateList CreateElement(ElementSpec spec)
      {
         return CreateFrom(spec);
      }
      public NativeCertificateList CreateElement(string source, string option)
      {
         return CreateFrom(source, option);
      }
      /// <summary>
      /// Arguments are null-checked on every call, but only the first call builds the PageElement.
      /// Later calls return that same renderer even when given a different context, bounds or
      /// certificate.
      /// </summary>
      public ElementBase2 BuildRenderer(CanvasContext context, RectangleF bounds, NativeCertificate certificate)
      {
         if ((context == null ) )
            throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
         else
            if ((certificate == null ) )
            throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
         if (renderer != null )
            return renderer;
         renderer = new PageElement(walker, certificate, context, bounds);
         return renderer;
      }
      private void CreateHandler()
      {
         handler = new EncryptionHandler(walker);
      }
      private PageElement renderer;
      private EncryptionHandler handler;
      private ElementWalker walker;
   }
}
