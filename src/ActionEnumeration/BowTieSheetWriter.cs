/*
 * Keeps spreadsheet worksheets in step with a bow-tie case file, with one sheet per entity type
 * and one row per entity, and writes cell edits back to the entities. A sheet is built by clearing
 * it, writing a title row, then writing each entity row. Each of these steps is routed through the
 * view's command manager as a method command that reflection finds by name. Two dictionaries map
 * types to title rows and entities to rows. Model events refresh the affected rows, and
 * range-change events parse edited cells back into properties or user data. A derived class
 * supplies the abstract event handlers and is the shared instance.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
	#region BowTieSheetWriter
	/// <summary>
	/// Abstract base that the lazily created shared instance derives from. The workbook, the view
	/// and the case file must all be set before any sheet is built, because every writer method
	/// dereferences them.
	/// </summary>
	internal abstract class BowTieSheetWriter
	{
		#region Consts, Statics

		/// <summary>
		/// Backing field for Instance, filled on first access and never cleared by Reset.
		/// </summary>
		static BowTieSheetWriter _instance = null;

		#endregion

		#region Abstract handlers

		/// <summary>
		/// Implemented by the derived class and reached only through the matching public Handle
		/// methods below, which add refreshes of parent rows or recurse into children around the
		/// call.
		/// </summary>
		protected abstract void OnInsertedEntity(EntityInsertedEventArgs args);
		public abstract void OnDeletedEntity(EntityDeletedEventArgs args);
		protected abstract void OnCollectionReordered(CollectionReorderedEventArgs args);
		public abstract void OnUserDataKeysModified(UserDataKeysModifiedEventArgs args);
		public abstract void OnUserDataKeysChanged(UserDataKeysModifiedEventArgs args);
		public abstract void OnUserDataKeysReordered(UserDataKeysReorderedEventArgs args);

		#endregion

		#region ctor

		protected BowTieSheetWriter()
		{
		}

		#endregion

		#region Properties

		#region Instance

		/// <summary>
		/// Creates the derived EntityRowSynchronizer on first read and returns that same object on
		/// every later read.
		/// </summary>
		static public BowTieSheetWriter Instance
		{
			get { if (_instance == null) _instance = new EntityRowSynchronizer();  return _instance; }
		}

		#endregion

		#region CellsLocked

		/// <summary>
		/// Lock state given to editable cells; cells written as read-only are locked whatever this
		/// holds.
		/// </summary>
		private bool _cellsLocked = false;
		public bool CellsLocked
		{
			get { return _cellsLocked; }
			set { _cellsLocked = value; }
		}

		#endregion

		#region ShowComments

		/// <summary>
		/// When true, cells that reference another entity get a comment holding that entity's text,
		/// and other entity cells have their comments cleared.
		/// </summary>
		private bool _showComments = false;
		public bool ShowComments
		{
			get { return _showComments; }
			set { _showComments = value; }
		}

		#endregion

		#region WorkbookView

		private WorkbookView _workbookView = null;
		/// <summary>
		/// Can be set only once per instance: null throws, and a second assignment throws
		/// InvalidOperationException. Reset does not clear this field, so the view stays bound for
		/// the life of the instance.
		/// </summary>
		public WorkbookView WorkbookView
		{
			get { return _workbookView; }
			set 
			{ 
				if (value == null)
					throw new ArgumentNullException("null");
				
				if (_workbookView != null)
					throw new InvalidOperationException();

				_workbookView = value;
			}
		}

		#endregion

		#region Workbook

		private IWorkbook _workbook = null;
		/// <summary>
		/// Set-once like WorkbookView, but Reset clears it so a new workbook can be attached
		/// afterwards.
		/// </summary>
		public IWorkbook Workbook
		{
			get { return _workbook; }
			set 
			{ 
				if (value == null)
					throw new ArgumentNullException("null");

				if (_workbook != null)
					throw new InvalidOperationException();

				_workbook = value;
			}
		}

		#endregion

		#region CaseFile

		private BowTieCaseFile _caseFile = null;
		/// <summary>
		/// Set-once like Workbook and also cleared by Reset; its user-data keys decide the columns
		/// after the property columns.
		/// </summary>
		public BowTieCaseFile CaseFile
		{
			get { return _caseFile; }
			set 
			{
				if (value == null)
					throw new ArgumentNullException("null");

				if (_caseFile != null)
					throw new InvalidOperationException();

				_caseFile = value;
			}
		}
		#endregion

		#region SheetRowsByType

		/// <summary>
		/// Maps each entity type to the title row of its sheet. The entity in these links is null,
		/// and an entry is added only the first time a type's title row is written.
		/// </summary>
		private Dictionary<Type, SheetRowLink> _sheetRowsByType = new Dictionary<Type, SheetRowLink>();
		protected Dictionary<Type, SheetRowLink> SheetRowsByType
		{
			get { return _sheetRowsByType; }
		}

		#endregion

		#region RowsByEntity

		/// <summary>
		/// Maps each written entity to its sheet and row. It drives row refreshes, entity-reference
		/// cells and the lookup of edited cells in HandleRangeChanged, and it is updated in place
		/// when a row is rewritten.
		/// </summary>
		private Dictionary<Entity, SheetRowLink> _rowsByEntity = new Dictionary<Entity, SheetRowLink>();
		protected Dictionary<Entity, SheetRowLink> RowsByEntity
		{
			get { return _rowsByEntity; }
		}

		#endregion
	
		#region IsRangeChanging

		/// <summary>
		/// True only while HandleRangeChanged runs, so other code can tell sheet-driven edits apart
		/// from model edits.
		/// </summary>
		private bool _isRangeChanging = false;
		public bool IsRangeChanging
		{
			get { return _isRangeChanging; }
		}

		#endregion

		#region SuppressRowRefresh

		/// <summary>
		/// Raised around the code paths that rewrite rows, and lowered again when they finish.
		/// </summary>
		private bool _suppressRowRefresh = false;
		public bool SuppressRowRefresh
		{
			get { return _suppressRowRefresh; }
			set { _suppressRowRefresh = value; }
		}

		#endregion

		#region SheetProtectionEnabled

		/// <summary>
		/// Always true here. Every writer unprotects the sheet first and protects it again only
		/// while this is set.
		/// </summary>
		private bool _sheetProtectionEnabled = true;
		protected bool SheetProtectionEnabled
		{
			get { return _sheetProtectionEnabled; }
		}

		#endregion
		#endregion Properties

		#region Methods

		#region Reset

		/// <summary>
		/// Drops the case file, the workbook and both lookup tables, then registers the extra
		/// columns again. The view binding is kept.
		/// </summary>
		public void Reset()
		{
			_caseFile = null;
			_workbook = null;

			_sheetRowsByType = new Dictionary<Type, SheetRowLink>();
			_rowsByEntity = new Dictionary<Entity, SheetRowLink>();

			RegisterColumns();
		}

		#endregion

		#region TryGetCellPosition

		/// <summary>
		/// Reports the stored row of the entity and column 1, the first column after the type
		/// column. Both values are zero-based. Returns false, with zeros, if the entity has no row.
		/// </summary>
		public bool TryGetCellPosition(Entity entity, out int row, out int col)
		{
			SheetRowLink pos = null;

			if (this.RowsByEntity.TryGetValue(entity, out pos))
			{
				row = pos.Worksheet.Range[pos.RowIndex, 1].Row;
				col = pos.Worksheet.Range[pos.RowIndex, 1].Column;
				return true;
			}
			else
			{
				row = 0;
				col = 0;
				return false;
			}
		}

		#endregion

		#region CreateSheet

		/// <summary>
		/// For a list that is already loaded; FillSheet rejects case-tree types on this path.
		/// </summary>
		public IWorksheet CreateSheet(IBowTieList entities)
		{
			return CreateSheet(entities.ItemType, entities);
		}

		/// <summary>
		/// For case-tree types only; the entities are gathered from the case file because no list
		/// is passed.
		/// </summary>
		public IWorksheet CreateSheet(Type entityType)
		{
			return CreateSheet(entityType, null);
		}

		/// <summary>
		/// The sheet is found or added and then cleared before it is filled, so any old contents
		/// are always replaced. The suppress flag stays raised for the whole fill.
		/// </summary>
		private IWorksheet CreateSheet(Type entityType, IEnumerable entities)
		{
			_suppressRowRefresh = true;

			IWorksheet worksheet = GetOrAddWorksheet(EntityTypeName(entityType));

			FillSheet(entityType, entities, worksheet);

			_suppressRowRefresh = false;

			return worksheet;
		}

		/// <summary>
		/// GetSheet also clears the sheet it returns, so calling it wipes existing rows. FindSheet
		/// reads without clearing.
		/// </summary>
		public IWorksheet GetSheet(IBowTieList entities)
		{
			string worksheetTitle = EntityTypeName(entities.ItemType);

			return GetOrAddWorksheet(worksheetTitle);
		}

		public IWorksheet GetSheet(Type entityType)
		{
			string worksheetTitle = EntityTypeName(entityType);

			return GetOrAddWorksheet(worksheetTitle);
		}

		/// <summary>
		/// The sheet title comes from EntityTypeName, so this lookup matches sheets made by
		/// CreateSheet and DeleteSheet.
		/// </summary>
		private IWorksheet GetOrAddWorksheet(string worksheetTitle)
		{
			IWorksheet worksheet = this._workbook.Worksheets[worksheetTitle];
			if (worksheet == null)
			{
				worksheet = this._workbook.Worksheets.Add();
				worksheet.Name = worksheetTitle;
			}

			// Runs as a command even when the sheet was just added, so both paths give an empty
			// sheet.
			ExecuteClearSheet(worksheet);

			return worksheet;
		}

		#endregion

		#region DeleteSheet

		public void DeleteSheet(IBowTieList entities)
		{
			string worksheetTitle = EntityTypeName(entities.ItemType);
			DeleteSheet(worksheetTitle);
		}

		public void DeleteSheet(Type entityType)
		{
			string worksheetTitle = EntityTypeName(entityType);
			DeleteSheet(worksheetTitle);
		}

		/// <summary>
		/// Does nothing when no sheet has the title; the lookup tables are left unchanged.
		/// </summary>
		private void DeleteSheet(string worksheetTitle)
		{
			IWorksheet worksheet = this._workbook.Worksheets[worksheetTitle];
			if (worksheet != null)
				worksheet.Delete();
		}

		/// <summary>
		/// Returns null when the sheet is missing and, unlike GetSheet, never adds or clears one.
		/// </summary>
		internal IWorksheet FindSheet(Type entityType)
		{
			string worksheetTitle = EntityTypeName(entityType);
			IWorksheet w = this._workbook.Worksheets[worksheetTitle];

			return w;
		}

		#endregion

		#region FillSheet

		/// <summary>
		/// Row 0 is the title row and entities start at row 1, in enumeration order. For example,
		/// three entities take rows 1 to 3, and auto-fit then runs over rows 0 to 4.
		/// </summary>
		protected void FillSheet(Type entityType, IEnumerable entities, IWorksheet worksheet)
		{
			// A null list means the entities must be gathered from the case file, which only works
			// for case-tree types; any other type throws.
			if (entities == null)
			{
				if (!EntityCollector.IsCaseTreeType(entityType))
				{
					string typeName = entityType != null ? entityType.Name : "";
					throw new ApplicationException(string.Format("Tried to access a {0} that wasn't loaded", typeName));
				}

				entities = EntityCollector.GetEntitiesOfType(entityType, this.CaseFile);
			}
			else
			{
				// The opposite rule: a supplied list must not be of a case-tree type.
				if (EntityCollector.IsCaseTreeType(entityType))
					throw new ApplicationException("This is for static entity types only");
			}

			int row = 0;
			int startRow = row;

			ExecuteAddTitleRow(entityType, worksheet, row++);

			foreach (Entity entity in entities)
				QueueAddEntity(entity, worksheet, row++);

			// row has been advanced past the last entity, so the end row passed here is one past
			// the last written row.
			ExecuteAutoFit(entityType, worksheet, startRow, row);
		}

		#endregion

		#region EntityTypeName

		private string EntityTypeName(Type t)
		{
			// The namespace prefix is stripped so sheet titles are short type names; for example,
			// "Tordaza.BowTieXP.Data.Hazard" becomes "Hazard". Every lookup, creation and
			// deletion of a sheet must go through this same mapping.
			string n = "Tordaza.BowTieXP.Data.";
			string result = t.ToString();
			if (result.StartsWith(n))
				return result.Substring(n.Length);
			else
				return result;
		}

		#endregion

		#region AddTitleRow

		/// <summary>
		/// Finds AddTitleRowInternal by name and exact parameter types, then runs it as a method
		/// command on the view. Renaming that method or changing its signature breaks this lookup.
		/// </summary>
		protected void ExecuteAddTitleRow(Type t, IWorksheet sheet, int y)
		{
			System.Reflection.MethodInfo method = this.GetType().GetMethod(
				"AddTitleRowInternal",
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy,
				null,
				new Type[] { typeof(Type), typeof(IWorksheet), typeof(int) },
				null);
			// The argument array must match the parameter types given to GetMethod above, in the
			// same order.
			MethodCommand goToCommand = new MethodCommand(this.WorkbookView, method, this, new object[] { t, sheet, y });
			bool ok = this.WorkbookView.ActiveCommandManager.Execute(goToCommand);
		}

		/// <summary>
		/// Writes the column layout that AddEntityInternal, AutoFitInternal, GetUserDataColumnIndex
		/// and HandleRangeChanged all rely on: the type column, then the property names, the case
		/// file's user-data keys for the type, and the calculated properties.
		/// </summary>
		protected void AddTitleRowInternal(Type t, IWorksheet sheet, int y)
		{
			// Protection is lifted before writing and restored at the end, as in every other
			// writer method.
			sheet.ProtectContents = false;

			sheet.Cells.Rows[y, 0].EntireRow.Clear();

			int col = 0;

			// Column 0 always holds the entity type, so data columns are shifted by one against
			// their property indexes.
			sheet.Cells[y, col++].Value = "BoxType";
			
			foreach (string name in EntityProperty.GetPropertyNames(t))
			{
				sheet.Cells[y, col++].Value = name;
			}

			// Keys come from the case file per type, so every entity of a type gets the same
			// user-data columns whether or not it uses a key.
			foreach (string keyName in this.CaseFile.GetUserDataKeys(t))
			{
				sheet.Cells[y, col++].Value = keyName;
			}

			// Calculated columns come last. For example, two properties, one key and one
			// calculated value fill columns 0 to 4, and the heading range then spans those five
			// cells.
			foreach (EntityPropertyInfo epi in Entity.GetCalculatedDataPropertyInfos(t, this.CaseFile, null, null, null))
			{
				sheet.Cells[y, col++].Value = epi.PropertyName;
			}

			// Set up lookup table
			if (!SheetRowsByType.ContainsKey(t))
				SheetRowsByType.Add(t, new SheetRowLink(null, sheet, y));

			// Make the header row look good
			IRange headingRow = sheet.Cells[y, 0, y, col - 1];
			IInterior i = headingRow.Interior;
			i.Color = Colors.Yellow;

			IBorder b = headingRow.Borders[BordersIndex.EdgeBottom];
			b.LineStyle = LineStyle.Continuous;
			b.Weight = BorderWeight.Thick;
			b.Color = Colors.Black;

			// Protection is turned back on only when enabled, and only after all header cells and
			// formatting are written.
			if (this.SheetProtectionEnabled)
				sheet.ProtectContents = true;
		}
		#endregion

		#region AddEntity

		/// <summary>
		/// Same reflection and command pattern as ExecuteAddTitleRow, here for AddEntityInternal.
		/// Every row write and refresh goes through this method.
		/// </summary>
		protected void QueueAddEntity(Entity entity, IWorksheet sheet, int row)
		{
			System.Reflection.MethodInfo method = this.GetType().GetMethod(
					"AddEntityInternal",
					BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy,
					null,
					new Type[] { typeof(Entity), typeof(IWorksheet), typeof(int) },
					null);
			MethodCommand goToCommand = new MethodCommand(this.WorkbookView, method, this, new object[] { entity, sheet, row });
			this.WorkbookView.ActiveCommandManager.Execute(goToCommand);
		}

		/// <summary>
		/// Rewrites one entity's row in the title-row order: type, property values, user-data
		/// values, then calculated values. It then records the row in RowsByEntity.
		/// </summary>
		protected void AddEntityInternal(Entity e, IWorksheet sheet, int y)
		{
			sheet.ProtectContents = false;

			sheet.Cells.Rows[y, 0].EntireRow.Clear();

			int col = 0;

			// The type cell is always read-only.
			this.AddCell(sheet, y, col++, EntityTypeName(e.GetType()), true);

			// A read-only entity makes all its property and user-data cells read-only. Calculated
			// cells are read-only in every case.
			bool readonlyRow = e.IsReadOnly;

			foreach (object o in EntityProperty.GetPropertyValues(e))
				this.AddCell(sheet, y, col++, o, readonlyRow);

			// Walks the case file's key list rather than the entity's used keys, so the columns
			// stay aligned. An unused key is written as its default value for calculations.
			foreach (string keyName in e.OwningBowTieCaseFile.GetUserDataKeys(e.GetType()))
			{
				bool found = false;
				foreach (string k in e.UserData.UsedKeys)
				{
					if (k == keyName)
					{
						found = true;
						this.AddCell(sheet, y, col++, true, e.UserData[k], readonlyRow);
						break;
					}
				}

				// The textAsIs overload is used here, so user-data text starting with "=" is tried
				// as a formula.
				if (!found)
					this.AddCell(sheet, y, col++, true, e.UserData.GetDefaultValueForCalculations(keyName), readonlyRow);
			}

			foreach (EntityPropertyInfo epi in e.GetCalculatedDataPropertyInfos(null, null, null))
			{
				this.AddCell(sheet, y, col++, epi.PropertyValue, true);
			}

			// Populate lookup table
			SheetRowLink cel = null;
			// An existing link is moved to the new row instead of being replaced, so other code
			// holding the link sees the update.
			if (!RowsByEntity.TryGetValue(e, out cel))
				RowsByEntity.Add(e, new SheetRowLink(e, sheet, y));
			else
				cel.RowIndex = y;

			if (this.SheetProtectionEnabled)
				sheet.ProtectContents = true;

			// A control under an escalation factor also rewrites the factor's row, so the factor's
			// columns that depend on its controls stay current. The recursion stops there because
			// the parent is not a control.
			if (e is BowTieControl && e.Parent is EscalationFactor)
			{
				Entity parent = (EscalationFactor)e.Parent;
				SheetRowLink cel2 = null;
				if (RowsByEntity.TryGetValue(parent, out cel2))
					this.AddEntityInternal(parent, cel2.Worksheet, cel2.RowIndex);
			}
		}

		/// <summary>
		/// Rewrites only the delegate-based columns of a row, which are the parent-reference
		/// columns added in RegisterColumns. Other cells are left untouched.
		/// </summary>
		private void AddChildTypeCellsInternal(Entity ed, IWorksheet sheet, int y)
		{
			EntityProperty[] properties = EntityProperty.GetCachedProperties(ed);
			if (properties == null)
				return;

			bool b = false;

			int typeTitleIndex = 1; //skip past title entity type

			// typeTitleIndex moves for every property, not only delegate ones, so each value lands
			// in that property's own column.
			foreach (EntityProperty property in properties)
			{
				if (property is DelegateEntityProperty)
				{
					// The sheet is unprotected lazily, so a row with no delegate columns leaves
					// protection as it was.
					if (!b)
					{
						sheet.ProtectContents = false;
						b = true;
					}

					this.AddCell(sheet, y, typeTitleIndex, property.GetValue(ed));
				}

				typeTitleIndex++;
			}

			if (b)
				sheet.ProtectContents = true;
		}

		#endregion

		#region AutoFit

		/// <summary>
		/// Same command pattern. The method name comes from the string table, and the
		/// four-parameter signature must match AutoFitInternal.
		/// </summary>
		protected void ExecuteAutoFit(Type t, IWorksheet sheet, int starty, int endy)
		{
			MethodInfo method = this.GetType().GetMethod(
				StringTable.GetResourceString(457444),
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy,
				null,
				new Type[] { typeof(Type), typeof(IWorksheet), typeof(int), typeof(int) },
				null);
			MethodCommand goToCommand = new MethodCommand(this.WorkbookView, method, this, new object[] { t, sheet, starty, endy });
			bool ok = this.WorkbookView.ActiveCommandManager.Execute(goToCommand);
		}

		/// <summary>
		/// Auto-fits the column widths and then caps them.
		/// </summary>
		protected void AutoFitInternal(Type t, IWorksheet sheet, int starty, int endy)
		{
			sheet.ProtectContents = false;

			// Counts only the property and user-data columns. Because the range below starts at
			// column 0, it also covers the type column. For example, 3 properties and 2 keys give
			// colCount 5, auto-fit over columns 0 to 5, and the cap loop over columns 0 to 4.
			int colCount = 0;
			colCount += EntityProperty.GetPropertyNames(t).Length;
			colCount += this.CaseFile.GetUserDataKeys(t).Length;

			sheet.Cells[starty, 0, endy, colCount].Columns.AutoFit();

			// Width is measured in characters; columns wider than 60 after auto-fit are cut back
			// to 60.
			const double MaxColumnWidthInChars = 60.0;
			for (int col = 0; col < colCount; col++)
				if (sheet.Cells[starty, col].EntireColumn.ColumnWidth > MaxColumnWidthInChars)
					sheet.Cells[starty, col].EntireColumn.ColumnWidth = MaxColumnWidthInChars;

			if (this.SheetProtectionEnabled)
				sheet.ProtectContents = true;
		}

		#endregion

		#region ClearSheet

		/// <summary>
		/// Same command pattern; the method name comes from the string table and takes a single
		/// worksheet.
		/// </summary>
		protected void ExecuteClearSheet(IWorksheet worksheet)
		{
			MethodInfo method = this.GetType().GetMethod(
				StringTable.GetResourceString(457475),
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy,
				null,
				new Type[] { typeof(IWorksheet) },
				null);
			MethodCommand goToCommand = new MethodCommand(this.WorkbookView, method, this, new object[] { worksheet });
			bool ok = this.WorkbookView.ActiveCommandManager.Execute(goToCommand);
		}

        /// <summary>
        /// Clears the whole used range of the sheet, leaving protection as configured.
        /// </summary>
        protected void ClearEntireSheetInternal(IWorksheet sheet)
        {
            sheet.ProtectContents = false;

            sheet.Range.Clear();

            if (this.SheetProtectionEnabled)
                sheet.ProtectContents = true;
        }

		#endregion

		#region RegisterColumns

		/// <summary>
		/// Rebuilds the property cache and then adds the extra columns for counts and parent
		/// references. It is called from Reset, so the escalation-factor columns follow the panel
		/// setting in force at that time.
		/// </summary>
		internal void RegisterColumns()
		{
			// Must run first, because the inserts below change the freshly built cache.
			EntityProperty.InitializeCache();

			// Plain EntityProperty columns hold counts. Their handlers return CountValue, so the
			// cells are written as locked and grey.
			EntityProperty.InsertPropertyAfter(typeof(BowTieGroup), StringTable.GetResourceString(14444), new EntityProperty(StringTable.GetResourceString(457524), new EntityHandler(GetDescendantHazardsCount)));

			// DelegateEntityProperty columns hold parent references. These are the only columns
			// that AddChildTypeCellsInternal rewrites.
			EntityProperty.InsertPropertyAfter(typeof(Hazard), StringTable.GetResourceString(14444), new DelegateEntityProperty(StringTable.GetResourceString(457549), new EntityHandler(GetParentEntity)));
			EntityProperty.InsertPropertyAfter(typeof(Hazard), StringTable.GetResourceString(14444), new EntityProperty(StringTable.GetResourceString(457580), new EntityHandler(GetDescendantConsequenceCount)));
			EntityProperty.InsertPropertyAfter(typeof(Hazard), StringTable.GetResourceString(14444), new EntityProperty(StringTable.GetResourceString(457615), new EntityHandler(GetDescendantThreatCount)));

			EntityProperty.InsertPropertyAfter(typeof(Threat), StringTable.GetResourceString(14444), new DelegateEntityProperty(StringTable.GetResourceString(457640), new EntityHandler(GetParentEntity)));
			EntityProperty.InsertPropertyAfter(typeof(Threat), StringTable.GetResourceString(14444), new EntityProperty(StringTable.GetResourceString(457667), new EntityHandler(GetDescendantControlsCount)));
			EntityProperty.InsertPropertyAfter(typeof(Consequence), StringTable.GetResourceString(14444), new DelegateEntityProperty(StringTable.GetResourceString(457640), new EntityHandler(GetParentEntity)));
			EntityProperty.InsertPropertyAfter(typeof(Consequence), StringTable.GetResourceString(14444), new EntityProperty(StringTable.GetResourceString(457667), new EntityHandler(GetDescendantControlsCount)));

			// Escalation-factor columns exist only when the panel allows escalation factors, which
			// must match what EntityCollector gathers.
			if (SpreadsheetPanel.Instance.AddEscalationFactor)
			{
				EntityProperty.InsertPropertyAfter(typeof(EscalationFactor), StringTable.GetResourceString(14444), new DelegateEntityProperty(StringTable.GetResourceString(457694), new EntityHandler(FindParentBowTieControl)));
				EntityProperty.InsertPropertyAfter(typeof(EscalationFactor), StringTable.GetResourceString(14444), new DelegateEntityProperty(StringTable.GetResourceString(457723), new EntityHandler(FindParentConsequence)));
				EntityProperty.InsertPropertyAfter(typeof(EscalationFactor), StringTable.GetResourceString(14444), new DelegateEntityProperty(StringTable.GetResourceString(457760), new EntityHandler(FindParentThreat)));
				EntityProperty.InsertPropertyAfter(typeof(EscalationFactor), StringTable.GetResourceString(14444), new DelegateEntityProperty(StringTable.GetResourceString(457640), new EntityHandler(FindParentHazard)));
				EntityProperty.InsertPropertyAfter(typeof(EscalationFactor), StringTable.GetResourceString(14444), new EntityProperty(StringTable.GetResourceString(457667), new EntityHandler(GetDescendantControlsCount)));
			}

			if (SpreadsheetPanel.Instance.AddEscalationFactor)
			{
				EntityProperty.InsertPropertyAfter(typeof(BowTieControl), StringTable.GetResourceString(14444), new DelegateEntityProperty(StringTable.GetResourceString(457787), new EntityHandler(FindParentEscalationFactor)));
				EntityProperty.InsertPropertyAfter(typeof(BowTieControl), StringTable.GetResourceString(14444), new EntityProperty(StringTable.GetResourceString(457834), new EntityHandler(GetDescendantEscalationFactorsCount)));
			}

			// These parent columns for controls are added whatever the escalation setting is.
			EntityProperty.InsertPropertyAfter(typeof(BowTieControl), StringTable.GetResourceString(14444), new DelegateEntityProperty(StringTable.GetResourceString(457723), new EntityHandler(FindParentConsequence)));
			EntityProperty.InsertPropertyAfter(typeof(BowTieControl), StringTable.GetResourceString(14444), new DelegateEntityProperty(StringTable.GetResourceString(457760), new EntityHandler(FindParentThreat)));
			EntityProperty.InsertPropertyAfter(typeof(BowTieControl), StringTable.GetResourceString(14444), new DelegateEntityProperty(StringTable.GetResourceString(457640), new EntityHandler(FindParentHazard)));
		}

		#region FindParentObject

		/// <summary>
		/// Returns the direct parent, which may be null.
		/// </summary>
		private object GetParentEntity(Entity entity)
		{
			return entity.Parent;
		}

		/// <summary>
		/// Starts at the parent rather than the entity itself and walks up until it reaches a
		/// Hazard or runs out of parents. The method returns null in the latter case.
		/// </summary>
		private object FindParentHazard(Entity e)
		{
			do
			{
				e = e.Parent;
			}
			while (e != null && !(e is Hazard));

			return e as Hazard;
		}

		private object FindParentThreat(Entity e)
		{
			do
			{
				e = e.Parent;
			}
			while (e != null && !(e is Threat));

			return e as Threat;
		}

		private object FindParentConsequence(Entity e)
		{
			do
			{
				e = e.Parent;
			}
			while (e != null && !(e is Consequence));

			return e as Consequence;
		}

		/// <summary>
		/// Looks only at the direct parent and returns null for any other type.
		/// </summary>
		private object FindParentBowTieControl(Entity e)
		{
			return e.Parent as BowTieControl;
		}

		private object FindParentEscalationFactor(Entity e)
		{
			return e.Parent as EscalationFactor;
		}

		#endregion

		#region GetDescendantCount

		/// <summary>
		/// Counts the child controls of a threat, consequence or escalation factor. Any other type
		/// gets a plain int 0, which is written through the int branch and not as a locked count.
		/// </summary>
		private object GetDescendantControlsCount(Entity e)
		{
			if (e is Threat)
				return new CountValue(((Threat)e).BowTieControls.Count);
			else if (e is Consequence)
				return new CountValue(((Consequence)e).BowTieControls.Count);
			else if (e is EscalationFactor)
				return new CountValue(((EscalationFactor)e).BowTieControls.Count);
			else
				return 0;
		}

		private object GetDescendantEscalationFactorsCount(Entity e)
		{
			if (e is BowTieControl)
				return new CountValue(((BowTieControl)e).EscalationFactors.Count);
			else
				return 0;
		}

		/// <summary>
		/// Casts without a check and is registered only for BowTieGroup. The Threat and Consequence
		/// count handlers below are likewise registered only for Hazard.
		/// </summary>
		private object GetDescendantHazardsCount(Entity e)
		{
			return new CountValue(((BowTieGroup)e).Hazards.Count);
		}

		private object GetDescendantThreatCount(Entity e)
		{
			return new CountValue(((Hazard)e).Threats.Count);
		}

		private object GetDescendantConsequenceCount(Entity e)
		{
			return new CountValue(((Hazard)e).Consequences.Count);
		}
		#endregion
		#endregion

		#region Sheet->Case Support

		/// <summary>
		/// Returns the key's column minus one, in the same space as the column index in
		/// HandleRangeChanged. For example, with 4 properties and the key at index 1 it returns 5,
		/// which is sheet column 6. A missing key gives IndexOf -1.
		/// </summary>
		internal int GetUserDataColumnIndex(Entity entity, string keyName)
		{
			int count1 = EntityProperty.GetPropertyNames(entity.GetType()).Length;
			int count2 = Array.IndexOf<string>(this.CaseFile.GetUserDataKeys(entity.GetType()), keyName);
			return count1 + count2;
		}
		#region AddCell

		private void AddCell(IWorksheet sheet, int row, int col, object o)
		{
			AddCell(sheet, row, col, false, o);
		}

		private void AddCell(IWorksheet sheet, int row, int col, bool textAsIs, object o)
		{
			AddCell(sheet, row, col, textAsIs, o, false);
		}

		private void AddCell(IWorksheet sheet, int row, int col, object o, bool readOnly)
		{
			AddCell(sheet, row, col, false, o, readOnly);
		}

		private void AddCell(IWorksheet sheet, int row, int col, bool textAsIs, object o, bool readOnly)
		{
			AddCellInternal(sheet, row, col, textAsIs, o, readOnly);
		}

		/// <summary>
		/// Writes one value, choosing its format, fill and lock from the runtime type. Grey marks
		/// read-only cells and light yellow marks editable ones.
		/// </summary>
		private void AddCellInternal(IWorksheet sheet, int row, int col, bool textAsIs, object o, bool readOnly)
		{
			IRange r = sheet.Cells[row, col];
			// A read-only cell is always locked; otherwise CellsLocked decides.
			r.Locked = readOnly ? true : this.CellsLocked;

			if (o is string)
			{
				if (textAsIs)
				{
					string s = (string)o;
					// Text starting with "=" is tried as a formula. If the sheet rejects it, a
					// leading apostrophe stores it as literal text.
					if (s.StartsWith("="))
					{
						try
						{
							sheet.Cells[row, col].Formula = s;
						}
						catch
						{
							sheet.Cells[row, col].Value = "'" + s;
						}
					}
					else
					{
						sheet.Cells[row, col].Value = s;
					}
				}
				else
				{
					// Without textAsIs the "@" format forces text, so values such as "001" keep
					// their exact characters.
					sheet.Cells[row, col].NumberFormat = "@";
					sheet.Cells[row, col].Value = o;
				}
				sheet.Cells[row, col].Interior.Color = readOnly ? Colors.LightGray : Colors.LightYellow;
				sheet.Cells[row, col].WrapText = false;
			}
			else if (o is DateTime)
			{
				// DateTime.MinValue stands for no date and is written as an empty cell that still
				// has the date format.
				if ((DateTime)o == DateTime.MinValue)
				{
					sheet.Cells[row, col].NumberFormat = "M/d/yyyy PM";
					sheet.Cells[row, col].Value = "";
				}
				else
				{
					sheet.Cells[row, col].NumberFormat = "M/d/yyyy PM";
					sheet.Cells[row, col].Value = o;
				}
				sheet.Cells[row, col].Interior.Color = readOnly ? Colors.LightGray : Colors.LightYellow;
			}
			else if (o is int)
			{
				sheet.Cells[row, col].Value = o;
				sheet.Cells[row, col].Interior.Color = readOnly ? Colors.LightGray : Colors.LightYellow;
			}
			else if (o is CountValue)
			{
				// Counts are always grey and locked, whatever readOnly is.
				sheet.Cells[row, col].Value = ((CountValue)o).Count;
				sheet.Cells[row, col].Interior.Color = Colors.LightGray;
				sheet.Cells[row, col].Locked = true;
			}
			else if (o is bool)
			{
				sheet.Cells[row, col].Value = o;
				sheet.Cells[row, col].Interior.Color = readOnly ? Colors.LightGray : Colors.LightYellow;
			}
			else if (o is float || o is double)
			{
				sheet.Cells[row, col].Value = o;
				sheet.Cells[row, col].Interior.Color = readOnly ? Colors.LightGray : Colors.LightYellow;
			}
			else if (o is System.Drawing.Color)
			{
				System.Drawing.Color c = (System.Drawing.Color)o;
				// Colors are shown as "(R,G,B)" text and locked; for example, pure red becomes
				// "(255,0,0)".
				sheet.Cells[row, col].Value = string.Format("({0},{1},{2})", c.R, c.G, c.B);
				sheet.Cells[row, col].Interior.Color = Colors.LightGray;
				sheet.Cells[row, col].Locked = true;
			}
			else if (o is System.Drawing.Drawing2D.HatchStyle)
			{
				// Hatch styles are written as their integer value and locked.
				sheet.Cells[row, col].Value = (int)o;
				sheet.Cells[row, col].Interior.Color = Colors.LightGray;
				sheet.Cells[row, col].Locked = true;
			}
			else if (o is Entity || o == null)
			{
				// A null value goes to the entity overload as well, which writes an empty locked
				// cell.
				AddCell(sheet, row, col, (Entity)o);
			}
			else
			{
				// Any other type gets this fixed marker text and a locked cell.
				sheet.Cells[row, col].Value = "xxxxx";
				sheet.Cells[row, col].Interior.Color = Colors.LightGray;
                sheet.Cells[row, col].Locked = true;
            }
		}

		/// <summary>
		/// Writes a reference to another entity. If that entity has a row, the cell shows
		/// "SheetName!" plus the address of column 1 of that row; otherwise it shows the entity's
		/// text. The cell is always locked.
		/// </summary>
		private void AddCell(IWorksheet sheet, int row, int col, Entity e)
		{
			SheetRowLink cel = null;
			if (e == null)
			{
				sheet.Cells[row, col].Value = "";
				if (ShowComments)
					sheet.Cells[row, col].ClearComments();
			}
			else if (e.IsNullValue)
			{
				sheet.Cells[row, col].Value = "";
				if (ShowComments)
					sheet.Cells[row, col].ClearComments();
			}
			else
			{
				// The reference needs the target row to exist already, so targets written later
				// show plain text until this row is rewritten.
				if (RowsByEntity.TryGetValue(e, out cel))
				{
					sheet.Cells[row, col].Value = cel.Worksheet.Name + "!" + cel.Worksheet.Cells[cel.RowIndex, 1].Address;
					if (ShowComments)
					{
						sheet.Cells[row, col].ClearComments();
						IComment comment = sheet.Cells[row, col].AddComment(e.Text);
					}
				}
				else
				{
					sheet.Cells[row, col].Value = e.Text;
					if (ShowComments)
						sheet.Cells[row, col].ClearComments();
				}
			}

			// Types that have a null value get a salmon fill instead of grey.
			if (e != null && BowTieCaseFile.HasNullValue(e.GetType()))
			{
				sheet.Cells[row, col].Interior.Color = Colors.LightSalmon;
				sheet.Cells[row, col].Locked = true;
			}
			else
			{
				sheet.Cells[row, col].Interior.Color = Colors.LightGray;
				sheet.Cells[row, col].Locked = true;
			}
		}
		#endregion
		#endregion

		#region CellChanged

		/// <summary>
		/// After the inserted subtree is processed, the parent row is rewritten so its count and
		/// reference columns match.
		/// </summary>
		public virtual void HandleEntityInserted(EntityInsertedEventArgs args)
		{
			ProcessInsertedEntity(args);

			Entity parent = args.InsertedEntity.Parent;
			if (parent != null)
				this.RefreshEntityRow(parent);
		}

		/// <summary>
		/// Depth-first: the derived handler runs for the entity and then for every child in its
		/// non-linked child collections, each with its own index in its collection.
		/// </summary>
		protected void ProcessInsertedEntity(EntityInsertedEventArgs args)
		{
			Entity entity = args.InsertedEntity;

			OnInsertedEntity(args);

			// Linked collections are skipped, so entities that are only referenced are not
			// processed again as inserts.
			IBowTieList[] childCollections = entity.GetNonLinkedChildCollections();
			for (int i = 0; i < childCollections.Length; ++i)
			{
				IBowTieList cci = childCollections[i];
				for (int j = 0; j < cci.Count; ++j)
				{
					Entity childEntity2 = (Entity)cci[j];
					ProcessInsertedEntity(new EntityInsertedEventArgs(cci, childEntity2, j));
				}
			}
		}

		/// <summary>
		/// The derived handler runs first, and then the parent row is refreshed so its counts drop.
		/// </summary>
		public void HandleEntityDeleted(EntityDeletedEventArgs args)
		{
			OnDeletedEntity(args);

			Entity parent = args.DeletedEntity.Parent;
			if (parent != null)
				this.RefreshEntityRow(parent);
		}

		/// <summary>
		/// Reorder and user-data key events go straight to the derived handlers with no extra
		/// refresh here.
		/// </summary>
		public virtual void HandleCollectionReordered(CollectionReorderedEventArgs args)
		{
			this.ProcessCollectionReordered(args);
		}

		protected virtual void ProcessCollectionReordered(CollectionReorderedEventArgs args)
		{
			this.OnCollectionReordered(args);
		}

		public virtual void HandleUserDataKeysModified(UserDataKeysModifiedEventArgs args)
		{
			OnUserDataKeysModified(args);
		}

		public virtual void HandleUserDataKeysChanged(UserDataKeysModifiedEventArgs args)
		{
			OnUserDataKeysChanged(args);
		}

		public virtual void HandleUserDataKeysReordered(UserDataKeysReorderedEventArgs args)
		{
			this.OnUserDataKeysReordered(args);
		}

		public virtual void HandleEntityChanged(Entity entity)
		{
			RefreshEntityRow(entity);
		}

		/// <summary>
		/// Entities with no row are ignored. The suppress flag is raised only for the length of the
		/// rewrite.
		/// </summary>
		protected virtual void RefreshEntityRow(Entity entity)
		{
			SheetRowLink cel = null;
			if (this.RowsByEntity.TryGetValue(entity, out cel))
			{
				this._suppressRowRefresh = true;
				this.QueueAddEntity(entity, cel.Worksheet, cel.RowIndex);
				this._suppressRowRefresh = false;
			}
		}

		/// <summary>
		/// Rewrites the rows of the entities whose properties point at this entity, so their
		/// reference cells show its current row or text.
		/// </summary>
		protected void RefreshPropertyBackLinks(Entity entity)
		{
			foreach (PropertyBackLink backLink in entity.PropertyBackLinks)
			{
				SheetRowLink cel = null;
				if (this.RowsByEntity.TryGetValue(backLink.PropertyOwner, out cel))
					this.QueueAddEntity(backLink.PropertyOwner, cel.Worksheet, cel.RowIndex);
			}
		}

		/// <summary>
		/// Only direct children of sheet types that already have rows are updated, and only their
		/// parent-reference columns.
		/// </summary>
		protected void RefreshChildCollections(Entity entity)
		{
			foreach (IBowTieList collection in entity.GetChildCollections())
			{
				if (this.IsSheetEntityType(collection.ItemType))
				{
					foreach (Entity childEntity in collection)
					{
						SheetRowLink cel = null;
						if (this.RowsByEntity.TryGetValue(childEntity, out cel))
							this.AddChildTypeCellsInternal(childEntity, cel.Worksheet, cel.RowIndex);
					}
				}
			}
		}

		/// <summary>
		/// Sixteen types have sheets here. This is a wider set than IsCaseTreeType, because
		/// list-based static types also have rows.
		/// </summary>
		private bool IsSheetEntityType(Type type)
		{
			if (type == typeof(BowTieGroup))
				return true;
			if (type == typeof(Hazard))
				return true;
			if (type == typeof(Threat))
				return true;
			if (type == typeof(Consequence))
				return true;
			if (type == typeof(BowTieControl))
				return true;
			if (type == typeof(EscalationFactor))
				return true;
			if (type == typeof(BrfCode))
				return true;
			if (type == typeof(Effectiveness))
				return true;
			if (type == typeof(ControlType))
				return true;
			if (type == typeof(JobTitle))
				return true;
			if (type == typeof(HazardCategory))
				return true;
			if (type == typeof(ThreatCategory))
				return true;
			if (type == typeof(ConsequenceCategory))
				return true;
			if (type == typeof(ThreatType))
				return true;
			if (type == typeof(ConsequenceType))
				return true;
			if (type == typeof(EscalationFactorCategory))
				return true;
			return false;
		}

		#endregion

		#region RangeChanged

		/// <summary>
		/// Applies edited cells back to entities. Each cell's row is matched to a linked entity,
		/// and its column is mapped to an editable property or a user-data key. The value is set
		/// without undo inside a transaction that must end up empty.
		/// </summary>
		public void HandleRangeChanged(RangeChangedEventArgs args)
		{
			_isRangeChanging = true;

			long startTicks = DateTime.Now.Ticks;
			IWorksheet worksheet = args.Range.Worksheet;
			IRange range = args.Range;
			// A point's X is the zero-based column and its Y is the zero-based row.
			List<System.Drawing.Point> cells = GetCellPoints(range);

			Console.WriteLine(StringTable.GetResourceString(457935), worksheet.Name, cells.Count);

			// The changes below bypass undo, so the transaction is expected to stay empty; the
			// check after the loop throws if it does not.
			Tordaza.BowTieXP.CommandManager.Inst.BeginTransaction(StringTable.GetResourceString(458030));

			foreach (System.Drawing.Point cell in cells)
			{
				bool found = false;
				// Linear scan over all linked rows for each cell. Title rows are not in this
				// table, so editing a header cell ends in the not-found exception.
				foreach (SheetRowLink link in this.RowsByEntity.Values)
				{
					if (link.Worksheet == worksheet && link.RowIndex == cell.Y)
					{
						found = true;
						// Column 0 is the type column, so sheet column 1 maps to editable property
						// 0.
						int column = cell.X - 1;

						// Edits to read-only entities are undone by rewriting the row from the
						// entity.
						if (link.LinkedEntity.IsReadOnly)
						{
							RestoreRow(link);
							continue;
						}

						EntityPropertyInfo[] properties = EntityProperty.GetEditableProperties(link.LinkedEntity.GetType());
						if (column < properties.Length)
						{
							EntityPropertyInfo property = properties[column];
							// Properties that hold entities are skipped, which leaves reference
							// cells as they were.
							bool isEntityProperty = typeof(Entity).IsAssignableFrom(property.PropertyType);
							try
							{
								if (property != null)
								{
									if (!isEntityProperty)
									{
										IRange changedCell = worksheet.Cells[cell.Y, cell.X];
										// The cell value is converted according to what the sheet
										// holds. Error values are ignored and leave the property
										// unchanged.
										switch (changedCell.ValueType)
										{
											case SpreadsheetGear.ValueType.Empty:
												link.LinkedEntity.SetPropertyWithoutUndo(property.PropertyName, ConvertValue(property.PropertyType, ""));
												break;
											case SpreadsheetGear.ValueType.Logical:
												link.LinkedEntity.SetPropertyWithoutUndo(property.PropertyName, ConvertValue(property.PropertyType, (bool)changedCell.Value));
												break;
											case SpreadsheetGear.ValueType.Number:
												link.LinkedEntity.SetPropertyWithoutUndo(property.PropertyName, ConvertValue(property.PropertyType, (double)changedCell.Value));
												break;
											case SpreadsheetGear.ValueType.Text:
												link.LinkedEntity.SetPropertyWithoutUndo(property.PropertyName, ConvertValue(property.PropertyType, (string)changedCell.Value));
												break;
											case SpreadsheetGear.ValueType.Error:
												break;
										}
									}
								}
							}
							catch (Exception ex)
							{
								// Any failure in conversion or setting rewrites the row from the
								// entity, so the sheet falls back to the stored value.
								Console.WriteLine(ex.ToString());
								_suppressRowRefresh = true;
								AddEntityInternal(link.LinkedEntity, link.Worksheet, link.RowIndex);
								_suppressRowRefresh = false;
							}
						}
						else
						{
							// Columns past the properties are user-data keys in case-file order.
							// Columns past the keys, which hold calculated values, are ignored.
							string[] keys = this.CaseFile.GetUserDataKeys(link.LinkedEntity.GetType());
							int keyIndex = column - properties.Length;
							if (keyIndex < keys.Length)
							{
								string key = keys[keyIndex];
								// The formula text is stored, so a formula entered in a user-data
								// cell is kept as written and not as its result. An empty cell
								// clears the key to "".
								string formula = worksheet.Cells[cell.Y, cell.X].Formula;
								if (formula == null || formula.Length == 0)
								{
									link.LinkedEntity.BeginEdit();
									link.LinkedEntity.UserData[key] = "";
									link.LinkedEntity.EndEditWithoutUndo();
								}
								else
								{
									link.LinkedEntity.BeginEdit();
									link.LinkedEntity.UserData[key] = formula;
									link.LinkedEntity.EndEditWithoutUndo();
								}
							}
						}
					}

					if (found)
						break;
				}

				// Every changed cell must belong to a linked entity row; otherwise the method
				// throws.
				if (!found)
					throw new ApplicationException(StringTable.GetResourceString(458111));
			}

			if (!Tordaza.BowTieXP.CommandManager.Inst.IsCurrentTransactionEmpty())
				throw new ApplicationException(StringTable.GetResourceString(458253));

			Tordaza.BowTieXP.CommandManager.Inst.EndTransaction();

			long endTicks = DateTime.Now.Ticks;
			long elapsedTicks = endTicks - startTicks;
			// DateTime ticks are 100 nanoseconds, so for example 25,000,000 ticks give 2.5
			// seconds.
			double seconds = elapsedTicks / 1e+07;
			Console.WriteLine(StringTable.GetResourceString(458443), seconds);

			_isRangeChanging = false;
		}

		/// <summary>
		/// Rewrites the row through the command path with row refresh suppressed.
		/// </summary>
		private void RestoreRow(SheetRowLink link)
		{
			_suppressRowRefresh = true;
			QueueAddEntity(link.LinkedEntity, link.Worksheet, link.RowIndex);
			_suppressRowRefresh = false;
		}

		/// <summary>
		/// Turns a cell value into a value for the property type. Anything it cannot convert throws
		/// InvalidCastException, which HandleRangeChanged answers by restoring the row.
		/// </summary>
		private object ConvertValue(Type targetType, object value)
		{
			if (value is string)
			{
				string text = (string)value;
				// Non-empty text converts only to string. Empty text becomes the type's empty
				// value: "", false, 0 or DateTime.MinValue.
				if (text.Length > 0)
				{
					if (targetType == typeof(string))
						return text;
				}
				else
				{
					if (targetType == typeof(string))
						return text;
					if (targetType == typeof(bool))
						return false;
					if (targetType == typeof(double))
						return 0;
					if (targetType == typeof(int))
						return 0;
					if (targetType == typeof(DateTime))
						return DateTime.MinValue;
				}
			}

			if (value is bool)
			{
				bool flag = (bool)value;
				if (targetType == typeof(string))
					return flag.ToString();
				if (targetType == typeof(bool))
					return flag;
				if (targetType == typeof(double))
					return flag ? 1 : 0;
				if (targetType == typeof(int))
					return flag ? 1 : 0;
			}

			if (value is double)
			{
				double number = (double)value;
				if (targetType == typeof(string))
					return number.ToString();
				if (targetType == typeof(bool))
					return number != 0d;
				if (targetType == typeof(double))
					return number;
				// The cast truncates toward zero, so 2.9 becomes 2.
				if (targetType == typeof(int))
					return (int)number;
				// Numbers are read as OLE Automation dates, where the whole part counts days and
				// the fraction is the time of day.
				if (targetType == typeof(DateTime))
					return DateTime.FromOADate(number);
			}

			throw new InvalidCastException(StringTable.GetResourceString(458512));
		}

		/// <summary>
		/// Flattens a possibly multi-area range into single cells, area by area.
		/// </summary>
		private List<System.Drawing.Point> GetCellPoints(IRange range)
		{
			List<IRange> areas = new List<IRange>();
			CollectAreas(range, areas);

			List<System.Drawing.Point> points = new List<System.Drawing.Point>();
			foreach (IRange area in areas)
			{
				if (area.CellCount == 1L)
				{
					points.Add(new System.Drawing.Point(area.Column, area.Row));
				}
				else
				{
					// Column-major order: an area two cells wide and two high at row 1, column 1
					// gives (1,1), (1,2), (2,1), (2,2) as (X, Y).
					for (int col = area.Column; col < area.Column + area.ColumnCount; col++)
					{
						for (int row = area.Row; row < area.Row + area.RowCount; row++)
							points.Add(new System.Drawing.Point(col, row));
					}
				}
			}

			return points;
		}

		/// <summary>
		/// Recurses until each range has exactly one area.
		/// </summary>
		private void CollectAreas(IRange range, List<IRange> areas)
		{
			if (range.AreaCount == 1)
			{
				areas.Add(range);
			}
			else
			{
				foreach (IRange area in range.Areas)
					CollectAreas(area, areas);
			}
		}

		#endregion
		#endregion

		#region SheetRowLink

		/// <summary>
		/// One row's position. LinkedEntity is null for title rows. RowIndex is changed in place
		/// when the entity's row is rewritten.
		/// </summary>
		protected sealed class SheetRowLink
		{
			public Entity LinkedEntity = null;
			public IWorksheet Worksheet = null;
			public int RowIndex = 0;

			public SheetRowLink(Entity linkedEntity, IWorksheet worksheet, int rowIndex)
			{
				this.LinkedEntity = linkedEntity;
				this.Worksheet = worksheet;
				this.RowIndex = rowIndex;
			}
		}

		#endregion

		#region CountValue

		/// <summary>
		/// Marker wrapper, so AddCellInternal can tell a computed count from an editable int and
		/// lock it.
		/// </summary>
		private sealed class CountValue
		{
			public int Count;

			public CountValue(int count)
			{
				Count = count;
			}
		}

		#endregion

		#region EntityCollector

		/// <summary>
		/// Gathers case-tree entities in tree order and finds an entity's predecessor in that same
		/// order.
		/// </summary>
		protected sealed class EntityCollector
		{
			/// <summary>
			/// With escalation factors enabled, it returns false for a control whose parent is an
			/// escalation factor and whose parent's parent's parent is also one, which is two
			/// factor levels deep. In every other case it returns true.
			/// </summary>
			public static bool AllowsEscalation(Entity entity)
			{
				if (SpreadsheetPanel.Instance.AddEscalationFactor)
				{
					if (entity is BowTieControl && entity.Parent is EscalationFactor && entity.Parent.Parent.Parent is EscalationFactor)
						return false;
				}

				return true;
			}

			/// <summary>
			/// The six types whose entities are gathered from the case tree, not passed in as a
			/// list.
			/// </summary>
			public static bool IsCaseTreeType(Type type)
			{
				if (type == typeof(Hazard))
					return true;
				if (type == typeof(Threat))
					return true;
				if (type == typeof(Consequence))
					return true;
				if (type == typeof(BowTieControl))
					return true;
				if (type == typeof(EscalationFactor))
					return true;
				if (type == typeof(JobTitle))
					return true;
				return false;
			}

			/// <summary>
			/// Unsupported types throw, so callers must check IsCaseTreeType first.
			/// </summary>
			public static EntityList<Entity> GetEntitiesOfType(Type type, BowTieCaseFile caseFile)
			{
				EntityList<Entity> list = new EntityList<Entity>();

				if (type == typeof(Hazard))
					CollectHazards(caseFile, list);
				else if (type == typeof(Threat))
					CollectThreats(caseFile, list);
				else if (type == typeof(Consequence))
					CollectConsequences(caseFile, list);
				else if (type == typeof(BowTieControl))
					CollectBowTieControls(caseFile, list);
				else if (type == typeof(EscalationFactor))
					CollectEscalationFactors(caseFile, list);
				else if (type == typeof(JobTitle))
					CollectJobTitles(caseFile, list);
				else
					throw new ApplicationException(StringTable.GetResourceString(458633));

				return list;
			}

			private static void CollectHazards(BowTieCaseFile caseFile, EntityList<Entity> list)
			{
				foreach (BowTieGroup bowTieGroup in caseFile.BowTieGroupContainer.BowTieGroups)
				{
					foreach (Hazard hazard in bowTieGroup.Hazards)
						list.Add(hazard);
				}
			}

			private static void CollectThreats(BowTieCaseFile caseFile, EntityList<Entity> list)
			{
				foreach (BowTieGroup bowTieGroup in caseFile.BowTieGroupContainer.BowTieGroups)
				{
					foreach (Hazard hazard in bowTieGroup.Hazards)
					{
						foreach (Threat threat in hazard.Threats)
							list.Add(threat);
					}
				}
			}

			private static void CollectConsequences(BowTieCaseFile caseFile, EntityList<Entity> list)
			{
				foreach (BowTieGroup bowTieGroup in caseFile.BowTieGroupContainer.BowTieGroups)
				{
					foreach (Hazard hazard in bowTieGroup.Hazards)
					{
						foreach (Consequence consequence in hazard.Consequences)
							list.Add(consequence);
					}
				}
			}

			/// <summary>
			/// Pre-order by group, hazard, threats then consequences. With escalation factors
			/// enabled, each control is followed by the controls nested under its factors.
			/// </summary>
			private static void CollectBowTieControls(BowTieCaseFile caseFile, EntityList<Entity> list)
			{
				foreach (BowTieGroup bowTieGroup in caseFile.BowTieGroupContainer.BowTieGroups)
				{
					foreach (Hazard hazard in bowTieGroup.Hazards)
					{
						foreach (Threat threat in hazard.Threats)
						{
							foreach (BowTieControl control in threat.BowTieControls)
							{
								list.Add(control);
								if (SpreadsheetPanel.Instance.AddEscalationFactor)
								{
									foreach (EscalationFactor factor in control.EscalationFactors)
										AddEscalationFactorControls(factor, list);
								}
							}
						}

						foreach (Consequence consequence in hazard.Consequences)
						{
							foreach (BowTieControl control in consequence.BowTieControls)
							{
								list.Add(control);
								if (SpreadsheetPanel.Instance.AddEscalationFactor)
								{
									foreach (EscalationFactor factor in control.EscalationFactors)
										AddEscalationFactorControls(factor, list);
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Recurses through alternating factor and control levels, adding controls only.
			/// </summary>
			private static void AddEscalationFactorControls(EscalationFactor factor, EntityList<Entity> list)
			{
				foreach (BowTieControl control in factor.BowTieControls)
				{
					list.Add(control);
					foreach (EscalationFactor childFactor in control.EscalationFactors)
						AddEscalationFactorControls(childFactor, list);
				}
			}

			/// <summary>
			/// Throws when escalation factors are turned off. Otherwise it gathers the factors in
			/// the same walk as the controls, adding factors only.
			/// </summary>
			private static void CollectEscalationFactors(BowTieCaseFile caseFile, EntityList<Entity> list)
			{
				if (!SpreadsheetPanel.Instance.AddEscalationFactor)
					throw new ApplicationException();

				foreach (BowTieGroup bowTieGroup in caseFile.BowTieGroupContainer.BowTieGroups)
				{
					foreach (Hazard hazard in bowTieGroup.Hazards)
					{
						foreach (Threat threat in hazard.Threats)
						{
							foreach (BowTieControl control in threat.BowTieControls)
								AddControlEscalationFactors(control, list);
						}

						foreach (Consequence consequence in hazard.Consequences)
						{
							foreach (BowTieControl control in consequence.BowTieControls)
								AddControlEscalationFactors(control, list);
						}
					}
				}
			}

			private static void AddControlEscalationFactors(BowTieControl control, EntityList<Entity> list)
			{
				foreach (EscalationFactor factor in control.EscalationFactors)
				{
					list.Add(factor);
					foreach (BowTieControl childControl in factor.BowTieControls)
						AddControlEscalationFactors(childControl, list);
				}
			}

			private static void CollectJobTitles(BowTieCaseFile caseFile, EntityList<Entity> list)
			{
				AddJobTitles(caseFile.JobTitles.JobTitles, list);
			}

			/// <summary>
			/// Pre-order: each job title is followed by its own nested titles.
			/// </summary>
			private static void AddJobTitles(EntityList<JobTitle> jobTitles, EntityList<Entity> list)
			{
				foreach (JobTitle jobTitle in jobTitles)
				{
					list.Add(jobTitle);
					AddJobTitles(jobTitle.JobTitles, list);
				}
			}

			/// <summary>
			/// Walks the tree in collection order, remembering the last entity of the target's
			/// kind, and returns it when the target is reached. It returns null for the first
			/// entity or when the target is not found. The tracked entity carries across hazards
			/// and groups.
			/// </summary>
			public static Entity FindPreviousEntity(Entity entity)
			{
				Entity previous = null;

				foreach (BowTieGroup bowTieGroup in entity.OwningBowTieCaseFile.BowTieGroupContainer.BowTieGroups)
				{
					foreach (Hazard hazard in bowTieGroup.Hazards)
					{
						if (entity is Hazard)
						{
							if (hazard == entity)
								return previous;

							previous = hazard;
							continue;
						}

						// Controls and factors are searched under threats first and then under
						// consequences, matching the collector order.
						if (entity is Threat || entity is BowTieControl || entity is EscalationFactor)
						{
							foreach (Threat threat in hazard.Threats)
							{
								if (entity is Threat)
								{
									if (threat == entity)
										return previous;

									previous = threat;
									// A threat target needs no deeper walk, so the controls are
									// skipped.
									continue;
								}

								foreach (BowTieControl bowTieControl in threat.BowTieControls)
								{
									if (entity is BowTieControl)
									{
										if (bowTieControl == entity)
											return previous;

										previous = bowTieControl;
									}

									// Nested factors and their controls count toward the previous
									// entity only when escalation factors are enabled.
									if (SpreadsheetPanel.Instance.AddEscalationFactor)
									{
										if (FindPreviousInEscalationFactors(bowTieControl, entity, ref previous))
											return previous;
									}
								}
							}
						}

						if (entity is Consequence || entity is BowTieControl || entity is EscalationFactor)
						{
							foreach (Consequence consequence in hazard.Consequences)
							{
								if (entity is Consequence)
								{
									if (consequence == entity)
										return previous;

									previous = consequence;
									continue;
								}

								foreach (BowTieControl bowTieControl in consequence.BowTieControls)
								{
									if (entity is BowTieControl)
									{
										if (bowTieControl == entity)
											return previous;

										previous = bowTieControl;
									}

									if (SpreadsheetPanel.Instance.AddEscalationFactor)
									{
										if (FindPreviousInEscalationFactors(bowTieControl, entity, ref previous))
											return previous;
									}
								}
							}
						}
					}
				}

				return null;
			}

			/// <summary>
			/// Returns true once the target is found, with the entity before it left in previous.
			/// Only entities of the target's kind update previous.
			/// </summary>
			private static bool FindPreviousInEscalationFactors(BowTieControl control, Entity entity, ref Entity previous)
			{
				foreach (EscalationFactor factor in control.EscalationFactors)
				{
					if (entity is EscalationFactor)
					{
						if (factor == entity)
							return true;

						previous = factor;
					}

					foreach (BowTieControl child in factor.BowTieControls)
					{
						if (entity is BowTieControl)
						{
							if (child == entity)
								return true;

							previous = child;
						}

						if (FindPreviousInEscalationFactors(child, entity, ref previous))
							return true;
					}
				}

				return false;
			}
		}

		#endregion
	}
	#endregion
}
