/*
 * Builds an Excel sheet that lists activities found on bow-tie controls, with one row for each
 * pairing of an activity and a control. WriteReport takes the hazards in SelectedHazards, or every
 * hazard in each bow-tie group when that is null. It walks each hazard's threats and consequences
 * through ActivitiesOnThisThreat, which fills a list of distinct activities and a map from each
 * activity to its controls. Activities are then sorted by the description of their responsible
 * party, and each control list by name. A header row and the data rows from WriteActivity are
 * written, and the saved file name goes to FinishReport.
 */
using Tordaza.BowTieXP.Data;

using System;
using System.Collections.Generic;

namespace ActionEnumeration
{
    public sealed class ActivityListWithControlsReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Null means no hazards were chosen, and WriteReport then reports on all hazards in the
        /// case file.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<Hazard> _SelectedHazards;

        /// <summary>
        /// Chains to the public constructor with an empty case file from the base class.
        /// </summary>
        private ActivityListWithControlsReport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }

        /// <summary>
        /// Fifteen column widths, one for each index from cells[0] to cells[14] in WriteHeader and
        /// WriteActivity. Adding a column there needs a width added here, at the same position.
        /// </summary>
        private readonly int[] tableCellWidths = new int[]
        {
            20, 20, 15, 20, 50, 20, 20, 30, 20, 20, 20, 20, 15, 15, 50
        };

        public ActivityListWithControlsReport(BowTieCaseFile c)
            : base(c)
        {
            this.Icon = ReportIcons.table;
        }

        #region BowTieReportSectionBase & Template method overrides

        /// <summary>
        /// Short name for the report.
        /// </summary>
        public override string Title
        {
            get
            {
                return ReportStrings.RptActivityListWithControlContext_ListOfActivityMWithBowTieControlSContext;
            }
        }

        /// <summary>
        /// Description for the report.
        /// </summary>
        public override string Category
        {
            get
            {
                return StringTable.GetResourceString(184316);
            }
        }

        public override string Description

        {
            get
            {
                return ReportStrings.RptActivityListWithControlContext_GeneratesAndExcelSheetThatContainsAFlatListOfAllActivity;
            }
         }

        /// <summary>
        /// License(s) required for viewing the report.
        /// </summary>
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                return
                    new BowTieCaseFile.LicenseEnum[]
                        {
                            BowTieCaseFile.LicenseEnum.BowTieXP
                        };
            }
        }

        public override string ReportName
        {
            get
            {
                return StringTable.GetResourceString(399065);
            }
        }

        public override void GenerateReport()
        {
            WriteReport(
                CaseContext,
                CaseFileTitle
                );
        }
        #endregion

        /// <summary>
        /// The list is stored and read as given, not copied. Assigning null makes the next report
        /// scan all bow-tie groups.
        /// </summary>
        public List<Hazard> SelectedHazards
        {
            get
            {
                return _SelectedHazards;
            }

            set
            {
                _SelectedHazards = value;
            }
        }

        /// <summary>
        /// Returns a new criteria object on each read, requiring both the bow-tie group container
        /// type and the management system container type.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit tfcrit = new TreeViewFilterTopLevelCrit();
                tfcrit.Required = new Type[] { typeof(BowTieGroupContainer), typeof(ManagementSystemContainer) };
                return tfcrit;
            }
        }

        /// <summary>
        /// Because many of these reports are copies of a select few reports, this is the
        /// single method that takes a case file and case file title and generates the Microsoft Excel
        /// spreadsheet, then hooks it to the report surface.
        /// <para>
        /// We save the generated file name, rather than the opened XLHelper instance, due to it's transient (unmanaged) nature.
        /// </para>
        /// </summary>
        private void WriteReport(BowTieCaseFile c, string CaseFileTitle)
        {
            // 9.7.4
            List<Hazard> hazards = SelectedHazards;
            // When nothing was selected, the full hazard list is built here from every group in
            // order, without writing it back to SelectedHazards.
            if (hazards == null)
            {
                // The filled list is kept local, so a later Generate scans the groups again.
                hazards = new List<Hazard>();
                foreach (BowTieGroup g in c.BowTieGroupContainer.BowTieGroups)
                {
                    foreach (Hazard h in g.Hazards)
                    {
                        hazards.Add(h);
                    }
                }
            }

            // The list and the map are always filled together in ActivitiesOnThisThreat, so the
            // list holds each map key exactly once, in the order first met.
            List<Activity> activites = new List<Activity>();
            Dictionary<Activity, List<BowTieControl>> actToControlsMap = new Dictionary<Activity, List<BowTieControl>>();

            // Controls on both sides of each hazard are collected: the threat side first, then the
            // consequence side.
            foreach (Hazard h in hazards)
            {
                foreach (Threat obj in h.Threats)
                {
                    ActivitiesOnThisThreat(obj.BowTieControls, activites, actToControlsMap);
                }

                foreach (Consequence obj in h.Consequences)
                {
                    ActivitiesOnThisThreat(obj.BowTieControls, activites, actToControlsMap);
                }
            }

            // List.Sort is not stable, so activities with the same responsible description may not
            // keep their discovery order.
            activites.Sort(new ActivityResponsibleComparer());

            // Each activity's controls are sorted by name, which sets the row order inside that
            // activity's block.
            foreach (Activity act in actToControlsMap.Keys)
            {
                actToControlsMap[act].Sort(new ControlNameComparer());
            }

            Ralnono.XL.XLHelper xlHelper = new Ralnono.XL.XLHelper();
            xlHelper.CaseFileName = CaseFileTitle;

            // 7.0.2
            xlHelper.OpenDocument(true);
            // The base font size is set before any cells are requested, so the header and data
            // fonts taken from xlHelper come after it.
            xlHelper.SetFontBaseProperties(8f);

            // The output name joins a generated base name with the helper's own file extension, so
            // the saved file keeps the format the helper writes.
            string spreadSheetFileName = BowTieReportSectionBase.GenerateOutputFileName() + xlHelper.FileExtension;
            WriteHeader(c, xlHelper);

            // The map lookup cannot miss, because every activity in the list was added to the map
            // at the same moment.
            foreach (Activity actvity in activites)
            {
                WriteActivity(c, xlHelper, actvity, actToControlsMap[actvity]);
            }

            // The document is saved before FinishReport receives the file name, so the finished
            // file exists when the report surface gets it.
            xlHelper.SaveDocument(spreadSheetFileName);
			// 9.7.0.0  0042 moved tempary xl command to one place
            BowTieReportSectionBase.FinishReport(spreadSheetFileName);
        }

        /// <summary>
        /// For each control, every activity on it gets that control appended to its map entry, and
        /// the method then recurses into the controls of each escalation factor. Example: control A
        /// has activities X and Y, and its escalation factor has control B with activity X. The
        /// list becomes [X, Y], with X mapped to [A, B] and Y to [A]. A control reached twice is
        /// appended twice.
        /// </summary>
        private void ActivitiesOnThisThreat(EntityList<BowTieControl> CScontrols, List<Activity> ActivitesMasterList, Dictionary<Activity, List<BowTieControl>> ActivityToAssicatedControlmap)
        {
            foreach (BowTieControl control in CScontrols)
            {
                BowTieControl c = control;

                foreach (Activity activity in c.Activities)
                {
                    // Only the first sighting of an activity adds it to the master list and
                    // creates its empty control list. Later sightings reuse that entry.
                    if (!ActivityToAssicatedControlmap.ContainsKey(activity))
                    {
                        ActivitesMasterList.Add(activity);
                        ActivityToAssicatedControlmap[activity] = new List<BowTieControl>();
                    }

                    ActivityToAssicatedControlmap[activity].Add(c);
                }

                // Escalation-factor controls are treated like the threat's own controls, so their
                // activities land in the same list and map.
                foreach(var ef in c.EscalationFactors)
                {
                    ActivitiesOnThisThreat(ef.BowTieControls, ActivitesMasterList, ActivityToAssicatedControlmap);
                }
            }
        }

        // 7.0.2
        private void WriteHeader(BowTieCaseFile c, Ralnono.XL.XLHelper xlHelper)
        {
            // Cells are created with the same widths as the data rows, so header and data columns
            // line up.
            Ralnono.Reporting.Cell[] cells = xlHelper.GetNewCells(this.tableCellWidths);

            Ralnono.Reporting.Cell.SetColors(cells, System.Drawing.Color.Black, System.Drawing.Color.Yellow);
            Ralnono.Reporting.Cell.SetBorders(cells, true);
            Ralnono.Reporting.Cell.SetFont(cells, xlHelper.FontTableColumnHeader);
            Ralnono.Reporting.Cell.SetVerticalAlign(cells, Ralnono.Reporting.VerticalAlignment.Middle);

            // Each header label comes from the string table and passes through the case file's
            // ToTerm. The column order must match the cell indices used in WriteActivity.
            cells[0].Value = c.ToTerm(StringTable.GetResourceString(399132));
            cells[1].Value = c.ToTerm(StringTable.GetResourceString(391620));
            cells[2].Value = c.ToTerm(StringTable.GetResourceString(399207));
            cells[3].Value = c.ToTerm(StringTable.GetResourceString(399268));
            cells[4].Value = c.ToTerm(StringTable.GetResourceString(399329));
            cells[5].Value = c.ToTerm(StringTable.GetResourceString(399404));
            cells[6].Value = c.ToTerm(StringTable.GetResourceString(399473));
            cells[7].Value = c.ToTerm(StringTable.GetResourceString(399544));
            cells[8].Value = c.ToTerm(StringTable.GetResourceString(394309));
            cells[9].Value = c.ToTerm(StringTable.GetResourceString(391796));
            cells[10].Value = c.ToTerm(StringTable.GetResourceString(391895));
            cells[11].Value = c.ToTerm(StringTable.GetResourceString(391990));
            cells[12].Value = c.ToTerm(StringTable.GetResourceString(391539));
            cells[13].Value = c.ToTerm(StringTable.GetResourceString(392077));
            cells[14].Value = c.ToTerm(StringTable.GetResourceString(391701));

            xlHelper.WriteTableRow(cells);
        }

        // 7.0.2  0026
        private void WriteActivity(BowTieCaseFile c, Ralnono.XL.XLHelper xlHelper, Activity act, List<BowTieControl> Controls)
        {
            // One row is written for each control. An activity linked to three controls gives
            // three rows, with the activity columns repeated on each.
            foreach (BowTieControl bcon in Controls)
            {
                Ralnono.Reporting.Cell[] cells = xlHelper.GetNewCells(this.tableCellWidths);

                Ralnono.Reporting.Cell.SetBorders(cells, true);
                Ralnono.Reporting.Cell.SetFont(cells, xlHelper.FontTableColumnData);

                // Column 0 holds the same value the activities were sorted on, so rows with the
                // same responsible party come out next to each other.
                cells[0].Value = act.Responsible.Description;
                cells[1].Value = bcon.Name;
                cells[2].Value = act.Code;
                cells[3].Value = act.Name;
                cells[4].Value = act.Description;
                cells[5].Value = act.Category.Description;
                cells[6].Value = act.Frequency.Description;
                cells[7].Value = act.Verification;
                cells[8].Value = bcon.Type.Description;
                cells[9].Value = bcon.Effectiveness.Description;
                // 8.0.0.1  0082
                // 9.1.2
                cells[10].Value = bcon.Criticality.Description;
                cells[11].Value = bcon.BrfCode.Description;
                cells[12].Value = bcon.Code;
                cells[13].Value = bcon.Accountable.Description;
                cells[14].Value = bcon.Description;

                xlHelper.WriteTableRow(cells);
            }
        }

        private sealed class ActivityResponsibleComparer : IComparer<Activity>
        {
            #region IComparer<Activity>
            /// <summary>
            /// Null activities sort after non-null ones, and two nulls compare equal. Otherwise the
            /// order comes from string.CompareTo on the responsible party's description.
            /// </summary>
            public int Compare(Activity x, Activity y)
            {
                // 7.0.0
                if (x == null && y == null)
                {
                    return 0;
                }
                else if (x != null && y == null)
                {
                    return -1;
                }
                else if (x == null && y != null)
                {
                    return 1;
                }

                return x.Responsible.Description.CompareTo(y.Responsible.Description);
            }
            #endregion
        }

        private sealed class ControlNameComparer : IComparer<BowTieControl>
        {
            #region IComparer<BowTieControl>
            /// <summary>
            /// Null controls sort after non-null ones, and two nulls compare equal. Otherwise
            /// controls are ordered by string.CompareTo on Name.
            /// </summary>
            public int Compare(BowTieControl x, BowTieControl y)
            {
                // 7.0.0
                if (x == null && y == null)
                {
                    return 0;
                }
                else if (x != null && y == null)
                {
                    return -1;
                }
                else if (x == null && y != null)
                {
                    return 1;
                }

                return x.Name.CompareTo(y.Name);
            }
            #endregion
        }
    }
}
