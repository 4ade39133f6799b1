/*
 * Builds a Word document with one section per hazard: a heading, then a separate small diagram for
 * each threat and each consequence. GenerateReport picks the hazards to write. It uses the Hazards
 * property, or every hazard in every bow-tie group when that property is null or empty.
 * CreateDocument then writes each hazard through WriteHazard, WriteEntityDiagrams and
 * WriteEntityDiagram. The document is saved under a generated file name and passed to
 * FinishReport. When the case file holds no hazards at all, no document is created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralnono.OpenXml.Docx;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;

namespace ActionEnumeration
{
    public sealed class CutOutDiagramReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        private CutOutDiagramReport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private IEnumerable<Hazard> hazards;

        public CutOutDiagramReport(BowTieCaseFile caseFile)
            : base(caseFile)
        {
        }

        private void RunReport()
        {
            GenerateReport();
        }

        public override string Title
        {
            get
            {
                return ReportStrings.RptHazardsCutOutDiagrams_CutOutDiagrams;
            }
        }

        public override string Category
        {
            get
            {
                return StringTable.GetResourceString(259198);
            }
        }

        public override string Description
        {
            get
            {
                return ReportStrings.RptHazardsCutOutDiagrams_ReportWithSeparateDiagramsForThreatS;
            }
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
            get
            {
                return StringTable.GetResourceString(398690);
            }
        }
        public IEnumerable<Hazard> Hazards
        {
            get { return hazards; }
            set { hazards = value; }
        }

        public override void GenerateReport()
        {
            if ((Hazards == null) || (!Hazards.Any()))
                Hazards = CaseContext.BowTieGroupContainer.BowTieGroups.SelectMany(group => group.GetAllContainedOfType<Hazard>());

            // Reached only when the case file itself contains no hazards. The method returns
            // before a document or output file exists, and FinishReport is not called.
            if ((Hazards == null) || (!Hazards.Any()))
                return;

            // A title that is empty or only whitespace falls back to the untitled text before
            // being passed through ToTerm.
            string caseFileTitle = CaseFileTitle.Trim();
            if (caseFileTitle.Length == 0)
                caseFileTitle = ReportStrings.Report_Untitled;

            DocxHelper docx = CreateDocument(Hazards, CaseContext.ToTerm(caseFileTitle));
            string fileName = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;
            docx.SaveDocument(fileName);
            BowTieReportSectionBase.FinishReport(fileName);
        }

        /// <summary>
        /// A new criteria object is built on every read, requiring a BowTieGroupContainer as the
        /// top-level selection.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit criteria = new TreeViewFilterTopLevelCrit();
                criteria.Required = new System.Type[] { typeof(BowTieGroupContainer) };
                return criteria;
            }
        }

        /// <summary>
        /// Requires at least one hazard, since First throws on an empty sequence. The first hazard
        /// is written without a page break and every later one is preceded by NewPage, so the
        /// document never starts with a blank page.
        /// </summary>
        private static DocxHelper CreateDocument(IEnumerable<Hazard> hazards, string caseFileTitle)
        {
            BowTieCaseFile caseFile = hazards.First().OwningBowTieCaseFile;
            DocxHelper docx = DocxHelperFactory.CreateDocxHelper();

            docx.CaseFileName = caseFileTitle;
            docx.SubTitle = ReportStrings.RptHazardsCutOutDiagrams_CutOutDiagrams;
            DocxHelperFactory.InitializeDocument(docx);

            WriteHazard(docx, hazards.First(), 2000);
            foreach (var hazard in hazards.Skip(1))
            {
                docx.NewPage();
                WriteHazard(docx, hazard, 2000);
            }

            return docx;
        }
        /// <summary>
        /// Each section is written only when the hazard has entries. WriteEntityDiagrams throws
        /// ArgumentException on an empty sequence, so these Any checks are what keep a hazard with
        /// no threats or consequences from failing the report.
        /// </summary>
        private static void WriteHazard(DocxHelper docx, Hazard hazard, int maxSize)
        {
            string heading = String.Format(StringTable.GetResourceString(398739), hazard.Name, hazard.TopEvent);

            docx.SetFont(docx.FontHeader1);
            docx.Write(heading);

            if (hazard.Threats.Any())
                WriteEntityDiagrams(docx, hazard.Threats, maxSize);
            if (hazard.Consequences.Any())
                WriteEntityDiagrams(docx, hazard.Consequences, maxSize);
        }
        /// <summary>
        /// The section heading is built from the name of TEntity, which is inferred from the
        /// element type of the collection passed in. Two blank lines precede the heading, and one
        /// line break precedes each diagram.
        /// </summary>
        private static void WriteEntityDiagrams<TEntity>(DocxHelper docx, IEnumerable<TEntity> entities, int maxSize)
            where TEntity : Tordaza.BowTieXP.Data.GraphableEntity
        {
            if (!entities.Any())
                throw new System.ArgumentException(StringTable.GetResourceString(398758));

            docx.SetFont(docx.FontHeader2);
            docx.NewLine();
            docx.NewLine();
            BowTieCaseFile caseFile = entities.First().OwningBowTieCaseFile;
            docx.Write(caseFile.ToTerm(string.Format(StringTable.GetResourceString(8255), typeof(TEntity).Name)));
            docx.NewLine();
            foreach (var entity in entities)
            {
                docx.NewLine();
                WriteEntityDiagram(docx, entity, maxSize);
            }
        }
        private static void WriteEntityDiagram(DocxHelper docx, Entity entity, float maxSize)
        {
            // The diagram is drawn from the owning hazard, so an entity that is not nested under a
            // hazard cannot be rendered and is rejected.
            Hazard hazard = entity.GetNearestParent<Hazard>();
            if (hazard == null)
                throw new System.ArgumentException(StringTable.GetResourceString(398801));

            // The whole hazard is passed to the image generator, but with a filter stack built
            // from this entity in HideNonSelected mode.
            DescendantFilter descendantFilter = new DescendantFilter(entity);
            FilterStack filterStack = new FilterStack(DiagramFilterMode.HideNonSelected, descendantFilter);

            ImageOptions imageOptions = BowTieReportSectionBase.CreateImageOptions();
            // The size limits are derived from the usable page width. For example, a
            // NetDocumentWidth of 600 gives maxWidth ≈ 121.1 and maxHeight ≈ 121.1 / 1.414 × 0.8 ≈
            // 68.5.
            float maxWidth = docx.NetDocumentWidth * 0.20189784f;
            float maxHeight = maxWidth / 1.414f * 0.8f;
            imageOptions.MinimumScaleFactor = 0.8f;
            imageOptions.MaxWidth = maxWidth;
            imageOptions.MaxHeight = maxHeight;

            // The stream is disposed as soon as InsertImage returns, so the image data has to be
            // consumed within that call.
            using (MemoryStream imageStream = new MemoryStream())
            {
                ImageGenerator.DrawImage(hazard, imageOptions, imageStream, filterStack);
                // RenderedWidth and RenderedHeight are read after DrawImage has run, and the image
                // is inserted at 96 dpi on both axes.
                docx.InsertImage(
                    imageStream,
                    imageOptions.ImageFormat,
                    imageOptions.RenderedWidth,
                    imageOptions.RenderedHeight,
                    96f,
                    96f
                    );
            }
        }
    }
}
