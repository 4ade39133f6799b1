/*
 * Builds a tree-shaped overview of operations for a case file. Each operation row holds the
 * hazards linked to it, and each hazard holds the threats and consequences that belong to that
 * same operation. Loosely linked hazards follow in dark gray, each with its loose threats and
 * consequences. Nested operations recurse under their parent row. Column 0 holds the name, the
 * risk matrix columns come from RiskMatrixColumnManager, then a category column sits at
 * ColumnEndIndex and an operation type column at ColumnEndIndex + 1. PopulateTree and
 * ResizeColumns index the columns that InitializeColumns creates.
 */
namespace ActionEnumeration {
	using System;

	using Tordaza;
	using Tordaza.BowTieXP.Data;
	using Tordaza.Windows.Forms;


	internal sealed class OperationsOverviewView : EntityOverviewBase {
		/// <summary>
		/// Owns the risk matrix columns that follow column 0; its ColumnEndIndex is the first
		/// column after them, which this view uses for category codes.
		/// </summary>
		private RiskMatrixColumnManager columnManager;

		private const string OtherText = "Other";

		private System.ComponentModel.IContainer components = null;
		public OperationsOverviewView() {
			InitializeComponent();

			// Entity types this overview works with: operations plus the hazards, threats and
			// consequences shown beneath them.
			EntityTypes = new Type[] { typeof(Operation), typeof(Hazard), typeof(Consequence), typeof(Threat) };

			columnManager = new RiskMatrixColumnManager(this, 1);
		}

		public override int DisplayOrder { get { return 0; } }

		public override string Title {
			get {
				return OverviewStrings.OperationsOverview_Title;
			}
		}

		public override BowTieCaseFile.LicenseEnum RequiredLicense {
			// Both license flags are combined into one required value.
			get { return BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Advanced; }
		}

		public override TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit {
			get {
				TreeViewFilterTopLevelCrit result = new TreeViewFilterTopLevelCrit();
				// Sets the tree view filter's top-level criteria to require the operation and
				// operations-and-risks containers.
				result.Required = new Type[] {typeof(Tordaza.BowTieXP.Data.OperationContainer), typeof(OperationsAndRisksContainer)};
				return result;
			}
		}

		protected override void  InitializeColumns() {
			ListView.Items.Clear();
			ListView.Columns.Clear();
			ListView.ShowTreeLines = true;
			ListView.ShowRootTreeLines = true;

			// Name column; its 500 width is a placeholder that ResizeColumns recomputes.
			ListView.Columns.Add("", 500);
			
			columnManager.UpdateMatrixFlags();
			columnManager.AddColumnHeaders();

			// Category column, which lands at columnManager.ColumnEndIndex because it is added
			// right after the matrix headers.
			ListView.Columns.Add("", 10, System.Drawing.ContentAlignment.MiddleCenter);
			// Operation type column at ColumnEndIndex + 1.
			ListView.Columns.Add("", 10, System.Drawing.ContentAlignment.MiddleCenter);

			ApplyColumnTerms();
			ResizeColumns();
		}

		protected override void  ResizeColumns() {
			int w = 100;
			// Column 0 gets the width left after a 30-pixel margin and eight 100-pixel columns,
			// with 500 as the minimum. For example, a width of 1400 gives 1400 - 30 - 800 = 570,
			// while a width of 1000 gives 170, which is raised to 500.
			int w0 = ListView.Width - 30 - w * 8;
			if (w0 < 500) w0 = 500;
			ListView.Columns[0].Width = w0;

			columnManager.SetColumnWidth(w);
			ListView.Columns[columnManager.ColumnEndIndex].Width = w;
			ListView.Columns[columnManager.ColumnEndIndex + 1].Width = w;
		}

		protected override void  PopulateTree() {
			// Without a case file the method returns before clearing, so the current items stay on
			// screen.
			if (CaseFile == null) return;

			ClearItems();

			// Header texts are set here rather than in InitializeColumns because they come from
			// the case file's own terms.
			ListView.Columns[0].Text = CaseFile.GetTypeDescription(typeof(Operation));
			
			columnManager.SetColumnTitles();
			ListView.Columns[columnManager.ColumnEndIndex].Text = OverviewStrings.ClassicOverview_ColumnCaption;

			ListView.Columns[columnManager.ColumnEndIndex + 1].Text = CaseFile.ToTerm(Properties.Resources.Hazard_Title);

			// Top-level operations pass a null parent, which makes them bold rows with the Info
			// background.
			foreach (Operation c in CaseFile.OperationContainer.Operations) {
				AddOperation(null, c);
			}

			// Only the root level is sorted here; the child lists are sorted as they are built.
			SortItems(ListView.Items);

			// Reapplies the saved expand state after the items are rebuilt.
			RestoreTreeState();
		}

		public override void CollapseAll() {
			using (System.Collections.Generic.IEnumerator<ClvItem> en = ListView.Items.GetEnumerator()) {
				while (en.MoveNext()) {
					ClvItem item = en.Current;
					CollapseAll(item);
				}
			}
		}

		/// <summary>
		/// Collapses the item and then each descendant, depth first.
		/// </summary>
		private void CollapseAll(ClvItem item) {
			if (ListView.Items.IndexOf(item) < 0) item.Expanded = false;
			else item.Expanded = false;

			foreach (ClvItem child in item.Items) {
				CollapseAll(child);
			}
		}

		private void AddOperation(ClvItem parentItem, Operation operation) {
			if (operation == null) return;

			// Find all the hazards in this operation
			Tordaza.BowTieXP.Data.Hazard[] hazards = Operation.GetHazardsFromOperation(operation);

			ClvItem item = AddEntityItem(parentItem, operation, true);

			if (parentItem == null) item.Font = new System.Drawing.Font(StandardFont, StandardFont.Style | System.Drawing.FontStyle.Bold);
			else item.Font = new System.Drawing.Font(StandardFont, StandardFont.Style | System.Drawing.FontStyle.Regular);

			foreach (Hazard h in hazards) {
				AddHazard(item, operation, h, System.Drawing.Color.Black);
			}

			// Add hazard for loosely linked threats and consequences (if appropriate)
			EntityList<Hazard> looseHazards = new EntityList<Hazard>();
			EntityList<Threat> looseThreats = new EntityList<Threat>();
			EntityList<Consequence> looseConsequences = new EntityList<Consequence>();
			// Fills the three lists with hazards, threats and consequences that are only loosely
			// tied to the operation.
			Operation.GetLooselyLinkedThreatsAndConsequencesFromOperation(operation, looseThreats, looseConsequences, looseHazards);

			if (looseHazards != null && looseHazards.Count > 0) {
				foreach (Hazard h in looseHazards) {
					AddHazard(item, operation, h, System.Drawing.Color.DarkGray);

					// Add threats and consequences for this hazard
					ClvItem itemHazard = FindItem(item, h);
					// FindItem locates the row AddHazard just created, and each loose threat or
					// consequence goes under the hazard that is its Parent.
					foreach (Threat t in looseThreats) {
						if (t.Parent == h) {
							AddThreat(itemHazard, t, false);
						}
					}

					foreach (Consequence cq in looseConsequences) {
						if (cq.Parent == h) {
							AddConsequence(itemHazard, cq, false);
						}
					}

					SortItems(itemHazard.Items);
				}
			}

			System.Drawing.Color backColor = System.Drawing.Color.White;

			if (parentItem == null) {
				backColor = System.Drawing.SystemColors.Info;
			}

			// Sub-operations are added only at the end, so at this point Items holds just hazard
			// rows; an operation with no hazards is drawn gray even if it has sub-operations.
			if (item.Items.Count > 0) item.SetItemRowColors(System.Drawing.Color.Black, backColor);
			else item.SetItemRowColors(System.Drawing.Color.Gray, backColor);

			// A type that is not null fills the type cell with its code and colors; otherwise the
			// cell takes the row's colors.
			if (!operation.Type.IsNullValue) {
				item.SubItems[columnManager.ColumnEndIndex + 1].Text = operation.Type.Code;
				item.SubItems[columnManager.ColumnEndIndex + 1].BackColor = operation.Type.Color;
				item.SubItems[columnManager.ColumnEndIndex + 1].ForeColor = operation.Type.TextColor;
			} else {
				item.SubItems[columnManager.ColumnEndIndex + 1].BackColor = item.BackColor;
				item.SubItems[columnManager.ColumnEndIndex + 1].ForeColor = item.ForeColor;
			}

			// This sort runs before the sub-operations below are added, so it orders only the
			// hazard rows.
			SortItems(item.Items);


			// Recursion; nested operations pass this item as parent, so they get regular font and
			// a white background.
			foreach (Operation op in operation.Operations) {
				AddOperation(item, op);
			}
		}

		private void AddHazard(ClvItem parentItem, Operation operation, Hazard hazard, System.Drawing.Color foreColor) {
			if (hazard == null) return;
			ClvItem item = AddEntityItem(parentItem, hazard, true);

			item.Font = StandardFont;
			item.SetItemRowColors(foreColor, System.Drawing.Color.White);

			// Fills the risk matrix cells for the hazard.
			columnManager.PopulateRowItem(item, CaseFile, hazard);

			// The category cell shows the code in the category's colors; a null category leaves it
			// empty in the row's colors.
			if (!hazard.Category.IsNullValue) {
				item.SubItems[columnManager.ColumnEndIndex].BackColor = hazard.Category.Color;
				item.SubItems[columnManager.ColumnEndIndex].ForeColor = hazard.Category.TextColor;
				item.SubItems[columnManager.ColumnEndIndex].Text = hazard.Category.Code;
			} else {
				item.SubItems[columnManager.ColumnEndIndex].BackColor = item.BackColor;
				item.SubItems[columnManager.ColumnEndIndex].ForeColor = item.ForeColor;
				item.SubItems[columnManager.ColumnEndIndex].Text = "";
			}

			// A hazard can be shared by operations, so only the threats and consequences assigned
			// to this operation are listed under it.
			foreach (Threat t in hazard.Threats) {
				if (t.Operations.Contains(operation)) AddThreat(item, t, false);
			}

			foreach (Consequence cq in hazard.Consequences) {
				if (cq.Operations.Contains(operation)) AddConsequence(item, cq, false);
			}

			SortItems(item.Items);
			// Re-sorts the parent after each insert; parentItem must not be null, and every caller
			// here passes an operation row.
			SortItems(parentItem.Items);
		}

		private void AddConsequence(ClvItem parentItem, Consequence consequence, bool showParent) {
			if (consequence == null) return;

			ClvItem item = AddEntityItem(parentItem, consequence, false);
			
			item.Font = StandardFont;
			item.SetItemRowColors(System.Drawing.Color.Black, System.Drawing.Color.White);
			
			BowTieCaseFile f = CaseFile;

			columnManager.PopulateRowItem(item, f, consequence);

			if (!consequence.Category.IsNullValue) {
				item.SubItems[columnManager.ColumnEndIndex].BackColor = consequence.Category.Color;
				item.SubItems[columnManager.ColumnEndIndex].ForeColor = consequence.Category.TextColor;
				// Consequence category codes are drawn bold, unlike those of threats and hazards.
				item.SubItems[columnManager.ColumnEndIndex].Font = new System.Drawing.Font(StandardFont, StandardFont.Style | System.Drawing.FontStyle.Bold);
				item.SubItems[columnManager.ColumnEndIndex].Text = consequence.Category.Code;
			} else {
				item.SubItems[columnManager.ColumnEndIndex].BackColor = item.BackColor;
				item.SubItems[columnManager.ColumnEndIndex].ForeColor = item.ForeColor;
				item.SubItems[columnManager.ColumnEndIndex].Font = item.Font;
				item.SubItems[columnManager.ColumnEndIndex].Text = "";
			}

			if (showParent) AddParentHazard(item, (Hazard)consequence.Parent);
		}

		private void AddThreat(ClvItem parentItem, Threat threat, bool showParent) {
			if (threat == null) return;

			ClvItem item = AddEntityItem(parentItem, threat, false);
			
			item.Font = StandardFont;
			item.SetItemRowColors(System.Drawing.Color.Black, System.Drawing.Color.White);

			if (!threat.Category.IsNullValue) {
				item.SubItems[columnManager.ColumnEndIndex].BackColor = threat.Category.Color;
				item.SubItems[columnManager.ColumnEndIndex].ForeColor = threat.Category.TextColor;
				item.SubItems[columnManager.ColumnEndIndex].Text = threat.Category.Code;
			} else {
				item.SubItems[columnManager.ColumnEndIndex].BackColor = item.BackColor;
				item.SubItems[columnManager.ColumnEndIndex].ForeColor = item.ForeColor;
				item.SubItems[columnManager.ColumnEndIndex].Text = "";
			}

			if (showParent) AddParentHazard(item, (Hazard)threat.Parent);
		}

		/// <summary>
		/// Adds a hazard as a dark gray italic child row beneath a threat or consequence.
		/// </summary>
		private void AddParentHazard(ClvItem parentItem, Hazard hazard) {
			if (hazard == null) return;
			ClvItem item = AddEntityItem(parentItem, hazard, false);
			
			item.Font = StandardFont;
			item.SetItemRowColors(System.Drawing.Color.DarkGray, System.Drawing.Color.White);
			
			if (!hazard.Category.IsNullValue) {
				item.SubItems[columnManager.ColumnEndIndex].BackColor = hazard.Category.Color;
				item.SubItems[columnManager.ColumnEndIndex].ForeColor = hazard.Category.TextColor;
				item.SubItems[columnManager.ColumnEndIndex].Text = hazard.Category.Code;
			} else {
				item.SubItems[columnManager.ColumnEndIndex].BackColor = item.BackColor;
				item.SubItems[columnManager.ColumnEndIndex].ForeColor = item.ForeColor;
				item.SubItems[columnManager.ColumnEndIndex].Text = "";
			}

			item.Font = new System.Drawing.Font(StandardFont, StandardFont.Style | System.Drawing.FontStyle.Italic);
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					// Releases the designer container created in InitializeComponent before the
					// base class disposes.
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}
	}
}
