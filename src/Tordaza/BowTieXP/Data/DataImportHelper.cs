using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ClosedXML.Excel;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Reads a spreadsheet (Excel workbook) or CSV file into a table for importing entities: the
    /// first row gives the column names, each further row one entity.
    /// </summary>
    public static class DataImportHelper
    {
        public enum FileTypes
        {
            /// <summary>
            /// Not a file type the import knows.
            /// </summary>
            NoMatch,
            /// <summary>
            /// A known spreadsheet type that cannot be read (the binary Excel 97-2003 format).
            /// </summary>
            NotSupported,
            Excel,
            Csv,
        }

        public enum OpenFileOptions
        {
            None,
            /// <summary>
            /// Each Excel cell is returned as an ExcelCellMetadataObject, which also carries the
            /// cell's drop-down validation.
            /// </summary>
            ReturnExcelCellMetadataObjects,
        }

        /// <summary>
        /// The value of an Excel cell with its in-cell drop-down list validation, if it has one.
        /// </summary>
        public class ExcelCellMetadataObject
        {
            public ExcelCellMetadataObject(string value, bool validationInCellDropDown, string validationFormula1)
            {
                Value = value;
                ValidationInCellDropDown = validationInCellDropDown;
                ValidationFormula1 = validationFormula1;
            }

            public string Value { get; private set; }

            public bool ValidationInCellDropDown { get; private set; }

            /// <summary>
            /// The list of the validation (e.g. "Yes,No"), or "".
            /// </summary>
            public string ValidationFormula1 { get; private set; }

            public override string ToString()
            {
                return Value;
            }
        }

        public static FileTypes GetFileType(string path)
        {
            switch (Path.GetExtension(path ?? "").ToLowerInvariant())
            {
                case ".xlsx":
                case ".xlsm":
                    return FileTypes.Excel;
                case ".csv":
                    return FileTypes.Csv;
                case ".xls":
                    return FileTypes.NotSupported;
                default:
                    return FileTypes.NoMatch;
            }
        }

        public static bool IsExcelFile(string path)
        {
            return GetFileType(path) == FileTypes.Excel;
        }

        public static string[] GetExcelSheetNames(string path, FileTypes fileType)
        {
            if (fileType != FileTypes.Excel)
                return new string[0];
            using (XLWorkbook workbook = OpenWorkbook(path))
                return workbook.Worksheets.Select(w => w.Name).ToArray();
        }

        private static XLWorkbook OpenWorkbook(string path)
        {
            // Shared read access, so a workbook that is open in Excel can still be read.
            using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new XLWorkbook(stream);
        }

        public static DataTable OpenFile(string path, string sheetName, FileTypes fileType)
        {
            return OpenFile(path, sheetName, fileType, OpenFileOptions.None);
        }

        /// <summary>
        /// The sheet (for an Excel file; the first one when no name is given) or the CSV file as a
        /// table. Columns are named after the first row; every value is text, or an
        /// ExcelCellMetadataObject when asked for.
        /// </summary>
        public static DataTable OpenFile(string path, string sheetName, FileTypes fileType, OpenFileOptions options)
        {
            switch (fileType)
            {
                case FileTypes.Excel:
                    return ReadSheet(path, sheetName, options);
                case FileTypes.Csv:
                    return ReadCsv(path);
                default:
                    throw new NotSupportedException("File type not supported: " + path);
            }
        }

        private static DataTable ReadSheet(string path, string sheetName, OpenFileOptions options)
        {
            bool withMetadata = options == OpenFileOptions.ReturnExcelCellMetadataObjects;
            DataTable table = new DataTable(sheetName ?? "");
            using (XLWorkbook workbook = OpenWorkbook(path))
            {
                IXLWorksheet sheet = string.IsNullOrEmpty(sheetName) ? workbook.Worksheets.First() : workbook.Worksheet(sheetName);
                IXLRange used = sheet.RangeUsed();
                if (used == null)
                    return table;
                int firstRow = used.FirstRow().RowNumber(), lastRow = used.LastRow().RowNumber();
                int firstColumn = used.FirstColumn().ColumnNumber(), lastColumn = used.LastColumn().ColumnNumber();
                List<string> names = new List<string>();
                for (int c = firstColumn; c <= lastColumn; c++)
                    names.Add(sheet.Cell(firstRow, c).GetFormattedString(CultureInfo.CurrentCulture));
                AddColumns(table, names, withMetadata ? typeof(object) : typeof(string));
                for (int r = firstRow + 1; r <= lastRow; r++)
                {
                    DataRow row = table.NewRow();
                    for (int c = firstColumn; c <= lastColumn; c++)
                    {
                        IXLCell cell = sheet.Cell(r, c);
                        string text = cell.GetFormattedString(CultureInfo.CurrentCulture);
                        if (withMetadata)
                        {
                            bool dropDown = false;
                            string list = "";
                            if (cell.HasDataValidation)
                            {
                                IXLDataValidation validation = cell.GetDataValidation();
                                if (validation.AllowedValues == XLAllowedValues.List)
                                {
                                    dropDown = validation.InCellDropdown;
                                    list = (validation.Value ?? "").Trim('"');
                                }
                            }
                            row[c - firstColumn] = new ExcelCellMetadataObject(text, dropDown, list);
                        }
                        else
                            row[c - firstColumn] = text;
                    }
                    table.Rows.Add(row);
                }
            }
            return table;
        }

        private static void AddColumns(DataTable table, List<string> names, Type type)
        {
            for (int i = 0; i < names.Count; i++)
            {
                string name = names[i].Trim();
                if (name == "")
                    name = "Column" + (i + 1);
                string unique = name;
                for (int n = 2; table.Columns.Contains(unique); n++)
                    unique = name + n;
                table.Columns.Add(unique, type);
            }
        }

        /// <summary>
        /// A CSV file in the current culture's list separator (or a comma), with values in double
        /// quotes where they hold the separator, quotes or line breaks.
        /// </summary>
        private static DataTable ReadCsv(string path)
        {
            string content = File.ReadAllText(path);
            string separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            char delimiter = separator.Length == 1 && content.Contains(separator) ? separator[0] : ',';
            List<List<string>> records = ParseCsv(content, delimiter);
            DataTable table = new DataTable(Path.GetFileNameWithoutExtension(path));
            if (records.Count == 0)
                return table;
            AddColumns(table, records[0], typeof(string));
            foreach (List<string> record in records.Skip(1))
            {
                DataRow row = table.NewRow();
                for (int i = 0; i < record.Count && i < table.Columns.Count; i++)
                    row[i] = record[i];
                table.Rows.Add(row);
            }
            return table;
        }

        private static List<List<string>> ParseCsv(string content, char delimiter)
        {
            List<List<string>> records = new List<List<string>>();
            List<string> record = new List<string>();
            StringBuilder value = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < content.Length; i++)
            {
                char ch = content[i];
                if (quoted)
                {
                    if (ch == '"' && i + 1 < content.Length && content[i + 1] == '"')
                    {
                        value.Append('"');
                        i++;
                    }
                    else if (ch == '"')
                        quoted = false;
                    else
                        value.Append(ch);
                }
                else if (ch == '"')
                    quoted = true;
                else if (ch == delimiter)
                {
                    record.Add(value.ToString());
                    value.Clear();
                }
                else if (ch == '\n' || ch == '\r')
                {
                    if (ch == '\r' && i + 1 < content.Length && content[i + 1] == '\n')
                        i++;
                    record.Add(value.ToString());
                    value.Clear();
                    records.Add(record);
                    record = new List<string>();
                }
                else
                    value.Append(ch);
            }
            if (value.Length > 0 || record.Count > 0)
            {
                record.Add(value.ToString());
                records.Add(record);
            }
            return records;
        }

        /// <summary>
        /// The columns of a scrap book export that give each row's entity type ("Type"), its id
        /// ("Id") and the id of its parent row ("Parent Id"); null for a column the table lacks.
        /// </summary>
        public static void GetScrapBookStandardColumns(DataTable table, out DataColumn typeColumn, out DataColumn idColumn, out DataColumn parentIdColumn)
        {
            typeColumn = FindColumn(table, "Type");
            idColumn = FindColumn(table, "Id", "ID");
            parentIdColumn = FindColumn(table, "Parent Id", "ParentId", "Parent");
        }

        private static DataColumn FindColumn(DataTable table, params string[] names)
        {
            foreach (DataColumn column in table.Columns)
                if (names.Any(n => string.Equals(column.ColumnName.Trim(), n, StringComparison.OrdinalIgnoreCase)))
                    return column;
            return null;
        }

        /// <summary>
        /// True when every cell of the row is empty.
        /// </summary>
        public static bool IsEmptyDataRow(DataRow row)
        {
            return row.ItemArray.All(v => v == null || v == DBNull.Value || v.ToString().Trim() == "");
        }

        /// <summary>
        /// Reads a date and time as written in the current culture, else in the invariant
        /// culture or ISO 8601.
        /// </summary>
        public static bool TryImportDateTimeFromString(string text, out DateTime value)
        {
            return DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out value)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value);
        }

        public static bool TryImportDateTimeOffsetFromString(string text, out DateTimeOffset value)
        {
            return DateTimeOffset.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out value)
                || DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
        }
    }
}
