/*
 * Writes a spreadsheet with one row per control in the case file, including controls nested under
 * escalation factors. GenerateReport calls ExportTreePath, which configures an XLHelper and
 * collects the controls with FlattenBowTieControls. It then writes the header row through
 * PrepareNewWorksheet and one row per control through LoopThroughFlatList and WriteLine, and saves
 * the file. The mwidths field is used for both the header and the data rows, and its 13 entries
 * match the cell indexes 0 to 12 filled in both.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Ralnono.Reporting;
using Ralnono.XL;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
  /// <summary>
  /// Bow-Tie Register 02 Flat List of all Controls
  /// </summary>
  public sealed class ControlListExcelReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
  {
    #region Private Code

    /// <summary>
    /// The private parameterless constructor delegates to the public one with a case file from
    /// CreateEmptyCaseFile.
    /// </summary>
    private ControlListExcelReport() : this(CreateEmptyCaseFile())
    {
    }

    // These widths are for:
    // Path, Control ref, Name, Type, Effectiveness, Criticality, Accountable, BrfCode, Acceptable, Description, Consequence or Threat, Group, Hazard
    private readonly int[] mwidths = new int[13] { 100, 25, 25, 25, 25, 25, 25, 25, 25, 100, 25, 25, 25 };

    #endregion Private Code

    #region public Code

    public ControlListExcelReport(BowTieCaseFile caseFile) : base(caseFile)
    {
      // Only this constructor sets the report icon.
      Icon = ReportIcons.Icon_Register;
    }

    // Strings
    public override string Title
    {
      // Used as subheading in Microsoft Excel.
      get { return StringTable.GetResourceString(9843); }
    }

    public override string Category
    {
      get { return ReportStrings.Report_Category_Lists; }
    }

    public override string Description
    {
      get { return ReportStrings.RptListControls_AFlatListOfAllBowTieControlMOpensInExcel; }
    }

    public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
    {
      get { return new BowTieCaseFile.LicenseEnum[1] { BowTieCaseFile.LicenseEnum.BowTieXP }; }
    }

    public override string ReportName
    {
      get { return StringTable.GetResourceString(410221); }
    }

    // Buttons And Menu Items

    public override void GenerateReport()
    {
      ExportTreePath(CaseContext, CaseFileTitle);
    }

    /// <summary>
    /// Unlike the docx report, only the group container type is required here.
    /// </summary>
    public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
    {
      get
      {
        TreeViewFilterTopLevelCrit dAnswer = new TreeViewFilterTopLevelCrit();
        dAnswer.Required = new[] { typeof(BowTieGroupContainer) };
        return dAnswer;
      }
    }

    #endregion public Code

    #region Worker functions.
    /// <summary>
    /// Export the flat list of All the controls to Microsoft Excel.
    /// </summary>
    private void ExportTreePath(BowTieCaseFile vCaseFile, String vCaseFileHeading)
    {
      // A null case file returns before any helper or file exists, so nothing is saved and
      // FinishReport is not called.
      if (vCaseFile == null)
        return;

      XLHelper dFlatList = new XLHelper();
      string dFilename = GenerateOutputFileName() + dFlatList.FileExtension;

      // The font family comes from the string table, with a base size of 8 points.
      dFlatList.FontFamily = StringTable.GetResourceString(387814);
      dFlatList.SetFontBaseProperties(8.0f);
      dFlatList.CaseFileName = vCaseFileHeading;
      // The title is used as the subtitle without being passed through ToTerm.
      dFlatList.SubTitle = Title;

      dFlatList.OpenDocument(true);
      dFlatList.UseCellWidthPercentages = true;

      dFlatList.UseCellTextWrapping = true;

      // The order of this list is the row order of the sheet.
      List<BowTieControl> dControlList = FlattenBowTieControls(vCaseFile);

      // The header row is written before any control row.
      PrepareNewWorksheet(vCaseFile, dFlatList);
      LoopThroughFlatList(vCaseFile, dFlatList, dControlList);
      dFlatList.SaveDocument(dFilename);

      FinishReport(dFilename);
    }

    /// <summary>
    /// Loop through the list of all the Controls.
    /// </summary>
    private void LoopThroughFlatList (BowTieCaseFile vCaseFile, XLHelper vFlatList, List<BowTieControl> vControlList)
    {
      foreach (BowTieControl BowTieControl in vControlList)
      {
        WriteLine(vCaseFile, vFlatList, BowTieControl);
      }
    }

    /// <summary>
    /// Write a line to the spreadsheet.
    /// </summary>
    private void WriteLine(BowTieCaseFile vCaseFile, XLHelper vFlatList, BowTieControl vControl)
    {
      // Every row uses the same mwidths as the header, so the data cells line up with the header
      // columns.
      Cell[] dRow = vFlatList.GetNewCells(mwidths);
      Cell.SetBorders(dRow, true);
      Cell.SetColors(dRow, Color.Black, Color.White);
      Entity[] dParents = GetBackLinkEntities(vControl);
      // The path column is a prefix from the string table followed by the texts of the control's
      // whole back-link chain, joined with a separator.
      dRow[0].Value = StringTable.GetResourceString(407056) + ConcatenatedTextsWithTokens(dParents, true, false, StringTable.GetResourceString(406911));
      dRow[1].Value = vControl.Code;
      dRow[2].Value = vControl.Name;

      // Optional columns are left unset when the value IsNullValue. The Accountable column uses
      // Text, while the others use Description.
      if (!vControl.Type.IsNullValue)
        dRow[3].Value = vControl.Type.Description;

      if (!vControl.Effectiveness.IsNullValue)
        dRow[4].Value = vControl.Effectiveness.Description;

      if (!vControl.Criticality.IsNullValue)
        dRow[5].Value = vControl.Criticality.Description;

      if (!vControl.Accountable.IsNullValue)
        dRow[6].Value = vControl.Accountable.Text;

      if (!vControl.BrfCode.IsNullValue)
        dRow[7].Value = vControl.BrfCode.Description;

      // Column 8 is always filled with the yes or no report string, depending on
      // AcceptanceCriteriaMet.
      if (vControl.AcceptanceCriteriaMet)
        dRow[8].Value = ReportStrings.Report_Yes;
      else
        dRow[8].Value = ReportStrings.Report_No;

      if (vControl.Description != "")
        dRow[9].Value = vControl.Description;
      else
        dRow[9].Value = "";


      // Column 10 joins the entity's abbreviated type description, a separator string and its
      // text, and is left unset when there is none.
      Entity dConsequenceOrThreat = vControl.ConsequenceOrThreat;
      if (dConsequenceOrThreat != null)
      {
        dRow[10].Value = dConsequenceOrThreat.GetAbbreviatedTypeDescription() + StringTable.GetResourceString(3451) + dConsequenceOrThreat.Text;
      }

      // Column 12 holds the hazard text, and column 11 holds its parent's text. The cast requires
      // that parent to be a BowTieGroup.
      Hazard dHazard = vControl.Hazard;
      if (dHazard != null)
      {
        if (dHazard.Parent != null)
        {
          BowTieGroup dTopHazardParent = (BowTieGroup)dHazard.Parent;
          dRow[11].Value = dTopHazardParent.Text;
        }
        dRow[12].Value = dHazard.Text;
      }

      vFlatList.WriteTableRow(dRow);
    }

    /// <summary>
    /// Flatten the list of all the bowtie controls.
    /// </summary>
    private List<BowTieControl> FlattenBowTieControls(BowTieCaseFile vCaseFile)
    {
      // Rows follow the order groups, then hazards, then all controls of that hazard's threats,
      // then all controls of its consequences.
      List<BowTieControl> dAnswer = new List<BowTieControl>();
      foreach (BowTieGroup dbtg in vCaseFile.BowTieGroupContainer.BowTieGroups)
      {
        foreach (Hazard dHazard in dbtg.Hazards)
        {
          foreach (Threat dThreat in dHazard.Threats)
                FlattenBowTieControl(dThreat.BowTieControls, dAnswer);
          foreach (Consequence dconsequence in dHazard.Consequences)
                FlattenBowTieControl(dconsequence.BowTieControls, dAnswer);
        }
      }
      return dAnswer;
    }

    /// <summary>
    /// Flatten the list of Bowtie controls.
    /// </summary>
    /// <param name="vControls">Controls at this level.</param>
    /// <param name="vAccumulator">Accumulating flat list.</param>
    private void FlattenBowTieControl (EntityList<BowTieControl> vControls, List<BowTieControl> vAccumulator)
    {
      // The traversal is depth first. For example, a control A whose escalation factor holds B and
      // C yields A, B, C before A's next sibling. Nothing is de-duplicated.
      foreach (BowTieControl BowTieControl in vControls)
      {
        vAccumulator.Add(BowTieControl);
        foreach (EscalationFactor ef in BowTieControl.EscalationFactors)
        {
          FlattenBowTieControl(ef.BowTieControls, vAccumulator);
        }
      }
    }

    /// <summary>
    /// Prepare a new worksheet.
    /// </summary>
    private void PrepareNewWorksheet(BowTieCaseFile vCaseFile, XLHelper vFlatList)
    {
      TypeDescription dControlTypeDescription = vCaseFile.GetTypeDescriptionObject(typeof(BowTieControl));
      TypeDescription dGroupTypeDescription = vCaseFile.GetTypeDescriptionObject(typeof(BowTieGroup));
      TypeDescription dHazardTypeDescription = vCaseFile.GetTypeDescriptionObject(typeof(Hazard));
      TypeDescription dThreatTypeDescription = vCaseFile.GetTypeDescriptionObject(typeof(Threat));
      TypeDescription dConsequenceTypeDescription = vCaseFile.GetTypeDescriptionObject(typeof(Consequence));


      Cell[] dRow;
      dRow = vFlatList.GetNewCells(mwidths);
      Cell.SetFont(dRow, vFlatList.FontHeader5);
      Cell.SetColors(dRow, Color.Black, Color.LightGray);
      Cell.SetBorders(dRow, true);
      // Header texts come from the case file's type descriptions for controls, groups and hazards,
      // so they follow the case file's own terms. Column 10 uses ToTerm on a report string
      // instead.
      dRow[0].Value = dControlTypeDescription.ActiveDescription;
      dRow[1].Value = dControlTypeDescription.GetPropertyDescription(StringTable.GetResourceString(93651));
      dRow[2].Value = dControlTypeDescription.GetPropertyDescription(StringTable.GetResourceString(5162));
      dRow[3].Value = dControlTypeDescription.GetPropertyDescription(StringTable.GetResourceString(21987));
      dRow[4].Value = dControlTypeDescription.GetPropertyDescription(StringTable.GetResourceString(322612));
      dRow[5].Value = dControlTypeDescription.GetPropertyDescription(StringTable.GetResourceString(329381));
      dRow[6].Value = dControlTypeDescription.GetPropertyDescription(StringTable.GetResourceString(185671));
      dRow[7].Value = dControlTypeDescription.GetPropertyDescription(StringTable.GetResourceString(329366));
      dRow[8].Value = dControlTypeDescription.GetPropertyDescription(StringTable.GetResourceString(185718));
      dRow[9].Value = dControlTypeDescription.GetPropertyDescription(StringTable.GetResourceString(14444));
      dRow[10].Value = vCaseFile.ToTerm(ReportStrings.RptControlRegister_ParentThreatOrConsequence);
      dRow[11].Value = dGroupTypeDescription.ActiveDescription;
      dRow[12].Value = dHazardTypeDescription.ActiveDescription;
      // Header cells are aligned to the bottom, so that wrapped headers of different heights still
      // sit on one baseline.
      Cell.SetVerticalAlign(dRow, VerticalAlignment.Bottom);
      Cell.SetBorders(dRow, true);
      vFlatList.WriteTableRow(dRow);
    }

    #endregion Worker functions.
  }
}
