using Ralnono.OpenXml.Docx;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Collections.Generic;
using System.Linq;
using Data = Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;

namespace BowTieReports
{
    #region Report Section

    internal abstract class ReportSection
    {
        #region Properties

        public string Text { get; protected set; }

        /// <summary>
        /// Sections are included by default until switched off.
        /// </summary>
        public bool Include { get; set; } = true;

        #endregion

        #region Abstract methods

        /// <summary>
        /// The hazard is optional and may be null.
        /// </summary>
        public abstract void WriteSection(DocxHelper doc, Data.BowTieCaseFile bowtieCaseFile, Data.Hazard selectedHazard);

        #endregion

        #region Static methods

        /// <summary>
        /// Appends a list of entities in tabular format.
        /// </summary>
        /// <param name="doc">The DocxHelper object on which the table should be appended.</param>
        /// <param name="bowtieCaseFile">The Bow-Tie case file.</param>
        /// <param name="entities">List of entities from which the table should be generated.</param>
        /// <param name="headerText">Text shown in table header.</param>
        /// <param name="columns">Number of columns.</param>
        /// <param name="showregulations">Display the regulations column</param>
        internal static void WriteEntityTable(DocxHelper doc, Data.BowTieCaseFile bowtieCaseFile, List<Data.Entity> entities, string headerText, int columns = 2, bool showregulations = true)
        {
            BowTieReportSectionBase.WriteEntityTable(doc, bowtieCaseFile, entities, headerText, columns, showregulations);
        }

        /// <summary>
        /// Returns the options for generating the diagram image in portrait orientation.
        /// </summary>
        /// <returns></returns>
        internal static ImageOptions CreateImageOptions()
        {
            return CreateImageOptions(false);
        }

        /// <summary>
        /// Returns the options for generating the diagram image.
        /// </summary>
        /// <param name="isLandscape"></param>
        /// <returns></returns>
        internal static ImageOptions CreateImageOptions(bool isLandscape)
        {
            var options = new ImageOptions();
            options.IgnoreExpandState = false;

            var portraitMaxWidth = 2000;
            var maxwidth = portraitMaxWidth;
            // The long side is the short side times 1.414, about √2, floored: portrait gives 2000
            // wide by 2828 high, and landscape swaps these to 2828 wide by 2000 high.
            var maxheight = (int)Math.Floor(1.414 * portraitMaxWidth);
            if (isLandscape)
            {
                maxheight = portraitMaxWidth;
                maxwidth = (int)Math.Floor(1.414 * portraitMaxWidth);
            }

            options.MaxWidth = maxwidth;
            options.MaxHeight = maxheight;
            // Orientation comes only from isLandscape.
            options.AutoRotate = false;
            return options;
        }

        /// <summary>
        /// Returns all sections.
        /// </summary>
        /// <returns></returns>
        public static List<ReportSection> CreateSections()
        {
            // The list order is the order of the standard sections. Each call builds new
            // instances, so Include settings made on one list never carry over to another.
            return new List<ReportSection>
                        {
                            new HazardSummarySection(),
                            new HazardDescriptionSection(),
                            new UnplacedBarriersSection(),
                            new ThreatsAndConsequencesSection(),
                            new ComplianceSection(),
                            new SignOffSection(),
                            new ActionSection(),
                            new DocumentLinksSection(),
                            new ManagementSystemSection()
                        };
        }
        public static TableCell[] GetLastRowCells(DocxHelper doc)
        {
            // Returns null, not an empty array, when no table row has been written yet, so callers
            // must check for null before indexing.
            if (doc.LastRowWritten == null)
                return null;
            return doc.LastRowWritten.Elements<TableCell>().ToArray();
        }
        #endregion
    }

    #endregion
}
