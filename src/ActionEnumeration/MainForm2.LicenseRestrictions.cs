/*
 * Applies license limits to the main window: ApplyLicenseRestrictions checks each
 * FeatureFlags.Options flag and passes the menu items, toolbar buttons and separators of every
 * missing feature to DisableMenuItem, which disables, hides and detaches them. Midway it calls
 * ResetSubsystems to switch off the matching panels and views, then strips a further large set
 * when ServerEdition is off. Finally it removes each separator found under mainMenu, whatever the
 * flags. BindSettings copies Config.Inst values into shared singletons, and AssignContextMenus
 * gives one entityContextMenu to every entity view.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
	public sealed partial class MainForm2 : Form
	{
		#region Misc Methods...

		#region Settings...

		void ApplyLicenseRestrictions()
		{
			// The navigator is read-only exactly when the license is not the server edition.
			BowTieCaseFile.IsNavigatorReadonlyLicense = !FeatureFlags.Options.ServerEdition;
			
			if (!FeatureFlags.Options.MultipleCaseFiles)
			{
				DisableMenuItem(activeCaseFilesItem);
				DisableMenuItem(activeCaseFilesButton);
			}
			
			if (!FeatureFlags.Options.EnterpriseFeatures)
			{
				DisableMenuItem(relationshipModelItem);
				DisableMenuItem(relationshipModelButton);
			}
			
			// This block runs when IsRuntime is false, so all report entries go unless the runtime
			// flag is set.
			if (!FeatureFlags.Options.IsRuntime)
			{
				DisableMenuItem(reportsMenuItem);
				DisableMenuItem(reportsButton);
				DisableMenuItem(reportWizardItem);
				DisableMenuItem(reportTemplatesItem);
				DisableMenuItem(exportReportItem);
				DisableMenuItem(printReportItem);
				DisableMenuItem(matrixReportItem);
				DisableMenuItem(layeredReportItem);
				DisableMenuItem(causesReportItem);
				DisableMenuItem(consequencesReportItem);
				DisableMenuItem(reportSettingsItem);
			}
			// The whole quality-checks group goes only when validation, display options and
			// objectives are all off; if any is on the group stays and the blocks below remove
			// just their own entries. Example: validation on, the other two off keeps
			// qualityChecksMenuItem and validateItem but removes displayOptionsItem and
			// objectivesItem.
			if (!FeatureFlags.Options.ValidationEnabled && !FeatureFlags.Options.DisplayOptionsEnabled && !FeatureFlags.Options.ObjectivesEnabled)
			{
				DisableMenuItem(qualityChecksMenuItem);
				DisableMenuItem(qualityChecksButton);
				DisableMenuItem(qualityChecksSeparator);
			}
			
			if (!FeatureFlags.Options.ValidationEnabled)
			{
				DisableMenuItem(validateItem);
				DisableMenuItem(validateButton);
			}
			
			if (!FeatureFlags.Options.DisplayOptionsEnabled)
			{
				DisableMenuItem(displayOptionsItem);
				DisableMenuItem(displayOptionsButton);
				DisableMenuItem(applyDisplayOptionsItem);
				DisableMenuItem(displayOptionsSeparator);
			}
			
			if (!FeatureFlags.Options.ObjectivesEnabled)
			{
				DisableMenuItem(objectivesItem);
				DisableMenuItem(objectivesButton);
			}
			
			if (!FeatureFlags.Options.ExtraReportsEnabled)
			{
				DisableMenuItem(extraReportItem);
			}
			if (!FeatureFlags.Options.DashboardEnabled)
			{
				DisableMenuItem(dashboardItem);
			}
				
			if (!FeatureFlags.Options.ProfessionalEdition)
			{
				DisableMenuItem(wordExportItem);
				DisableMenuItem(wordExportButton);
				DisableMenuItem(excelExportItem);
				DisableMenuItem(excelExportButton);
				DisableMenuItem(powerPointExportItem);
				DisableMenuItem(powerPointExportButton);
				DisableMenuItem(wordTemplatesItem);
				DisableMenuItem(excelTemplatesItem);
				DisableMenuItem(officeSettingsItem);
				DisableMenuItem(officeHelpItem);
				DisableMenuItem(wordReportItem);
				DisableMenuItem(excelReportItem);
				DisableMenuItem(riskMatrixExportItem);
				DisableMenuItem(barrierExportItem);
				DisableMenuItem(actionsExportItem);
				DisableMenuItem(hazardsExportItem);
				DisableMenuItem(incidentsExportItem);
				DisableMenuItem(documentsExportItem);
				DisableMenuItem(notesExportItem);
				DisableMenuItem(registerExportItem);
				DisableMenuItem(excelImportItem);
				DisableMenuItem(wordImportItem);
				DisableMenuItem(importSeparator);
				DisableMenuItem(officeExportSeparator);
			}
				
			if (!FeatureFlags.Options.CriteriaEnabled)
			{
				DisableMenuItem(criteriaEditorItem);
				DisableMenuItem(criteriaEditorButton);
				DisableMenuItem(criteriaSeparator);
			}
			
			// Needs both runtime and no professional edition; submitIncidentItem additionally
			// needs incidents to be off.
			if (FeatureFlags.Options.IsRuntime && !FeatureFlags.Options.ProfessionalEdition)
			{
				DisableMenuItem(inviteItem);
				DisableMenuItem(reportBugItem);
				if (!FeatureFlags.Options.IncidentsEnabled) DisableMenuItem(submitIncidentItem);
			}
			
			if (!FeatureFlags.Options.UpdateCheckEnabled)
			{
				DisableMenuItem(checkUpdatesItem);
				DisableMenuItem(downloadUpdateItem);
				DisableMenuItem(updateSeparator);
			}
			
			if (!FeatureFlags.Options.RiskRegisterEnabled)
			{
				DisableMenuItem(riskRegisterItem);
			}
			
			if (!FeatureFlags.Options.OnlineShareEnabled)
			{
				DisableMenuItem(onlineShareUserMenu);
				DisableMenuItem(onlineShareSeparator);
			}
			
			if (!FeatureFlags.Options.EmailEnabled)
			{
				DisableMenuItem(offlineStoreButton);
				DisableMenuItem(emailItem);
				DisableMenuItem(emailButton);
				DisableMenuItem(emailSettingsItem);
				DisableMenuItem(emailTemplatesItem);
				DisableMenuItem(sendLinkItem);
				DisableMenuItem(sendFileItem);
				DisableMenuItem(emailSeparator);
			}
				
			if (!FeatureFlags.Options.SpreadsheetEnabled)
			{
				DisableMenuItem(spreadsheetMenuItem);
			}
			
			if (!FeatureFlags.Options.ScrapBookEnabled)
			{
				DisableMenuItem(scrapBookMenuItem);
			}
			
			if (!FeatureFlags.Options.IncidentsEnabled)
			{
				DisableMenuItem(editAllInGroupItem);
			}
			
			if (!FeatureFlags.Options.MergeEnabled)
			{
				DisableMenuItem(mergeOutItem);
			}
			
			// Runs after the per-feature menu blocks and before the server-edition block,
			// disabling panels for the same flags used above plus MatrixEnabled.
			ResetSubsystems();
			
			// Without server edition many items are disabled again even if an earlier flag already
			// removed them, such as mergeOutItem, onlineShareUserMenu and riskRegisterItem;
			// DisableMenuItem accepts repeated calls on one item.
			if (!FeatureFlags.Options.ServerEdition)
			{
				DisableMenuItem(serverConnectItem);
				DisableMenuItem(serverDisconnectItem);
				
				DisableMenuItem(networkShareItem);
				
				DisableMenuItem(onlineShareUserMenu);
				DisableMenuItem(onlineShareSeparator);
				DisableMenuItem(accountSettingsItem);
				
				DisableMenuItem(newItem);
				
				DisableMenuItem(onlineShareTrashMenu);
				
				DisableMenuItem(mergeOutItem);
				
				// These six entries are taken out of the drop-down directly rather than through
				// DisableMenuItem, so their Enabled, Visible and shortcut settings and registry
				// entries are left unchanged.
				onlineShareTrashMenu.DropDownItems.Remove(getDrawingMenu);
				onlineShareTrashMenu.DropDownItems.Remove(syncDrawingMenu);
				onlineShareTrashMenu.DropDownItems.Remove(putDrawingMenu);
				onlineShareTrashMenu.DropDownItems.Remove(sendDrawingToMenu);
				onlineShareTrashMenu.DropDownItems.Remove(putBtcxMenu);
				onlineShareTrashMenu.DropDownItems.Remove(getBtcxMenu);
				
				DisableMenuItem(displayOptionsButton);
				DisableMenuItem(applyDisplayOptionsItem);
				DisableMenuItem(displayOptionsSeparator);
				
				DisableMenuItem(matrixReportItem);
				DisableMenuItem(layeredReportItem);
				DisableMenuItem(causesReportItem);
				DisableMenuItem(consequencesReportItem);
				DisableMenuItem(reportSettingsItem);
				
				DisableMenuItem(qualityChecksMenuItem);
				DisableMenuItem(qualityChecksButton);
				DisableMenuItem(qualityChecksSeparator);
				DisableMenuItem(validateButton);
				
				DisableMenuItem(editInPlaceItem);
				DisableMenuItem(deleteItem);
				DisableMenuItem(changeOrderItem);
				DisableMenuItem(lockItem);
				DisableMenuItem(unlockItem);
				DisableMenuItem(moveUpItem);
				DisableMenuItem(moveDownItem);
				DisableMenuItem(duplicateItem);
				DisableMenuItem(renameItem);
				DisableMenuItem(propertiesItem);
				
				DisableMenuItem(matrixReportItem);
				DisableMenuItem(excelImportItem);
				DisableMenuItem(riskRegisterItem);
				DisableMenuItem(registerExportItem);
				DisableMenuItem(objectivesItem);
				DisableMenuItem(validateItem);
				DisableMenuItem(extraReportItem);
				DisableMenuItem(printReportItem);
				
				DisableMenuItem(displayOptionsItem);
				DisableMenuItem(dashboardItem);
				DisableMenuItem(shareItem);
				DisableMenuItem(collaborateItem);
				
				DisableMenuItem(emailItem);
				DisableMenuItem(emailButton);
				DisableMenuItem(sendLinkItem);
				DisableMenuItem(sendFileItem);
			}
			
			// Exactly one of this block and the one above runs, so the local store entries exist
			// only without server edition and the server entries only with it.
			if (FeatureFlags.Options.ServerEdition)
			{
				DisableMenuItem(localStoreItem);
				DisableMenuItem(localStoreButton);
			}

			// ToList takes a snapshot first because DisableMenuItem removes each separator from
			// its owner's Items, which would otherwise change the collections while they are being
			// walked.
			foreach (ToolStripSeparator separator in ControlTools.EnumerateSeparatorsRecursive(mainMenu.Items, false).ToList())
				DisableMenuItem(separator);
		}

		/// <summary>
		/// Makes one tool strip item unusable: clears its shortcut, disables and hides it, detaches
		/// it from its owning strip and drops it from ToolStripRegistry.
		/// </summary>
		static void DisableMenuItem(ToolStripItem toolStripItem)
		{
			// Owner is read first so the same strip is used for both the removal and the
			// unregister call.
			var ownerToolStrip = toolStripItem.Owner;

			// Only ToolStripMenuItem carries ShortcutKeys; buttons and separators skip this step.
			if (toolStripItem is ToolStripMenuItem menuItem)
				menuItem.ShortcutKeys = Keys.None;

			toolStripItem.Enabled = false;

			toolStripItem.Visible = false;

			// An item with no owner is only disabled and hidden; nothing is removed or
			// unregistered.
			if (ownerToolStrip != null)
			{
				// The Contains check avoids removing an item that is already gone from this strip.
				if (ownerToolStrip.Items.Contains(toolStripItem))
					ownerToolStrip.Items.Remove(toolStripItem);
				// Unregister is called even when the item was no longer in the strip's Items.
				ToolStripRegistry.Instance.Unregister(ownerToolStrip, toolStripItem);
			}
		}

		/// <summary>
		/// Disables views and panels for features the license lacks; each flag is checked on its
		/// own, so several may be disabled in one call.
		/// </summary>
		void ResetSubsystems()
		{
			if (!FeatureFlags.Options.EnterpriseFeatures)
			{
				relationshipModelPanel.Disable();
			}
			
			if (!FeatureFlags.Options.IsRuntime)
			{
				diagramView.Disable();
				timelineView.Disable();
				incidentManagerPanel.Disable();
			}
			
			if (!FeatureFlags.Options.MatrixEnabled)
			{
				soobMatrixPanel.Disable();
			}
			
			if (!FeatureFlags.Options.SpreadsheetEnabled)
			{
				spreadSheetPanel.Disable();
			}
			
			if (!FeatureFlags.Options.ScrapBookEnabled)
			{
				scrapBookPanel.Disable();
			}
			
			if (!FeatureFlags.Options.ProfessionalEdition)
			{
				hazardView.Disable();
				diagramOverviewPanel.Disable();
			}
		}
		
		/// <summary>
		/// Pushes the current configuration into singletons: owner form for dialogs, graph
		/// enterprise mode, spell-check options, autosave interval, clipboard mode and display
		/// suggestions, then finishes with SetAndFixTabGroup.
		/// </summary>
		void BindSettings()
		{
			EntityEditor2.Instance.OwnerForm = this;
			CredentialsDialog.OwnerForm = this;
			GraphPanel.Instance.EnterpriseFeatures = FeatureFlags.Options.EnterpriseFeatures;
			SpellingSettingsHost.Instance.Spelling.IgnoreWordsStartingWithDigits = Config.Inst.SpellingIgnoreWordsStartingWithDigits;
			SpellingSettingsHost.Instance.Spelling.IgnoreWordsContainingDigits = Config.Inst.SpellingIgnoreWordsContainingDigits;
			SpellingSettingsHost.Instance.Spelling.IgnoreAllCapsWords = Config.Inst.SpellingIgnoreAllCapsWords;
			SpellingSettingsHost.Instance.Spelling.IgnoreHtml = Config.Inst.SpellingIgnoreHtml;
			SpellingSettingsHost.Instance.Spelling.MaxSuggestions = Config.Inst.SpellingMaxSuggestions;
			AutoSaveHost.Instance.Interval = Config.Inst.AutoSaveInterval;
			// The IPC clipboard is used only when the user setting and the feature flag are both
			// true; otherwise EntityClipboard is not changed here.
			if(Config.Inst.UseIpcClipboard && FeatureFlags.Options.IpcClipboardAvailable) EntityClipboard.Inst.UseIpcClipboard(this);

			DisplayOptionsAutoAdapter.Inst.Enabled = Config.Inst.ShowDisplayUpdateSuggestions;

			SetAndFixTabGroup();
		}

		/// <summary>
		/// Every entity view gets the same entityContextMenu instance, so changes made to that menu
		/// show in all of them; GraphPanel receives it through SetEntityContextMenu rather than a
		/// property.
		/// </summary>
		void AssignContextMenus()
		{
			AppCore.Instance.EntityContextMenuStrip = entityContextMenu;
			EntityTreePanel.Instance.EntityContextMenuStrip = entityContextMenu;
			BowTieDiagramView.Instance.EntityContextMenuStrip = entityContextMenu;
			IncidentDiagramEvents.Instance.EntityContextMenuStrip = entityContextMenu;
			TimelineDiagramControl.Instance.EntityContextMenuStrip = entityContextMenu;
			TreePanel.Instance.EntityContextMenuStrip = entityContextMenu;
			TablePanel.Instance.EntityContextMenuStrip = entityContextMenu;
			GraphPanel.Instance.SetEntityContextMenu(entityContextMenu);
		}
		#endregion
		#endregion
	}
}
