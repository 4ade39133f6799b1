using Tordaza.BowTieXP.Data;
using Ralnono.Reporting;
using Ralnono.OpenXml.Docx;

namespace BowTieReports
{
    public abstract partial class BowTieReportSectionBase
    {
        /// <summary>
        /// The depth of the chain below a threat or consequence: 0 for no children, else one more
        /// than the deepest child's chain.
        /// </summary>
        protected static int ChainLength(IBowTieList children)
        {
            int longest = 0;
            foreach (Entity child in children)
            {
                int length = 1 + ChainLength(child.Children);
                if (length > longest) longest = length;
            }
            return longest;
        }

        /// <summary>
        /// One row per entity of the chain, indented by 5 per level under the header rows of
        /// WriteThreats and WriteConsequences, each followed by its own children one level deeper.
        /// </summary>
        protected void ExportChain(DocxHelper docxHelper, BowTieCaseFile owningBowTieCaseFile, int level, IBowTieList children, bool includeAdditionalBowTieControls, bool includeBarrierProperties)
        {
            foreach (Entity child in children)
            {
                int[] cellWidths = new int[] { level * 5, 100 - level * 5 };
                if (includeBarrierProperties) cellWidths = new int[] { level * 5, 50 - level * 5, 25, 25 };

                Cell[] cells = docxHelper.GetNewCells(cellWidths);
                Cell.SetBorders(cells, true);
                Cell.SetFont(cells, docxHelper.FontTableColumnData);
                Cell.SetColors(cells, System.Drawing.Color.Black, System.Drawing.Color.White);
                cells[1].Value = child.ToString();
                IHasDescription described = child as IHasDescription;
                if (includeBarrierProperties && described != null) cells[3].Value = described.Description;
                docxHelper.WriteTableRow(cells);
                ExportChain(docxHelper, owningBowTieCaseFile, level + 1, child.Children, includeAdditionalBowTieControls, includeBarrierProperties);
            }
        }
    }
}
