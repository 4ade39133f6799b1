/*
 * Remembers which worksheet last got a header, so a new header is written whenever the active
 * sheet changes between entities.
 */
using System.Collections;

using Ralnono.Reporting;
using Ralnono.XL;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Writes lists of entities (systems, causes, categories) to the active sheet: the column
    /// header once per sheet, before its first entity, then a row per entity with its code and
    /// description.
    /// </summary>
    internal sealed class SheetWriter
    {
        private static readonly int[] ColumnWidths = new int[] { 20, 80 };
        /// <summary>
        /// Compared by reference with the active sheet; null until the first header is written.
        /// </summary>
        private object headerSheet = null;

        public void WriteList(XLHelper rptGenerator, IEnumerable entities)
        {
            foreach (Entity entity in entities)
            {
                // The header waits for an entity because its labels come from that entity's type,
                // so an empty list writes nothing.
                if (headerSheet != rptGenerator.Workbook.ActiveWorksheet) WriteHeader(rptGenerator, entity);
                Cell[] rowValues = rptGenerator.GetNewCells(ColumnWidths);
                Cell.SetFont(rowValues, rptGenerator.FontTableColumnData);
                // An entity without a code leaves this column empty; one without a description
                // shows its ToString() text.
                rowValues[0].Value = entity is IHasCode coded ? coded.Code : "";
                rowValues[1].Value = entity is IHasDescription described ? described.Description : entity.ToString();
                rptGenerator.WriteTableRow(rowValues);
            }
        }

        private void WriteHeader(XLHelper rptGenerator, Entity entity)
        {
            Cell[] rowHeaders = rptGenerator.GetNewCells(ColumnWidths);
            Cell.SetFont(rowHeaders, rptGenerator.FontTableColumnHeader);
            // Labels follow the first entity's type and are kept for later entities of other types
            // on the same sheet.
            TypeDescription description = entity.OwningBowTieCaseFile.GetTypeDescriptionObject(entity.GetType());
            rowHeaders[0].Value = description.GetPropertyDescription("Code");
            rowHeaders[1].Value = description.GetPropertyDescription("Description");
            rptGenerator.WriteTableRow(rowHeaders);
            headerSheet = rptGenerator.Workbook.ActiveWorksheet;
        }
    }
}
