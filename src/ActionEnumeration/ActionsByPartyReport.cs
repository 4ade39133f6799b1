/*
 * Builds a Word document that lists licensed actions grouped by their action party, which is a job
 * title. GenerateReport passes the case file and title to Initialize. Initialize gathers the
 * actions into one list per job title and then writes a heading and a section for each party that
 * has actions, in sorted order. Actions with the null party go in the first group, ahead of every
 * named party. The document is saved to a generated path, and that path is passed to FinishReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralnono.OpenXml.Docx;

using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
  public sealed class ActionsByPartyReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
  {

    /// <summary>
    /// Chains to the public constructor with the case file returned by CreateEmptyCaseFile.
    /// </summary>
    private ActionsByPartyReport()
      : this(CreateEmptyCaseFile())
    {
    }

    public ActionsByPartyReport(BowTieCaseFile pBowTieCaseFile)
      : base(pBowTieCaseFile)
    {
    }

    private void InternalInitialize()
    {
      GenerateReport();
    }

    public override string Title
    {
      get
      {
        return ReportStrings.RptActionsByActionParty_Title;
      }
    }

    public override string Category
    {
      get
      {
        return StringTable.GetResourceString(4264);
      }
    }

    public override string Description
    {
      get
      {
        return "";
      }
    }

    public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
    {
      get
      {
        return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.AnyLicense };
      }
    }

    public override string ReportName
    {
      get
      {
        return StringTable.GetResourceString(410314);
      }
    }

    public override void GenerateReport()
    {

      Initialize(this.CaseContext, CaseFileTitle);
    }

    /// <summary>
    /// Builds a new criteria object on each read, with JobTitleContainer as the required top-level
    /// type.
    /// </summary>
    public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
    {
      get
      {
        TreeViewFilterTopLevelCrit theTopLevelCrit = new TreeViewFilterTopLevelCrit();
        theTopLevelCrit.Required = new Type[] { typeof(JobTitleContainer) };
        return theTopLevelCrit;
      }
    }

    private void Initialize(BowTieCaseFile pBowTieCaseFile, string pCaseFileTitle)
    {

      TypeDescription pTypeDescrAction = pBowTieCaseFile.GetTypeDescriptionObject(typeof(Tordaza.BowTieXP.Data.Action));

      // A blank or whitespace-only title is replaced by the untitled string, and the document
      // shows the replacement.
      if (pCaseFileTitle.Trim().Length == 0)
      {
        pCaseFileTitle = ReportStrings.Report_Untitled;
      }

      DocxHelper lReport = DocxHelperFactory.CreateDocxHelper();
      // The path is fixed before any writing, so SaveDocument and FinishReport both use the same
      // file.
      string lDocumentPath = GenerateOutputFileName() + lReport.FileExtension;

      lReport.CaseFileName = pCaseFileTitle;
      lReport.SubTitle = pBowTieCaseFile.ToTerm(ReportStrings.RptActionsByActionParty_SubTitle);

      lReport.SetFontBaseProperties(9);

      DocxHelperFactory.InitializeDocument(lReport, false);

      //select actions by action party
      IEnumerable<Tordaza.BowTieXP.Data.Action> pActions = Tordaza.BowTieXP.Data.Action.CollectActions(pBowTieCaseFile).Where(pAction => Entity.CheckEntityLicensed(pAction));

      Dictionary<JobTitle, List<Tordaza.BowTieXP.Data.Action>> pActionPartyActions = new Dictionary<JobTitle, List<Tordaza.BowTieXP.Data.Action>>();
      List<JobTitle> pActionPartySort = new List<JobTitle>();

      // Null-valued job titles are skipped here, so the case file's null entry is added only once
      // after sorting and gives no duplicate key.
      foreach (JobTitle pActionParty in pBowTieCaseFile.GetAllEntitiesForBinding(typeof(JobTitle)))
      {
        if (pActionParty.IsNullValue)
        {
          continue;
        }
        pActionPartySort.Add(pActionParty);
        pActionPartyActions.Add(pActionParty, new List<Tordaza.BowTieXP.Data.Action>());
      }
      pActionPartySort.Sort();
      // Inserted at index 0 after the sort, so actions without a party print before every named
      // party.
      pActionPartySort.Insert(0, pBowTieCaseFile.JobTitleNullValue);
      pActionPartyActions.Add(pBowTieCaseFile.JobTitleNullValue, new List<Tordaza.BowTieXP.Data.Action>());
      foreach (Tordaza.BowTieXP.Data.Action pAction in pActions)
      {
        // Each action's ActionParty must be one of the keys added above, or the indexer throws
        // KeyNotFoundException.
        List<Tordaza.BowTieXP.Data.Action> pActionsForParty = pActionPartyActions[pAction.ActionParty];
        pActionsForParty.Add(pAction);
      }

      string[] lHeader = new string[] { string.Format(ReportStrings.Report_CasePrefixWithTitle, pCaseFileTitle) };
      lReport.SetFont(lReport.FontHeader1);
      lReport.Write(lReport.SubTitle);
      lReport.NewLine();
      lReport.SetFont(lReport.FontSubTitle);
      lReport.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, pCaseFileTitle));
      lReport.NewLine();

      // Every printed group except the first starts on a new page, and parties with no actions are
      // skipped without changing the flag. For parties A with 0 actions, B with 2 and C with 1, B
      // follows the case header on page one and C starts a new page. If no party has actions, only
      // the header is written.
      bool lFirst = true;
      foreach (JobTitle pActionParty in pActionPartySort)
      {
        List<Tordaza.BowTieXP.Data.Action> pActionsForParty = pActionPartyActions[pActionParty];
        if (pActionsForParty.Count > 0)
        {
          if (lFirst)
          {
            lFirst = false;
          }
          else
          {
            lReport.NewPage();
          }

          lReport.NewLine();
          lReport.SetFont(lReport.FontHeader2);
          lReport.Write(pActionParty.Text);
          lReport.NewLine();
          // Each party's list is sorted with ActionPartyComparer just before its actions are
          // written.
          pActionsForParty.Sort(new ActionPartyComparer());
          foreach (Tordaza.BowTieXP.Data.Action pAction in pActionsForParty)
          {
            WriteAction(pBowTieCaseFile, lReport, pAction);
          }
        }
      }

      lReport.SaveDocument(lDocumentPath);
      FinishReport(lDocumentPath);
    }

  }
}
