/*
 * Shows a tree list of bow-tie controls grouped by a register key, which is each control's text,
 * code or name depending on the case file's key mode. PopulateTree builds the key list and the
 * key-to-controls map with BowTieControl.GetBowTieControlRegister. It drops controls whose
 * containing BowTieGroup fails the org unit filter and removes top-level rows whose key
 * disappeared. It then reuses or creates one row per key through GetInstance, fills that row's
 * property columns, and hangs the entity path of every control beneath it. InitializeColumns
 * resets both caches and the columns, so it must run before PopulateTree. It runs again when the
 * first Part enters a collection or the last one leaves it. The selection methods map a key row
 * back to all controls stored under that key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
	/// <summary>
	/// Overview of bow-tie controls, one top-level row per register key, with each control's path
	/// to it nested below.
	/// </summary>
	internal sealed class BowTieControlsOverview : EntityOverviewBase
	{
		/// <summary>
		/// Top-level row per register key; rows are kept across repopulates and removed only when
		/// their key no longer appears in the register.
		/// </summary>
		private Dictionary<string,ClvItem> _rows = null;
		/// <summary>
		/// Register key to the controls sharing it; refilled on every populate and pruned by the
		/// org unit filter before the rows are built or selections are resolved.
		/// </summary>
		private Dictionary<string,List<BowTieControl>> _names = null;
		private IContainer components = null;

		public BowTieControlsOverview()
		{
			InitializeComponent();
            CanApplyOrgUnitFilter = true;
			EntityTypes = new[] { typeof(BowTieControl), typeof(EscalationFactor), typeof(Consequence), typeof(Threat), typeof(Hazard), typeof(BowTieGroup), typeof(Part) };
        }

		public override int DisplayOrder
		{
			get
			{
				return 0;
			}
		}

		public override string Title { get { return OverviewStrings.BowTieControlsOverview_Title; } }
		public override BowTieCaseFile.LicenseEnum RequiredLicense { get { return BowTieCaseFile.LicenseEnum.BowTieXP; } }
        /// <summary>
        /// A new criterion object is built on every read, requiring a BowTieGroupContainer at the
        /// top of the filter tree.
        /// </summary>
        public override TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit ret = new TreeViewFilterTopLevelCrit();
                ret.Required = new Type[] { typeof(BowTieGroupContainer) };
                return ret;
            }
        }

        /// <summary>
        /// Empties the list and both caches, so the next populate creates every row anew. It builds
        /// 12 columns: the key column, an integer-sorted occurrence column, and ten string-sorted
        /// property columns. The last column, 800 wide, keeps its width because ResizeColumns does
        /// not touch it.
        /// </summary>
        protected override void InitializeColumns()
		{
			this.ListView.Items.Clear();
			this.ListView.Columns.Clear();
			this._rows = new Dictionary<string, ClvItem>();

			this._names = new Dictionary<string, List<BowTieControl>>();

			this.ListView.ShowTreeLines = true;
			this.ListView.ShowRootTreeLines = true;
			var c = this.ListView.Columns.Add("", 500);
			c.SortDataType = SortDataType.String;
            c = this.ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
            c.SortDataType = SortDataType.Integer;
            c = this.ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
            c.SortDataType = SortDataType.String;
            c = this.ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
			c.SortDataType = SortDataType.String;
            c = this.ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
            c.SortDataType = SortDataType.String;
            c = this.ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
            c.SortDataType = SortDataType.String;
            c = this.ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
            c.SortDataType = SortDataType.String;
            c = this.ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
            c.SortDataType = SortDataType.String;
            c = this.ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
            c.SortDataType = SortDataType.String;
            c = this.ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
            c.SortDataType = SortDataType.String;
            c = this.ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
            c.SortDataType = SortDataType.String;
            c = this.ListView.Columns.Add("", 800, ContentAlignment.MiddleLeft);
            c.SortDataType = SortDataType.String;

			ResizeColumns();
		}

		/// <summary>
		/// The key column gets the list width minus a 30 margin and six times 200, with a floor of
		/// 600. For example, a width of 2000 gives 2000-30-1200 = 770, while 1500 gives 270 and is
		/// raised to 600. Column 1 is set to 150 and columns 2 to 10 to 200 each.
		/// </summary>
		protected override void ResizeColumns()
		{
			int w2 = 200;
			int w1 = this.ListView.Width - 30 - w2 * 6;
			if(w1<600)
				w1 = 600;
			this.ListView.Columns[0].Width = w1;
			this.ListView.Columns[1].Width = 150;
			this.ListView.Columns[2].Width = w2;
			this.ListView.Columns[3].Width = w2;
			this.ListView.Columns[4].Width = w2;
			this.ListView.Columns[5].Width = w2;
			this.ListView.Columns[6].Width = w2;
			this.ListView.Columns[7].Width = w2;
			this.ListView.Columns[8].Width = w2;
			this.ListView.Columns[9].Width = w2;
			this.ListView.Columns[10].Width = w2;
        }

        /// <summary>
        /// Derive the org unit nodes to be highlighted from the org units of the bow ties that contain controls,
        ///  including the null org unit when one of those bow ties has no org units.
        /// </summary>
        private void SetBowTieToBeHighLighted()
        {
            IEnumerable<Guid> highLightOrgUnitNodes = null;
            List<BowTieGroup> bowTieGroupsHavingControls = new List<BowTieGroup>();
            if (CaseFile != null)
            {
                List<Guid> guids = new List<Guid>();

                // Only groups that contain at least one BowTieControl at any depth count toward
                // the highlight.
                foreach (var bwtGroup in CaseFile.BowTieGroupContainer.BowTieGroups)
                {
                    var ctrls = bwtGroup.GetAllContainedOfType<BowTieControl>();
                    if (ctrls.Any())
                        bowTieGroupsHavingControls.Add(bwtGroup);
                }

                // The union of those groups' org units, with each unit listed once by its Guid.
                guids.AddRange(bowTieGroupsHavingControls.SelectMany(c => c.OrgUnits).Distinct().Select(c => c.Guid));
                // A group with no org units is represented by the case file's null org unit, so
                // unassigned bow ties are highlighted too.
                if (bowTieGroupsHavingControls.Any(c => !c.OrgUnits.Any()))
                    guids.Add(CaseFile.OrgUnitNullValue.Guid);

                highLightOrgUnitNodes = guids;
            }
            // With no CaseFile, the highlight set becomes null.
            HighLightOrgUnitNodes = highLightOrgUnitNodes;

        }

   

        /// <summary>
        /// Does nothing until a case file is loaded; otherwise refreshes the highlight set,
        /// headers, register and rows in that order.
        /// </summary>
        protected override void PopulateTree()
		{
			if (this.CaseFile == null)
			{
				return;
			}
            SetBowTieToBeHighLighted();

            // The key column header follows the key mode; any other mode leaves the previous
            // header text in place.
            if (this.CaseFile.BowTieControlRegisterKeyMode == BowTieCaseFile.RegisterKeyModeEnum.Text)
				this.ListView.Columns[0].Text = this.CaseFile.ToTerm(OverviewStrings.BowTieControlsOverview_BowTieControlSGroupedByTextLabel);
			else if(this.CaseFile.BowTieControlRegisterKeyMode == BowTieCaseFile.RegisterKeyModeEnum.CodeOnly)
				this.ListView.Columns[0].Text = this.CaseFile.ToTerm(OverviewStrings.BowTieControlsOverview_BowTieControlSGroupedByBowTieControlPCode);
			else if(this.CaseFile.BowTieControlRegisterKeyMode == BowTieCaseFile.RegisterKeyModeEnum.NameOnly)
				this.ListView.Columns[0].Text = this.CaseFile.ToTerm(OverviewStrings.BowTieControlsOverview_BowTieControlSGroupedByBowTieControlPName);

            // Headers for columns 2 to 11 come from the string table and pass through ToTerm, so
            // the case file's own terminology applies.
            this.ListView.Columns[1].Text = OverviewStrings.BowTieControlsOverview_NrOfTimesOccuringIfGreaterThan1;
            this.ListView.Columns[2].Text = this.CaseFile.ToTerm(StringTable.GetResourceString(185096));
			this.ListView.Columns[3].Text = this.CaseFile.ToTerm(StringTable.GetResourceString(185141));
			this.ListView.Columns[4].Text = this.CaseFile.ToTerm(StringTable.GetResourceString(185204));
			this.ListView.Columns[5].Text = this.CaseFile.ToTerm(StringTable.GetResourceString(185263));
			this.ListView.Columns[6].Text = this.CaseFile.ToTerm(StringTable.GetResourceString(185322));
			this.ListView.Columns[7].Text = this.CaseFile.ToTerm(StringTable.GetResourceString(185369));
			this.ListView.Columns[8].Text = this.CaseFile.ToTerm(StringTable.GetResourceString(185420));
			this.ListView.Columns[9].Text = this.CaseFile.ToTerm(StringTable.GetResourceString(185473));
			this.ListView.Columns[10].Text = this.CaseFile.ToTerm(StringTable.GetResourceString(185522));
			this.ListView.Columns[11].Text = this.CaseFile.ToTerm(StringTable.GetResourceString(185601));
			PreparePopulate();

			this._names.Clear();
			List<string> list = new List<string>();
			// Fills list with the register keys and _names with the controls filed under each key.
			BowTieControl.GetBowTieControlRegister(this.CaseFile, list, this._names);

            // ----
            //  remove controls where the container BowTieGroup is not visible (because of org unit filter)
            //  also remove from list unused/not visible keys

            RemoveHiddenControlsAndKeys(list, _names);
            // ----

            List<ClvItem> remove = new List<ClvItem>();
            // Top-level rows whose key vanished after filtering are dropped from the tree and from
            // _rows; rows for surviving keys stay and are updated below.
            foreach (ClvItem item in this.ListView.Items)
            {
                string key = (string)item.Tag;
                if(!list.Contains(key))
                {
                    this._rows.Remove(key);
                    remove.Add(item);
                }
            }
            RemoveItemsFromTree(remove.ToArray());
            // Sorting only fixes the order in which newly created rows are appended; reused rows
            // keep their position.
            list.Sort();
            foreach(string name in list) 
			{
				ClvItem row = this.GetInstance(name);
				List<BowTieControl> items = this._names[name];
				// A key with no controls shows a placeholder text from the string table instead of
				// control data.
				if (items.Count > 0)
				{
					string txt = "";
					// The first control's text, code or name, matching the key mode, becomes the
					// row text.
					BowTieControl slave = items[0];
					if (this.CaseFile.BowTieControlRegisterKeyMode == BowTieCaseFile.RegisterKeyModeEnum.Text)
						txt = slave.Text;
					else if (this.CaseFile.BowTieControlRegisterKeyMode == BowTieCaseFile.RegisterKeyModeEnum.CodeOnly)
						txt = slave.Code;
					else if (this.CaseFile.BowTieControlRegisterKeyMode == BowTieCaseFile.RegisterKeyModeEnum.NameOnly)
						txt = slave.Name;

					row.Text = txt;
					// The count column is filled only when several controls share a key; for
					// example, 3 controls give the format string applied to 3, and a single
					// control leaves it blank.
					if(items.Count>1)
					{
						row.SubItems[1].Text = string.Format(StringTable.GetResourceString(94414), items.Count);
					}
					else
					{
						row.SubItems[1].Text = "";
					}
					this.ShowProperties(row, items);
				}
				else
				{
					row.Text = StringTable.GetResourceString(185660);
                }
                // Each control's path from the root is expanded under the key row, one nested node
                // per path element.
                foreach (BowTieControl entity in items)
				{
					var path = EntityUtility.Inst.GetPathTo(entity, true);
					this.FillPath(row, path, 0);
				}
			}
			PopulateImageList(this.ListView.Items);
			this.RestoreTreeState();
		}

        /// <summary>
        /// Remove visible keys and controls that are out of the current orgUnit filter.
        /// </summary>
        private void RemoveHiddenControlsAndKeys(List<string> list, Dictionary<string, List<BowTieControl>> names)
        {
            // Visibility is cached per BowTieGroup, so IsVisibleGiven runs once per group however
            // many controls it holds.
            Dictionary<BowTieGroup, bool> BowTieGroupIsVisibleLookup = new Dictionary<BowTieGroup, bool>();

            // The keys are copied to an array because entries are removed from names inside the
            // loop.
            var keys = names.Keys.ToArray();
            foreach (var key in keys)
            {
                var removedControls = new List<BowTieControl>();
                var controls = names[key];
                foreach (var control in controls)
                {
                    var bwtGroupContainer = control.GetNearestParent<BowTieGroup>();
                    bool visible;
                    if (!BowTieGroupIsVisibleLookup.TryGetValue(bwtGroupContainer, out visible))
                    {
                        visible = EntityOverviewBase.IsVisibleGiven(OrgUnitFilter, bwtGroupContainer);
                        BowTieGroupIsVisibleLookup[bwtGroupContainer] = visible;
                    }
                    if (!visible)
                        removedControls.Add(control);
                }
                // Hidden controls are removed after the scan, since the list cannot change while
                // it is being enumerated.
                foreach (var removeControl in removedControls)
                    controls.Remove(removeControl);
                // A key whose controls are all hidden is removed from both the map and the key
                // list, so no row is built for it.
                if (!controls.Any()) // key is invisible
                {
                    names.Remove(key);
                    var r = list.Remove(key);
                }
            }

        }

        /// <summary>
        /// Only top-level key rows are collapsed; the expanded state of nested rows is left as it
        /// is.
        /// </summary>
        public override void CollapseAll()
		{
			foreach (ClvItem item in this.ListView.Items)
			{
				CollapseItem(item);
			}
		}

		private void CollapseItem(ClvItem item)
		{
			item.Expanded = false;
		}

		/// <summary>
		/// The exact type check skips subclasses of BowTieControl. A null entity is ignored
		/// entirely, including the base handler.
		/// </summary>
		protected override void OnEntityChanged(object entity, EventArgs args)
		{
			if (entity != null)
			{
				Entity x = (Entity)entity;
				if (x.GetType() == typeof(BowTieControl))
				{
					HighlightItemsByEntity(entity);
				}
				base.OnEntityChanged(entity, args);
			}
		}

		/// <summary>
		/// Collection count 1 means a Part was just added to an empty non-link collection; the
		/// columns are rebuilt, which also clears all rows.
		/// </summary>
		protected override void OnEntityAdded(object sender, EntityAddedEventArgs args)
		{
			if (args.AddedEntity is Part && !Entity.IsLinkCollection(args.Collection))
			{
				if (args.Collection.Count == 1)
				{
					this.ListView.BeginUpdate();
					InitializeColumns();
					this.ListView.EndUpdate();
				}
			}
			base.OnEntityAdded(sender, args);
		}

		/// <summary>
		/// Collection count 0 means the last Part left a non-link collection; the columns are
		/// rebuilt the same way as in OnEntityAdded.
		/// </summary>
		protected override void OnEntityDeleted(object sender, EntityDeletedEventArgs args)
		{
			if (args.DeletedEntity is Part && !Entity.IsLinkCollection(args.Collection))
			{
				if (args.Collection.Count == 0)
				{
					this.ListView.BeginUpdate();
					InitializeColumns();
					this.ListView.EndUpdate();
				}
			}
			base.OnEntityDeleted(sender, args);
		}

		protected override List<Entity> GetEntitiesForActions()
		{
			List<Entity> selectedEntities = new List<Entity>();
			this.SelectedItems(this.ListView.Items, selectedEntities);
			return selectedEntities;
		}
		
		/// <summary>
		/// Walks the tree recursively. A selected key row adds every control under its key and its
		/// subtree is not searched. A selected entity row adds its entity and the walk continues
		/// into its children. Unselected rows are only descended.
		/// </summary>
		private void SelectedItems(ClvItemCollection items, List<Entity> selectedEntities)
		{
			foreach (ClvItem item in items)
			{
				bool subtree = true;
				if (item.Selected && item.Tag!=null)
				{
					switch(item.Tag)
					{
						case string name:
							subtree = false;
							if (this._names.TryGetValue(name, out var datalist))
							{
								foreach (BowTieControl bowTieControl in datalist)
								{
									this.AddToSelectedItems(bowTieControl, selectedEntities);
								}
							}
							break;
						case Entity e:
							AddToSelectedItems(e, selectedEntities);
							break;
					}
				}
				if(subtree)
					this.SelectedItems(item.Items, selectedEntities);
			}
		}

		/// <summary>
		/// Reuses the cached row for a key or appends a new collapsed row tagged with the key. The
		/// font, colours and base initialisation are reapplied in both cases.
		/// </summary>
		private ClvItem GetInstance(string name)
		{
			ClvItem row = null;
			if (this._rows.ContainsKey(name))
			{
				row = this._rows[name];
			}
			else
			{
				row = new ClvItem("");
                row.Tag = name;
                row.Expanded = false;
				this.ListView.Items.Add(row);
				this._rows.Add(name, row);
			}
			row.Font = this.StandardFont;
			row.SetItemRowColors(Color.DarkBlue, Color.White);
			this.InitializeItem(row);
            return row;
		}

        /// <summary>
        /// Adds path[index] under parent, then recurses with the new node as parent. For a path of
        /// length 3, nodes 0, 1 and 2 nest, and the call with index 3 returns at the bounds guard.
        /// Intermediate nodes are plain black; the last node, the control itself, is bold dark
        /// blue.
        /// </summary>
        private void FillPath(ClvItem parent, Entity[] path, int index)
        {
            if (path == null || path.Length == 0)
                return;
            if (index < 0 || index >= path.Length)
                return;
            Entity entity = path[index];
            if (entity == null)
                return;
            bool highLightText = true;
            ClvItem dataRow = this.AddEntityItem(parent, entity, highLightText);
			if (index < path.Length-1)
			{
				dataRow.Font = new Font(StandardFont, StandardFont.Style);
				dataRow.SetItemRowColors(Color.Black, Color.White);
            }
            else
			{
				dataRow.Font = new Font(StandardFont, StandardFont.Style | FontStyle.Bold);
				dataRow.SetItemRowColors(Color.DarkBlue, Color.White);
            }
            // Only nodes of exactly type BowTieControl show property columns, filled from that
            // single control.
            if (entity.GetType() == typeof(BowTieControl))
            {
                this.ShowProperties(dataRow, new List<BowTieControl> { (BowTieControl)entity });
            }
            if (index < path.Length)
            {
				this.FillPath(dataRow, path, index + 1);
            }
            this.PopulateImageList(dataRow.Items);
        }

        /// <summary>
        /// Fills columns 2 to 11 of a row. A single control shows its own values. For several
        /// controls, only properties reported as common by GetCommonEntityPropertyValues are shown,
        /// taking the first control's value; the rest are cleared. Some properties are matched by
        /// type, others by property name from the string table.
        /// </summary>
        private void ShowProperties(ClvItem row, List<BowTieControl> datalist)
		{
			ControlType type = null;
			Effectiveness effectiveness = null;
			Criticality criticality = null;
            JobTitle accountable = null;
            string owner = null;
			BrfCode brf = null;
			ControlCategory category = null;
			string family = null;
			string acceptanceCriteriaMet = null;
			string description = null;
			// For a single control, every property is read directly, with no check for common
			// values.
			if (datalist.Count == 1)
			{
                type = datalist[0].Type;
                category = datalist[0].Category;
                family = datalist[0].Family;
                effectiveness = datalist[0].Effectiveness;
				criticality = datalist[0].Criticality;
				accountable = datalist[0].Accountable;
				owner = datalist[0].Owner;
				brf = datalist[0].BrfCode;
				acceptanceCriteriaMet = datalist[0].AcceptanceCriteriaMet.ToString();
				description = datalist[0].Description;
            }
            else
			{
				List<Entity> entities = new List<Entity>();
				foreach (var x in datalist)
				{
					entities.Add((Entity)x);
				}
				var properties = Entity.GetCommonEntityPropertyValues(entities);
				foreach (var prop in properties)
				{
					if (prop.PropertyType == typeof(ControlType))
					{
						type = datalist[0].Type;
					}
					else if (prop.PropertyType == typeof(Effectiveness))
					{
						effectiveness = datalist[0].Effectiveness;
					}
					else if (prop.PropertyType == typeof(Criticality))
					{
						criticality = datalist[0].Criticality;
					}
					else if (prop.PropertyName == StringTable.GetResourceString(185671))
					{
						accountable = datalist[0].Accountable;
					}
					else if (prop.PropertyName == StringTable.GetResourceString(185694))
					{
						owner = datalist[0].Owner;
					}
					else if (prop.PropertyType == typeof(BrfCode))
					{
						brf = datalist[0].BrfCode;
					}
					else if (prop.PropertyType == typeof(ControlCategory))
					{
						category = datalist[0].Category;
                    }
                    else if (prop.PropertyName == StringTable.GetResourceString(185705))
					{
						family = datalist[0].Family;
					}
					else if (prop.PropertyName == StringTable.GetResourceString(185718))
					{
						acceptanceCriteriaMet = datalist[0].AcceptanceCriteriaMet.ToString();
					}
					else if (prop.PropertyName == StringTable.GetResourceString(14444))
					{
						description = datalist[0].Description;
					}
				}
			}

			// For each lookup value, a null-value entry gets the null-value marker, a missing
			// value clears the cell, and any other value shows its text and colours.
			if (type != null)
			{
				if (!type.IsNullValue)
				{
					row.SubItems[2].Text = type.Text;
					row.SubItems[2].BackColor = type.Color;
					row.SubItems[2].ForeColor = type.TextColor;
				}
				else
				{
					SetNullValueSubItem(row.SubItems[2]);
				}
			}
			else
			{
				ClearSubItem(row.SubItems[2]);
			}

			if (effectiveness != null)
			{
				if (!effectiveness.IsNullValue)
				{
					row.SubItems[3].Text = effectiveness.Text;
					row.SubItems[3].BackColor = effectiveness.Color;
					row.SubItems[3].ForeColor = effectiveness.TextColor;
				}
				else
				{
					SetNullValueSubItem(row.SubItems[3]);
				}
			}
			else
			{
				ClearSubItem(row.SubItems[3]);
			}

			if (criticality != null)
			{
				if (!criticality.IsNullValue)
				{
					row.SubItems[4].Text = criticality.Text;
					row.SubItems[4].BackColor = criticality.Color;
					row.SubItems[4].ForeColor = criticality.TextColor;
				}
				else
				{
					SetNullValueSubItem(row.SubItems[4]);
				}
			}
			else
			{
				ClearSubItem(row.SubItems[4]);
			}

			// Accountable shows text only, without the lookup's colours.
			if (accountable != null)
			{
				if(!accountable.IsNullValue)
				{
					row.SubItems[5].Text = accountable.Text;
				}
				else
				{
					SetNullValueSubItem(row.SubItems[5]);
				}
			}
			else
			{
				ClearSubItem(row.SubItems[5]);
			}

			if (owner != null)
			{
				row.SubItems[6].Text = owner;
			}
			else
			{
				ClearSubItem(row.SubItems[6]);
			}

			if (brf != null)
			{
				if (!brf.IsNullValue)
				{
					row.SubItems[7].Text = brf.Text;
					row.SubItems[7].BackColor = brf.Color;
					row.SubItems[7].ForeColor = brf.TextColor;
				}
				else
				{
					SetNullValueSubItem(row.SubItems[7]);
				}
			}
			else
			{
				ClearSubItem(row.SubItems[7]);
			}

			if (category != null)
			{
				if(!category.IsNullValue)
				{
					row.SubItems[8].Text = category.Text;
					row.SubItems[8].BackColor = category.Color;
					row.SubItems[8].ForeColor = category.TextColor;
				}
				else
				{
					SetNullValueSubItem(row.SubItems[8]);
				}
			}
			else
			{
				ClearSubItem(row.SubItems[8]);
			}

			if (family != null)
			{
				row.SubItems[9].Text = family;
            }
            else
            {
                ClearSubItem(row.SubItems[9]);
            }

            if (acceptanceCriteriaMet != null)
			{
				row.SubItems[10].Text = acceptanceCriteriaMet;
			}
			else
			{
				ClearSubItem(row.SubItems[10]);
			}

			// The description cell gets the standard font explicitly.
			if (description != null)
			{
				row.SubItems[11].Font = this.StandardFont;
				row.SubItems[11].Text = description;
			}
			else
			{
                ClearSubItem(row.SubItems[11]);
			}
		}

		/// <summary>
		/// Returns an empty list when nothing is selected. Otherwise the current entity comes
		/// first, followed by the selected rows' entities without duplicates.
		/// </summary>
		protected override List<Entity> GetSelectedEntities()
		{
			var entities = new List<Entity>();

			if (this.ListView.SelectedItems.Count == 0)
				return entities;

			Entity entity = this.GetCurrentEntity();
			if (entity != null)
				entities.Add(entity);

			foreach (ClvItem item in this.ListView.SelectedItems)
			{
				// With the flag off, the loop stops as soon as one entity is found. If there is a
				// current entity, no rows are added at all; otherwise the first entity-tagged row
				// is the only one taken.
				if (FeatureFlags.Options.SelAllEscThrBarAll == false && entities.Count > 0)
				{
					//	get out of the loops
					break;
				}

				// Key rows expand to all controls under that key only when the flag is on; with it
				// off, they contribute nothing.
				if (item.Tag is string)
				{
					if (FeatureFlags.Options.SelAllEscThrBarAll == true)
					{
						string key = (string)item.Tag;
						if ( this._names != null && this._names.ContainsKey(key))
						{
							foreach (BowTieControl slave in this._names[key])
								if (!entities.Contains(slave))
									entities.Add(slave);
						}
					}
				}
				else if(item.Tag is Entity)
				{
					var tagEntity = (Entity)item.Tag;
					if (!entities.Contains(tagEntity))
						entities.Add(tagEntity);
				}
            }
            return entities;
		}

		/// <summary>
		/// Disposes the component container when called from Dispose, then lets the base release
		/// its resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}
	}
}
