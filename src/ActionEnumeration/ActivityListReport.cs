/*
 * Builds and saves an Excel workbook that lists each management system's activity tree, keeping
 * only the branches that lead to an activity linked to a control, with nine detail columns to the
 * right. ExportToExcel first finds the deepest activity nesting across all management systems,
 * which fixes how many indent columns every row has. It then writes the header row and walks each
 * tree recursively through WriteActivity, which opens an Excel group around every activity's
 * children. After all rows are written, the open groups are cleared, the detail columns are
 * auto-fitted, and the file is saved and passed to FinishReport.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralnono;
using Ralnono.Reporting;
using Ralnono.XL;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    public sealed class ActivityListReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        #region Private stuff

        /// <summary>
        /// Each row has maxDepth indent columns, then this many detail columns after the offset.
        /// For example, maxDepth 3 gives rows of 3 + 9 + 5 = 17 cells, with details in cells 8 to
        /// 16.
        /// </summary>
        private const int DetailColumnCount = 9;
        /// <summary>
        /// Detail values start this many columns after the last indent column. The cells between
        /// are bordered but left empty.
        /// </summary>
        private const int DetailColumnOffset = 5;

        /// <summary>
        /// Chains to the case-file constructor with whatever CreateEmptyCaseFile returns, so the
        /// icon is set on this path too.
        /// </summary>
        private ActivityListReport()
            : this(CreateEmptyCaseFile()) { }

        public ActivityListReport(BowTieCaseFile caseFile)
            : base(caseFile)
        {
            Icon = ReportIcons.ActivityListIcon;
        }

        /// <summary>
        /// Forwards to Generate, which exports the base class's CaseContext under CaseFileTitle.
        /// </summary>
        public override void GenerateReport()
        {
            Generate();
        }
        #endregion Private stuff

        #region Report-specific properties

        public override string Title
        {
            get { return ReportStrings.RptActivitiesLinkedToControlsHierarchicalListFiltered_Title; }
        }

        public override string Category
        {
            get { return StringTable.GetResourceString(184316); }
        }

        public override string Description
        {
            get { return ReportStrings.RptActivitiesLinkedToControlsHierarchicalListFiltered_Description; }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            // A single required license whose value combines two flags with a bitwise OR.
            get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Advanced }; }
        }

        public override string ReportName
        {
            get { return StringTable.GetResourceString(410559); }
        }

        public void Generate()
        {
            ExportToExcel(CaseContext, CaseFileTitle);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // The tree-view filter requires both the bow-tie group container and the
                // management system container types.
                TreeViewFilterTopLevelCrit criteria = new TreeViewFilterTopLevelCrit();
                criteria.Required = new Type[] { typeof(BowTieGroupContainer), typeof(ManagementSystemContainer) };
                return criteria;
            }
        }

        #endregion Report-specific properties

        #region Primary method for report

        /// <summary>
        /// Labels come from the Activity type description, so custom property labels appear as
        /// column headers. The indent cells get no borders, and each label's position matches the
        /// value that WriteActivity writes at the same index.
        /// </summary>
        private void WriteTableHeader(BowTieCaseFile caseFile, XLHelper excel, int maxDepth)
        {
            TypeDescription activityDescription = caseFile.GetTypeDescriptionObject(typeof(Activity));
            Cell[] cells = excel.GetNewCells(maxDepth + DetailColumnCount + DetailColumnOffset);
            Cell.SetFont(cells, excel.FontTableColumnHeader);
            for (int i = maxDepth; i < maxDepth + DetailColumnCount + DetailColumnOffset; i++) { cells[i].Borders = true; }
            cells[maxDepth + DetailColumnOffset].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(21996));
            cells[maxDepth + DetailColumnOffset + 1].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(93778));
            cells[maxDepth + DetailColumnOffset + 2].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(93828));
            cells[maxDepth + DetailColumnOffset + 3].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(93660));
            cells[maxDepth + DetailColumnOffset + 4].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(93685));
            cells[maxDepth + DetailColumnOffset + 5].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(93894));
            cells[maxDepth + DetailColumnOffset + 6].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(93651));
            cells[maxDepth + DetailColumnOffset + 7].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(5162));
            cells[maxDepth + DetailColumnOffset + 8].Value = activityDescription.GetPropertyDescription(StringTable.GetResourceString(14444));
            excel.WriteTableRow(cells);
        }

        public void ExportToExcel(BowTieCaseFile caseFile, string caseFileName)
        {
            // A null title becomes empty, while a null case file returns before any document is
            // opened, so no file is saved or shown.
            if (caseFileName == null) caseFileName = "";

            if (caseFile == null) return;
            // Get TypeDescription, which contains the custom labels for the Excel column headers.
            caseFile.GetTypeDescriptionObject(typeof(BowTieControl));
            TypeDescription activityDescription = caseFile.GetTypeDescriptionObject(typeof(Activity));

            // Set settings for the good old XL helper
            XLHelper excel = new XLHelper();
            string fileName = GenerateOutputFileName() + excel.FileExtension;
            string subTitle = caseFile.ToTerm(ReportStrings.RptActivitiesLinkedToControlsHierarchicalList_SubTitle);
            excel.CaseFileName = caseFileName;
            excel.SubTitle = subTitle;
            excel.SetFontBaseProperties(8);

            // Open (new) document, fully formatted & ready to use.
            excel.OpenDocument(true);

            #region Initialize table headers

            string[] columnNames = new string[0];
            int maxDepth = 0;
            int startColumn;

            // If there are no management systems, or none has nested activities, maxDepth stays 0
            // and rows start directly at the detail layout.
            foreach (ManagementSystem managementSystem in caseFile.ManagementSystemContainer.ManagementSystems)
            {
                int depth = GetMaxDepth(managementSystem.Activities, childActivity => childActivity.Activities);
                if (depth > maxDepth) maxDepth = depth;
            }

            WriteTableHeader(caseFile, excel, maxDepth);

            excel.Write(subTitle);
            excel.NewLine();

            #endregion Initialize table headers

            // Settings for Excel output
            excel.UseCellWidthPercentages = true;
            excel.UseCellTextWrapping = false;

            #region Write actual report content

            foreach (ManagementSystem managementSystem in caseFile.ManagementSystemContainer.ManagementSystems)
            {
                foreach (Activity activity in managementSystem.Activities)
                    WriteActivity(excel, caseFile, activity, 0, maxDepth);
            }

            #endregion Write actual report content

            // Close the open groups.
            excel.ClearGroupingStack();

            // Only the columns from the first detail column onward are auto-fitted, so the indent
            // and gap columns keep the widths that WriteActivity set.
            startColumn = maxDepth + DetailColumnOffset;

            for (int i = startColumn; i < maxDepth + DetailColumnCount + DetailColumnOffset; i++)
            {
                excel.Workbook.ActiveWorksheet.Cells[0, i].EntireColumn.AutoFit(); // Format column widths;
            }

            #region Save and show report

            excel.SaveDocument(fileName);
            BowTieReportSectionBase.FinishReport(fileName);

            #endregion Save and show report
        }

        /// <summary>
        /// Writes one row per activity whose subtree holds a control link, placing its text in the
        /// cell at index level. It then recurses into all children at level + 1. The recursion and
        /// grouping run even when the activity's own row is skipped, but the children write rows
        /// only if they qualify themselves.
        /// </summary>
        private void WriteActivity(XLHelper excel, BowTieCaseFile caseFile, Activity activity, int level, int maxDepth)
        {
            // True when this activity or any descendant has a qualifying back link. The loop below
            // applies the same test to this activity alone.
            bool hasLink = HasLinkedControlInTree(activity);

            foreach (BackLink backLink in activity.BackLinks)
            {
                if (backLink.Parent.GetType() == typeof(BowTieControl) && !backLink.IsOnClipboard)
                {
                    hasLink = true;
                    break;
                }
            }

            if (hasLink)
            {
                Cell[] cells = excel.GetNewCells(maxDepth + DetailColumnCount + DetailColumnOffset);
                // Cells before the activity's own level are narrow indent cells at 2 percent.
                // Every cell from the level onward is 15 percent.
                for (int i = 0; i < level; i++) { cells[i].WidthPerc = 2; }
                for (int i = level; i < maxDepth + DetailColumnCount + DetailColumnOffset; i++) { cells[i].WidthPerc = 15; }
                Cell.SetBorders(cells, true);
                // A top-level activity uses the header font so each tree root stands out, while
                // nested activities use the normal font.
                if (level > 0) { cells[level].Font = excel.FontNormal; }
                else { cells[level].Font = excel.FontTableColumnHeader; }
                Color textColor = Color.DarkBlue;
                // Dark blue marks an activity that is linked itself. Black marks one that appears
                // only because a descendant is linked.
                if (!IsLinkedToControl(activity)) textColor = Color.Black;
                cells[level].ForegroundColor = textColor;
                cells[level].Value = activity.Text;

                for (int i = maxDepth; i < maxDepth + DetailColumnCount; i++)
                {
                    cells[i].ForegroundColor = textColor;
                }

                // Lookup values flagged as null are written as empty strings instead of reading
                // their Text.
                cells[maxDepth + DetailColumnOffset].Value = activity.Category.IsNullValue ? "" : activity.Category.Text;
                cells[maxDepth + DetailColumnOffset + 1].Value = activity.Frequency.IsNullValue ? "" : activity.Frequency.Text;
                cells[maxDepth + DetailColumnOffset + 2].Value = activity.Responsible.IsNullValue ? "" : activity.Responsible.Text;
                cells[maxDepth + DetailColumnOffset + 3].Value = activity.Verification;
                // The boolean sign-off flag is shown as the report's localized Yes/No strings.
                cells[maxDepth + DetailColumnOffset + 4].Value = activity.SignOffBuildComplete ? ReportStrings.Report_Yes : ReportStrings.Report_No;
                cells[maxDepth + DetailColumnOffset + 5].Value = activity.SignOffAuthorized.IsNullValue ? "" : activity.SignOffAuthorized.Text;
                cells[maxDepth + DetailColumnOffset + 6].Value = activity.Code;
                cells[maxDepth + DetailColumnOffset + 7].Value = activity.Name;
                cells[maxDepth + DetailColumnOffset + 8].Value = activity.Description;

                // A blank line goes before each root activity of a management system, separating
                // the trees visually.
                if (activity.Parent is ManagementSystem) excel.NewLine();
                excel.WriteTableRow(cells);
            }

            // Opened for every activity, whether or not its row was written, and closed after all
            // children are processed. Groups therefore nest in the same shape as the activity
            // tree.
            excel.BeginGroup();

            foreach (Activity child in activity.Activities)
            {
                Activity childActivity = child;
                WriteActivity(excel, caseFile, childActivity, level + 1, maxDepth);
            }

            excel.EndGroup(true);
        }

        /// <summary>
        /// A depth-first search that returns as soon as any activity in the subtree is linked. A
        /// leaf activity with no qualifying back link returns false.
        /// </summary>
        private bool HasLinkedControlInTree(Activity activity)
        {
            if (IsLinkedToControl(activity)) return true;
            else
            {
                foreach (Activity child in activity.Activities)
                {
                    if (HasLinkedControlInTree(child))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only back links whose parent's runtime type is exactly BowTieControl count, so
        /// subclasses do not match. Back links on the clipboard are ignored.
        /// </summary>
        private bool IsLinkedToControl(Activity activity)
        {
            bool hasLink = false;
            foreach (BackLink backLink in activity.BackLinks)
            {
                if (backLink.Parent.GetType() == typeof(BowTieControl) && !backLink.IsOnClipboard)
                {
                    hasLink = true;
                    break;
                }
            }
            return hasLink;
        }
        #endregion Primary method for report

    }
}
