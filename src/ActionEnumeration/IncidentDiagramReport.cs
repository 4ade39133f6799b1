/*
 * Builds an Excel workbook from the completed incident diagrams of the two accepted methodology
 * types. InitializeReportWorkbook fills fIncidentDiagrams, fBbmEvents and fIncidentControls first,
 * because the tabulation and the scope checks BbmEventIsInScope and IncidentControlInScope read
 * those fields. It then collects the bow-tie groups, hazards, threats and consequences that the
 * diagrams' events and incident controls map to, and writes them on the first worksheet as an
 * indented, grouped outline with hit counts and appearance counts per control. The column layout
 * comes from InitializeCellColumns in the constructor and is shared by every row writer, which
 * address cells both by position and by column name. A second sheet lists each incident with its
 * selected diagrams, and the file is then saved and passed to FinishReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;


using Ralnono.XL;
using SpreadsheetGear;
using Ralnono.Reporting;

using System.Reflection;

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    /// <summary>
    /// Besides the report section, the class supplies a tree-view top-level filter criterion and a
    /// column list through the two interfaces; both come from members further down.
    /// </summary>
    public sealed class IncidentDiagramReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria, IColumnSource
    {
        /// <summary>
        /// The first seven columns: the label, the hit total and the five appearance counts.
        /// WriteBowTieControlStructure writes indexes 1 to 6 by position, so their order here is
        /// fixed.
        /// </summary>
        private readonly List<CellColumn> fCellColumnsControl = new List<CellColumn>();
        /// <summary>
        /// The eight property columns that follow the control columns. PopulateHazardData finds
        /// them by name, and Columns exposes only this list.
        /// </summary>
        private readonly List<CellColumn> fCellColumnsHits = new List<CellColumn>();
        /// <summary>
        /// The control columns followed by the property columns. Every outline row is built from
        /// this list, so its cell indexes are 0 for the label, 1 for hits, 2 to 6 for appearance
        /// counts and 7 to 14 for properties.
        /// </summary>
        private List<CellColumn> fCellColumns = new List<CellColumn>();

        //--------------------------------------------------------------------------------

        private IncidentDiagramReport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }

        //--------------------------------------------------------------------------------

        private List<IncidentDiagram> fIncidentDiagrams = null;
        
// From the BbmEvents:        
        private IEnumerable<BbmEvent> fBbmEvents = null;
        
// From the BbmEdges Incident Controls        
        private IEnumerable<IncidentControl> fIncidentControls = null;
        
        /// <summary>
        /// Returned as Title. The two-argument constructor replaces this default.
        /// </summary>
        private readonly string fNameAndOptions = ReportStrings.RptControlRCAFailureStateCounts_IncidentSIncidentControlPAppearance;
        
        //--------------------------------------------------------------------------------
        
        public IncidentDiagramReport(BowTieCaseFile pBowTieCaseFile)
            : base(pBowTieCaseFile)
        {
            this.Icon = ReportIcons.rptIncidentReport;
            
            // Runs once per instance, so the column titles use this case file's terms. Every sheet
            // writer depends on the lists it fills.
            InitializeCellColumns(pBowTieCaseFile);
        }
        
        //--------------------------------------------------------------------------------

        public IncidentDiagramReport(BowTieCaseFile pBowTieCaseFile, string pNameAndOptions)
            : this(pBowTieCaseFile)
        {
            // A null argument becomes an empty string, so Title never returns null on this path.
            this.fNameAndOptions = pNameAndOptions ?? "";
        }
        
        //--------------------------------------------------------------------------------

        private void PreRunReport()
        {
            GenerateReport();
        }
        
        //--------------------------------------------------------------------------------
        
        public IEnumerable<IncidentDiagram> IncidentDiagrams { get; set; }        

        //--------------------------------------------------------------------------------
        
        private int CountBackLinksTo(Entity pEntity)
        {
            // Counts the back links whose parent is an in-scope event. This is the hit value for
            // hazard, threat, consequence and escalation rows. For example, a hazard linked from
            // one clipboard event and from two events of selected diagrams gives 2. It needs
            // fBbmEvents to be filled first.
            var xLinqResult =
                pEntity.BackLinks.Where(BbmEventIsInScope);

            // Count enumerates the filter. Each item runs a Contains over the event list, so the
            // cost grows with both the number of links and the number of events.
            return xLinqResult.Count();
        }
        
        //--------------------------------------------------------------------------------

        private Dictionary<IncidentControl.Appearances, int> TabulateAppearances(BowTieControl pBowTieControl)
        {
            // All five appearances start at zero, so the indexer reads in
            // WriteBowTieControlStructure find a key even when no incident control refers to the
            // control. An Appearance value outside these five would make the increment below throw
            // KeyNotFoundException.
            var xAppearanceTabulation = new Dictionary<IncidentControl.Appearances, int>()
                {
                    { IncidentControl.Appearances.Effective, 0 },
                    { IncidentControl.Appearances.Failed, 0 },
                    { IncidentControl.Appearances.Inadequate, 0 },
                    { IncidentControl.Appearances.Missing, 0 },
                    { IncidentControl.Appearances.Unreliable, 0 }
                };

            // Back links to the control whose parent is an incident control. Clipboard entries and
            // entities detached from the case file tree are left out.
            var xIncidentControls =
                pBowTieControl.BackLinks
                .Where(pBackLink =>
                                !pBackLink.IsOnClipboard
                                && pBackLink.Parent is IncidentControl
                                && pBackLink.Parent.IsPartOfCaseFileTree
                      )
                .Select(pBackLink => (IncidentControl)pBackLink.Parent);

            // Only incident controls of the selected diagrams count. For example, a control marked
            // Failed in two selected diagrams and Missing in one diagram outside the report gives
            // Failed 2 and Missing 0.
            foreach (IncidentControl xIncidentControl in xIncidentControls.Where(IncidentControlInScope))
            {
                xAppearanceTabulation[xIncidentControl.Appearance]++;
            }

            return xAppearanceTabulation;
        }

        //--------------------------------------------------------------------------------

        public override string Title
        {
            // The title is the name-and-options string from construction, possibly empty.
            get { return fNameAndOptions; }
        }

        public override string Category
        {
            // The same resource id later names the incident worksheet.
            get { return StringTable.GetResourceString(154923); }
        }

        public override string Description
        {
            get { return ""; }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                // Two flag combinations are returned, each pairing BowTieXPAndIncidentXP with one
                // methodology flag by bitwise OR. They line up with the Bfa and Tripod diagram
                // filter further down.
                return new BowTieCaseFile.LicenseEnum[]
                    {
                        BowTieCaseFile.LicenseEnum.BowTieXPAndIncidentXP | BowTieCaseFile.LicenseEnum.Bfa,
                        BowTieCaseFile.LicenseEnum.BowTieXPAndIncidentXP | BowTieCaseFile.LicenseEnum.Tripod
                    };
            }
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit xCrit = new TreeViewFilterTopLevelCrit();
                // The tree filter requires both the bow-tie group container and the incident
                // container.
                xCrit.Required = new Type[] { typeof(BowTieGroupContainer), typeof(IncidentContainer) };
                return xCrit;
            }
        }

        public override string ReportName
        {
            get { return StringTable.GetResourceString(393226); }
        }

        public override void GenerateReport()
        {
            // Generating the report is a single pass: workbook setup, data collection, both sheets
            // and the save.
            InitializeReportWorkbook();
        }

        //--------------------------------------------------------------------------------

 private void TabulateBbmEventBowTieComponents(
        HashSet<BowTieGroup> pBowTieGroups,
        HashSet<Hazard> pHazards,
        HashSet<Threat> pThreats,
        HashSet<Consequence> pConsequences
       )
        {
            // Fills the four sets with every bow-tie element that an in-scope event or incident
            // control maps to, plus the owning hazard and group. The outline writer uses the sets
            // to show only branches that lead to something referenced. Duplicates collapse in the
            // sets. fBbmEvents and fIncidentControls must already be set.
            foreach (BbmEvent xBbmEvent in fBbmEvents)
            {
                foreach (Hazard xHazard in xBbmEvent.EquivalentHazards)
                {
                    pHazards.Add(xHazard);

                    // The cast takes a hazard's parent to be a BowTieGroup. Any other parent type
                    // throws InvalidCastException.
                    var xBowTieGroup = (BowTieGroup)xHazard.Parent;

                    pBowTieGroups.Add(xBowTieGroup);                        
                }
                foreach (Threat xThreat in xBbmEvent.EquivalentThreats)
                {
                    pThreats.Add(xThreat);
                    // A threat's parent is taken to be its hazard, and that hazard's parent its
                    // group. The same pattern applies to consequences below.
                    var xHazard = (Hazard)xThreat.Parent;
                    
                                        pHazards.Add(xHazard);                                                
                    var xBowTieGroup = (BowTieGroup)xHazard.Parent;
                    pBowTieGroups.Add(xBowTieGroup);
                }
                foreach (Consequence xConsequence in xBbmEvent.EquivalentConsequences)
                {
                    pConsequences.Add(xConsequence);
                    var xHazard = (Hazard)xConsequence.Parent;

                    pHazards.Add(xHazard);

                    var xBowTieGroup = (BowTieGroup)xHazard.Parent;

                    pBowTieGroups.Add(xBowTieGroup);
                }
                foreach (EscalationFactor xEscalationFactor in xBbmEvent.EquivalentEscalationFactors)
                {
                    // Escalation factors can sit several levels below the hazard, so the nearest
                    // ancestor is looked up instead of the direct Parent.
                    var xHazard1 = xEscalationFactor.GetNearestParent<Hazard>();
                    pHazards.Add(xHazard1);
                    var xBowTieGroup1 = (BowTieGroup)xHazard1.Parent;
                    pBowTieGroups.Add(xBowTieGroup1);   
                    
                    // The consequence side is checked first, and a threat ancestor only when there
                    // is none. With neither, only the hazard and group are recorded.
                    var xConsequence = xEscalationFactor.GetNearestParent<Consequence>();
                    if (xConsequence != null)
                    {
                        pConsequences.Add(xConsequence);
                    }
                    else
                    {
                        var xThreat = xEscalationFactor.GetNearestParent<Threat>();
                        if (xThreat != null)
                        {
                            pThreats.Add(xThreat);
                        }                        
                    }
                }
            }

            // Incident controls contribute through their equivalent bow-tie controls. The hazard
            // and group are always recorded, and the threat or consequence depends on where the
            // control sits.
            foreach (IncidentControl xIncidentControl in fIncidentControls)
            {
                foreach (var xBowTieControl in xIncidentControl.EquivalentBowTieControls)
                {
                    var xHazard = xBowTieControl.Hazard;
                    pHazards.Add(xHazard);

                    var xBowTieGroup = (BowTieGroup)xHazard.Parent;

                    pBowTieGroups.Add(xBowTieGroup);

                    Entity xBowTieControlParent = xBowTieControl.Parent;

                    if (xBowTieControlParent is Consequence)
                    {
                        
                        var xConsequence = (Consequence)xBowTieControlParent;
                        pConsequences.Add(xConsequence);
                    }
                    else if ((xBowTieControlParent is Threat))
                    {
                        var xThreat = (Threat)xBowTieControlParent;
                        pThreats.Add(xThreat);

                    }
                    else if (xBowTieControlParent is EscalationFactor)
                    {
                        // For a control on an escalation factor, climbs to the consequence or
                        // threat that owns the factor, with the same precedence as for events.
                        var xEscalationFactor = (EscalationFactor)xBowTieControlParent;

                        var xConsequence = xEscalationFactor.GetNearestParent<Consequence>();
                        if (xConsequence != null)
                        {
                            pConsequences.Add(xConsequence);

                        }
                        else
                        {
                            var xThreat = xEscalationFactor.GetNearestParent<Threat>();
                            if (xThreat != null)
                            {
                                pThreats.Add(xThreat);
                                
                            }
                        }
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------

        private void InitializeReportWorkbook()
        {
            // Setting up an Excel workbook

            XLHelper xXLHelper = new XLHelper();

            // The output name is fixed before any content is written, and the extension comes from
            // the helper.
            string xOutputFileName = BowTieReportSectionBase.GenerateOutputFileName() + xXLHelper.FileExtension;

            xXLHelper.FontFamily = "Arial";
            // Base font size is 8 points in Arial for the whole workbook.
            xXLHelper.SetFontBaseProperties(8);

            IWorkbook xWorkbook = xXLHelper.OpenDocument(true);

            BowTieCaseFile xBowTieCaseFile = this.CaseContext;

                // When no caller has set IncidentDiagrams, completed diagrams of the Bfa or Tripod
                // methodology are selected. A caller-supplied sequence bypasses both filters. Once
                // assigned here the property keeps that value, so another run reuses the same
                // selection.
                if(IncidentDiagrams == null)
                    IncidentDiagrams = xBowTieCaseFile.Incidents.GetAllContainedOfType<IncidentDiagram>()
                    .Where(pIncidentDiagram => 
                                               pIncidentDiagram.DiagramStatus == IncidentDiagram.DiagramStatuses.Completed
                                               && IncidentDiagramBbnMethodologyTypeIsRcaAndTripod(pIncidentDiagram)
                                               );            
            
                // Materialised once so that repeated enumeration and the Contains checks below see
                // a fixed set.
                fIncidentDiagrams = IncidentDiagrams.ToList();

                // Events from all selected diagrams, flattened. ToList keeps BbmEventIsInScope
                // from re-running the query on every check.
                fBbmEvents = fIncidentDiagrams
                                .SelectMany(pIncDiagram => pIncDiagram.BbmEvents)
                        .ToList();

                // Every incident control on every edge of the selected diagrams.
                // IncidentControlInScope and TabulateAppearances filter against this list.
                fIncidentControls = 
                    fIncidentDiagrams.SelectMany(pDiag => pDiag.BbmEdges)
                    .SelectMany(pBbmEdge => pBbmEdge.IncidentControls)
                    .ToList();

        // Tabulate

                var xBowTieGroups = new HashSet<BowTieGroup>();
                // The hash sets deduplicate elements reached through several events or controls.
                var xHazards = new HashSet<Hazard>();
                var xConsequences = new HashSet<Consequence>();
                var xThreats = new HashSet<Threat>();
                
                // Must run after the three fields above are set, because it iterates them.
                TabulateBbmEventBowTieComponents(xBowTieGroups, xHazards, xThreats, xConsequences);

                // The header row goes first on the first sheet. WritePropertyDetailsSheet sets the
                // height of row 0, assuming this row is there.
                WritePropertyDetailsSheet(xBowTieCaseFile, xXLHelper);

                // Iterating the case file's own group order keeps the outline in document order.
                // Groups with nothing referenced are skipped.
                foreach (BowTieGroup xBowTieGroup in xBowTieCaseFile.BowTieGroupContainer.BowTieGroups)
                {
                    if (xBowTieGroups.Contains(xBowTieGroup))
                        WriteBowTieStructureSheets(xBowTieCaseFile, xXLHelper, xBowTieGroup, xHazards, xThreats, xConsequences);
                }

                // Scroll and freeze settings apply to the active sheet, so they must come before
                // NextSheet. They keep the single header row fixed on the outline sheet.
                xXLHelper.Workbook.ActiveWorksheet.WindowInfo.ScrollRow = 0;
                xXLHelper.Workbook.ActiveWorksheet.WindowInfo.SplitRows = 1;
                xXLHelper.Workbook.ActiveWorksheet.WindowInfo.FreezePanes = true;
                
                // The incident listing goes on a new sheet. Its name comes from the category
                // resource string, passed through GetValidSheetName.
                xXLHelper.NextSheet();
                xXLHelper.Workbook.ActiveWorksheet.Name = 
                    xXLHelper.GetValidSheetName(xBowTieCaseFile.ToTerm(StringTable.GetResourceString(154923)));        

                WriteIncidentSheet(xBowTieCaseFile, xXLHelper);

                // Selecting the first worksheet before saving makes the file open on the outline.
                xXLHelper.Workbook.Worksheets[0].Select();

                // Save document
                xXLHelper.SaveDocument(xOutputFileName);

                // Called only after the save, with the same file name.
                BowTieReportSectionBase.FinishReport(xOutputFileName);
        }
        
        //--------------------------------------------------------------------------------        
        
        private void WriteIncidentSheet(BowTieCaseFile pBowTieCaseFile, XLHelper pXLHelper)
        {
            Cell[] xRunningCells;

            // Six columns for the incident sheet. Their ColumnName values are the keys that Find
            // uses below.
            List<CellColumn> xCellColumns = new List<CellColumn>()
                {
                    new CellColumn() {
                        ColumnName = "IncidentDiagramIdStr",
                        Width = 15,
                        Title = pBowTieCaseFile.ToTerm(StringTable.GetResourceString(392809))
                    },
                    new CellColumn() {
                        ColumnName = "IncidentDiagramName",
                        Width = 85,
                        Title = pBowTieCaseFile.ToTerm(StringTable.GetResourceString(392357))
                    },
                    new CellColumn() {
                        ColumnName = "DateOfEvent",
                        Width = 20,
                        Title = pBowTieCaseFile.ToTerm(StringTable.GetResourceString(186805)),
                        HorizontalAlign = HorizontalAlignment.Center
                    },
                    new CellColumn() {
                        ColumnName = "WeekNo",
                        Width = 20,
                        Title = pBowTieCaseFile.ToTerm(StringTable.GetResourceString(186644)),
                        HorizontalAlign = HorizontalAlignment.Center
                    },
                    new CellColumn() {
                        ColumnName = "MonthNo",
                        Width = 20,
                        Title = pBowTieCaseFile.ToTerm(StringTable.GetResourceString(186695)),
                        HorizontalAlign = HorizontalAlignment.Center
                    },
                    new CellColumn() {
                        ColumnName = "YearNo",
                        Width = 20,
                        Title = pBowTieCaseFile.ToTerm(StringTable.GetResourceString(186754)),
                        HorizontalAlign = HorizontalAlignment.Center
                    }    
                };

            xRunningCells = GetBlankCells(pBowTieCaseFile, pXLHelper, xCellColumns);

            // Header styling: black on yellow, bordered, header font, centred.
            Cell.SetColors(xRunningCells, Color.Black, Color.Yellow);
            Cell.SetBorders(xRunningCells, true);
            Cell.SetFont(xRunningCells, pXLHelper.FontTableColumnHeader);
            Cell.SetVerticalAlign(xRunningCells, VerticalAlignment.Middle);
            Cell.SetHorizontalAlign(xRunningCells, HorizontalAlignment.Center);

            // Only the first three header cells get text here.
            xRunningCells[0].Value = pBowTieCaseFile.ToTerm(StringTable.GetResourceString(392809));
            xRunningCells[1].Value = pBowTieCaseFile.ToTerm(StringTable.GetResourceString(392357));
            xRunningCells[2].Value = pBowTieCaseFile.ToTerm(StringTable.GetResourceString(186805));

            pXLHelper.WriteTableRow(xRunningCells);                               
            
            // Groups the selected diagrams by their incident. A diagram's parent is cast to
            // Incident, and any other parent type throws InvalidCastException.
            var xIncidentDiagramsOfIncident = new Dictionary<Incident, List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>>();
            
            foreach (var xIncidentDiagram in this.fIncidentDiagrams)
            {
                var xIncident = (Incident)xIncidentDiagram.Parent;
                
                if (!xIncidentDiagramsOfIncident.ContainsKey(xIncident))
                {
                    xIncidentDiagramsOfIncident.Add(xIncident, new List<IncidentDiagram>());
                }
                xIncidentDiagramsOfIncident[xIncident].Add(xIncidentDiagram);
            }

            // A blank, borderless spacer row precedes each incident block except the first.
            bool xFirstRow = true;

            // Follows the case file's incident order. Incidents with no selected diagram get no
            // rows.
            foreach (var xIncident in pBowTieCaseFile.Incidents.Incidents)
            {
                if (xIncidentDiagramsOfIncident.ContainsKey(xIncident))
                {
                    if(!xFirstRow)
                    {
                        xRunningCells = pXLHelper.GetNewCells(xCellColumns);
        
                        Cell.SetBorders(xRunningCells, false);

                        pXLHelper.WriteTableRow(xRunningCells);
                    }

                    xFirstRow = false;
                    
                    xRunningCells = pXLHelper.GetNewCells(xCellColumns);

                    
                    // On the incident row, the first cell gets no value. The description goes into
                    // the IncidentDiagramName column and the formatted date into DateOfEvent.
                    xRunningCells.Find("IncidentDiagramName", true).Value = xIncident.Description;
                    xRunningCells.Find("DateOfEvent", true).Value = xIncident.FormattedDateAndTime;
                    
                    // The column named WeekNo receives the incident type, MonthNo the category and
                    // YearNo the tier, each with its text and colours from ApplyTermColors.
                    ApplyTermColors(
                        xRunningCells.Find("WeekNo", true), 
                        xIncident.IncidentType,
                        () => xIncident.IncidentType.Description
                        );
                    
                    ApplyTermColors(
                        xRunningCells.Find("MonthNo", true),
                        xIncident.IncidentCategory,
                        () => xIncident.IncidentCategory.Description
                        );
  
                    ApplyTermColors(
                        xRunningCells.Find("YearNo", true),
                        xIncident.IncidentTier,
                        () => xIncident.IncidentTier.Description
                        );


                    // The first two cells are styled like headers so the incident row stands out
                    // from its diagram rows.
                    xRunningCells[0].ForegroundColor = pXLHelper.ColorHeader;
                    xRunningCells[0].Font = pXLHelper.FontTableColumnHeader;

                    xRunningCells[1].ForegroundColor = pXLHelper.ColorHeader;
                    xRunningCells[1].Font = pXLHelper.FontTableColumnHeader;
                    
                    Cell.SetBorders(xRunningCells, true);

                    pXLHelper.WriteTableRow(xRunningCells);

                    // Now the IncidentDiagrams of this ONE Incident:

                    var xIncidentDiagrams = xIncidentDiagramsOfIncident[xIncident];

                    // Follows the incident's own diagram order and writes only the diagrams that
                    // are in this report's selection.
                    foreach (Tordaza.BowTieXP.Data.Incidents.IncidentDiagram xIncidentDiagram in xIncident.IncidentDiagrams)
                    {
                        if (xIncidentDiagrams.Contains(xIncidentDiagram))
                        {
                            xRunningCells = pXLHelper.GetNewCells(xCellColumns);                            

                            Cell.SetBorders(xRunningCells, true);
                            
                            // Diagram rows show the methodology type in the first column and the
                            // diagram name in the second.
                            xRunningCells[0].Value = xIncidentDiagram.FriendlyMethodologyType;
                            xRunningCells[1].Value = xIncidentDiagram.Name;

                            pXLHelper.WriteTableRow(xRunningCells);
                        }
                    }
                }

            }

        }
        
        private void InitializeCellColumns(BowTieCaseFile pBowTieCaseFile)
        {
            // This term is joined directly to each appearance description, with no separator
            // added.
            var xIncidentTerm = pBowTieCaseFile.ToTerm(StringTable.GetResourceString(393385));
            
            // Clearing first means a repeated call rebuilds the lists instead of appending to
            // them.
            fCellColumnsControl.Clear();

            fCellColumnsControl.Add(new CellColumn()
            {
                ColumnName = "IncDiagram_GroupOrHazard",
                Width = 75,
                Title = "",
                HorizontalAlign = HorizontalAlignment.Left
            });           

            // Filled with the sum of the five appearance counts for control rows, and with
            // CountBackLinksTo for the other row types.
            fCellColumnsControl.Add(new CellColumn()
            {
                ColumnName = "Hits",
                Width = 15,
                Title = ReportStrings.RptControlRCAFailureStateCounts_HitCount,
                HorizontalAlign = HorizontalAlignment.Center
            });
            
            // The order Failed, Missing, Unreliable, Inadequate, Effective matches indexes 2 to 6
            // written in WriteBowTieControlStructure. Reordering these columns would put counts
            // under the wrong titles.
            fCellColumnsControl.Add(new CellColumn()
            {
                ColumnName = "Failed",
                Width = 15,
                Title = xIncidentTerm + pBowTieCaseFile.GetPropertyDescriptionObject(typeof(IncidentControl), StringTable.GetResourceString(393515)).ActiveDescription,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Middle
            });
            
            fCellColumnsControl.Add(new CellColumn()
            {
                ColumnName = "Missing",
                Width = 15,
                Title = xIncidentTerm + pBowTieCaseFile.GetPropertyDescriptionObject(typeof(IncidentControl), StringTable.GetResourceString(393593)).ActiveDescription,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Middle
            });
            
            fCellColumnsControl.Add(new CellColumn()
            {
                ColumnName = "Unreliable",
                Width = 15,
                Title = xIncidentTerm + pBowTieCaseFile.GetPropertyDescriptionObject(typeof(IncidentControl), StringTable.GetResourceString(393679)).ActiveDescription,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Middle
            });
            
            fCellColumnsControl.Add(new CellColumn()
            {
                ColumnName = "Inadequate",
                Width = 15,
                Title = xIncidentTerm + pBowTieCaseFile.GetPropertyDescriptionObject(typeof(IncidentControl), StringTable.GetResourceString(393771)).ActiveDescription,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Middle
            });
            
            fCellColumnsControl.Add(new CellColumn()
            {
                ColumnName = "Effective",
                Width = 15,
                Title = xIncidentTerm + pBowTieCaseFile.GetPropertyDescriptionObject(typeof(IncidentControl), StringTable.GetResourceString(393861)).ActiveDescription,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Middle
            });
            
            fCellColumnsHits.Clear();
            
            // These names are lookup keys only. PopulateHazardData writes hazard category, type,
            // build phase and sign-off into Type, Criticality, Effectiveness and ControlCategory,
            // and control type, criticality, effectiveness and category into Owner, View, Css and
            // SpRe.
            fCellColumnsHits.Add(new CellColumn()
            {
                ColumnName = "Type",
                Width = 15,
                Title = pBowTieCaseFile.ToTerm(StringTable.GetResourceString(393947))
            });
            
            fCellColumnsHits.Add(new CellColumn()
            {
                ColumnName = "Criticality",
                Width = 15,
                Title = pBowTieCaseFile.ToTerm(StringTable.GetResourceString(394025))
            });
            
            fCellColumnsHits.Add(new CellColumn()
            {
                ColumnName = "Effectiveness",
                Width = 15,
                Title = pBowTieCaseFile.ToTerm(StringTable.GetResourceString(394107))
            });

            fCellColumnsHits.Add(new CellColumn()
            {
                ColumnName = "ControlCategory",
                Width = 15,
                Title = pBowTieCaseFile.ToTerm(StringTable.GetResourceString(394207))
            });
            
            fCellColumnsHits.Add(new CellColumn()
            {
                ColumnName = "Owner",
                Width = 15,
                Title = pBowTieCaseFile.ToTerm(StringTable.GetResourceString(394309))
            });
            
            fCellColumnsHits.Add(new CellColumn()
            {
                ColumnName = "View",
                Width = 15,
                Title = pBowTieCaseFile.ToTerm(StringTable.GetResourceString(391895))
            });

            fCellColumnsHits.Add(new CellColumn()
            {
                ColumnName = "Css",
                Width = 15,
                Title = pBowTieCaseFile.ToTerm(StringTable.GetResourceString(391796))
            });

            fCellColumnsHits.Add(new CellColumn()
            {
                ColumnName = "SpRe",
                Width = 15,
                Title = pBowTieCaseFile.ToTerm(StringTable.GetResourceString(394437))
            });

            // A fresh list so the combined layout reflects the rebuilt parts.
            this.fCellColumns = new List<CellColumn>();
            this.fCellColumns.AddRange(fCellColumnsControl);
            this.fCellColumns.AddRange(fCellColumnsHits);
        }
        
        public System.Collections.ObjectModel.ReadOnlyCollection<CellColumn> Columns
        {
            get
            {
                // Returns a read-only copy of only the property columns. Callers cannot change the
                // internal list through it.
                return System.Array.AsReadOnly<CellColumn>(fCellColumnsHits.ToArray());
            }
        }
        
        //--------------------------------------------------------------------------------
        
        private void WritePropertyDetailsSheet(BowTieCaseFile pBowTieCaseFile, XLHelper pXLHelper)
        {
            // The header row of the outline sheet, built over all fifteen columns.
            Cell[] xRunningCells = GetBlankCells(pBowTieCaseFile, pXLHelper, fCellColumns);

            Cell.SetFont(xRunningCells, pXLHelper.FontHeader5);
            Cell.SetColors(xRunningCells, Color.Black, Color.LightGray);

            xRunningCells[0].Value = "";

            pXLHelper.WriteTableRow(xRunningCells);

            // Row 0 is made 35 high, so this must be the first row written on the sheet.
            pXLHelper.Workbook.ActiveWorksheet.Cells[0, 0].EntireRow.RowHeight = 35;
        }     
        
        private void WriteBowTieStructureSheets(
                                        BowTieCaseFile pBowTieCaseFile, 
                                        XLHelper pXLHelper, 
                                        BowTieGroup pBowTieGroup,
                                        HashSet<Hazard> pHazards,
                                        HashSet<Threat> pThreats,
                                        HashSet<Consequence> pConsequences
                                        )
        {            
            // The group row has no indent, so hazards start at level 1.
            int xIndent = 0;

            TypeDescription xTypeDescription =
                pBowTieCaseFile.GetTypeDescriptionObject(typeof(BowTieGroup));
                

            Cell[] xRunningCells = pXLHelper.GetNewCells(fCellColumns);

            Cell.SetFont(xRunningCells, pXLHelper.FontHeader2a);
            Cell.SetColors(xRunningCells, pXLHelper.ColorHeader, Color.LightYellow);

            // This sets right alignment and borders on cells 1 onward. PopulateHazardData later
            // switches the property cells to left alignment.
            ResetHazardDataCellsBorders(xRunningCells); 

            xRunningCells[0].Value =
                 xTypeDescription.ActiveAbbreviatedDescription + ": " +
                pBowTieGroup.Text;
            
            pXLHelper.WriteTableRow(xRunningCells);

            // Every BeginGroup in these writers is closed by an EndGroup in the same method, so
            // nested rows form an outline under their parent row.
            pXLHelper.BeginGroup();

            // Hazards are written in the group's order, keeping only those in the collected set.
            foreach (Hazard xHazard in pBowTieGroup.Hazards)
            {
                if(pHazards.Contains(xHazard))
                {
                    WriteHazardStructure(pBowTieCaseFile, pXLHelper, xHazard, xIndent + 1, pThreats, pConsequences);
                }
            }
            pXLHelper.EndGroup(true);
        }

        //--------------------------------------------------------------------------------
        private void WriteHazardStructure(
                        BowTieCaseFile pBowTieCaseFile, 
                        XLHelper pXLHelper, 
                        Hazard pHazard,
                        int pIndent, 
                        HashSet<Threat> pThreats,
                        HashSet<Consequence> pConsequences
                        )
        {
            TypeDescription xTypeDescription =
                pBowTieCaseFile.GetTypeDescriptionObject(typeof(Hazard));

            Cell[] xRunningCells = pXLHelper.GetNewCells(fCellColumns);

            ResetHazardDataCellsBorders(xRunningCells);

            Cell.SetFont(xRunningCells, pXLHelper.FontHeader2a);
            Cell.SetColors(xRunningCells, Color.FromArgb(60, 60, 60), Color.LightYellow);

            xRunningCells[0].Value =
                GetIndentStr(pIndent) + xTypeDescription.ActiveAbbreviatedDescription + ": "
                 + pHazard.Text;

            // For a hazard row, hits counts the in-scope events that link directly to the hazard.
            xRunningCells[1].Value = CountBackLinksTo(pHazard);
            
            // With no control passed, only the four hazard property columns are filled.
            PopulateHazardData(xRunningCells, pHazard, null);
            
            pXLHelper.WriteTableRow(xRunningCells);

            pXLHelper.BeginGroup();

            // Threats come before consequences. Each is kept only if present in its collected set.
            foreach (Threat xThreat in pHazard.Threats)
            {
                if (pThreats.Contains(xThreat))
                {
                    WriteThreatStructure(
                                    pBowTieCaseFile,
                                    pXLHelper, pHazard,
                                    xThreat, pIndent + 1);
                }
            }
            
            foreach (Consequence xConsequence in pHazard.Consequences)
            {
                if (pConsequences.Contains(xConsequence))
                {
                    WriteConsequenceStructure(
                                    pBowTieCaseFile,
                                    pXLHelper, pHazard,
                                    xConsequence, pIndent + 1);
                }
            }

            pXLHelper.EndGroup(true);
        }

        private void WriteThreatStructure(
                        BowTieCaseFile pBowTieCaseFile, 
                        XLHelper pXLHelper, Hazard pHazard,
                        Threat pThreat, 
                        int pIndent)
        {
            TypeDescription xTypeDescription =
                pBowTieCaseFile.GetTypeDescriptionObject(typeof(Threat));

            // Threat rows use a dark blue header font on a light background.
            Cell[] xRunningCells = pXLHelper.GetNewCells(fCellColumns);

            ResetHazardDataCellsBorders(xRunningCells);

            Cell.SetFont(xRunningCells, pXLHelper.FontTableColumnHeader);
            Cell.SetColors(xRunningCells, Color.DarkBlue, Color.WhiteSmoke);

            xRunningCells[0].Value =
                GetIndentStr(pIndent) + xTypeDescription.ActiveAbbreviatedDescription + ": "
                 + pThreat.Text;

            // Hits for a threat counts the in-scope events linked to it.
            xRunningCells[1].Value = CountBackLinksTo(pThreat);
            
            // Every row below a hazard repeats that hazard's properties, not its own.
            PopulateHazardData(xRunningCells, pHazard, null);

            pXLHelper.WriteTableRow(xRunningCells);

            pXLHelper.BeginGroup();

            // Each child of the threat is cast to BowTieControl by the foreach, and a child of
            // another type throws InvalidCastException. Controls are not filtered by the collected
            // sets, so every control under an included threat is written.
            foreach (BowTieControl xBowTieControl in pThreat.Children)
            {
                WriteBowTieControlStructure(
                                pBowTieCaseFile,
                                pXLHelper, pHazard,
                                xBowTieControl, pIndent + 2);
            }
            pXLHelper.EndGroup(false);
        }

        private void WriteConsequenceStructure(
                        BowTieCaseFile pBowTieCaseFile, 
            XLHelper pXLHelper, Hazard pHazard, 
            Consequence pConsequence, 
            int pIndent
            )
        {
            // The consequence row mirrors the threat row, with a dark red font.
            TypeDescription xTypeDescription =
                pBowTieCaseFile.GetTypeDescriptionObject(typeof(Consequence));

            Cell[] xRunningCells = pXLHelper.GetNewCells(fCellColumns);

            ResetHazardDataCellsBorders(xRunningCells);

            Cell.SetFont(xRunningCells, pXLHelper.FontTableColumnHeader);
            Cell.SetColors(xRunningCells, Color.DarkRed, Color.WhiteSmoke);

            xRunningCells[0].Value =
                GetIndentStr(pIndent) + xTypeDescription.ActiveAbbreviatedDescription + ": "
                 + pConsequence.Text;
            xRunningCells[1].Value = CountBackLinksTo(pConsequence);

            PopulateHazardData(xRunningCells, pHazard, null);

            pXLHelper.WriteTableRow(xRunningCells);

            pXLHelper.BeginGroup();

            // As with threats, every child control is written, unfiltered, two levels deeper.
            foreach (BowTieControl xBowTieControl in pConsequence.Children)
            {
                WriteBowTieControlStructure(
                                pBowTieCaseFile,
                                pXLHelper, pHazard,
                                xBowTieControl, pIndent + 2);
            }

            pXLHelper.EndGroup(false);
        }

        private void WriteBowTieControlStructure(
                            BowTieCaseFile pBowTieCaseFile, 
                            XLHelper pXLHelper, Hazard pHazard, 
                            BowTieControl pBowTieControl, 
                            int pIndent)
        {
            TypeDescription xTypeDescription =
                pBowTieCaseFile.GetTypeDescriptionObject(typeof(BowTieControl));

            Cell[] xRunningCells = pXLHelper.GetNewCells(fCellColumns);

            ResetHazardDataCellsBorders(xRunningCells);
            
            Cell.SetFont(xRunningCells, pXLHelper.FontTableColumnData);
            Cell.SetColors(xRunningCells, Color.Black, Color.White);

            xRunningCells[0].Value =
                GetIndentStr(pIndent) + xTypeDescription.ActiveAbbreviatedDescription + ": "
                 + pBowTieControl.Text;

            // The tabulation only counts incident controls from the selected diagrams.
            Dictionary<IncidentControl.Appearances, int> xAppearanceTabulation = TabulateAppearances(pBowTieControl);

            int xHitCount = 0;

            int xCount = xAppearanceTabulation[IncidentControl.Appearances.Failed];

            xHitCount += xCount;
            
            // Example: Failed 2, Missing 1 and the rest 0 give cells 2 to 6 the values 2, 1, 0, 0,
            // 0 and a hit total of 3.
            xRunningCells[2].Value = xCount;

            xCount = xAppearanceTabulation[IncidentControl.Appearances.Missing];

            xHitCount += xCount;
            
            xRunningCells[3].Value = xCount;

            xCount = xAppearanceTabulation[IncidentControl.Appearances.Unreliable];

            xHitCount += xCount;
            
            xRunningCells[4].Value = xCount;

            xCount = xAppearanceTabulation[IncidentControl.Appearances.Inadequate];
            
            xHitCount += xCount;
            
            xRunningCells[5].Value = xCount;

            xCount = xAppearanceTabulation[IncidentControl.Appearances.Effective];

            xHitCount += xCount;
            
            xRunningCells[6].Value = xCount;

            // Hits are written after all five counts have been added into the total.
            xRunningCells[1].Value = xHitCount;

            // Control rows fill both the hazard property columns and the four control property
            // columns.
            PopulateHazardData(xRunningCells, pHazard, pBowTieControl);

            pXLHelper.WriteTableRow(xRunningCells);

            pXLHelper.BeginGroup();

            // Recursion goes from control to escalation factor to control, two indent levels
            // deeper each step, and ends at controls without escalation factors.
            foreach (EscalationFactor xEscalationFactor in pBowTieControl.EscalationFactors)
            {
                WriteEscalationStructure(
                                    pBowTieCaseFile,
                                    pXLHelper, pHazard,
                                    xEscalationFactor, pIndent + 2);
            }

            pXLHelper.EndGroup(true);            
        }

        private void WriteEscalationStructure(
                        BowTieCaseFile pBowTieCaseFile, 
                        XLHelper pXLHelper, Hazard pHazard, 
                        EscalationFactor pEscalationFactor, 
                        int pIndent)
        {
            TypeDescription xTypeDescription =
                pBowTieCaseFile.GetTypeDescriptionObject(typeof(EscalationFactor));

            Cell[] xRunningCells = pXLHelper.GetNewCells(fCellColumns);

            ResetHazardDataCellsBorders(xRunningCells);

            Cell.SetFont(xRunningCells, pXLHelper.FontNormalItalic);
            Cell.SetColors(xRunningCells, Color.Black, Color.LightYellow);

            xRunningCells[0].Value =
                GetIndentStr(pIndent) + xTypeDescription.ActiveAbbreviatedDescription + ": "
                 + pEscalationFactor.Text;
                // Hits for an escalation factor counts the in-scope events linked to it.
                xRunningCells[1].Value = CountBackLinksTo(pEscalationFactor);

            PopulateHazardData(xRunningCells, pHazard, null);
                                     
            pXLHelper.WriteTableRow(xRunningCells);

            pXLHelper.BeginGroup();

            // Controls on the factor re-enter WriteBowTieControlStructure, so their rows get
            // appearance counts too.
            foreach (BowTieControl xBowTieControl in pEscalationFactor.BowTieControls)
            {
                WriteBowTieControlStructure(
                                    pBowTieCaseFile,
                                    pXLHelper, pHazard,
                                    xBowTieControl, pIndent + 2);
            }

            pXLHelper.EndGroup(true);
        }

        /// <summary>
        /// Five spaces per level. Level 3 gives 15 spaces, and zero or a negative level gives an
        /// empty string.
        /// </summary>
        private string GetIndentStr(int pIndent)
        {
            string xStr = "";

            for (int i = 0; i < pIndent; i++)
            {
                xStr += "     ";
            }

            return xStr;
        }
        
        private void ResetHazardDataCellsBorders(Cell[] pRunningCells)
        {
            // The label cell has no border. All other cells are right-aligned and bordered. The
            // array needs at least one cell.
            pRunningCells[0].Borders = false;
            
            for(int i = 1; i < pRunningCells.Length; ++i)
            {
                
                pRunningCells[i].HorizontalAlign = HorizontalAlignment.Right;
                pRunningCells[i].Borders = true;                
            }
        }
        
        private void PopulateHazardData(
                Cell[] xHazardRunningCells,
                Hazard pHazard,
                BowTieControl pBowTieControl            
            )
        {
            // Property cells are left-aligned, overriding the right alignment set by
            // ResetHazardDataCellsBorders.
            HorizontalAlignment xDataColsHalign = HorizontalAlignment.Left;
                        
            if(pHazard != null)
            {
                var xXHzdCell = xHazardRunningCells.Find("Type", true);
                
                xXHzdCell.HorizontalAlign = xDataColsHalign;

                // The Type column receives the hazard's category, and the Criticality column below
                // receives its type.
                ApplyTermColors(xXHzdCell, pHazard.Category, () => pHazard.Category.Description);                
               
                var xXCategoryCell = xHazardRunningCells.Find("Criticality", true);
                
                xXCategoryCell.HorizontalAlign = xDataColsHalign;
                
                ApplyTermColors(xXCategoryCell, pHazard.Type, () => pHazard.Type.Description);                

                var xXBuildPhaseCell = xHazardRunningCells.Find("Effectiveness", true);
                
                xXBuildPhaseCell.HorizontalAlign = xDataColsHalign;
                
                ApplyTermColors(xXBuildPhaseCell, pHazard.BuildPhase, () => pHazard.BuildPhase.Description);                

                var xXIsRCVCell = xHazardRunningCells.Find("ControlCategory", true);
                
                xXIsRCVCell.HorizontalAlign = xDataColsHalign;
                
                // The build sign-off flag becomes a Yes or No report string in the ControlCategory
                // column.
                String xSignOffStr = "";

                if (pHazard.SignOffBuildComplete)
                    xSignOffStr = ReportStrings.Report_Yes;
                else
                    xSignOffStr = ReportStrings.Report_No;

                xXIsRCVCell.Value = xSignOffStr;
                }

            // Control properties are filled only for control rows. Other rows leave these cells as
            // created.
            if (pBowTieControl != null)
            {
                var xXTypeCell = xHazardRunningCells.Find("Owner", true);
                
                xXTypeCell.HorizontalAlign = xDataColsHalign;
                
                ApplyTermColors(xXTypeCell, pBowTieControl.Type, () => pBowTieControl.Type.Description);                
                
                var xXLevelCell = xHazardRunningCells.Find("View", true);
                
                xXLevelCell.HorizontalAlign = xDataColsHalign;
                
                ApplyTermColors(xXLevelCell, pBowTieControl.Criticality, () => pBowTieControl.Criticality.Description);                
           
                var xXOwnerCell = xHazardRunningCells.Find("Css", true);
                
                xXOwnerCell.HorizontalAlign = xDataColsHalign;
                
                ApplyTermColors(xXOwnerCell, pBowTieControl.Effectiveness, () => pBowTieControl.Effectiveness.Description);                
            
                var xXEvidenceCell = xHazardRunningCells.Find("SpRe", true);
                
                xXEvidenceCell.HorizontalAlign = xDataColsHalign;
                
                ApplyTermColors(xXEvidenceCell, pBowTieControl.Category, () => pBowTieControl.Category.Description);                                               
      
            }
        }        
        
        /// <summary>
        /// Writes a term's description into a cell with the term's colours. A null-valued term
        /// gives an empty cell in black on white.
        /// </summary>
        private void ApplyTermColors(
                Cell pCell, Entity pEntity, Func<string> pGetValueStr
                )
        {
            // A null cell makes this a no-op. Callers in this class dereference the cell before
            // calling.
            if (pCell == null)
                return;
            
            string xValue = "";
            
            // The description getter is called lazily, so a null-valued term's Description is
            // never read.
            if (!pEntity.IsNullValue)
                xValue = pGetValueStr();

            pCell.Value = xValue;
            
            var xColor = Color.Black;
            var xBackColor = Color.White;

            // Only non-null terms that implement IHasColors override the default black text on
            // white.
            if (!pEntity.IsNullValue && pEntity is IHasColors)
            {
                var xIHasColors = (IHasColors)pEntity;
                
                xColor = xIHasColors.TextColor;
                xBackColor = xIHasColors.Color;
            }
            pCell.ForegroundColor = xColor;
            pCell.BackgroundColor = xBackColor;
        }
        
        //--------------------------------------------------------------------------------
        
        private bool BbmEventIsInScope(BackLink pBackLink)
        {
            // The checks short-circuit in order, so the cast to BbmEvent runs only after the type
            // check passes. Contains then limits the result to events of the selected diagrams.
            return !pBackLink.IsOnClipboard &&
                    pBackLink.Parent is BbmEvent &&
                    pBackLink.Parent.IsPartOfCaseFileTree &&
                    fBbmEvents.Contains((BbmEvent)pBackLink.Parent);
        }
        
        private bool IncidentControlInScope(IncidentControl pIncidentControl)
        {
            // Linear search over the materialised incident control list.
            return fIncidentControls.Contains(pIncidentControl);
        }
        
        //--------------------------------------------------------------------------------
        
        private bool IncidentDiagramBbnMethodologyTypeIsRcaAndTripod(
                                    IncidentDiagram pIncidentDiagram
        )
        {
            // Only Bfa and Tripod diagrams pass. Every other methodology type returns false.
            if(    pIncidentDiagram.MethodologyType == IncidentDiagram.MethodologyTypes.Bfa)
                return true;

            if(    pIncidentDiagram.MethodologyType == IncidentDiagram.MethodologyTypes.Tripod)
                return true;
            
            return false;
        }
              
    }

}
