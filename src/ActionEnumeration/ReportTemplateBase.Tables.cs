using System;
using System.Linq;
using System.Reflection;
using DocumentFormat.OpenXml.Wordprocessing;
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    public abstract partial class ReportTemplateBase
    {
        /// <summary>
        /// The columns of an actions table; each column names the action property it shows.
        /// </summary>
        public static readonly CellColumn[] ActionTableColumns =
        {
            new CellColumn { ColumnName = "Code", Width = 10 },
            new CellColumn { ColumnName = "Name", Width = 35 },
            new CellColumn { ColumnName = "ActionParty", Width = 20 },
            new CellColumn { ColumnName = "DateTarget", Width = 20 },
            new CellColumn { ColumnName = "Completed", Width = 15 },
        };

        /// <summary>
        /// A table of the actions in the control: a header row of the columns' property
        /// descriptions, then one row per action; with writeHeading, a heading above it.
        /// </summary>
        public static void WriteActionsTable(DocxHelper docx, SdtElement containerControl, BowTieCaseFile caseFile,
            Tordaza.BowTieXP.Data.Action[] actions, CellColumn[] columns, bool writeHeading)
        {
            docx.SdtSetWritingContext(containerControl);
            if (actions.Length == 0) return;
            if (writeHeading) WriteHeading(docx, caseFile.GetPluralTypeDescription(typeof(Tordaza.BowTieXP.Data.Action)));
            Cell[] cells = docx.GetNewCells(columns);
            for (int i = 0; i < cells.Length; i++)
                cells[i].Value = actions[0].GetPropertyDescription(columns[i].ColumnName);
            docx.WriteTableRow(cells);
            foreach (Tordaza.BowTieXP.Data.Action action in actions)
            {
                cells = docx.GetNewCells(columns);
                for (int i = 0; i < cells.Length; i++)
                {
                    PropertyInfo info = action.GetType().GetProperty(columns[i].ColumnName);
                    cells[i].Value = CellText(info == null ? null : info.GetValue(action, null));
                }
                docx.WriteTableRow(cells);
            }
        }

        /// <summary>
        /// A table of the document links in the control: name, description and location, one row
        /// per link; with writeHeading, a heading above it.
        /// </summary>
        public static void WriteDocumentLinksTable(DocxHelper docx, SdtElement containerControl, DocumentLink[] documentLinks, bool writeHeading)
        {
            docx.SdtSetWritingContext(containerControl);
            if (documentLinks.Length == 0) return;
            if (writeHeading) WriteHeading(docx, documentLinks[0].GetPluralTypeDescription());
            int[] cellPercents = { 30, 35, 35 };
            Cell[] cells = docx.GetNewCells(cellPercents);
            cells[0].Value = documentLinks[0].GetPropertyDescription("Name");
            cells[1].Value = documentLinks[0].GetPropertyDescription("Description");
            cells[2].Value = documentLinks[0].GetPropertyDescription("Location");
            docx.WriteTableRow(cells);
            foreach (DocumentLink link in documentLinks)
            {
                cells = docx.GetNewCells(cellPercents);
                cells[0].Value = link.Name;
                cells[1].Value = link.Description;
                cells[2].Value = link.Location;
                docx.WriteTableRow(cells);
            }
        }

        /// <summary>
        /// Fills the report into an opened document: the tagged content controls are collected, the
        /// data gathered and each control filled.
        /// </summary>
        protected void FillDocument(DocxHelper docx)
        {
            ReportDocument = docx.WordprocessingDocument;
            ContentControls.Clear();
            foreach (SdtElement control in ReportDocument.MainDocumentPart.Document.Body.Descendants<SdtElement>().ToList())
            {
                ParseTag(control, out string tag, out string[] options, out string value);
                if (ContentControlTags.Contains(tag)) ContentControls.Add(control);
            }
            PrepareReportData();
            foreach (SdtElement control in ContentControls.ToList())
            {
                ParseTag(control, out string tag, out string[] options, out string value);
                FillContentControl(docx, control, tag, options);
            }
            PostProcess();
            docx.SetWritingContextBody();
        }

        /// <summary>The text of a property value in a table cell; an empty entity or date gives "".</summary>
        private static string CellText(object value)
        {
            Entity entity = value as Entity;
            if (entity != null) return entity.IsNullValue ? "" : entity.Text;
            if (value is DateTime) return (DateTime)value == DateTime.MinValue ? "" : ((DateTime)value).ToShortDateString();
            return value == null ? "" : value.ToString();
        }
    }
}
