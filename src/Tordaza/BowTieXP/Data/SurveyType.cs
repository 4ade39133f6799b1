/*
 * Describes one survey type as a lookup entry with a code, a name (held in Description), a longer
 * description, fill and text colours, and a hatch pattern with its own colour. Each setter checks
 * writability before it stores anything. Validation requires a name, and that name is also what
 * the entity shows as its text and in its single list column. Serialize and Deserialize write and
 * read the seven values under a SurveyType element in one fixed order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
  [TypeDescription("Survey Type", "Survey Types", "Surv. Tpe")]
  public class SurveyType : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
  {
    /// <summary>
    /// The strings start empty rather than null, so a new entry fails Validate until a name is set.
    /// </summary>
    private string _code = "";
    private string _description = "";
    private string _longDescription = "";
    /// <summary>
    /// The default look is a black fill, black text and a white pattern colour.
    /// </summary>
    private Color _color = Color.Black;
    private Color _textColor = Color.Black;
    private Color _patternColor = Color.White;
    private HatchStyle _pattern = (HatchStyle)(-1);

    public SurveyType(BowTieCaseFile owningBowTieCaseFile)
      : base(owningBowTieCaseFile)
    {
    }

    [PropertyDescription("Code", PropertyCategory.None)]
    [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
    public string Code
    {
      get
      {
        return _code;
      }
      set
      {
        // EnsureWritable runs before the assignment, so the field keeps its old value unless that
        // check returns normally; every setter here follows this order.
        EnsureWritable();
        _code = value;
      }
    }

    [PropertyDescription("Name", PropertyCategory.None)]
    [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
    public string Description
    {
      get
      {
        return _description;
      }
      set
      {
        EnsureWritable();
        _description = value;
      }
    }

    [PropertyDescription("Description", PropertyCategory.None)]
    [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
    public string LongDescription
    {
      get
      {
        return _longDescription;
      }
      set
      {
        EnsureWritable();
        _longDescription = value;
      }
    }

    [PropertyDescription("Color", PropertyCategory.None)]
    [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
    public Color Color
    {
      get
      {
        return _color;
      }
      set
      {
        EnsureWritable();
        // The equality check only skips an assignment of the same colour; the stored value ends up
        // the same either way.
        if (value != _color)
        {
          _color = value;
        }
      }
    }

    [PropertyDescription("Text Color", PropertyCategory.None)]
    [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
    public Color TextColor
    {
      get
      {
        return _textColor;
      }
      set
      {
        EnsureWritable();
        if (value != _textColor)
        {
          _textColor = value;
        }
      }
    }

    [PropertyDescription("Pattern color", PropertyCategory.None)]
    [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
    public Color PatternColor
    {
      get
      {
        return _patternColor;
      }
      set
      {
        EnsureWritable();
        if (value != _patternColor)
        {
          _patternColor = value;
        }
      }
    }

    [PropertyDescription("Pattern", PropertyCategory.None)]
    [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
    public HatchStyle Pattern
    {
      get
      {
        return _pattern;
      }
      set
      {
        EnsureWritable();
        if (value != _pattern)
        {
          _pattern = value;
        }
      }
    }

    public override ValidationError[] Validate()
    {
      var errors = new List<ValidationError>();
      // Only null or zero length fails, so a name made of spaces passes. A failing call returns a
      // one-element array, otherwise the array is empty.
      if (Description == null || Description.Length == 0)
        errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));

      return errors.ToArray();
    }

    public override string Text
    {
      get
      {
        return Description;
      }
    }

    public override AbstractListViewColumn[] CreateColumnHeaders()
    {
      // There is a single column, headed by the label looked up for the Description property,
      // which its attribute names Name.
      var retArray = new AbstractListViewColumn[1];
      
      retArray[0] = new AbstractListViewColumn();
      retArray[0].Text = GetPropertyDescription("Description");

      return retArray;
    }

    public override AbstractListViewItem CreateListViewItem()
    {
      var itm = new AbstractListViewItem(Description);
      // The Tag points back to this entity, so code holding the list item can reach the survey
      // type.
      itm.Tag = this;

      return itm;
    }

    internal override void Serialize(BowTieXmlWriter writer)
    {
      writer.BeginElement("SurveyType");

      base.Serialize(writer);

      // The element order is Description, Code, LongDescription, then the three colours and the
      // pattern. Deserialize reads in exactly this order, so both methods must change together.
      writer.WriteValue("Description", Description);
      writer.WriteValue("Code", Code);
      writer.WriteValue("LongDescription", LongDescription);
      writer.WriteValue("Color", Color);
      writer.WriteValue("TextColor", TextColor);
      writer.WriteValue("PatternColor", PatternColor);
      writer.WriteValue("Pattern", Pattern);

      writer.EndElement();
    }

    internal override void Deserialize(XmlCaseReader reader)
    {
      reader.BeginElement("SurveyType");

      base.Deserialize(reader);

      // Values are assigned through the public setters, so EnsureWritable also runs for each value
      // while loading.
      Description = reader.ReadStringElement("Description");
      Code = reader.ReadStringElement("Code");
      LongDescription = reader.ReadStringElement("LongDescription");
      Color = reader.ReadColorElement("Color");
      TextColor = reader.ReadColorElement("TextColor");
      PatternColor = reader.ReadColorElement("PatternColor");
      Pattern = reader.ReadHatchStyleElement("Pattern");

      reader.EndElement();
    }
  }
}
