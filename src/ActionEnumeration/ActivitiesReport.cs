/*
 * Builds a Word document for a case file with one page per activity of every management system.
 * Each page shows the activity's attributes, reference links and competencies, plus a flattened
 * table of all nested sub-activities. When the detail flag is set, each direct child then gets its
 * own page, and this repeats down the tree. The document is created, initialised, filled, saved
 * under a generated file name, and that same name is then passed to FinishReport.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

using Tordaza.BowTieXP.Data;

using Ralnono.Reporting;
using Ralnono.OpenXml.Docx;



namespace ActionEnumeration
{
    public sealed class ActivitiesReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Chains to the public constructor with an empty case file from the base class, so even a
        /// parameterless instance has a model to work on.
        /// </summary>
        private ActivitiesReport()
            : this ( BowTieReportSectionBase.CreateEmptyCaseFile())
        { 
        }

        public ActivitiesReport ( BowTieCaseFile ownModel )
            : base ( ownModel )
        {
        }

        public override string Title
        {
            get { return ReportStrings.RptActivitiesAll_Title; }
        }

        public override string Category
        {
            get { return Images.ActivityStructureBranch; }
        }

        public override string Description
        {
            get
            {
                // Returns an empty string, so this section has no description text.
                return "";
            }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; }
        }

        public override string ReportName
        {
            get { return ReportStrings.RptMedium; }
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // Each read builds a new criteria object whose only required type is
                // ManagementSystemContainer.
                TreeViewFilterTopLevelCrit us = new TreeViewFilterTopLevelCrit();
                us.Required = new Type[] { typeof(ManagementSystemContainer) };
                return us;
            }
        }

        public override void GenerateReport()
        {
            // The detail flag is always true here, so the subtitle is the all-specifications term
            // and every child activity also gets its own page.
            CreateDocument_AllActivities(CaseContext, CaseFileTitle, true);
        }

        private void CreateDocument_AllActivities
                                    ( BowTieCaseFile us , 
                                        string CaseFileTitle,
                                        bool IncludeiInfo)
        {
             CreateDocument_AllActivities_InnerLoop (us, CaseFileTitle, IncludeiInfo); 
        }

        private void CreateDocument_AllActivities_InnerLoop
                                    ( BowTieCaseFile us, 
                                        string CaseFileTitle,
                                        bool IncludeiInfo )
        {
            us.GetTypeDescriptionObject ( typeof ( Activity ));
            string subTitle = ReportStrings.RptActivities_AllActivitySpecifications;
            // The flag picks the subtitle: true uses the all-activity-specifications term and
            // false uses the top-level-specifications term, both passed through ToTerm.
            if (IncludeiInfo)
                subTitle = us.ToTerm(ReportStrings.RptActivities_AllActivitySpecifications);
            else
                subTitle = us.ToTerm(ReportStrings.RptActivitiesAll_TopLevelSpecs);

          DocxHelper docHelper = DocxHelperFactory.CreateDocxHelper ();
          // The output path is fixed before any content is written, and the same value is later
          // used for both saving and finishing.
          string k = BowTieReportSectionBase.GenerateOutputFileName() + docHelper.FileExtension;

          docHelper.CaseFileName = CaseFileTitle;
          docHelper.SubTitle = subTitle;
          DocxHelperFactory.InitializeDocument(docHelper, true);

          foreach ( ManagementSystem ms in us.ManagementSystemContainer.ManagementSystems)
          {
            foreach (Activity activity in ms.Activities)
            {
                Report_02_OneActivity(docHelper, activity , IncludeiInfo);
                // A page break follows every top-level activity, including the last one, so the
                // document ends with a break.
                docHelper.NewPage();
            }
          }

          // Saving must come before FinishReport because FinishReport receives the path of the
          // file just written.
          docHelper.SaveDocument ( k );
          BowTieReportSectionBase.FinishReport ( k );
        }

        private void Report_02_OneActivity(DocxHelper docHelper, Activity obj , bool IncludeiInfo )
        {
          string v1 = obj.OwningBowTieCaseFile.GetTypeDescription(typeof(Activity));
          obj.OwningBowTieCaseFile.GetPluralTypeDescription(typeof(Activity));
          string v3 = obj.OwningBowTieCaseFile.GetPluralTypeDescription(typeof(Competency));
          docHelper.SetFont ( docHelper.FontHeader2 );
          // The heading joins the singular type name, a colon separator, the code, a dash
          // separator and the name; for code "A1" and name "Audit" it reads v1, ColonSeparator,
          // "A1", DashSeparator, "Audit".
          docHelper.Write ( v1 + ReportStrings.ColonSeparator + obj.Code + ReportStrings.DashSeparator + obj.Name );
          docHelper.NewLine();

          docHelper.SetFont(docHelper.FontNormal);

          // The description is trimmed before the length check, so whitespace-only text is left
          // out.
          if (obj.Description.Trim().Length > 0)
          {
            docHelper.Write ( obj.Description );
            docHelper.NewLine();
          }
          // Category, Frequency and Responsible rows appear only when the value is set, and all
          // four result lines pass the same 15.
          if (!obj.Category.IsNullValue)
          {
              WriteResultLine(
                obj.GetPropertyDescription(ReportStrings.Category),
                obj.Category.Description,
                15, docHelper);
          }
          if (!obj.Frequency.IsNullValue)
          {
              WriteResultLine(
                obj.GetPropertyDescription(ReportStrings.Frequency),
                obj.Frequency.Description,
                15, docHelper);
          }
          if (!obj.Responsible.IsNullValue)
          {
              WriteResultLine(
                obj.GetPropertyDescription(ReportStrings.Responsible),
                obj.Responsible.Description,
                15, docHelper);
          }
          // Verification is tested by raw length without trimming, so a string of spaces still
          // produces a row.
          if (obj.Verification.Length > 0)
            { WriteResultLine( 
                obj.GetPropertyDescription(ReportStrings.Verification),
                obj.Verification,
                15, docHelper); }

          int[] tableColumnWidth = new int[] { 15, 60, 25 };

          if (obj.DocumentLinks.Count > 0)
            { // doc links
                docHelper.NewLine();
                docHelper.SetFont(docHelper.FontHeader3);
                docHelper.Write ( CaseContext.ToTerm ( ReportStrings.References ) );
                docHelper.SetFont(docHelper.FontNormal);
                docHelper.NewLine();        
                int [] tableColumnWidth2 = new int[] { 15, 85 } ;
                // One cell array is reused for every link row, so each row overwrites the values
                // left by the previous one.
                Cell[] cells2 = docHelper.GetNewCells(tableColumnWidth2 );
                Cell.SetBorders(cells2, true);
                foreach (DocumentLink link in obj.DocumentLinks)
                {
                    cells2[0].Value = "";
                    cells2[1].Value = link.Text;
                    // HyperLinkUrl is cleared explicitly when there is no location, so a link from
                    // the previous row cannot carry over to a plain-text row.
                    if ( link.Location != "")
                        cells2[1].HyperLinkUrl = link.Location;
                    else
                        cells2[1].HyperLinkUrl = "";
                    docHelper.WriteTableRow(cells2);
                }
            }

          if (obj.Competencies.Count > 0)
          { // competencies
            docHelper.NewLine();
            docHelper.SetFont(docHelper.FontHeader3);
            docHelper.Write(v3);
            docHelper.SetFont(docHelper.FontNormal);
            docHelper.NewLine();
            int[] tableColumnWidth2 = new int[] { 15, 85 };
            // Competency rows reuse one cell array the same way, with an empty first cell and the
            // description in the wider second cell.
            Cell[] cells2 = docHelper.GetNewCells(tableColumnWidth2);
            Cell.SetBorders(cells2, true);
            foreach (Competency comp in obj.Competencies)
            {
                cells2[0].Value = "";
                cells2[1].Value = comp.Description;
                docHelper.WriteTableRow(cells2);
            }
          }

          docHelper.NewLine();
         
          // Collects every descendant in depth-first pre-order; for A with children B (which has
          // child C) and D, the list is B, C, D.
          EntityList<Entity> elist = new EntityList<Entity>();
          _GetAllSubActivities(obj.Activities , elist );
          if (elist.Count > 0)
          { 
            docHelper.NewLine();
            docHelper.SetFont(docHelper.FontHeader3);
            docHelper.Write(obj.OwningBowTieCaseFile.ToTerm(ReportStrings.RptActivitiesAll_SubActivities));
            int[] tableColumnWidth2 = new int[] { 15, 55, 30 };
            // The header row uses the column-header font and gets no borders, unlike the data rows
            // that follow.
            Cell[] cells2 = docHelper.GetNewCells(tableColumnWidth2);
            Cell.SetFont(cells2, docHelper.FontTableColumnHeader);
            cells2[0].Value = obj.GetPropertyDescription(ReportStrings.C_Code);
            cells2[1].Value = obj.GetPropertyDescription(ReportStrings.Name);
            cells2[2].Value = obj.GetPropertyDescription(ReportStrings.Responsible);
            docHelper.WriteTableRow(cells2);
            foreach (Activity aactivity in elist)
            {
                // Fresh cells are created for each row, so the Responsible cell stays empty when
                // an activity has none instead of showing the previous row's value.
                Cell[] cells3 = docHelper.GetNewCells(tableColumnWidth2);
                Cell.SetBorders(cells3, true);
                cells3[0].Value = aactivity.Code;
                cells3[1].Value = aactivity.Name;
                if ( !aactivity.Responsible.IsNullValue )
                    cells3[2].Value = aactivity.Responsible.Text;
                docHelper.WriteTableRow(cells3);               
            }
         } // activities
          docHelper.NewLine();

          // Each direct child is reported on a new page with the flag still true, so grandchildren
          // follow recursively and every nested activity appears both in its parent's table and on
          // its own page.
          if (IncludeiInfo)
          {
            foreach (Activity activity2 in obj.Activities)
            {
                docHelper.NewPage();
                Report_02_OneActivity ( docHelper, activity2 , true );
            }
          }
        }

        /// <summary>
        /// Walks the tree recursively, appending each activity before its own children; the caller
        /// later reads the Entity list back as Activity items.
        /// </summary>
        private void _GetAllSubActivities(EntityList<Activity> activities,
                                                EntityList<Entity> elist )
        {
          foreach (Activity activity2 in activities)
          {
            elist.Add(activity2);
            _GetAllSubActivities(activity2.Activities , elist);
          }
        }
    }
}
