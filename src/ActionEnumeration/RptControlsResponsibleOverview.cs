/*
 * Builds a Word report that groups bow-tie controls under the job title accountable for them. The
 * outer LoadObject collects the job titles, sorts them, creates the document, runs the per-title
 * LoadObject for each, then saves and finishes the file. For each title that has at least one
 * accountable control, a heading is written and every hazard's threats and consequences are walked
 * through LoadThreat. LoadThreat recurses into escalation-factor controls and hands each matching
 * control to LoadControl and LoadActivities. Three boolean fields carry state across these calls
 * and decide page breaks and when a hazard heading appears. SelectedHazard limits the scan to one
 * hazard; when it is null, every hazard in every group is scanned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{

    /// <summary>
    /// Report section listing each job title's accountable controls, grouped by hazard, with the
    /// control's properties and activities; also supplies a tree-view filter criterion.
    /// </summary>
    public class ResponsibleOverviewReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Delegates to the case-file constructor with an empty case file from the base class, so
        /// InList is set on this path too.
        /// </summary>
        private ResponsibleOverviewReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }
        public ResponsibleOverviewReport(BowTieCaseFile caseFile) : base(caseFile)
        {
            InList = true;
        }
        void AssignStateVariables()
        {
            GenerateReport();
        }

        public override string Title
        {
            get { return ReportStrings.RptControlsResponsibleOverview_Title; }
        }
        public override string Category
        {
            get { return "rprtcntrlsowvrview"; }
        }

        public override string Description
        {
            get { return ReportStrings.RptControlsResponsibleOverview_Description; }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP };
            }
        }

        public override string ReportName
        {
            get { return StringTable.GetResourceString(411509); }
        }

        Hazard _Hazard = null;
        /// <summary>
        /// Null (the default) means all hazards in all bow-tie groups are scanned; a hazard limits
        /// both the control filter and the hazard list to that hazard.
        /// </summary>
        public Hazard SelectedHazard { get { return _Hazard; } set { _Hazard = value; } }

        #region To Make Operational

        public override void GenerateReport()
        {
            // CaseContext supplies the case file and CaseFileTitle becomes the document's
            // case-file name.
            LoadObject(CaseContext, CaseFileTitle, _Hazard);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // A fresh criteria object is built on every read, so callers can change it without
                // affecting later reads.
                TreeViewFilterTopLevelCrit tvwCrit = new TreeViewFilterTopLevelCrit();
                tvwCrit.Required = new Type[] { typeof(BowTieGroupContainer), typeof(JobTitleContainer) };
                return tvwCrit;
            }
        }

        #endregion // To Make Operational


        #region Entity List Report

        void LoadObject(BowTieCaseFile bowTieCaseFile, string ReportTitle, Hazard hazard)
        {
            #region if (bowTieCaseFile == null) return;
            // With no case file, no document is created and FinishReport is not called.
            if (bowTieCaseFile == null) return;
            #endregion // if (bowTieCaseFile == null) return;

            #region Initialize Locals

            #region // TypeDescriptions
            bowTieCaseFile.GetTypeDescriptionObject(typeof(Activity));
            bowTieCaseFile.GetTypeDescriptionObject(typeof(Hazard));
            bowTieCaseFile.GetTypeDescriptionObject(typeof(BowTieControl));

            #endregion // TypeDescriptions

            // sort list of JobTitle
            List<JobTitle> lstJobTitle = new List<JobTitle>();
            foreach (JobTitle jobTitle in bowTieCaseFile.GetAllEntitiesForBinding(typeof(JobTitle)))
            {
                // The null-value job title is skipped here and appended after sorting, so controls
                // with no accountable party always form the last section, whatever order the
                // comparer gives.
                if (jobTitle.IsNullValue) continue;
                lstJobTitle.Add(jobTitle);
            }
            JobTitleComparer jobTitleComparer = new JobTitleComparer();
            lstJobTitle.Sort(jobTitleComparer);
            lstJobTitle.Add((JobTitle)bowTieCaseFile.GetNullValueForType(typeof(JobTitle)));

            #endregion // Initialize Locals

            DocxHelper dxHlpr = DocxHelperFactory.CreateDocxHelper();
            // The output path is the base-generated file name plus the helper's extension, e.g. a
            // ".docx"-style suffix from DocxHelper.
            string FullName = BowTieReportSectionBase.GenerateOutputFileName() + dxHlpr.FileExtension;

            dxHlpr.CaseFileName = ReportTitle;
            dxHlpr.SubTitle = bowTieCaseFile.ToTerm(Title);
            dxHlpr.SetFontBaseProperties(9f);
            // Title, subtitle and base font are set before InitializeDocument so the document is
            // created with them.
            DocxHelperFactory.InitializeDocument(dxHlpr, false);

            #region foreach (JobTitle jobTitle in lstJobTitle)
            foreach (JobTitle jobTitle in lstJobTitle)
            {
                LoadObject(bowTieCaseFile, dxHlpr, jobTitle, hazard);
            }
            #endregion // foreach (JobTitle jobTitle in lstJobTitle)

            // Saves before FinishReport, which receives the same path.
            dxHlpr.SaveDocument(FullName);
            BowTieReportSectionBase.FinishReport(FullName);

        }
        /// <summary>
        /// Set once when the object is built: the first job title section that gets written opens
        /// with a line break, and every later one opens with a page break.
        /// </summary>
        bool bFirstJobTitle = true;
        /// <summary>
        /// Reset to false per job title; the first hazard heading under a title gets a line break
        /// and sets it true, so later hazard headings under that title start a new page.
        /// </summary>
        bool bFirstControl = false;
        /// <summary>
        /// Reset to true per hazard; the first matching control in that hazard clears it and
        /// triggers the hazard heading.
        /// </summary>
        bool bFirstValAccThreat = false;
        void LoadObject(BowTieCaseFile bowTieCaseFile, DocxHelper dxHlpr, JobTitle jobTitle, Hazard hazard)
        {
            #region Get list of controls with jobtitle as accoutable
            IEnumerable<BowTieControl> entBowTieCtrls;
            // Selects the pool of controls: the whole group container when no hazard is chosen,
            // otherwise only controls contained in that hazard.
            if (hazard == null) entBowTieCtrls = bowTieCaseFile.BowTieGroupContainer.GetAllContainedOfType<BowTieControl>();
            else entBowTieCtrls = hazard.GetAllContainedOfType<BowTieControl>();
            // filter based upon jobtitle ptr
            List<BowTieControl> lstBowTieCtrlFiltered = entBowTieCtrls.Where(c1 => c1.Accountable == jobTitle).ToList();

            // A title with no accountable controls returns before any output, so it gets no
            // heading and no page break.
            if (lstBowTieCtrlFiltered.Count() == 0) return;
            #endregion //Get list of controls with jobtitle as accoutable

            #region Load Main Header
            bowTieCaseFile.GetTypeDescriptionObject(typeof(JobTitle));
            bowTieCaseFile.GetTypeDescriptionObject(typeof(BowTieControl));
            string strResponsibleCaption = jobTitle.Description;
            string strCode = jobTitle.Code;
            // Appends a bracketed code when one exists, e.g. description "Operator" with code "OP"
            // becomes "Operator [OP]"; an empty code leaves the description alone.
            if (strCode != "") strCode = " [" + strCode + "]";

            if (bFirstJobTitle)
            {
                bFirstJobTitle = false;
                dxHlpr.NewLine();
            }
            else dxHlpr.NewPage();

            // Resets so this title's first hazard heading uses a line break rather than a page
            // break.
            bFirstControl = false;
            dxHlpr.SetFont(dxHlpr.FontHeader1);
            dxHlpr.Write(strResponsibleCaption + strCode);
            #endregion // Load Main Header

            #region Build List of Hazards of Interest
            EntityList<Hazard> entHazards = new EntityList<Hazard>();
            if (hazard != null)
            {
                entHazards.Add(hazard);
            }
            else
            {
                foreach (BowTieGroup grp in bowTieCaseFile.BowTieGroupContainer.BowTieGroups)
                {
                    foreach (Hazard haz in grp.Hazards)
                    {
                        entHazards.Add(haz);
                    }
                }
            }
            #endregion // Build List of Hazards of Interest

            #region Scan Hazards and their associated threats/consequences for intersting controls
            foreach (Hazard haz1 in entHazards)
            {
                // Lets the heading for this hazard be written once, just before its first matching
                // control.
                bFirstValAccThreat = true;

                #region foreach (Threat threat in haz1.Threats)
                foreach (Threat threat in haz1.Threats)
                {
                    // The match count returned by LoadThreat is not used here; output is written
                    // as a side effect.
                    LoadThreat(bowTieCaseFile, dxHlpr, threat.BowTieControls, jobTitle);
                }
                #endregion // foreach (Threat threat in haz1.Threats)
                #region foreach (Consequence consequence in haz1.Consequences)
                foreach (Consequence consequence in haz1.Consequences)
                {
                    LoadThreat(bowTieCaseFile, dxHlpr, consequence.BowTieControls, jobTitle);
                }
                #endregion // foreach (Consequence consequence in haz1.Consequences)

            }

            #endregion // Scan Hazards and their associated threats/consequences for intersting controls
        }

        /// <summary>
        /// Writes the hazard heading (page or line break chosen by bFirstControl), then two blank
        /// lines and an italic sentence naming the job title as the responsible party.
        /// </summary>
        void LoadBowTieCtrlHazardAccountableHeader(BowTieCaseFile bowTieCaseFile, DocxHelper dxHlpr, JobTitle jobTitle, Hazard hazard)
        {
            #region Initialize Locals

            #region // TypeDescriptions
            bowTieCaseFile.GetTypeDescriptionObject(typeof(Hazard));
            bowTieCaseFile.GetTypeDescriptionObject(typeof(JobTitle));
            #endregion  // TypeDescriptions


            #endregion // Initialize Locals

            #region Load Main Header
            if (bFirstControl)
            {
                dxHlpr.NewPage();
            }
            else
            {
                dxHlpr.NewLine();
                bFirstControl = true;
            }
            dxHlpr.NewLine();
            dxHlpr.SetFont(dxHlpr.FontHeader2);
            dxHlpr.Write(hazard.Text);
            #endregion // Load Main Header

            #region //Load Instructions
            dxHlpr.NewLine();
            dxHlpr.NewLine();
            dxHlpr.SetFont(dxHlpr.FontNormalItalic);
            dxHlpr.Write(bowTieCaseFile.ToTerm(
                string.Format(ReportStrings.RptControlsResponsibleOverview_0IsTheResponsiblePartyOfTheFollowingControls, jobTitle.Description)));

            #endregion //Load Instructions

        }
        /// <summary>
        /// Writes every control in the list accountable to the job title and recurses into each
        /// control's escalation factors; returns the number matched, nested ones included. Example:
        /// two controls where only the first matches, and one of its escalation factors holds one
        /// matching control, returns 2.
        /// </summary>
        int LoadThreat(BowTieCaseFile bowTieCaseFile, DocxHelper dxHlpr, EntityList<BowTieControl> entBowTieCtrls, JobTitle jobTitle)
        {
            int cnt = 0;

            #region foreach BowTieCtrl
            foreach (BowTieControl bowTieCtrl in entBowTieCtrls)
            {
                if (bowTieCtrl.Accountable == jobTitle)
                {
                    cnt++;

                    // Passes the matched control's own Hazard to the heading, so the text comes
                    // from the control rather than from the hazard loop variable.
                    if (bFirstValAccThreat)
                    {
                        bFirstValAccThreat = false;
                        LoadBowTieCtrlHazardAccountableHeader(bowTieCaseFile, dxHlpr, jobTitle, bowTieCtrl.Hazard);
                    }

                    LoadControl(bowTieCaseFile, dxHlpr, bowTieCtrl, jobTitle);
                }

                #region foreach escalatin factors
                // Escalation factors are scanned for every control, matching or not, and run after
                // the parent control is written, so nested controls follow their parent.
                foreach (EscalationFactor evFctr in bowTieCtrl.EscalationFactors)
                {
                    cnt += LoadThreat(bowTieCaseFile, dxHlpr, evFctr.BowTieControls, jobTitle);
                }
                #endregion // foreach escalation factors
            }
            #endregion // foreach BowTieCtrl

            return cnt;

        }

        /// <summary>
        /// Writes one control: a heading with its text, a one-cell row of back-link entity texts
        /// wrapped in resource string 5159 on both sides, an optional description row, five
        /// label/value rows, then its activities.
        /// </summary>
        void LoadControl(BowTieCaseFile bowTieCaseFile, DocxHelper dxHlpr, BowTieControl bowTieCtrl, JobTitle jobTitle)
        {
            dxHlpr.NewLine();
            TypeDescription tdBowTieCtrl = bowTieCaseFile.GetTypeDescriptionObject(typeof(BowTieControl));
            Cell[] row = null;
            dxHlpr.SetFont(dxHlpr.FontHeader3);
            dxHlpr.Write(bowTieCtrl.Text);

            row = dxHlpr.GetNewCells(100);
            Cell.SetFont(row, dxHlpr.FontNormal);
            Cell.SetBorders(row, true);
            row[0].Value =
                StringTable.GetResourceString(5159) +
                ConcatenatedTextsWithTokens(GetBackLinkEntities(bowTieCtrl), true, true, "")
                + StringTable.GetResourceString(5159);

            dxHlpr.WriteTableRow(row);

            // An empty description produces no row at all.
            if (bowTieCtrl.Description != "")
            {
                // Write Control Description
                row = dxHlpr.GetNewCells(100);
                Cell.SetFont(row, dxHlpr.FontNormal);
                row[0].Value = bowTieCtrl.Description + StringTable.GetResourceString(203);
                Cell.SetBorders(row, true);
                dxHlpr.WriteTableRow(row);
            }
            // Write Control Attribute
            row = dxHlpr.GetNewCells(15, 85);
            Cell.SetBorders(row, true);
            row[0].Font = dxHlpr.FontNormalItalic;
            row[1].Font = dxHlpr.FontNormal;
            // Labels come from the control type description, keyed by resource strings, with
            // resource string 83244 appended; null-value references print as an empty value cell.
            row[0].Value = tdBowTieCtrl.GetPropertyDescription(StringTable.GetResourceString(21987)) + StringTable.GetResourceString(83244);
            string str;
            if (!bowTieCtrl.Type.IsNullValue) str = bowTieCtrl.Type.Text;
            else str = "";
            row[1].Value = str;
            dxHlpr.WriteTableRow(row);

            row[0].Value = tdBowTieCtrl.GetPropertyDescription(StringTable.GetResourceString(322612)) + StringTable.GetResourceString(83244);
            row[1].Value = bowTieCtrl.Effectiveness.IsNullValue ? "" : bowTieCtrl.Effectiveness.Text;
            dxHlpr.WriteTableRow(row);

            row[0].Value = tdBowTieCtrl.GetPropertyDescription(StringTable.GetResourceString(329381)) + StringTable.GetResourceString(83244);
            row[1].Value = bowTieCtrl.Criticality.IsNullValue ? "" : bowTieCtrl.Criticality.Text;
            dxHlpr.WriteTableRow(row);

            row[0].Value = tdBowTieCtrl.GetPropertyDescription(StringTable.GetResourceString(329366)) + StringTable.GetResourceString(83244);
            row[1].Value = bowTieCtrl.BrfCode.IsNullValue ? "" : bowTieCtrl.BrfCode.Text;
            dxHlpr.WriteTableRow(row);

            row[0].Value = tdBowTieCtrl.GetPropertyDescription(StringTable.GetResourceString(185671)) + StringTable.GetResourceString(83244);
            row[1].Value = bowTieCtrl.Accountable.IsNullValue ? "" : bowTieCtrl.Accountable.Text;
            dxHlpr.WriteTableRow(row);

            LoadActivities(bowTieCaseFile, dxHlpr, bowTieCtrl);

            dxHlpr.NewLine();
        }


        /// <summary>
        /// With activities, writes an italic header row (middle and right column titles) followed
        /// by one row per activity; without any, writes a single italic message row instead.
        /// </summary>
        void LoadActivities(BowTieCaseFile bowTieCaseFile, DocxHelper dxHlpr, BowTieControl bowTieCtrl)
        {
            TypeDescription tdCtrl = bowTieCaseFile.GetTypeDescriptionObject(typeof(BowTieControl));
            TypeDescription tdAct = bowTieCaseFile.GetTypeDescriptionObject(typeof(Activity));
            if (bowTieCtrl.Activities.Count > 0)
            {
                // Three cells with widths 15, 55 and 30; the first column stays empty in every
                // row.
                Cell[] row = dxHlpr.GetNewCells(15, 55, 30);
                Cell.SetFont(row, dxHlpr.FontNormalItalic);
                Cell.SetBorders(row, true);

                row[1].Value =
                    string.Format(StringTable.GetResourceString(184588), tdCtrl.ActiveDescription, tdAct.ActivePluralDescription);
                row[2].Value = tdAct.GetPropertyDescription(StringTable.GetResourceString(93828));
                dxHlpr.WriteTableRow(row);

                // The font is changed on the same cells after the header row is written, so
                // activity rows use the table-data font.
                Cell.SetFont(row, dxHlpr.FontTableColumnData);
                foreach (Activity act in bowTieCtrl.Activities)
                {
                    // Cleared on each pass so the first column stays blank for every activity row.
                    row[0].Value = null;
                    row[1].Value = act.Text;
                    row[2].Value = act.Responsible.Description;
                    dxHlpr.WriteTableRow(row);
                }
            }
            else
            {
                Cell[] row2 = dxHlpr.GetNewCells(15, 85);
                Cell.SetBorders(row2, true);
                row2[1].Font = dxHlpr.FontNormalItalic;
                row2[1].Value = bowTieCaseFile.ToTerm(ReportStrings.RptControlsResponsibleOverview_NoAssociatedControlsOrActivities) + StringTable.GetResourceString(5159);
                dxHlpr.WriteTableRow(row2);
            }
        }
        #endregion // Entity List Report


    }


    /// <summary>
    /// Differs from the base report only in Title; the hazard scope still comes from the inherited
    /// SelectedHazard.
    /// </summary>
    public sealed class ResponsibleOverviewSpecificHazardReport : ResponsibleOverviewReport
    {
        public ResponsibleOverviewSpecificHazardReport(BowTieCaseFile caseFile) : base(caseFile)
        {
        }
        public override string Title
        {
            get { return ReportStrings.RptControlsResponsibleOverviewSpecificHaz_Title; }
        }
    }


}
