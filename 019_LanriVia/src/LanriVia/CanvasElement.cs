using System;

namespace LanriVia
{
  // ----------------------------
  internal class CanvasElement: CanvasElementBase
  // ----------------------------
  {
    private RepeatingCanvasPageEvent pageEvent;

    // -------------------------
    protected internal override string GetTitle()
    // -----------------------
    {
      return DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 19 );
    }

    // ---------------------------------------------------------------------------------
    public CanvasElement( CanvasContext context, System.Drawing.RectangleF bounds, RepeatingCanvasPageEvent pageEvent )
      :
      base( context, bounds )
    // ---------------------------------------------------------------------------------
    {
      if ( pageEvent == null )
      {
        throw new System.Exception( "dto" );
      }

      this.pageEvent = pageEvent;
      this.Initialize();
    }

    // -------------------------
    protected override void Bind( ElementWalker walker )
    // -----------------------
    {

    }

    // -------------------------------------------------
    protected override void LayoutElement( RepeatingCanvas8 canvas )
    // -------------------------------------------------
    {
      if ( ( this.Bounds.IsEmpty == false ) )
      {
        base.LayoutElement( canvas );
      }
    }

    // -------------------------------
    private void Initialize()
    // ---------------------------------
    {
      this.SetOutputEntry();
    }

    // -----------------------------
    private void SetOutputEntry()
    // -------------------------------
    {
      PageWrapper outputBackupInfo = new PageWrapper( pageEvent );
      this.SetElementByName( "OutputBackup", ( IPdfElement ) ( outputBackupInfo ) );
    }
  }
}
