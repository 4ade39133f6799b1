/*
 * Builds a Word document for one hazard, covering its details, its threats and its consequences.
 * The hazard comes from SelectedHazard, or InternalInitialize picks the first hazard of the first
 * bowtie group. GenerateReport passes the hazard, the case file and the title to Initialize. When
 * no hazard is set, Initialize returns without creating a document. Otherwise it sets up the
 * helper, lets WriteHazardSections write the body, saves the file and calls FinishReport.
 */
using System;

using Ralnono.OpenXml.Docx;

using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
  public sealed class HazardReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
  {

    /// <summary>
    /// Stays null until SelectedHazard is set or InternalInitialize runs, and while it is null
    /// GenerateReport produces nothing.
    /// </summary>
    private Hazard m_TreeSelectedHazard = null;

    private HazardReport()
      : this(CreateEmptyCaseFile())
    {
    }

    public HazardReport(BowTieCaseFile pBowTieCaseFile)
      : base(pBowTieCaseFile)
    {
    }

    private void InternalInitialize()
    {
      // Needs at least one bowtie group, and the first group must hold at least one hazard, or the
      // index throws.
      m_TreeSelectedHazard = this.CaseContext.BowTieGroupContainer.BowTieGroups[0].Hazards[0];
      GenerateReport();
    }

    public override string Title
    {
      get
      {
        return ReportStrings.RptHazardsSpecificHazardXL_Title;
      }
    }

    public override string Category
    {
      get
      {
        return StringTable.GetResourceString(259198);
      }
    }

    public override string Description
    {
      get
      {
        return ReportStrings.RptHazardsSpecificHazardXL_Description;
      }
    }

    public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
    {
      get
      {
        // Unlike the two action reports, this report requires the BowTieXP license.
        return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP };
      }
    }

    public override string ReportName
    {
      get
      {
        return StringTable.GetResourceString(410246);
      }
    }

    public override void GenerateReport()
    {

      Initialize(this.CaseContext, m_TreeSelectedHazard, CaseFileTitle);
    }

    public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
    {
      get
      {
        TreeViewFilterTopLevelCrit theTopLevelCrit = new TreeViewFilterTopLevelCrit();
        // Builds a new criteria object on each read, with BowTieGroupContainer as the required
        // top-level type.
        theTopLevelCrit.Required = new Type[] { typeof(BowTieGroupContainer) };
        return theTopLevelCrit;
      }
    }

    public Hazard SelectedHazard
    {
      get
      {
        return m_TreeSelectedHazard;
      }
      set
      {
        m_TreeSelectedHazard = value;
      }
    }

    private void Initialize(BowTieCaseFile pBowTieCaseFile, Hazard pHazard, string pCaseFileTitle)
    {
      if (pHazard == null)
      {
        return;
      }

      TypeDescription pTypeDescrHazard = pBowTieCaseFile.GetTypeDescriptionObject(typeof(Hazard));

      // The hazard name is formatted into the single-hazard pattern and then passed through ToTerm
      // to form the subtitle.
      string lSubTitle = pBowTieCaseFile.ToTerm(string.Format(ReportStrings.RptHazardsSpecificHazard_SingleHazard0, pHazard.Name));
      string[] lHeader = new string[] { string.Format(ReportStrings.Report_CasePrefixWithTitle, pCaseFileTitle) };

      DocxHelper lReport = DocxHelperFactory.CreateDocxHelper();
      string lDocumentPath = GenerateOutputFileName() + lReport.FileExtension;

      lReport.SetFontBaseProperties(9);

      lReport.CaseFileName = pCaseFileTitle;
      lReport.SubTitle = lSubTitle;

      DocxHelperFactory.InitializeDocument(lReport, true);
      WriteHazardSections(pBowTieCaseFile, lReport, pHazard, pCaseFileTitle);
      lReport.SaveDocument(lDocumentPath);
      FinishReport(lDocumentPath);
    }

    private void WriteHazardSections(BowTieCaseFile pBowTieCaseFile, DocxHelper pReport, Hazard pHazard, string pCaseFileTitle)
    {
      TypeDescription pTypeDescrHazard = pBowTieCaseFile.GetTypeDescriptionObject(typeof(Hazard));

      // Writes the case line with the subtitle font, then the hazard, its threats and its
      // consequences, in that order.
      pReport.SetFont(pReport.FontSubTitle);
      pReport.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, pCaseFileTitle));

      WriteHazard(pBowTieCaseFile, pReport, pHazard, true);
      WriteThreats(pBowTieCaseFile, pReport, pHazard, true, false);
      WriteConsequences(pBowTieCaseFile, pReport, pHazard, true, false);
    }

  }

}
