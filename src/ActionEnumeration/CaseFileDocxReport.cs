/*
 * Builds a docx document that lists, for each system, the controls linking back to it, grouped by
 * the path of entities above each control. GenerateReport passes the case context and title to
 * BuildDocument, which sets up a DocxHelper and hands each system yielded by the system group
 * container to ReportOnSystem; that method then recurses into child systems. The dFirstPage field
 * is shared across the recursion so that a page break goes before every system section except the
 * first one written. The document is saved and FinishReport is called only after every system has
 * been visited.
 */
using System.Collections.Generic;
using System.Drawing;

using Ralnono.Reporting;
using Ralnono.OpenXml.Docx;

using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
  /// <summary>
  /// Report of the systems and the controls linked to them.
  /// </summary>
  public sealed class CaseFileDocxReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
  {
    /// <summary>
    /// The private parameterless constructor delegates to the public one with a case file from
    /// CreateEmptyCaseFile.
    /// </summary>
    private CaseFileDocxReport() : this(CreateEmptyCaseFile())
    {
    }

    /// <summary>
    /// Stays true until the first system section is written. BuildDocument resets it on each run,
    /// so reusing the instance does not start the document with a page break.
    /// </summary>
    private bool dFirstPage = true;

    public CaseFileDocxReport(BowTieCaseFile caseFile) : base(caseFile)
    {
    }

    #region BowTieExporter Properties and Methods

    public override string Title
    {
      get { return ReportStrings.RptSystemsLinkedToControlsTreeOrder_BowTieSystemMLinkedToBowTieControlMOrderedByBowTieSystemSLookupTableOrder; }
    }

    public override string Category
    {
      get { return StringTable.GetResourceString(186316); }
    }

    public override string Description
    {
      get { return ""; }
    }

    public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
    {
      get { return new BowTieCaseFile.LicenseEnum[1] { BowTieCaseFile.LicenseEnum.BowTieXP }; }
    }

    public override string ReportName
    {
      get { return StringTable.GetResourceString(410156); }
    }

    public override void GenerateReport()
    {
      BuildDocument(CaseContext, CaseFileTitle);
    }

    /// <summary>
    /// Builds a new criteria object on every get, requiring both the group container type and the
    /// system group container type.
    /// </summary>
    public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
    {
      get
      {
        TreeViewFilterTopLevelCrit dAnswer = new TreeViewFilterTopLevelCrit();
        dAnswer.Required = new System.Type[2] { typeof(BowTieGroupContainer), typeof(BowTieSystemGroupContainer) };
        return dAnswer;
      }
    }

    /// <summary>
    /// Export the list of Systems and their associated controls to a docx document.
    /// </summary>
    /// <param name="vCaseFile">The case file.</param>
    /// <param name="vCaseFileHeading">The case file heading.</param>
    public void BuildDocument(BowTieCaseFile vCaseFile, string vCaseFileHeading)
    {
      // A null heading is turned into an empty string so the helper's CaseFileName never receives
      // null.
      if (vCaseFileHeading == null)
        vCaseFileHeading = "";

      // A null case file returns before any helper or file is created, so FinishReport is not
      // called.
      if (vCaseFile == null)
        return;

      dFirstPage = true;

      TypeDescription dControlTypeDescription = vCaseFile.GetTypeDescriptionObject(typeof(BowTieControl));
      TypeDescription dActivityDescription = vCaseFile.GetTypeDescriptionObject(typeof(Activity));
      // The subtitle is the report title passed through the case file's ToTerm.
      string dSubTitle = vCaseFile.ToTerm(Title);

      DocxHelper dOpenXmlHelper = DocxHelperFactory.CreateDocxHelper();
      // The extension comes from the helper the factory returns, so the file name matches the
      // format it writes.
      string dFileName = GenerateOutputFileName() + dOpenXmlHelper.FileExtension;

      dOpenXmlHelper.CaseFileName = vCaseFileHeading;
      dOpenXmlHelper.SubTitle = dSubTitle;
      dOpenXmlHelper.SetFontBaseProperties(9.0f);
      DocxHelperFactory.InitializeDocument(dOpenXmlHelper, true);

      //Enumerate in the order shown on the tree.
      foreach (var dBSGItem in vCaseFile.SystemGroupContainer.GetAllContainedOfType<BowTieSystem>())
      {
        BowTieSystem dSystem = dBSGItem;
        ReportOnSystem(dOpenXmlHelper, vCaseFile, dSystem);
      }

      // The same file name is used to save the document and to finish the report.
      dOpenXmlHelper.SaveDocument(dFileName);
      FinishReport(dFileName);
    }

    /// <summary>
    /// Writes a section for vSystem only when at least one back link comes from a control that is
    /// not on the clipboard. It then recurses into vSystem.Systems either way, so child systems are
    /// reported even when their parent has no controls, each after its parent.
    /// </summary>
    private void ReportOnSystem(DocxHelper vOpenXmlHelper, BowTieCaseFile vCaseFile, BowTieSystem vSystem)
    {
      bool dContainControls = false;
      // This first pass only decides whether a section is needed, so it stops at the first
      // matching link.
      foreach (BackLink dBL in vSystem.BackLinks)
      {
        // This is an exact type comparison, so a parent whose runtime type derives from
        // BowTieControl does not count.
        if (dBL.Parent.GetType() == typeof(BowTieControl))
        {
          if (!dBL.IsOnClipboard)
          {
            dContainControls = true;
            break;
          }
        }
      }

      if (dContainControls)
      {
        if (dFirstPage)
          dFirstPage = false;
        else
          vOpenXmlHelper.NewPage();

        vOpenXmlHelper.SetFont(vOpenXmlHelper.FontHeader1);
        vOpenXmlHelper.Write(vSystem.Text);
        if (!string.IsNullOrEmpty(vSystem.LongDescription))
        {
          vOpenXmlHelper.SetFont(vOpenXmlHelper.FontNormal);
          vOpenXmlHelper.NewLine();
          vOpenXmlHelper.Write(vSystem.LongDescription);
        }

        // dTnPs keeps the distinct group keys, and dTheData maps each key to its controls. The two
        // are filled together at the first sight of a key, so the lookup below always finds it.
        List<string> dTnPs = new List<string>();
        Dictionary<string, List<BowTieControl>> dTheData = new Dictionary<string, List<BowTieControl>>();
        // This pass also requires IsPartOfCaseFileTree, so a system can get a heading and
        // description but no tables when none of its controls pass that check.
        foreach (BackLink dBL in vSystem.BackLinks)
        {
          if (dBL.Parent.GetType() == typeof(BowTieControl))
          {
            if (!dBL.IsOnClipboard)
            {
              if (dBL.Parent.IsPartOfCaseFileTree)
              {
                BowTieControl dBC = (BowTieControl)dBL.Parent;

                // Work out the TnP for the Threat or Consequence
                Entity[] dEntities = GetBackLinkEntities(dBL.Parent);
                // The back-link chain ends with the control itself, and it is dropped. For
                // example, a chain of three entities keeps the first two as the group key.
                Entity[] dReducedEntities = new Entity[dEntities.Length - 1];
                // Copy the entities array, dropping the last entity, which is this one, as we don't need it.
                System.Array.Copy(dEntities, 0, dReducedEntities, 0, dEntities.Length - 1);
                // Controls whose remaining entities give the same concatenated text share one
                // table.
                string dTnP = ConcatenatedTextsWithTokens(dReducedEntities, true, true, StringTable.GetResourceString(404033));

                if (!dTnPs.Contains(dTnP))
                {
                  dTnPs.Add(dTnP);
                  dTheData.Add(dTnP, new List<BowTieControl>());
                }

                List<BowTieControl> dControls = dTheData[dTnP];
                // A control reached through more than one back link with the same key is listed
                // only once in that table.
                if (!dControls.Contains(dBC))
                  dControls.Add(dBC);
              }
            }
          }
        }
        // Groups are ordered by key string, while controls inside a group keep their back-link
        // order.
        dTnPs.Sort();

        // Draw the data as a table.
        foreach (string dTnP in dTnPs)
        {
          Cell[] dRow;

          // A single cell spanning the full width serves as the group caption row.
          dRow = vOpenXmlHelper.GetNewCells(new int[1] { 100 }); // Consequence/Threat
          dRow[0].Font = vOpenXmlHelper.FontTableColumnData;
          dRow[0].Font = vOpenXmlHelper.FontNormalItalic;
          dRow[0].ForegroundColor = Color.DarkBlue;
          dRow[0].Value = dTnP;
          dRow[0].Borders = true;
          vOpenXmlHelper.WriteTableRow(dRow);

          // The header row is written only before the first control of each group, so every
          // group's table gets its own header.
          bool dFirstRowDone = false;
          foreach (var dBC in dTheData[dTnP])
          {
            int[] dWidths = new int[5] { 40, 16, 10, 18, 16 };
            dRow = vOpenXmlHelper.GetNewCells(dWidths);
            if (!dFirstRowDone)
            {
              dFirstRowDone = true;
              Cell.SetBorders(dRow, true);
              TypeDescription dControlTD = vCaseFile.GetTypeDescriptionObject(typeof(BowTieControl));
              Cell.SetColors(dRow, Color.DarkGreen, Color.White);
              Cell.SetFont(dRow, vOpenXmlHelper.FontHeader5);
              // Header texts come from the case file's type description for controls, in the same
              // column order as the data row below.
              dRow[0].Value = dControlTD.ActiveDescription;
              dRow[1].Value = dControlTD.GetPropertyDescription(StringTable.GetResourceString(21987));
              dRow[2].Value = dControlTD.GetPropertyDescription(StringTable.GetResourceString(322612));
              dRow[3].Value = dControlTD.GetPropertyDescription(StringTable.GetResourceString(185671));
              dRow[4].Value = dControlTD.GetPropertyDescription(StringTable.GetResourceString(329366));
              vOpenXmlHelper.WriteTableRow(dRow);
            }


            dRow = vOpenXmlHelper.GetNewCells(dWidths); // Now the data row
            Cell.SetBorders(dRow, true);
            Cell.SetColors(dRow, Color.Black, Color.White);
            Cell.SetFont(dRow, vOpenXmlHelper.FontTableColumnData);

            // BowTieControl
            dRow[0].Value = dBC.Text;
            // Control Type
            dRow[1].Value = dBC.Type.IsNullValue ? "" : dBC.Type.Description;
            // Effectiveness
            dRow[2].Value = dBC.Effectiveness.IsNullValue ? "" : dBC.Effectiveness.Description;
            // Accountable
            dRow[3].Value = dBC.Accountable.IsNullValue ? "" : dBC.Accountable.Description;
            // Info link
            dRow[4].Value = dBC.BrfCode.IsNullValue ? "" : dBC.BrfCode.Text;
            // Each lookup column is empty when its value IsNullValue. The last column uses the
            // BrfCode's Text rather than its Description.
            vOpenXmlHelper.WriteTableRow(dRow);
          }
          // A blank line separates consecutive group tables.
          vOpenXmlHelper.NewLine();
        }
      }

      foreach (BowTieSystem dSys in vSystem.Systems)
        ReportOnSystem(vOpenXmlHelper, vCaseFile, dSys);
    }
    #endregion BowTieExporter Properties and Methods
  }
}
