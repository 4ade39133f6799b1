/*
 * Builds a spreadsheet listing hazards in one table, one row per hazard. The constructor fixes the
 * column list: a group-name column, the hazard's entity columns, then threat, consequence and
 * control text columns. GenerateReport calls WriteReport, which opens the workbook and writes a
 * header row from those columns. It then writes a row for each hazard in the case file's bow-tie
 * container that is also in SelectedHazards, and finally saves the file and hands its path to
 * FinishReport.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Collections.ObjectModel;
using Ralnono.XL;

using LicenseEnum = Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum;
using CellColumn = Ralnono.Reporting.CellColumn;
using Cell = Ralnono.Reporting.Cell;
using XLHelper = Ralnono.XL.XLHelper;

using BowTieCaseFile = Tordaza.BowTieXP.Data.BowTieCaseFile;
using Hazard = Tordaza.BowTieXP.Data.Hazard;
using Consequence = Tordaza.BowTieXP.Data.Consequence;
using Threat = Tordaza.BowTieXP.Data.Threat;

using SpreadsheetGear;

namespace ActionEnumeration {
   /// <description>
   /// Hazard Register (Flat) customizable -- all Hazards are listed in a single table, one hazard per row
   /// User can select which Hazards are output
   /// </description>
   public sealed class FlatHazardRegisterReport : BowTieReportSectionBase, IColumnSource, Tordaza.BowTieXP.Data.IHasTreeViewFilterTopLevelCriteria {
      /// <summary>
      /// Null or empty means every hazard. WriteReport then fills it with the full list, and the
      /// filled list stays on this instance for later runs.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      private List<Hazard> selectedHazards;

      /// <summary>
      /// Delegates to the public constructor with an empty case file, so the column list is still
      /// built.
      /// </summary>
      private FlatHazardRegisterReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile()) {
      }

      /// <summary>
      /// The order here is the output column order. WriteRow locates cells by these column names,
      /// so the names must stay in step with its Find calls.
      /// </summary>
      private readonly List<CellColumn> columns = new List<CellColumn>();
      /// <summary>
      /// The group-name column comes first, then the hazard entity columns, then three multi-line
      /// text columns with fixed widths.
      /// </summary>
      public FlatHazardRegisterReport(BowTieCaseFile ctx) : base(ctx) {
         Icon = ReportIcons.HazardRegister;

         columns.Clear();
         columns.Add(new CellColumn { ColumnName = StringTable.GetResourceString(395065), Title = ctx.ToTerm(StringTable.GetResourceString(183701)) });
         columns.AddRange(BowTieReportSectionBase.GetEntityColumns(ctx, typeof(Hazard), true, true));
         columns.Add(new CellColumn { ColumnName = StringTable.GetResourceString(395088), Title = ctx.ToTerm(StringTable.GetResourceString(381876)), Width = 50 });
         columns.Add(new CellColumn { ColumnName = StringTable.GetResourceString(395103), Title = ctx.ToTerm(StringTable.GetResourceString(381938)), Width = 50 });
         columns.Add(new CellColumn { ColumnName = StringTable.GetResourceString(395128), Title = ctx.ToTerm(StringTable.GetResourceString(9843)), Width = 70 });
      }

      private void Execute() {
         GenerateReport();
      }

      public override string Title {
         get => ReportStrings.RptHazardRegisterFlatCustomizableCols_FlatHazardSListWithCustomizable;
      }
      public override string Category {
         get => StringTable.GetResourceString(259198);
      }
      public override string Description {
         get => "";
      }

      public override LicenseEnum[] RequiredLicenses {
         get => new LicenseEnum[] { LicenseEnum.BowTieXP };
      }
      public override string ReportName {
         get => StringTable.GetResourceString(394990);
      }

      public List<Tordaza.BowTieXP.Data.Hazard> SelectedHazards {
         get => selectedHazards;
         set => selectedHazards = value;
      }

      public override void GenerateReport() {
        WriteReport(CaseContext, CaseFileTitle);
      }

      /// <summary>
      /// Each read returns a new criteria object that requires a BowTieGroupContainer.
      /// </summary>
      public Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit {
        get {
          Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit crit = new Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit();
          crit.Required = new Type[]{typeof(Tordaza.BowTieXP.Data.BowTieGroupContainer)};
          return crit;
        }
      }

      public ReadOnlyCollection<CellColumn> Columns {
         get {
            // Returns a read-only wrapper over a copied array, so callers cannot change the
            // columns the report writes.
            return Array.AsReadOnly(columns.ToArray());
         }
      }

      private void WriteReport(BowTieCaseFile CaseFile, string CaseFileName) {
         // A null case file produces no file and no FinishReport call.
         if (CaseFile == null) return; // sanity

         XLHelper xlh = new XLHelper(); // allows us to output to an XLTableList
         string csPath = BowTieReportSectionBase.GenerateOutputFileName() + xlh.FileExtension;

         // Set some often used properties, such as page margins, header(s), and footer(s)
         xlh.SetFontBaseProperties(10);
         xlh.CaseFileName = CaseFileName;
         xlh.SubTitle = Title;
         xlh.MarginLeft = 500; xlh.MarginRight = 500;

         xlh.OpenDocument(true);

         // If the Hazard Selection List is empty, then output all Hazards contained in the Bow-Tie Tree
         if (SelectedHazards == null || SelectedHazards.Count == 0) {
            // Filling the selection before any rows are written means the Contains check below
            // passes for every hazard in the container.
            SelectedHazards = CaseFile.BowTieGroupContainer.GetAllContainedOfType<Hazard>().ToList();
         }

         WriteHeader(CaseFile, xlh);

         // Rows follow the container's order, not the selection's order. Selected hazards that are
         // not in the container produce no row.
         foreach (Hazard haz in CaseFile.BowTieGroupContainer.GetAllContainedOfType<Hazard>().ToList()) {
            // Skip any hazards in the container but not found in SelectedHazards list
            if (SelectedHazards.Contains(haz)) {
               WriteRow(CaseFile, xlh, haz);
            }
         }

         xlh.Workbook.ActiveWorksheet.WindowInfo.ScrollRow = 0;
         // Splitting after row one and freezing it keeps the header row visible while scrolling.
         xlh.Workbook.ActiveWorksheet.WindowInfo.SplitRows = 1;
         xlh.Workbook.ActiveWorksheet.WindowInfo.FreezePanes = true;

         xlh.SaveDocument(csPath);
         // Runs only after the save, because it receives the saved file's path.
         BowTieReportSectionBase.FinishReport(csPath);
      }

      private void WriteRow(BowTieCaseFile CaseFile, XLHelper xlt, Hazard haz) {
         // Starts from the cells generated for the hazard's own columns. The lines below overwrite
         // the group and text columns by name.
         Cell[] cells = XLTableRowFromTableColumnsAndDataObject(CaseFile, xlt, columns, haz);

         Tordaza.BowTieXP.Data.BowTieGroup bowTieGroup = haz.Parent as Tordaza.BowTieXP.Data.BowTieGroup;
         // If the parent is not a bow-tie group, the group cell keeps whatever value the row
         // builder gave it.
         if (bowTieGroup !=null) {
            cells.Find(StringTable.GetResourceString(395065), true).Value = bowTieGroup.Name;
         }

         StringBuilder sb = new StringBuilder();
         var inUseBTControls = new List<Tordaza.BowTieXP.Data.BowTieControl>();
         // Each threat's text goes on its own line, with a trailing newline. Its controls are
         // collected for the controls column.
         foreach (var threat in haz.Threats) {
            sb.AppendLine(threat.Text);
            inUseBTControls.AddRange(threat.BowTieControls);
         }
         cells.Find(StringTable.GetResourceString(395088), true).Value = sb.ToString();

         sb = new StringBuilder();
         // Consequence controls are added after threat controls, so threat controls come first in
         // the controls column.
         foreach (var cons in haz.Consequences) {
            sb.AppendLine(cons.Text);
            inUseBTControls.AddRange(cons.BowTieControls);
         }
         cells.Find(StringTable.GetResourceString(395103), true).Value = sb.ToString();

         sb = new StringBuilder();
         foreach (var cons in haz.Consequences) sb.AppendLine(cons.Text);
         cells.Find(StringTable.GetResourceString(395103), true).Value = sb.ToString();

         sb=new StringBuilder();
         var controlList = new List<string>();
         // Duplicates are detected by text, not by object, and the first occurrence keeps its
         // place. For example, controls A, B, A give "A", then "B".
         foreach (var control in inUseBTControls) { // avoid duplicates
            if (controlList.Contains(control.Text)) continue;
            controlList.Add(control.Text);
            sb.AppendLine(control.Text);
         }
         cells.Find(StringTable.GetResourceString(395128), true).Value = sb.ToString();

         xlt.WriteTableRow(cells);
      }
      private void WriteHeader(BowTieCaseFile CaseFile, XLHelper xlt) {
         // Header cells come from the same columns list as the rows, so header titles line up with
         // the row values.
         Cell[] cells = ColumnHeadersXLTableRowFromTableColumns(CaseFile, xlt, columns);
         xlt.WriteTableRow(cells);
      }
   }
}
