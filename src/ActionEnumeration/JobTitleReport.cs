/*
 * Builds a .docx report that gives each job title in a case file its own section listing the
 * hazards, controls, activities, systems, document links and actions tied to it. ExportReport
 * first settles the list of job titles: either the one supplied through JobTitles or every
 * non-null job title in the case file. It then walks the whole case file once, filling a fresh
 * ReportLookups with entries keyed by job title. Only after that does it write one section per job
 * title from those lookups. Every collector keeps an entry only when its job title is in
 * jobTitles, so that list must be settled before any collector runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Ralnono.OpenXml.Docx;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Report section over job titles; through IHasTreeViewFilterTopLevelCriteria it exposes a
    /// criteria object whose Required list names JobTitleContainer.
    /// </summary>
    public sealed class JobTitleReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Job titles to report on, in output order; collectors test membership with Contains, so
        /// entries belonging to any other job title are dropped.
        /// </summary>
        List<JobTitle> jobTitles;
        
        /// <summary>
        /// Parameterless path chains to the case-file constructor, passing an empty case file made
        /// by the base class.
        /// </summary>
        private JobTitleReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile()) { }
        
        public JobTitleReport(global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile) : base(caseFile) { }
        
        /// <summary>
        /// Delegates to GenerateReport, which exports the base class's current case file.
        /// </summary>
        void RunExport() { GenerateReport(); }
        
        public override string Title
        {
            get { return ReportStrings.RptJobTitleOverviewJobTitleSOverview; }
        }
        public override string Category
        {
            get { return StringTable.GetResourceString(89387); }
        }   
        public override string Description
        {
            get { return ""; }
        }
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                return new BowTieCaseFile.LicenseEnum[] {
                    global::Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.BowTieXP,
                };
            }
        }
        
        public override string ReportName
        {
            get { return StringTable.GetResourceString(406703); }
        }
        
        /// <summary>
        /// Setting this before GenerateReport limits the report to these job titles in this order.
        /// Leaving it null makes ExportReport gather them itself, and an empty list gives a
        /// document with no sections.
        /// </summary>
        public List<JobTitle> JobTitles
        {
            get { return jobTitles; }
            set { jobTitles = value; }
        }
        
        /// <summary>
        /// Passes the base class's CaseContext and CaseFileTitle to ExportReport.
        /// </summary>
        public override void GenerateReport()
        {
            ExportReport(CaseContext, CaseFileTitle);
        }
        
        /// <summary>
        /// A new criteria object is built on every get, so changes made to a returned instance do
        /// not persist.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                var _TvwFilterTopLevelCrit = new TreeViewFilterTopLevelCrit();
                _TvwFilterTopLevelCrit.Required = new[] { typeof(JobTitleContainer) };
                return _TvwFilterTopLevelCrit;
            }
        }
        
        /// <summary>
        /// Runs in three phases: settle jobTitles, collect everything into ReportLookups, then
        /// write and save. The helper is set up before the collectors run and written to only
        /// afterwards.
        /// </summary>
        public void ExportReport(global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, string caseFileTitle)
        {
            // The list is filled only when still null, so a second export on the same instance
            // reuses the first list, even for another case file.
            if (jobTitles == null)
            {
                jobTitles = new List<JobTitle>();
                // Entities whose IsNullValue is true are skipped and never get a section.
                foreach (JobTitle jobTitle in caseFile.GetAllEntitiesForBinding(typeof(JobTitle)))
                {
                    if (!jobTitle.IsNullValue)
                        jobTitles.Add(jobTitle);
                }
            }
            var helper = DocxHelperFactory.CreateDocxHelper();
            // Output name is the base-generated name plus whatever extension the helper reports.
            string fileName = BowTieReportSectionBase.GenerateOutputFileName() + helper.FileExtension;
            string subTitle = caseFile.ToTerm(Title);
            helper.CaseFileName = caseFileTitle;
            helper.SubTitle = subTitle;
            // Case file title, subtitle and a 9-point base font are set on the helper before
            // InitializeDocument is called.
            helper.SetFontBaseProperties(9f);
            DocxHelperFactory.InitializeDocument(helper, false);

            // All collection runs before any writing, because a single job title's section draws
            // on entries found anywhere in the case file.
            var lookups = new ReportLookups();
            // DocumentLinks keeps every link in the case file in container order; WriteDocuments
            // prints credited links in this order.
            CollectAllDocumentLinks(caseFile, lookups.DocumentLinks);
            CollectHazardData(caseFile, lookups);
            CollectActivities(caseFile.ManagementSystemContainer.ManagementSystems, lookups);
            CollectManagementSystemActions(caseFile.ManagementSystemContainer, lookups);
            CollectSystems(caseFile.SystemGroupContainer.AllRecursiveSystems, lookups);
            // A page break follows every section but the last. With titles A, B and C the document
            // reads A, break, B, break, C; the last one is found by reference comparison with the
            // final list element.
            foreach (JobTitle jobTitle in jobTitles)
            {
                WriteJobTitle(caseFile, helper, jobTitle, lookups);
                if (jobTitle != jobTitles[jobTitles.Count - 1])
                    helper.NewPage();
            }
            
            // FinishReport receives the same file name that was just saved.
            helper.SaveDocument(fileName);
            BowTieReportSectionBase.FinishReport(fileName);

        }
        
        /// <summary>
        /// Walks groups, then hazards, then each hazard's threats and consequences. It records
        /// hazard roles and gathers actions at each of these levels; control trees are handed to
        /// CollectControls.
        /// </summary>
        void CollectHazardData(global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, ReportLookups lookups)
        {                        
            foreach (BowTieGroup group in caseFile.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Hazard hazard in group.Hazards)
                {
                    // Each hazard is offered twice, once for its accountable job title and once
                    // for its sign-off job title.
                    AddHazardForJobTitle(lookups, hazard, hazard.Accountable);
                    AddHazardForJobTitle(lookups, hazard, hazard.SignOffAuthorized);
                    AddActions(lookups.JobTitleActions, hazard.Actions);
                    foreach (Threat threat in hazard.Threats)
                    {
                        CollectControls(threat.BowTieControls, lookups);
                        AddActions(lookups.JobTitleActions, threat.Actions);
                    }
           
                    foreach (Consequence consequence in hazard.Consequences)
                    {
                        CollectControls(consequence.BowTieControls, lookups);
                        AddActions(lookups.JobTitleActions, consequence.Actions);
                    }
                }
            }
        }
        
        /// <summary>
        /// Picks the target dictionary by comparing jobTitle with the hazard's two roles. When one
        /// job title holds both roles, both checks match and the later one selects
        /// JobTitleSignOffs; WriteHazards merges both dictionaries and removes repeats, so the
        /// hazard still prints once.
        /// </summary>
        void AddHazardForJobTitle(ReportLookups lookups, Hazard hazard, JobTitle jobTitle)
        {
            Dictionary<JobTitle, List<Hazard>> _JobTitleHazards = null;
            if (jobTitle == hazard.Accountable)
                _JobTitleHazards = lookups.JobTitleHazards;
            if (jobTitle == hazard.SignOffAuthorized)
                _JobTitleHazards = lookups.JobTitleSignOffs;
            // A null target means jobTitle matched neither role; nothing is recorded and no list
            // is created.
            if (_JobTitleHazards != null && jobTitles.Contains(jobTitle))
            {
                if (!_JobTitleHazards.ContainsKey(jobTitle))
                    _JobTitleHazards[jobTitle] = new List<Hazard>();
                // No duplicate check here; repeats are removed later in WriteHazards.
                _JobTitleHazards[jobTitle].Add(hazard);

                // The hazard's document links are credited to the same job title.
                AddDocumentLinks(lookups.JobTitleDocumentLinks, hazard.DocumentLinks, jobTitle);
            }
        }
        
        /// <summary>
        /// Recursive: each control is filed under its accountable job title, then the controls of
        /// its escalation factors are visited the same way. Nesting depth follows the data.
        /// </summary>
        void CollectControls(EntityList<BowTieControl> controls, ReportLookups lookups)
        {
            foreach(BowTieControl control in controls)
            {
                JobTitle jobTitle = control.Accountable;
                if (jobTitles.Contains(jobTitle))
                {
                    if (!lookups.JobTitleControls.ContainsKey(jobTitle))
                        lookups.JobTitleControls[jobTitle] = new List<BowTieControl>();
                    lookups.JobTitleControls[jobTitle].Add(control);
                    
                    AddDocumentLinks(lookups.JobTitleDocumentLinks, control.DocumentLinks, jobTitle);
                }
                // Actions are gathered whether or not the control's own job title matched, because
                // AddActions filters on each action's ActionParty.
                AddActions(lookups.JobTitleActions, control.Actions);
                foreach (EscalationFactor escalationFactor in control.EscalationFactors)
                {
                    // Escalation-factor controls go through this same method, so they are filed,
                    // credited with links and searched for actions exactly like top-level
                    // controls.
                    CollectControls(escalationFactor.BowTieControls, lookups);
                    AddActions(lookups.JobTitleActions, escalationFactor.Actions);
                }
            }
        }
        
        /// <summary>
        /// Feeds each management system's activity list into the activity overload below.
        /// </summary>
        void CollectActivities(EntityList<ManagementSystem> managementSystems, ReportLookups lookups)
        {
            foreach (ManagementSystem item in managementSystems)
            {
                ManagementSystem managementSystem = item;
                CollectActivities(managementSystem.Activities, lookups);
            }
        }
        
        /// <summary>
        /// Depth-first walk of the activity tree, parent before children. Contains keeps each
        /// activity once per job title.
        /// </summary>
        void CollectActivities(EntityList<Activity> activities, ReportLookups lookups)
        {
            foreach (Activity activity in activities)
            {
                JobTitle jobTitle = activity.Responsible;
                if (jobTitles.Contains(jobTitle))
                {
                    if (!lookups.JobTitleActivities.ContainsKey(jobTitle))
                        lookups.JobTitleActivities[jobTitle] = new List<Activity>();
                    if (!lookups.JobTitleActivities[jobTitle].Contains(activity))
                        lookups.JobTitleActivities[jobTitle].Add(activity);
                    
                    AddDocumentLinks(lookups.JobTitleDocumentLinks, activity.DocumentLinks, jobTitle);
                }
                // Child activities are visited even when the parent's job title is not reported,
                // since a child may have its own responsible job title.
                CollectActivities(activity.Activities, lookups);
            }
        }
        
        /// <summary>
        /// Creates the dictionary entry only when links holds at least one element, so a job title
        /// with no links gets no key. Contains keeps a link shared by, say, a hazard and a control
        /// to one entry.
        /// </summary>
        void AddDocumentLinks(Dictionary<JobTitle,List<DocumentLink>> documentLinksByJobTitle, IBowTieList links, JobTitle jobTitle)
        {
            foreach (DocumentLink link in links)
            {
                if(!documentLinksByJobTitle.ContainsKey(jobTitle))
                    documentLinksByJobTitle[jobTitle] = new List<DocumentLink>();
                if (!documentLinksByJobTitle[jobTitle].Contains(link))
                    documentLinksByJobTitle[jobTitle].Add(link);
            }
        }
        
        /// <summary>
        /// Flat copy of every link in the case file's link groups; its order later drives the
        /// documents section.
        /// </summary>
        void CollectAllDocumentLinks(global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, List<DocumentLink> documentLinks)
        {
            foreach (DocumentLink link in caseFile.DocumentLinkGroupContainer.AllRecursiveDocumentLinks)
                documentLinks.Add(link);
        }
        
        /// <summary>
        /// Collects every Action contained under the management system container and turns them
        /// into a list, since AddActions takes an IList.
        /// </summary>
        void CollectManagementSystemActions(global::Tordaza.BowTieXP.Data.ManagementSystemContainer container, ReportLookups lookups)
        {
            List<global::Tordaza.BowTieXP.Data.Action> actions = container.GetAllContainedOfType<global::Tordaza.BowTieXP.Data.Action>().ToList();
            AddActions(lookups.JobTitleActions, actions);
        }
        
        /// <summary>
        /// Files each action under its ActionParty when that job title is reported. Contains stops
        /// an action from being listed twice for the same job title.
        /// </summary>
        void AddActions(Dictionary<JobTitle, List<global::Tordaza.BowTieXP.Data.Action>> actionsByJobTitle, IList<global::Tordaza.BowTieXP.Data.Action> actions)
        {
            foreach (global::Tordaza.BowTieXP.Data.Action action in actions)
            {
                JobTitle jobTitle = action.ActionParty;
                if (jobTitles.Contains(jobTitle))
                {
                    if (!actionsByJobTitle.ContainsKey(jobTitle))
                        actionsByJobTitle[jobTitle] = new List<global::Tordaza.BowTieXP.Data.Action>();
                    if (!actionsByJobTitle[jobTitle].Contains(action))
                        actionsByJobTitle[jobTitle].Add(action);
                }
            }
        }
        
        /// <summary>
        /// The input is already flattened (AllRecursiveSystems), so no recursion is needed here;
        /// Contains keeps each system once per job title.
        /// </summary>
        void CollectSystems(IEnumerable<BowTieSystem> systems, ReportLookups lookups)
        {
            foreach(BowTieSystem system in systems)
            {
                JobTitle jobTitle = system.Responsible;
                if (jobTitles.Contains(jobTitle))
                {
                    if (!lookups.JobTitleBowTieSystems.ContainsKey(jobTitle))
                        lookups.JobTitleBowTieSystems[jobTitle] = new List<BowTieSystem>();
                    if ( ! lookups.JobTitleBowTieSystems[jobTitle].Contains(system))
                        lookups.JobTitleBowTieSystems[jobTitle].Add(system);
                    
                    AddDocumentLinks(lookups.JobTitleDocumentLinks, system.DocumentLinks, jobTitle);
                }
            }
        }                    
        
        /// <summary>
        /// Writes the description as a level-one heading, then the sections in a fixed order. Only
        /// the hazards section can be left out entirely; the others always print a heading.
        /// </summary>
        void WriteJobTitle(global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, DocxHelper helper, JobTitle jobTitle, ReportLookups lookups)
        {
            helper.SetFont(helper.FontHeader1);
            helper.Write(jobTitle.Description);
            helper.NewLine();
            
            WriteHazards(caseFile, helper, jobTitle, lookups);
            WriteControls(caseFile, helper, jobTitle, lookups);
            WriteActivities(caseFile, helper, jobTitle, lookups);
            WriteSystems(caseFile, helper, jobTitle, lookups);
            WriteDocuments(caseFile, helper, jobTitle, lookups);
            WriteActions(caseFile, helper, jobTitle, lookups);
        }
        
        /// <summary>
        /// Merges accountable hazards and sign-off hazards into one list without repeats. For
        /// example, accountable for H1 and H2 and signing off H2 and H3 gives rows H1, H2, H3. Each
        /// row shows the hazard text and a role description.
        /// </summary>
        void WriteHazards(global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, DocxHelper helper, JobTitle jobTitle, ReportLookups lookups)
        {
            // With no entry in either dictionary, the method returns before writing anything,
            // heading included.
            if (!lookups.JobTitleHazards.ContainsKey(jobTitle) & !lookups.JobTitleSignOffs.ContainsKey(jobTitle))
                return;
            List<Hazard> _JobTitleHazardsForJobTitle = new List<Hazard>();
            if (lookups.JobTitleHazards.ContainsKey(jobTitle))
                _JobTitleHazardsForJobTitle.AddRange(lookups.JobTitleHazards[jobTitle]);
            List<Hazard> _JobTitleSignOffsForJobTitle = new List<Hazard>();
            if (lookups.JobTitleSignOffs.ContainsKey(jobTitle))
                _JobTitleSignOffsForJobTitle.AddRange(lookups.JobTitleSignOffs[jobTitle]);
            var _JobTitleHazardsSignOffsForJobTitle = new List<Hazard>();
            foreach (Hazard _Hazard in _JobTitleHazardsForJobTitle)
                _JobTitleHazardsSignOffsForJobTitle.Add(_Hazard);
            foreach (Hazard _hazard in _JobTitleSignOffsForJobTitle)
                if (!_JobTitleHazardsSignOffsForJobTitle.Contains(_hazard))
                    _JobTitleHazardsSignOffsForJobTitle.Add(_hazard);
            helper.NewLine();
            helper.SetFont(helper.FontHeader2);
            helper.Write(caseFile.ToTerm(StringTable.GetResourceString(259198)));
            
            // True when the case file that owns the job title has a non-empty Server value;
            // sign-off details are then left out of the role column.
            bool _OwnedByServer = !string.IsNullOrEmpty(jobTitle.OwningBowTieCaseFile.Server);
            
            foreach (Hazard hazard in _JobTitleHazardsSignOffsForJobTitle)
            {
                // Two cells sized 65 and 35. The left cell gets a left border and the right cell a
                // right border, and both get top and bottom borders, so the pair is drawn as one
                // boxed row.
                int[] _cols = new int[] { 65, 35 };
                Ralnono.Reporting.Cell[] _row = helper.GetNewCells( _cols);
                _row[0].Value = hazard.Text;
                _row[0].BorderLeft = true;
                SetPadding(_row);
                _row[0].BorderTop = true;
                _row[0].BorderBottom = true;
                // Role text is built from resource strings: the accountable term, then a joining
                // string if both roles apply, then the sign-off term with build-complete yes or
                // no, an optional date, and a closing string.
                string roleText = "";
                if (hazard.Accountable == jobTitle)
                        roleText = caseFile.ToTerm(StringTable.GetResourceString(387482));
                if (hazard.SignOffAuthorized == jobTitle && !_OwnedByServer)
                {
                    if (roleText.Length > 0)
                        roleText += StringTable.GetResourceString(6152);
                    roleText += caseFile.ToTerm(StringTable.GetResourceString(387425));

                    roleText += StringTable.GetResourceString(9878);
                    roleText += caseFile.ToTerm(StringTable.GetResourceString(406736));
                    if (hazard.SignOffBuildComplete)
                        roleText += ReportStrings.Report_Yes;
                    else
                        roleText += ReportStrings.Report_No;

                    // DateTime.MinValue stands for no sign-off date; in that case the date part
                    // and its separator are left out.
                    if (hazard.SignOffDate != DateTime.MinValue)
                    {
                        roleText += StringTable.GetResourceString(6152);
                        roleText += caseFile.ToTerm(StringTable.GetResourceString(406803));
                        // ToShortDateString formats with the current culture.
                        roleText += hazard.SignOffDate.ToShortDateString();
                    }
                    roleText += StringTable.GetResourceString(9883);
                }
                _row[1].Value = roleText;
                _row[1].BorderRight = true;
                _row[1].BorderTop = true;
                _row[1].BorderBottom = true;
                helper.WriteTableRow(_row);
            }
            helper.NewLine();
        }
        
        /// <summary>
        /// Always writes the heading. It prints an italic no-data line when nothing is filed;
        /// otherwise it writes one full-width row per control, in collection order.
        /// </summary>
        void WriteControls(global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, DocxHelper helper, JobTitle jobTitle, ReportLookups lookups)
        {
            List<BowTieControl> _JobTitleControlsForJobTitle = new List<BowTieControl>();
            if (lookups.JobTitleControls.ContainsKey(jobTitle))
                _JobTitleControlsForJobTitle.AddRange(lookups.JobTitleControls[jobTitle]);
            helper.NewLine();
            helper.SetFont(helper.FontHeader2);
            helper.Write(caseFile.ToTerm(StringTable.GetResourceString(9843)));
            if (_JobTitleControlsForJobTitle.Count == 0)
            {
                helper.NewLine();
                helper.SetFont(helper.FontNormalItalic);
                helper.Write(ReportStrings.Report_NoDataAvailable);
            }
            else
            {
                // Register keys already written. A control reached more than once prints one row,
                // so keys K1, K2, K1 give two rows.
                List<string> _ControlsOutput = new List<string>();
                foreach (BowTieControl control in _JobTitleControlsForJobTitle)
                {
                    string _ControlKey = control.GetRegisterKey();
                    if (_ControlsOutput.Contains(_ControlKey))
                        continue;
                    _ControlsOutput.Add(_ControlKey);
                    int[] _cols = new int[] { 100 };
                    Ralnono.Reporting.Cell[] _row = helper.GetNewCells( _cols);
                    _row[0].Value = control.Text;
                    _row[0].BorderLeft = true;
                    _row[0].BorderRight = true;
                    SetPadding(_row);
                    _row[0].BorderTop = true;
                    _row[0].BorderBottom = true;                                       
                    _row[0].Value = control.Text;
                    helper.WriteTableRow(_row);
                }
                helper.NewLine();
            }
        }
        
        /// <summary>
        /// Always writes the heading, then either the no-data line or one row per activity in
        /// collection order.
        /// </summary>
        void WriteActivities(global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, DocxHelper helper, JobTitle jobTitle, ReportLookups lookups)
        {
            List<Activity> _JobTitleActivitiesForJobTitle = new List<Activity>();
            if (lookups.JobTitleActivities.ContainsKey(jobTitle))
                _JobTitleActivitiesForJobTitle.AddRange(lookups.JobTitleActivities[jobTitle]);
            helper.NewLine();
            helper.SetFont(helper.FontHeader2);
            helper.Write(caseFile.ToTerm(StringTable.GetResourceString(184316)));
            if (_JobTitleActivitiesForJobTitle.Count == 0)
            {
                helper.NewLine();
                helper.SetFont(helper.FontNormalItalic);
                helper.Write(ReportStrings.Report_NoDataAvailable);
            }
            else
            {
                // The column layout is chosen once for the whole table. If any activity has a
                // frequency, every row gets 75/25 cells, and rows without a frequency leave the
                // second cell blank.
                bool _HaveFrequency = _JobTitleActivitiesForJobTitle.Any(activity => !activity.Frequency.IsNullValue);
                foreach (Activity activity in _JobTitleActivitiesForJobTitle)
                {
                    int[] _cols = new int[] { 100 };
                    if (_HaveFrequency)
                        _cols = new int[] { 75, 25 };
                    Ralnono.Reporting.Cell[] _row = helper.GetNewCells( _cols);
                    Ralnono.Reporting.Cell.SetBorders(_row, true);
                    SetPadding(_row);
                    _row[0].Value = activity.Text;
                    if (_HaveFrequency && !activity.Frequency.IsNullValue)
                    {
                        _row[1].Value = activity.Frequency.Description;
                    }
                    helper.WriteTableRow(_row);
                }
                helper.NewLine();
            }
        }
        
        /// <summary>
        /// Always writes the heading. Rows follow the order of lookups.DocumentLinks, not the order
        /// in which links were credited.
        /// </summary>
        void WriteDocuments(global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, DocxHelper helper, JobTitle jobTitle, ReportLookups lookups)
        {
            List<DocumentLink> _JobTitleDocumentLinksForJobTitle = new List<DocumentLink>();
            if (lookups.JobTitleDocumentLinks.ContainsKey(jobTitle))
                _JobTitleDocumentLinksForJobTitle.AddRange(lookups.JobTitleDocumentLinks[jobTitle]);
            helper.NewLine();
            helper.SetFont(helper.FontHeader2);
            helper.Write(caseFile.ToTerm(StringTable.GetResourceString(184053)));
            if (_JobTitleDocumentLinksForJobTitle.Count == 0)
            {
                helper.NewLine();
                helper.SetFont(helper.FontNormalItalic);
                helper.Write(ReportStrings.Report_NoDataAvailable);
            }
            else
            {
                // The layout is chosen once: if any credited link has a non-empty Location, every
                // row gets 50/50 cells, and the second cell shows the Location as a hyperlink.
                bool _HaveFrequency = _JobTitleDocumentLinksForJobTitle.Any(link => !string.IsNullOrEmpty(link.Location));
                foreach (DocumentLink documentLink in lookups.DocumentLinks)
                {
                    // Links credited to this job title but missing from the all-links list are
                    // never printed.
                    if (!_JobTitleDocumentLinksForJobTitle.Contains(documentLink))
                        continue;
                    int[] _cols = new int[] { 100 };
                    if (_HaveFrequency)
                        _cols = new int[] { 50, 50 };
                    Ralnono.Reporting.Cell[] _row = helper.GetNewCells( _cols);
                    Ralnono.Reporting.Cell.SetBorders(_row, true);
                    SetPadding(_row);
                    _row[0].Value = documentLink.Text;
                    if (_HaveFrequency)
                    {
                        _row[1].Value = documentLink.Location;
                        _row[1].HyperLinkUrl = documentLink.Location;
                    }
                    helper.WriteTableRow(_row);
                }
                helper.NewLine();
            }
        }
        
        /// <summary>
        /// Always writes the heading. Rows are sorted by action text, with a completed marker in
        /// the second column and an optional target-date column.
        /// </summary>
        void WriteActions(global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, DocxHelper helper, JobTitle jobTitle, ReportLookups lookups)
        {
            List<global::Tordaza.BowTieXP.Data.Action> _JobTitleActionsForJobTitle = new List<global::Tordaza.BowTieXP.Data.Action>();
            if (lookups.JobTitleActions.ContainsKey(jobTitle))
                _JobTitleActionsForJobTitle.AddRange(lookups.JobTitleActions[jobTitle]);
            helper.NewLine();
            helper.SetFont(helper.FontHeader2);
            helper.Write(caseFile.ToTerm(StringTable.GetResourceString(4264)));
            if (_JobTitleActionsForJobTitle.Count == 0)
            {
                helper.NewLine();
				helper.SetFont(helper.FontNormalItalic);
				helper.Write(ReportStrings.Report_NoDataAvailable);
			}
            else
            {
                // OrderBy is stable, so actions with equal text keep their collection order.
                _JobTitleActionsForJobTitle = _JobTitleActionsForJobTitle.OrderBy(action => action.Text).ToList();
                // The layout is chosen once: 80/20 by default, or 60/20/20 when any action has a
                // target date. A DateTime.MinValue target leaves the third cell blank.
                bool _HaveDateTarget = _JobTitleActionsForJobTitle.Any(action => action.DateTarget != DateTime.MinValue);
                foreach (global::Tordaza.BowTieXP.Data.Action action in _JobTitleActionsForJobTitle)
                {
                    int[] _cols = new int[] { 80, 20 };
                    if (_HaveDateTarget)
                        _cols = new int[] { 60, 20, 20 };
                    Ralnono.Reporting.Cell[] _row = helper.GetNewCells( _cols);
                    Ralnono.Reporting.Cell.SetBorders(_row, true);
                    SetPadding(_row);
                    _row[0].Value = action.Text;
                    _row[1].Value = action.Completed ? ReportStrings.SignOffSection_Completed : string.Empty;
                    if (_HaveDateTarget && action.DateTarget != DateTime.MinValue)
                        _row[2].Value = action.DateTarget.ToString(StringTable.GetResourceString(241153), CultureInfo.CurrentCulture);
                    helper.WriteTableRow(_row);
                }
                helper.NewLine();
            }
        }
        
        /// <summary>
        /// Always writes the heading, then either the no-data line or one row per system sorted by
        /// text, with the system's Status in a 20-wide second cell.
        /// </summary>
        void WriteSystems(global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, DocxHelper helper, JobTitle jobTitle, ReportLookups lookups)
        {
            List<BowTieSystem> _JobTitleBowTieSystemsForJobTitle = new List<BowTieSystem>();
            if (lookups.JobTitleBowTieSystems.ContainsKey(jobTitle))
                _JobTitleBowTieSystemsForJobTitle.AddRange(lookups.JobTitleBowTieSystems[jobTitle]);
            helper.NewLine();
            helper.SetFont(helper.FontHeader2);
            helper.Write(caseFile.ToTerm(StringTable.GetResourceString(186316)));
            if (_JobTitleBowTieSystemsForJobTitle.Count == 0)
            {
                helper.NewLine();
                helper.SetFont(helper.FontNormalItalic);
                helper.Write(ReportStrings.Report_NoDataAvailable);
            }
            else
            {
                _JobTitleBowTieSystemsForJobTitle = _JobTitleBowTieSystemsForJobTitle.OrderBy(system => system.Text).ToList();
                foreach (BowTieSystem bowTieSystem in _JobTitleBowTieSystemsForJobTitle)
                {
                    int[] _cols = new int[] { 80, 20 };
                    Ralnono.Reporting.Cell[] _row = helper.GetNewCells( _cols);
                    Ralnono.Reporting.Cell.SetBorders(_row, true);
                    SetPadding(_row);
                    _row[0].Value = bowTieSystem.Text;
                    _row[1].Value = bowTieSystem.Status;            
                    helper.WriteTableRow(_row);
                }
                helper.NewLine();
            }
        }

        /// <summary>
        /// Gives every cell in the row the same padding, so all tables share one spacing.
        /// </summary>
        void SetPadding(Ralnono.Reporting.Cell[] cells)
        {
            Ralnono.Reporting.Cell.SetCellPadding(cells, 50, 40, 40, 100);
        }
        
        /// <summary>
        /// Lookups for a single export, built new in each ExportReport call so that results never
        /// carry over between runs. Every dictionary is created in the constructor, so collectors
        /// can index them without null checks. Keys are only job titles taken from jobTitles.
        /// </summary>
        private sealed class ReportLookups
        {
            /// <summary>
            /// Every document link in the case file, unfiltered; WriteDocuments uses it to order
            /// rows.
            /// </summary>
            public List<DocumentLink> DocumentLinks;
            
            public ReportLookups()
            {
                this.DocumentLinks = new List<DocumentLink>();

                this.JobTitleControls = new Dictionary<JobTitle, List<BowTieControl>>();
                this.JobTitleActivities = new Dictionary<JobTitle, List<Activity>>();
                this.JobTitleHazards = new Dictionary<JobTitle, List<Hazard>>();
                this.JobTitleSignOffs = new Dictionary<JobTitle, List<Hazard>>();
                this.JobTitleDocumentLinks = new Dictionary<JobTitle, List<DocumentLink>>();
                this.JobTitleActions = new Dictionary<JobTitle, List<global::Tordaza.BowTieXP.Data.Action>>();
                this.JobTitleBowTieSystems = new Dictionary<JobTitle, List<BowTieSystem>>();
            }
            
            public Dictionary<JobTitle, List<BowTieControl>> JobTitleControls { get; set; }
            
            public Dictionary<JobTitle, List<Activity>> JobTitleActivities { get; set; }
            
            /// <summary>
            /// Hazards whose Accountable is the key job title.
            /// </summary>
            public Dictionary<JobTitle, List<Hazard>> JobTitleHazards { get; set; }
            
            /// <summary>
            /// Hazards whose SignOffAuthorized is the key job title.
            /// </summary>
            public Dictionary<JobTitle, List<Hazard>> JobTitleSignOffs { get; set; }
            
            /// <summary>
            /// Links credited to a job title through its hazards, controls, activities or systems,
            /// without repeats.
            /// </summary>
            public Dictionary<JobTitle, List<DocumentLink>> JobTitleDocumentLinks { get; set; }
            
            public Dictionary<JobTitle, List<global::Tordaza.BowTieXP.Data.Action>> JobTitleActions { get; set; }
            
            public Dictionary<JobTitle, List<BowTieSystem>> JobTitleBowTieSystems { get; set; }
        }
    }
}
