/*
 * Writes the actions part of a hazard report into a Word document. If the hazard contains actions,
 * it writes a heading and then, for each action, a title followed by a two-column table of
 * labelled properties. Labels come from resource strings passed through the action's property
 * descriptions, and headings go through the case file's term mapping. One row of cells is reused
 * for every table row, so any colour set on one row is reset before the next row. Description and
 * sign-off comment follow the table only when they are non-empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;


using Ralnono.Reporting;
using Ralnono.OpenXml.Docx;
using Tordaza.BowTieXP.Data;
using Action = Tordaza.BowTieXP.Data.Action;

namespace BowTieReports
{
    internal sealed class ActionSection : ReportSection
    {
        /// <summary>
        /// The section's display text uses the same resource string as the heading written in
        /// WriteSection.
        /// </summary>
        public ActionSection()
        {
            this.Text = StringTable.GetResourceString(4264);
        }
        public override void WriteSection(DocxHelper doc, BowTieCaseFile bcf, Hazard haz)
        {
            var actions = haz.GetAllContainedOfType<Action>();

            // With no actions nothing is written at all: no page break, no heading and no trailing
            // line.
            if (!actions.Any()) return;

            doc.NewPageConditionally(false);

            doc.SetFont(doc.FontHeader2);
            doc.Write(bcf.ToTerm(StringTable.GetResourceString(4264)));
           
            foreach (var action in actions)
            {
                RenderAction(doc, bcf, haz, action);
            }

            if (actions.Any())
                doc.NewLine();

        }
        private void RenderAction(DocxHelper doc, BowTieCaseFile bcf, Hazard haz, Action action)
        {
            // Two blank lines separate each action's title from the previous action's content.
            doc.NewLine();
            doc.NewLine();
            doc.SetFont(doc.FontHeader3);
            doc.Write(action.Text);
            var widths = new int[] { 25, 35 };
            // These two cells (label, value) serve every row below; each row overwrites both
            // values before writing, so optional rows are dropped just by not writing them.
            var cells = doc.GetNewCells(widths);
            Cell.SetBorders(cells, true);
            cells[0].Value = action.GetPropertyDescription(StringTable.GetResourceString(328058));
            // An unset target date, stored as DateTime.MinValue, is shown as an empty cell instead
            // of a year-one date.
            cells[1].Value = action.DateTarget == DateTime.MinValue ? "" : action.DateTarget.ToShortDateString();
            doc.WriteTableRow(cells);
            // External reference and org unit rows appear only when set, while the priority and
            // action party rows are always written and left blank when unset.
            if (!string.IsNullOrEmpty(action.ExternalReference))
            {
                cells[0].Value = action.GetPropertyDescription(StringTable.GetResourceString(328079));
                cells[1].Value = action.ExternalReference;
                doc.WriteTableRow(cells);
            }
            if (!action.OrgUnit.IsNullValue)
            {
                cells[0].Value = action.GetPropertyDescription(StringTable.GetResourceString(154971));
                cells[1].Value = action.OrgUnit.Description;
                doc.WriteTableRow(cells);
            }
            cells[0].Value = action.GetPropertyDescription(StringTable.GetResourceString(328114));
            cells[1].Value = action.Priority.IsNullValue ? "" : action.Priority.Description;
            doc.WriteTableRow(cells);

            cells[0].Value = action.GetPropertyDescription(StringTable.GetResourceString(188067));
            cells[1].Value = action.ActionParty.IsNullValue ? "" : action.ActionParty.Description;
            doc.WriteTableRow(cells);

            Cell.SetColors(cells, Color.Black, Color.Transparent);

            cells[0].Value = action.GetPropertyDescription(StringTable.GetResourceString(183732));
            cells[1].Value = action.Completed ? ReportStrings.Report_Yes : ReportStrings.Report_No;
            // An open action is flagged by an orange background on its value cell.
            if (!action.Completed)
                cells[1].BackgroundColor = Color.Orange;
            doc.WriteTableRow(cells);

            // Clears the orange left on the reused cells so it does not carry into the category
            // row.
            Cell.SetColors(cells, Color.Black, Color.Transparent);

            cells[0].Value = action.GetPropertyDescription(StringTable.GetResourceString(21996));
            cells[1].Value = action.Category.IsNullValue ? "" : action.Category.Description;
            // A set category shows in its own background and text colours.
            if (!action.Category.IsNullValue)
            {
                cells[1].BackgroundColor = action.Category.Color;
                cells[1].ForegroundColor = action.Category.TextColor;
            }
            doc.WriteTableRow(cells);

            doc.NewLine();
            // Description and sign-off comment each get a subheading and an entity table, and only
            // when non-empty.
            if (!string.IsNullOrEmpty(action.Description))
            {
                doc.NewLine();
                doc.SetFont(doc.FontHeader4);
                doc.Write(bcf.ToTerm(StringTable.GetResourceString(183232)));
                ReportSection.WriteEntityTable(doc, bcf, new List<Entity> { action }, action.Description, 2, true);
            }
            if (!string.IsNullOrEmpty(action.SignOffComment))
            {
                doc.NewLine();
                doc.SetFont(doc.FontHeader4);
                doc.Write(bcf.ToTerm(StringTable.GetResourceString(183512)));
                ReportSection.WriteEntityTable(doc, bcf, new List<Entity> { action }, action.SignOffComment, 2, true);
            }
        }

    }
}
