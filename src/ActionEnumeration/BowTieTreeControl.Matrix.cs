/*
 * Partial part of the tree control that binds it to a SoobMatrix and builds the group rows shown
 * in the column list view. Setting Matrix tears down state tied to the old matrix, swaps in the
 * new one, rebuilds the filter combo, category menu and tree, and then raises MatrixValueChanged.
 * ResetTree creates the root row and the group rows. UpdateOperationsGroup, UpdateBowTieGroup and
 * UpdateOrfGroup attach or detach those group rows according to the flags in MatrixMode.
 * RemoveItems keeps the entityItems dictionary in step with the rows that leave the list.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;
namespace ActionEnumeration
{
   public sealed partial class BowTieTreeControl: UserControl, IBowTieDockableControl, IEntitySelector
   {
      #region Members
      
		public bool IsOpen
		{
			get
			{
				return isOpen;
			}
			set
			{
				// Only a change from closed to open clears suppressSelection; setting the same
				// value again does nothing.
				if ( value != isOpen )
				{
					isOpen = value;
	
					if ( isOpen )
					{
						if ( suppressSelection )
							suppressSelection = false;
					}
				}
			}
		}
		
		EntitySelectionContext CreateSelectionContext( Entity entity )
		{
			// A null entity gives an empty context rather than null.
			if ( entity == null ) return new EntitySelectionContext();
			                      
			EntitySelectionContext esc = new EntitySelectionContext();

			esc.Add( entity );
			
			return esc;
		}
		
		void OnEntitySelected( Entity entity )
		{
			// The selection context is replaced only while someone listens, but the labels are
			// refreshed in every case.
			if ( selectionChangedHandler != null )
			{
				selectionContext = CreateSelectionContext( entity );
				selectionChangedHandler( this, new EventArgs() );
			}
			
			RefreshLabels();
		}
		
		void UpdateGoToButtonState()
		{
			// Disabled first, so an empty selection or a non-entity row leaves the button off.
			goToDefinitionButton.Enabled = false;
			
			if ( columnListView.SelectedItems.Count > 0 )
			{
				ClvItem item = columnListView.SelectedItems[ 0 ];
				// IsSubclassOf is false for the exact Entity type, so only rows tagged with a
				// derived entity type enable the button.
				goToDefinitionButton.Enabled = item.Tag != null && item.Tag.GetType().IsSubclassOf( typeof(Entity) );
			}
		}
		
		public event RequestGoToDefinitionEventHandler RequestGoToDefinition;
		
		public void RaiseGoToDefinition( Entity entity )
		{
			if ( RequestGoToDefinition != null )
			{
				RequestGoToDefinitionEventArgs args = new RequestGoToDefinitionEventArgs( entity );
				RequestGoToDefinition( this, args );
			}
		}
		
		public event MatrixChangedHandler MatrixValueChanged;
		
      void OnMatrixValueChanged( SoobMatrix newMatrix )
		{
			if ( MatrixValueChanged != null )
			{
				MatrixChangedEventArgs args = new MatrixChangedEventArgs();
				args.Matrix = newMatrix;
				
				MatrixValueChanged( this, args );
			}

			// The tool strips are enabled only while a matrix is set; the event is raised even
			// when the new matrix is null.
			topToolStrip.Enabled         = newMatrix != null;
			categoryToolStrip.Enabled    = newMatrix != null;
			matrixToolStrip.Enabled      = newMatrix != null;
			mainToolStrip.Enabled        = newMatrix != null;
      }
      
      public SoobMatrix Matrix
      {
			get
			{
				return matrix;
			}
			set
			{
				// Every state reset below also runs when the same matrix is assigned again; only
				// the filter reset depends on a real change.
				rightClickedItem          = null;
			   goToDefinitionButton.Enabled = false;
			   
			   if ( value != matrix )
			   {
			      ResetFilter();
			   }
			   
				helpToolTip.SetToolTip( iconBox, "" );
				
				categoryLabel.Text = "";
				columnLabel.Text   = "";
				
				// Events are detached and column widths saved against the old matrix before the
				// field is overwritten.
				if ( matrix != null )
				{
					DetachEvents();
					SaveColumnWidths();
				}

				matrixDepth = 0;

				// The editor control is unhooked from the sub-item being edited so it does not
				// stay bound to a row of the old tree.
				if ( editingSubItem != null ) editingSubItem.ItemControl = null;
				editingSubItem = null;
				contextItem = null;

				columnListView.SelectedItems.Clear();
				
				activeFilter = null;
				
				matrix = value;

				if ( matrix != null )
				{
				   string name = matrix.OwningBowTieCaseFile.GetTypeDescription( typeof(SoobCategory) );
				   
					collapseButton.ToolTipText = String.Format( LocalizedStrings.SoobMatrixValuesEditor_AddRemoveOrReplace0PropertyValues, name );
				   
				   AttachEvents();
				}
				
				// The layout is rebuilt only after AttachEvents, and listeners are told last, once
				// the tree reflects the new matrix.
				RefreshLayout();
				AutoSizeOperationColumns();
			
			   OnMatrixValueChanged( matrix );
			}
		}
		
		void RefreshLayout()
		{
			RefreshValueComboBox();
			RebuildCategoryMenu();
			// ResetTree runs before RebuildTree2, so the rebuild starts from an emptied list and a
			// fresh entityItems dictionary.
			ResetTree();
			RebuildTree2();
		}
		
		void InitializeListView()
		{
			columnListView = new ClvListView();
			
			columnListView.Dock                       = DockStyle.Fill;
			columnListView.Location                   = new Point(0, 0);
			columnListView.Name                       = StringTable.GetResourceString(185050);
			columnListView.Size                       = new Size(368, 288);
			columnListView.TabIndex                   = 0;
			columnListView.UseRecursiveSortForColumnClicks = false;
			
			columnListView.MouseDown += new MouseEventHandler( HandleListMouseDown );
			
			this.Controls.Add( columnListView );
		}
		
      void SubscribeFilterEvents()
      {
         threatComboBox.ComboBox.SelectedIndexChanged += new System.EventHandler   ( HandleRefreshRequest );
			categoryComboBox.ComboBox.KeyDown            += new System.Windows.Forms.KeyEventHandler( HandleFilterKeyDown );
      }
      
      void UnsubscribeFilterEvents()
      {
         threatComboBox.ComboBox.SelectedIndexChanged -= new System.EventHandler   ( HandleRefreshRequest );
			categoryComboBox.ComboBox.KeyDown            -= new System.Windows.Forms.KeyEventHandler( HandleFilterKeyDown );
      }
		
		void RebuildFilterOptions()
		{
			// Handlers are removed while the combo is cleared and reselected, so those
			// programmatic changes do not fire HandleRefreshRequest. A newly created delegate
			// removes the earlier one because delegates compare equal on target and method.
			UnsubscribeFilterEvents();

			Entity initialFilter = null;

         // The previous operation filter is kept only if it belongs to the current matrix.
         if (    (activeFilter != null)
              && (activeFilter.Matrix == Matrix) )
            if (    activeFilter.Operation != null ) initialFilter = activeFilter.Operation;

			activeFilter = null;
			pendingEntities.Clear();
			threatComboBox.Items.Clear();
			// Index 0 is the no-filter entry, so combo index i+1 corresponds to
			// pendingEntities[i].
			threatComboBox.Items.Add( LocalizedStrings.SoobMatrixValuesEditor_NoFilter );
			threatComboBox.ComboBox.SelectedIndex = 0;
			
			if ( matrix != null )
			{
				Operation[] custOperations = operationIndices.Keys.ToArray();
				
				// Items follow the order of GetAllOperations, restricted to operations that are
				// keys of operationIndices.
				foreach( Operation j in GetAllOperations() )
				{
				   if ( custOperations.Contains( j ) )
					{
						threatComboBox.Items.Add( String.Format( StringTable.GetResourceString(184588), j.GetAbbreviatedTypeDescription(), j.Text ) );

						pendingEntities.Add( j );
					}
				}
			}
			
			if ( initialFilter != null )
			{
				int index = pendingEntities.IndexOf( initialFilter );
				
				if ( index >= 0 )
				{
					// For example, if the earlier operation is at pendingEntities index 2, combo
					// index 3 is selected. If it is no longer listed, the no-filter entry stays
					// selected.
					threatComboBox.ComboBox.SelectedIndex = index + 1;
				}
			}
			
			ApplyFilterText();
			
			SubscribeFilterEvents();
		}
		
		void ResetTree()
		{
			columnListView.SelectedItems.Clear();
			columnListView.Items.Clear();
			columnListView.Columns.Clear();
			columnListView.Refresh();
			
			// The lookup and entity lists are recreated even with no matrix, so they never hold
			// entries from an earlier matrix.
			entityItems = new Dictionary<Entity, ClvItem>();
			
			threats        = new EntityList<Threat>();
			consequences   = new EntityList<Consequence>();
			involvedHazards = new EntityList<Hazard>();
			hazards        = new EntityList<Hazard>();
			
			if ( matrix == null ) return;
			
			columnListView.FullItemSelect          = false;
			columnListView.GridLineColor           = SystemColors.ControlDark;
			columnListView.GridLines               = Tordaza.Windows.Forms.GridLines.Both;

			columnListView.ShowPlusMinus           = true;
			columnListView.AllowMultiColumnSort    = false;
			columnListView.AllowMultiSelect        = false;
			columnListView.AllowColumnReorder      = false;

			// Column width is 300 pixels at 96 DPI, scaled to the current DPI.
			ClvColumnHeader mainCch = columnListView.Columns.Add(StringTable.GetResourceString(3451), this.From96Dpi(300), ContentAlignment.MiddleLeft);

			columnListView.NonReorderableColumnsFromLeft = 1;			

			// Group rows use an 8.25 pt bold font, scaled to the current DPI.
			float fontSizeOf9 = this.From96Dpi(8.25f);

			hoverItem = new ClvItem( matrix.Name );
			ApplyRowColors( hoverItem, Color.RoyalBlue, SystemColors.Info );
			hoverItem.Font = new Font( hoverItem.Font.FontFamily, fontSizeOf9, FontStyle.Bold );
			columnListView.Items.Add( hoverItem );
			
			hoverItem.Expanded = true;
			
			dragItem = new ClvItem(StringTable.GetResourceString(3451));
			dragItem.Expanded = true;
			ApplyRowColors( dragItem, Color.RoyalBlue, SystemColors.Info );
			dragItem.Font = new Font( dragItem.Font.FontFamily, fontSizeOf9, FontStyle.Bold );
			// dragItem and anchorItem start under the root row. dropTargetItem is created here but
			// attached only by UpdateOrfGroup.
			hoverItem.Items.Add( dragItem );
			
			anchorItem = new ClvItem(StringTable.GetResourceString(3451));
			anchorItem.Expanded = true;
			ApplyRowColors( anchorItem, Color.RoyalBlue, SystemColors.Info );
			anchorItem.Font = new Font( anchorItem.Font.FontFamily, fontSizeOf9, FontStyle.Bold );
			hoverItem.Items.Add( anchorItem );

			dropTargetItem = new ClvItem(StringTable.GetResourceString(3451));
			dropTargetItem.Expanded = true;
			ApplyRowColors( dropTargetItem, Color.RoyalBlue, SystemColors.Info );
			dropTargetItem.Font = new Font( dropTargetItem.Font.FontFamily, fontSizeOf9, FontStyle.Bold );
		}
		
		void UpdateOperationsGroup()
		{
			if ( dragItem == null )
				return;
				
			if ( matrix == null )
			{
			}
			else
			{
				if ( hoverItem == null )  return;

				// MatrixMode is tested as a flag set, so several groups can be shown at the same
				// time.
				if( ( matrix.MatrixMode & SoobMatrix.MatrixModeEnum.OpsVsOperations ) == SoobMatrix.MatrixModeEnum.OpsVsOperations )
				{
					// A ListView of null means the row is detached, so it is inserted first under
					// the root.
					if ( dragItem.ListView == null )  hoverItem.Items.Insert( 0, dragItem );

					String text = StringTable.GetResourceString(450545);

					if (    ( matrix                            != null )
					     && ( matrix.OwningBowTieCaseFile      != null )
					     && ( dragItem                          != null ) )
					{
						// The plural description from the case file replaces the resource text
						// when it is available.
						TypeDescription type = matrix.OwningBowTieCaseFile.GetTypeDescriptionObject(typeof(Operation));
						
						text = type.ActivePluralDescription;
					}
					

					dragItem.Text               = text;
					dragItem.SubItems[ 0 ].ForeColor = Color.RoyalBlue;
					EnsureSubItems( dragItem );
				}
				else
				{
					if ( dragItem.ListView != null )
					{
						// Children are copied first because RemoveItems removes each one from
						// dragItem.Items, which would change the collection while it is
						// enumerated.
						ArrayList al = new ArrayList();
						
						foreach( ClvItem lvii in dragItem.Items ) al.Add( lvii );
						
						RemoveItems((ClvItem[])( al.ToArray(typeof(ClvItem)) ));
						
						dragItem.ParentItem.Items.Remove( dragItem );
					}
				}
			}
		}
		
		void UpdateRootItemText()
		{
			// Assumes both matrix and hoverItem are set.
			hoverItem.Text = matrix.Text;
         EnsureSubItems( hoverItem );			
		}
		
		void UpdateBowTieGroup()
		{
			if ( anchorItem == null ) return;
				
			if ( matrix == null )
			{
			}
			else
			{
				if ( hoverItem == null ) return;

				if( ( matrix.MatrixMode & SoobMatrix.MatrixModeEnum.OpsVsBowTie ) == SoobMatrix.MatrixModeEnum.OpsVsBowTie )
				{
					if ( anchorItem.ListView == null ) 
					{
						int ct = hoverItem.Items.Count;
						
						// Insert at 1 places the row after the first child. For example, with
						// dragItem at index 0 the row lands second; with no children it is added.
						if ( ct == 0) hoverItem.Items.Add( anchorItem );
						else hoverItem.Items.Insert( 1, anchorItem );
					}

					string text = matrix.OwningBowTieCaseFile.ToTerm(LocalizedStrings.SoobMatrixValuesEditor_ControlsUnderReducedEffectiveness);
					
					anchorItem.Text               = text;
					anchorItem.SubItems[ 0 ].ForeColor = Color.RoyalBlue;
					EnsureSubItems( anchorItem );
				}
				else
				{
					if ( anchorItem.ListView != null )
					{
						ArrayList al = new ArrayList();
						
						foreach( ClvItem lvii in anchorItem.Items ) al.Add( lvii );
						
						RemoveItems((ClvItem[])( al.ToArray(typeof(ClvItem)) ));
						
						anchorItem.ParentItem.Items.Remove( anchorItem );
					}
				}
			}
		}
		
		void UpdateOrfGroup()
		{
			if ( dropTargetItem == null )
				return;
				
			if ( matrix == null )
			{
			}
			else
			{
				if ( hoverItem == null )  return;

				if( ( matrix.MatrixMode & SoobMatrix.MatrixModeEnum.OpsVsORF ) == SoobMatrix.MatrixModeEnum.OpsVsORF )
				{
					if ( dropTargetItem.ListView == null )
					{
						int ct = hoverItem.Items.Count;
						
						if ( ct == 0) hoverItem.Items.Add( dropTargetItem );
						else hoverItem.Items.Insert( ct, dropTargetItem );
					}
					
					String text = StringTable.GetResourceString(3451);
					
					if (    ( matrix                            != null )
					     && ( matrix.OwningBowTieCaseFile      != null )
					     && ( dropTargetItem                    != null ) )
					{
						TypeDescription type = matrix.OwningBowTieCaseFile.GetTypeDescriptionObject(typeof(OperationalRiskFactor));
						
						text = type.ActivePluralDescription;
					}
					

					dropTargetItem.Text               = text;
					dropTargetItem.SubItems[ 0 ].ForeColor = Color.RoyalBlue;
					EnsureSubItems( dropTargetItem );
				}
				else
				{
					if ( dropTargetItem.ListView != null )
					{
						ArrayList al = new ArrayList();
						foreach( ClvItem lvii in dropTargetItem.Items ) al.Add( lvii );
						
						// Removing the children this way also drops their entities from
						// entityItems before the group row is detached.
						RemoveItems((ClvItem[])( al.ToArray(typeof(ClvItem)) ));
						
						dropTargetItem.ParentItem.Items.Remove( dropTargetItem );
					}
				}
			}
		}
		
		protected void RemoveItems( ClvItem[] entitiesToRemove )
		{
			// The first pass gathers each given row plus all rows from FlattenItems, with no
			// duplicates.
			ArrayList totalEntitiesToRemove = new ArrayList();
			
			foreach( ClvItem lvi in entitiesToRemove )
			{
				totalEntitiesToRemove.Add( lvi );
				
				foreach( ClvItem lvii in FlattenItems(lvi) )
					if ( !totalEntitiesToRemove.Contains( lvii ) )
						totalEntitiesToRemove.Add( lvii );
			}
			
			// Entity-tagged rows lose their entityItems entry, so lookups do not return rows that
			// have left the list.
			foreach( ClvItem lvi in totalEntitiesToRemove )
			{
				if ( lvi.Tag != null )
					if ( lvi.Tag.GetType().IsSubclassOf(typeof(Entity)) )
					{
						Entity e = (Entity)lvi.Tag;
						
						if ( entityItems.ContainsKey( e ) )
						   entityItems.Remove( e );
					}
			}
			
			// Only the given rows are detached, from their parent row or the list root; their
			// descendants leave with them. Rows already detached are skipped.
			foreach( ClvItem lvi in entitiesToRemove )
			{
               if ( lvi.ListView != null )
			   {
					if ( lvi.ParentItem != null ) lvi.ParentItem.Items.Remove( lvi );
					else if ( columnListView.Items.Contains( lvi ) ) columnListView.Items.Remove( lvi );
			   }
			}
		}
      #endregion Members
   }
}
