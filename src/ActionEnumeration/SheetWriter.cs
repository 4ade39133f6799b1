using System.Collections.Generic;

using Ralnono.Reporting;
using Ralnono.XL;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Writes lists of systems to one sheet: the column header once, before the first system, then
    /// a row per system with its code and description.
    /// </summary>
    internal sealed class SheetWriter
    {
        private static readonly int[] ColumnWidths = new int[] { 20, 80 };
        private bool headerWritten = false;

        public void GenerateReport(XLHelper rptGenerator, IEnumerable<BowTieSystem> systems)
        {
            foreach (BowTieSystem system in systems)
            {
                if (!headerWritten) WriteHeader(rptGenerator, system.OwningBowTieCaseFile);
                Cell[] rowValues = rptGenerator.GetNewCells(ColumnWidths);
                Cell.SetFont(rowValues, rptGenerator.FontTableColumnData);
                rowValues[0].Value = system.Code;
                rowValues[1].Value = system.Description;
                rptGenerator.WriteTableRow(rowValues);
            }
        }

        private void WriteHeader(XLHelper rptGenerator, BowTieCaseFile caseFile)
        {
            Cell[] rowHeaders = rptGenerator.GetNewCells(ColumnWidths);
            Cell.SetFont(rowHeaders, rptGenerator.FontTableColumnHeader);
            TypeDescription description = caseFile.GetTypeDescriptionObject(typeof(BowTieSystem));
            rowHeaders[0].Value = description.GetPropertyDescription("Code");
            rowHeaders[1].Value = description.GetPropertyDescription("Description");
            rptGenerator.WriteTableRow(rowHeaders);
            headerWritten = true;
        }
    }
}
