using System;

namespace LanriVia
{
  // This class represents an element that is assembled from an ordered collection of
  // other elements.
  // ----------------------------
  internal class ElementCollection2: CanvasElementBase, FormRadioButtonsGroupImpl, FormFieldImpl
  // ----------------------------
  {
    private int selectedIndex;

    // --------
    public ElementCollection2( CanvasContext context )
      :
      base( context, System.Drawing.RectangleF.Empty )
    // --------
    {
      this.Flags = ( this.Flags | ( ElementFlags.Container | ElementFlags.Group ) );
      this.Flags = ( this.Flags & ( ~ElementFlags.Rendered ) );
    }

    // ----------------------------------------
    protected internal override string GetTitle()
    // ----------------------------------------
    {
      return DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 11 );
    }

    // ----------------------------------------
    protected override void OnInitialize()
    // ----------------------------------------
    {
      this.SetElementByName( "BackupCanvas", ( IPdfElement ) ( this.MakeKey( "BackupCanvas" ) ) );

      this.SetSelectedValue();
      this.AddToggleButtons();
    }

    // ------------------------------------------------
    protected override void Bind( ElementWalker walker )
    // ------------------------------------------------
    {
      foreach ( RadioButtonWidget sourceCanvasInfo in this.GetChildren() )
      {
        sourceCanvasInfo.PaintCircle();
      }
    }

    // ------------------------------------------------
    public override void DetachHandler( ElementWalker walker )
    // ------------------------------------------------
    {
      walker.AddPageEnd( new LinkCollection( this.OnPageEvent ) );
    }

    // -----------------------------------------------
    public override void AttachHandler( ElementWalker walker )
    // -----------------------------------------------
    {
      walker.RemovePageEnd( new LinkCollection( this.OnPageEvent ) );

      foreach ( RadioButtonWidget sourceCanvasInfo in this.GetChildren() )
      {
        sourceCanvasInfo.ResetState();
      }
    }

    // -------------------------------------------------
    protected override void LayoutElement( RepeatingCanvas8 canvas )
    // -------------------------------------------------
    {
    }


    // --------------------------------------------------------------------
    public FormRadioButtonImpl AddElement( System.Drawing.RectangleF bounds, string fieldName )
    // --------------------------------------------------------------------
    {
      if ( fieldName == null )
      {
        throw new System.Exception( "sourceElementID" );
      }

      return this.CreateElement( bounds, fieldName, this.Context );
    }


    // -----------------------------------------------------------------------
    public FormRadioButtonImpl CreateElement( System.Drawing.RectangleF bounds, string fieldName, CanvasContext context )
    // ------------------------------------------------------------------------
    {
      if ( fieldName == null )
      {
        throw new System.Exception( "sourceElementID" );
      }

      if ( context == null )
      {
        throw new System.Exception( "sourceRenderArea" );
      }

      RadioButtonWidget sourceCanvasInfo = new RadioButtonWidget( context, this, bounds, fieldName );
      if ( ( this.GetChildren().Count < 1 ) )
      {
        sourceCanvasInfo.Checked = true;
        selectedIndex = 0;
      }
      this.GetChildren().Add( sourceCanvasInfo );
      return sourceCanvasInfo;
    }

    // ---------------------------------
    public void SelectElement( int index )
    // --------------------------------
    {
      if ( ( index < 0 ) )
      {
        throw new System.Exception( "sIndex" );
      }

      if ( ( index >= this.GetChildren().Count ) )
      {
        throw new System.Exception( "sIndex" );
      }

      if ( ( index == selectedIndex ) )
      {
        return;
      }

      ( ( RadioButtonWidget ) ( this.GetChildren()[index] ) ).Checked = true;
      ( ( RadioButtonWidget ) ( this.GetChildren()[selectedIndex] ) ).Checked = false;
      selectedIndex = index;
    }


    // ----------------------------------------
    public void SelectByName( string fieldName )
    // ----------------------------------------
    {
      int foundAtPos = 0;
      bool found = false;
      foundAtPos = 0;

      while ( ( foundAtPos < this.GetChildren().Count ) )
      {
        if ( ( ( ( RadioButtonWidget ) ( this.GetChildren()[foundAtPos] ) ).FieldName == fieldName ) )
        {
          found = true;
          break;
        }

        foundAtPos = ( foundAtPos + 1 );
      }

      if ( found )
      {
        this.SelectElement( foundAtPos );
      }
    }


    // ------------------------------------
    public void SelectItem( FormRadioButtonImpl item )
    // -------------------------------------
    {
      if ( ( item == null ) )
      {
        throw new System.Exception( "source" );
      }

      if ( this.GetChildren().Contains( ( item as IPdfElement ) ) )
      {
        this.SelectElement( this.GetChildren().IndexOf( ( item as IPdfElement ) ) );
      }
      else
      {
        throw new System.Exception( "source" );
      }
    }


    // -----------------------------------
    public FormRadioButtonImpl this[ string fieldName ]
    // ------------------------------------
    {
      get
      {
        foreach ( FormRadioButtonImpl sc in this.GetChildren() )
        {
          if ( ( ( sc.GetName() == fieldName ) ) )
          {
            return sc;
          }
        }

        return null;
      }
    }


    // ------------------------------
    public FormRadioButtonImpl this[ int index ]
    // --------------------------------
    {
      get
      {
        if ( ( ( index >= 0 ) && ( index < this.GetChildren().Count ) ) )
        {
          return ( this.GetChildren()[index] as FormRadioButtonImpl );
        }

        throw new System.Exception( "sIndex" );
      }
    }


    // -------------------------
    public int ItemCount()
    // -----------------------
    {
      return this.GetChildren().Count;
    }

    // ---------------------
    private void AddToggleButtons()
    // ----------------------
    {
      ElementList toggleButtons = new ElementList();

      for ( int i = 0; ( i < this.GetChildren().Count ); i++ )
      {
        PageWrapper sourceElementActionsToggler = new PageWrapper( ( this.GetChildren()[i] as IPdfElement ) );
        toggleButtons.AddElement( ( IPdfElement ) ( sourceElementActionsToggler ) );
      }

      Add( "ToggleSourceElementActionsCommandButtons", ( IPdfElement ) ( toggleButtons ) );
    }

    // ------------------------------
    private void SetSelectedValue()
    // --------------------------------
    {
      this.SetElementByName( "SourceCanvas", ( IPdfElement ) ( this.MakeKey( ( this.GetChildren()[selectedIndex] as RadioButtonWidget ).FieldName ) ) );
      this.SetElementByName( "SourceCanvas", ( IPdfElement ) ( this.MakeKey( ( this.GetChildren()[selectedIndex] as RadioButtonWidget ).FieldName ) ) );
    }
  }

}
