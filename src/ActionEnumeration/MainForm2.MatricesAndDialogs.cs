/*
 * Handles menu commands on the main form that turn the current selection or questionnaire
 * fill-outs into reports, list back links, add diagram filters and open editing dialogs. Most
 * handlers share one pattern: record an analytics event, read the selection through
 * GetSelectionState, then act on the case file held in the global configuration. Risk matrix
 * editing funnels all eight matrix menu items into EditRiskMatrix, which edits the live matrix,
 * puts it back if cancelled, or records the change as one undoable command. HasRiskAssessments and
 * HasRiskAssessmentValues decide whether to warn before a matrix is edited.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Linq;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP;

namespace ActionEnumeration
{
    public sealed partial class MainForm2 : Form
    {
		/// <summary>
		/// Builds a report from the fill-outs in the request. Nothing happens if no case file is
		/// open, the request has no objects, or the first object is not a FillOut. Every later
		/// object is then cast to FillOut, so a mixed array throws InvalidCastException. ReportType
		/// 1 builds the results report, 2 builds the follow-up report, and any other value, such as
		/// 0 or 7, builds the docx report.
		/// </summary>
		private void ShowFillOutReport( object sender, ConnectionManager.ReportRequest request )
		{
			if (Tordaza.BowTieXP.Config.Inst.CurrentFile == null)
				return;
				
			// GetFileNameWithoutExtension returns null when the file name is null, so the title
			// can be null for a file that was never saved.
			var caseFileTitle = Path.GetFileNameWithoutExtension(Tordaza.BowTieXP.Config.Inst.CurrentFileName);
			
			if (( request.Objects != null ) && ( request.Objects.Length != 0 )) {
				var firstFillOut = (request.Objects[ 0 ] as Tordaza.BowTieXP.Data.FillOut);
				// The cast to object forces a plain reference check, so any == operator defined on
				// FillOut is bypassed.
				if ((object)firstFillOut != null) {
				
					if (request.ReportType == 1) {
						
						// all fillouts together.
						QuestionnaireResultsReport resultsReport = new QuestionnaireResultsReport(Tordaza.BowTieXP.Config.Inst.CurrentFile);
						resultsReport.SelectedFillOuts = request.Objects.Cast<Tordaza.BowTieXP.Data.FillOut>().ToList();
						resultsReport.CaseFileTitle = caseFileTitle;
						resultsReport.GenerateReport();
						
					}
					else if (request.ReportType == 2) {
						
						// all fillouts together.
						QuestionnaireFollowUpReport followUpReport = new QuestionnaireFollowUpReport(Tordaza.BowTieXP.Config.Inst.CurrentFile);
						followUpReport.FillOuts = request.Objects.Cast<Tordaza.BowTieXP.Data.FillOut>().ToList();
						followUpReport.CaseFileTitle = caseFileTitle;
						followUpReport.GenerateReport();
												
					} else {
						
						CaseFileDocxReport2 docxReport = new CaseFileDocxReport2(Tordaza.BowTieXP.Config.Inst.CurrentFile);
						docxReport.SelectedFillOuts = request.Objects.Cast<Tordaza.BowTieXP.Data.FillOut>().ToList();
						docxReport.CaseFileTitle = caseFileTitle;						
						docxReport.GenerateReport();
						
					}
					
				}
			}
			
		}
		
		private void GenerateSelectedReport( object sender, System.EventArgs e )
		{
		
			// The first argument is the same for every handler in this file; the second differs
			// for each handler.
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425),StringTable.GetResourceString(19978));			
		
			Tordaza.BowTieXP.Data.UI.EntitySelectionContext selectionContext;
			MainForm2.SelectionKind selectionKind;
			// The selection kind is returned as well but is not read here.
			GetSelectionState(out selectionKind, out selectionContext);

			// By default the report covers exactly the selected entities, in selection order.
			var entities = selectionContext.SelectedEntities.Select(selected => selected.Entity).ToArray();
			
            #region Handle Bow Tie Control
            // The group-member prompt is offered only for a single selected barrier control whose
            // group has more than one member, and only when the feature flag is on.
            if (selectionContext.IsSingleSelection)
            {
                if (FeatureFlags.Options.GroupMemberReports)
                {
                    var bowTieControl = (selectionContext.SelectedEntity.Entity as Tordaza.BowTieXP.Data.BowTieControl);
                    if (bowTieControl != null)
                    {
                        Tordaza.BowTieXP.Data.Entity[] groupMembers = bowTieControl.GetGroupMembers();
                        if (groupMembers.Length > 1)
                        {
                            using (GroupMembersDialog groupMembersDialog = new GroupMembersDialog())
                            {
                                groupMembersDialog.SetControl(bowTieControl);

                                DialogResult dialogResult = groupMembersDialog.ShowDialog(this);
                                // Cancelling the group dialog cancels the whole report, not just
                                // the widening to group members.
                                if (dialogResult != DialogResult.OK) return;
                                // When accepted, the report covers the whole group instead of the
                                // single selection.
                                if (groupMembersDialog.IncludeGroupMembers) entities = groupMembers;
                            }
                        }
                    }
                }
            } 
            #endregion

            var previousCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			// An unsaved file falls back to the localized "untitled" title, unlike the fill-out
			// reports above.
			var title = (Tordaza.BowTieXP.Config.Inst.CurrentFileName == null) ? ReportListViewIds.FormMain_Untitled : Path.GetFileNameWithoutExtension(Tordaza.BowTieXP.Config.Inst.CurrentFileName);
			// The resolver is built with this form and is disposed as soon as the report call
			// returns.
			using (Tordaza.BowTieXP.Reporting.LinkResolverContainer linkResolver = new Tordaza.BowTieXP.Reporting.LinkResolverContainer(this))
			{			
				BowTieReportSectionBase.CreateAndShowReport( Tordaza.BowTieXP.Config.Inst.CurrentFile, title, entities, linkResolver );
			}

			// The cursor saved before the wait cursor is put back here.
			Cursor.Current = previousCursor;
			
		}

		/// <summary>
		/// Lists the back links already stored on a single selected entity and brings the details
		/// panel forward. With no selection or several selected entities it does nothing.
		/// </summary>
		private void UpdateSelectedBackLinks( object sender, System.EventArgs e )
		{
		
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425),StringTable.GetResourceString(20009));			
		
			Tordaza.BowTieXP.Data.UI.EntitySelectionContext selectionContext;
			MainForm2.SelectionKind selectionKind;
			GetSelectionState(out selectionKind, out selectionContext);

			if (selectionContext.IsSingleSelection)
			{
				EntityTreePanel.Instance.ShowBackLinks(selectionContext.SelectedEntity.Entity.PropertyBackLinks, selectionContext.SelectedEntity.Entity.BackLinks);
				detailsPanel.ShowPanel( false );
				detailsPanel.ActivatePanel();
			}
			
		}
		
		private void OnFindBackLinksClick( object sender, System.EventArgs e )
		{
		
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425),StringTable.GetResourceString(20028));			
		
			FindBackLinks();
				
		}
		
		/// <summary>
		/// Searches the case file for items that point at nothing for the selected entity's
		/// collection type. It acts only for the First selection kind with a selected entity.
		/// </summary>
		private void FindBackLinks()
		{
			Tordaza.BowTieXP.Data.UI.EntitySelectionContext selectionContext;
			MainForm2.SelectionKind selectionKind;
			GetSelectionState(out selectionKind, out selectionContext);

			if (selectionKind != MainForm2.SelectionKind.First) {
			}
			else {			
			
				if (selectionContext.SelectedEntity == null) return;

				Tordaza.BowTieXP.Data.PropertyBackLink[] propertyBackLinks = null;
				Tordaza.BowTieXP.Data.BackLink[] backLinks = null;

				Cursor previousCursor = System.Windows.Forms.Cursor.Current;
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
				
				// This cap is passed only on the search path; the stored-links path in
				// UpdateSelectedBackLinks passes no limit.
				int maxResults = 1000;
							
				// Two independent searches follow, keyed on the item type of the collection
				// holding the selection. A type with a null placeholder finds properties still set
				// to that placeholder. A linkable type finds items with no link assigned. Either,
				// both or neither result may be filled.
				if ( Tordaza.BowTieXP.Data.BowTieCaseFile.HasNullValue( selectionContext.SelectedEntity.EntityCollection.ItemType) )
				{
					Tordaza.BowTieXP.Data.Entity nullValue = Tordaza.BowTieXP.Config.Inst.CurrentFile.GetNullValueForType(selectionContext.SelectedEntity.EntityCollection.ItemType);
					propertyBackLinks = Tordaza.BowTieXP.Config.Inst.CurrentFile.FindNoValueAssignedBackLinks(nullValue);
				}

				if (Tordaza.BowTieXP.Data.BowTieCaseFile.IsLinkable(selectionContext.SelectedEntity.EntityCollection.ItemType))
				{
					Type itemType = selectionContext.SelectedEntity.EntityCollection.ItemType;
					backLinks = Tordaza.BowTieXP.Config.Inst.CurrentFile.FindNoLinksAssignedBackLinks(itemType);
				}
				
				// If neither search applied, both arrays stay null, so nothing is shown and the
				// panel is not activated.
				if (propertyBackLinks != null || backLinks != null)
				{
					EntityTreePanel.Instance.ShowBackLinks(propertyBackLinks, backLinks, maxResults);
				}

				if (propertyBackLinks != null || backLinks != null)
				{
					detailsPanel.ShowPanel( false );
					detailsPanel.ActivatePanel();
				}

				this.Cursor = Cursors.Default;

			}

		}
		
		/// <summary>
		/// Adds an "equals" criterion for the single selected entity to the advanced diagram
		/// filter. It acts only for the First or Second selection kind with a non-null context.
		/// </summary>
		private void AddFilterForSelectedEntity( object sender, System.EventArgs e )
		{
		
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425),StringTable.GetResourceString(20065));			
		
			Tordaza.BowTieXP.Data.UI.EntitySelectionContext selectionContext;
			MainForm2.SelectionKind selectionKind;
			GetSelectionState(out selectionKind, out selectionContext);

			if ( (selectionKind == MainForm2.SelectionKind.First || selectionKind == MainForm2.SelectionKind.Second) && selectionContext != null ) {
			
	            if (selectionContext.IsSingleSelection)
	            {	            	
	            	Tordaza.BowTieXP.Data.Entity entity = selectionContext.SelectedEntity.Entity;
	            	// A container is swapped for the null placeholder of the item type it holds,
	            	// so the criterion is built from that placeholder's type and text.
	            	if (entity is Tordaza.BowTieXP.Data.ContainerEntity) {
		            	var container = (Tordaza.BowTieXP.Data.ContainerEntity)entity;
		            	entity = container.ContainedItemTypeLookupNullValue;
	            	}
	            	
	            	// The advanced filter already active is reused; one is created only when none
	            	// exists, so repeated calls add criteria to the same filter.
	            	var filter = FilterRegistry.Instance.CurrentFilter.Get<AdvancedDiagramFilter>();
	            	if (filter == null) filter = BowTieDiagramView.Instance.CreateAdvancedFilter();
	            	
	            	// The criterion matches on the entity's runtime type and its display text,
	            	// with an empty property name.
	            	Tordaza.BowTieXP.Data.AdvFilterCriterium criterium = new Tordaza.BowTieXP.Data.AdvFilterCriterium() {EntityType = entity.GetType(), Operator = Tordaza.BowTieXP.Data.AdvFilterCriterium.OperatorType.Equals, Value = entity.Text, Property = ""};
	            	
	        				filter.AddCriterium(criterium);
	            }
			
			}

		}

		/// <summary>
		/// Reports whether any consequence in any hazard of any group carries a risk assessment. It
		/// stops at the first hit and returns false when no case file is open.
		/// </summary>
		private bool HasRiskAssessments()
		{
			if (Tordaza.BowTieXP.Config.Inst.CurrentFile != null)
			{
				foreach (Tordaza.BowTieXP.Data.BowTieGroup group in Tordaza.BowTieXP.Config.Inst.CurrentFile.BowTieGroupContainer.BowTieGroups)
				{
					foreach (Tordaza.BowTieXP.Data.Hazard hazard in group.Hazards)
					{
						foreach (Tordaza.BowTieXP.Data.Consequence consequence in hazard.Consequences)
						{
							if (HasRiskAssessmentValues(consequence))
								return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Checks the eight current and eight residual assessment fields and returns true at the
		/// first one not equal to "". A null field also compares unequal to "" and so counts.
		/// </summary>
		private bool HasRiskAssessmentValues(Tordaza.BowTieXP.Data.Consequence consequence)
		{
			if (consequence.RiskAssessment1 != "")
				return true;
			if (consequence.RiskAssessment2 != "")
				return true;
			if (consequence.RiskAssessment3 != "")
				return true;
			if (consequence.RiskAssessment4 != "")
				return true;
			if (consequence.RiskAssessment5 != "")
				return true;
			if (consequence.RiskAssessment6 != "")
				return true;
			if (consequence.RiskAssessment7 != "")
				return true;
			if (consequence.RiskAssessment8 != "")
				return true;
				
			if (consequence.ResidualRiskAssessment1 != "")
				return true;
			if (consequence.ResidualRiskAssessment2 != "")
				return true;
			if (consequence.ResidualRiskAssessment3 != "")
				return true;
			if (consequence.ResidualRiskAssessment4 != "")
				return true;
			if (consequence.ResidualRiskAssessment5 != "")
				return true;
			if (consequence.ResidualRiskAssessment6 != "")
				return true;
			if (consequence.ResidualRiskAssessment7 != "")
				return true;
			if (consequence.ResidualRiskAssessment8 != "")
				return true;

			return false;
		}

		/// <summary>
		/// Opens the matrix dialog on the live matrix object, so edits change it in place. The
		/// clone taken first is what restores it or serves as the undo state.
		/// </summary>
		private void EditRiskMatrix( Tordaza.BowTieXP.Data.RiskMatrixData matrix)
		{
			Tordaza.BowTieXP.Data.RiskMatrixData backup = matrix.Clone();

			using (RiskMatrixForm matrixForm = new RiskMatrixForm())
			{
				matrixForm.CurrentCaseFile = Tordaza.BowTieXP.Config.Inst.CurrentFile;

				matrixForm.CurrentMatrix = matrix;
				matrixForm.IsEditable = true;
				matrixForm.CustomColors = Tordaza.BowTieXP.Config.Inst.CurrentFile.CustomColors;

				// Starts as Yes so the dialog opens without a prompt when no assessments exist
				// yet.
				DialogResult answer = DialogResult.Yes;

				if (this.HasRiskAssessments())
				{
                    string message = ReportListViewIds.FormMain_NoteMakingChangesToTheCurrentRiskAssessmentMatricesMayInvalidateAssessmentsAlreadyMade;
                    answer = MessageBox.Show(this, message, ReportListViewIds.FormMain_Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				}

				if (answer == DialogResult.Yes)
				{
					DialogResult result = matrixForm.ShowDialog(this);

					if (result == DialogResult.OK)
					{
						// An OK with no real difference records nothing, which keeps the undo
						// history free of empty entries.
						if (matrix.IsDifferent(backup))
						{

                            // The command gets the backup as the state before and a separate clone
                            // as the state after. The change notice is raised inside the same
                            // transaction, so the edit undoes as one step.
                            Tordaza.BowTieXP.CommandManager.Inst.BeginTransaction(ReportListViewIds.FormMain_EditRiskMatrix);
							Tordaza.BowTieXP.CommandManager.Inst.AddCommand(new Tordaza.BowTieXP.EditMatrixCommand(matrix, backup, matrix.Clone()));
							matrix.OnMatrixChanged();
							Tordaza.BowTieXP.CommandManager.Inst.EndTransaction();

						}
					}
					else
					{
						// On cancel the in-place edits are rolled back from the backup taken
						// before the dialog opened.
						matrix.RestoreData(backup);
					}

					// Colors chosen in the dialog are kept whether the matrix edit was accepted or
					// cancelled.
					Tordaza.BowTieXP.Config.Inst.CurrentFile.CustomColors = matrixForm.CustomColors;
				}
			}
		}
		
		/// <summary>
		/// Each of the eight matrix handlers passes its own slot, RiskMatrix1 to RiskMatrix8 of the
		/// current file, to the shared editor, so they differ only in that slot and the analytics
		/// event.
		/// </summary>
		private void RiskMatrix1Click( object sender, System.EventArgs e )
		{
		
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425),StringTable.GetResourceString(20102));			
		
			Tordaza.BowTieXP.Data.RiskMatrixData matrix = Tordaza.BowTieXP.Config.Inst.CurrentFile.RiskMatrix1;
			EditRiskMatrix(matrix);
		}

		private void RiskMatrix2Click( object sender, System.EventArgs e )
		{
		
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425),StringTable.GetResourceString(20133));			
		
			Tordaza.BowTieXP.Data.RiskMatrixData matrix = Tordaza.BowTieXP.Config.Inst.CurrentFile.RiskMatrix2;
			EditRiskMatrix(matrix);
		}

		private void RiskMatrix3Click( object sender, System.EventArgs e )
		{
		
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425),StringTable.GetResourceString(20164));			
		
			Tordaza.BowTieXP.Data.RiskMatrixData matrix = Tordaza.BowTieXP.Config.Inst.CurrentFile.RiskMatrix3;
			EditRiskMatrix(matrix);
		}

		private void RiskMatrix4Click( object sender, System.EventArgs e )
		{
		
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425),StringTable.GetResourceString(20195));			
		
			Tordaza.BowTieXP.Data.RiskMatrixData matrix = Tordaza.BowTieXP.Config.Inst.CurrentFile.RiskMatrix4;
			EditRiskMatrix(matrix);
		}

		private void RiskMatrix5Click( object sender, System.EventArgs e )
		{
		
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425),StringTable.GetResourceString(20226));			
		
			Tordaza.BowTieXP.Data.RiskMatrixData matrix = Tordaza.BowTieXP.Config.Inst.CurrentFile.RiskMatrix5;
			EditRiskMatrix(matrix);
		}

		private void RiskMatrix6Click( object sender, System.EventArgs e )
		{
		
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425),StringTable.GetResourceString(20257));			
		
			Tordaza.BowTieXP.Data.RiskMatrixData matrix = Tordaza.BowTieXP.Config.Inst.CurrentFile.RiskMatrix6;
			EditRiskMatrix(matrix);
		}

		private void RiskMatrix7Click( object sender, System.EventArgs e )
		{
		
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425),StringTable.GetResourceString(20288));			
		
			Tordaza.BowTieXP.Data.RiskMatrixData matrix = Tordaza.BowTieXP.Config.Inst.CurrentFile.RiskMatrix7;
			EditRiskMatrix(matrix);
		}

		private void RiskMatrix8Click( object sender, System.EventArgs e )
		{
		
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425),StringTable.GetResourceString(20319));			
		
			Tordaza.BowTieXP.Data.RiskMatrixData matrix = Tordaza.BowTieXP.Config.Inst.CurrentFile.RiskMatrix8;
			EditRiskMatrix(matrix);
		}

		/// <summary>
		/// Despite its name, this handler opens the terms editing form as a modal dialog.
		/// </summary>
		private void ShowAboutDialog( object sender, System.EventArgs e )
		{
		
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425),StringTable.GetResourceString(20350));			
		
            using (EditTermsForm termsForm = new EditTermsForm())
			{
				termsForm.ShowDialog(this);
			}
		}
		
		/// <summary>
		/// Opens the null value editor modally; any changes are left to the form itself.
		/// </summary>
		private void ShowSettingsDialog2( object sender, System.EventArgs e )
		{
		
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425),StringTable.GetResourceString(20399));			
		
			using (NullValueEditForm nullValueForm = new NullValueEditForm())
			{
				nullValueForm.ShowDialog(this);
			}
		}
		
		/// <summary>
		/// The notes panel is refreshed after the color dialog closes, whatever the dialog result,
		/// so it picks up any reassigned colors.
		/// </summary>
		private void ShowDialogAndRefresh( object sender, System.EventArgs e )
		{
		
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425),StringTable.GetResourceString(20450));			
		
            using (ColorAssignmentForm colorForm = new ColorAssignmentForm())
			{
				colorForm.ShowDialog(this);
				NotesPanel.Instance.Refresh();
			}
		}
		
		private void ShowReportSettings( object sender, System.EventArgs e )
		{
		
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425),StringTable.GetResourceString(20489));			
		
			// The profile editor starts on the profile currently selected in the case file tree
			// panel.
			using (EditTreeViewFilterProfilesForm profilesForm = new EditTreeViewFilterProfilesForm(Tordaza.BowTieXP.Config.Inst.CurrentFile))
			{
				profilesForm.SelectedProfile = CaseFileTreePanel.Instance.SelectedProfile;
				profilesForm.ShowDialog(this);
			}
		}
		
		private void ShowToolTipsDialog( object sender, System.EventArgs e )
		{
		
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425),StringTable.GetResourceString(20542));			
		
			// The tooltip editor receives the tree panel's current tooltip-enabled state along
			// with the case file.
			using (ToolTipEditorForm toolTipForm = new ToolTipEditorForm(Tordaza.BowTieXP.Config.Inst.CurrentFile, CaseFileTreePanel.Instance.ToolTipsEnabled))
			{
				DialogResult result = toolTipForm.ShowDialog(this);
			}
			
		}
		
    }
}
