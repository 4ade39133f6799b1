/*
 * Builds a Word report that counts how many hazard and consequence risk assessments fall on each
 * cell of the case file's eight risk matrices, once for inherent and once for residual values.
 * GenerateReport calls EmitReport, which sets up the document and then calls CalcRams to fill one
 * RiskMatrixEntry per matrix. CalcRams visits the selected hazards and hands each one to
 * AddDataRecord, which calls ECalcConseq for every consequence; both feed IncrRams. OrganizeData
 * then writes a group and hazard table, followed by a pair of colored matrix tables per non-empty
 * matrix, drawn by WriteRaTopEvent. ReportMode decides which counters are shown, and the two term
 * fields set in EmitReport are read later by WriteRaTopEvent.
 */
using System;
using System.Collections.Generic;

using Tordaza.BowTieXP.Data;

using System.Diagnostics;

namespace ActionEnumeration
{
    /// <summary>
    /// Report section that aggregates risk assessments into matrix cell counts and writes them as a
    /// document. It requires only the bow-tie group container in the tree view filter.
    /// </summary>
    public class RiskAssessmentReport2 : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Case-specific terms for the residual control and residual barrier labels. EmitReport
        /// sets them on every run before WriteRaTopEvent uses them in the table titles.
        /// </summary>
        string sResCtrlTerm;
        string sResBarrierTerm;

        /// <summary>
        /// Chooses which counters a report run shows: consequence only, hazard only, or both
        /// together through the AllAcc dictionaries.
        /// </summary>
        protected enum AggregationMode
        {
            Consequence = 0,
            Hazard = 1,
            HazardAndConsequence = 2
        }

        /// <summary>
        /// Backing field for ReportMode, hidden from the debugger view.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AggregationMode ReportModeValue;
        /// <summary>
        /// Backing field for SelectedHazards. Null means no filter, so every hazard in every group
        /// is counted and listed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<Hazard> _SelectedHazards;

        /// <summary>
        /// Holds counters for one risk matrix. Each dictionary maps the uppercased assessment text
        /// to the number of assessments that carry it, split into inherent and residual and into
        /// hazard and consequence.
        /// </summary>
        private sealed class RiskMatrixEntry
        {
            public Dictionary<string, int> ResHazardRams { get; private set; }
            public Dictionary<string, int> InhHazardRams { get; private set; }
            public Dictionary<string, int> ResConseqRams { get; private set; }
            public Dictionary<string, int> InhConseqRams { get; private set; }

            /// <summary>
            /// Every increment made to a hazard or consequence counter is also made here. Each
            /// AllAcc dictionary is therefore the per-key sum of its hazard and consequence
            /// counterparts, for example B2:1 plus B2:2 giving B2:3.
            /// </summary>
            public Dictionary<string, int> ResAllAccRams { get; private set; }
            public Dictionary<string, int> InhAllAccRams { get; private set; }

            public RiskMatrixData RiskMatrix { get; private set; }

            public RiskMatrixEntry(RiskMatrixData Matrix)
            {
                RiskMatrix = Matrix;
                ResHazardRams = new Dictionary<string, int>();
                InhHazardRams = new Dictionary<string, int>();
                ResConseqRams = new Dictionary<string, int>();
                InhConseqRams = new Dictionary<string, int>();
                ResAllAccRams = new Dictionary<string, int>();
                InhAllAccRams = new Dictionary<string, int>();
            }

            /// <summary>
            /// True only when neither the residual nor the inherent consequence dictionary has any
            /// key.
            /// </summary>
            public bool IsConseqEmpty
            {
                get
                {
                    if (ResConseqRams.Count > 0) return false;
                    if (InhConseqRams.Count > 0) return false;

                    return true;
                }
            }

            public bool IsHazardEmpty
            {
                get
                {
                    if (ResHazardRams.Count > 0) return false;
                    if (InhHazardRams.Count > 0) return false;

                    return true;
                }
            }
            /// <summary>
            /// Checks the four hazard and consequence dictionaries rather than the AllAcc ones. The
            /// result is the same, because an AllAcc key is added only together with one of them.
            /// </summary>
            public bool IsAllAccEmpty
            {
                get { return IsConseqEmpty && IsHazardEmpty; }
            }
        }
        /// <summary>
        /// Delegates to the main constructor with an empty case file from the base class.
        /// </summary>
        private RiskAssessmentReport2()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }
        public RiskAssessmentReport2(BowTieCaseFile Case)
            : base(Case)
        {
            // Runs that do not change the mode aggregate hazards and consequences together.
            this.ReportMode = AggregationMode.HazardAndConsequence;
        }
        /// <summary>
        /// Regenerates the whole document whenever it is invoked. No partial update takes place.
        /// </summary>
        void RptRiskAssessments_ReportParametersChanged()
        {
            this.GenerateReport();
        }

        public override string Title
        {
            get { return ReportStrings.RptRiskAssessmentsAggregated_AggregatedRiskassessments; }
        }
        public override string Category
        {
            get { return ReportStrings.Report_RiskAssessment; }
        }

        public override string Description
        {
            get { return ReportStrings.RptRiskAssessmentsAggregated_ReportThatAggregatesAllConsequenceSAndHazardPTopEvent; }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; }
        }

        public override string ReportName
        {
            get { return "Risk topevent";}
        }

        /// <summary>
        /// Read by OrganizeData and WriteRaTopEvent while the document is written. A change affects
        /// only the next GenerateReport call.
        /// </summary>
        protected AggregationMode ReportMode
        {
            get { return this.ReportModeValue; }
            set { this.ReportModeValue = value; }
        }


        /// <summary>
        /// Reads the case and title from the base class and writes a complete document in one pass.
        /// </summary>
        public override void GenerateReport()
        {
            EmitReport(CaseContext, CaseFileTitle);
        }


        /// <summary>
        /// Builds a new filter object on every read, requiring BowTieGroupContainer as the
        /// top-level type.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit Filt = new TreeViewFilterTopLevelCrit();

                Filt.Required = new Type[] { typeof(BowTieGroupContainer) };

                return Filt;
            }
        }

        /// <summary>
        /// Set by the caller before GenerateReport. CalcRams and OrganizeData both test this list,
        /// so counts and the listed hazards stay consistent.
        /// </summary>
        public List<Hazard> SelectedHazards
        {
            get { return this._SelectedHazards; }
            set { this._SelectedHazards = value; }
        }

        /// <summary>
        /// The order matters. The terms must be set before OrganizeData runs, the document must be
        /// initialized before anything is written, and counting is finished before any table is
        /// drawn.
        /// </summary>
        void EmitReport(BowTieCaseFile Case, string sCaseFileName)
        {
            sResCtrlTerm = Case.ToTerm(PropertyTags.ResCtrl);
            sResBarrierTerm = Case.ToTerm(PropertyTags.ResBarrier);

            Ralnono.OpenXml.Docx.DocxHelper DH = DocxHelperFactory.CreateDocxHelper();

            string sFileName = BowTieReportSectionBase.GenerateOutputFileName() + DH.FileExtension;

            DH.CaseFileName = sCaseFileName;

            DH.SubTitle = ReportStrings.RptRiskAssessmentsAggregated_AggregatedRiskassessments;

            // Base font size for the whole document. Set before InitializeDocument so the
            // initialization uses it.
            DH.SetFontBaseProperties(8);

            DocxHelperFactory.InitializeDocument(DH, false);

            List<RiskMatrixEntry> ListOfMatrixData = CalcRams(Case);

            OrganizeData(Case, DH, ListOfMatrixData);

            // The document is saved under the generated name and then passed to the base class to
            // finish the report.
            DH.SaveDocument(sFileName);
            BowTieReportSectionBase.FinishReport(sFileName);

        }

        /// <summary>
        /// Builds the eight entries in a fixed order, where index 0 is RiskMatrix1 and index 7 is
        /// RiskMatrix8. AddDataRecord and ECalcConseq address the entries by these indexes, so the
        /// order must not change.
        /// </summary>
        List<RiskMatrixEntry> CalcRams(BowTieCaseFile Case)
        {
            List<RiskMatrixEntry> ListResult = new List<RiskMatrixEntry>(){
                    new RiskMatrixEntry(Case.RiskMatrix1),
                    new RiskMatrixEntry(Case.RiskMatrix2),
                    new RiskMatrixEntry(Case.RiskMatrix3),
                    new RiskMatrixEntry(Case.RiskMatrix4),
                    new RiskMatrixEntry(Case.RiskMatrix5),
                    new RiskMatrixEntry(Case.RiskMatrix6),
                    new RiskMatrixEntry(Case.RiskMatrix7),
                    new RiskMatrixEntry(Case.RiskMatrix8)};
 
            foreach (BowTieGroup Group in Case.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Hazard Hz in Group.Hazards)
                {
                    // With a selection present, hazards outside it add nothing. Their consequences
                    // are skipped too, because those are only reached through AddDataRecord.
                    if (null != this.SelectedHazards && !this.SelectedHazards.Contains(Hz))
                    {
                        continue;
                    }

                    AddDataRecord(Hz, Case, ListResult);


                }
            }
            return ListResult;
        }
        /// <summary>
        /// For each of the eight assessment slots on the hazard, a non-empty inherent value is
        /// counted in the Inh hazard and Inh AllAcc dictionaries of the matching entry. Residual
        /// values go to the Res dictionaries. Slot n always maps to ListResult[n-1].
        /// </summary>
        private void AddDataRecord(Hazard Hz, BowTieCaseFile Case,
            List<RiskMatrixEntry> ListResult)
        {
            #region Hazards
            // An empty string means no assessment for that matrix, so nothing is counted.
            if (Hz.RiskAssessment1 != "")
            {
                IncrRams(Hz.RiskAssessment1, ListResult[0].InhHazardRams);
                IncrRams(Hz.RiskAssessment1, ListResult[0].InhAllAccRams);
            }
            if (Hz.ResidualRiskAssessment1 != "")
            {
                IncrRams(Hz.ResidualRiskAssessment1, ListResult[0].ResHazardRams);
                IncrRams(Hz.ResidualRiskAssessment1, ListResult[0].ResAllAccRams);
            }
            if (Hz.RiskAssessment2 != "")
            {
                IncrRams(Hz.RiskAssessment2, ListResult[1].InhHazardRams);
                IncrRams(Hz.RiskAssessment2, ListResult[1].InhAllAccRams);
            }
            if (Hz.ResidualRiskAssessment2 != "")
            {
                IncrRams(Hz.ResidualRiskAssessment2, ListResult[1].ResHazardRams);
                IncrRams(Hz.ResidualRiskAssessment2, ListResult[1].ResAllAccRams);
            }
            if (Hz.RiskAssessment3 != "")
            {
                IncrRams(Hz.RiskAssessment3, ListResult[2].InhHazardRams);
                IncrRams(Hz.RiskAssessment3, ListResult[2].InhAllAccRams);
            }
            if (Hz.ResidualRiskAssessment3 != "")
            {
                IncrRams(Hz.ResidualRiskAssessment3, ListResult[2].ResHazardRams);
                IncrRams(Hz.ResidualRiskAssessment3, ListResult[2].ResAllAccRams);
            }
            if (Hz.RiskAssessment4 != "")
            {
                IncrRams(Hz.RiskAssessment4, ListResult[3].InhHazardRams);
                IncrRams(Hz.RiskAssessment4, ListResult[3].InhAllAccRams);
            }
            if (Hz.ResidualRiskAssessment4 != "")
            {
                IncrRams(Hz.ResidualRiskAssessment4, ListResult[3].ResHazardRams);
                IncrRams(Hz.ResidualRiskAssessment4, ListResult[3].ResAllAccRams);
            }
            if (Hz.RiskAssessment5 != "")
            {
                IncrRams(Hz.RiskAssessment5, ListResult[4].InhHazardRams);
                IncrRams(Hz.RiskAssessment5, ListResult[4].InhAllAccRams);
            }
            if (Hz.ResidualRiskAssessment5 != "")
            {
                IncrRams(Hz.ResidualRiskAssessment5, ListResult[4].ResHazardRams);
                IncrRams(Hz.ResidualRiskAssessment5, ListResult[4].ResAllAccRams);
            }
            if (Hz.RiskAssessment6 != "")
            {
                IncrRams(Hz.RiskAssessment6, ListResult[5].InhHazardRams);
                IncrRams(Hz.RiskAssessment6, ListResult[5].InhAllAccRams);
            }
            if (Hz.ResidualRiskAssessment6 != "")
            {
                IncrRams(Hz.ResidualRiskAssessment6, ListResult[5].ResHazardRams);
                IncrRams(Hz.ResidualRiskAssessment6, ListResult[5].ResAllAccRams);
            }
            if (Hz.RiskAssessment7 != "")
            {
                IncrRams(Hz.RiskAssessment7, ListResult[6].InhHazardRams);
                IncrRams(Hz.RiskAssessment7, ListResult[6].InhAllAccRams);
            }
            if (Hz.ResidualRiskAssessment7 != "")
            {
                IncrRams(Hz.ResidualRiskAssessment7, ListResult[6].ResHazardRams);
                IncrRams(Hz.ResidualRiskAssessment7, ListResult[6].ResAllAccRams);
            }
            if (Hz.RiskAssessment8 != "")
            {
                IncrRams(Hz.RiskAssessment8, ListResult[7].InhHazardRams);
                IncrRams(Hz.RiskAssessment8, ListResult[7].InhAllAccRams);
            }
            if (Hz.ResidualRiskAssessment8 != "")
            {
                IncrRams(Hz.ResidualRiskAssessment8, ListResult[7].ResHazardRams);
                IncrRams(Hz.ResidualRiskAssessment8, ListResult[7].ResAllAccRams);
            }
            #endregion

            // Consequences are counted only through their hazard, so each consequence is counted
            // once per hazard that lists it.
            foreach (Consequence Conseq in Hz.Consequences)
            {
                ECalcConseq(Conseq, Case, ListResult);
            }
        }

        /// <summary>
        /// Mirrors the hazard logic for one consequence. Inherent values go to InhConseqRams and
        /// InhAllAccRams, and residual values go to ResConseqRams and ResAllAccRams of the entry
        /// for slot n.
        /// </summary>
        private void ECalcConseq(Consequence Conseq, BowTieCaseFile Case, List<RiskMatrixEntry> ListResult)
        {
            #region Losses
            if (Conseq.RiskAssessment1 != "")
            {
                IncrRams(Conseq.RiskAssessment1, ListResult[0].InhConseqRams);
                IncrRams(Conseq.RiskAssessment1, ListResult[0].InhAllAccRams);
            }
            if (Conseq.ResidualRiskAssessment1 != "")
            {
                IncrRams(Conseq.ResidualRiskAssessment1, ListResult[0].ResConseqRams);
                IncrRams(Conseq.ResidualRiskAssessment1, ListResult[0].ResAllAccRams);
            }
            if (Conseq.RiskAssessment2 != "")
            {
                IncrRams(Conseq.RiskAssessment2, ListResult[1].InhConseqRams);
                IncrRams(Conseq.RiskAssessment2, ListResult[1].InhAllAccRams);
            }
            if (Conseq.ResidualRiskAssessment2 != "")
            {
                IncrRams(Conseq.ResidualRiskAssessment2, ListResult[1].ResConseqRams);
                IncrRams(Conseq.ResidualRiskAssessment2, ListResult[1].ResAllAccRams);
            }
            if (Conseq.RiskAssessment3 != "")
            {
                IncrRams(Conseq.RiskAssessment3, ListResult[2].InhConseqRams);
                IncrRams(Conseq.RiskAssessment3, ListResult[2].InhAllAccRams);
            }
            if (Conseq.ResidualRiskAssessment3 != "")
            {
                IncrRams(Conseq.ResidualRiskAssessment3, ListResult[2].ResConseqRams);
                IncrRams(Conseq.ResidualRiskAssessment3, ListResult[2].ResAllAccRams);
            }
            if (Conseq.RiskAssessment4 != "")
            {
                IncrRams(Conseq.RiskAssessment4, ListResult[3].InhConseqRams);
                IncrRams(Conseq.RiskAssessment4, ListResult[3].InhAllAccRams);
            }
            if (Conseq.ResidualRiskAssessment4 != "")
            {
                IncrRams(Conseq.ResidualRiskAssessment4, ListResult[3].ResConseqRams);
                IncrRams(Conseq.ResidualRiskAssessment4, ListResult[3].ResAllAccRams);
            }
            if (Conseq.RiskAssessment5 != "")
            {
                IncrRams(Conseq.RiskAssessment5, ListResult[4].InhConseqRams);
                IncrRams(Conseq.RiskAssessment5, ListResult[4].InhAllAccRams);
            }
            if (Conseq.ResidualRiskAssessment5 != "")
            {
                IncrRams(Conseq.ResidualRiskAssessment5, ListResult[4].ResConseqRams);
                IncrRams(Conseq.ResidualRiskAssessment5, ListResult[4].ResAllAccRams);
            }
            if (Conseq.RiskAssessment6 != "")
            {
                IncrRams(Conseq.RiskAssessment6, ListResult[5].InhConseqRams);
                IncrRams(Conseq.RiskAssessment6, ListResult[5].InhAllAccRams);
            }
            if (Conseq.ResidualRiskAssessment6 != "")
            {
                IncrRams(Conseq.ResidualRiskAssessment6, ListResult[5].ResConseqRams);
                IncrRams(Conseq.ResidualRiskAssessment6, ListResult[5].ResAllAccRams);
            }
            if (Conseq.RiskAssessment7 != "")
            {
                IncrRams(Conseq.RiskAssessment7, ListResult[6].InhConseqRams);
                IncrRams(Conseq.RiskAssessment7, ListResult[6].InhAllAccRams);
            }
            if (Conseq.ResidualRiskAssessment7 != "")
            {
                IncrRams(Conseq.ResidualRiskAssessment7, ListResult[6].ResConseqRams);
                IncrRams(Conseq.ResidualRiskAssessment7, ListResult[6].ResAllAccRams);
            }
            if (Conseq.RiskAssessment8 != "")
            {
                IncrRams(Conseq.RiskAssessment8, ListResult[7].InhConseqRams);
                IncrRams(Conseq.RiskAssessment8, ListResult[7].InhAllAccRams);
            }
            if (Conseq.ResidualRiskAssessment8 != "")
            {
                IncrRams(Conseq.ResidualRiskAssessment8, ListResult[7].ResConseqRams);
                IncrRams(Conseq.ResidualRiskAssessment8, ListResult[7].ResAllAccRams);
            }
            #endregion
        }

        /// <summary>
        /// Uppercases the key so case does not split counts. Adding b2 and then B2 leaves the
        /// single entry B2 with a value of 2.
        /// </summary>
        private void IncrRams(string sRaId, Dictionary<string, int> Ht)
        {
            string Key = sRaId.ToUpper();

            if (Ht.ContainsKey(Key))
            {
                Ht[Key]++;
            }
            else
            {
                Ht[Key] = 1;
            }
        }

        /// <summary>
        /// Same uppercasing as IncrRams, so lookups match stored keys. A key never counted returns
        /// 0 instead of throwing.
        /// </summary>
        private int GetRams(string sRaId, Dictionary<string, int> Ht)
        {
            string Key = sRaId.ToUpper();

            if (Ht.ContainsKey(Key))
            {
                return Ht[Key];
            }

            return 0;
        }

        /// <summary>
        /// Writes the report title, then the group and hazard overview table, then a mode-dependent
        /// heading and the matrix tables.
        /// </summary>
        void OrganizeData(BowTieCaseFile Case,
            Ralnono.OpenXml.Docx.DocxHelper DH, List<RiskMatrixEntry> ListOfMatrixData)
        {
            DH.SetFont(DH.FontHeader1);
            DH.Write(Case.ToTerm(Title));


            // If this returns null, the null check in the loop below lists every group.
            List<BowTieGroup> SelectedBowTieGroupsWithAtLeastOneSelectedHazard 
                = BowTieReportSectionBase.GetBowTieGroups(this.SelectedHazards);
            
            int[] TableDef;
            Ralnono.Reporting.Cell[] Cells;

            // Two columns at 25 and 75 percent width, one for the group and one for its hazards.
            TableDef = new int[] { 25, 75 };

            Cells = DH.GetNewCells(TableDef, DH.FontTableColumnHeader);

            Cells[0].Value = Case.ToTerm(PropertyTags.Group);
            Cells[0].Borders = true;
            Cells[1].Value = Case.ToTerm(PropertyTags.Hazard);
            Cells[1].Borders = true;

            DH.WriteTableRow(Cells);

            foreach (BowTieGroup Group in Case.BowTieGroupContainer.BowTieGroups)
            {
                // Skips groups the selection does not touch. Without this, a group with no
                // selected hazards would appear with an empty hazard cell.
                if (null != SelectedBowTieGroupsWithAtLeastOneSelectedHazard
                    && SelectedBowTieGroupsWithAtLeastOneSelectedHazard.Contains(Group) == false)
                {
                    continue;
                }

                Cells = DH.GetNewCells(TableDef);

                Cells[0].Value = Group.Text;
                Cells[0].Borders = true;

                string s = "";

                foreach (Hazard Hz in Group.Hazards)
                {
                    if (null != this.SelectedHazards && this.SelectedHazards.Contains(Hz) == false)
                    {
                        continue;
                    }

                    // Each selected hazard becomes one bullet line showing its name and top event.
                    s += String.Format("{0} {1} / {2}\r\n", '\x2022', Hz.Name, Hz.TopEvent);
                }

                // Removes the final line break so the cell does not end with an empty line.
                Cells[1].Value = s.TrimEnd();
                Cells[1].Borders = true;


                DH.WriteTableRow(Cells);

            }

            DH.NewLine();
            DH.NewLine();

            DH.SetFont(DH.FontHeader2);

            string sTitle = "";

            // Picks the heading from ReportMode. A value outside the three cases leaves the
            // heading empty.
            if (ReportMode == AggregationMode.Consequence)
                sTitle = Case.ToTerm(ReportStrings.RptRiskAssessmentsAggregated_AggregationOfConsequenceSRiskAssessments);
            else if (ReportMode == AggregationMode.Hazard)
                sTitle = Case.ToTerm(ReportStrings.RptRiskAssessmentsAggregated_AggregationOfHazardPTopEventRiskAssessments);
            else if (ReportMode == AggregationMode.HazardAndConsequence)
                sTitle = Case.ToTerm(ReportStrings.RptRiskAssessmentsAggregated_AggregationOfHazardPTopEventAsWellAsConsequenceSRisk);

            DH.Write(sTitle);

            DH.NewLine();

            // Counts only matrices that are actually printed, so skipped ones do not affect
            // paging.
            int iPrintedPageCounter = 0;

            for (int i = 0; i < ListOfMatrixData.Count; i++)
            {
                RiskMatrixEntry Dat = ListOfMatrixData[i];

                // Matrices without a name are never printed, whatever their counts.
                if (Dat.RiskMatrix.MatrixName.Length == 0) continue;

                // Skips a matrix when the counters for the current mode are empty. For example, in
                // Hazard mode a matrix with only consequence assessments is left out.
                if (ReportMode == AggregationMode.Consequence && Dat.IsConseqEmpty) continue;
                if (ReportMode == AggregationMode.Hazard && Dat.IsHazardEmpty) continue;
                if (ReportMode == AggregationMode.HazardAndConsequence && Dat.IsAllAccEmpty) continue;


                // Starts a new page before the third, fifth and each later odd-numbered printed
                // matrix, so a page holds two matrices, each with its inherent and residual
                // tables.
                if (iPrintedPageCounter > 0 && (iPrintedPageCounter % 2 == 0))
                    DH.NewPage();

                iPrintedPageCounter++;

                DH.NewLine();

                DH.SetFont(DH.FontHeader3);
                DH.Write(Dat.RiskMatrix.MatrixName);

                // The inherent table comes first and the residual table follows. The flag selects
                // both the counters and the title term.
                WriteRaTopEvent(DH, Dat, true);
                DH.NewLine();
                WriteRaTopEvent(DH, Dat, false);
                DH.NewLine();
            }
        }

        /// <summary>
        /// Draws one matrix as a table. There is a code row, a title and X-description row, and
        /// then one row per Y label with the count of assessments in each cell colored by its
        /// category.
        /// </summary>
        void WriteRaTopEvent(Ralnono.OpenXml.Docx.DocxHelper DH, RiskMatrixEntry Dat, bool bInherent)
        {
            RiskMatrixData Matrix = Dat.RiskMatrix;

            Dictionary<string, int> RamCounters = null;

            // Maps ReportMode and the inherent flag to one of the six dictionaries of the entry.
            switch (ReportMode)
            {
                case AggregationMode.Consequence:
                    if (bInherent) RamCounters = Dat.InhConseqRams; else RamCounters = Dat.ResConseqRams;
                    break;
                case AggregationMode.Hazard:
                    if (bInherent) RamCounters = Dat.InhHazardRams; else RamCounters = Dat.ResHazardRams;
                    break;
                case AggregationMode.HazardAndConsequence:
                    if (bInherent) RamCounters = Dat.InhAllAccRams; else RamCounters = Dat.ResAllAccRams;
                    break;
            }

            // Two extra columns on the left hold the Y code and the Y description. Two extra rows
            // on top hold the X codes and the X descriptions.
            int iColumnCount = Dat.RiskMatrix.NumberOfXLabels + 2;
            int iRowCount = Dat.RiskMatrix.NumberOfYLabels + 2;
            // Integer division shares 97 percent over all columns but the first. With 5 X labels
            // there are 7 columns, giving 97 / 6 = 16 each, plus 3 for the narrow first column.
            int iNormalWidth = Convert.ToInt32(97 / (iColumnCount - 1));

            List<Ralnono.Reporting.Cell> DataCells = new List<Ralnono.Reporting.Cell>();
            List<Ralnono.Reporting.Cell> LabelCells = new List<Ralnono.Reporting.Cell>();

            // One label row and one data row of cells are built here and reused for every table
            // row. Later rows must overwrite every value and style they rely on.
            for (int i = 0; i < iColumnCount; i++)
            {
                Ralnono.Reporting.Cell Cell = new Ralnono.Reporting.Cell();
                Cell.HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Center;
                Cell.WidthPerc = iNormalWidth;
                Cell.Borders = true;
                Cell.Font = DH.FontTableColumnData;

                DataCells.Add(Cell);

                Cell = new Ralnono.Reporting.Cell();
                Cell.WidthPerc = iNormalWidth;
                Cell.Borders = true;
                Cell.Font = DH.FontTableColumnHeader;
                Cell.HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Center;

                LabelCells.Add(Cell);
            }

            // The first column is narrow and borderless, and the second has no border in the
            // header rows.
            LabelCells[0].WidthPerc = 3;
            LabelCells[0].Borders = false;
            LabelCells[0].Value = "";
            LabelCells[1].Value = "";
            LabelCells[1].Borders = false;

            DataCells[0].Font = DH.FontTableColumnHeader;
            DataCells[0].WidthPerc = 3;
            DataCells[0].Value = "";
            DataCells[1].Value = "";
            DataCells[1].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Left;

            for (int i = 2; i < iColumnCount; i++)
            {
                LabelCells[i].Value = Matrix.XLabels[i - 2];
            }

            // Row 0 writes the X codes, row 1 writes the title and X descriptions, and rows 2 and
            // up map to Y index iYIdx - 2.
            for (int iYIdx = 0; iYIdx < iRowCount; iYIdx++)
            {
                if (iYIdx == 0)
                {
                    LabelCells[0].Value = "";
                    LabelCells[0].Value = "#";
                    LabelCells[0].Borders = false;
                    LabelCells[1].Borders = false;


                    for (int iIdx = 2; iIdx < iColumnCount; iIdx++)
                    {
                        string LabelChar = Matrix.GetXLabelCode(iIdx - 2);

                        LabelCells[iIdx].Value = LabelChar;
                    }

                    DH.WriteTableRow(LabelCells);

                }
                else if (iYIdx == 1)
                {
                    // The title row has no borders on its two left cells and shows the title in
                    // the header font.
                    DataCells[0].Borders = false;
                    DataCells[1].Borders = false;
                    DataCells[1].Font = DH.FontTableColumnHeader;
                    string sTitle = Matrix.MatrixName + " / ";
                    // Inherent tables are titled with the residual control term and residual
                    // tables with the residual barrier term.
                    if (bInherent) sTitle += sResCtrlTerm; else sTitle += sResBarrierTerm;
                    DataCells[1].Value = sTitle;

                    for (int iIdx = 2; iIdx < iColumnCount; iIdx++)
                    {
                        DataCells[iIdx].Font = DH.FontTableColumnData;
                        DataCells[iIdx].Value = Matrix.XLabels[iIdx - 2].Description;

                    }

                    DH.WriteTableRow(DataCells);
                }
                else
                {
                    // Borders and fonts are reset here because the title row changed them on the
                    // same reused cells.
                    DataCells[1].Font = DH.FontTableColumnData;
                    DataCells[0].Borders = true;
                    DataCells[1].Borders = true;

                    DataCells[1].Value = "";

                    for (int iIdx = 0; iIdx < iColumnCount; iIdx++)
                    {
                        if (iIdx == 0)
                            DataCells[0].Value = Matrix.GetYLabelCode(iYIdx - 2);
                        else if (iIdx == 1)
                        {
                            DataCells[1].Value = Matrix.YLabels[iYIdx - 2].Description;
                        }
                        else
                        {
                            string Code = (Matrix.GetXLabelCode(iIdx - 2) + Matrix.GetYLabelCode(iYIdx - 2)).ToUpper();
                            // Builds the counter key from a column letter and a zero-based row
                            // index. For iIdx 4 and iYIdx 5 the key is C3. A counted assessment is
                            // found only if its uppercased text has exactly this form.
                            string Key = Convert.ToChar(((byte)'A') + iIdx - 2) + (iYIdx - 2).ToString();

                            // The cell's category, looked up by row then column in the matrix,
                            // gives its background and text colors.
                            int iIntensity = Matrix.Matrix[iYIdx - 2, iIdx - 2].CategoryIndex;
                            RiskMatrixCategory Cat = Matrix.Categories[iIntensity];
                            DataCells[iIdx].VerticalAlign = Ralnono.Reporting.VerticalAlignment.Top;
                            DataCells[iIdx].BackgroundColor = Cat.Color;
                            DataCells[iIdx].ForegroundColor = Cat.TextColor;
                            DataCells[iIdx].Font = DH.FontTableColumnData;

                            DataCells[iIdx].VerticalAlign = Ralnono.Reporting.VerticalAlignment.Middle;

                            // GetRams returns 0 for keys that were never counted, which leaves the
                            // cell empty.
                            int iRaCount = GetRams(Key, RamCounters);
                            if (iRaCount > 0)
                            {
                                string Txt;
                                
                                // Inherent cells show R plus the count plus a trailing " / #".
                                // Residual cells show only the number.
                                if (bInherent)
                                    Txt = "R" + iRaCount.ToString() + " / #";
                                else
                                    Txt = iRaCount.ToString();

                                DataCells[iIdx].Font = DH.FontTableColumnHeader;
                                DataCells[iIdx].VerticalAlign = Ralnono.Reporting.VerticalAlignment.Middle;
                                DataCells[iIdx].Value = Txt;
                            }
                            else
                            {
                                // Cleared explicitly because the cell object still holds the value
                                // from the previous row.
                                DataCells[iIdx].Value = "";
                            }
                        }
                    }

                    DH.WriteTableRow(DataCells);
                }
            }

        }
    }
}
