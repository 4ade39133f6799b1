/*
 * Builds a Word document that lists the licensed actions of a case file in one section per
 * priority, with actions sorted by job title inside each section. BuildPriorityReport buckets
 * actions under their priority in a dictionary and walks the priorities in a fixed order, with the
 * "no priority" value first. Each non-empty bucket is sorted with an ActionJobTitleComparer fed
 * the sorted job titles, so actions follow that title order. The document is saved to a generated
 * path and handed to FinishReport.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    public sealed class ActionsByPriorityReport : BowTieReportSectionBase, Tordaza.BowTieXP.Data.IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Parameterless constructor that chains to the public one with an empty case file from the
        /// base class.
        /// </summary>
        private ActionsByPriorityReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }
        public ActionsByPriorityReport(BowTieCaseFile caseFile) : base(caseFile)
        {
        }
        private void RefreshReport()
        {
            this.GenerateReport();
        }
        public override string Title
        {
            get
            {
                return ReportStrings.RptActionByPriorityThenByParty_Title;
            }
        }
        public override string Category
        {
            get
            {
                return StringTable.GetResourceString(4264);
            }
        }
        public override string Description
        {
            get
            {
                return "";
            }
        }
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                return new BowTieCaseFile.LicenseEnum[]
                {
                    BowTieCaseFile.LicenseEnum.AnyLicense
                };
            }
        }
        public override string ReportName
        {
            get
            {
                return StringTable.GetResourceString(410343);
            }
        }
        public override void GenerateReport()
        {
            this.BuildPriorityReport(this.CaseContext, this.CaseFileTitle);
        }
        /// <summary>
        /// Returns a new criteria object on each read, requiring both job title and priority
        /// containers in the tree view filter.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                return new TreeViewFilterTopLevelCrit
                {
                    Required = new Type[]  
                { 
                    typeof(JobTitleContainer), 
                    typeof(PriorityContainer)                            
                }
                };
            }
        }

        /// <summary>
        /// Writes the document in a fixed order: set up the helper, bucket actions by priority,
        /// write the heading and case line, then one section per non-empty priority, then save and
        /// finish.
        /// </summary>
        private void BuildPriorityReport(BowTieCaseFile caseFile, string caseFileTitle)
        {
            caseFile.GetTypeDescriptionObject(typeof(Tordaza.BowTieXP.Data.Action));
            Ralnono.OpenXml.Docx.DocxHelper docxHelper = DocxHelperFactory.CreateDocxHelper();
            // The output path is a generated base name plus the helper's own extension, so the
            // saved file matches its format.
            string caseFileReportDownloadPath = BowTieReportSectionBase.GenerateOutputFileName() + docxHelper.FileExtension;
            docxHelper.CaseFileName = caseFileTitle;
            docxHelper.SubTitle = caseFile.ToTerm(ReportStrings.RptActionsByPriorityThenByParty_SubTitle);
            docxHelper.SetFontBaseProperties(9f);
            // The case file name, subtitle and base font size are set before this call.
            DocxHelperFactory.InitializeDocument(docxHelper, false);
            // Only actions passing the licence check take part, so unlicensed actions never appear
            // in any section.
            IEnumerable<Tordaza.BowTieXP.Data.Action> enumerable = from action in Tordaza.BowTieXP.Data.Action.CollectActions(caseFile)
                                                                     where Tordaza.BowTieXP.Data.Entity.CheckEntityLicensed(action)
                                                                     select action;
            // The list fixes the section order, while the dictionary holds each priority's
            // actions; both get the same keys.
            List<Tordaza.BowTieXP.Data.Priority> list = new List<Tordaza.BowTieXP.Data.Priority>();
            Dictionary<Tordaza.BowTieXP.Data.Priority, List<Tordaza.BowTieXP.Data.Action>> dictionary = new Dictionary<Tordaza.BowTieXP.Data.Priority, List<Tordaza.BowTieXP.Data.Action>>();
            foreach (Tordaza.BowTieXP.Data.Priority priority in caseFile.Priorities.Priorities)
            {
                list.Add(priority);
                dictionary.Add(priority, new List<Tordaza.BowTieXP.Data.Action>());
            }
            // The null priority goes to index 0, so actions with no priority form the first
            // section.
            list.Insert(0, caseFile.PriorityNullValue);
            dictionary.Add(caseFile.PriorityNullValue, new List<Tordaza.BowTieXP.Data.Action>());
            foreach (Tordaza.BowTieXP.Data.Action action in enumerable)
            {
                // Each action's Priority must be one of the case file's priorities or its null
                // value; any other key makes the dictionary indexer throw.
                dictionary[action.Priority].Add(action);
            }
            // The heading text is read back from the helper, so it is the term-converted subtitle
            // set earlier.
            string subTitle = docxHelper.SubTitle;
            docxHelper.SetFont(docxHelper.FontHeader1);
            docxHelper.Write(subTitle);
            docxHelper.NewLine();
            docxHelper.SetFont(docxHelper.FontSubTitle);
            docxHelper.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, caseFileTitle));
            List<Tordaza.BowTieXP.Data.JobTitle> list2 = new List<Tordaza.BowTieXP.Data.JobTitle>();
            foreach (Tordaza.BowTieXP.Data.JobTitle jobTitle in caseFile.GetAllEntitiesForBinding(typeof(Tordaza.BowTieXP.Data.JobTitle)))
            {
                // The null job title is left out here and added back at the front after sorting,
                // so it always stays first.
                if (jobTitle.IsNullValue)
                {
                    continue;
                }
                list2.Add(jobTitle);
            }
            // Uses the default comparer of JobTitle.
            list2.Sort();
            list2.Insert(0, (Tordaza.BowTieXP.Data.JobTitle)caseFile.GetNullValueForType(typeof(Tordaza.BowTieXP.Data.JobTitle)));
            // True until the first section is written, so the page break goes between sections and
            // never before the first.
            bool flag = true;
            using (List<Tordaza.BowTieXP.Data.Priority>.Enumerator enumerator = list.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Tordaza.BowTieXP.Data.Priority priority2 = enumerator.Current;
                    List<Tordaza.BowTieXP.Data.Action> list3 = dictionary[priority2];
                    // Empty priorities are skipped, so they get no heading and no page. If no
                    // action qualifies, the document holds only the heading and case line.
                    if (list3.Count > 0)
                    {
                        if (flag)
                        {
                            flag = false;
                        }
                        else
                        {
                            docxHelper.NewPage();
                        }
                        ActionJobTitleComparer comparer = new ActionJobTitleComparer();
                        // The comparer gets the sorted title list with the null title first, so
                        // actions with no party come first in each section.
                        comparer.JobTitleOrder = list2;
                        list3.Sort(comparer);
                        docxHelper.NewLine();
                        docxHelper.SetFont(docxHelper.FontHeader2);
                        docxHelper.Write(priority2.Text);
                        docxHelper.NewLine();
                        foreach (Tordaza.BowTieXP.Data.Action org in list3)
                        {
                            this.WriteAction(caseFile, docxHelper, org);
                        }
                    }
                }
            }
            docxHelper.SaveDocument(caseFileReportDownloadPath);
            BowTieReportSectionBase.FinishReport(caseFileReportDownloadPath);
        }
    }
}
