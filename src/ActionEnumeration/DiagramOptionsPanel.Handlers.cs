/*
 * Copies each options control's state into the DiagramDisplayOptions held by currentDisplayOptions
 * (some handlers use the DisplayOptions property instead), one handler per control group. Most
 * handlers return early until isLoaded is set, so filling the controls from code does not write
 * back into the options. It also records which nodes of the ListTypes and ListCaseFiles lists are
 * expanded, keyed by each node's Tag string, in the static barrierTreeStates and shapeTreeStates
 * dictionaries. Those dictionaries round-trip through the "tree_view_nodes" XML fragment in
 * Config. Default-font notifications go out through the defaultFontsChanged delegate, gated by
 * RaiseFontChanges.
 */
#region Using directives

using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;

using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;
using Config = Tordaza.BowTieXP.Config;

#endregion

namespace ActionEnumeration
{
  public sealed partial class DiagramOptionsPanel : UserControl
  {
    #region template override interface

    /// <summary>
    /// Backed by raiseFontChanges. Assigning the value it already holds does nothing; only a real
    /// change calls RefreshView.
    /// </summary>
    public bool RaiseFontChanges
    {
      get
      {
        return raiseFontChanges;
      }
      set
      {
        if ( raiseFontChanges != value )
        {
          raiseFontChanges = value;
          RefreshView();
        }
      }
    }
    
    /// <summary>
    /// Custom accessors store subscribers in the defaultFontsChanged field, which
    /// RaiseDefaultFontsChanged reads when it fires the event.
    /// </summary>
    public event DefaultFontsChangedHandler DefaultFontsChanged
    {
      add
      {
        defaultFontsChanged += value;
      }
      remove
      {
        defaultFontsChanged -= value;
      }
    }

    private void ShapeSizingChanged ( object sender, EventArgs e )
    {

      if ( ! isLoaded )
        return;

      // The else-if chain means the first checked radio wins; if none of the three is checked,
      // ShapeSizingMode keeps its previous value.
      if ( RadioAlignCenter.Checked )
        currentDisplayOptions.ShapeSizingMode = 
          DiagramDisplayOptions.ShapeSizingModeEnum.Dynamic;
      else if ( RadioAlignLeft.Checked )
        currentDisplayOptions.ShapeSizingMode = 
          DiagramDisplayOptions.ShapeSizingModeEnum.Fixed;
      else if ( RadioBorderThick.Checked )
        currentDisplayOptions.ShapeSizingMode = 
          DiagramDisplayOptions.ShapeSizingModeEnum.FixedNoExtraInfo;

    }

    private void BowTieAlignmentChanged(object sender, EventArgs e)
    {
      if (!isLoaded)
        return;

      // These are two independent ifs, so if neither radio is checked the alignment is left
      // unchanged.
      if (RadioBorderThin.Checked) currentDisplayOptions.BowTieAlignment = DiagramDisplayOptions.BowTieAlignmentEnum.Default;
      if (RadioBorderNone.Checked) currentDisplayOptions.BowTieAlignment = DiagramDisplayOptions.BowTieAlignmentEnum.JustifyThreatsAndConsequences;

    }
    

    private void LineThicknessChanged ( object sender, EventArgs e )
    {
      if ( ! isLoaded )
        return;

      // Convert.ToInt32 on a decimal rounds to the nearest integer, with ties going to the even
      // value (2.5 becomes 2). The (int) casts in BarrierDimensionsChanged truncate instead.
      currentDisplayOptions.DiagramLineThickness = 
      Convert.ToInt32 ( NumericMargin.Value );

    }
    
    private void CompactDiagramChanged ( object sender, EventArgs e )
    {
      if ( !isLoaded )
        return;

      currentDisplayOptions.CompactDiagram = 
        compactDiagramCheck.Checked;
    }

    private void BezierEdgesChanged ( object sender, EventArgs e )
    {
      if ( !isLoaded )
        return;

      currentDisplayOptions.DrawBowTieEdgesAsBeziers =
        CheckPreviewEnabled.Checked;
    }
    
    private void ExtraInfoColorChanged( object sender, EventArgs e )
    {
      if ( !isLoaded )
        return;

      // With neither radio checked, ExtraInfoColorLocation keeps its old value.
      if ( RadioGridOff.Checked )
        currentDisplayOptions.ExtraInfoColorLocation = 
          DiagramDisplayOptions.ExtraInfoColorLocationEnum.FullyFill;
      if ( RadioGridOn.Checked )
        currentDisplayOptions.ExtraInfoColorLocation = 
          DiagramDisplayOptions.ExtraInfoColorLocationEnum.FlagBox;
    }

    private void BarrierDimensionsChanged ( object sender, EventArgs e )
    {
      if ( !isLoaded )
        return;

      // Every dimension is rewritten from its control whichever one changed, so one handler can
      // serve all of these numeric controls. The (int) cast drops the fraction, so 12.7 becomes
      // 12.
      currentDisplayOptions.BarrierWidth =
        (int) NumericSpacingY.Value;
      currentDisplayOptions.BowTieEventWidth =
        (int) NumericOffset.Value;
      currentDisplayOptions.TopEventDiameter =
        (int) NumericPadding.Value;
      currentDisplayOptions.TopEventToHazardDistance =
        (int) NumericSpacingX.Value;
      currentDisplayOptions.TopEventToShapeDistance =
        (int) NumericHeight.Value;

      currentDisplayOptions.HorizShapeSpacing =
        (int) NumericWidth.Value;
      currentDisplayOptions.VerticalShapeSpacing =
        (int) NumericRadius.Value;

      currentDisplayOptions.IncidentShapeWidth =
        (int) NumericScale.Value;

      currentDisplayOptions.TimelineShapeWidth =
        (int) NumericLimit.Value;

    }

    private void DropShadowsChanged ( object sender, EventArgs e )
    {
      if ( !isLoaded )
        return;

      currentDisplayOptions.AddDropShadows = CheckAutoSize.Checked;
    }

    private void ResetDimensionsClicked ( object sender, EventArgs e )
    {
      if ( !isLoaded )
        return;
    
      // Only the options object is reset here; the numeric controls are not updated in this
      // method.
      currentDisplayOptions.ResetShapeDimensionsToDefaults ();
      
    }

    private void HideBarrierExtraInfoChanged ( object sender, EventArgs e )
    {
      if ( ! isLoaded )
        return;
      
      // The sender is cast to CheckBox, so this handler must only be attached to a CheckBox; any
      // other sender throws InvalidCastException.
      currentDisplayOptions.HideBarrierExtraInfoUnderEF = 
        ((CheckBox) sender ).Checked;
    }

    private void CausationDescriptionOffClicked( object sender, EventArgs e )
    {
      if ( !isLoaded )
      {
        return;
      }

      // Each of the four causation handlers sets one fixed mode, so the last one clicked decides
      // the display mode.
      currentDisplayOptions.BscatCausationDescriptionDisplayMode =
        DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.Off;

    }

    private void CausationDescriptionAboveClicked( object sender, EventArgs e )
    {
      if (!isLoaded)
      {
        return;
      }

      currentDisplayOptions.BscatCausationDescriptionDisplayMode =
        DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.Above;

    }

    private void CausationDescriptionBelowClicked( object sender, EventArgs e )
    {
      if ( !isLoaded )
      {
        return;
      }

      currentDisplayOptions.BscatCausationDescriptionDisplayMode =
        DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.Below;

    } //CausationDescriptionBelowClicked

    private void CausationDescriptionHideCategoriesClicked( object sender, EventArgs e )
    {
      if ( !isLoaded )
      {
        return;
      }

      currentDisplayOptions.BscatCausationDescriptionDisplayMode =
        DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.HideCategories;


    } //CausationDescriptionHideCategoriesClicked
    
    private void DirectEquivalentChanged ( object sender, EventArgs e )
    {
      // This handler has no isLoaded check, so it writes to the options whenever it fires.
      currentDisplayOptions.ShowDirectEquivalentItems
        = CheckToggleTwo.Checked;
    }

    private void BacklinkedEquivalentChanged(object sender, EventArgs e)
    {
      currentDisplayOptions.ShowBacklinkedEquivalentItems
        = CheckToggleOne.Checked;
    }

    private void BarrierGroupingModeChanged( object sender, EventArgs e )
    {
      RadioButton rb = ( RadioButton ) sender;

      // The radio's Tag must hold a boxed VisualBarrierGroupingMode; a null or other-typed Tag
      // makes the unboxing cast throw.
      DiagramDisplayOptions.VisualBarrierGroupingMode vbgm = ( DiagramDisplayOptions.VisualBarrierGroupingMode )rb.Tag;
      // The write goes through the DisplayOptions property rather than the currentDisplayOptions
      // field.
      this.DisplayOptions.VisualBarrierGrouping = vbgm;
    }

    private void BarrierGroupingLongTextChanged(object sender, EventArgs e)
    {
      if ( ! isLoaded )
        return;

      this.DisplayOptions.VisualBarrierGroupingLongTextFormat =
        CheckFlagFive.Checked;
    }

    private void BarrierGroupingControlCountChanged(object sender, EventArgs e)
    {
      if ( !isLoaded )
        return;

      this.DisplayOptions.VisualBarrierGroupingShowControlCount =
        CheckFlagFour.Checked;
    }

    private void BarrierGroupingAggregateInfoChanged(object sender, EventArgs e)
    {
      if ( ! isLoaded )
        return;

      this.DisplayOptions.VisualBarrierGroupingShowAggregateExtraInfo =
        CheckFlagThree.Checked;
    }

    private void BarrierGroupingColorizeMainChanged(object sender, EventArgs e)
    {
      if ( !isLoaded )
        return;

      this.DisplayOptions.VisualBarrierGroupingColorizeMainShape =
        CheckFlagOne.Checked;
    }
    
    private void BarrierGroupingColorizeMemberChanged(object sender, EventArgs e)
    {
      if ( !isLoaded )
        return;

      this.DisplayOptions.VisualBarrierGroupingColorizeMemberBackground =
        CheckFlagTwo.Checked;
    }

    private FontDialog ShowFontDialog ( Font font, Color color )
    {
      // Convenience overload that always shows the colour picker.
      return ShowFontDialog ( font, color, true );
    }

    /// <summary>
    /// showColor only controls whether the colour picker is shown. The dialog is returned without being
    /// shown, and the caller owns it and should dispose it.
    /// </summary>
    private FontDialog ShowFontDialog ( Font font, Color color, bool showColor )
    {
      FontDialog fd = new FontDialog ();
      fd.Font = font;
      fd.Color = color;
      fd.AllowScriptChange = true;
      fd.AllowSimulations = false;
      fd.AllowVectorFonts = true;
      fd.AllowVerticalFonts = false;
      // The dialog only accepts fonts that exist, hides vector-simulated styles and vertical
      // fonts, and lets the user change the script.
      fd.FontMustExist = true;
      fd.FixedPitchOnly = false;
      fd.ScriptsOnly = true;
      fd.ShowApply = false;
      fd.ShowColor = showColor;
      fd.ShowEffects = true;
      fd.ShowHelp = false;

      return fd;
    }


    #region state preservation

    public void SaveTreeStates ()
    {
      // The two lists are independent, so the order of these calls does not matter. This only
      // fills the static dictionaries; SaveTreeStatesToConfig persists them.
      SaveBarrierTreeStates();
      SaveShapeTreeStates();
    }

    public void RestoreTreeStates ()
    {
      RestoreBarrierTreeStates();
      RestoreShapeTreeStates();
    }

    private void SaveBarrierTreeStates()
    {
      // Clearing first drops entries for nodes that are no longer in the list. Nodes whose Tag is
      // null are skipped, and when two nodes share a Tag string the later one wins.
      barrierTreeStates.Clear();
      foreach ( ClvItem node in ListTypes.Items )
      {
        if ( node.Tag != null )
        {
          string databasename = node.Tag.ToString();
          // XmlConvert.ToString stores the flag as "true" or "false", which XmlConvert.ToBoolean
          // reads back on restore.
          barrierTreeStates[ databasename ] = XmlConvert.ToString( node.Expanded );
        }
      }
    }

    private void RestoreBarrierTreeStates()
    {
      foreach ( ClvItem node in ListTypes.Items )
      {
        string database_name = node.Tag.ToString();
        // Nodes with no saved entry keep their current Expanded state.
        if ( barrierTreeStates.ContainsKey( database_name ))
        {
          node.Expanded = XmlConvert.ToBoolean( barrierTreeStates[ database_name ]);
        }
      }
    }

    private void SaveShapeTreeStates()
    {
      // Unlike the barrier list, every node is recorded here, so each Tag is dereferenced.
      shapeTreeStates.Clear();
      foreach ( ClvItem node in ListCaseFiles.Items )
      {
        string fragment_name = node.Tag.ToString();
        shapeTreeStates[ fragment_name ] = XmlConvert.ToString( node.Expanded );
      }
    }

    private void RestoreShapeTreeStates()
    {
      foreach ( ClvItem node in ListCaseFiles.Items )
      {
        string fragment_name = node.Tag.ToString();
        if ( shapeTreeStates.ContainsKey( fragment_name ))
        {
          node.Expanded = XmlConvert.ToBoolean( shapeTreeStates[ fragment_name ]);
        }
      }
    }


    /// <summary>
    /// Static, so it writes the dictionaries shared by every panel instance. Its event-handler
    /// signature lets it be attached to an event.
    /// </summary>
    private static void SaveTreeStatesToConfig ( object sender, EventArgs e )
    {
      Config.FragmentWriter w = Config.CreateFragmentWriter();

      // The layout is tree_view_nodes, then an expanded section and a fragments section, each with
      // a count followed by guid/expanded pairs. For two barrier entries that gives a count of 2
      // and then four elements in alternating order.
      w.XmlWriter.WriteStartElement( "tree_view_nodes" );
      int count = barrierTreeStates.Count;
      w.XmlWriter.WriteStartElement( "expanded" );
      // The count is written before the pairs so the loader knows how many pairs to read, since
      // both the pair elements and the section share element names.
      w.XmlWriter.WriteElementString( "count", XmlConvert.ToString ( count ));
      foreach ( string key in barrierTreeStates.Keys )
      {
        w.XmlWriter.WriteElementString( "guid", key );
        w.XmlWriter.WriteElementString( "expanded", barrierTreeStates[ key ]);
      }
      w.XmlWriter.WriteEndElement();
      
      w.XmlWriter.WriteStartElement ( "fragments" );
      count = shapeTreeStates.Count;
      w.XmlWriter.WriteElementString( "count", XmlConvert.ToString ( count ));
      foreach ( string key in shapeTreeStates.Keys )
      {
        w.XmlWriter.WriteElementString( "guid", key );
        w.XmlWriter.WriteElementString( "expanded", shapeTreeStates[ key ]);
      }
      w.XmlWriter.WriteEndElement();
      
      w.XmlWriter.WriteEndElement();

      // The finished fragment string replaces any earlier "tree_view_nodes" entry in the config
      // dictionary.
      Config.Inst.XmlFragmentDictionary["tree_view_nodes"] = w.ToString();
    }

    private static void LoadTreeStatesFromConfig()
    {
      try
      {
        // Without a saved fragment, both dictionaries are left as they are.
        if ( Config.Inst.XmlFragmentDictionary.ContainsKey( "tree_view_nodes" ))
        {
          // Both dictionaries are cleared before parsing. If parsing fails partway, whatever was
          // read up to that point stays in them.
          barrierTreeStates.Clear();
          shapeTreeStates.Clear();

          var fragment = Config.Inst.XmlFragmentDictionary["tree_view_nodes"];
          XmlReader r = Config.CreateFragmentReader( fragment );

          r.ReadStartElement( "tree_view_nodes" );
          // Elements are read in exactly the order SaveTreeStatesToConfig writes them; a fragment
          // in any other order throws and ends the load.
          r.ReadStartElement( "expanded" );
          int count = XmlConvert.ToInt32( r.ReadElementString( "count" ));
          for ( int i = 0; i < count; i++ )
          {
            string guid = r.ReadElementString( "guid" );
            string expanded = r.ReadElementString( "expanded" );
            // The value is kept as the raw string; XmlConvert.ToBoolean parses it only when the
            // trees are restored.
            barrierTreeStates[ guid ] = expanded;
          }
          r.ReadEndElement();
          
          r.ReadStartElement( "fragments" );
          count = XmlConvert.ToInt32( r.ReadElementString( "count" ));
          for ( int i = 0; i < count; i++ )
          {
            string guid = r.ReadElementString( "guid" );
            string expanded = r.ReadElementString( "expanded" );
            shapeTreeStates[ guid ] = expanded;
          }
          r.ReadEndElement();
          r.ReadEndElement();
        }
      }
      catch { }
    }
    #endregion state preservation

    private void RaiseDefaultFontsChanged ()
    {
      // Nothing is raised before display options exist or while RaiseFontChanges is false.
      if ( currentDisplayOptions == null )
        return;
      
      if ( ! this.RaiseFontChanges )
        return;

      // The delegate is copied to a local so that an unsubscribe between the null check and the
      // call cannot leave raise null.
      DefaultFontsChangedHandler raise = defaultFontsChanged;

      if ( raise != null )
      {
        DefaultFontsEventArgs e = new DefaultFontsEventArgs ();
        // The event arguments carry the fonts as they are at the moment of raising, read from
        // currentDisplayOptions.
        e.DefaultFont = currentDisplayOptions.DefaultFont;
        e.DefaultExtraInfoFont = currentDisplayOptions.DefaultExtraInfoFont;
        raise ( this, e );
      }
    }

    private void DefaultFontsRequested ( object sender, EventArgs e )
    {
      if ( ! isLoaded )
        return;
      
      // This forwards an explicit request from a control, but only after the panel has loaded.
      RaiseDefaultFontsChanged();
    }

    protected override void Dispose ( bool disposing )
    {
      // This is the designer pattern: owned components are disposed only on an explicit Dispose,
      // not during finalization.
      if ( disposing && components != null )
      {
        components.Dispose ();
      }
      base.Dispose ( disposing );
    }
    #endregion template overrides

    
  }
}
