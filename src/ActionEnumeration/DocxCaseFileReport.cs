/*
 * Builds a Word report of compliance frameworks and the objectives under them. The process starts
 * by choosing a set of objectives: either every objective in the case file, or the selected ones
 * together with their descendants and ancestors. It groups that set by framework and writes each
 * framework in turn. Each framework gets a header, then a recursive walk of its objective tree
 * that writes headings, details, links and tables of the bow-tie controls and activities that
 * point back to each objective. A single DocxHelper is passed through every writer method, and the
 * document is saved at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Report section that exposes a tree filter requiring a ComplianceFrameworkContainer, so the
    /// objective selection is made within compliance frameworks.
    /// </summary>
    public sealed class DocxCaseFileReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        List<Objective> m_selectedObjectives;

        public List<Objective> SelectedObjectives { get => m_selectedObjectives; set => m_selectedObjectives = value; }

        /// <summary>
        /// Chains to the public constructor with an empty case file built by the base class.
        /// </summary>
        private DocxCaseFileReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile()) { }
        public DocxCaseFileReport(BowTieCaseFile cf) : base(cf) { }
        /// <summary>
        /// Rebuilds the whole report through GenerateReport.
        /// </summary>
        private void DocxCaseFileReport_ComponentBeingRestored() => GenerateReport();
        /// <summary>
        /// Title and Category read the same resource string. Title also becomes the document
        /// subtitle after passing through ToTerm.
        /// </summary>
        public override string Title => StringTable.GetResourceString(154857);
        public override string Category => StringTable.GetResourceString(154857);
        public override string Description => "";

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses => new[] { BowTieCaseFile.LicenseEnum.BowTieXP };
        public override string ReportName => StringTable.GetResourceString(390383);
        /// <summary>
        /// Passes the current case file and its title into ReportGovParms, which builds, saves and
        /// finishes the document in one pass.
        /// </summary>
        public override void GenerateReport() => ReportGovParms(CaseContext, CaseFileTitle);

        #region Tree Filter Criteria

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // Each read returns a new criteria object, so a caller that changes Required does
                // not affect later reads.
                TreeViewFilterTopLevelCrit tvwCrit = new TreeViewFilterTopLevelCrit
                {
                    Required = new Type[] { typeof(ComplianceFrameworkContainer) }
                };
                return tvwCrit;
            }
        }

        #endregion

        /// <summary>
        /// Drives the whole report: set up the document, collect objectives, write each framework
        /// that has any, then save. caseFileTitle must not be null, because Trim is called on it
        /// directly.
        /// </summary>
        private void ReportGovParms(BowTieCaseFile cf, string caseFileTitle)
        {
            #region Initialization.

            String subject = cf.ToTerm(Title);

            if (caseFileTitle.Trim().Length == 0)
            {
                // A blank or whitespace-only title is replaced by the untitled label, so the
                // document never shows an empty case file name.
                caseFileTitle = ReportStrings.Report_Untitled;
            }

            Ralnono.OpenXml.Docx.DocxHelper c = DocxHelperFactory.CreateDocxHelper();
            String reportName = GenerateOutputFileName() + c.FileExtension;
            // Font base, case file name and subtitle are set before InitializeDocument, which is
            // called only after they are in place.
            c.SetFontBaseProperties(9f); // Default font size is 9pt.
            c.CaseFileName = caseFileTitle;
            c.SubTitle = subject;

            DocxHelperFactory.InitializeDocument(c);

            // A set, so an objective reached several ways (selected directly, as a descendant of
            // another selection, or as an ancestor) is kept only once.
            HashSet<Objective> ownSet = new HashSet<Objective>();

            // An empty but non-null selection adds nothing, so no framework is written, yet an
            // empty document is still saved.
            if (SelectedObjectives == null)
                foreach (Objective o in cf.ComplianceFrameworks.GetAllContainedOfType<Objective>())
                {
                    ownSet.Add(o);
                }
            else
                foreach (Objective o in SelectedObjectives)
                {
                    ownSet.Add(o);
                    // All nested objectives of a selected one are included, so selecting a branch
                    // reports the whole branch.
                    foreach (Objective o2 in o.GetAllContainedOfType<Objective>())
                    {
                        ownSet.Add(o2);
                    }

                    // Ancestors are added because the tree walk starts at the framework's
                    // top-level objectives and only descends through objectives in the set. For a
                    // chain A > B > C, selecting C adds C, then B, then A. Without B and A, C
                    // could never be reached.
                    if (o.Parent is Objective parent)
                    {
                        while (parent != null)
                        {
                            ownSet.Add(parent);
                            parent = parent.Parent as Objective;
                        }
                    }
                }

            // Groups the chosen objectives by the framework each belongs to.
            ILookup<ComplianceFramework, Objective> ownersSet = ownSet.ToLookup(x => x.Framework);

            bool firstFramework = true;

            foreach (ComplianceFramework cfw in cf.ComplianceFrameworks.Frameworks)
            {
                // An ILookup yields an empty sequence for a framework with no entries, so
                // frameworks without chosen objectives are skipped by the Any check.
                List<Objective> cfwList = ownersSet[cfw].ToList();
                if (cfwList != null && cfwList.Any())
                {
                    // Inserts a page break before every written framework except the first, so no
                    // blank leading page appears.
                    if (firstFramework) firstFramework = false; else c.NewPage();

                    WriteComplianceFrameworkHeader(cf, c, cfw);

                    // Starts at the framework's top-level objectives at depth 0. The list is used
                    // as a filter to decide which branches to write.
                    WriteComplianceFrameworkItem(cf, c, cfw.Objectives, cfwList, 0);
                }
            }


            #endregion end of main body of report.

            #region Save and Navigate

            c.SaveDocument(reportName);
            // Hands the saved file name to the base class once the document is complete.
            FinishReport(reportName);
            #endregion

        }

        /// <summary>
        /// Writes the framework title line, a bordered two-row table of code and description, the
        /// optional long description block, and the heading that introduces the objectives.
        /// </summary>
        private void WriteComplianceFrameworkHeader(BowTieCaseFile cf, Ralnono.OpenXml.Docx.DocxHelper c, ComplianceFramework objOrg)
        {
            c.SetFont(c.FontHeader1);
            c.Write(objOrg.Description + StringTable.GetResourceString(3451) + cf.ToTerm(StringTable.GetResourceString(390428)));

            int[] colWidths = { 15, 85 };
            // One cell array is reused for both rows: values are overwritten after the first
            // WriteTableRow.
            var cell = c.GetNewCells(colWidths);
            Ralnono.Reporting.Cell.SetBorders(cell, true);
            cell[0].Value = objOrg.GetPropertyDescription(StringTable.GetResourceString(93651));
            cell[1].Value = objOrg.Code;
            c.WriteTableRow(cell);
            cell[0].Value = objOrg.GetPropertyDescription(StringTable.GetResourceString(14444));
            cell[1].Value = objOrg.Description;
            c.WriteTableRow(cell);

            c.NewLine();

            if (!String.IsNullOrEmpty(objOrg.LongDescription))
            {
                // An empty single-cell row is written and then made the writing context, so the
                // entity table, links and wiki pages render inside that boxed cell.
                // SetWritingContextBody must follow, or later text would keep going into the cell.
                // Here links and wiki pages appear only when a long description exists.
                cell = c.GetNewCells(new int[] { 100 });
                cell[0].Value = null;
                c.WriteTableRow(cell);
                c.SetWritingContextCell(c.LastRowWrittenCells[0]);
                BowTieReportSectionBase.WriteEntityTable(c, cf, new List<Entity>(), objOrg.LongDescription, 2, false);
                WriteDocumentLinks(cf, c, objOrg.DocumentLinks);
                WriteWikiPages(cf, c, objOrg.WikiPages);
                c.SetWritingContextBody();  // restore to main body text
            }
            c.NewLine();
            c.NewLine();

            c.SetFont(c.FontHeader1);
            c.Write(cf.ToTerm(StringTable.GetResourceString(183917)) + StringTable.GetResourceString(33685) + objOrg.Description);

            c.NewLine();
        }

        /// <summary>
        /// Writes, in the framework's own order, only those objectives in the list that are also in
        /// cfwList. Objectives outside the chosen set and all their subtrees are skipped.
        /// </summary>
        private void WriteComplianceFrameworkItem(BowTieCaseFile cf, Ralnono.OpenXml.Docx.DocxHelper c, EntityList<Objective> compliances, List<Objective> cfwList, int level) 
        {
            foreach (Objective x in compliances)
            {
                if (cfwList.Contains(x))
                {
                    WriteComplianceFrameworkItem(cf, c, compliances, x, cfwList, level);
                }
            }
        }


        /// <summary>
        /// Writes one objective at the given depth and then recurses into its children at depth +
        /// 1.
        /// </summary>
        private void WriteComplianceFrameworkItem(BowTieCaseFile cf, Ralnono.OpenXml.Docx.DocxHelper c, EntityList<Objective> compliances, Objective objective, List<Objective> cfwList, int level)
        {
            c.NewLine();

            // Depth picks the heading font: 0 gives Header2 through 4 gives Header6. Any deeper
            // level, for example 7, falls to Header7, so deep trees stop getting smaller headings.
            switch (level)
            {
                case 0: c.SetFont(c.FontHeader2); break;
                case 1: c.SetFont(c.FontHeader3); break;
                case 2: c.SetFont(c.FontHeader4); break;
                case 3: c.SetFont(c.FontHeader5); break;
                case 4: c.SetFont(c.FontHeader6); break;
                default: c.SetFont(c.FontHeader7); break;
            }

            c.Write(objective.Description);

            c.SetFont(c.FontNormal);

            // Builds a one-line summary. With a code and a maturity level, it is the code, a
            // separator, the maturity property label, another separator and the level description.
            // With neither, no row is written.
            string sCodeEtc = "";
            if (!String.IsNullOrEmpty(objective.Code))
            {
                sCodeEtc += objective.Code;
            }
            if (!objective.MaturityLevel.IsNullValue)
            {
                if (!String.IsNullOrEmpty(sCodeEtc)) sCodeEtc += StringTable.GetResourceString(6152);
                sCodeEtc += objective.GetPropertyDescription(StringTable.GetResourceString(321822)) + StringTable.GetResourceString(35671) + objective.MaturityLevel.Description;
            }
            if (!String.IsNullOrEmpty(sCodeEtc))
            {
                var cell = Ralnono.Reporting.Cell.GetNewCells(1);
                cell[0].Value = sCodeEtc;
                c.WriteTableRow(cell);
            }
            // Same boxed-cell pattern as the framework header. Unlike the header, links and wiki
            // pages below are written whether or not a long description exists.
            if (!String.IsNullOrEmpty(objective.LongDescription))
            {
                var cell = c.GetNewCells(new int[] { 100 });
                cell[0].Value = null;
                c.WriteTableRow(cell);
                c.SetWritingContextCell(c.LastRowWrittenCells[0]);
                BowTieReportSectionBase.WriteEntityTable(c, cf, new List<Entity>(), objective.LongDescription, 2, false);
                c.SetWritingContextBody();  // restore to main body text
            }
            WriteDocumentLinks(cf, c, objective.DocumentLinks);
            WriteWikiPages(cf, c, objective.WikiPages);

            // Splits the backlinked items into controls and activities, each sorted by their Text,
            // so each table lists its rows alphabetically.
            var arrControl = objective.GetBacklinkedBowTieControlsAndActivities(false);
            var lstBtc = arrControl.Where(x => x is BowTieControl).OrderBy(x => x.Text).Cast<BowTieControl>().ToList();
            WriteBtControls(cf, c, lstBtc);
            var lstAct = arrControl.Where(x => x is Activity).OrderBy(x => x.Text).Cast<Activity>().ToList();
            WriteActivities(cf, c, lstAct);

            c.NewLine();
            // Recursion passes the same cfwList, so pruning of unchosen branches applies at every
            // depth.
            WriteComplianceFrameworkItem(cf, c, objective.Objectives, cfwList, level + 1);
        }

        private void WriteDocumentLinks(BowTieCaseFile cf, Ralnono.OpenXml.Docx.DocxHelper c, EntityList<DocumentLink> documentLinks)
        {
            // With no links nothing is written, not even the caption row.
            if (!documentLinks.Any())
            {
            } // Ignored.
            else
            {
                var cell = Ralnono.Reporting.Cell.GetNewCells(1);
                cell[0].Font = c.FontNormalItalic;
                cell[0].Value = cf.ToTerm(StringTable.GetResourceString(184053));
                c.WriteTableRow(cell);

                int[] colWidths = { 26, 37, 37 };
                // One cell array is reused for every link row. HyperLinkUrl is therefore reset to
                // empty when Location is empty; otherwise the previous row's link would carry
                // over.
                cell = c.GetNewCells(colWidths);
                Ralnono.Reporting.Cell.SetBorders(cell, true);
                foreach (var l in documentLinks)
                {
                    cell[0].Value = l.Code;
                    // Falls back to the location as the visible text when the link has no name.
                    cell[1].Value = String.IsNullOrEmpty(l.Name) ? l.Location : l.Name;
                    if (!String.IsNullOrEmpty(l.Location)) cell[1].HyperLinkUrl = l.Location; else cell[1].HyperLinkUrl = "";
                    cell[2].Value = l.Description;
                    c.WriteTableRow(cell);
                }
            }
        }

        private void WriteWikiPages(BowTieCaseFile cf, Ralnono.OpenXml.Docx.DocxHelper c, EntityList<WikiPage> wikiPages)
        {
            if (!wikiPages.Any())
            {
            } // Ignored.
            else
            {
                var cell = Ralnono.Reporting.Cell.GetNewCells(1);
                cell[0].Font = c.FontNormalItalic;
                cell[0].Value = cf.ToTerm(StringTable.GetResourceString(184105));
                c.WriteTableRow(cell);

                // Two bordered columns, 26 and 74 wide, holding the code and name, with a null
                // name shown as empty.
                int[] colWidths = { 26, 74 };
                cell = c.GetNewCells(colWidths);
                Ralnono.Reporting.Cell.SetBorders(cell, true);
                foreach (WikiPage w in wikiPages)
                {
                    cell[0].Value = w.Code;
                    cell[1].Value = String.IsNullOrEmpty(w.Name) ? "" : w.Name;
                    c.WriteTableRow(cell);
                }
            }
        }

        /// <summary>
        /// Writes nothing for an empty list. Otherwise it writes an italic caption, a shaded header
        /// row, then one row per control in the given order.
        /// </summary>
        private void WriteBtControls(BowTieCaseFile cf, Ralnono.OpenXml.Docx.DocxHelper c, List<BowTieControl> dataControl)
        {
            if (!dataControl.Any()) return;  // No data => no section.

            var cell = Ralnono.Reporting.Cell.GetNewCells(1);
            cell[0].Font = c.FontNormalItalic;
            cell[0].Value = cf.ToTerm(StringTable.GetResourceString(9843));
            c.WriteTableRow(cell);

            cell = Ralnono.Reporting.Cell.GetNewCells(5);
            Ralnono.Reporting.Cell.SetBorders(cell, true);
            Ralnono.Reporting.Cell.SetFont(cell, c.FontSmall);
            // Header cells use black text on a light grey (220,220,220) background. Body rows
            // below use fresh cells without this colour.
            Ralnono.Reporting.Cell.SetColors(cell, Color.Black, Color.FromArgb(220, 220, 220));
            Ralnono.Reporting.Cell.SetHorizontalAlign(cell, Ralnono.Reporting.HorizontalAlignment.Center);
            Ralnono.Reporting.Cell.SetVerticalAlign(cell, Ralnono.Reporting.VerticalAlignment.Middle);
            cell[0].Value = cf.ToTerm(StringTable.GetResourceString(5628));
            cell[1].Value = cf.ToTerm(StringTable.GetResourceString(390477));
            cell[2].Value = cf.ToTerm(StringTable.GetResourceString(183701));
            cell[3].Value = cf.ToTerm(StringTable.GetResourceString(390512));
            cell[4].Value = cf.ToTerm(StringTable.GetResourceString(5663));
            c.WriteTableRow(cell);


            // Body cells are created once and overwritten for each control. Only column 1,
            // effectiveness, is centred.
            cell = Ralnono.Reporting.Cell.GetNewCells(5);
            cell[1].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Center;
            Ralnono.Reporting.Cell.SetBorders(cell, true);
            Ralnono.Reporting.Cell.SetFont(cell, c.FontSmall);
            Ralnono.Reporting.Cell.SetVerticalAlign(cell, Ralnono.Reporting.VerticalAlignment.Middle);

            foreach (BowTieControl c2 in dataControl)
            {
                // Columns are the control text, its effectiveness, its nearest enclosing group,
                // its hazard, and the consequence or threat prefixed by its abbreviated type. Any
                // missing value becomes an empty string.
                BowTieGroup parentGroup = c2.GetNearestParent<BowTieGroup>();
                Entity conseq = c2.ConsequenceOrThreat;
                Hazard hazard = c2.Hazard;
                Effectiveness ev = c2.Effectiveness;
                cell[0].Value = c2.Text;
                cell[1].Value = (ev.IsNullValue ? "" : ev.Description);
                cell[2].Value = (parentGroup == null) ? "" : parentGroup.Text;
                cell[3].Value = (hazard != null) ? hazard.Text : "";
                cell[4].Value = (conseq != null) ? conseq.GetAbbreviatedTypeDescription() + StringTable.GetResourceString(3451) + conseq.Text : "";
                c.WriteTableRow(cell);
            }
        }

        /// <summary>
        /// Same layout as the controls table, for activities. Its columns are text, category, type,
        /// frequency and the nearest management system with its abbreviated type.
        /// </summary>
        private void WriteActivities(BowTieCaseFile cf, Ralnono.OpenXml.Docx.DocxHelper c, List<Activity> dataActivity)
        {
            if (!dataActivity.Any()) return;  // No data => no section.

            var cell = Ralnono.Reporting.Cell.GetNewCells(1);
            cell[0].Font = c.FontNormalItalic;
            cell[0].Value = cf.ToTerm(StringTable.GetResourceString(184316));
            c.WriteTableRow(cell);

            cell = Ralnono.Reporting.Cell.GetNewCells(5);
            Ralnono.Reporting.Cell.SetBorders(cell, true);
            Ralnono.Reporting.Cell.SetFont(cell, c.FontSmall);
            Ralnono.Reporting.Cell.SetColors(cell, Color.Black, Color.FromArgb(220, 220, 220));
            Ralnono.Reporting.Cell.SetHorizontalAlign(cell, Ralnono.Reporting.HorizontalAlignment.Center);
            Ralnono.Reporting.Cell.SetVerticalAlign(cell, Ralnono.Reporting.VerticalAlignment.Middle);
            cell[0].Value = cf.ToTerm(StringTable.GetResourceString(390573));
            cell[1].Value = cf.ToTerm(StringTable.GetResourceString(390598));
            cell[2].Value = cf.ToTerm(StringTable.GetResourceString(390639));
            cell[3].Value = cf.ToTerm(StringTable.GetResourceString(184271));
            cell[4].Value = cf.ToTerm(StringTable.GetResourceString(390672));
            c.WriteTableRow(cell);


            cell = Ralnono.Reporting.Cell.GetNewCells(5);
            cell[1].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Center;
            Ralnono.Reporting.Cell.SetBorders(cell, true);
            Ralnono.Reporting.Cell.SetFont(cell, c.FontSmall);
            Ralnono.Reporting.Cell.SetVerticalAlign(cell, Ralnono.Reporting.VerticalAlignment.Middle);

            foreach (Activity act in dataActivity)
            {
                ManagementSystem ms = act.GetNearestParent<ManagementSystem>();
                cell[0].Value = act.Text;
                cell[1].Value = (act.Category.IsNullValue ? "" : act.Category.Description);
                cell[2].Value = (act.Type.IsNullValue ? "" : act.Type.Description);
                cell[3].Value = (act.Frequency.IsNullValue ? "" : act.Frequency.Description);
                cell[4].Value = (ms != null) ? ms.GetAbbreviatedTypeDescription() + StringTable.GetResourceString(3451) + ms.Text : "";
                c.WriteTableRow(cell);
                // A non-empty verification text adds an extra single-cell italic row directly
                // under that activity's row.
                string verification = act.Verification;
                if (!string.IsNullOrEmpty(verification))
                {
                    var cellBoth = Ralnono.Reporting.Cell.GetNewCells(1);
                    Ralnono.Reporting.Cell.SetFont(cellBoth, c.FontSmallItalic);
                    Ralnono.Reporting.Cell.SetBorders(cellBoth, true);
                    cellBoth[0].Value = cf.ToTerm(StringTable.GetResourceString(390713)) + StringTable.GetResourceString(19872) + act.Verification;
                    c.WriteTableRow(cellBoth);
                }
            }
        }
    }
    
}
