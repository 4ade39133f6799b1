/*
 * Builds a Word report that lists each job title, the activities that point to it, and under each
 * activity the hazards and controls linked to that activity. GenerateReport passes the case
 * context, its title and SelectedJobTitle into GenerateDocument. GenerateDocument picks the job
 * titles, sets up one DocxHelper and walks a fixed nesting: job title, then activity, then hazard,
 * then control row. Every writer method appends to that same DocxHelper, so the document's content
 * follows call order exactly. The file is saved and passed to FinishReport only after all sections
 * are written.
 */
using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using Ralnono.Reporting;
using Ralnono.OpenXml.Docx;

namespace ActionEnumeration
{
    public sealed class ResponsibleActivitiesOverviewReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Chains to the case-file constructor with an empty case file from the base class, so even
        /// this parameterless path sets up the base with a case file.
        /// </summary>
        private ResponsibleActivitiesOverviewReport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }

        public ResponsibleActivitiesOverviewReport(BowTieCaseFile caseFile)
            : base(caseFile)
        {
        }

        private void OnGenerate()
        {
            GenerateReport();
        }

        public override string Title => ReportStrings.RptActivitiesResponsibleOverview_Title;

        public override string Category => StringTable.GetResourceString(184316);

        public override string Description => "";

        /// <summary>
        /// A new one-element array is built on every read; only the BowTieXP license is required.
        /// </summary>
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses => new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP };

        public override string ReportName => StringTable.GetResourceString(410937);

        public override void GenerateReport()
        {
            // When no job title is selected, every job title in the case file is reported.
            GenerateDocument(CaseContext, CaseFileTitle, SelectedJobTitle);
        }

        #region [Public Properties] 

        /// <summary>
        /// A plain backing field with no validation. It is read only when GenerateReport runs, so a
        /// change affects the next generation only.
        /// </summary>
        private JobTitle selectedJobTitle = null;
        public JobTitle SelectedJobTitle
        {
            get => selectedJobTitle;
            set => selectedJobTitle = value;
        }

        #endregion

        #region [IHasTreeViewFilterTopLevelCriteria implementation]

        /// <summary>
        /// Builds a new criteria object on every read. It requires both ManagementSystemContainer
        /// and JobTitleContainer at the tree-view filter's top level.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                return new TreeViewFilterTopLevelCrit { Required = new Type[] { typeof(ManagementSystemContainer), typeof(JobTitleContainer) } };
            }
        }

        #endregion
        
        private void GenerateDocument(BowTieCaseFile caseFile, string caseFileTitle, JobTitle onlyJobTitle)
        {
            // A null case file ends generation silently, so no file is saved and FinishReport is
            // not called.
            if (caseFile == null) { return; }

            caseFile.GetTypeDescriptionObject(typeof(Activity));
            caseFile.GetTypeDescriptionObject(typeof(Hazard));
            caseFile.GetTypeDescriptionObject(typeof(Threat));
            caseFile.GetTypeDescriptionObject(typeof(Consequence));
            caseFile.GetTypeDescriptionObject(typeof(BowTieControl));

            List<JobTitle> jobTitlesToReport = new List<JobTitle>();

            if (onlyJobTitle == null)
            {
                foreach (JobTitle candidate in caseFile.GetAllEntitiesForBinding(typeof(JobTitle)))
                {
                    // Null-value job title entities are left out of the full listing.
                    if (candidate.IsNullValue) { continue; }
                    jobTitlesToReport.Add(candidate);
                }
                // ... sort it ...
                JobTitleComparer comparer = new JobTitleComparer();
                jobTitlesToReport.Sort(comparer);
            }
            else
            {
                // A job title given explicitly is reported on its own, with no null-value check
                // and no sorting.
                jobTitlesToReport.Add(onlyJobTitle);
            }

            DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
            // The extension comes from the DocxHelper instance, so the file name always matches
            // the format that helper writes.
            string fileName = GenerateOutputFileName() + docx.FileExtension;

            docx.CaseFileName = caseFileTitle;
            docx.SubTitle = caseFile.ToTerm(ReportStrings.RptActivitiesResponsibleOverview_Title);
            docx.SetFontBaseProperties(9);
            
            DocxHelperFactory.InitializeDocument(docx, true);

            caseFile.ToTerm(ReportStrings.RptActivitiesResponsibleOverview_SubTitle);

            // The first job title starts on the current page and each later one starts after a
            // page break. For example, three job titles give two breaks and no trailing empty
            // page.
            bool isFirstPage = true;
            foreach (JobTitle current in jobTitlesToReport)
            {
                if (isFirstPage) isFirstPage = false; else docx.NewPage();
                WriteJobTitleSection(caseFile, docx, current);
            }

            // The same file name is used for saving and for FinishReport.
            docx.SaveDocument(fileName);

            FinishReport(fileName);
        }


        private void WriteJobTitleSection(BowTieCaseFile caseFile, DocxHelper docx, JobTitle jobTitle)
        {
            string description = jobTitle.Description;
            string code = jobTitle.Code;
            // The code is wrapped between two resource strings only when it is not empty. For
            // example, description "Operator" with code "" gives the heading "Operator" alone.
            if (code != "") code = StringTable.GetResourceString(9878) + code + StringTable.GetResourceString(9883);

            docx.SetFont(docx.FontHeader1);
            docx.Write(description + code);
            docx.NewLine();

            List<Activity> filteredActivities = new List<Activity>();

            // A back-link counts only when its owner's exact runtime type is Activity and its
            // property name matches the resource string. Because GetType is compared directly,
            // subclasses of Activity are not matched.
            foreach (PropertyBackLink backLink in jobTitle.PropertyBackLinks)
            {
                if (backLink.PropertyOwner.GetType() == typeof(Activity) && backLink.PropertyName == StringTable.GetResourceString(93828))
                {
                    filteredActivities.Add((Activity)backLink.PropertyOwner);
                }
            }
            if (filteredActivities.Count == 0)
            {
                docx.NewLine();
                docx.SetFont(docx.FontNormalItalic);
                docx.Write(caseFile.ToTerm(ReportStrings.RptActivitiesResponsibleOverview_NoAssociatedActivities));
                docx.NewLine();
            }
            else
            {
                // Activities are ordered by Activity's own default comparison, not by
                // JobTitleComparer.
                filteredActivities.Sort();

                foreach (Activity activity in filteredActivities)
                {
                    WriteActivitySection(caseFile, docx, activity);
                }
            }

        }


        private void WriteActivitySection(BowTieCaseFile caseFile, DocxHelper docx, Activity activity)
        {
            caseFile.GetTypeDescriptionObject(typeof(Activity));

            docx.NewLine();
            docx.SetFont(docx.FontHeader2);
            // Trim strips whitespace from both ends of the combined code, separator and name. It
            // is applied after the resource term, so the term itself is not trimmed.
            docx.Write(caseFile.ToTerm(StringTable.GetResourceString(410996)) + (activity.Code + StringTable.GetResourceString(3451) + activity.Name).Trim());
            if (!string.IsNullOrEmpty(activity.Description))
            {
                docx.NewLine();
                docx.SetFont(docx.FontNormal);
                docx.Write(activity.Description);
            }

            List<Hazard> filteredHazards = new List<Hazard>();
            Dictionary<Hazard, List<BowTieControl>> dHazardToControls = new Dictionary<Hazard, List<BowTieControl>>();
            List<BowTieControl> large;

            // Back-links on the clipboard are skipped, and only parents whose exact type is
            // BowTieControl are used. filteredHazards keeps hazards in first-seen order, while the
            // dictionary collects each hazard's controls in back-link order. For example, C1 on
            // H1, C2 on H2 and C3 on H1 give [H1, H2] with H1 mapped to [C1, C3] and H2 mapped to
            // [C2].
            foreach (BackLink inside_forEach1 in activity.BackLinks)
            {
                if (!inside_forEach1.IsOnClipboard)
                {
                    if (inside_forEach1.Parent.GetType() == typeof(BowTieControl))
                    {
                        BowTieControl control = (BowTieControl)inside_forEach1.Parent;
                        Hazard hazard = control.Hazard;
                        if (filteredHazards.Contains(hazard) == false)
                        {
                            filteredHazards.Add(hazard);
                            large = new List<BowTieControl>();
                            dHazardToControls.Add(hazard, large);
                        }
                        else
                        {
                            large = dHazardToControls[hazard];
                        }
                        large.Add(control);
                    }
                }
            }
            if (filteredHazards.Count == 0)
            {
                docx.NewLine();
                docx.SetFont(docx.FontNormalItalic);
                docx.Write(caseFile.ToTerm(ReportStrings.RptActivitiesResponsibleOverview_NoAssociatedHazards));
            }
            else
            {
                // Only the hazard order is sorted; controls under each hazard stay in back-link
                // order.
                filteredHazards.Sort();

                foreach (Hazard hazard in filteredHazards)
                {

                    WriteHazardSection(caseFile, docx, hazard, dHazardToControls[hazard]);
                }
            }

            // Ends every activity section with a blank line, whether or not any hazards were
            // found.
            docx.NewLine();
        }

        private void WriteHazardSection(BowTieCaseFile caseFile, DocxHelper docx, Hazard hazard, List<BowTieControl> controls)
        {
            // Widths 10 and 90 give a right-aligned italic label taken from the hazard type's
            // active description, followed by the bold hazard text.
            int[] columnWidths = new int[2] { 10, 90 };
            TypeDescription td_hazard = caseFile.GetTypeDescriptionObject(typeof(Hazard));

            string groupText = "";
            // A group suffix is added only when the hazard's direct parent is exactly a
            // BowTieGroup; otherwise groupText stays empty.
            if (hazard.Parent != null && hazard.Parent.GetType() == typeof(BowTieGroup))
            {
                groupText = StringTable.GetResourceString(291003) + ((BowTieGroup)hazard.Parent).Name + StringTable.GetResourceString(9883);
            }

            Cell[] cells = docx.GetNewCells(columnWidths);
            cells[0].Font = docx.FontNormalItalic;
            cells[0].VerticalAlign = VerticalAlignment.Middle;
            cells[0].Value = td_hazard.ActiveDescription + StringTable.GetResourceString(35671);
            cells[0].HorizontalAlign = HorizontalAlignment.Right;
            cells[1].Font = docx.FontNormalBold;
            cells[1].Value = hazard.Code + StringTable.GetResourceString(3451) + hazard.Name + StringTable.GetResourceString(33685) + hazard.TopEvent + StringTable.GetResourceString(3451) + groupText;
            docx.WriteTableRow(cells);

            
            foreach (BowTieControl control in controls)
            {
                WriteControlRow(caseFile, docx, control);
            }
        }
        
        private void WriteControlRow(BowTieCaseFile caseFile, DocxHelper docx, BowTieControl control)
        {
            // The first of the three columns is left without a value, so the control label and
            // text sit one column in from the hazard row.
            int[] columnWidths = new int[3] { 10, 10, 80 };
            TypeDescription td_consequence = caseFile.GetTypeDescriptionObject(typeof(Consequence));
            TypeDescription td_threat = caseFile.GetTypeDescriptionObject(typeof(Threat));
            TypeDescription td_control = caseFile.GetTypeDescriptionObject(typeof(BowTieControl));

            Cell[] cells = docx.GetNewCells(columnWidths);
            cells[1].Font = docx.FontNormalItalic;
            cells[1].Value = td_control.ActiveDescription + StringTable.GetResourceString(35671);
            cells[1].HorizontalAlign = HorizontalAlignment.Right;

            // The text is built in a fixed order: control text, then the BRF code if it is not a
            // null value, then the accountable party if set, then the threat or consequence it
            // sits under.
            string text = control.Text;
            if (!control.BrfCode.IsNullValue)
            {
                text += StringTable.GetResourceString(9878) + control.BrfCode.Code + StringTable.GetResourceString(9883);
            }

            // The accountable label uses the control type's property description for the property
            // named by the resource string, so it follows the case file's own terminology.
            if (!control.Accountable.IsNullValue) text += StringTable.GetResourceString(6152) + td_control.GetPropertyDescription(StringTable.GetResourceString(185671)) + StringTable.GetResourceString(35671) + control.Accountable.Description;
            Entity parent = GetThreatOrConsequence(control);
            string parentText = "";
            if (parent != null && parent.GetType() == typeof(Threat))
            {
                parentText = StringTable.GetResourceString(5159) + td_threat.ActiveDescription + StringTable.GetResourceString(35671) + ((Threat)parent).Name;
            }
            else if (parent != null && parent.GetType() == typeof(Consequence))
            {
                parentText = StringTable.GetResourceString(5159) + td_consequence.ActiveDescription + StringTable.GetResourceString(35671) + ((Consequence)parent).Name;
            }
            text += parentText;
            cells[2].Value = text;
            docx.WriteTableRow(cells);
        }

        /// <summary>
        /// Walks up the Parent chain until an ancestor whose exact type is Consequence or Threat is
        /// found. It returns null for a null control or when the root is reached first, in which
        /// case WriteControlRow adds no parent text.
        /// </summary>
        private Entity GetThreatOrConsequence(BowTieControl control)
        {
            if (control == null) return null;
            Entity parent = control.Parent;
            while (parent != null && parent.GetType() != typeof(Consequence) && parent.GetType() != typeof(Threat))
            {
                parent = parent.Parent;
            }
            return parent;
        }
    }
}
