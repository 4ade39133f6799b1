/*
 * Builds a spreadsheet workbook that counts, for each bow-tie control, the RCA events from
 * completed Rca or TopSetRca incident diagrams that link back to it, with one column per RCA event
 * category plus a total. GenerateReport runs GenerateIncidentLog. That method fixes the diagram
 * set, caches the diagrams and their RCA events in fields, and writes the header row. It then
 * writes nested group, hazard, threat/consequence, control and escalation-factor rows on the first
 * sheet, and a list of the included incidents on a second sheet. CreateSummaryGroupHeader must run
 * before any row writer, because it fills _cColumns and _rcaEventCategories, which the row and
 * count methods read. Each row level wraps its children in a BeginGroup/EndGroup pair.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Ralnono.XL;
using Ralnono.Reporting;

namespace BowTieReports
{
  public sealed class RcaCategoryCountReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
  {
    /// <summary>
    /// Backing field for IncidentDiagrams; while it is null, GenerateIncidentLog chooses the
    /// diagrams itself.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private IEnumerable<IncidentDiagram> _incidentDiagrams;

    /// <summary>
    /// Chains through the public constructor, so Icon is set here as well.
    /// </summary>
    private RcaCategoryCountReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile()) { }                 // Needed for xml serialization to work

    /// <summary>
    /// Snapshot of IncidentDiagrams taken once per run, so the RCA event list and the incidents
    /// sheet both work from the same diagrams even if the source is a lazy query.
    /// </summary>
    private List<IncidentDiagram> _incidentDiagrams2 = null;
    /// <summary>
    /// Flattened RCA events of the snapshot diagrams; GetRcaEventCategoryDictionary counts only
    /// events found in this set.
    /// </summary>
    private IEnumerable<RcaEvent> _rcaEvents = null;
    /// <summary>
    /// Case file categories in column order; stays null until CreateSummaryGroupHeader assigns it,
    /// so counting before that would fail.
    /// </summary>
    private RcaEventCategory[] _rcaEventCategories = null;

    private readonly string _pChangeableName = ReportStrings.RptControlRCACategoryCounts_BowTieControlSCountPerRcaEventCategory; 

    /// <summary>
    /// Column layout: index 0 is the label, index 1 the total, and index 2 onward one column per
    /// category in _rcaEventCategories order, with the category held in Tag.
    /// </summary>
    private List<Ralnono.Reporting.CellColumn> _cColumns = new List<Ralnono.Reporting.CellColumn>();

    public RcaCategoryCountReport(BowTieCaseFile casefile) : base(casefile)
    {
      Icon = ReportIcons.bomb;
    }

    public RcaCategoryCountReport(BowTieCaseFile casefile, string pChangeableName) : this(casefile)
    {
      // A null name becomes an empty string, so Title never returns null.
      this._pChangeableName = pChangeableName ?? "";
    }

    /// <summary>
    /// Setting this before GenerateReport restricts the report to the given diagrams, and the
    /// Completed and methodology filters are then not applied.
    /// </summary>
    public IEnumerable<IncidentDiagram> IncidentDiagrams { get { return this._incidentDiagrams; } set { this._incidentDiagrams = value; } }

    /// <summary>
    /// Seeds every known category with zero so later lookups by category always find a key. It then
    /// takes the parents of the control's backlinks that are RcaEvents, not on the clipboard and
    /// inside the case file tree, and keeps only those in _rcaEvents. Example: with categories A, B
    /// and C, and two linked events in A and one in B, it returns {A:2, B:1, C:0}.
    /// </summary>
    private Dictionary<RcaEventCategory, int> GetRcaEventCategoryDictionary(BowTieControl control)
    {
      Dictionary<RcaEventCategory, int> retval = new Dictionary<RcaEventCategory, int>();
      foreach (RcaEventCategory e in this._rcaEventCategories)
        retval[e] = 0;

      var evs = from backlink in control.BackLinks where backlink.IsOnClipboard == false && backlink.Parent is RcaEvent && backlink.Parent.IsPartOfCaseFileTree select (RcaEvent)backlink.Parent;

      foreach (RcaEvent c in evs.Where((RcaEvent c) => { return _rcaEvents.Contains(c); }))
      {
        RcaEventCategory rcaEventCategory = c.RcaEventCategory;
        // Each counted event's category must be one of _rcaEventCategories, because the increment
        // reads the key first and a missing or null key throws.
        retval[rcaEventCategory]++;
      }
      return retval;
    }

    public override string Title
    {
      get { return _pChangeableName; }
    }


    public override string Category
    {
      get { return StringTable.GetResourceString(392699); }
    }

    public override string Description
    {
      get { return ""; }
    }


    public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
    {
      get
      {
        // Each array entry is a license flag combination built with bitwise OR.
        return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXPAndIncidentXP | BowTieCaseFile.LicenseEnum.Rca, BowTieCaseFile.LicenseEnum.BowTieXPAndIncidentXP | BowTieCaseFile.LicenseEnum.TopSetRca };
      }
    }


    public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
    {
      get
      {
        // A new criteria object is built on every get and lists the two containers the report
        // reads from.
        TreeViewFilterTopLevelCrit retval = new TreeViewFilterTopLevelCrit();
        retval.Required = new Type[] { typeof(BowTieGroupContainer), typeof(IncidentContainer) };
        return retval;
      }
    }


    public override string ReportName
    {
      get { return StringTable.GetResourceString(392746) /*RCAGroupControlSummary*/; }
    }

    public override void GenerateReport()
    {
      GenerateIncidentLog();
    }


    /// <summary>
    /// Only the Rca and TopSetRca methodologies pass; every other methodology is excluded.
    /// </summary>
    private bool IncludeIncidentDiagram(IncidentDiagram id)
    {
      if (id.MethodologyType == IncidentDiagram.MethodologyTypes.Rca)
        return true;
      if (id.MethodologyType == IncidentDiagram.MethodologyTypes.TopSetRca)
        return true;
      return false;
    }

    private void GenerateIncidentLog()
    {
      XLHelper helper = new XLHelper();
      string newFileName = BowTieReportSectionBase.GenerateOutputFileName() + helper.FileExtension;
      helper.FontFamily = StringTable.GetResourceString(387814) /*Arial*/;
      helper.SetFontBaseProperties(8F);
      helper.OpenDocument(true);

      BowTieCaseFile casefile = CaseContext;

      // The filter is deferred and runs when the ToList below executes it; only completed diagrams
      // of an included methodology remain.
      if (this.IncidentDiagrams == null)
        this.IncidentDiagrams = casefile.Incidents.GetAllContainedOfType<IncidentDiagram>().Where((IncidentDiagram dgm) => { return dgm.DiagramStatus == IncidentDiagram.DiagramStatuses.Completed && IncludeIncidentDiagram(dgm); });

      _incidentDiagrams2 = this.IncidentDiagrams.ToList();
      _rcaEvents = this._incidentDiagrams2.SelectMany((IncidentDiagram dgm) => { return dgm.RcaEvents; }).ToList();

      // Must come before the group rows, because it sets the column list and category array they
      // use.
      CreateSummaryGroupHeader(casefile, helper);

      foreach (BowTieGroup group in casefile.BowTieGroupContainer.BowTieGroups)
        CreateControlRows(casefile, helper, group);

      // Scrolls to the top and freezes the first row, so the category header stays visible while
      // scrolling.
      helper.Workbook.ActiveWorksheet.WindowInfo.ScrollRow = 0;
      helper.Workbook.ActiveWorksheet.WindowInfo.SplitRows = 1;
      helper.Workbook.ActiveWorksheet.WindowInfo.FreezePanes = true;

      // The incidents list goes on a new sheet, and GetValidSheetName adjusts the term-based title
      // to a usable sheet name.
      helper.NextSheet();
      helper.Workbook.ActiveWorksheet.Name = helper.GetValidSheetName(casefile.ToTerm(StringTable.GetResourceString(154923) /*EventResponseIncidentLog*/));

      CreateListOfIncidentsIncludedInSummary(casefile, helper);

      // Reselects the first sheet so the saved file opens on the summary.
      helper.Workbook.Worksheets[0].Select();
      helper.SaveDocument(newFileName);
      BowTieReportSectionBase.FinishReport(newFileName);                                           // Open in associated application
    }




    /// <summary>
    /// Lists each incident that owns at least one included diagram, as a coloured header row
    /// followed by one row per included diagram.
    /// </summary>
    private void CreateListOfIncidentsIncludedInSummary(BowTieCaseFile casefile, XLHelper helper)
    {
      int[] widths = new int[] { 15, 85, 20 }; // General Info = 15, Description = 85, DateAndTime = 20

      { // Worksheet title
        Cell[] cc;

        cc = helper.GetNewCells(widths);
        Cell.SetColors(cc, Color.Black, Color.Yellow);
        Cell.SetBorders(cc, true);
        Cell.SetFont(cc, helper.FontTableColumnHeader);
        Cell.SetVerticalAlign(cc, VerticalAlignment.Middle);
        Cell.SetHorizontalAlign(cc, HorizontalAlignment.Center);

        cc[0].Value = casefile.ToTerm(StringTable.GetResourceString(392809) /*List of RCA Incidents Included in Report*/);
        cc[1].Value = casefile.ToTerm(StringTable.GetResourceString(392357) /*Description*/);
        cc[2].Value = casefile.ToTerm(StringTable.GetResourceString(186805) /*Date/Time*/);

        helper.WriteTableRow(cc);
      }

      // Groups the included diagrams by owning incident; the cast requires each diagram's Parent
      // to be an Incident.
      var incidents = new Dictionary<Incident, List<IncidentDiagram>>();
      foreach (var dgm in _incidentDiagrams2)
      {
        Incident incident = (Incident)dgm.Parent;
        if (!incidents.ContainsKey(incident))
          incidents.Add(incident, new List<IncidentDiagram>());
        var idiags = incidents[incident];
        idiags.Add(dgm);
      }


      bool first = true; // If first use no row spacer

      // Iterating the case file's incidents, not the dictionary, keeps rows in case file order and
      // skips incidents with no included diagrams.
      foreach (Incident incident in casefile.Incidents.Incidents)
      {
        if (!incidents.ContainsKey(incident))
          continue;

        // A borderless spacer row separates incident blocks; the first block gets none.
        if (first == false)
        {
          Cell[] ccc = helper.GetNewCells(widths);
          Cell.SetBorders(ccc, false);
          helper.WriteTableRow(ccc);
        }
        else
          first = false;

        Cell[] cc = helper.GetNewCells(widths);
        cc[2].HorizontalAlign = HorizontalAlignment.Right;

        cc[0].Value = incident.Code;
        cc[1].Value = incident.Description;
        cc[2].Value = incident.FormattedDateAndTime;
        Cell.SetFont(cc, helper.FontTableColumnHeader);
        Cell.SetColors(cc, helper.ColorHeader, Color.White);
        Cell.SetBorders(cc, true);

        helper.WriteTableRow(cc);

        #region All IncidentDiagrams with subreports OnThisWorkbook
        var includedDgms = incidents[incident];
        // Walks the incident's own diagram list to keep its order, writing only diagrams that are
        // in the included set.
        foreach (IncidentDiagram idiag in incident.IncidentDiagrams)
        {
          if (!includedDgms.Contains(idiag))
            continue;

          cc = helper.GetNewCells(widths);
          Cell.SetBorders(cc, true);

          cc[0].Value = idiag.FriendlyMethodologyType;
          cc[1].Value = idiag.Name;

          helper.WriteTableRow(cc);
        }
        #endregion
      }
    }

    /// <summary>
    /// Defines the column set and writes the single header row of the summary sheet.
    /// </summary>
    private void CreateSummaryGroupHeader(BowTieCaseFile casefile, XLHelper helper)
    {
      { // Worksheet title
        _cColumns = new List<Ralnono.Reporting.CellColumn>() {
          new Ralnono.Reporting.CellColumn() {ColumnName = "", Title="", Width=75},
          new Ralnono.Reporting.CellColumn() {ColumnName = StringTable.GetResourceString(392844) /*Total*/, Title=StringTable.GetResourceString(202343) /*Total*/, Width=15},
       };

        // The order of this array fixes the category column order and the order used when counts
        // are written.
        var categories = casefile.GetAllEntitiesForBinding(typeof(RcaEventCategory)).Cast<RcaEventCategory>().ToArray();
        _rcaEventCategories = categories;

        // Example: with three categories, they occupy columns 2, 3 and 4, with names suffixed 0, 1
        // and 2; Tag later lets CreateLevel3TdHelper locate each category's column.
        for (int idx = 0; idx < categories.Length; idx++)
          _cColumns.Add(new Ralnono.Reporting.CellColumn() { ColumnName = StringTable.GetResourceString(392851) /*Total*/ + idx.ToString(), Title = categories[idx].Description, Width = 15, Tag = categories[idx] });

        // Write Table Header

        Cell[] cells = helper.GetNewCells(_cColumns);

        Cell.SetBorders(cells, true);
        Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
        Cell.SetHorizontalAlign(cells, HorizontalAlignment.Center);
        Cell.SetFont(cells, helper.FontHeader5);
        Cell.SetColors(cells, Color.Black, Color.LightGray);

        for (int idx = 0; idx < _cColumns.Count; idx++)
          cells[idx].Value = _cColumns[idx].Title;
        helper.WriteTableRow(cells);
        int startRow = helper.RunningCell.Y - 1;

        // Set top for the header row to fix the inability to scroll up because of repeating header rows
        helper.Workbook.ActiveWorksheet.Cells[0, 0].EntireRow.RowHeight = 35;
      }
    }

    /// <summary>
    /// Writes one group row at level 0, then the group's hazards at level 1 inside a collapsible
    /// group region.
    /// </summary>
    private void CreateControlRows(BowTieCaseFile casefile, XLHelper helper, BowTieGroup group)
    {
      int level = 0;

      {
        TypeDescription groupTd = casefile.GetTypeDescriptionObject(typeof(BowTieGroup));
        Cell[] cc = helper.GetNewCells(_cColumns);

        Cell.SetFont(cc, helper.FontHeader2a);
        Cell.SetColors(cc, helper.ColorHeader, Color.LightYellow);

        //  Setup  cc  so that the rest of the cells on the right are right aligned and surrounded with borders
        SetupDataCells(cc);

        cc[0].Value = groupTd.ActiveAbbreviatedDescription + StringTable.GetResourceString(35671) + group.Text;

        helper.WriteTableRow(cc);
      }
      helper.BeginGroup();

      foreach (var hz in group.Hazards)
        CreateLevel1TdHelper(casefile, helper, hz, level + 1);

      helper.EndGroup(true);
    }

    /// <summary>
    /// Hazard rows skip SetupDataCells, so their right-hand cells keep the default alignment and
    /// borders.
    /// </summary>
    private void CreateLevel1TdHelper(BowTieCaseFile casefile, XLHelper helper, Hazard hz, int level)
    {
      TypeDescription groupTd = casefile.GetTypeDescriptionObject(typeof(Hazard));
      Cell[] cc = helper.GetNewCells(_cColumns);

      Cell.SetFont(cc, helper.FontHeader2a);
      Cell.SetColors(cc, Color.FromArgb(60, 60, 60), Color.LightYellow);

      cc[0].Value = GetIndentation(level) + groupTd.ActiveAbbreviatedDescription + StringTable.GetResourceString(35671) + hz.Text;
      cc[1].Value = "";

      helper.WriteTableRow(cc);
      helper.BeginGroup();

      // Threats and consequences go through the two CreateLevel2TdHelper overloads, chosen by the
      // argument's type.
      foreach (var thr in hz.Threats)
        CreateLevel2TdHelper(casefile, helper, thr, level + 1);

      foreach (var con in hz.Consequences)
        CreateLevel2TdHelper(casefile, helper, con, level + 1);

      helper.EndGroup(true);
    }

    private void CreateLevel2TdHelper(BowTieCaseFile casefile, XLHelper helper, Threat thr, int level)
    {
      TypeDescription groupTd = casefile.GetTypeDescriptionObject(typeof(Threat));
      Cell[] cc = helper.GetNewCells(_cColumns);

      //  Setup  cc  so that the rest of the cells on the right are right aligned and surrounded with borders
      SetupDataCells(cc);

      Cell.SetFont(cc, helper.FontTableColumnHeader);
      Cell.SetColors(cc, Color.DarkBlue, Color.WhiteSmoke);

      cc[0].Value = GetIndentation(level) + groupTd.ActiveAbbreviatedDescription + StringTable.GetResourceString(35671) + thr.Text;
      cc[1].Value = "";

      helper.WriteTableRow(cc);
      helper.BeginGroup();

      // Each child is cast to BowTieControl by the foreach, so every child here must be a control;
      // controls are indented two levels deeper.
      foreach (BowTieControl control in thr.Children)
        CreateLevel3TdHelper(casefile, helper, control, level + 2);

      helper.EndGroup(true);
    }

    private void CreateLevel2TdHelper(BowTieCaseFile casefile, XLHelper helper, Consequence con, int level)
    {
      TypeDescription groupTd = casefile.GetTypeDescriptionObject(typeof(Consequence));
      Cell[] cc = helper.GetNewCells(_cColumns);

      //  Setup  cc  so that the rest of the cells on the right are right aligned and surrounded with borders
      SetupDataCells(cc);

      Cell.SetFont(cc, helper.FontTableColumnHeader);
      Cell.SetColors(cc, Color.DarkRed, Color.WhiteSmoke);

      cc[0].Value = GetIndentation(level) + groupTd.ActiveAbbreviatedDescription + StringTable.GetResourceString(35671) + con.Text;
      cc[1].Value = "";

      helper.WriteTableRow(cc);
      helper.BeginGroup();

      foreach (BowTieControl ctrl in con.Children)
        CreateLevel3TdHelper(casefile, helper, ctrl, level + 2);

      helper.EndGroup(true);
    }

    /// <summary>
    /// Writes one control row with its per-category counts and total, then recurses through its
    /// escalation factors. Indentation is 4 for controls under a threat or consequence, 6 for their
    /// escalation factors and 8 for controls under those.
    /// </summary>
    private void CreateLevel3TdHelper(BowTieCaseFile casefile, XLHelper helper, BowTieControl control, int level)
    {
      TypeDescription controlTd = casefile.GetTypeDescriptionObject(typeof(BowTieControl));
      casefile.GetTypeDescriptionObject(typeof(Activity));

      Cell[] cc = helper.GetNewCells(_cColumns);

      //  Setup  cc  so that the rest of the cells on the right are right aligned and surrounded with borders
      SetupDataCells(cc);

      cc[0].Value = GetIndentation(level) + controlTd.ActiveAbbreviatedDescription + StringTable.GetResourceString(35671) + control.Text;

      Cell.SetFont(cc, helper.FontTableColumnData);
      Cell.SetColors(cc, Color.Black, Color.White);

      var catToCountDict = GetRcaEventCategoryDictionary(control);

      // Giving total = to the sum of the others ... you could also just run a count on the existing control
      int total = 0;
      for (int idx = 0; idx < _rcaEventCategories.Length; idx++) // For each RcaEventCategory let's get its count from the control
      {
        var rcaCat = _rcaEventCategories[idx];
        // Single finds the one column whose Tag is this same category object, compared by
        // reference; it throws if no column or several columns match.
        var icol = _cColumns.Single((col) => { return col.Tag == (object)rcaCat; });
        // Example: the second category's column is at index 3, after the label and total columns.
        var colIdx = _cColumns.IndexOf(icol);

        var controlCount = catToCountDict[rcaCat];
        cc[colIdx].Value = controlCount;
        total += controlCount;
      }

      // The total is the sum of the category counts, so {A:2, B:1, C:0} gives 3.
      cc[1].Value = total;

      helper.WriteTableRow(cc);
      helper.BeginGroup();

      // Each escalation factor's controls call back into this method, so the recursion follows the
      // control and factor chain to whatever depth it has.
      foreach (EscalationFactor es1 in control.EscalationFactors)
        CreateLevel4TdHelper(casefile, helper, es1, level + 2);

      helper.EndGroup(true);
    }

    /// <summary>
    /// Writes an italic escalation-factor row, then its controls two levels deeper inside a
    /// collapsible group.
    /// </summary>
    private void CreateLevel4TdHelper(BowTieCaseFile casefile, XLHelper helper, EscalationFactor es1, int level)
    {
      TypeDescription groupTd = casefile.GetTypeDescriptionObject(typeof(EscalationFactor));
      Cell[] cc = helper.GetNewCells(_cColumns);

      //  Setup  cc  so that the rest of the cells on the right are right aligned and surrounded with borders
      SetupDataCells(cc);

      Cell.SetFont(cc, helper.FontNormalItalic);
      Cell.SetColors(cc, Color.Black, Color.LightYellow);

      cc[0].Value = GetIndentation(level) + groupTd.ActiveAbbreviatedDescription + StringTable.GetResourceString(35671) + es1.Text;
      cc[1].Value = "";

      helper.WriteTableRow(cc);
      helper.BeginGroup();

      foreach (BowTieControl ctrl in es1.BowTieControls)
        CreateLevel3TdHelper(casefile, helper, ctrl, level + 2);

      helper.EndGroup(true);
    }

    /// <summary>
    /// Repeats the indentation resource string level times, so level 0 yields an empty string.
    /// </summary>
    private string GetIndentation(int level)
    {
      string retval = "";
      for (int idx = 0; idx < level; idx++)
      {
        retval += StringTable.GetResourceString(180223);
      }
      return retval;
    }


    #region Helper

    /// <summary>
    /// Requires at least one cell; the label cell loses its borders, and every other cell becomes
    /// right aligned and bordered.
    /// </summary>
    private void SetupDataCells(Cell[] cc)
    {
      cc[0].Borders = false; // No borders for first column
      for (int i = 1; i < cc.Length; i++)
      {
        cc[i].HorizontalAlign = HorizontalAlignment.Right;
        cc[i].Borders = true;
      }
    }

    #endregion
  }
}
