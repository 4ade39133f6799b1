/*
 * Builds a Word-format report that, for each colour-bearing entity type, writes a heading, a
 * scaled colour legend image and a small table per entity giving its code, description and colour
 * description. GenerateReport passes the case file and title through GetColorUsageAsDocx into
 * Worker_Callback, which does all the writing. Worker_Callback takes its sections from
 * GetColorDescriptionTypeOrderedList, which filters the known entity types and orders them by
 * plural name. SelectedTypes may be set beforehand to narrow the sections. When every section is
 * written, the document is saved to a generated path and handed to FinishReport.
 */
namespace ActionEnumeration
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Drawing;
  using System.Drawing.Imaging;
  using System.Linq;
  using System.Reflection;
  using Ralnono.OpenXml.Docx;
  using Ralnono.Reporting;
  using Tordaza.BowTieXP.Data;

  public sealed class CaseFileDocxReport3 : BowTieReportSectionBase
  {
    /// <summary>
    /// Backing field for SelectedTypes; null means no filtering by the caller.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    List<Type> _SelectedTypes;

    /// <summary>
    /// Parameterless construction chains to the public constructor with an empty case file.
    /// </summary>
    CaseFileDocxReport3()
      : this(BowTieReportSectionBase.CreateEmptyCaseFile())
    {
    }

    //
    // ***   Constructors and subroutines used by the constructors   ***
    // 
    public CaseFileDocxReport3(BowTieCaseFile cfc)
      : base(cfc)
    {
    }

    //
    // ***   Override members used to build the report  ***
    // 
    public override string Title
    {
      get => ReportStrings.RptColorLegendAndDescription_LookupReferences;
    }

    //
    // The category of the report
    //
    public override string Category
    {
      get => ReportStrings.Report_Category_Other;
    }

    public override string Description
    {
      get => "";
    }

    //
    // The license levels at which the report is allowed.
    // 
    public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
    {
      get => new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.AnyLicense };
    }

    public override string ReportName
    {
      get => StringTable.GetResourceString(390326);
    }

    /// <summary>
    /// When null, every type passing the other checks is reported; when set, only types contained
    /// in the list are kept.
    /// </summary>
    public List<Type> SelectedTypes
    {
      get => _SelectedTypes;
      set => _SelectedTypes = value;
    }

    public override void GenerateReport()
    {
      GetColorUsageAsDocx(CaseContext, CaseFileTitle);
    }

    void GetColorUsageAsDocx(BowTieCaseFile cfc, string caseFileName)
    {
      Worker_Callback(cfc, caseFileName);
    }

    //
    // This function actually builds the report
    //
    void Worker_Callback(BowTieCaseFile cfc, string caseFileName)
    {
      string caseFileType = cfc.ToTerm(Title);
      // A blank or whitespace-only name is replaced by the untitled string so the document header
      // is not empty.
      if (caseFileName.Trim().Length == 0) caseFileName = ReportStrings.Report_Untitled;

      DocxHelper wh = DocxHelperFactory.CreateDocxHelper();
      // The file name comes from the base class and the extension from the helper, so both parts
      // follow the chosen document format.
      string filepath = BowTieReportSectionBase.GenerateOutputFileName() + wh.FileExtension;

      wh.CaseFileName = caseFileName;
      wh.SubTitle = caseFileType;
      DocxHelperFactory.InitializeDocument(wh, false);

      // Lets a page break go between sections but not before the first one.
      bool isStart = true;
      foreach (Type sectionType in GetColorDescriptionTypeOrderedList(cfc))
      {
        if (isStart)
        {
          isStart = false;
        }
        else
        {
          wh.NewPage();
        }

        wh.SetFont(wh.FontHeader1);
        wh.Write(cfc.GetPluralTypeDescription(sectionType));
        wh.NewLine();

        Image image = LegendImageBuilder.CreateColorLegend(5, sectionType, true, LegendImageBuilder.LegendOutputKind.Metafile, cfc);

        if (image != null)
        {
          // Legend images are shrunk to 70 percent and rounded to whole units: a 400 by 250 image
          // is inserted at 280 by 175. The image is disposed once inserted.
          float r = 0.7f;
          Size sz = new Size(Convert.ToInt32(Math.Round(image.Size.Width * r)), Convert.ToInt32(Math.Round(image.Size.Height * r)));
          wh.InsertImage(image, sz.Width, sz.Height, null);
          image.Dispose();
        }

        Entity[] items;
        // Types that have a null value use the binding list, which can include the null
        // placeholder that the loop below skips; others use the linking list.
        if (BowTieCaseFile.HasNullValue(sectionType))
        {
          items = cfc.GetAllEntitiesForBinding(sectionType);
        }
        else
        {
          items = cfc.GetAllEntitiesForLinking(sectionType).ToArray();
        }

        wh.NewLine();
        foreach (Entity entity in items)
        {
          if (entity.IsNullValue)
          {
            continue;
          }
          else
          {
            EntityPropertyInfo codeProperty;
            EntityPropertyInfo descrProperty;
            EntityPropertyInfo colorDescrProperty;
            Entity.GetCodeNameAndDescrPropertyValues(entity, out codeProperty, out descrProperty, out colorDescrProperty);
            // A missing property yields an empty string instead of a null dereference.
            string colorDescrValue = colorDescrProperty != null ? colorDescrProperty.PropertyValue.ToString() : "";
            string descrValue = descrProperty != null ? descrProperty.PropertyValue.ToString() : "";
            string codeValue = codeProperty != null ? codeProperty.PropertyValue.ToString() : "";
            wh.NewLine();
            wh.SetFont(wh.FontHeader2);
            wh.Write(entity.Text);
            wh.SetFont(wh.FontNormal);
            // Two columns at 15 and 85 width; the same cell pair is refilled and written for each
            // row that follows.
            Cell[] cells = wh.GetNewCells(new int[] { 15, 85 });
            cells[0].Font = wh.FontTableColumnHeader;
            Cell.SetBorders(cells, true);
            if (codeProperty != null)
            {
              cells[0].Value = cfc.GetPropertyDescription(sectionType, codeProperty.PropertyName);
              cells[1].Value = codeValue;
              wh.WriteTableRow(cells);
            }

            if (descrProperty != null)
            {
              cells[0].Value = cfc.GetPropertyDescription(sectionType, descrProperty.PropertyName);
              cells[1].Value = descrValue;
              wh.WriteTableRow(cells);
            }

            // A colour-description row is written only when the value is non-empty. Its value cell
            // is left empty, writing is redirected into that cell for a nested entity table and
            // then returned to the body; without the reset, later output would stay inside the
            // cell.
            if (colorDescrProperty != null && !string.IsNullOrEmpty(colorDescrValue))
            {
              cells[0].Value = cfc.GetPropertyDescription(sectionType, colorDescrProperty.PropertyName);
              cells[1].Value = null;
              wh.WriteTableRow(cells);
              wh.SetWritingContextCell(wh.LastRowWrittenCells[1]);
              BowTieReportSectionBase.WriteEntityTable(wh, cfc, new List<Entity>() { entity }, colorDescrValue, 3, false);
              wh.SetWritingContextBody();
            }
          }
        }
      }

      // Saving must come before FinishReport, which receives the saved path.
      wh.SaveDocument(filepath);
      BowTieReportSectionBase.FinishReport(filepath);
    }

    /// <summary>
    /// Keeps only types that implement IHasColors, have a null value, are licensed and pass the
    /// SelectedTypes filter. It gathers their distinct plural names, sorts the names and emits the
    /// types name by name. For example, a type named "Zones" and one named "Areas" come out as
    /// Areas then Zones. Types sharing a name stay together in dictionary order.
    /// </summary>
    List<Type> GetColorDescriptionTypeOrderedList(BowTieCaseFile cfc)
    {
      List<Type> orderedTypes = new List<Type>();
      List<string> list = new List<string>();
      Dictionary<Type, string> typeMap = new Dictionary<Type, string>();
      foreach (Type entityType in Entity.AllEntityTypes)
      {
        if (!typeof(IHasColors).IsAssignableFrom(entityType)) 
        {
          continue;
        }

        if (!BowTieCaseFile.HasNullValue(entityType)) 
        { 
          continue;
        }

        if (!cfc.IsLicensedType(entityType))
        {
          continue;
        }

        if (SelectedTypes != null && !SelectedTypes.Contains(entityType))
        {
          continue;
        }

        string pluralName = cfc.GetPluralTypeDescription(entityType);
        if (!list.Contains(pluralName)) list.Add(pluralName);
        typeMap[entityType] = pluralName;
      }

      list.Sort();
      foreach (string pluralName in list)
      {
        foreach (Type entityType in typeMap.Keys)
        {
          if (typeMap[entityType] == pluralName)
          {
            if (!orderedTypes.Contains(entityType)) orderedTypes.Add(entityType);
          }
        }
      }
      return orderedTypes;
    }
  }
}
