/*
 * Builds a document listing escalation factors that sit at the end of control chains, tracing the
 * bowtie path that leads to each one. ExportReportOneFileNoControls writes the header and calls
 * ExportIsolatedEscalationFactors. That method seeds a path of label/value pairs (group, hazard,
 * threat or consequence, control) for each control that has children.
 * ExportIsolatedEscalationFactorsRecursive extends the path through each escalation factor and its
 * child controls until it reaches a factor with no children, then writes the path as indented rows
 * followed by the factor. Counts are summed back up, and a zero total produces a no-results line.
 */
namespace ActionEnumeration
{
    using Tordaza.BowTieXP.Data;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public sealed class EscalationFactorsWithoutControlsReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Hidden from the debugger display; null means no hazard filter, so every hazard is
        /// walked.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<Hazard> selectedHazards = null;

        private EscalationFactorsWithoutControlsReport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }

        public EscalationFactorsWithoutControlsReport(BowTieCaseFile caseFile) : base(caseFile)
        {
        }

        private void Init()
        {
            GenerateReport();
        }

        public override string Title
        {
            get { return ReportStrings.RptEscalationFactorsWithoutControls_Title; }
        }

        public override string Category
        {
            get { return StringTable.GetResourceString(382020); }
        }

        public override string Description
        {
            get { return @""; }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; }
        }

        public override string ReportName
        {
            get { return StringTable.GetResourceString(411770); }
        }

        public override void GenerateReport()
        {
            ExportReportOneFileNoControls(CaseContext, CaseFileTitle);
        }

        /// <summary>
        /// Set before GenerateReport to restrict the walk; hazards are matched with List.Contains.
        /// </summary>
        public List<Hazard> SelectedHazards
        {
            get { return selectedHazards; }
            set { selectedHazards = value; }
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit tvwFilterTopLevelCrit = new TreeViewFilterTopLevelCrit();
                // Only the bowtie group container is required, since this report does not group by
                // control type.
                tvwFilterTopLevelCrit.Required = new Type[] {typeof(BowTieGroupContainer)};
                return tvwFilterTopLevelCrit;
            }
        }

        private void ExportReportOneFileNoControls(BowTieCaseFile caseFile, string caseFileTitle)
        {
            TypeDescription tdEscFact = caseFile.GetTypeDescriptionObject(typeof(EscalationFactor));
            TypeDescription tdBTControl = caseFile.GetTypeDescriptionObject(typeof(BowTieControl));
            string[] caseFileArr = new string[] { string.Format(ReportStrings.Report_CasePrefixWithTitle, caseFileTitle) };
            string rptSubTitle = caseFile.ToTerm(ReportStrings.RptEscalationFactorsWithoutControls_SubTitle);

            Ralnono.OpenXml.Docx.DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
            string fileName = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;

            docx.CaseFileName = caseFileTitle;
            docx.SubTitle = rptSubTitle;
            docx.SetFontBaseProperties(9f);
            DocxHelperFactory.InitializeDocument(docx, false);
            docx.SetFont(docx.FontHeader1);
            docx.Write(rptSubTitle);
            docx.NewLine();
            docx.SetFont(docx.FontSubTitle);
            docx.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, caseFileTitle));
            docx.NewLine();
            // The total number of escalation factors written; zero switches to the explanatory
            // message below.
            int isolatedCount = ExportIsolatedEscalationFactors(caseFile, docx);
            if (isolatedCount == 0)
            {
                // Only the first message goes through ToTerm; the second gets a trailing period,
                // and it is passed as the first argument to WriteResultLine.
                string msg1 = caseFile.ToTerm(ReportStrings.RptEscalationFactorsWithoutControls_AllEscFactSeemtoHaveCtls);
                string msg2 = ReportStrings.RptEscalationFactorsWithoutControls_NoResults + ".";
                WriteResultLine(msg2, msg1, 10, docx);
                docx.NewLine();
            }

            docx.SaveDocument(fileName);
            BowTieReportSectionBase.FinishReport(fileName);
        }

        private int ExportIsolatedEscalationFactors(BowTieCaseFile caseFile, Ralnono.OpenXml.Docx.DocxHelper docx)
        {
            int isolatedCount = 0;
            // Type descriptions are fetched once, and their ActiveDescription plus ": " is used as
            // the label of each path entry.
            TypeDescription tdBTGroup = caseFile.GetTypeDescriptionObject(typeof(BowTieGroup));
            TypeDescription tdHazard = caseFile.GetTypeDescriptionObject(typeof(Hazard));
            TypeDescription tdThreat = caseFile.GetTypeDescriptionObject(typeof(Threat));
            TypeDescription tdConsequence = caseFile.GetTypeDescriptionObject(typeof(Consequence));
            TypeDescription tdEscFact = caseFile.GetTypeDescriptionObject(typeof(EscalationFactor));
            TypeDescription tdBTControl = caseFile.GetTypeDescriptionObject(typeof(BowTieControl));
            foreach (BowTieGroup btGrp in caseFile.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Hazard haz in btGrp.Hazards)
                {
                    // Hazards not in a non-null selection are skipped entirely, threat side and
                    // consequence side alike.
                    if(selectedHazards != null && !selectedHazards.Contains(haz))
                        continue;
                    foreach (Threat thr in haz.Threats)
                    {
                        // The foreach casts each child of the threat to BowTieControl, so every
                        // child there must be one.
                        foreach (BowTieControl btCtl in thr.Children)
                        {
                            // A control with no children adds no rows and no count, so only
                            // controls carrying escalation factors start a path.
                            if (btCtl.Children.Count > 0)
                            {
                                // The path starts with four entries; the hazard and control use
                                // Text, while the threat uses Name.
                                ArrayList r1 = new ArrayList() 
                                { new LabelValuePair(tdBTGroup.ActiveDescription + ": ", btGrp.Name), 
                                  new LabelValuePair(tdHazard.ActiveDescription + ": ", haz.Text), 
                                  new LabelValuePair(tdThreat.ActiveDescription + ": ", thr.Name),
                                  new LabelValuePair(tdBTControl.ActiveDescription + ": ", btCtl.Text) };
                                isolatedCount += ExportIsolatedEscalationFactorsRecursive(caseFile, btCtl.Children, r1, docx);
                            }
                        }
                    }
                    // The consequence side mirrors the threat side, with the consequence taking
                    // the third path entry.
                    foreach (Consequence cse in haz.Consequences)
                    {
                        foreach (BowTieControl btCtl in cse.Children)
                        {
                            if (btCtl.Children.Count > 0)
                            {
                                ArrayList r1 = new ArrayList() 
                                { new LabelValuePair(tdBTGroup.ActiveDescription + ": ", btGrp.Name), 
                                  new LabelValuePair(tdHazard.ActiveDescription + ": ", haz.Text), 
                                  new LabelValuePair(tdConsequence.ActiveDescription + ": ", cse.Name),
                                  new LabelValuePair(tdBTControl.ActiveDescription + ": ", btCtl.Text) };
                                isolatedCount += ExportIsolatedEscalationFactorsRecursive(caseFile, btCtl.Children, r1, docx);
                            }
                        }
                    }
                }
            }
            // The sum of the counts returned for every control path walked above.
            return isolatedCount;
        }

        /// <summary>
        /// Each element of escFactSeq is cast to EscalationFactor. r1 holds the path to the parent
        /// and is only read here, never changed, so callers can reuse it. The return value is the
        /// number of childless escalation factors found under this sequence.
        /// </summary>
        private int ExportIsolatedEscalationFactorsRecursive(BowTieCaseFile caseFile, IList escFactSeq, ArrayList r1, Ralnono.OpenXml.Docx.DocxHelper docx)
        {
            int isolatedCount = 0;
            TypeDescription tdEscFact = caseFile.GetTypeDescriptionObject(typeof(EscalationFactor));
            TypeDescription tdBTControl = caseFile.GetTypeDescriptionObject(typeof(BowTieControl));
            foreach (EscalationFactor escFact in escFactSeq)
            {
                if (escFact.Children.Count > 0)
                {
                    foreach (BowTieControl btCtl in escFact.Children)
                    {
                        // A fresh copy per child control keeps sibling branches apart; appending
                        // to r1 directly would leak one branch's factor and control entries into
                        // the next.
                        ArrayList r2 = new ArrayList();
                        // Start by adding all the parentListEl from r1.
                        for (int i = 0; i < r1.Count; i++)
                            r2.Add(r1[i]);
                        r2.Add(new LabelValuePair(tdEscFact.ActiveDescription + ": ", escFact.Name));
                        r2.Add(new LabelValuePair(tdBTControl.ActiveDescription + ": ", btCtl.Name));
                        // Each level adds two entries, a factor and a control. A child control
                        // with no children yields an empty sequence, so that call returns zero and
                        // writes nothing.
                        isolatedCount += ExportIsolatedEscalationFactorsRecursive(caseFile, btCtl.Children, r2, docx);
                    }
                }
                else
                {
                    // This is a leaf node, which because of the structure of BowTieXP, also means that it
                    // had to be an isolated escalation factor.  Write out the hierarchy leading
                    // to this leaf node.
                    for (int i = 0; i < r1.Count; i++)
                    {
                        // Column widths are percentages that indent each path entry by 4 per
                        // level; with a four-entry path the rows use 0/100, 4/96, 8/92 and 12/88.
                        int[] colWidth = new int[] {(i) * 4, 100 - (i * 4)};
                        Ralnono.Reporting.Cell[] curItemCells = docx.GetNewCells(colWidth);
                        Ralnono.Reporting.Cell[] titleCells = docx.GetNewCells(colWidth);
                        Ralnono.Reporting.Cell.SetFont(titleCells, docx.FontTableColumnHeader);
                        curItemCells[0].Value = "";
                        curItemCells[1].Value = ((LabelValuePair)r1[i]).TypeName + ((LabelValuePair)r1[i]).Name;
                        titleCells[0].Value = StringTable.GetResourceString(187054);
                        titleCells[1].Value = StringTable.GetResourceString(281762);
                        // The first entry is rewritten as a single full-width cell, so the top of
                        // the path has no indent column.
                        if (i == 0)
                        {                            
                            colWidth = new int[] { 100 };
                            curItemCells = docx.GetNewCells(colWidth);
                            titleCells = docx.GetNewCells(colWidth);
                            Ralnono.Reporting.Cell.SetFont(titleCells, docx.FontTableColumnHeader);
                            curItemCells[0].Value = ((LabelValuePair)r1[i]).TypeName + ((LabelValuePair)r1[i]).Name;
                            titleCells[0].Value = StringTable.GetResourceString(187054);
                        }
                        // One row per path entry, written in order from the bowtie group downward.
                        docx.WriteTableRow(curItemCells);
                    }
                    // The factor row is indented one step past the last path entry; for a
                    // four-entry path that gives 16/84.
                    int[] colWidth1 = new int[] { r1.Count * 4, 100 - (r1.Count * 4) };
                    Ralnono.Reporting.Cell[] curItemCells1 = docx.GetNewCells(colWidth1);
                    Ralnono.Reporting.Cell[] titleCells1 = docx.GetNewCells(colWidth1);
                    // The factor line is written with the column header font, which sets it apart
                    // from the path rows above it.
                    Ralnono.Reporting.Cell.SetFont(titleCells1, docx.FontTableColumnHeader);
                    titleCells1[0].Value = "";
                    titleCells1[1].Value = tdEscFact.ActiveDescription + ": " + escFact.Name;
                    docx.WriteTableRow(titleCells1);
                    // A blank line separates each factor's block from the next.
                    docx.NewLine();
                    // Only childless escalation factors are counted, and each is counted once per
                    // path that reaches it.
                    isolatedCount++;
                }
            }
            return isolatedCount;
        }
    }
}
