/*
 * Builds a Word document listing the licensed actions whose action party is one chosen job title.
 * GenerateReport passes the case file, title and SelectedJobTitle to WritePartyReport, which
 * filters, sorts with ActionPartyComparer and writes each action, or writes a "not assigned"
 * message when none match. BuildForUnassignedParty selects the case file's null job title, so the
 * report lists actions that have no party.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
namespace ActionEnumeration
{
    public sealed class ActionsOfPartyReport : BowTieReportSectionBase, Tordaza.BowTieXP.Data.IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Parameterless constructor that chains to the public one with an empty case file from the
        /// base class.
        /// </summary>
        private ActionsOfPartyReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }
        /// <summary>
        /// Starts as null and is read by GenerateReport. It must be set first, because
        /// WritePartyReport reads its Description when building the subtitle.
        /// </summary>
        private Tordaza.BowTieXP.Data.JobTitle selectedJobTitle = null;
        public ActionsOfPartyReport(BowTieCaseFile caseFile) : base(caseFile)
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
                return ReportStrings.RptActionsOfASpecificParty_Title;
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
                return StringTable.GetResourceString(410400);
            }
        }
        /// <summary>
        /// Returns a new criteria object on each read, requiring only the job title container in
        /// the tree view filter.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                return new TreeViewFilterTopLevelCrit
                {
                    Required = new Type[]  
                { 
                    typeof(JobTitleContainer)                             
                }
                };
            }
        }
        public override void GenerateReport()
        {
            this.BuildPartyReport(this.CaseContext, this.CaseFileTitle, this.SelectedJobTitle);
        }
        private void BuildForUnassignedParty()
        {
            // The null job title stands for "no party", so this runs the report for unassigned
            // actions.
            this.SelectedJobTitle = this.CaseContext.JobTitleNullValue;
            this.GenerateReport();
        }
        public Tordaza.BowTieXP.Data.JobTitle SelectedJobTitle
        {
            get
            {
                return this.selectedJobTitle;
            }
            set
            {
                this.selectedJobTitle = value;
            }
        }
        private void BuildPartyReport(BowTieCaseFile caseFile, string caseFileTitle, Tordaza.BowTieXP.Data.JobTitle actionParty)
        {
            this.WritePartyReport(caseFile, caseFileTitle, actionParty);
        }
        /// <summary>
        /// Writes the document in order: set up the helper, collect and filter actions, write the
        /// heading and case line, then the actions or a message, then save and finish.
        /// </summary>
        private void WritePartyReport(BowTieCaseFile caseFile, string caseFileTitle, Tordaza.BowTieXP.Data.JobTitle actionParty)
        {
            caseFile.GetTypeDescriptionObject(typeof(Tordaza.BowTieXP.Data.Action));
            Ralnono.OpenXml.Docx.DocxHelper docxHelper = DocxHelperFactory.CreateDocxHelper();
            // The output path is a generated base name plus the helper's own extension.
            string caseFileReportDownloadPath = BowTieReportSectionBase.GenerateOutputFileName() + docxHelper.FileExtension;
            docxHelper.CaseFileName = caseFileTitle;
            // The subtitle is formatted with the party's description and then converted with
            // ToTerm. With a null actionParty this line throws.
            string text = caseFile.ToTerm(string.Format(ReportStrings.RptActionsOfASpecificParty_SubTitle, actionParty.Description));
            docxHelper.SubTitle = text;
            docxHelper.SetFontBaseProperties(9f);
            DocxHelperFactory.InitializeDocument(docxHelper, false);
            // Only actions passing the licence check are considered.
            IEnumerable<Tordaza.BowTieXP.Data.Action> enumerable = from action in Tordaza.BowTieXP.Data.Action.CollectActions(caseFile)
                                                                     where Tordaza.BowTieXP.Data.Entity.CheckEntityLicensed(action)
                                                                     select action;
            List<Tordaza.BowTieXP.Data.Action> list = new List<Tordaza.BowTieXP.Data.Action>();
            foreach (Tordaza.BowTieXP.Data.Action item in enumerable)
            {
                // Matching uses == on the job title objects, so it includes only actions whose
                // ActionParty is this same value. With the null job title selected, only actions
                // holding that null value match.
                if (item.ActionParty == actionParty)
                {
                    list.Add(item);
                }
            }
            // Orders the matching actions with ActionPartyComparer before any are written.
            list.Sort(new ActionPartyComparer());
            docxHelper.SetFont(docxHelper.FontHeader1);
            docxHelper.Write(text);
            docxHelper.NewLine();
            docxHelper.SetFont(docxHelper.FontSubTitle);
            docxHelper.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, caseFileTitle));
            docxHelper.NewLine();
            // With no matching actions, a FontHeader3 message replaces the list, so the document
            // is never left with only its heading.
            if (list.Count == 0)
            {
                docxHelper.SetFont(docxHelper.FontHeader3);
                string text2 = caseFile.ToTerm(ReportStrings.RptActionsOfASpecificParty_actionPartyNotAssigned);
                docxHelper.Write(text2);
            }
            else
            {
                foreach (Tordaza.BowTieXP.Data.Action org in list)
                {
                    this.WriteAction(caseFile, docxHelper, org);
                }
            }
            docxHelper.SaveDocument(caseFileReportDownloadPath);
            BowTieReportSectionBase.FinishReport(caseFileReportDownloadPath);
        }
    }
}
