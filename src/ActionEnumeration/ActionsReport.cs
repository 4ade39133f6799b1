/*
 * Builds a Word document that lists every licensed action in the case file in one sorted run.
 * Initialize writes the subtitle and the case line, then collects the actions, keeps those that
 * pass the license check, sorts them with ActionComparer and writes each one through WriteAction.
 * If no action is left, a single no-data result line is written instead. The document is saved to
 * a generated path, and that path is passed to FinishReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralnono.OpenXml.Docx;

using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
  public sealed class ActionsReport : BowTieReportSectionBase
  {

    /// <summary>
    /// Chains to the public constructor with the case file returned by CreateEmptyCaseFile.
    /// </summary>
    private ActionsReport()
      : this(CreateEmptyCaseFile())
    {
    }

    public ActionsReport(BowTieCaseFile pBowTieCaseFile)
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
        return ReportStrings.RptActionsAll_Title;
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
        // A new array is returned on each read, and AnyLicense is its only entry.
        return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.AnyLicense };
      }
    }

    public override string ReportName
    {
      get
      {
        return StringTable.GetResourceString(410293);
      }
    }

    public override void GenerateReport()
    {

      Initialize(this.CaseContext, CaseFileTitle);
    }

    private void Initialize(BowTieCaseFile pBowTieCaseFile, string pCaseFileTitle)
    {

      TypeDescription pTypeDescrAction = pBowTieCaseFile.GetTypeDescriptionObject(typeof(Tordaza.BowTieXP.Data.Action));
      TypeDescription pTypeDescrActivity = pBowTieCaseFile.GetTypeDescriptionObject(typeof(Activity));
      TypeDescription pTypeDescrBowTieGroup = pBowTieCaseFile.GetTypeDescriptionObject(typeof(BowTieGroup));
      TypeDescription pTypeDescrHazard = pBowTieCaseFile.GetTypeDescriptionObject(typeof(Hazard));
      TypeDescription pTypeDescrThreat = pBowTieCaseFile.GetTypeDescriptionObject(typeof(Threat));
      TypeDescription pTypeDescrConsequence = pBowTieCaseFile.GetTypeDescriptionObject(typeof(Consequence));
      TypeDescription pTypeDescrEscalationFactor = pBowTieCaseFile.GetTypeDescriptionObject(typeof(EscalationFactor));

      DocxHelper lReport = DocxHelperFactory.CreateDocxHelper();
      // The path is fixed before writing, so the save and FinishReport refer to the same file.
      string lDocumentPath = GenerateOutputFileName() + lReport.FileExtension;

      lReport.CaseFileName = pCaseFileTitle;
      // The subtitle is the report Title passed through the case file's ToTerm.
      lReport.SubTitle = pBowTieCaseFile.ToTerm(Title);

      lReport.SetFontBaseProperties(9);

      DocxHelperFactory.InitializeDocument(lReport, false);

      string[] lHeaderLine2 = new string[] { string.Format(ReportStrings.Report_CasePrefixWithTitle, pCaseFileTitle) };
      lReport.SetFont(lReport.FontHeader1);
      lReport.Write(lReport.SubTitle);
      lReport.NewLine();
      lReport.SetFont(lReport.FontSubTitle);
      lReport.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, pCaseFileTitle));
      lReport.NewLine();

      List<Tordaza.BowTieXP.Data.Action> pActions = Tordaza.BowTieXP.Data.Action.CollectActions(pBowTieCaseFile);
      // ToList makes the filtered actions a fixed list, so Count and Sort both work on the same
      // set.
      List<Tordaza.BowTieXP.Data.Action> pActionSet = pActions.Where(pAction => Entity.CheckEntityLicensed(pAction)).ToList();
      pActionSet.Sort(new ActionComparer());
      // If the case has no actions, or none pass the license filter, the body is a single result
      // line with NoDataMessage between blank lines.
      if (pActionSet.Count > 0)
      {
        foreach (Tordaza.BowTieXP.Data.Action pAction in pActionSet)
        {
          WriteAction(pBowTieCaseFile, lReport, pAction);
        }
      }
      else
      {
        lReport.NewLine();
        string lMessage = NoDataMessage;
        WriteResultLine(ReportStrings.Report_Result, lMessage, 10, lReport);
        lReport.NewLine();
      }

      // SaveDocument writes the file before FinishReport receives its path.
      lReport.SaveDocument(lDocumentPath);
      FinishReport(lDocumentPath);
    }
  }
}
