using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
	/// <summary>
	/// The panel's remaining state and handlers: the explorer switches, the change queue's types,
	/// building the sheets from the case file, keeping the workbook in the case file, and the
	/// file, view and developer buttons.
	/// </summary>
	public sealed partial class SpreadsheetPanel
	{
		/// <summary>What is selected in the view; the formatting commands need cells.</summary>
		internal enum SelectionKind { None, Cells, Shapes }

		/// <summary>The case file event a queued change came from.</summary>
		private enum ChangeKind
		{
			EntityInserted,
			EntityDeleted,
			CollectionReordered,
			EntityChanged,
			UserDataKeyRegistered,
			UserDataKeyUnregistered,
			UserDataKeysReordered
		}

		/// <summary>A case file event held back until the outermost transaction ends.</summary>
		private sealed class PendingChange
		{
			public PendingChange(ChangeKind kind, object sender, object args)
			{
				Kind = kind;
				Sender = sender;
				Args = args;
			}

			public ChangeKind Kind { get; private set; }
			public object Sender { get; private set; }
			public object Args { get; private set; }
		}

		// Back the Recalculated and ValuesChanged events.
		private EventHandler disposedHandler;
		private EventHandler dpiChangedHandler;

		// The case tree types, one sheet each, in sheet order.
		private static readonly Type[] sheetTypes = { typeof(Hazard), typeof(Threat), typeof(Consequence), typeof(BowTieControl), typeof(EscalationFactor), typeof(JobTitle) };

		#region Explorer switches

		private bool chartExplorerVisible = false;

		/// <summary>
		/// Shows the spreadsheet. The view is created the first time this is switched on; while it
		/// is on, the sheets follow the case file's changes.
		/// </summary>
		public bool ChartExplorerVisible
		{
			get { return chartExplorerVisible; }
			set
			{
				if (chartExplorerVisible == value)
					return;
				chartExplorerVisible = value;
				if (chartExplorerVisible)
					CreateSpreadsheetControl();
				if (isSpreadsheetCreated)
				{
					workbookView.Visible = chartExplorerVisible;
					formulaBar.Visible = chartExplorerVisible;
				}
				if (caseFile != null)
				{
					if (chartExplorerVisible)
					{
						AttachEntityHandlers();
						UpdateChartExplorer();
					}
					else
					{
						DetachEntityHandlers();
					}
				}
				RefreshControlStates(isSpreadsheetCreated ? workbookView.ActiveWorksheet : null);
			}
		}

		public bool RangeExplorerVisible { get; set; }
		public bool ShapeExplorerVisible { get; set; }
		public bool WorkbookDesignerVisible { get; set; }
		public bool WorkbookExplorerVisible { get; set; }

		#endregion

		#region Workbook

		private void ConfigureWorkbookView(WorkbookView view)
		{
			if (view.ContextMenuStrip != null)
				view.ContextMenuStrip.Opening += HideUnsupportedMenuItems;
		}

		/// <summary>
		/// Fills the sheets of the current case file, then puts back the other sheets kept in the
		/// case file.
		/// </summary>
		private void UpdateChartExplorer()
		{
			if (!isSpreadsheetCreated || caseFile == null)
				return;
			workbookView.GetLock();
			try
			{
				RebuildSpreadsheet();
			}
			finally
			{
				workbookView.ReleaseLock();
			}
			// A stored workbook that can't be read (for example one written in another format) is
			// skipped; the case file sheets are complete without it.
			if (!string.IsNullOrEmpty(caseFile.SerializedSpreadsheet))
			{
				try
				{
					InsertSheetsFrom(Convert.FromBase64String(caseFile.SerializedSpreadsheet));
				}
				catch (Exception ex)
				{
					ErrorReporter2.Instance.WriteLog(ex);
				}
			}
			RefreshControlStates(workbookView.ActiveWorksheet);
		}

		/// <summary>
		/// Replaces the workbook with a new one holding a sheet per licensed case tree type. The
		/// caller holds the view's lock.
		/// </summary>
		private void RebuildSpreadsheet()
		{
			BowTieSheetWriter writer = BowTieSheetWriter.Instance;
			writer.Reset();
			workbookView.ActiveWorkbookSet.Workbooks.Close();
			if (caseFile == null)
				return;
			IWorkbook workbook = workbookView.ActiveWorkbookSet.Workbooks.Add();
			IWorksheet emptySheet = workbook.ActiveWorksheet;
			writer.CaseFile = caseFile;
			writer.Workbook = workbook;
			worksheets = new List<IWorksheet>();
			foreach (Type type in sheetTypes)
			{
				if (type == typeof(EscalationFactor) && !AddEscalationFactor)
					continue;
				if (caseFile.IsLicensedType(type))
					worksheets.Add(writer.CreateSheet(type));
			}
			if (worksheets.Count > 0)
				emptySheet.Delete();
			workbookView.Enabled = true;
		}

		/// <summary>
		/// Inserts, through the change notifier, every sheet of the workbook in data that the
		/// case file sheets do not already hold.
		/// </summary>
		private void InsertSheetsFrom(byte[] data)
		{
			string path = TempWorkbookPath();
			try
			{
				File.WriteAllBytes(path, data);
				InsertSheetsFrom(path);
			}
			finally
			{
				File.Delete(path);
			}
		}

		private static string TempWorkbookPath()
		{
			return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		}

		private void InsertSheetsFrom(string path)
		{
			IWorkbook source = SpreadsheetGear.Factory.GetWorkbook(path);
			try
			{
				int index = worksheets == null ? 0 : worksheets.Count;
				foreach (IWorksheet sheet in source.Worksheets)
				{
					if (worksheets != null && worksheets.Exists(w => w.Name == sheet.Name))
						continue;
					changeNotifier.OnSheetInserted(sheet, index++);
				}
			}
			finally
			{
				source.Close();
			}
		}

		/// <summary>
		/// Stores the workbook in the case file before the case file is saved.
		/// </summary>
		private void HandleSpreadsheetSerializationRequest(object sender, EventArgs e)
		{
			if (!isSpreadsheetCreated || workbookView.ActiveWorkbook == null)
				return;
			string path = TempWorkbookPath();
			workbookView.GetLock();
			try
			{
				workbookView.ActiveWorkbook.SaveAs(path);
				caseFile.SerializedSpreadsheet = Convert.ToBase64String(File.ReadAllBytes(path));
			}
			finally
			{
				workbookView.ReleaseLock();
				File.Delete(path);
			}
		}

		#endregion

		#region View events

		private void OnShowError(object sender, ShowErrorEventArgs e)
		{
			MessageBox.Show(this, e.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Cell edits go back into the case file. Changes the writer makes itself are ignored.
		/// </summary>
		private void OnRangeChanged(object sender, RangeChangedEventArgs e)
		{
			if (IsUpdating || caseFile == null)
				return;
			workbookView.GetLock();
			try
			{
				BowTieSheetWriter.Instance.HandleRangeChanged(e);
			}
			finally
			{
				workbookView.ReleaseLock();
			}
		}

		void HandleUserDataKeysReordered(object sender, UserDataKeysReorderedEventArgs e)
		{
			if (IsUpdating)
				return;
			if (IsInTransaction && isCollecting)
			{
				QueueChange(new PendingChange(ChangeKind.UserDataKeysReordered, sender, e));
			}
			else
			{
				long start = DateTime.Now.Ticks;
				workbookView.GetLock();
				try
				{
					BowTieSheetWriter.Instance.HandleUserDataKeysReordered(e);
				}
				finally
				{
					workbookView.ReleaseLock();
				}
				elapsedTicks += DateTime.Now.Ticks - start;
			}
		}

		#endregion

		#region File, view and developer buttons

		/// <summary>Builds the sheets again from the case file.</summary>
		private void OnFileNewButtonClick(object sender, EventArgs e)
		{
			UpdateChartExplorer();
		}

		/// <summary>Inserts the sheets of an Excel workbook.</summary>
		private void OnFileOpenButtonClick(object sender, EventArgs e)
		{
			if (openDialog == null)
				openDialog = new OpenFileDialog { Filter = "Excel (*.xlsx)|*.xlsx" };
			if (openDialog.ShowDialog(this) == DialogResult.OK)
				InsertSheetsFrom(openDialog.FileName);
		}

		/// <summary>Saves the workbook as an Excel file.</summary>
		private void OnFileSaveButtonClick(object sender, EventArgs e)
		{
			if (saveDialog == null)
				saveDialog = new SaveFileDialog { Filter = "Excel (*.xlsx)|*.xlsx", DefaultExt = "xlsx" };
			if (saveDialog.ShowDialog(this) != DialogResult.OK)
				return;
			workbookView.GetLock();
			try
			{
				workbookView.ActiveWorkbook.SaveAs(saveDialog.FileName);
			}
			finally
			{
				workbookView.ReleaseLock();
			}
		}

		private void OnFilePrintButtonClick(object sender, EventArgs e)
		{
			workbookView.Print(true);
		}

		/// <summary>Shown while the spreadsheet is shown: hides it.</summary>
		private void OnViewButton1Click(object sender, EventArgs e)
		{
			ChartExplorerVisible = false;
		}

		/// <summary>Shown while the spreadsheet is hidden: shows it.</summary>
		private void OnViewButton2Click(object sender, EventArgs e)
		{
			ChartExplorerVisible = true;
		}

		private void OnDevButton0Click(object sender, EventArgs e)
		{
			DeveloperMode = !DeveloperMode;
		}

		#endregion
	}

	/// <summary>
	/// The spreadsheet's custom functions, added to every workbook set the panel creates.
	/// </summary>
	internal sealed class CustomFunctionHost
	{
		private static readonly CustomFunctionHost instance = new CustomFunctionHost();

		private CustomFunctionHost()
		{
		}

		public static CustomFunctionHost Instance
		{
			get { return instance; }
		}
	}

	/// <summary>
	/// The command manager of the panel's workbook set.
	/// </summary>
	internal sealed class SheetCommandManager : SpreadsheetGear.Commands.CommandManager
	{
		public SheetCommandManager(IWorkbookSet workbookSet, WorkbookView view) : base(view)
		{
			WorkbookSet = workbookSet;
		}

		public IWorkbookSet WorkbookSet { get; private set; }
	}

	/// <summary>
	/// A tool strip button that announces sheets to be inserted into the spreadsheet.
	/// </summary>
	public class SheetEventSource : ToolStripButton
	{
		public delegate void ChangeHandler(object sender, SheetInsertEventArgs e);

		public sealed class SheetInsertEventArgs : EventArgs
		{
			public SheetInsertEventArgs(IWorksheet worksheet, int index)
			{
				Worksheet = worksheet;
				Index = index;
			}

			/// <summary>The sheet to insert a copy of.</summary>
			public IWorksheet Worksheet { get; private set; }
			/// <summary>The 0-based position it goes to.</summary>
			public int Index { get; private set; }
		}

		public event ChangeHandler SheetInserted;

		public void OnSheetInserted(IWorksheet worksheet, int index)
		{
			ChangeHandler handler = SheetInserted;
			if (handler != null)
				handler(this, new SheetInsertEventArgs(worksheet, index));
		}
	}

	/// <summary>
	/// The number formats of the format menu, in menu order.
	/// </summary>
	internal static class NumberFormatPresets
	{
		internal const string Preset1 = "General";
		internal const string Preset2 = "0";
		internal const string Preset3 = "0.00";
		internal const string Preset4 = "#,##0";
		internal const string Preset5 = "#,##0.00";
		internal const string Preset6 = "0%";
		internal const string Preset7 = "0.00%";
		internal const string Preset8 = "0.00E+00";
		internal const string Preset9 = "dd-mmm-yyyy";
		internal const string Preset10 = "hh:mm";
	}

	/// <summary>
	/// Texts with terms that the case file's terminology replaces (ToTerm).
	/// </summary>
	internal static class TermKeys
	{
		internal static string SpreadSheetControl_AddOrRemoveEscalationFactorM { get { return "Add or remove escalation factors"; } }
		internal static string SpreadSheetControl_AddEscalationFactorM { get { return "Add escalation factors"; } }
		internal static string SpreadSheetControl_DoYouWantToEnableAddingEscalationFactorMAndEscalationFactor { get { return "Do you want to enable adding escalation factors and escalation factor controls?"; } }
	}
}
