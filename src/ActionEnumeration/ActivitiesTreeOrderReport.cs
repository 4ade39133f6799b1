/*
 * Builds a Word report that lists, for every activity in every management system, the bow-tie
 * controls linked to it, grouped under each control's path. WriteReport sets up the DocxHelper
 * document, walks the management systems and their activities, and calls AddActivity for each one.
 * AddActivity writes that activity and then recurses into its child activities, so nested
 * activities appear in depth-first tree order. The FirstTable field is shared across these calls
 * and decides where page breaks go. The finished file is saved under a generated name and handed
 * to FinishReport.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Diagnostics;
using Ralnono;
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using Tordaza.BowTieXP.Data;
using C = Tordaza.BowTieXP.Data.BowTieCaseFile;

namespace ActionEnumeration {
  public sealed class ActivitiesTreeOrderReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria {
    private ActivitiesTreeOrderReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile()) {
    }
    /// <summary>
    /// Stays true until the first activity with a counted control link is written; each later such
    /// activity starts on a new page.
    /// </summary>
    private bool FirstTable = true;
    public ActivitiesTreeOrderReport (BowTieCaseFile caseFile) : base(caseFile) {
    }
    private void FormAfterAddingEventHandlers() {
      GenerateReport();
    }
    public override string Title {
      get {
        return ReportStrings.RptActivitiesLinkedToControlsTreeOrder_Title;
      }
    }
    public override string Category {
      get {
        return StringTable.GetResourceString(184316);
      }
    }
    public override string Description {
      get {
        return ReportStrings.RptActivitiesLinkedToControlsTreeOrder_Description;
      }
    }
    public override C.LicenseEnum[] RequiredLicenses => new C.LicenseEnum[] { C.LicenseEnum.BowTieXP };
    public override string ReportName {
      get {
        return StringTable.GetResourceString(410660);
      }
    }
    public override void GenerateReport() { 
      WriteReport(CaseContext, CaseFileTitle);
    }
    /// <summary>
    /// A new criteria object is built on each read; it requires group containers and management
    /// system containers.
    /// </summary>
    public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit {
      get {
        TreeViewFilterTopLevelCrit crit = new TreeViewFilterTopLevelCrit();
        crit.Required = new Type[] { typeof(BowTieGroupContainer), typeof(ManagementSystemContainer) };
        return crit;
      }
    }
    /// <summary>
    /// A null subTitle becomes empty, and a null case file returns before any document is created
    /// or saved.
    /// </summary>
    public void WriteReport(BowTieCaseFile caseFile, string subTitle) {
      if (subTitle == null) subTitle = "";
      if (caseFile == null) return;
      TypeDescription controlDesc = caseFile.GetTypeDescriptionObject(typeof(BowTieControl));
      TypeDescription activityDesc = caseFile.GetTypeDescriptionObject(typeof(Activity));
      string mySubTitle = caseFile.ToTerm(ReportStrings.RptActivitiesLinkedToControlsTreeOrder_SubTitle);
      DocxHelper docxHelper = DocxHelperFactory.CreateDocxHelper();
      string fileName = BowTieReportSectionBase.GenerateOutputFileName() + docxHelper.FileExtension;
      docxHelper.CaseFileName = subTitle;
      docxHelper.SubTitle = mySubTitle;
      docxHelper.SetFontBaseProperties(8.0f);
      DocxHelperFactory.InitializeDocument(docxHelper,true);
      // Activities are visited in the order the management systems and their activity collections
      // hold them; AddActivity handles the nesting below each one.
      foreach (ManagementSystem caa in caseFile.ManagementSystemContainer.ManagementSystems) {
        foreach (Activity ac in caa.Activities) {
          AddActivity(docxHelper, caseFile, ac);
        }
      }
      docxHelper.SaveDocument(fileName);
      BowTieReportSectionBase.FinishReport(fileName);
    }
    /// <summary>
    /// Writes a section for ac only when a counted control links to it, and then always recurses
    /// into ac's child activities, even when ac itself wrote nothing.
    /// </summary>
    private void AddActivity(DocxHelper wordObj, BowTieCaseFile cf, Activity ac) {
      // find the controls linked to this activity.
      bool controlLinkExists = false;
      foreach (BackLink b in ac.BackLinks) {
        // An exact type comparison, so a parent whose runtime type differs from BowTieControl is
        // not counted.
        if (b.Parent.GetType() == typeof(BowTieControl)) {
          if (b.IsOnClipboard == false) {  // it doesn't count if we're going to cut it anyway.
            controlLinkExists = true;
            break;
          }
        }
      }
      if (controlLinkExists) {
        wordObj.NewLine();
        if (FirstTable) FirstTable = false;
        else wordObj.NewPage();
        wordObj.SetFont(wordObj.FontHeader2);
        wordObj.Write(ac.Text);
        wordObj.NewLine();
        // Two columns with widths 10 and 90: a label, then a value.
        Cell[] cells = wordObj.GetNewCells(new int[] { 10, 90 });
        cells[0].Value = ReportStrings.Report_Path + StringTable.GetResourceString(35671);
        cells[0].Font = wordObj.FontTableColumnHeader;
        cells[1].Font = wordObj.FontNormal;
        // The activity's own path comes from its back-link entities, joined with a resource-string
        // separator.
        cells[1].Value = BowTieReportSectionBase.ConcatenatedTextsWithTokens(BowTieReportSectionBase.GetBackLinkEntities(ac), false, true, StringTable.GetResourceString(404033)) + StringTable.GetResourceString(203);
        cells[1].ForegroundColor = Color.DarkGreen;
        wordObj.WriteTableRow(cells);
        cells[0].Value = ac.GetPropertyDescription(StringTable.GetResourceString(93828)) + StringTable.GetResourceString(35671);
        cells[0].Font = wordObj.FontTableColumnHeader;
        cells[1].Font = wordObj.FontNormal;
        cells[1].ForegroundColor = Color.Black;
        cells[1].Value = ac.Responsible.Text + StringTable.GetResourceString(203);
        wordObj.WriteTableRow(cells);

        // now build a sorted list, based on treeOrder, of control full paths
        // note that we can have a case where the activity is linked twice to one control.
        ArrayList fullPaths = new ArrayList();
        Hashtable fullPathTable = new Hashtable();
        foreach (BackLink b in ac.BackLinks) {
          if (b.Parent.GetType() == typeof(BowTieControl)) {
            if (b.IsOnClipboard == false) {
              Entity[] es = BowTieReportSectionBase.GetBackLinkEntities(b.Parent);
              // All but the last entity of the control's back-link chain form the path; for a
              // chain A, B, C only A and B are joined.
              Entity[] besSansEnt = new Entity[es.Length - 1];
              Array.Copy(es, 0, besSansEnt, 0, es.Length - 1);
              string controlPath = BowTieReportSectionBase.ConcatenatedTextsWithTokens(besSansEnt, true, true, StringTable.GetResourceString(404033));
              // Several controls can share one path, so the path is added once and the later
              // controls join its existing list.
              if (fullPaths.Contains(controlPath) == false) {
                int addIndex = fullPaths.Add(controlPath);
                fullPathTable.Add(controlPath, new ArrayList());
              }
              ArrayList ctls = (ArrayList)fullPathTable[controlPath];
              // A control linked to the activity twice is listed only once under its path.
              if (ctls.Contains(b.Parent) == false) {
                int addIndex = ctls.Add(b.Parent);
              }
            }
          }
        }
        // ArrayList.Sort orders the paths with the default comparer, so the output follows string
        // order and not the order of the back links.
        fullPaths.Sort();
        foreach (string path in fullPaths) {
          cells = wordObj.GetNewCells(new int[] { 10, 90 });
          cells[0].Font = wordObj.FontTableColumnHeader;
          cells[0].Value = StringTable.GetResourceString(396833) + ReportStrings.Report_Path + StringTable.GetResourceString(83244);
          cells[1].Font = wordObj.FontTableColumnData;
          cells[1].Font = wordObj.FontNormal;
          cells[1].Value = path;
          cells[1].ForegroundColor = Color.DarkBlue;
          wordObj.WriteTableRow(cells);
          // Reset for each path, so the green column-header row is written once, before the first
          // control under each path.
          bool FirstControl = true;
          foreach (BowTieControl bowTC in (ArrayList)fullPathTable[path]) {
            // Six columns whose widths add up to 100: an empty indent, then name, type,
            // effectiveness, accountable and code.
            cells = wordObj.GetNewCells(new int[] { 10, 30, 16, 10, 18, 16 });
            if (FirstControl) {
              FirstControl = false;
              Cell.SetBorders(cells, false);
              TypeDescription tDesc = cf.GetTypeDescriptionObject(typeof(BowTieControl));
              Cell.SetColors(cells, Color.DarkGreen, Color.White);
              Cell.SetFont(cells, wordObj.FontHeader5);
              cells[0].Value = "";
              cells[1].Value = tDesc.ActiveDescription;
              cells[2].Value = tDesc.GetPropertyDescription(StringTable.GetResourceString(21987));
              cells[3].Value = tDesc.GetPropertyDescription(StringTable.GetResourceString(322612));
              cells[4].Value = tDesc.GetPropertyDescription(StringTable.GetResourceString(185671));
              cells[5].Value = tDesc.GetPropertyDescription(StringTable.GetResourceString(329366));
              wordObj.WriteTableRow(cells);
            }
            Cell.SetBorders(cells, true);
            cells[0].Borders = false;
            // New cells for the data row, so settings made on the header cells above do not carry
            // over to it.
            cells = wordObj.GetNewCells(new int[] { 10, 30, 16, 10, 18, 16 });
            Cell.SetBorders(cells, true);
            cells[0].Borders = false;
            Cell.SetColors(cells, Color.Black, Color.White);
            Cell.SetFont(cells, wordObj.FontTableColumnData);
            cells[0].Value = "";
            cells[1].Value = bowTC.Text;
            cells[2].Value = bowTC.Type.Description;
            cells[3].Value = bowTC.Effectiveness.Description;
            cells[4].Value = bowTC.Accountable.Description;
            cells[5].Value = bowTC.BrfCode.Text;
            wordObj.WriteTableRow(cells);
          }
          wordObj.NewLine();
        }
        wordObj.NewLine();
      }
      // Child activities are handled after the parent's own section, which gives depth-first
      // order; FirstTable still applies to them, so each reported child starts on a new page.
      foreach (Activity act in ac.Activities) {
        AddActivity(wordObj, cf, act);
      }
    }
  }
}
