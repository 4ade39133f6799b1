/*
 * Builds a Word document listing the activities reachable from one operation, grouped under each
 * responsible job title. SaveCriteriaFromForm picks an operation and calls GenerateReport, which
 * passes the case context, title and stored operation to CreateReport with the linked-controls
 * section turned off. CreateReport walks the operation's hazards and its loosely linked threats
 * and consequences, feeding each control to AddActivitiesOfControl, which fills a shared activity
 * list and a hashtable. It then collects distinct job titles and writes a heading and activity
 * table per title through a DocxHelper. Finally it saves the document to a generated file path and
 * passes that path to FinishReport.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.ComponentModel;

using System.Drawing;
using System.Windows.Forms;

using Tordaza.BowTieXP.Data;
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;

namespace BowTieReports
{
	/// <summary>
	/// Reference to Activity Code
	/// </summary>
	public sealed partial class ActivitiesByResponsibleReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
	{

        /// <summary>
        /// Holds the operation the report is built for; while it is null, CreateReport returns
        /// without writing anything.
        /// </summary>
        private Operation _operation;
		/// <summary>
		/// Chains to the public constructor with an empty case file, so a parameterless instance
		/// still has a case file to work with.
		/// </summary>
		private ActivitiesByResponsibleReport()
			: this(BowTieReportSectionBase.CreateEmptyCaseFile())
		{
		}

        public ActivitiesByResponsibleReport(BowTieCaseFile btCaseFile)
            : base(btCaseFile)
		{

		}

        private void SaveCriteriaFromForm()
        {
            // Always takes the first operation in the container rather than one the user picked,
            // then builds the report straight away.
            SelectedOperation = (Operation)CaseContext.OperationContainer.Operations[0];
            this.GenerateReport();
        }

		#region BowTieReportSectionBase overrides

		public override string Title
		{
            get { return ReportStrings.RptActivitiesOfAnOperationByResponsible_Title; }
		}
		public override string Category
		{
			get { return StringTable.GetResourceString(184316); }
		}
		public override string Description
		{
			// No description text is supplied for this report.
			get { return ""; }
		}
		public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
		{
			// A one-element array whose single value is the bitwise OR of the two license flags,
			// not two separate entries.
			get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Advanced
            };}	
		}

        public Operation SelectedOperation
        {
            // Plain accessors with no checks, so null may be stored; GenerateReport then produces
            // nothing.
            get { return _operation; }
            set { _operation = value; }
        }

        public override void GenerateReport()
        {
            // The final false means the per-activity list of linked controls is never written from
            // this path.
            this.CreateReport(CaseContext, this.CaseFileTitle, this._operation, false);
        }

		public override string ReportName
		{
			get { return StringTable.GetResourceString(410731); }
		}

        #endregion BowTieReportSectionBase overrides

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // A new criteria object is built on every read, so callers never share or change
                // one instance.
                TreeViewFilterTopLevelCrit tvwfltrtopcrit = new TreeViewFilterTopLevelCrit();
                // Five container types are marked as required at the top level of the tree-view
                // filter.
                tvwfltrtopcrit.Required = new Type[] { typeof(ManagementSystemContainer) ,
                                                           typeof(OperationsAndRisksContainer) ,
                                                           typeof(OperationContainer) ,
                                                           typeof(BowTieGroupContainer),
                                                           typeof(JobTitleContainer)};
                return (tvwfltrtopcrit);
            }
        }

        /// <summary>
        /// This is the report logic which can be used by both the report and also the title report
        /// </summary>
        /// <param name="btCaseFile"></param>
        /// <param name="caseFileTitle"></param>
        /// <param name="operation"></param>
        private void CreateReport(BowTieCaseFile btCaseFile, string caseFileTitle, Operation operation, bool showControlsLinkedToActivities)
        {

            // Without a case file or an operation there is nothing to report, so no document is
            // created or saved.
            if (btCaseFile == null || operation == null)
            {
                return;
            }

            // Filled by AddActivitiesOfControl and read back later keyed by activity, each value
            // cast to an ArrayList of controls.
            Hashtable ht = new Hashtable();

            // First, get a count of the number of linked activities and his reference, needed to ensure no double counting of link activities
            EntityList<Activity> linkedActAndHisRef = new EntityList<Activity>();

            // Directly linked hazards come first; each threat's and consequence's children pass
            // through AddActivitiesOfControl with the same list and hashtable.
            Hazard[] hzds = Operation.GetHazardsFromOperation(operation);
            foreach (Hazard hzd in hzds)
            {
                foreach (Threat thr in hzd.Threats)
                {
                    // The foreach casts every child to BowTieControl, so all children here are
                    // expected to be controls.
                    foreach (BowTieControl ctlNode in thr.Children)
                    {
                        AddActivitiesOfControl(ctlNode, linkedActAndHisRef, ht);
                    }
                }
                foreach (Consequence csq in hzd.Consequences)
                {
                    foreach (BowTieControl ctlNode in csq.Children)
                    {
                        AddActivitiesOfControl(ctlNode, linkedActAndHisRef, ht);
                    }
                }
            }
            EntityList<Threat> looseThrts = new EntityList<Threat>();
            EntityList<Consequence> looseCsqs = new EntityList<Consequence>();
            EntityList<Hazard> looseHzds = new EntityList<Hazard>();
            // Fills the three empty lists passed in; only the threat and consequence lists are
            // walked below.
            Operation.GetLooselyLinkedThreatsAndConsequencesFromOperation(operation, looseThrts,
              looseCsqs, looseHzds);

            // Then, bump up the usages count for loosely linked stuff
            foreach (Threat std in looseThrts)
            {
                foreach (BowTieControl ctlNode in std.Children)
                {
                    AddActivitiesOfControl(ctlNode, linkedActAndHisRef, ht);
                }
            }
            foreach (Consequence csq in looseCsqs)
            {
                foreach (BowTieControl ctlNode in csq.Children)
                {
                    AddActivitiesOfControl(ctlNode, linkedActAndHisRef, ht);
                }
            }

            // Gathers each distinct responsible job title once; activities whose Responsible is a
            // null value add no title.
            EntityList<JobTitle> jobTitles = new EntityList<JobTitle>();
            foreach (Activity activity in linkedActAndHisRef)
            {
                if (!jobTitles.Contains(activity.Responsible) && (!activity.Responsible.IsNullValue))
                    jobTitles.Add(activity.Responsible);
            }
            // This sort fixes the order in which activities appear inside each job title's table.
            linkedActAndHisRef.Sort();

            TypeDescription td = btCaseFile.GetTypeDescriptionObject(typeof(Operation));
            TypeDescription tdAct = btCaseFile.GetTypeDescriptionObject(typeof(Activity));
            TypeDescription tdHzd = btCaseFile.GetTypeDescriptionObject(typeof(Hazard));
            TypeDescription tdControl = btCaseFile.GetTypeDescriptionObject(typeof(BowTieControl));

            string subTitle = btCaseFile.ToTerm(string.Format(ReportStrings.RptActivitiesOfAnOperationByResponsible_SubTitle, operation.Text));

            DocxHelper docHlpr = DocxHelperFactory.CreateDocxHelper();

            // The output path is a generated name plus the helper's own file extension, so the
            // extension always matches the document format.
            string tempFilePath = BowTieReportSectionBase.GenerateOutputFileName() + docHlpr.FileExtension;

            // Base font size and the title fields are set before InitializeDocument so they are in
            // place when it runs.
            docHlpr.SetFontBaseProperties(7);
            docHlpr.CaseFileName = caseFileTitle;
            docHlpr.SubTitle = subTitle;
            DocxHelperFactory.InitializeDocument(docHlpr, true);

            int i = 1;

            // write sheet heading
            jobTitles.Sort();

            docHlpr.SetFont(docHlpr.FontHeader1);
            // The sheet heading is a term-converted resource string followed directly by the
            // operation's text.
            docHlpr.Write(btCaseFile.ToTerm(StringTable.GetResourceString(410804)) +
                operation.Text);
            docHlpr.NewLine();

            i = 1;
            // Each job title gets a numbered heading; i counts titles, starting at 1 and rising
            // once per title.
            foreach (JobTitle jt in jobTitles)
            {
                docHlpr.NewLine();
                docHlpr.SetFont(docHlpr.FontHeader2);
                docHlpr.Write(i.ToString() + StringTable.GetResourceString(395568) + jt.Text);
                docHlpr.SetFont(docHlpr.FontNormal);

                // The six column widths add up to 100; cellsA and headCells both use them so the
                // header lines up with data rows.
                int[] colWidths = { 6, 23, 25, 24, 11, 11 };
                // These data cells are reused for every activity row of this title; each row
                // overwrites their values before writing.
                Cell[] cellsA = docHlpr.GetNewCells(colWidths);
                foreach (Cell cell in cellsA)
                {
                    cell.Borders = true;
                }
                Cell[] headCells = docHlpr.GetNewCells(colWidths);
                Cell.SetFont(headCells, docHlpr.FontTableColumnHeader);
                Cell.SetBorders(headCells, true);
                headCells[0].Value = tdAct.ActiveDescription;
                headCells[1].Value = tdAct.GetPropertyDescription(StringTable.GetResourceString(5162));
                headCells[2].Value = tdAct.GetPropertyDescription(StringTable.GetResourceString(14444));
                headCells[3].Value = tdAct.GetPropertyDescription(StringTable.GetResourceString(93660));
                headCells[4].Value = tdAct.GetPropertyDescription(StringTable.GetResourceString(93778));
                headCells[5].Value = tdAct.GetPropertyDescription(StringTable.GetResourceString(21996));

                // Activities whose Responsible is a null value match no job title here, so they
                // never appear in any table.
                ArrayList actsOfJobT = new ArrayList();
                foreach (Activity act in linkedActAndHisRef)
                {
                    // The object casts force a reference comparison, so an activity matches only
                    // the exact JobTitle instance in the list.
                    if ((object)act.Responsible == (object)jt)
                    {
                        actsOfJobT.Add(act);
                    }
                }

                // With no matching activities an italic notice replaces the table, and no header
                // row is written.
                if (actsOfJobT.Count == 0)
                {
                    docHlpr.SetFont(docHlpr.FontNormalItalic);
                    docHlpr.Write(ReportStrings.RptActivitiesOfAnOperationByResponsible_NoAssociatedActivities);
                    docHlpr.NewLine();
                }
                else
                {
                    // The header row is written once before the data rows and flagged to repeat
                    // when the table crosses a page.
                    docHlpr.WriteTableRow(headCells);
                    // this flags the row to be repeated when it's flowing across
                    // pages
                    if (docHlpr != null) docHlpr.SetAsHeaderRow(true);
                    foreach (Activity act in actsOfJobT)
                    {
                        cellsA[0].Value = act.Code;
                        // The code column uses the column-header font to set it apart from the
                        // other cells in the row.
                        cellsA[0].Font = docHlpr.FontTableColumnHeader;

                        cellsA[1].Value = act.Name;
                        cellsA[2].Value = act.Description;
                        cellsA[3].Value = act.Verification;
                        // A null-value frequency or category shows as an empty cell instead of its
                        // text.
                        cellsA[4].Value = act.Frequency.IsNullValue ? "" : act.Frequency.Text;
                        cellsA[5].Value = act.Category.IsNullValue ? "" : act.Category.Text;

                        docHlpr.WriteTableRow(cellsA);

                        // Only runs when the caller asks for linked controls; GenerateReport
                        // always passes false.
                        if (showControlsLinkedToActivities)
                        {
                            docHlpr.NewLine();
                            ArrayList linkedControls = new ArrayList();
                            // An activity with no hashtable entry keeps the empty list, which
                            // leads to the single fallback row below.
                            if (ht.ContainsKey(act))
                            {
                                linkedControls = (ArrayList)ht[act];
                            }

                            string activityText = btCaseFile.ToTerm(
                                string.Format(ReportStrings.RptActivitiesOfAnOperationByResponsible_Activity0IsLinkedToTheseControls, act.Code));

                            // Two columns adding up to 100: a narrow blank first cell and the wide
                            // text cell in column 1.
                            int[] colWidths2 = { 6, 94 };
                            Cell[] controlHeadCells = docHlpr.GetNewCells(colWidths2);
                            Cell.SetFont(controlHeadCells, docHlpr.FontNormalItalic);
                            Cell[] controlCells = docHlpr.GetNewCells(colWidths2);
                            Cell.SetFont(controlCells, docHlpr.FontNormalItalic);
                            foreach (Cell cc in controlCells)
                                cc.ForegroundColor = System.Drawing.Color.DarkBlue;

                            controlHeadCells[1].Value = activityText;
                            docHlpr.WriteTableRow(controlHeadCells);
                            // When no controls are linked, one row with a fixed resource string is
                            // written in their place.
                            if (linkedControls.Count == 0)
                            {
                                controlCells[1].Value = StringTable.GetResourceString(2201);
                                docHlpr.WriteTableRow(controlCells);
                            }
                            else
                            {
                                foreach (BowTieControl ctrl in linkedControls)
                                {
                                    // need to get the causes linked to this control
                                    GraphableEntity[] ge = GetCausesAndDamagesFromControl(ctrl);

                                    // indent the displayed control heirarchy
                                    string cTxt = "";
                                    // Each entity from GetCausesAndDamagesFromControl is indented
                                    // one step more than the one before; with three entities the
                                    // first gets 0 indent strings, the second 1 and the third 2.
                                    int indentLevelsRequired = 0;
                                    foreach (GraphableEntity ge1 in ge)
                                    {
                                        for (int z = 0; z < indentLevelsRequired; z++)
                                        {
                                            cTxt += StringTable.GetResourceString(1623);
                                        }
                                        // Each entity adds its abbreviated type description and
                                        // text, formatted through a resource string.
                                        cTxt += string.Format(StringTable.GetResourceString(410837),
                                            ge1.GetAbbreviatedTypeDescription(), ge1.Text);
                                        indentLevelsRequired++;
                                    }
                                    // The whole chain for one control goes into a single cell, so
                                    // each control takes exactly one row.
                                    controlCells[1].Value = cTxt;
                                    docHlpr.WriteTableRow(controlCells);
                                }
                            }
                        }
                    }
                    // A blank line after the table separates it from the next job title's heading.
                    docHlpr.NewLine();
                }
                i++;
            }

            // The document is saved first, and FinishReport then gets the path of the saved file.
            docHlpr.SaveDocument(tempFilePath);
            
            BowTieReportSectionBase.FinishReport(tempFilePath);
        }
	}
}
