using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Writes clip entities as a table that ClipEntityImportHelper reads back: one row per clip
    /// entity with its sheet (group), type, id, parent id, code, name, description and property
    /// values; children and links follow their parent with its id as their parent id.
    /// </summary>
    public class ClipEntityExporter
    {
        /// <summary>Excel's limit on the text of one cell; longer text is cut off.</summary>
        private const int MaxCellTextLength = 32767;

        private readonly BowTieCaseFile caseFile;
        private readonly List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
        private readonly List<string> columns = new List<string> { "Sheet", "Type", "Id", "Parent Id", "Code", "Name", "Description" };

        public ClipEntityExporter(BowTieCaseFile caseFile)
        {
            this.caseFile = caseFile;
        }

        /// <summary>Adds the rows of the clip entities (and their children and links) under the sheet name.</summary>
        public void AddSheet(string name, List<ClipEntity> clipEntities, ref bool contentTruncated)
        {
            foreach (ClipEntity clipEntity in clipEntities)
                AddRow(name, clipEntity, "", ref contentTruncated);
        }

        private void AddRow(string sheet, ClipEntity clipEntity, string parentId, ref bool contentTruncated)
        {
            string code, name, description;
            clipEntity.GetCodeNameAndDescriptionValues(caseFile, out code, out name, out description);
            string id = (rows.Count + 1).ToString();
            Dictionary<string, string> row = new Dictionary<string, string>();
            row["Sheet"] = sheet;
            row["Type"] = clipEntity.EntityType == null ? "" : caseFile.GetTypeDescription(clipEntity.EntityType);
            row["Id"] = id;
            row["Parent Id"] = parentId;
            row["Code"] = code;
            row["Name"] = name;
            row["Description"] = description;
            foreach (ClipProperty property in clipEntity.Properties.Where(p => p.Value != null && !row.ContainsKey(p.PropertyName)))
            {
                if (!columns.Contains(property.PropertyName)) columns.Add(property.PropertyName);
                row[property.PropertyName] = property.Value.ToString();
            }
            foreach (string key in row.Keys.ToList())
                if (row[key] != null && row[key].Length > MaxCellTextLength)
                {
                    row[key] = row[key].Substring(0, MaxCellTextLength);
                    contentTruncated = true;
                }
            rows.Add(row);
            foreach (ClipEntity child in clipEntity.Children.Concat(clipEntity.Links))
                AddRow(sheet, child, id, ref contentTruncated);
        }

        /// <summary>Writes the table as comma separated values, which the spreadsheet program opens.</summary>
        public void WriteToExcel(string filename)
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine(string.Join(",", columns.Select(Quote)));
            foreach (Dictionary<string, string> row in rows)
                text.AppendLine(string.Join(",", columns.Select(c => Quote(row.ContainsKey(c) ? row[c] : ""))));
            File.WriteAllText(filename, text.ToString(), Encoding.UTF8);
        }

        private static string Quote(string value)
        {
            return "\"" + (value ?? "").Replace("\"", "\"\"") + "\"";
        }
    }
}
