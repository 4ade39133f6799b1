namespace ActionEnumeration {
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Data.OleDb;
	using System.ComponentModel;
	using System.IO;
	using System.Linq;
	using System.Windows.Forms;
	using Tordaza.BowTieXP;
	using Tordaza.BowTieXP.Data;
	using Tordaza.Windows.Forms;
	using System.Data;
	using System.Drawing;

	/// <summary>
	/// Dialog that reads rows or scrapbook items from an external file and writes their properties
	/// onto matching entities of the current case file. All changes from one run go into a single
	/// command transaction.
	/// </summary>
	public sealed class ExternalDataImportForm : Form {
		GroupBox groupBoxResults;
		bool optionEventsEnabled = true;
		/// <summary>
		/// Static so the choice carries over to the next time the dialog is opened.
		/// </summary>
		static bool lastCopyOnlyExisting = false;
		private Button buttonClose;
		private Button buttonPreview;
		private Button buttonUpdate;
		private TextBox textBoxLog;
		static bool lastMatchById = true;
		private GroupBox groupBoxFile;
		private Label labelWorksheet;
		private Label labelFile;
		private Button buttonBrowse;
		private ComboBox comboBoxWorksheet;
		private Label labelFilePath;
		private GroupBox groupBoxOptions;
		private RadioButton radioButtonMatchByCode;
		private RadioButton radioButtonMatchById;
		private OpenFileDialog openFileDialog;
		private bool transactionStarted = false;
		private CheckBox checkBoxCopyOnlyExisting;

		private ProgressBar progressBar;
		private bool updateInProgress = false;
		private int validationWarningCount = 0;
		private int notFoundWarningCount = 0;
		private int updateWarningCount = 0;
		private int updatedEntityCount = 0;
		private StringBuilder logText = new StringBuilder();
		private Dictionary<Type, List<Entity>> entitiesByType = new Dictionary<Type, List<Entity>>();
		private Type[] typesMatchedByProperty = new Type[] {
			typeof(Threat), typeof(Consequence), typeof(EscalationFactor)};
		private System.ComponentModel.IContainer components = null;
		public ExternalDataImportForm() {
			DpiTools.PatchDpi(this);
			InitializeComponent();
			// Suppresses option_Click while the remembered choices are restored into the controls.
			optionEventsEnabled = false;
			checkBoxCopyOnlyExisting.Checked = lastCopyOnlyExisting;
			radioButtonMatchById.Checked = lastMatchById;
			radioButtonMatchByCode.Checked = !lastMatchById;
			optionEventsEnabled = true;
			UpdateControls();
			UpdateImages(this.GetDeviceDpi(), this.GetDeviceDpi());
		}


		/// <summary>
		/// Shared across instances, because the answer depends only on the type.
		/// </summary>
		static Dictionary<Type, bool> hasCodeByType = new Dictionary<Type, bool>();
#if !MONO
		protected override void OnDpiChanged(DpiChangedEventArgs e) {
			base.OnDpiChanged(e);
			UpdateImages(e.DeviceDpiOld, e.DeviceDpiNew);
		}
#endif
		void UpdateImages(int oldDpi, int newDpi) {
			DpiControlExtensions.UpdateOptionalImageFromSvg(buttonUpdate, 16);
			DpiControlExtensions.UpdateOptionalImageFromSvg(buttonPreview, 16);
		}

		string FilePath {
			get {
				return labelFilePath.Text;
			}
			set {
				labelFilePath.Text = value;
			}
		}
		void buttonBrowse_Click(object sender, EventArgs e) {
			if (FilePath != "" && File.Exists(FilePath)) {
				openFileDialog.InitialDirectory = Path.GetDirectoryName(FilePath);
				openFileDialog.FileName = FilePath;
			}
			openFileDialog.CheckFileExists = true;
			openFileDialog.Multiselect = false;
			openFileDialog.Title = ReportListViewIds.ImportExternalFileControl_SelectAnExternalDataFileToImport;
			openFileDialog.ValidateNames = true;
			openFileDialog.CheckPathExists = true;
			openFileDialog.RestoreDirectory = true;

			openFileDialog.Filter = "Data Files (.xls,.xlsx,.xlsb,.csv)|*.xlsx;*.xlsb;*.xlsm;*.xls;*.csv|Excel 2007+ (.xlsx,.xlsb,.xlsm)|*.xlsx;*.xlsb;*.xlsm|Excel 01-03 (.xls)|*.xls|CSV Files (.csv)|*.csv";
			openFileDialog.FilterIndex = 1;
			if (openFileDialog.ShowDialog(this) == DialogResult.OK) {
				if (File.Exists(openFileDialog.FileName)) {
					FilePath = openFileDialog.FileName;
				}
				LoadWorksheetNames();
			}
			UpdateControls();
		}
		void LoadWorksheetNames() {
			Cursor = Cursors.WaitCursor;
			// CSV files have no worksheets, so the selector is disabled and emptied.
			if (DataImportHelper.IsExcelFile(FilePath)) {
				comboBoxWorksheet.Enabled = true;
				labelWorksheet.ForeColor = SystemColors.ControlText;
				try {
					comboBoxWorksheet.Items.Clear();
					string[] sheetNames = DataImportHelper.GetExcelSheetNames(FilePath,
						DataImportHelper.GetFileType(FilePath));
					foreach (string sheetName in sheetNames) {
						comboBoxWorksheet.Items.Add(sheetName);
					}

					// An empty sheet list makes this throw. The catch below reports it and clears
					// the path, and that in turn leaves Update disabled.
					comboBoxWorksheet.SelectedIndex = 0;
				} catch (Exception ex) {
					string s = ReportListViewIds.ImportExternalFileControl_SorryCouldNotOpenThisXLFile + "\n" + ex.Message;

					ErrorReporter2.Instance.WriteLog(ex);
					MessageBox.Show(this, s, ReportListViewIds.ImportExternalFileControl_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
					FilePath = "";
				}
			} else {
				labelWorksheet.ForeColor = Color.DarkGray;
				comboBoxWorksheet.Enabled = false;
				comboBoxWorksheet.Items.Clear();
			}

			Cursor = Cursors.Default;
		}


		void option_Click(object sender, EventArgs e) {
			if (!optionEventsEnabled)
				return;

			lastCopyOnlyExisting = checkBoxCopyOnlyExisting.Checked;
			lastMatchById = radioButtonMatchById.Checked;
			UpdateControls();
		}

		void UpdateControls() {
			BowTieCaseFile bowTieRTreeModel = Config.Inst.CurrentFile;
			bool hasModel = bowTieRTreeModel != null;
			groupBoxFile.Enabled = hasModel;
			groupBoxOptions.Enabled = hasModel;
			groupBoxResults.Enabled = hasModel;
			buttonUpdate.Enabled = hasModel;
			// With no case file open, the early return keeps the later lines from re-enabling the
			// controls.
			if (!hasModel)
				return;

			// Update needs an existing file; Preview only exports the log.
			bool filePathIsValid = System.IO.File.Exists(labelFilePath.Text);
			groupBoxFile.Enabled = !updateInProgress;
			groupBoxOptions.Enabled = !updateInProgress;
			buttonPreview.Enabled = !updateInProgress;
			buttonUpdate.Enabled = filePathIsValid && !updateInProgress;
			buttonClose.Enabled = !updateInProgress;
		}

		void buttonUpdate_Click(object sender, EventArgs e) {
			UpdateFromExternalData();
		}
		void UpdateFromExternalData() {
			if(UpdateInProgress)
                return;

			UpdateInProgress = true;
			transactionStarted = false;
			// Maximum is set to zero before Value so the value always stays within range while the
			// bar is reset.
			progressBar.Maximum = 0;
			progressBar.Value = 0;
			progressBar.Minimum = 0;
			string lineItem = "";
			try {
				ClearEntityCache();
				ResetCounters();
				lineItem = String.Format(ReportListViewIds.FormUpdateFromExternalDataFile_UpdatingCurrentCaseFileDataFrom, FilePath);
				WriteLine(lineItem);
				List<ClipEntity> updateClips = new List<ClipEntity>();
				int numClips;
				updateClips = ReadClips(out numClips);
				if (updateClips.Any()) {
					// numClips includes nested children, matching the one increment per clip in
					// UpdateEntities. For example, two rows with three children each give a
					// Maximum of 8.
					progressBar.Maximum = numClips;
					UpdateEntities(updateClips);
					if (transactionStarted)
						CommandManager.Inst.EndTransaction();
				} else {
					// The input data file doesn't have Entities. We should report this this way.
					WriteLine(ReportListViewIds.FormUpdateFromExternalDataFile_DataValiditionWarningNoValidData);
					validationWarningCount++;
				}

				WriteEmptyLine();
				string r = ReportListViewIds.FormUpdateFromExternalDataFile_Result;
				WriteLine(r);

				string reportText = r + "\n";

				r = String.Format(ReportListViewIds.FormUpdateFromExternalDataFile_InputDataValidationWarnings0, validationWarningCount);
				WriteLine(r);

				reportText = reportText + r + "\n";
				r = String.Format(ReportListViewIds.FormUpdateFromExternalDataFile_EntityNotFoundWarnings0,
					notFoundWarningCount);
				WriteLine(r);

				reportText = reportText + r + "\n";

				r = String.Format(ReportListViewIds.FormUpdateFromExternalDataFile_EntityUpdateWarnings0, updateWarningCount);
				WriteLine(r);

				reportText = reportText + r + "\n";

				r = String.Format(ReportListViewIds.FormUpdateFromExternalDataFile_NumberOfEntitiesUpdated0, updatedEntityCount);
				WriteLine(r);

				reportText = reportText + r + "\n";

				// un maxxed progress bar is, to me, symbolic of a completed operation.
				progressBar.Value = progressBar.Maximum;
				// Replaces the trimmed view with the complete log once the run ends.
				ShowFullLog();
				MessageBox.Show(this, reportText, ReportListViewIds.ImportExternalFileControl_Finished,
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			} catch (Exception ex) {
				string r = String.Format(ReportListViewIds.FormUpdateFromExternalDataFile_ErrorDuringUpdate01, ex.Message, ex.StackTrace);
				WriteLine(r);
				ShowFullLog();
				MessageBox.Show(this, r, ReportListViewIds.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			progressBar.Value = 0;
			UpdateInProgress = false;
		}

		void UpdateEntities(List<ClipEntity> clips) {
			string matchingFormat = ReportListViewIds.FormUpdateFromExternalDataFile_Matching1FoundWith2Value3;
			var copyOnlyExisting = checkBoxCopyOnlyExisting.Checked;
			foreach (ClipEntity clip in clips) {
				progressBar.Value++;
				WriteEmptyLine();
				// A RowIndex of -1 marks an item that did not come from a spreadsheet row.
				if (clip.RowIndex != -1) {
					WriteLine(ReportListViewIds.FormUpdateFromExternalDataFile_ProcessingRowIndex + " " + clip.RowIndex);
				} else {
					WriteLine(ReportListViewIds.FormUpdateFromExternalDataFile_ProcessingItem + " ");
				}

				List<Entity> matchedEntities = null;
				string lookUpProblem = ReportListViewIds.FormUpdateFromExternalDataFile_Id;
				string entityId = "";
				string sEntityType = CaseFile.GetTypeDescription(clip.EntityType);
				string sEntityTypePlural = CaseFile.GetPluralTypeDescription(clip.EntityType);
				if (radioButtonMatchById.Checked) {
					matchedEntities = FindByGuid(clip.EntityType,
						clip.OriginGuid);
					entityId = clip.OriginGuid.ToString();
				} else {
					// Threat, Consequence and EscalationFactor are looked up by their description
					// property using the code value. Other IHasCode types are looked up by the
					// code name. Any other type gets a warning and no lookup.
					if (System.Array.IndexOf(typesMatchedByProperty, clip.EntityType) >= 0) {
						// these are special cases where we use "Code" instead of "Id", because
						// we always want to update these nodes, if possible.
						lookUpProblem = ReportListViewIds.FormUpdateFromExternalDataFile_Description;
						string sCodeName;
						string sCodeValue;
						string sCodeDescription;
						clip.GetCodeNameAndDescriptionValues(Config.Inst.CurrentFile, out sCodeName, out sCodeValue,
							out sCodeDescription);
						if (!string.IsNullOrEmpty(sCodeValue)) {
							entityId = sCodeValue;
							matchedEntities = FindByProperty(clip.EntityType,
								sCodeValue);
						} else {
							WriteLine(
								String.Format(ReportListViewIds.FormUpdateFromExternalDataFile_WarningCodeSpecifiedInFileIsEmpty));
						}
					}
					else if (HasCode(clip.EntityType)) {
						// these are special cases where we use "Code" instead of "Id", because
						// we always want to update these nodes, if possible.
						lookUpProblem = ReportListViewIds.FormUpdateFromExternalDataFile_Code;
						string sCodeName;
						string sCodeValue;
						string sCodeDescription;
						clip.GetCodeNameAndDescriptionValues(Config.Inst.CurrentFile, out sCodeName, out sCodeValue,
							out sCodeDescription);
						if (!string.IsNullOrEmpty(sCodeName)) {
							entityId = sCodeName;
							matchedEntities = FindByCode(clip.EntityType,
								sCodeName);
						} else {
							WriteLine(
								String.Format(ReportListViewIds.FormUpdateFromExternalDataFile_WarningCodeSpecifiedInFileIsEmpty));
						}
					} else
						WriteLine(String.Format(ReportListViewIds.FormUpdateFromExternalDataFile_WarningEntityType0DoesNotHaveA, sEntityType));
				}

				// A null result, from no lookup or from a type without the property, is reported
				// like an empty one: as a not-found warning.
				if (matchedEntities != null && matchedEntities.Any()) {
					int numEntitiesMatched = matchedEntities.Count;
					string foundEntityTypeDescription = sEntityType;
					if (numEntitiesMatched > 1)
						foundEntityTypeDescription = sEntityTypePlural;
					string coRes = String.Format(matchingFormat, numEntitiesMatched,
						foundEntityTypeDescription, lookUpProblem, entityId);
					WriteLine(coRes);
					// Every match is updated, so a duplicated code or description changes all
					// entities that carry it.
					foreach (Entity modelEntity in matchedEntities) {
						if (modelEntity.IsReadOnly) {
							WriteLine(String.Format(ReportListViewIds.FormUpdateFromExternalDataFile_UpdateWarning01IsReadOnly, sEntityType, modelEntity.Text));
							updateWarningCount++;
						}
						else {
							WriteLine(ReportListViewIds.FormUpdateFromExternalDataFile_Updating + " " + sEntityType);
							List<string> copyPropertiesDBG = new List<string>();
							// The transaction opens only at the first writable match, so a run
							// that changes nothing never opens one. It is ended only when it was
							// started.
							if (!transactionStarted) {
								transactionStarted = true;
								CommandManager.Inst.BeginTransaction(ReportListViewIds.FormUpdateFromExternalDataFile_UpdateFromExternalData);
							}

							// Counts entities, not properties. Each property that fails to copy
							// adds its own update warning.
							updatedEntityCount++;
							clip.CopyPropertiesTo(modelEntity, copyOnlyExisting,
								copyPropertiesDBG);
							foreach (string s in copyPropertiesDBG) {
								updateWarningCount++;
								WriteLine(ReportListViewIds.FormUpdateFromExternalDataFile_UpdateWarning + " " + s);
							}
						}
					}
				} else {
					string entityWarning = String.Format(matchingFormat, ReportListViewIds.FormUpdateFromExternalDataFile_None, sEntityType,
						lookUpProblem, entityId);
					WriteLine(ReportListViewIds.FormUpdateFromExternalDataFile_Warning + " " + entityWarning);
					notFoundWarningCount++;
				}

				// Children are processed after their parent even when the parent had no match.
				List<ClipEntity> clipChildClips = new List<ClipEntity>();
				foreach (ClipEntity childClip in clip.Children) {
					clipChildClips.Add(childClip);
				}

				UpdateEntities(clipChildClips);
			}
		}

		/// <summary>
		/// Disables the controls and repaints at once, because the update then runs on the UI
		/// thread.
		/// </summary>
		bool UpdateInProgress {
			get {
				return updateInProgress;
			}
			set {
				updateInProgress = value;
				groupBoxFile.Enabled = !updateInProgress;
				groupBoxOptions.Enabled = !updateInProgress;
				buttonPreview.Enabled = !updateInProgress;
				buttonUpdate.Enabled = !updateInProgress;
				buttonClose.Enabled = !updateInProgress;
				UpdateControls();
				Refresh();
			}
		}

		public bool IsBusy => UpdateInProgress;

		void ResetCounters() {
			validationWarningCount = 0;
			notFoundWarningCount = 0;
			updateWarningCount = 0;
			updatedEntityCount = 0;
			// Each run starts with a fresh log, so Preview only ever exports the most recent run.
			logText = new StringBuilder(4096);
			textBoxLog.Text = "";
		}

		void ShowFullLog() {
			textBoxLog.SuspendLayout();
			textBoxLog.Text = logText.ToString();
			textBoxLog.Select(textBoxLog.Text.Length, 0);
			textBoxLog.ScrollToCaret();
			textBoxLog.PerformLayout();
			textBoxLog.ResumeLayout(false);
		}

		BowTieCaseFile CaseFile => Config.Inst.CurrentFile;

		void WriteEmptyLine() {
			WriteLine("");
		}

		/// <summary>
		/// Appends to the full log in logText, but the text box shows only the last 51 entries of
		/// its Lines plus the new line. For example, with 80 entries it shows entries 29 to 79 and
		/// then the new line. DoEvents repaints during the long run and also lets clicks through,
		/// which the UpdateInProgress guard and the Form_Closing cancel handle.
		/// </summary>
		void WriteLine(string line) {
			int numLinesToShow = 50;
			if (line == null)
				line = "";
			if (line != "")
				line = line.Trim();
			logText.AppendLine(line);
			string[] lines = textBoxLog.Lines;
			textBoxLog.SuspendLayout();
			var showText = new StringBuilder();
			int firstLine = lines.Length - (numLinesToShow + 1);
			if (firstLine < 0)
				firstLine = 0;

			for (int i = firstLine; i < lines.Length; i++) {
				showText.AppendLine(lines[i]);
			}

			showText.AppendLine(line);
			textBoxLog.Text = showText.ToString();
			textBoxLog.Select(textBoxLog.Text.Length, 0);
			textBoxLog.ScrollToCaret();
			textBoxLog.PerformLayout();
			textBoxLog.ResumeLayout(false);
			Application.DoEvents();
		}

		/// <summary>
		/// Returns an empty list for an empty path, a missing file or no extension. The caller
		/// reports that as "no valid data".
		/// </summary>
		List<ClipEntity> ReadClips(out int clipCount) {
			List<ClipEntity> updateClips = new List<ClipEntity>();
			clipCount = 0;
			if (string.IsNullOrEmpty(FilePath))
				return updateClips;
			if (!File.Exists(FilePath))
				return updateClips;
			string filePathExtension = Path.GetExtension(FilePath).ToLowerInvariant();
			if (string.IsNullOrEmpty(filePathExtension))
				return updateClips;

			// A .btsz file is read as a scrapbook only if its header matches. Otherwise it goes
			// through the data-file path.
			if (filePathExtension == ".btsz" && ClipEntityImportHelper.FileHeaderIsBtsFileHeader(FilePath))
				updateClips = ReadClipsFromScrapbookFile(out clipCount);
			else
				updateClips = ReadClipsFromDataFile(out clipCount);
			return updateClips;
		}

		List<ClipEntity> ReadClipsFromDataFile(out int clipCount) {
			List<ClipEntity> updateClips = new List<ClipEntity>();
			clipCount = 0;
			DataImportHelper.FileTypes pvFileType = DataImportHelper.GetFileType(FilePath);
			// Caught by UpdateFromExternalData and written to the log.
			if (pvFileType == DataImportHelper.FileTypes.NotSupported)
				throw new ApplicationException("File not supported");
			DataTable sheetData;
			if (DataImportHelper.IsExcelFile(FilePath)) {
				// Relies on LoadWorksheetNames having selected a sheet.
				string worksheet = comboBoxWorksheet.SelectedItem.ToString();
				WriteLine(String.Format(ReportListViewIds.FormUpdateFromExternalDataFile_ReadingWorksheet0, worksheet));
				sheetData = DataImportHelper.OpenFile(FilePath,
					worksheet, pvFileType, DataImportHelper.OpenFileOptions.ReturnExcelCellMetadataObjects);
			} else {
				WriteLine(ReportListViewIds.FormUpdateFromExternalDataFile_ReadingFile);
				sheetData = DataImportHelper.OpenFile(FilePath, "", pvFileType);
			}

			List<string> validationErrors = new List<string>();
			updateClips = ClipEntityImportHelper.CreateClipEntities(CaseFile, sheetData,
				false, validationErrors);

			if (validationErrors.Any()) {
				WriteLine(ReportListViewIds.FormUpdateFromExternalDataFile_DataValidationWarningsIssued);
				foreach (var valueError in validationErrors) {
					WriteLine(ReportListViewIds.FormUpdateFromExternalDataFile_DataValidationWarning + " " + valueError);
					validationWarningCount++;
				}
			}

			// Counts nested items as well, so this can differ from the row count logged below.
			clipCount = CountClips(updateClips);
			int numRows = sheetData.Rows.Count;
			WriteLine(String.Format(ReportListViewIds.FormUpdateFromExternalDataFile_ExternalDataFileContains0RowsWith,
				numRows, clipCount));
			return updateClips;
		}

		/// <summary>
		/// Counts each clip plus all its descendants; null gives 0. For example, one clip with two
		/// children, one of which has a child, gives 4.
		/// </summary>
		int CountClips(List<ClipEntity> clips) {
			int validItems = 0;
			if (clips == null)
				return validItems;
			foreach (ClipEntity clip in clips) {
				validItems++;
				List<ClipEntity> clipChildClips = new List<ClipEntity>();
				foreach (ClipEntity childClip in clip.Children) {
					clipChildClips.Add(childClip);
				}

				validItems += CountClips(clipChildClips);
			}

			return validItems;
		}

		List<ClipEntity> ReadClipsFromScrapbookFile(out int clipCount) {
			List<ClipEntity> updateClips = new List<ClipEntity>();
			clipCount = 0;
			string lineItem = ReportListViewIds.FormUpdateFromExternalDataFile_ReadingScrapBookBtsFile;
			WriteLine(lineItem);
			var bFile = ClipEntityFile.Deserialize(FilePath);
			// Groups are flattened into their clip entities. Items of any other kind are skipped.
			foreach (var item in bFile.Items) {
				if (item is ClipEntityGroup grp) {
					foreach (ClipEntity c in grp.ClipEntities)
						updateClips.Add(c);
				} else {
					if (item is ClipEntity c)
						updateClips.Add(c);
				}
			}

			var clipWarnings = new List<string>();
			WriteLine(ReportListViewIds.FormUpdateFromExternalDataFile_ExaminingHierarchy);
			// Sanitize may return a different list; its warnings are logged but not counted.
			updateClips = ClipEntityImportHelper.Sanitize(CaseFile, updateClips, clipWarnings);
			foreach (var cText in clipWarnings) WriteLine(cText);
			clipCount = CountClips(updateClips);
			WriteLine(String.Format(ReportListViewIds.FormUpdateFromExternalDataFile_DataFileContains0ValidItemSToBe,
				clipCount));
			return updateClips;
		}

		/// <summary>
		/// Exports the complete log rather than the trimmed on-screen view.
		/// </summary>
		void buttonPreview_Click(object sender, System.EventArgs e) {
			TextDocumentReport textWindow = new TextDocumentReport(Config.Inst.CurrentFile);
			textWindow.CaseFileTitle = Text;
			textWindow.Text = logText.ToString();
			textWindow.GenerateReport();
		}


		void ClearEntityCache() {
			entitiesByType.Clear();
		}

		/// <summary>
		/// Entity lists are cached per type. ClearEntityCache runs at the start of each update, so
		/// changes made to the case file between runs are picked up.
		/// </summary>
		List<Entity> GetEntitiesOfType(Type entityType) {
			if (!entitiesByType.TryGetValue(entityType,
			    out List<Entity> entities)) {
				var trees = EntityUtility.Inst.BuildExcerptTreeWithLeafsOfType(CaseFile,
					entityType);
				entities = EntityUtility.Inst.GetFlatListFromItems(trees, entityType);
				entitiesByType[entityType] = entities;
			}

			return entities;
		}

		bool HasCode(Type entityType) {
			if (!hasCodeByType.TryGetValue(entityType,
			    out bool hasCode)) {
				hasCode = typeof(IHasCode).IsAssignableFrom(entityType);
				hasCodeByType[entityType] = hasCode;
			}

			return hasCode;
		}

		List<Entity> FindByGuid(Type entityType, Guid targetGuid) {
			return GetEntitiesOfType(entityType).Where(entity => entity.Guid == targetGuid)
				.ToList();
		}

		List<Entity> FindByCode(Type entityType, string targetCode) {
			if (!HasCode(entityType))
				return null;
			// Codes are compared ignoring case.
			return GetEntitiesOfType(entityType).Where(entity => {
					string entCode = ((IHasCode)entity).Code;
					return string.Compare(entCode, targetCode, true) == 0;
				})
				.ToList();
		}

		List<Entity> FindByProperty(Type entityType, string propertyValue) {
			string propertyName = ReportListViewIds.FormUpdateFromExternalDataFile_Description;
			var propInfo = Entity.GetEditableEntityPropertyInfosForType(entityType)
				.Where(info => info.PropertyName == propertyName)
				.FirstOrDefault();
			// Types without this editable property give null, which the caller treats as not
			// found.
			if (propInfo == null)
				return null;
			return GetEntitiesOfType(entityType).Where(entity => string.Compare((string)entity.GetProperty(propertyName), propertyValue,
					    true) == 0)
				.ToList();
		}

		void Form_Closing(object sender, CancelEventArgs e) {
			// Blocks closing while an update is running. Otherwise DoEvents could let the form
			// close mid-run.
			e.Cancel = UpdateInProgress;
		}

		void buttonClose_Click(object sender, EventArgs e) {
			Close();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}

			base.Dispose(disposing);
		}


		void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExternalDataImportForm));
			this.groupBoxResults = new System.Windows.Forms.GroupBox();
			this.buttonClose = new System.Windows.Forms.Button();
			this.buttonPreview = new System.Windows.Forms.Button();
			this.buttonUpdate = new System.Windows.Forms.Button();
			this.textBoxLog = new System.Windows.Forms.TextBox();
			this.groupBoxFile = new System.Windows.Forms.GroupBox();
			this.labelWorksheet = new System.Windows.Forms.Label();
			this.labelFile = new System.Windows.Forms.Label();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.comboBoxWorksheet = new System.Windows.Forms.ComboBox();
			this.labelFilePath = new System.Windows.Forms.Label();
			this.groupBoxOptions = new System.Windows.Forms.GroupBox();
			this.checkBoxCopyOnlyExisting = new System.Windows.Forms.CheckBox();
			this.radioButtonMatchByCode = new System.Windows.Forms.RadioButton();
			this.radioButtonMatchById = new System.Windows.Forms.RadioButton();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.groupBoxResults.SuspendLayout();
			this.groupBoxFile.SuspendLayout();
			this.groupBoxOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxResults
			// 
			resources.ApplyResources(this.groupBoxResults, "c104217727f76711328679026126572a3");
			this.groupBoxResults.Controls.Add(this.buttonClose);
			this.groupBoxResults.Controls.Add(this.buttonPreview);
			this.groupBoxResults.Controls.Add(this.buttonUpdate);
			this.groupBoxResults.Controls.Add(this.textBoxLog);
			this.groupBoxResults.ForeColor = System.Drawing.SystemColors.Highlight;
			this.groupBoxResults.Name = "c104217727f76711328679026126572a3";
			this.groupBoxResults.TabStop = false;
			// 
			// buttonClose
			// 
			resources.ApplyResources(this.buttonClose, "c5d689526333b9a63856a4d36e368d78d");
			this.buttonClose.ForeColor = System.Drawing.SystemColors.ControlText;
			this.buttonClose.Name = "c5d689526333b9a63856a4d36e368d78d";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// buttonPreview
			// 
			resources.ApplyResources(this.buttonPreview, "c672ccf201636e04e94717b1cc7c0861b");
			this.buttonPreview.Name = "c672ccf201636e04e94717b1cc7c0861b";
			this.buttonPreview.Tag = "Preview";
			this.buttonPreview.Click += new System.EventHandler(this.buttonPreview_Click);
			// 
			// buttonUpdate
			// 
			resources.ApplyResources(this.buttonUpdate, "c75ff25e591a1954a2579c8c38939ccf4");
			this.buttonUpdate.ForeColor = System.Drawing.SystemColors.ControlText;
			this.buttonUpdate.Name = "c75ff25e591a1954a2579c8c38939ccf4";
			this.buttonUpdate.Tag = "ExternalData";
			this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
			// 
			// textBoxLog
			// 
			resources.ApplyResources(this.textBoxLog, "c96f427e25d5598f2d43d10cb4a5c6558");
			this.textBoxLog.BackColor = System.Drawing.SystemColors.ControlText;
			this.textBoxLog.ForeColor = System.Drawing.Color.Lime;
			this.textBoxLog.Name = "c96f427e25d5598f2d43d10cb4a5c6558";
			this.textBoxLog.ReadOnly = true;
			// 
			// groupBoxFile
			// 
			resources.ApplyResources(this.groupBoxFile, "c38e56d27264e7fda6f216a6fe138acd2");
			this.groupBoxFile.Controls.Add(this.labelWorksheet);
			this.groupBoxFile.Controls.Add(this.labelFile);
			this.groupBoxFile.Controls.Add(this.buttonBrowse);
			this.groupBoxFile.Controls.Add(this.comboBoxWorksheet);
			this.groupBoxFile.Controls.Add(this.labelFilePath);
			this.groupBoxFile.ForeColor = System.Drawing.SystemColors.Highlight;
			this.groupBoxFile.Name = "c38e56d27264e7fda6f216a6fe138acd2";
			this.groupBoxFile.TabStop = false;
			// 
			// labelWorksheet
			// 
			resources.ApplyResources(this.labelWorksheet, "c52731f330b2c547dbb47c2d4e589c411");
			this.labelWorksheet.ForeColor = System.Drawing.Color.DarkGray;
			this.labelWorksheet.Name = "c52731f330b2c547dbb47c2d4e589c411";
			// 
			// labelFile
			// 
			resources.ApplyResources(this.labelFile, "c8be45096a579883ff384cbc038ac8868");
			this.labelFile.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelFile.Name = "c8be45096a579883ff384cbc038ac8868";
			// 
			// buttonBrowse
			// 
			resources.ApplyResources(this.buttonBrowse, "c2f3c95787bcc17bc54e497b581e9890b");
			this.buttonBrowse.ForeColor = System.Drawing.SystemColors.ControlText;
			this.buttonBrowse.Name = "c2f3c95787bcc17bc54e497b581e9890b";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// comboBoxWorksheet
			// 
			resources.ApplyResources(this.comboBoxWorksheet, "c1271f75afe3f72ee4d4c1810cd9baa9a");
			this.comboBoxWorksheet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxWorksheet.ForeColor = System.Drawing.SystemColors.ControlText;
			this.comboBoxWorksheet.Name = "c1271f75afe3f72ee4d4c1810cd9baa9a";
			// 
			// labelFilePath
			// 
			resources.ApplyResources(this.labelFilePath, "c7acbfaf8b07c40dd71c5dc343bfca5b1");
			this.labelFilePath.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelFilePath.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelFilePath.Name = "c7acbfaf8b07c40dd71c5dc343bfca5b1";
			// 
			// groupBoxOptions
			// 
			resources.ApplyResources(this.groupBoxOptions, "cbdb0d19310c1976712d47b0a00053c07");
			this.groupBoxOptions.Controls.Add(this.checkBoxCopyOnlyExisting);
			this.groupBoxOptions.Controls.Add(this.radioButtonMatchByCode);
			this.groupBoxOptions.Controls.Add(this.radioButtonMatchById);
			this.groupBoxOptions.ForeColor = System.Drawing.SystemColors.Highlight;
			this.groupBoxOptions.Name = "cbdb0d19310c1976712d47b0a00053c07";
			this.groupBoxOptions.TabStop = false;
			// 
			// checkBoxCopyOnlyExisting
			// 
			resources.ApplyResources(this.checkBoxCopyOnlyExisting, "cc1ae42dfbc777f91e14227f833330b6e");
			this.checkBoxCopyOnlyExisting.ForeColor = System.Drawing.SystemColors.ControlText;
			this.checkBoxCopyOnlyExisting.Name = "cc1ae42dfbc777f91e14227f833330b6e";
			this.checkBoxCopyOnlyExisting.UseVisualStyleBackColor = true;
			// 
			// radioButtonMatchByCode
			// 
			resources.ApplyResources(this.radioButtonMatchByCode, "c8da55741b61e17e4de1ac2eac358d536");
			this.radioButtonMatchByCode.ForeColor = System.Drawing.SystemColors.ControlText;
			this.radioButtonMatchByCode.Name = "c8da55741b61e17e4de1ac2eac358d536";
			this.radioButtonMatchByCode.Click += new System.EventHandler(this.option_Click);
			// 
			// radioButtonMatchById
			// 
			resources.ApplyResources(this.radioButtonMatchById, "cfdf12713a01e34e0570b2baa34b46c59");
			this.radioButtonMatchById.Checked = true;
			this.radioButtonMatchById.ForeColor = System.Drawing.SystemColors.ControlText;
			this.radioButtonMatchById.Name = "cfdf12713a01e34e0570b2baa34b46c59";
			this.radioButtonMatchById.TabStop = true;
			this.radioButtonMatchById.Click += new System.EventHandler(this.option_Click);
			// 
			// progressBar
			// 
			resources.ApplyResources(this.progressBar, "c3cc201d3452591581788db9489b15b85");
			this.progressBar.Name = "c3cc201d3452591581788db9489b15b85";
			// 
			// ExternalDataImportForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.groupBoxOptions);
			this.Controls.Add(this.groupBoxResults);
			this.Controls.Add(this.groupBoxFile);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "c7a29f2323fb38b1966aff2ecf62a0d04";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form_Closing);
			this.groupBoxResults.ResumeLayout(false);
			this.groupBoxResults.PerformLayout();
			this.groupBoxFile.ResumeLayout(false);
			this.groupBoxOptions.ResumeLayout(false);
			this.groupBoxOptions.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
