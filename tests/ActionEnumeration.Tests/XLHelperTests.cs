using System.Drawing;
using System.IO;
using ClosedXML.Excel;
using Ralnono.Reporting;
using XLHelper = Ralnono.XL.XLHelper;
using SpreadsheetGear;
using Xunit;

namespace ActionEnumeration.Tests
{
    public class XLHelperTests
    {
        [Fact]
        public void ReportRowsAreSavedWithTheirFormatsAndMerges()
        {
            string fileName = Path.GetTempFileName() + ".xlsx";
            using (XLHelper xl = new XLHelper())
            {
                xl.FontFamily = "Calibri";
                xl.SetFontBaseProperties(8);
                xl.OpenDocument(true);
                xl.UseCellWidthPercentages = true;

                Cell[] cells = xl.GetNewCells(new[] { 20, 30, 50 });
                Cell.SetFont(cells, xl.FontTableColumnHeader);
                Cell.SetColors(cells, Color.Black, Color.LightGray);
                Cell.SetBorders(cells, true);
                cells[0].Value = "Code";
                cells[1].Value = "Name";
                cells[2].Value = "Count";
                xl.WriteTableRow(cells);

                cells = xl.GetNewCells(new[] { 20, 30, 50 });
                // The range is taken before WriteTableRow, while RunningCell.Y still points at the
                // row about to be written. Columns 0 and 1 become A2:B2.
                IRange merge = xl.GetRange(xl.RunningCell.Y, 0, xl.RunningCell.Y, 1);
                cells[0].Value = "C-1 pump";
                cells[2].XLNumberFormat = "0.00";
                cells[2].Value = 3;
                cells[2].HorizontalAlign = HorizontalAlignment.Right;
                xl.WriteTableRow(cells);
                xl.Merge(merge);

                // One split row with frozen panes keeps the header row fixed. This is read back as
                // SplitRow 1.
                xl.Workbook.ActiveWorksheet.WindowInfo.SplitRows = 1;
                xl.Workbook.ActiveWorksheet.WindowInfo.FreezePanes = true;
                xl.SaveDocument(fileName);
            }

            // The file is read back with ClosedXML, so the asserts check what was saved rather
            // than the writer's in-memory state.
            using (XLWorkbook book = new XLWorkbook(fileName))
            {
                IXLWorksheet ws = book.Worksheet(1);
                Assert.Equal("Code", ws.Cell("A1").GetString());
                Assert.True(ws.Cell("B1").Style.Font.Bold);
                Assert.Equal(8, ws.Cell("B1").Style.Font.FontSize);
                Assert.Equal("Calibri", ws.Cell("B1").Style.Font.FontName);
                Assert.Equal(Color.LightGray.ToArgb(), ws.Cell("C1").Style.Fill.BackgroundColor.Color.ToArgb());
                Assert.Equal(XLBorderStyleValues.Thin, ws.Cell("C1").Style.Border.BottomBorder);
                Assert.Equal(3.0, ws.Cell("C2").GetDouble());
                Assert.Equal("0.00", ws.Cell("C2").Style.NumberFormat.Format);
                Assert.Equal(XLAlignmentHorizontalValues.Right, ws.Cell("C2").Style.Alignment.Horizontal);
                Assert.Equal("A2:B2", ws.Cell("A2").MergedRange().RangeAddress.ToString());
                // No orientation is set in this test, so landscape is expected from XLHelper
                // itself.
                Assert.Equal(XLPageOrientation.Landscape, ws.PageSetup.PageOrientation);
                Assert.Equal(1, ws.SheetView.SplitRow);
                Assert.True(ws.Column(3).Width > ws.Column(1).Width);
            }
            File.Delete(fileName);
        }
    }
}
