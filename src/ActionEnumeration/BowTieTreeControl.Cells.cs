/*
 * Runs the value grid of a column list view in which every column header and row item carries an
 * entity in its Tag, and each value cell carries a SubItemCell recording whether a value is
 * allowed there and which SoobValue is chosen. The populate methods mark each cell as allowed or
 * shaded, and paint allowed cells from their value's category. Mouse handlers either paint a cell
 * with the brush category or select it and attach the editor button panel to it. The methods share
 * entityItems, editingSubItem, contextItem, contextMenuShown and rightClickedItem, so selection,
 * menus and labels depend on which handler ran last.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
	public sealed partial class BowTieTreeControl : UserControl, IBowTieDockableControl, IEntitySelector
	{
		#region Properties
		/// <summary>
		/// Column 0 is the caption column, so the loops that walk cells start at index 1.
		/// </summary>
		public ClvListView MatrixListView {
			get { return columnListView; }
		}
		#endregion
		
		#region Methods
		/// <summary>
		/// Marks a cell where no value may be entered by resetting it to the ControlLight
		/// background.
		/// </summary>
		private void ShadeSubItem(ClvSubItem cell)
		{
			ResetSubItem(cell, SystemColors.ControlLight);
		}

		private void PopulateHazardRow(ClvItem clvMatrixRow, Hazard hazard)
		{
			InitializeSubItems(clvMatrixRow);
			
			// Cells are only evaluated when the row's Tag is exactly a BowTieControl; subclasses
			// fail this GetType test.
			if (clvMatrixRow.Tag != null && clvMatrixRow.Tag.GetType() == typeof(BowTieControl))
			{
				Entity colEntity;
				Entity rowEntity = (Entity)clvMatrixRow.Tag;

				for (int i=1; i<this.MatrixListView.Columns.Count; i++)
				{
					colEntity = (Entity)MatrixListView.Columns[i].Tag;
					
					ClvSubItem cell = clvMatrixRow.SubItems[i];
					// The cast needs InitializeSubItems to have given every cell a SubItemCell
					// tag; a null tag would fail on the next line.
					SubItemCell mvt = (SubItemCell)cell.Tag;
					mvt.ValueAllowed = true;
					// Each cell is first set to allowed and then demoted, so a cell allowed on an
					// earlier pass loses that status when the matrix now rejects the column/row
					// pair.
					if (!matrix.IsAllowedFillableField(colEntity, rowEntity, fillableOperations, allowedOperations))
					{
						mvt.ValueAllowed = false;
						ShadeSubItem(cell);
					}
					if (mvt.ValueAllowed)
					{
						ShowCellValue(cell, mvt.SelectedValue);
					}
				}
			}
		}

		private void PopulateOperationRiskRow(ClvItem clvMatrixRow)
		{
			// The cast throws unless the row's Tag is an OperationalRiskFactor.
			OperationalRiskFactor operFactor = (OperationalRiskFactor)clvMatrixRow.Tag;
			
			InitializeSubItems(clvMatrixRow);
			
			for (int i=1; i<this.MatrixListView.Columns.Count; i++)
			{
				Operation opr = (Operation)MatrixListView.Columns[i].Tag;
				ClvSubItem cell = clvMatrixRow.SubItems[i];
				
				OperationalRiskFactor[] oprFactorArray = SoobMatrix.GetOperationalRiskFactorLeafsFromOperationHierachical(opr);
				// Array.IndexOf returns -1 when the factor is absent, so 0 <= means found; for
				// example, index 2 passes and -1 fails. The cell is allowed only when the column
				// operation also has no child operations.
				if (0 <= Array.IndexOf(oprFactorArray, operFactor) && opr.Operations.Count == 0)
				{
					// An untagged cell gets a new allowed SubItemCell but is not painted during
					// this pass.
					if (cell.Tag == null)
					{
						SubItemCell mvt = new SubItemCell(cell);
						cell.Tag = mvt;
						mvt.ValueAllowed = true;
					}
					else if (cell.Tag.GetType() == typeof(SubItemCell))
					{
						SubItemCell mvt = (SubItemCell)cell.Tag;
						mvt.ValueAllowed = true;
						if (mvt.SelectedValue != null)
						{
							ShowCellValue(cell, mvt.SelectedValue);
						}
						else
						{
							// An allowed cell with no value shows resource text 3451 on the normal
							// window colours.
							cell.Text = StringTable.GetResourceString(3451);
							cell.BackColor = SystemColors.Window;
							cell.ForeColor = SystemColors.ControlText;
							RefreshItemDisplay(cell);
						}
					}
				}
				else
				{
					// The disallowed branch needs the cell to already carry a SubItemCell tag.
					SubItemCell mvt = (SubItemCell)cell.Tag;
					mvt.ValueAllowed = false;
					ShadeSubItem(cell);
				}
			}
		}

		private void SetItemCaption(ClvItem item, Entity ent)
		{
			// SubItems[0] must exist before its colour is set.
			EnsureSubItems(item);
			string type = ent.OwningBowTieCaseFile.GetAbbreviatedTypeDescription(ent);
			string name = ent.Text;
			// The caption is the abbreviated type description, then the separator from resource
			// 35671, then the entity text.
			item.Text = type + StringTable.GetResourceString(35671) + name;
			item.SubItems[0].ForeColor = SystemColors.ControlText;
		}

		// create a new data item for the list view
		private ClvItem AddEntityItem(ClvItem parent, Entity ent)
		{
			ClvItem item = new ClvItem("");
			item.Tag = ent;
			item.ImageIndex = (int) ent.TreeViewImageIndex;
			// Registering the item under its entity is what lets FindCell later find the row for
			// an entity.
			entityItems.Add(ent, item);
			parent.Items.Add(item);
			
			EnsureSubItems(item);
			ApplyEntityStyle(item);

			return item;
		}

		/// <summary>
		/// Picks colours and font style by exact entity type. Any other type throws an
		/// ApplicationException built from resource 450566, so every entity added to the tree must
		/// be one of the listed types.
		/// </summary>
		private void ApplyEntityStyle(ClvItem item)
		{
			item.Expanded = true;
			
			Color foreColor = Color.RoyalBlue;
			Color backColor = SystemColors.Info;
			
			FontStyle fStyle;
			Entity ent = (Entity)item.Tag;
			if (ent.GetType() == typeof(BowTieGroup))
			{ 
				foreColor=SystemColors.ActiveCaption; fStyle = FontStyle.Bold; 
			}
			else if (ent.GetType() == typeof(Hazard))
			{ 
				fStyle = FontStyle.Bold; 
			}
			else if (ent.GetType() == typeof(OperationalRiskFactor))
			{ 
				fStyle = FontStyle.Bold; 
			}
			else if (ent.GetType() == typeof(Consequence))
			{ 
				backColor= SystemColors.ControlLight;
				fStyle = FontStyle.Bold; 
			} 
			else if (ent.GetType() == typeof(Threat))                       
			{ 
				backColor= SystemColors.ControlLight;
				fStyle = FontStyle.Bold; 
			} 
			else if (ent.GetType() == typeof(EscalationFactor))
			{ 
				fStyle = FontStyle.Italic; 
			} 
			else throw new ApplicationException(string.Format(StringTable.GetResourceString(450566), ent.GetTypeDescription()));
			// The 8.25-point size is given for 96 DPI and passed through From96Dpi for this
			// control.
			float scaledSize = DpiControlExtensions.From96Dpi(this, 8.25f);
			item.Font = new Font(item.Font.FontFamily, scaledSize, fStyle);
			ApplyRowColors(item, foreColor, backColor);
		}

        public static void ApplyRowColors(ClvItem item, Color foreColor, Color backColor)
        {
			item.ForeColor = foreColor;
			item.BackColor = backColor;
			// The colours are set on the item itself and also through SetItemRowColors.
			item.SetItemRowColors(foreColor, backColor);
        }
        
		// Set control cell text and colors based on a given SOOB matrix value record
		private void ShowCellValue(ClvSubItem subitem, SoobValue mv)
		{
			if (subitem == null) return;
			if (mv != null)
			{
				SoobCategory cat = mv.Category;
				if (cat != null)
				{
					// A category with an empty code falls back to resource text 3451, so the cell
					// is never left blank.
					subitem.Text = (cat.Code.Length > 0) ? cat.Code : StringTable.GetResourceString(3451);
					subitem.BackColor = cat.Color;
					subitem.ForeColor = cat.TextColor;
				}
				else 
				{
					// With no category or no value, RefreshItemDisplay restores the cell's default
					// look.
					RefreshItemDisplay(subitem);
				}
			}
			else RefreshItemDisplay(subitem);
			
			subitem.Refresh();
		}
		
		private int FindColumnIndex(object tag)
		{
			// Tags are compared with object ==, so the match is by reference. The first match
			// wins, and a null tag returns -1 without scanning.
			if (tag != null) 
				for (int h=0; h < this.MatrixListView.Columns.Count; h++)
					if (tag == this.MatrixListView.Columns[h].Tag)
						return h;
			return -1;
		}

		private ClvColumnHeader FindColumnHeader(object tag)
		{
			if (tag != null) 
				for (int h=0; h < this.MatrixListView.Columns.Count; h++)
					if (tag == this.MatrixListView.Columns[h].Tag)
						return this.MatrixListView.Columns[h];
			return null;
		}

		// return the list view item for the given row or column
		private ClvSubItem FindCell(Entity rowEnt, Entity colEnt)
		{
			ClvSubItem cell = null;
			
			// The parameter names are crossed: rowEnt picks the column and colEnt picks the row
			// item, and SelectValue passes X then Y. Index 0 is rejected, so the caption column
			// never yields a cell.
			int colIndex = FindColumnIndex(rowEnt);
			if (colIndex > 0)
			{
				if (entityItems.ContainsKey(colEnt))
				{
					ClvItem it = entityItems[colEnt];
					// For example, colIndex 3 with two sub-items gives 2 < 4, so EnsureSubItems
					// runs before indexing. The method returns null when either lookup fails.
					if (it.SubItems.Count < colIndex+1)
						EnsureSubItems(it);
					
					cell = it.SubItems[colIndex];
				}
			}
			return cell;
		}
		
		private bool IsOperationPair(Entity rowEntity, Entity colEntity)
		{
			return rowEntity.GetType() == typeof(Operation) && colEntity.GetType() == typeof(Operation);
		}

		private void RefreshLabels()
		{
			// Labels are only computed while a label panel is visible. They are assigned only when
			// their text changes.
			if (categoryPanelVisible || isColumnLabelVisible)
			{
				string columnText = "";
				string rowText = "";
				if (Matrix != null)
				{
					string details;
					// Calling this clears contextMenuShown, so later lookups use the mouse
					// position again.
					GetSelectionDescriptions(out rowText, out columnText, out details);
				}
				if (columnLabel.Text != columnText)
				{
					columnLabel.Text = columnText;
				}
				if (categoryLabel.Text != rowText)
				{
					categoryLabel.Text = rowText;
				}
			}
		}

		private void RefreshLabels(string rowText, string columnText)
		{
			if (categoryPanelVisible || isColumnLabelVisible)
			{
				if (columnLabel.Text != columnText)
				{
					columnLabel.Text = columnText;
				}
				if (categoryLabel.Text != rowText)
				{
					categoryLabel.Text = rowText;
				}
			}
		}

		public void GetSelectionDescriptions(out string rowDescription, out string columnDescription, out string details)
		{
			details = "";
			rowDescription = "";
			columnDescription = "";
			Entity columnEntity = null;
			Entity rowEntity = null;
			if (Matrix == null) return;

			ClvItem row = null;
			ClvSubItem cell;
			// Right after a context menu, the cell recorded by the last mouse move is used instead
			// of the cell under the mouse, and the flag is consumed here.
			if (contextMenuShown)
			{
				cell = contextItem;
				contextMenuShown = false;
			}
			else
			{
				cell = columnListView.GetItemUnderMouse();
			}

			if (cell != null)
			{
				row = cell.Item;
				if (row != null)
				{
					for (int i=0; i < columnListView.Columns.Count; i++)
					{
						if (row.SubItems[i] == cell)
						{
							// A click in column 0 matches a cell but yields no column description.
							if (i > 0 && columnListView.Columns[i].Tag != null)
							{
								columnEntity = (Entity)columnListView.Columns[i].Tag;
								columnDescription = string.Format(StringTable.GetResourceString(85061), columnEntity.Text, columnEntity.GetTypeDescription());
							}
							break;
						}
					}
				}
			}

			if (row != null && row.Tag != null)
			{
				rowEntity = (Entity)row.Tag;
				rowDescription = string.Format(StringTable.GetResourceString(85061), rowEntity.Text, rowEntity.GetTypeDescription());
			}

			if (cell != null && cell.Tag != null && cell.Tag.GetType() == typeof(SubItemCell))
			{
				SubItemCell mvt = (SubItemCell)cell.Tag;
				// For a disallowed cell the row and column descriptions are still returned, but
				// details stays empty.
				if (!mvt.ValueAllowed) return;
			}

			// Details are built only for an Operation column paired with an Operation or
			// BowTieControl row, so exactly one of the two row branches below fills rowPart.
			bool isOperationCell = rowEntity != null && columnEntity != null
				&& columnEntity.GetType() == typeof(Operation)
				&& (rowEntity.GetType() == typeof(Operation) || rowEntity.GetType() == typeof(BowTieControl));

			if (isOperationCell)
			{
				string format = StringTable.GetResourceString(450669);
				string columnPart;
				string rowPart = "";
				Operation columnOperation = (Operation)columnEntity;
				columnPart = string.Format(format, LocalizedStrings.SoobMatrixValuesEditor_Column, columnOperation.Text, columnOperation.GetTypeDescription(),
				                           columnOperation.GetPropertyDescription(StringTable.GetResourceString(93828)), columnOperation.Responsible.Description);
				// A control row reports its Accountable party under property 185671, while
				// operations report Responsible under property 93828.
				if (rowEntity.GetType() == typeof(BowTieControl))
				{
					BowTieControl rowControl = (BowTieControl)rowEntity;
					rowPart = string.Format(format, LocalizedStrings.SoobMatrixValuesEditor_Row, rowControl.Text, rowControl.GetTypeDescription(),
					                        rowControl.GetPropertyDescription(StringTable.GetResourceString(185671)), rowControl.Accountable.Description);
				}
				if (rowEntity.GetType() == typeof(Operation))
				{
					Operation rowOperation = (Operation)rowEntity;
					rowPart = string.Format(format, LocalizedStrings.SoobMatrixValuesEditor_Row, rowOperation.Text, rowOperation.GetTypeDescription(),
					                        rowOperation.GetPropertyDescription(StringTable.GetResourceString(93828)), rowOperation.Responsible.Description);
				}
				// The column part comes first, then separator 450716, then the row part.
				details = columnPart + StringTable.GetResourceString(450716) + rowPart;
			}
		}
		#endregion

		#region Events
		private void HandleListMouseDown(object sender, MouseEventArgs e)
		{
			Point contextMenuPosition = this.columnListView.PointToClient(Control.MousePosition);
			// Cleared on every press, so ShowListContextMenu only opens after a non-left press on
			// a caption cell.
			rightClickedItem = null;
			
			ClvSubItem item = this.columnListView.GetItemUnderMouse();
			// A caption cell is sub-item 0 of a row whose Tag derives from Entity; IsSubclassOf
			// does not match Entity itself.
			bool itemIsLeftItem = item != null && item == item.Item.SubItems[0] && item.Item.Tag != null && item.Item.Tag.GetType().IsSubclassOf(typeof(Entity));
			if (itemIsLeftItem)
			{
				ClvItem row = item.Item;
				Entity rowObj = (Entity)row.Tag;
				if (e.Button == MouseButtons.Left) 
				{
					OnEntitySelected(rowObj);
				} 
				else 
				{
					rightClickedItem = row;
					contextMenuLocation = this.columnListView.PointToClient(Control.MousePosition);
				}
			} 
			else
			{
				if (e.Button == MouseButtons.Left) 
				{
					if (item != null && item.Tag != null && item.Tag.GetType() == typeof(SubItemCell))
					{
						SubItemCell mvt = (SubItemCell)item.Tag;
						// With an unlocked brush, a left click paints the cell instead of
						// selecting it.
						if (!ButtonsLocked && brushCategory != null && mvt.ValueAllowed)
						{
							SetCellCategory(brushCategory, mvt);
						}
						else
						{
							bool itemHasAppropriateTag = SelectSubItem(item);
							if (itemHasAppropriateTag)
							{
								ClvColumnHeader clvheader = GetColumnForSubItem(item);
								if (clvheader != null)
								{
									Rectangle rect = clvheader.ColumnHeaderRectangle;
									// The menu opens when the click falls within the rightmost
									// editorButtonPanel.Width pixels of the column. For example, a
									// header at left 100 and width 80 with an 11-pixel panel gives
									// X from 169 up to 180.
									if (contextMenuPosition.X >= rect.Left + rect.Width - editorButtonPanel.Width
									    && contextMenuPosition.X < rect.Left + rect.Width)
									{
										ShowCellContextMenu(this, new EventArgs());
									}
								}
							}
						}
					}
				}
				
			}
		}

		private void ShowListContextMenu(object sender, MouseEventArgs e)
		{
			if (rightClickedItem != null)
				listContextMenu.Show(this.columnListView, contextMenuLocation);
		}

        private bool SelectSubItem(ClvSubItem cell)
        {
            bool result = false;
			if (cell != null && cell.Tag != null)
			{
				SubItemCell mvt = (SubItemCell)cell.Tag;
				// Returns false for a null cell, a null tag or a disallowed cell; a non-null tag
				// is cast without a type check.
				if (!mvt.ValueAllowed) return false;
				
				if (mvt.SelectedValue != null) {
					SoobValue mv = mvt.SelectedValue;
					OnEntitySelected(mv);
				}
				else
				{
					OnEntitySelected(null);
				}
				
				// The editor panel is detached from the previously edited cell before being hosted
				// in the new one.
				if (editingSubItem != null && editingSubItem != cell)
				{
					editingSubItem.ItemControl = null;
				}
				editingSubItem = cell;

				if (editingSubItem != null)
				{
					// The panel is 11 pixels at 96 DPI, scaled for the control.
					editorButtonPanel.Width = DpiControlExtensions.From96Dpi(this, 11);
					editorButtonPanel.Visible = true;
					result = true;
					editingSubItem.ItemControl = editorButtonPanel;
					editingSubItem.ControlResizeBehavior = ControlResizeBehavior.HeightFit;
					editingSubItem.ControlContentAlignment = System.Drawing.ContentAlignment.MiddleRight;
					editingSubItem.UseControlContentAlignment = true;
				} 
			}
			return result;
        }
		
		private void ShowCellContextMenu(object sender, EventArgs e)
		{
			Point contextMenuPosition = this.columnListView.PointToClient(Control.MousePosition);
			ClvSubItem clvItem = this.columnListView.GetItemUnderMouse();
			if (clvItem != null && clvItem.Tag != null && clvItem.Tag.GetType() == typeof(SubItemCell))
			{
				SubItemCell tag = (SubItemCell)clvItem.Tag;
				OnEntitySelected(tag.SelectedValue);
			}
			// The value is reselected even when the menu stays hidden because buttons are locked.
			if (!buttonsLocked)
				categoryMenu.Show(this.columnListView, contextMenuPosition);
		}

		private void HandleListMouseMove(object sender, EventArgs e)
		{
			// Every move first hides the menu items and clears contextItem. They come back only
			// while the mouse is over an allowed cell, and that cell becomes the one
			// GetSelectionDescriptions uses after the menu.
			SetCellMenuItemsEnabled(false);
			contextItem = null;
			ClvSubItem item = this.columnListView.GetItemUnderMouse();
			if (item != null && item.Tag != null && item.Tag.GetType() == typeof(SubItemCell))
			{
				SubItemCell mvt = (SubItemCell)item.Tag;
				if (mvt.ValueAllowed)
				{
					contextItem = item;
					SetCellMenuItemsEnabled(true);
				}
			}
		}

		private void SetCellMenuItemsEnabled(bool enabled)
		{
			foreach (ToolStripItem menuItem in categoryMenu.Items)
			{
				menuItem.Enabled = enabled;
				menuItem.Visible = enabled;
			}
		}
		
		public void SelectValue(SoobValue entity)
		{
			ClvSubItem newCell = null;
			// If X or Y is null, SelectSubItem receives null and returns false, and the current
			// editing cell keeps the panel.
			if (entity.X != null && entity.Y != null)
			{
				newCell = FindCell(entity.X, entity.Y);
			}
			SelectSubItem(newCell);
			if (newCell != null)
			{
				ClvItem newItem = newCell.Item;
				if (newItem != null)
				{
					ExpandAncestors(newItem, false);
					columnListView.EnsureVisible(newItem);	// bring treenode into view
				}
			}
		}
		
		// Open node such that the value cell is visible
		private void ExpandAncestors(ClvItem item, bool contractAll)
		{
			if (item != null)
			{
				if (!contractAll)
					item.Expanded = true;
				ExpandAncestors(item.ParentItem, false);
			}
		}
		#endregion
	}
}
