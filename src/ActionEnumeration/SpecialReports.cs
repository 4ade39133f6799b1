/*
 * Builds three report sections on BowTieReportSectionBase: two export the Tripod and BSCAT
 * incident cause hierarchies to a spreadsheet workbook, one worksheet per level, and the third
 * writes a caller-supplied block of text into a word-processing document. In each class,
 * GenerateReport passes the base's CaseContext and CaseFileTitle to a private writer. That writer
 * configures a new helper, opens the document, writes the content, saves it under a generated file
 * name and passes that same path to FinishReport. The text report writes whatever Text holds when
 * GenerateReport runs, so Text must be set first. The two spreadsheet reports also publish tree
 * view filter criteria: the incident lookup and incident containers as required types, and their
 * own three level containers as alternatives.
 */
using System;
using System.IO;
using System.Web;
using System.Xml.Schema;
using System.ComponentModel;
using System.Drawing;
using System.Data;

using BowTieXPData = Tordaza.BowTieXP.Data;

namespace ActionEnumeration {
    /// <summary>
    /// Exports the three Tripod cause levels, with level 1 on the first worksheet, level 2 on the
    /// second and level 3 on the third.
    /// </summary>
    public sealed class TripodCaseFileReport : BowTieReportSectionBase, BowTieXPData.IHasTreeViewFilterTopLevelCriteria
    {
        #region Constructors (2) 

        /// <summary>
        /// Chains to the public constructor with an empty case file created by the base class, so
        /// the icon is set the same way on both paths.
        /// </summary>
        private TripodCaseFileReport ()
            : this (BowTieReportSectionBase.CreateEmptyCaseFile()) {
        }
        /// <summary>
        /// Default Constructor
        /// </summary>
        public TripodCaseFileReport (BowTieXPData.BowTieCaseFile caseFile) : base (caseFile)
        {
            // Marks the section with the list report icon, which it shares with the BSCAT report.
            Icon = ReportIcons.ListReport;
        }

        #endregion Constructors 

        #region Methods (1) 

        private void RunExport()
        {
            GenerateReport();
        }

        #endregion Methods 

        #region Properties (5) 

        /// <summary>
        /// Gets the sub title used in the report; ie; in the column head for the specific report.
        /// </summary>
        /// <value>The sub title.</value>
        public override string Title => ReportStrings.RptListTripodLists_TripodCategoryLists;

        /// <summary>
        /// Uses the same lists category as the BSCAT report, so both are grouped together.
        /// </summary>
        public override string Category => ReportStrings.Report_Category_Lists;

        public override string Description => String.Empty;

        /// <summary>
        /// The array holds a single element, the bitwise combination of the IncidentXP and Tripod
        /// flags.
        /// </summary>
        public override BowTieXPData.BowTieCaseFile.LicenseEnum[] RequiredLicenses => new BowTieXPData.BowTieCaseFile.LicenseEnum[] { BowTieXPData.BowTieCaseFile.LicenseEnum.IncidentXP | BowTieXPData.BowTieCaseFile.LicenseEnum.Tripod };

        /// <summary>
        /// The display name is looked up in the string table by numeric key, while Title comes from
        /// ReportStrings.
        /// </summary>
        public override string ReportName => StringTable.GetResourceString(398996);

        #endregion Properties 

        #region Overrides (1) 

        /// <summary>
        /// Each call writes and finishes one new workbook file, built from the current CaseContext
        /// and CaseFileTitle.
        /// </summary>
        public override void GenerateReport()
        {
            WriteReport(CaseContext, CaseFileTitle);
        }

        #endregion Overrides 
        
        #region Interface IHasTreeViewFilterTopLevelCriteria

        /// <summary>
        /// A new criteria object is built on every read, so changes made to one returned instance
        /// never reach the next caller.
        /// </summary>
        public BowTieXPData.TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get {
                return new BowTieXPData.TreeViewFilterTopLevelCrit {
                    Required = new Type[] {
                                typeof(BowTieXPData.IncidentLookupContainer),
                                typeof(BowTieXPData.Incidents.IncidentContainer)
                                },
                    AnyOf = new Type[] {
                                typeof(BowTieXPData.Incidents.Tripod.TripodLevel1CauseContainer),
                                typeof(BowTieXPData.Incidents.Tripod.TripodLevel2CauseContainer),
                                typeof(BowTieXPData.Incidents.Tripod.TripodLevel3CauseContainer)
                            }
                };
            }

        }

        #endregion Interface Properties

        #region Private Methods.

        //--------------------------------

        private void WriteReport(BowTieXPData.BowTieCaseFile caseFile, string caseFileTitle)
        {
            // A fresh helper per call means font and layout settings from an earlier export cannot
            // carry over.
            var xlHelper       = new Ralnono.XL.XLHelper();

            // The extension comes from the helper itself, so the file name always matches the
            // format that SaveDocument writes.
            var TempCaseFileName            = BowTieReportSectionBase.GenerateOutputFileName() + xlHelper.FileExtension;

            xlHelper.CaseFileName                   = caseFileTitle;
            xlHelper.SubTitle                   = Title;

            // An 8-point base font, no cell wrapping and fixed rather than percentage column
            // widths are all set before the document is opened and the sheets are written.
            xlHelper.SetFontBaseProperties        (8f);
            xlHelper.UseCellTextWrapping            = false;
            xlHelper.UseCellWidthPercentages       = false;

            // The document is opened before the sheet overload runs, because that overload works
            // on xlHelper.Workbook.ActiveWorksheet.
            xlHelper.OpenDocument(true);

            WriteReport(xlHelper, caseFile);

            // The same generated path is used for saving and for FinishReport, so the base
            // receives exactly the file that was written.
            xlHelper.SaveDocument    ( TempCaseFileName);

            BowTieReportSectionBase.FinishReport    (TempCaseFileName);
        }




        /// <summary>
        /// Handles each level in the same three steps: it names the active sheet, writes that
        /// level's causes into it, then calls NewPage before the next level. The order of the
        /// levels sets the order of the sheets.
        /// </summary>
        private void WriteReport(Ralnono.XL.XLHelper xlHelper, BowTieXPData.BowTieCaseFile caseFile)
        {
            // A single SheetWriter is reused for all three levels.
            var listWriter  = new SheetWriter () {  };

            // The sheet name is the case file's plural description of the level type, passed
            // through GetValidSheetName before it is assigned to the worksheet.
            var Name = xlHelper.GetValidSheetName ( caseFile.GetPluralTypeDescription(typeof(BowTieXPData.Incidents.Tripod.TripodLevel1Cause)));
            xlHelper.Workbook.ActiveWorksheet.Name        = Name;
            listWriter.WriteList                                  ( xlHelper, caseFile.TripodLevel1CauseContainer.TripodLevel1Causes);
            
            // NewPage is called between levels so that the next name and list go to the worksheet
            // that is active after it.
            xlHelper.NewPage();

            Name = xlHelper.GetValidSheetName ( caseFile.GetPluralTypeDescription(typeof(BowTieXPData.Incidents.Tripod.TripodLevel2Cause)));
            xlHelper.Workbook.ActiveWorksheet.Name        = Name;
            listWriter.WriteList                                  ( xlHelper, caseFile.TripodLevel2CauseContainer.TripodLevel2Causes);

            xlHelper.NewPage();

            Name = xlHelper.GetValidSheetName ( caseFile.GetPluralTypeDescription(typeof(BowTieXPData.Incidents.Tripod.TripodLevel3Cause)));
            xlHelper.Workbook.ActiveWorksheet.Name        = Name;
            listWriter.WriteList                                  ( xlHelper, caseFile.TripodLevel3CauseContainer.TripodLevel3Causes);

            // After level 3 is written, the first worksheet, level 1, is selected again.
            xlHelper.Workbook.Worksheets [0].Select ();
        }

        #endregion Private Methods
    }
}

namespace ActionEnumeration {

    /// <summary>
    /// Mirrors the Tripod report but exports the three BSCAT cause levels and requires the BSCAT
    /// licence flag in place of Tripod.
    /// </summary>
    public sealed class BscatCaseFileReport : BowTieReportSectionBase, BowTieXPData.IHasTreeViewFilterTopLevelCriteria
    {
        #region Constructors (2) 

        /// <summary>
        /// Chains to the public constructor with an empty case file from the base class.
        /// </summary>
        private BscatCaseFileReport ()
            : this (BowTieReportSectionBase.CreateEmptyCaseFile()) {
        }
        /// <summary>
        /// Default Constructor
        /// </summary>
        public BscatCaseFileReport (BowTieXPData.BowTieCaseFile caseFile) : base(caseFile)
        {
            Icon = ReportIcons.ListReport;
        }

        #endregion Constructors 

        #region Methods (1)

        private void RunExport()
        {
            GenerateReport();
        }

        #endregion Methods 

        #region Properties (5)

        /// <summary>
        /// Gets the sub title used in the report; ie; in the column head for the specific report.
        /// </summary>
        /// <value>The sub title.</value>
        public override string Title => ReportStrings.RptListBscatLists_BSCATLists;

        public override string Category => ReportStrings.Report_Category_Lists;

        public override string Description => String.Empty;

        /// <summary>
        /// One element, the bitwise combination of the IncidentXP and Bscat flags.
        /// </summary>
        public override BowTieXPData.BowTieCaseFile.LicenseEnum[] RequiredLicenses => new BowTieXPData.BowTieCaseFile.LicenseEnum[] { BowTieXPData.BowTieCaseFile.LicenseEnum.IncidentXP | BowTieXPData.BowTieCaseFile.LicenseEnum.Bscat };
        public override string ReportName => StringTable.GetResourceString(399019);

        #endregion Properties 

        #region Overrides (1) 

        /// <summary>
        /// Produces one new workbook per call from CaseContext and CaseFileTitle.
        /// </summary>
        public override void GenerateReport()
        {
            WriteReport(CaseContext, CaseFileTitle);
        }

        #endregion Overrides 

        #region Interface IHasTreeViewFilterTopLevelCriteria

        /// <summary>
        /// Built anew on each read, with the three BSCAT level containers as the AnyOf
        /// alternatives.
        /// </summary>
        public BowTieXPData.TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get {
                return new BowTieXPData.TreeViewFilterTopLevelCrit {
                    Required = new Type[] {
                                typeof(BowTieXPData.IncidentLookupContainer),
                                typeof(BowTieXPData.Incidents.IncidentContainer)
                                },
                    AnyOf = new Type[] {
                                typeof(BowTieXPData.Incidents.Bscat.BscatLevel1CauseContainer),
                                typeof(BowTieXPData.Incidents.Bscat.BscatLevel2CauseContainer),
                                typeof(BowTieXPData.Incidents.Bscat.BscatLevel3CauseContainer)
                            }
                };
            }

        }

        #endregion Interface Properties

        #region Private Methods.
        /// <summary>
        /// Follows the same sequence as the Tripod writer: configure, open, write the sheets, save
        /// to the generated path and finish.
        /// </summary>
        private void WriteReport(BowTieXPData.BowTieCaseFile caseFile, string caseFileTitle)
        {
            var xlHelper       = new Ralnono.XL.XLHelper ();

            var TempCaseFileName            = BowTieReportSectionBase.GenerateOutputFileName() + xlHelper.FileExtension;

            xlHelper.CaseFileName                   = caseFileTitle;
            xlHelper.SubTitle                   = Title;

            xlHelper.SetFontBaseProperties        (8f);
            xlHelper.UseCellTextWrapping            = false;
            xlHelper.UseCellWidthPercentages       = false;

            var workbook = xlHelper.OpenDocument(true);

            WriteReport(xlHelper, caseFile);

            xlHelper.SaveDocument    ( TempCaseFileName);

            BowTieReportSectionBase.FinishReport    (TempCaseFileName);
        }

        //--------------------------------

        private void WriteReport(Ralnono.XL.XLHelper xlHelper, BowTieXPData.BowTieCaseFile caseFile)
        {
            //-------------
            #region Output three sheets, one for each level.

            var listWriter  = new SheetWriter () {  };

            // Level 1 goes first and stays the first worksheet, and that sheet is reselected at
            // the end.
            var Name = xlHelper.GetValidSheetName ( caseFile.GetPluralTypeDescription(typeof(BowTieXPData.Incidents.Bscat.BscatLevel1Cause)));
            xlHelper.Workbook.ActiveWorksheet.Name        = Name;
            listWriter.WriteList                                  ( xlHelper, caseFile.BscatLevel1CauseContainer.BscatLevel1Causes);
            
            // NewPage separates the levels so that each one is written to its own active
            // worksheet.
            xlHelper.NewPage();

            Name = xlHelper.GetValidSheetName ( caseFile.GetPluralTypeDescription(typeof(BowTieXPData.Incidents.Bscat.BscatLevel2Cause)));
            xlHelper.Workbook.ActiveWorksheet.Name        = Name;
            listWriter.WriteList                                  ( xlHelper, caseFile.BscatLevel2CauseContainer.BscatLevel2Causes);

            xlHelper.NewPage();

            Name = xlHelper.GetValidSheetName ( caseFile.GetPluralTypeDescription(typeof(BowTieXPData.Incidents.Bscat.BscatLevel3Cause)));
            xlHelper.Workbook.ActiveWorksheet.Name        = Name;
            listWriter.WriteList                                  ( xlHelper, caseFile.BscatLevel3CauseContainer.BscatLevel3Causes);

            xlHelper.Workbook.Worksheets [0].Select ();

            #endregion
        }

        //--------------------------------



        #endregion Private Methods
    }
}

namespace ActionEnumeration
{
        /// <summary>
        /// Writes the Text property into a word-processing document set in a monospaced font.
        /// Title, Category and Description are all empty, and no license restriction applies.
        /// </summary>
        public sealed class TextDocumentReport : BowTieReportSectionBase
        {
            #region Constructors (2)

            /// <summary>
            /// Chains to the public constructor with an empty case file, so InList and Text are
            /// initialised on both paths.
            /// </summary>
            private TextDocumentReport()
                : this(BowTieReportSectionBase.CreateEmptyCaseFile())
            {
            }
            /// <summary>
            /// Default Constructor
            /// </summary>
            public TextDocumentReport(BowTieXPData.BowTieCaseFile caseFile)
                : base(caseFile)
            {
                InList = false;
                // Starting from an empty string means a report generated before Text is assigned
                // writes empty content instead of passing null to Write.
                Text = String.Empty;
            }


            #endregion Constructors

            #region Methods (1)

            private void RunExport()
            {
                GenerateReport();
            }

            #endregion Methods

            #region Properties (5)

            /// <summary>
            /// Gets the sub title used in the report; ie; in the column head for the specific report.
            /// </summary>
            /// <value>The sub title.</value>
            public override string Title => String.Empty;

            public override string Category => String.Empty;

            public override string Description => String.Empty;

            /// <summary>
            /// The single AnyLicense entry makes this report available whatever licences the case
            /// file holds.
            /// </summary>
            public override BowTieXPData.BowTieCaseFile.LicenseEnum[] RequiredLicenses => new BowTieXPData.BowTieCaseFile.LicenseEnum[] { BowTieXPData.BowTieCaseFile.LicenseEnum.AnyLicense };

            public override string ReportName => StringTable.GetResourceString(399040);

            #endregion Properties

            #region Overrides (1)

            /// <summary>
            /// Captures Text as it is at the moment of the call, so callers assign Text before
            /// invoking this method.
            /// </summary>
            public override void GenerateReport()
            {
                WriteTextReport(CaseContext, CaseFileTitle);
            }

            #endregion Overrides

            #region Public Properties.


            /// <summary>
            /// The content written verbatim into the document body. Nothing in this class reads or
            /// changes it, apart from the constructor and the writer.
            /// </summary>
            public string Text { get; set; }


            #endregion Public Properties.

            #region Private Methods.
            private void WriteTextReport(BowTieXPData.BowTieCaseFile caseFile, string caseFileTitle)
            {
                // The helper comes from DocxHelperFactory, which also initialises the document
                // further down.
                var docxHelper = DocxHelperFactory.CreateDocxHelper();

                var TempCaseFileName = BowTieReportSectionBase.GenerateOutputFileName() + docxHelper.FileExtension;

                docxHelper.CaseFileName = caseFileTitle;
                // Unlike the spreadsheet reports, the subtitle goes through caseFile.ToTerm
                // instead of using Title directly.
                docxHelper.SubTitle = caseFile.ToTerm(Title);

                docxHelper.SetFontBaseProperties(9f);

                // The base font is set before initialisation. The monospaced font is applied
                // afterwards, so the text is written in an 8-point regular generic monospace face
                // rather than the 9-point base font.
                DocxHelperFactory.InitializeDocument(docxHelper, false);

                docxHelper.SetFont(new Font(System.Drawing.FontFamily.GenericMonospace, 8, System.Drawing.FontStyle.Regular));

                // The text is written, then saved under the generated name, which is the path
                // later handed to FinishReport.
                docxHelper.Write(Text);
                docxHelper.SaveDocument(TempCaseFileName);

                BowTieReportSectionBase.FinishReport(TempCaseFileName);
            }
            #endregion Private Methods
        }
}
