/*
 * Keeps the main form's menus, toolbar buttons and status bar in step with the current case file
 * and with events raised elsewhere in the program. Each handler recomputes the text, enabled state
 * or visibility of the controls it owns from shared state in Config.Inst, CommandManager.Inst,
 * CurrentSession and other singletons. A change of current file fans out to the views, the
 * incident form and the menu captions, which are rebuilt from the file's own type descriptions and
 * terminology. Every undo or redo stack change ends by refreshing the toolbar buttons and the
 * server controls, so both follow the command state.
 */
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ActionEnumeration
{
	public sealed partial class MainForm2 : Form
	{
		#region Evenements
		/// <summary>
		/// The refresh calls still run when no file is open; UpdateMenuTexts then returns at once
		/// and keeps its previous captions.
		/// </summary>
		private void OnCurrentFileChanged(object sender, EventArgs e)
		{
			// What the licence allows goes with the file that becomes current.
			if (Config.Inst.CurrentFile != null) Config.Inst.CurrentFile.License = FeatureFlags.Options.License;
			RefreshViews();
			IncidentForm.Instance.RefreshView();
			UpdateMenuTexts();
		}

		/// <summary>
		/// Warns in red when the selected filter profile has any item for which IsContainerType
		/// returns true; an empty message clears the status bar, and the incident form is refreshed
		/// in both cases.
		/// </summary>
		private void UpdateFilterStatus(object sender, EventArgs e)
		{
			TreeViewFilterProfile profile = CaseFileTreePanel.Instance.SelectedProfile;
			bool isFiltered;
			// A null profile and the factory built-in default profile both count as unfiltered,
			// whatever their items hold.
			if (profile != null && !profile.IsFactoryBuiltInDefaultProfile)
				isFiltered = profile.Filter.Items.Any(IsContainerType);
			else
				isFiltered = false;
			if (isFiltered)
				ShowStatusMessage(StringTable.GetResourceString(36055), Color.Red);
			else
				ShowStatusMessage("");
			IncidentForm.Instance.RefreshView();
		}

		/// <summary>
		/// Passes a report section's status text to the status bar using the overload without a
		/// colour.
		/// </summary>
		private void OnStatusMessage(object sender, BowTieReportSectionBase.StatusMessageEventArgs e)
		{
			ShowStatusMessage(e.Message);
		}

		/// <summary>
		/// Stores the dictionary picked in the spelling settings in the configuration.
		/// </summary>
		private void OnDictionaryFileChanged(object sender, SpellingSettingsHost.DictionaryFileEventArgs e)
		{
			Config.Inst.LastUsedDictionaryFile = e.FileName;
		}

		/// <summary>
		/// Called with null event args, both undo and redo end up disabled; with no open file they
		/// are disabled whatever the stacks hold.
		/// </summary>
		private void UpdateUndoRedoMenus(object sender, CommandManager.StacksChangedEventArgs e)
		{
			Undo.Enabled = Config.Inst.CurrentFile != null && (e == null ? false : e.CanUndo);
			// When enabled, the caption is the base label, a resource separator, and the
			// description of the command undo would revert.
			if (Undo.Enabled)
				Undo.Text = ReportListViewIds.FormMain_Undo + StringTable.GetResourceString(3451) + CommandManager.Inst.UndoDescription;
			else
				Undo.Text = ReportListViewIds.FormMain_Undo;
			toolStripButton_Undo.Enabled = Undo.Enabled;
			// Tooltips show no mnemonic markers, so the ampersands are stripped, e.g. "&Undo"
			// becomes "Undo".
			toolStripButton_Undo.ToolTipText = RemoveMnemonicAmpersands(Undo.Text);
			// Same rule as undo, with the null check written as a plain conjunction.
			Redo.Enabled = Config.Inst.CurrentFile != null && e != null && e.CanRedo;
			if (Redo.Enabled)
				Redo.Text = ReportListViewIds.FormMain_Redo + StringTable.GetResourceString(3451) + CommandManager.Inst.RedoDescription;
			else
				Redo.Text = ReportListViewIds.FormMain_Redo;
			toolStripButton_Redo.Enabled = Redo.Enabled;
			toolStripButton_Redo.ToolTipText = RemoveMnemonicAmpersands(Redo.Text);
			// Runs after both menu items are set, so toolbar and server controls see the new
			// enabled states.
			UpdateToolbarButtons();
			UpdateServerControls();
		}

		/// <summary>
		/// Check-in and check-out appear only for server files opened read-write. The second group
		/// also needs a checkout on the current file, and its visibility follows whether the
		/// session has a server connection.
		/// </summary>
		private void UpdateServerControls()
		{
			if (Config.Inst.IsBowTieServerFile)
			{
				if (Config.Inst.ReadOnlyStatus == ReadOnlyStatus.ReadWrite)
				{
					toolbarItemCheckIn.Enabled = true;
					toolbarItemCheckIn.Visible = true;
					toolbarItemCheckOut.Enabled = true;
					toolbarItemCheckOut.Visible = true;
				}
				else
				{
					toolbarItemCheckIn.Enabled = false;
					toolbarItemCheckIn.Visible = false;
					toolbarItemCheckOut.Enabled = false;
					toolbarItemCheckOut.Visible = false;
				}
			}
			else
			{
				toolbarItemCheckIn.Enabled = false;
				toolbarItemCheckIn.Visible = false;
				toolbarItemCheckOut.Enabled = false;
				toolbarItemCheckOut.Visible = false;
			}

			// Reached for every file; CurrentFile.HasBowTieServerCheckout is only read once
			// IsBowTieServerFile is true.
			if (Config.Inst.IsBowTieServerFile && Config.Inst.CurrentFile.HasBowTieServerCheckout && Config.Inst.ReadOnlyStatus == ReadOnlyStatus.ReadWrite)
			{
				bool showCheckinButtons = CurrentSession.EntityUrls.ConnectionToServer != null;
				toolbarItemCheckInOut.Enabled = showCheckinButtons;
				toolbarItemCheckInOut.Visible = showCheckinButtons;
				// Enabled when commands are pending (CommandManager not Clean) or a checkout id is
				// set, so a clean file with an empty checkout id shows this item disabled.
				toolbarItemServer_CancelReservation.Enabled = showCheckinButtons && (!CommandManager.Inst.Clean || CurrentSession.EntityUrls.CheckoutId != Guid.Empty);
				toolbarItemServer_CancelReservation.Visible = showCheckinButtons;
				toolbarItemAsyncMessages.Enabled = showCheckinButtons;
				toolbarItemAsyncMessages.Visible = showCheckinButtons;
				// Enabling depends only on pending commands, not on the connection, while
				// visibility still follows showCheckinButtons.
				toolbarItemServer_CancelReservationNowAsSolitaryEdit.Enabled = !CommandManager.Inst.Clean;
				toolbarItemServer_CancelReservationNowAsSolitaryEdit.Visible = showCheckinButtons;
			}
			else
			{
				toolbarItemCheckInOut.Enabled = false;
				toolbarItemCheckInOut.Visible = false;
				toolbarItemServer_CancelReservation.Enabled = false;
				toolbarItemServer_CancelReservation.Visible = false;
				toolbarItemAsyncMessages.Enabled = false;
				toolbarItemAsyncMessages.Visible = false;
				toolbarItemServer_CancelReservationNowAsSolitaryEdit.Enabled = false;
				toolbarItemServer_CancelReservationNowAsSolitaryEdit.Visible = false;
			}
		}

		/// <summary>
		/// Drops each single ampersand and keeps one from a doubled pair, e.g. "&amp;Redo" gives
		/// "Redo" and "A&amp;&amp;B" gives "A&amp;B".
		/// </summary>
		private static string RemoveMnemonicAmpersands(string menuText)
		{
			StringBuilder builder = new StringBuilder();
			bool lastCharWasMnemonic = false;
			for (int index = 0; index < menuText.Length; index++)
			{
				char c = menuText[index];
				bool isMnemonic = c == '&';
				// A lone '&' is skipped; the next '&' sees lastCharWasMnemonic true and is
				// appended as a literal.
				if (!isMnemonic)
					builder.Append(c);
				else if (lastCharWasMnemonic)
					builder.Append('&');
				lastCharWasMnemonic = isMnemonic;
			}
			return builder.ToString();
		}
		#endregion

		/// <summary>
		/// Rebuilds menu captions for the current file. Type descriptions supply each element
		/// type's singular and plural display names, and ToTerm rewrites fixed resource text into
		/// the file's terminology. With no file open it returns and leaves the captions unchanged.
		/// </summary>
		private void UpdateMenuTexts()
		{
			if (Config.Inst.CurrentFile == null)
				return;
			BowTieCaseFile caseFile = Config.Inst.CurrentFile;
			// Each description is fetched once and reused by the captions below.
			TypeDescription actionDescription = Config.Inst.CurrentFile.GetTypeDescriptionObject(typeof(Tordaza.BowTieXP.Data.Action));
			TypeDescription threatDescription = Config.Inst.CurrentFile.GetTypeDescriptionObject(typeof(Threat));
			TypeDescription consequenceDescription = Config.Inst.CurrentFile.GetTypeDescriptionObject(typeof(Consequence));
			TypeDescription escalationFactorDescription = Config.Inst.CurrentFile.GetTypeDescriptionObject(typeof(EscalationFactor));
			TypeDescription bowTieControlDescription = Config.Inst.CurrentFile.GetTypeDescriptionObject(typeof(BowTieControl));
			TypeDescription preconditionDescription = Config.Inst.CurrentFile.GetTypeDescriptionObject(typeof(Precondition));
			TypeDescription activeFailureDescription = Config.Inst.CurrentFile.GetTypeDescriptionObject(typeof(ActiveFailure));
			TypeDescription latentFailureDescription = Config.Inst.CurrentFile.GetTypeDescriptionObject(typeof(LatentFailure));
			globalsToolStripMenuItem.Text = caseFile.ToTerm(ReportListViewIds.FormMain_ClearLocationPAcceptanceCriteriaDescription);
			menuItemGlobalOptions_Threats.Text = threatDescription.ActivePluralDescription;
			menuItemGlobalOptions_Consequences.Text = consequenceDescription.ActivePluralDescription;
			menuItemGlobalOptions_EscalationFactors.Text = escalationFactorDescription.ActivePluralDescription;
			menuItemGlobalOptions_BowTieControls.Text = bowTieControlDescription.ActivePluralDescription;
			// These two captions are property descriptions of Consequence looked up by
			// resource-string keys, not type descriptions.
			menuItemGlobalOptions_Interventions.Text = Config.Inst.CurrentFile.GetPropertyDescription(typeof(Consequence), StringTable.GetResourceString(21180));
			menuItemGlobalOptions_Compensatings.Text = Config.Inst.CurrentFile.GetPropertyDescription(typeof(Consequence), StringTable.GetResourceString(21302));
			toolStripMenuItem_Consequences_ClearHazardFont.Text = caseFile.ToTerm(ReportListViewIds.FormMain_SetCurrentHazardToDefaultFont);
			toolStripMenuItem_Consequences_ClearHazardFonts.Text = caseFile.ToTerm(ReportListViewIds.FormMain_SetAllHazardsToDefaultFont);
			toolStripMenuItem_UnwantedIncident_ClearHazardFonts.Text = caseFile.ToTerm(ReportListViewIds.FormMain_SetAllBscatIncidentMToDefaultFont);
			toolStripMenuItem_UnwantedIncident_ClearHazardFont.Text = caseFile.ToTerm(ReportListViewIds.FormMain_SetCurrentBScatIncidentSToDefaultFont);
			// Add captions join a resource prefix, the singular active description and a resource
			// suffix; the description is used as is, without ToTerm.
			toolStripMenuItem_Consequences_AddThreat.Text = StringTable.GetResourceString(35676) + threatDescription.ActiveDescription + StringTable.GetResourceString(9720);
			toolStripMenuItem_Consequences_AddConsequence.Text = StringTable.GetResourceString(35676) + consequenceDescription.ActiveDescription + StringTable.GetResourceString(9720);
			toolStripMenuItem_Consequences_AddEscalationFactor.Text = StringTable.GetResourceString(35676) + escalationFactorDescription.ActiveDescription + StringTable.GetResourceString(9720);
			toolStripMenuItem_AddAction.Text = StringTable.GetResourceString(35676) + actionDescription.ActiveDescription + StringTable.GetResourceString(9720);
			termMenuItem1.Text = caseFile.ToTerm(StringTable.GetResourceString(35679));
			termMenuItem2.Text = caseFile.ToTerm(StringTable.GetResourceString(35722));
			termMenuItem3.Text = caseFile.ToTerm(StringTable.GetResourceString(35753));
			// Each left/right pair shares one translated term and differs only in the direction
			// text.
			termMenuItemLeft1.Text = caseFile.ToTerm(StringTable.GetResourceString(35786)) + ReportListViewIds.FormMain_ToTheLeft + StringTable.GetResourceString(9720);
			termMenuItemRight1.Text = caseFile.ToTerm(StringTable.GetResourceString(35786)) + ReportListViewIds.FormMain_ToTheRight + StringTable.GetResourceString(9720);
			termMenuItem4.Text = caseFile.ToTerm(StringTable.GetResourceString(35813));
			termMenuItemLeft2.Text = caseFile.ToTerm(StringTable.GetResourceString(35860)) + ReportListViewIds.FormMain_ToTheLeft + StringTable.GetResourceString(9720);
			termMenuItemRight2.Text = caseFile.ToTerm(StringTable.GetResourceString(35860)) + ReportListViewIds.FormMain_ToTheRight + StringTable.GetResourceString(9720);
			termMenuItem5.Text = caseFile.ToTerm(StringTable.GetResourceString(35901));
			termMenuItem6.Text = caseFile.ToTerm(StringTable.GetResourceString(35946));
			// These captions have no prefix, only the description and the shared suffix.
			toolStripMenuItem_UnwantedIncident_AddPrecondition.Text = preconditionDescription.ActiveDescription + StringTable.GetResourceString(9720);
			toolStripMenuItem_UnwantedIncident_AddActiveFailure.Text = activeFailureDescription.ActiveDescription + StringTable.GetResourceString(9720);
			toolStripMenuItem_UnwantedIncident_AddLatentFailure.Text = latentFailureDescription.ActiveDescription + StringTable.GetResourceString(9720);
			addHazardInAllBowTieControlsToolStripMenuItem.Text = caseFile.ToTerm(ReportListViewIds.FormMain_AddLocalImplementationHazardS);
			addBowTieControlToolStripMenuItem.Text = caseFile.ToTerm(ReportListViewIds.FormMain_AddBowTieControlSToTheLeft);
			toolStripMenuItem_AddBowTieControlToControlsOnTheRight.Text = caseFile.ToTerm(ReportListViewIds.FormMain_AddBowTieControlSToTheRight);
			toolStripMenuItem_ColorLegend.Text = caseFile.ToTerm(ReportListViewIds.FormMain_ColorLegend);
			deleteSelectedActionsToolStripMenuItem.Text = caseFile.ToTerm(ReportListViewIds.FormMain_DeleteActionS);
			toolStripMenuItem_Actions_NewAction.Text = caseFile.ToTerm(ReportListViewIds.FormMain_NewActionS);
			// Only the first part goes through ToTerm; the appended resource text is used as is.
			toolStripMenuItem_IncidentSAndActionsReport.Text = caseFile.ToTerm(StringTable.GetResourceString(35987)) + StringTable.GetResourceString(36024);
			menuItem_unwantedIncidentDiagram.Text = caseFile.ToTerm(ReportListViewIds.FormMain_IncidentSDiagram);
		}

		/// <summary>
		/// Finds which of the file's eight matrices raised the event by reference comparison and
		/// refreshes just that label; a sender matching none is ignored.
		/// </summary>
		private void OnRiskMatrixChanged(object sender, EventArgs e)
		{
			if (sender == Config.Inst.CurrentFile.RiskMatrix1)
				UpdateRiskMatrix1Label();
			else if (sender == Config.Inst.CurrentFile.RiskMatrix2)
				UpdateRiskMatrix2Label();
			else if (sender == Config.Inst.CurrentFile.RiskMatrix3)
				UpdateRiskMatrix3Label();
			else if (sender == Config.Inst.CurrentFile.RiskMatrix4)
				UpdateRiskMatrix4Label();
			else if (sender == Config.Inst.CurrentFile.RiskMatrix5)
				UpdateRiskMatrix5Label();
			else if (sender == Config.Inst.CurrentFile.RiskMatrix6)
				UpdateRiskMatrix6Label();
			else if (sender == Config.Inst.CurrentFile.RiskMatrix7)
				UpdateRiskMatrix7Label();
			else if (sender == Config.Inst.CurrentFile.RiskMatrix8)
				UpdateRiskMatrix8Label();
		}

		/// <summary>
		/// The guard matters because every label method reads Config.Inst.CurrentFile without its
		/// own null check.
		/// </summary>
		private void UpdateRiskMatrixLabels()
		{
			if (Config.Inst.CurrentFile == null)
				return;
			UpdateRiskMatrix1Label();
			UpdateRiskMatrix2Label();
			UpdateRiskMatrix3Label();
			UpdateRiskMatrix4Label();
			UpdateRiskMatrix5Label();
			UpdateRiskMatrix6Label();
			UpdateRiskMatrix7Label();
			UpdateRiskMatrix8Label();
		}

		/// <summary>
		/// A named matrix shows the base label, a separator resource and the name; an empty name
		/// uses a second resource instead. Each of the eight methods uses its own pair of resource
		/// ids.
		/// </summary>
		private void UpdateRiskMatrix1Label()
		{
			if (Config.Inst.CurrentFile.RiskMatrix1.MatrixName.Length > 0)
				menuItemMatrix1.Text = ReportListViewIds.FormMain_Matrix + StringTable.GetResourceString(36203) + Config.Inst.CurrentFile.RiskMatrix1.MatrixName;
			else
				menuItemMatrix1.Text = ReportListViewIds.FormMain_Matrix + StringTable.GetResourceString(36216);
		}

		private void UpdateRiskMatrix2Label()
		{
			if (Config.Inst.CurrentFile.RiskMatrix2.MatrixName.Length > 0)
				menuItemMatrix2.Text = ReportListViewIds.FormMain_Matrix + StringTable.GetResourceString(36223) + Config.Inst.CurrentFile.RiskMatrix2.MatrixName;
			else
				menuItemMatrix2.Text = ReportListViewIds.FormMain_Matrix + StringTable.GetResourceString(36236);
		}

		private void UpdateRiskMatrix3Label()
		{
			if (Config.Inst.CurrentFile.RiskMatrix3.MatrixName.Length > 0)
				menuItemMatrix3.Text = ReportListViewIds.FormMain_Matrix + StringTable.GetResourceString(36243) + Config.Inst.CurrentFile.RiskMatrix3.MatrixName;
			else
				menuItemMatrix3.Text = ReportListViewIds.FormMain_Matrix + StringTable.GetResourceString(36256);
		}

		private void UpdateRiskMatrix4Label()
		{
			if (Config.Inst.CurrentFile.RiskMatrix4.MatrixName.Length > 0)
				menuItemMatrix4.Text = ReportListViewIds.FormMain_Matrix + StringTable.GetResourceString(36263) + Config.Inst.CurrentFile.RiskMatrix4.MatrixName;
			else
				menuItemMatrix4.Text = ReportListViewIds.FormMain_Matrix + StringTable.GetResourceString(36276);
		}

		private void UpdateRiskMatrix5Label()
		{
			if (Config.Inst.CurrentFile.RiskMatrix5.MatrixName.Length > 0)
				menuItemMatrix5.Text = ReportListViewIds.FormMain_Matrix + StringTable.GetResourceString(36283) + Config.Inst.CurrentFile.RiskMatrix5.MatrixName;
			else
				menuItemMatrix5.Text = ReportListViewIds.FormMain_Matrix + StringTable.GetResourceString(36296);
		}

		private void UpdateRiskMatrix6Label()
		{
			if (Config.Inst.CurrentFile.RiskMatrix6.MatrixName.Length > 0)
				menuItemMatrix6.Text = ReportListViewIds.FormMain_Matrix + StringTable.GetResourceString(36303) + Config.Inst.CurrentFile.RiskMatrix6.MatrixName;
			else
				menuItemMatrix6.Text = ReportListViewIds.FormMain_Matrix + StringTable.GetResourceString(36316);
		}

		private void UpdateRiskMatrix7Label()
		{
			if (Config.Inst.CurrentFile.RiskMatrix7.MatrixName.Length > 0)
				menuItemMatrix7.Text = ReportListViewIds.FormMain_Matrix + StringTable.GetResourceString(36323) + Config.Inst.CurrentFile.RiskMatrix7.MatrixName;
			else
				menuItemMatrix7.Text = ReportListViewIds.FormMain_Matrix + StringTable.GetResourceString(36336);
		}

		private void UpdateRiskMatrix8Label()
		{
			if (Config.Inst.CurrentFile.RiskMatrix8.MatrixName.Length > 0)
				menuItemMatrix8.Text = ReportListViewIds.FormMain_Matrix + StringTable.GetResourceString(36343) + Config.Inst.CurrentFile.RiskMatrix8.MatrixName;
			else
				menuItemMatrix8.Text = ReportListViewIds.FormMain_Matrix + StringTable.GetResourceString(36356);
		}

		/// <summary>
		/// From a worker thread it posts itself to the UI thread with BeginInvoke and returns
		/// without waiting; the posted call then finds InvokeRequired false and runs
		/// UpdateMenuState.
		/// </summary>
		private void RefreshOnUiThread(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler(RefreshOnUiThread), new object[] { sender, e });
			}
			else
				UpdateMenuState();
		}

		/// <summary>
		/// Mirrors the entity editor host's current title in the status bar.
		/// </summary>
		private void UpdateStatusLabel(object sender, EventArgs e)
		{
			toolStripStatusLabel_editor.Text = EntityEditorHostControl.Instance.EditorTitle;
		}
	}
}
