/*
 * Defines an entity, implementing ILookupItem, that pairs a code and a name with a longer
 * description and drawing settings: fill color, text color, hatch pattern and pattern color. Every
 * property setter calls EnsureWritable before storing, so all edits, including those made while
 * loading, pass the same write check. Text, validation and the list view builders show the code
 * and name in the UI. Serialize and Deserialize move all fields to and from one ThreatType XML
 * element, and Deserialize also accepts an older layout.
 */
using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data{

  [TypeDescription("Threat Type","Threat Types","Tht. Tpe.")]
  public class ThreatType: Entity , ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors{
    private string _Code = "";
    private string _Description = "";
    private string _LongDescription = "";
    private System.Drawing.Color _Color = System.Drawing.Color.Blue;
    private System.Drawing.Color _TextColor = System.Drawing.Color.Black;
    private System.Drawing.Color _PatternColor = System.Drawing.Color.White;
    /// <summary>
    /// Starts as the HatchStyle cast of -1 rather than a named member, and changes only when
    /// Pattern is set, for instance by Deserialize.
    /// </summary>
    private System.Drawing.Drawing2D.HatchStyle _Pattern = (System.Drawing.Drawing2D.HatchStyle)(-1);

    public ThreatType(BowTieCaseFile b):base(b){
    }

    [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
    [PropertyDescription("Code", PropertyCategory.None)]
    public string Code{
      get{
        return this._Code;
      }
      set{
        // The check runs before assignment, so a failing write check leaves the old code in place;
        // the other setters keep the same order.
        this.EnsureWritable();
        this._Code = value;
      }
    }
    
    [PropertyDescription("Name", PropertyCategory.None)]
    [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
    public string Description{
      get{
        return this._Description;
      }
      set{
        this.EnsureWritable();
        this._Description = value;
      }
    }

    [PropertyDescription("Description", PropertyCategory.None)]
    [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
    public string LongDescription{
      get{
        return this._LongDescription;
      }
      set{
        this.EnsureWritable();
        this._LongDescription = value;
      }
    }

    [PropertyDescription("Color", PropertyCategory.None)]
    [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
    public System.Drawing.Color Color{
      get{
        return this._Color;
      }
      set{
        this.EnsureWritable();
        if(value!=this._Color){
          this._Color = value;
        }
        
      }
    }

    [PropertyDescription("Text Color", PropertyCategory.None)]
    [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
    public System.Drawing.Color TextColor{
      get{
        return this._TextColor;
      }
      set{
        this.EnsureWritable();
        if(value!=this._TextColor){
          this._TextColor = value;
        }
        
      }
    }


    [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
    [PropertyDescription("Pattern color", PropertyCategory.None)]
    public System.Drawing.Color PatternColor{
      get{
        return this._PatternColor;
      }
      set{
        this.EnsureWritable();
        if(value!=this._PatternColor){
          this._PatternColor= value;
        }
        
      }
    }


    [PropertyDescription("Pattern", PropertyCategory.None)]
    [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
    public System.Drawing.Drawing2D.HatchStyle Pattern{
      get{
        return this._Pattern;
      }
      set{
        this.EnsureWritable();
        if(value!=this._Pattern){
          this._Pattern = value;
        }
        
      }
    }

    public override ValidationError[] Validate(){
      List<ValidationError> errors = new List<ValidationError>();
      // A null or zero-length name yields one error naming Description, while a whitespace-only
      // name passes; any other input returns an empty array, not null.
      if(this.Description == null || this.Description.Length == 0){
        errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
      }
      return errors.ToArray();
    }

    public override string Text{
      get{
        // Example: Code "T1" and Description "Fire" give "T1 Fire", and a blank or whitespace Code
        // gives "Fire"; the trim is only for the test, so a Code of " T1" is shown untrimmed.
        if(this.Code.Trim().Length>0){
          return this.Code + " " + this.Description;
        }else{
          return this.Description;
        }
      }
    }

    public override AbstractListViewColumn[] CreateColumnHeaders(){
      // The Code-then-Description column order must match how CreateListViewItem fills the item
      // and its subitem.
      AbstractListViewColumn[] cols = new AbstractListViewColumn[2];
      cols[0] = new AbstractListViewColumn();
      cols[0].Text = this.GetPropertyDescription("Code");
      cols[1] = new AbstractListViewColumn();
      cols[1].Text = this.GetPropertyDescription("Description");
      return cols;
    }

    public override AbstractListViewItem CreateListViewItem(){
      AbstractListViewItem lvi = new AbstractListViewItem(this.Code);
      lvi.SubItems.Add(new AbstractListViewSubItem(this.Description));
      // Tag holds the entity itself so that a selected row can be mapped back to this threat type.
      lvi.Tag = this;
      return lvi;
    }

    internal override void Serialize(BowTieXmlWriter writer){
      writer.BeginElement("ThreatType");
      // Base data comes first inside the element, and the values after it are written in the order
      // the newer Deserialize branch reads them.
      base.Serialize (writer);
      writer.WriteValue("Description", this.Description);
      writer.WriteValue("Code", this.Code);
      writer.WriteValue("LongDescription", this.LongDescription);
      writer.WriteValue("Color", this.Color);
      writer.WriteValue("TextColor", this.TextColor);
      writer.WriteValue("PatternColor", this.PatternColor);
      writer.WriteValue("Pattern",this.Pattern);
      writer.EndElement();
    }

    internal override void Deserialize(XmlCaseReader reader){
      reader.BeginElement("ThreatType");
      // Older files carry their own ID element and fewer fields, so this branch reads them
      // directly instead of calling base.Deserialize; Code and TextColor keep their defaults,
      // empty and black.
      if(reader.fileVersion < FileVersion.Version_Transition_ID){
        this.UniqueID = reader.ReadOptionalInt("ID");
        // Only a non-negative ID is registered with the reader.
        if(this.UniqueID >= 0){
          reader.AddEntity(this);
        }
        this.Description = reader.ReadStringElement("Description");
        this.Color = reader.ReadColorElement("Color");
        // Pattern fields exist only from Version_Pattern on, so earlier files keep a white pattern
        // color and the initial pattern value.
        if(reader.fileVersion >= FileVersion.Version_Pattern){
          this.PatternColor = reader.ReadColorElement("PatternColor");
          this.Pattern = (System.Drawing.Drawing2D.HatchStyle)reader.ReadEnumElement("Pattern", typeof(System.Drawing.Drawing2D.HatchStyle));
        }
        if(reader.fileVersion >= FileVersion.Version_LongDescription){
          this.LongDescription = reader.ReadStringElement("LongDescription");
        }
      }else{
        // Newer files let the base class read shared entity data, then read the seven values in
        // the same order Serialize writes them.
        base.Deserialize (reader);
        this.Description = reader.ReadStringElement("Description");
        this.Code = reader.ReadStringElement("Code");
        this.LongDescription = reader.ReadStringElement("LongDescription");
        this.Color = reader.ReadColorElement("Color");
        this.TextColor = reader.ReadColorElement("TextColor");
        this.PatternColor = reader.ReadColorElement("PatternColor");
        this.Pattern = reader.ReadHatchStyleElement("Pattern");
      }
      reader.EndElement();
    }
  }

}
