/*
 * Handles requests raised by the main form's panels, drop-downs and dialogs: opening and deleting
 * offline server files, paste-special, file dialogs, adding, editing and deleting entities,
 * writing incident diagram files, reading or writing diagram metadata in vsdx files or
 * attachments, and reports. Most handlers pass their outcome back by setting fields on the event
 * args, such as FilePath, FileNames, Added, Cancel, Result or HasMetaData, which the raiser reads
 * after the handler returns. The file-writing, metadata and action-report handlers do nothing when
 * Config.Inst.CurrentFile is null. The handlers that show a wait cursor save the current cursor
 * first and restore it at the end.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.UI;
using Action = Tordaza.BowTieXP.Data.Action;

namespace ActionEnumeration
{
	public sealed partial class MainForm2 : Form
	{
		#region Internal fields
		#endregion

		#region Internal properties
		#endregion

		#region Event handlers

		// from repo open
		private void ValidateSpecAndRepo(object sender, CurrentSession.ItemSelectedEventArgs e)
		{
			// Opens the server file identified by the spec and repo ids carried in the event args.
			PublicServerFileOpen(true, e.SpecId, e.RepoId);
		}

		///<summary>Closing the form. Save the settings.</summary>
		private void ConfirmClosing(object sender, CancelEventArgs e)
		{
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425), StringTable.GetResourceString(36533));
			// When FileAsk returns false, the close is cancelled and no state is saved.
			// Application state is saved only when closing goes ahead. The analytics event above
			// is tracked in both cases.
			if (!FileAsk(PromptReason.ExitApplication, showOverlay: false))
				e.Cancel = true;
			else
				SaveApplicationState();
		}

		private void OnCollectionModified(object sender, CollectionModifiedEventArgs e)
		{
			// Any modification of a watched collection refreshes the tags shown in the entity
			// tree.
			entityTree.UpdateEntityTags();
		}

		private void HandleConfigChanged(object sender, EventArgs e)
		{
			IncidentForm.Instance.RefreshView();
		}

		private void HandleOfflineStoreItemClick(object sender, OfflineStoreDropDown.ItemClickEventArgs e)
		{
			// The button tag is cast directly, so a non-string tag throws. The item tag uses 'as',
			// so a tag of another type gives null, which both OpenOfflineFile and
			// DeleteOfflineFile ignore.
			string buttonTag = (string)e.Button.Tag;
			CurrentSession.OfflineServerFile offlineFile = e.Item.Tag as CurrentSession.OfflineServerFile;
			// A tag matching neither resource string does nothing, but the drop-down is still
			// closed below.
			if (buttonTag == StringTable.GetResourceString(36669))
			{
				OpenOfflineFile(offlineFile);
			}
			else if (buttonTag == StringTable.GetResourceString(19241))
			{
				DeleteOfflineFile(offlineFile);
			}
			offlineStoreButton.DropDown.Close();
		}

		private void HandlePasteSpecial(object sender, RequestPasteSpecialEvtArgs e)
		{
			var cursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			using (var formPasteSpecial = new FormPasteSpecial())
			{
				formPasteSpecial.RequestPasteSpecialEventArgs = e;
				// Any result other than OK cancels the paste request for the raiser.
				if (formPasteSpecial.ShowDialog(this) != DialogResult.OK)
					e.Cancel = true;
			}

			Cursor.Current = cursor;
		}

		private void HandleOpenDialogMode(object sender, UnplacedItemsPad.FileDialogEventArgs e)
		{
			// When a file is chosen, FilePath receives the first path and FileNames receives all
			// of them. If the dialog returns null or an empty array, both fields are left
			// unchanged.
			switch (e.DialogMode)
			{
				case UnplacedItemsPad.FileDialogMode.OpenMultiple:
					string[] filePaths = FileDialogHelper.Instance.ShowOpenDialogMultiple(this, FileDialogHelper.FileDialogKind.ScrapbookItemsAndCase);
					if (filePaths != null && filePaths.Length > 0)
					{
						e.FilePath = filePaths[0];
						e.FileNames = filePaths;
					}
					break;
				case UnplacedItemsPad.FileDialogMode.Open2:
					// The Open2 mode shows a save dialog seeded with the incoming FilePath and
					// overwrites FilePath with whatever that dialog returns.
					e.FilePath = FileDialogHelper.Instance.ShowSaveDialogWithName(this, FileDialogHelper.FileDialogKind.ScrapbookItems, e.FilePath);
					break;
				default:
					// Any other mode is rejected with an ArgumentException.
					throw new ArgumentException(StringTable.GetResourceString(36678));
			}
		}

		private void HandleReportRequest(object sender, UnplacedItemsPad.ListViewEventArgs e)
		{
			// The spreadsheet is built from the current case file together with the list view
			// supplied by the pad.
			var report = new ScrapBookSpreadsheetReport(Config.Inst.CurrentFile);
			report.SourceListView = e.ListView;
			report.GenerateReport();
		}

		private void HandleAddNewEntity(object sender, RequestAddNewEntityEventArgs e)
		{
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(36737), StringTable.GetResourceString(36768));

			// A new incident starts with the BSCAT analysis wizard, unless the user chose to skip it; its
			// "no diagram" answer falls through to the plain editor.
			DialogResult wizardAnswer = DialogResult.No;
			BscatIncidentWizardForm wizard = null;
			// The wizard appears only for Incident collections and only when the stored default
			// answer is not No. For example, a stored No skips the wizard, wizardAnswer stays No,
			// and the plain editor runs; a stored Yes still shows the wizard.
			if (e.Collection.ItemType == typeof(Incident) && !(DefaultAnswers.Instance.TryGetAnswer(BscatIncidentWizardForm.SuppressionKey, out DialogResult skip) && skip == DialogResult.No))
				using (wizard = new BscatIncidentWizardForm(Config.Inst.CurrentFile)) wizardAnswer = wizard.ShowDialog(this);
			// Cancel from the wizard aborts the request without adding anything, and e.Added stays
			// unset.
			if (wizardAnswer == DialogResult.Cancel) return;
			// Yes can only come from the wizard, so wizard is non-null on that branch. Its
			// Incident is read after the using block has disposed the form.
			Entity entity = wizardAnswer == DialogResult.Yes ? wizard.Incident : EntityEditor2.Instance.AddNewEntity(e.Collection, e.Defaults);
			// A null entity leaves e.Added unset and the panels unchanged.
			if (entity != null)
			{
				e.Added = entity;
				if (entity is Incident)
				{
					var incident = (Incident)entity;
					DiagramSelectionPanel.Instance.SetIncident(incident, IncidentPanelControl.PanelMode.Mode0);
				}
				else if (entity is IncidentDiagram)
				{
					var diagram = (IncidentDiagram)entity;
					// Timeline diagrams open the owning incident in Mode1 and other diagrams in
					// Mode2. Both branches cast the collection owner to Incident, so a different
					// owner throws.
					if (diagram.MethodologyType == IncidentDiagram.MethodologyTypes.Timeline)
					{
						DiagramSelectionPanel.Instance.SetIncident((Incident)e.Collection.Owner, IncidentPanelControl.PanelMode.Mode1);
					}
					else
					{
						DiagramSelectionPanel.Instance.SetIncident((Incident)e.Collection.Owner, IncidentPanelControl.PanelMode.Mode2);
					}

					CaseFileTreePanel.Instance.SelectEntity(diagram);
				}
				else if (entity is Action)
				{
					// Only an action whose parent is an incident switches the panel to Mode3;
					// other actions leave it as it was.
					if (entity.Parent is Incident)
					{
						DiagramSelectionPanel.Instance.SetIncident((Incident)entity.Parent, IncidentPanelControl.PanelMode.Mode3);
					}
				}
			}
		}

		private void HandleEditEntities(object sender, RequestEditEntitiesEventArgs e)
		{
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(36737), StringTable.GetResourceString(36783));
			// A null or empty selection returns without opening the editor and without setting
			// Cancel.
			if (e.Selection == null) return;
			if (e.Selection.Count == 0) return;
			EditInPopupEditor(e.Selection);
		}

		private void HandleDeleteEntities(object sender, RequestEditEntitiesEventArgs e)
		{
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(36737), StringTable.GetResourceString(19241));
			var selectionContext = new EntitySelectionContext();
			foreach (Entity entity in e.Selection)
			{
				// we only can delete items on the cff tree, this way we exclude associated entities
				if (!entity.IsPartOfCaseFileTree)
					continue;
				selectionContext.Add(entity);
			}
			// An empty filtered set, or one containing any non-deletable type, returns silently
			// with Cancel untouched.
			if (selectionContext.IsEmptySelection)
				return;
			if (selectionContext.ContainsNonDeletableTypes)
				return;
			bool result = EntityEditor2.Instance.DeleteSelectedEntities(selectionContext);
			// Cancel tells the raiser whether the delete failed.
			e.Cancel = !result;
			if (result)
			{
				// Only the first item of the original selection is checked. For example,
				// [Incident, Action] resets the panel, but [Action, Incident] does not.
				if (e.Selection[0] is Incident)
					DiagramSelectionPanel.Instance.ResetPanelState();
			}
		}

		private void HandleFileDialogRequest(object sender, ConnectionManager.EntitySelectorRequestEventArgs e)
		{
			// Follows the same result convention as HandleOpenDialogMode, but uses the
			// Miscellaneous dialog kind, and Save mode shows a save dialog.
			switch (e.DialogMode)
			{
				case ConnectionManager.DialogMode.Open:
					string[] filePaths = FileDialogHelper.Instance.ShowOpenDialogMultiple(this, FileDialogHelper.FileDialogKind.Miscellaneous);
					if (filePaths != null && filePaths.Length > 0)
					{
						e.FilePath = filePaths[0];
						e.FileNames = filePaths;
					}
					break;
				case ConnectionManager.DialogMode.Save:
					e.FilePath = FileDialogHelper.Instance.ShowSaveDialogWithName(this, FileDialogHelper.FileDialogKind.Miscellaneous, e.FilePath);
					break;
				default:
					throw new ArgumentException(StringTable.GetResourceString(19919));
			}
		}

		private void HandleNewFileRequest(object sender, DiagramSelectionPanel.ReportRequestEventArgs e)
		{
			if (Config.Inst.CurrentFile == null) return;
			var writer = new IncidentDiagramWriter(Config.Inst.CurrentFile);
			Exception error;
			var editInfo = new FileEditForm.FileEditInfo(e.Path, e.CreateNew);
			// A template counts as missing when its path is empty or the file is not on disk.
			bool noTemplate = string.IsNullOrEmpty(e.ReportTemplatePath) || !File.Exists(e.ReportTemplatePath);
			// Only for new files from a server-backed case file is the server's default report
			// template looked up. If that lookup fails, the template path stays as given.
			if (e.CreateNew && noTemplate && !string.IsNullOrEmpty(Config.Inst.CurrentFile.Server))
			{
				string templatePath;
				if (BowTieServerCaseFileExchange.Inst.TryGetReportTemplateLocalPath(IncidentDiagramWriter.DefaultReportCode, out templatePath))
					e.ReportTemplatePath = templatePath;
			}
			// The error produced by Write is returned through e.Result only after the optional
			// monitor dialog has closed.
			writer.Write(e.CreateNew, e.ReportTemplatePath, e.CreateBackups, e.Path, e.Incident, e.Incident?.TempPlotPlanLocationImage, e.Incident?.TempGeoLocationImage, e.Diagram, e.Timelines, e.StartFile, e.RestoreCutups, out error);
			// The blocking monitor appears only when the file was started and the raiser asked for
			// it; its dialog result is not used.
			if (e.StartFile && e.ShowBlockingFormFileEditMonitor)
			{
				using (var formFileEdit = new FileEditForm(editInfo))
				{
					DialogResult dlgResult = formFileEdit.ShowDialog(this);
				}
			}
			e.Result = error;
		}

		private void HandleMetaDataRequest(object sender, DiagramSelectionPanel.ReportLoadEventArgs e)
		{
			if (Config.Inst.CurrentFile == null) return;
			// A local file path that exists takes precedence. The attachment is used only when
			// there is no such file.
			if (e.Direction == DiagramSelectionPanel.ReportLoadEventArgs.ReportDirection.Import)
			{
				// HasMetaData stays false unless a read succeeds, so a failed read leaves the
				// other fields unchanged.
				e.HasMetaData = false;
				if (!string.IsNullOrEmpty(e.FilePath) && File.Exists(e.FilePath))
				{
					if (DiagramGuidState.GuidsAndMetaFromVsdx(e.FilePath, out DiagramGuidState metaData))
					{
						e.HasMetaData = true;
						e.DiagramGuid = metaData.IncidentDiagramGuid;
						// AddRange appends to any GUIDs already in the list; it does not replace
						// them.
						e.TimeLineGuids.AddRange(metaData.TimelineDiagramGuids);
						e.RestoreDiagramCutUps = metaData.RestoreDiagramCutUps;
					}
				}
				else if (e.Attachment != null)
				{
					using (Stream stream = GetFileData(e.Attachment))
					{
						if (stream != null)
						{
							if (DiagramGuidState.GuidsAndMetaFromVsdx(stream, out DiagramGuidState metaData))
							{
								e.HasMetaData = true;
								e.DiagramGuid = metaData.IncidentDiagramGuid;
								e.TimeLineGuids.AddRange(metaData.TimelineDiagramGuids);
								e.RestoreDiagramCutUps = metaData.RestoreDiagramCutUps;
							}
							stream.Close(); // Release the lock.
						}
					}
				}
			}
			else
			{
				// Export
				e.HasMetaData = false;
				// Export collects the GUIDs and the cut-up flag from the event args into a state
				// object that is written into the file or the attachment.
				var metaData = new DiagramGuidState();
				metaData.IncidentDiagramGuid = e.DiagramGuid;
				metaData.TimelineDiagramGuids.AddRange(e.TimeLineGuids);
				metaData.RestoreDiagramCutUps = e.RestoreDiagramCutUps;
				if (!string.IsNullOrEmpty(e.FilePath) && File.Exists(e.FilePath))
				{
					if (DiagramGuidState.MetaDataToVsdx(e.FilePath, metaData))
					{
						e.HasMetaData = true;               // we overwrote the file
					}
				}                                           // no else
				else if (e.Attachment != null)
				{
					using (Stream stream = GetFileData(e.Attachment))
					{
						if (stream != null)
						{
							// For an attachment, the updated package bytes come back in result and
							// replace the attachment's Data between BeginEdit and EndEdit.
							if (DiagramGuidState.MetaDataToVsdx(stream, metaData, out byte[] result))
							{
								e.HasMetaData = true;
								stream.Seek(0, SeekOrigin.Begin);
								e.Attachment.BeginEdit();
								e.Attachment.Data = result;
								e.Attachment.EndEdit();
							}
							stream.Close(); // Release the lock.
						}
					}
				}                                           // no else
			}
		}

		private void HandleReportActions(object sender, DiagramSelectionPanel.ActionsReportEventArgs e)
		{
			if (Config.Inst.CurrentFile == null) return;
			// The HTML report is limited to the actions passed in the event args.
			GenerateHTMLReport generateHTMLReport = new GenerateHTMLReport(Config.Inst.CurrentFile);
			generateHTMLReport.SpecificActionsToReport = e.ActionsForReport;
			generateHTMLReport.Generate();
		}

		private void HandleRefresh(object sender, EventArgs e)
		{
			RefreshViews();
		}

		#endregion

		#region Internal methods
		private void OpenOfflineFile(CurrentSession.OfflineServerFile offlineFile)
		{
			// Returns quietly when the item is null, when the file is gone, or when FileAsk
			// returns false.
			if (offlineFile == null) return;
			string filePath = offlineFile.FullPath;
			if (!File.Exists(filePath)) return;
			if (!FileAsk(PromptReason.OpenAnotherFile, showOverlay: false)) return;

			ShowStatusMessage(ReportListViewIds.FormMain_LoadingFile);
			var cursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			// The timer starts just before loading so that the success message reports the load
			// time.
			ElapsedTimer.Start();
			if (LoadFromPath(filePath))
			{
				// On success, the offline file's name becomes lastLayoutText and the path is added
				// to recent files before the title is updated.
				lastLayoutText = offlineFile.Name;
				AddToRecentFiles(filePath);
				ShowStatusMessage(string.Format(ReportListViewIds.FormMain_SuccessLoadTimeWas0Seconds, ElapsedTimer.ElapsedText()));
				UpdateTitle();
			}
			else
			{
				ShowStatusMessage(ReportListViewIds.FormMain_LoadFailed);
			}
			Cursor.Current = cursor;
		}

		private void DeleteOfflineFile(CurrentSession.OfflineServerFile offlineFile)
		{
			if (offlineFile == null) return;
			string filePath = offlineFile.FullPath;
			if (!File.Exists(filePath)) return;
			string message = ReportListViewIds.FormMain_AreYouSureYouWantToDeleteThisOfflineServerFile;
			string caption = ReportListViewIds.BTSOfflineStoreDropDown_DeleteFromOfflineStore;
			// Cancel is the default button, and any answer other than OK aborts the delete.
			if (MessageBox.Show(this, message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.OK)
				return;

			var cursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				// If the file is open and the current lock file holds its lock, the lock is
				// released before deletion.
				if (filePath == Config.Inst.CurrentFileName)
				{
					if (Config.Inst.CurrentLockFile != null && Config.Inst.CurrentLockFile.HaveLock && Config.Inst.CurrentLockFile.Filename == filePath)
						Config.Inst.CurrentLockFile.ReleaseLock();
				}
				// The lock file is deleted before the data file, so a failure on the second delete
				// can leave the data file without its lock file.
				string lockFileName = LockFile.LockFileNameFor(filePath);
				if (File.Exists(lockFileName))
					File.Delete(lockFileName);
				File.Delete(filePath);
			}
			catch
			{
				// Any exception from releasing or deleting ends here and shows an informational
				// message instead of propagating.
				message = ReportListViewIds.FormMain_CannotDeleteFileAtThisMoment;
				MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
			}
			// The offline file list is refreshed after a confirmed attempt, whether or not the
			// delete succeeded.
			CurrentSession.EntityUrls.RefreshOfflineFiles();
			Cursor.Current = cursor;
		}

		private void NavigateToEntity(Entity entity)
		{
			// Navigating to an entity simply selects it in the case-file tree.
			CaseFileTreePanel.Instance.SelectEntity(entity);
		}

		private void EditEntityProperties(Entity entity)
		{
			using (FormEntity formEntity = new FormEntity(entity))
			{
				// The dialog result is not used here.
				DialogResult dlgResult = formEntity.ShowDialog(this);
			}
		}
		#endregion
	}
}
