/*
 * Edits which effectiveness each organisational unit gives to one or more bow-tie controls, shown
 * as a tree list with an org-unit column and an effectiveness column. LoadControls gathers the org
 * units of each control's nearest bow-tie group and builds one row object per tree node, merging
 * the controls' current performances into a single shown value. Hovering over an editable
 * effectiveness cell puts a drop-down into that cell; picking a value changes only the row object,
 * marks it changed and raises EditCommitted. The rows reach the model only when the selection
 * context signals SomethingChangedOutside: the changed rows are then written as one command
 * transaction that adds, edits or removes Performance entities. Case-file and transaction events
 * reload the list, and a reload asked for while a transaction is open waits until that transaction
 * ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Tordaza.Windows.Forms;
using System.Drawing;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using System.Linq;
using static Tordaza.BowTieXP.Data.EntityUtility;

namespace ActionEnumeration
{
	public sealed class EffectivenessEditorControl : UserControl
	{
        /// <summary>
        /// Kept only so that a reload after an outside change can pass the same container back into
        /// LoadControls.
        /// </summary>
        IBowTieList shownComponent = null;

        EditorHelper componentPage = null;

        BowTieCaseFile bowTieCaseFile = null;

        ComboBox effectivnessCombo;
        ClvListView clvListView;
        ClvColumnHeader clvColumnHeader1;
        ClvColumnHeader clvColumnHeader2;
        Button calculateButton;

        /// <summary>
        /// True while hosted by the forms designer, where the shared icon lists are not loaded.
        /// </summary>
        bool design = LicenseManager.UsageMode == LicenseUsageMode.Designtime;

        /// <summary>
        /// True between TransactionBegun and TransactionEnded; while set, reloads are put off.
        /// </summary>
        bool changed = false;
        /// <summary>
        /// Records that a reload was asked for during a transaction, so CM_TransactionTerminated
        /// runs it once the transaction ends.
        /// </summary>
        bool firedAfterComplete = false;
        /// <summary>
        /// Set when the user picks a new value and cleared after a commit or reload;
        /// HasPendingChanges reports it.
        /// </summary>
        bool done = false;
        
		/// <summary>
		/// The case file's null value for Effectiveness, standing for an org unit with no
		/// Performance on a control.
		/// </summary>
		Effectiveness defaultEffectiveness = null;

        int comboHeight = -1;


        /// <summary>
        /// The controls being edited; every entry is also a key of orgUnitMap after
        /// FillMapIncludedOrgUnits.
        /// </summary>
        BowTieControl[] shownControls = new BowTieControl[0];
		/// <summary>
		/// For each control, the org units of its bow-tie group, or an empty list when no group was
		/// found.
		/// </summary>
		Dictionary<BowTieControl, List<OrgUnit>> orgUnitMap = new Dictionary<BowTieControl, List<OrgUnit>>();
		/// <summary>
		/// Union of the org units of all affected groups, in first-seen order; only these rows can
		/// be edited.
		/// </summary>
		List<OrgUnit> allValidOrgUnits = new List<OrgUnit>();
		/// <summary>
		/// Groups whose org-unit collections are watched by the EntityAdded and EntityDeleted
		/// handlers.
		/// </summary>
		List<BowTieGroup> affectedBowTieGroups = new List<BowTieGroup>();


        System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Subscribes to the CommandManager singleton, so Dispose must unsubscribe or the singleton
		/// keeps this control reachable. Leaving the control or list, or losing focus, saves the
		/// combo's choice into its row and closes the combo.
		/// </summary>
		public EffectivenessEditorControl()
		{
			InitializeComponent();
            CommandManager.Inst.TransactionBegun += new EventHandler(CM_TransactionBegun);
            CommandManager.Inst.TransactionEnded += new EventHandler(CM_TransactionTerminated);
            InitializeCombo();
            this.MouseLeave += new EventHandler(PerformancesEditControl_MouseLeave);
            clvListView.MouseLeave += new EventHandler(PerformancesEditControl_MouseLeave);
            this.LostFocus += new EventHandler(PerformancesEditControl_MouseLeave);
            // Loads the image list once at construction; later DPI changes reload it through
            // RescaleConstantsForDpi.
            ClvListView_DpiChangedAfterParent(this.GetDeviceDpi(), this.GetDeviceDpi());
		}


        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            ClvListView_DpiChangedAfterParent(deviceDpiOld, deviceDpiNew);
        }

        private void ClvListView_DpiChangedAfterParent(int deviceDpiOld, int deviceDpiNew)
        {
            if (!design)
                clvListView.SmallImageList = Icons.Inst.GetEntityTreeSmallImageList(this);
        }

        /// <summary>
        /// Hover editing is switched off while the list is rebuilt, so no handler reaches a
        /// half-filled list.
        /// </summary>
        private void AddMouseMove()
        {
            clvListView.MouseMove += new MouseEventHandler(clvListView_MouseMove);
            clvListView.Leave += new EventHandler(PerformancesEditControl_MouseLeave);
        }

        private void RemoveMouseMove()
        {
            // Removing a fresh delegate works because delegates compare equal when they have the
            // same target and method.
            clvListView.MouseMove -= new MouseEventHandler(clvListView_MouseMove);
            clvListView.Leave -= new EventHandler(PerformancesEditControl_MouseLeave);
        }

        void PerformancesEditControl_MouseLeave(object sender, EventArgs e)
        {
            WriteSelectedBack();
            HideCombo();
        }

        /// <summary>
        /// Only the second cell of an editable row gets the combo. Any other cell, a display-only
        /// row or empty space closes it. Moving within the cell already being edited changes
        /// nothing, because the combo's Tag holds that cell.
        /// </summary>
        void clvListView_MouseMove(object sender, MouseEventArgs e)
        {
            ClvSubItem subItemUnderMouse = clvListView.GetItemUnderMouse() as ClvSubItem;

            if (subItemUnderMouse != null)
            {
                ClvItem itemUnderMouse = subItemUnderMouse.Item;

                OrgUnitRow combodata = (OrgUnitRow)itemUnderMouse.Tag;
                if(combodata.IsDisplayOnly){
                    HideCombo();
                    return;
                }

                if (itemUnderMouse.SubItems[1] != subItemUnderMouse)
                {
                    HideCombo();
                    return;
                }

                if ((object)subItemUnderMouse != effectivnessCombo.Tag)
                {
                    SwitchToEditing((ClvSubItem)subItemUnderMouse);
                }
            }
            else
            {
                HideCombo();
            }
        }


        /// <summary>
        /// Runs after any command transaction. If a reload was put off while the transaction was
        /// open, it runs now.
        /// </summary>
        void CM_TransactionTerminated(object sender, EventArgs e)
        {
            changed = false;
            if (firedAfterComplete) SomethingChangedOutside();
        }

        void CM_TransactionBegun(object sender, EventArgs e)
        {
            changed = true;
        }


		/// <summary>
		/// Detaches from the singleton, the case file and the selection context, so none of them
		/// keeps calling this control after disposal.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                CommandManager.Inst.TransactionBegun -= new EventHandler(CM_TransactionBegun);
                CommandManager.Inst.TransactionEnded -= new EventHandler(CM_TransactionTerminated);
                RemoveBowTieCaseFileEvents();
                RemoveComponentEvents();
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}


        public string DisplayName
        {
            get
            {
                return UiText.PerformancesEditControl;
            }
        }


        /// <summary>
        /// Rebuilds everything from scratch. ResetControl clears the old state and detaches the
        /// case file, then the case file is taken from the first control. Any row edits not yet
        /// committed are dropped, so done ends up false. An empty list leaves the control blank
        /// with no case file.
        /// </summary>
        public void LoadControls(List<Entity> comps, IBowTieList componentContainer)
        {
            ResetControl();


            shownComponent = componentContainer;
			shownControls = comps.Cast<BowTieControl>().ToArray();

			if(shownControls.Length != 0)
			{
				BowTieCaseFile = shownControls[0].OwningBowTieCaseFile;
				FillPropertyHeaders();
				FillMapIncludedOrgUnits();
				ReloadClvList();
			}
            
            done = false;
        }


        
        /// <summary>
        /// Reloads the list from the current controls. If a transaction is open, such as the one
        /// RemoveSelfFromTemporaryHiddenList starts, the reload is only flagged. It then runs once
        /// from CM_TransactionTerminated instead of once per entity event.
        /// </summary>
        private void SomethingChangedOutside()
        {
            if (changed)
            {
                firedAfterComplete = true;
                return;
            }

            firedAfterComplete = false;

            // The list is copied first because LoadControls starts by clearing shownControls.
            List<Entity> entities = shownControls.Cast<Entity>().ToList();
            
            LoadControls(entities, shownComponent);
        }

        internal EditorHelper SelectionContext
        {
            get
            {
                return componentPage;
            }
            // Handlers move from the old context to the new one, so only the current page's signal
            // triggers a commit.
            set
            {
                if (componentPage != value)
                {
                    RemoveComponentEvents();
                    componentPage = value;
                    AddComponentEvents();
                }
            }
        }

        void AddComponentEvents()
        {
            if (SelectionContext == null) return;
            SelectionContext.SomethingChangedOutside += new EventHandler(SelectionContext_SomethingChangedOutside);
        }

        /// <summary>
        /// The page's outside-change signal is what writes pending row edits into the model.
        /// </summary>
        void SelectionContext_SomethingChangedOutside(object sender, EventArgs e)
        {
            RemoveSelfFromTemporaryHiddenList();
        }

        void RemoveComponentEvents()
        {
            if (SelectionContext == null) return;
            SelectionContext.SomethingChangedOutside -= new EventHandler(SelectionContext_SomethingChangedOutside);
        }

        public bool ReadOnly { get; set; }

		void FillPropertyHeaders()
		{
			if(this.BowTieCaseFile == null) return;
			
			clvColumnHeader1.Text = BowTieCaseFile.GetTypeDescription(typeof(OrgUnit));
			clvColumnHeader2.Text = BowTieCaseFile.GetTypeDescription(typeof(Effectiveness));
		}

        public bool HasPendingChanges()
        {
            return done;
        }

        public event EventHandler EditCommitted;

		/// <summary>
		/// Called once for each cell whose value actually changes. It marks edits as pending, asks
		/// the page to refresh its indicator and notifies listeners.
		/// </summary>
		void CompleteChanged()
		{
            done = true;
            if(SelectionContext != null) SelectionContext.UpdateDoneImage();
			if(EditCommitted != null)
				EditCommitted(this, new EventArgs());
		}


        /// <summary>
        /// Swapping the case file moves the event handlers to the new file and reloads the default
        /// effectiveness and column captions. Setting the same instance again does nothing.
        /// </summary>
        BowTieCaseFile BowTieCaseFile
        {
            get { return bowTieCaseFile; }
            set
            {
                if ((object)bowTieCaseFile != value)
                {
                    RemoveBowTieCaseFileEvents();
                    bowTieCaseFile = value;
                    BowTieCaseFileChanged();
                    if (BowTieCaseFile != null)
                    {
                        defaultEffectiveness = (Effectiveness)BowTieCaseFile.GetNullValueForType(typeof(Effectiveness));
                    }
                    else
                    {
                        defaultEffectiveness = null;
                    }
                    FillPropertyHeaders();
                }
            }
        }

		void BowTieCaseFileChanged()
		{
			if(BowTieCaseFile == null)
				return;

			BowTieCaseFile.TypeOrPropertyDescriptionChanged += new EventHandler(bowTieCaseFile_TypeOrPropertyDescriptionChanged);
			BowTieCaseFile.EntityAdded += new EntityAddedEventHandler(bowTieCaseFile_EntityAdded);
			BowTieCaseFile.EntityDeleted += new EntityDeletedEventHandler(bowTieCaseFile_EntityDeleted);
		}

		void RemoveBowTieCaseFileEvents()
		{
			if(BowTieCaseFile == null)
				return;

			BowTieCaseFile.TypeOrPropertyDescriptionChanged -= new EventHandler(bowTieCaseFile_TypeOrPropertyDescriptionChanged);
			BowTieCaseFile.EntityAdded -= new EntityAddedEventHandler(bowTieCaseFile_EntityAdded);
			BowTieCaseFile.EntityDeleted -= new EntityDeletedEventHandler(bowTieCaseFile_EntityDeleted);
		}

		void bowTieCaseFile_TypeOrPropertyDescriptionChanged(object sender, EventArgs e)
		{
			FillPropertyHeaders();
		}

		/// <summary>
		/// A new org unit in a watched group changes the rows, so the list reloads. A new
		/// effectiveness only changes the choices, so the open combo is saved and closed, and the
		/// next hover rebuilds its items.
		/// </summary>
		void bowTieCaseFile_EntityAdded(object sender, EntityAddedEventArgs e)
		{
            if (e.AddedEntity is OrgUnit && e.Collection.Owner is BowTieGroup && affectedBowTieGroups.Contains((BowTieGroup)e.Collection.Owner))
            {
                SomethingChangedOutside();
            }
            else if (e.AddedEntity is Effectiveness && !Entity.IsLinkCollection(e.Collection))
            {
                WriteSelectedBack();
                HideCombo();
            }
        }

		/// <summary>
		/// An org unit deleted from an owning (non-link) collection is reloaded wherever it was,
		/// because it may appear as a row. Deletion from a link collection only matters when the
		/// link belongs to a watched group. A deleted effectiveness may be the value some rows
		/// show, so it reloads as well.
		/// </summary>
		void bowTieCaseFile_EntityDeleted(object sender, EntityDeletedEventArgs e)
		{
            if ((e.DeletedEntity is OrgUnit && (!Entity.IsLinkCollection(e.Collection) || (e.Collection.Owner is BowTieGroup && affectedBowTieGroups.Contains((BowTieGroup)e.Collection.Owner)))))
            {
                SomethingChangedOutside();
            }
            else if(e.DeletedEntity is Effectiveness && !Entity.IsLinkCollection(e.Collection))
            {
                SomethingChangedOutside();
			}
		}

		void InitializeCombo()
		{
			effectivnessCombo = new ComboBox();
			effectivnessCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			comboHeight = effectivnessCombo.Height;
		}

        /// <summary>
        /// Returns without opening if the control is read-only, the row has no data or the cell is
        /// already being edited. Any combo open elsewhere is closed first, which also clears its
        /// items.
        /// </summary>
        void SwitchToEditing(ClvSubItem subItem)
        {
            if (ReadOnly)
            {                
                HideCombo();
                return;
            }

            if (subItem == null)
            {
                HideCombo();
                return;
            }

            OrgUnitRow subItemData = subItem.Item.Tag as OrgUnitRow;

            if (subItemData == null)
            {
                HideCombo();
                return;
            }

            if ((object)subItem == effectivnessCombo.Tag)
            {
                HideCombo();
                return;
            }

            Select();
            Focus();

            HideCombo();

            Entity[] allEffectivenesItems = new Entity[0];
            if (BowTieCaseFile != null)
            {
                // The combo items are added in the order of this array, so an index into the array
                // is also an index into the combo.
                allEffectivenesItems = BowTieCaseFile.GetAllEntitiesForBinding(typeof(Effectiveness));
                foreach (Entity entity in allEffectivenesItems)
                {
                    EffectivenessItem item = new EffectivenessItem((Effectiveness)entity);                    
                    effectivnessCombo.Items.Add(item);
                }
            }
            var comboBoxIndex = -1;
            // A row showing several values has a null effectiveness and leaves the combo with no
            // selection.
            if (subItemData.Effectiveness != null)
                comboBoxIndex = Array.IndexOf(allEffectivenesItems, subItemData.Effectiveness);
            // Set combo to cells CURRENT state
            if (comboBoxIndex >= 0) effectivnessCombo.SelectedIndex = comboBoxIndex;
			
			// Hooked only after the starting selection is set, so showing the current value does
			// not count as an edit.
			effectivnessCombo.SelectedIndexChanged += new EventHandler(effectivnessCombo_SelectedIndexChanged);

			// The Tag links the combo to its cell; WriteSelectedBack and HideCombo both rely on
			// it.
			effectivnessCombo.Tag = subItem;
			subItem.ItemControl = effectivnessCombo;
			subItem.ControlResizeBehavior = ControlResizeBehavior.BothFit;
			
			effectivnessCombo.Focus();
            effectivnessCombo.Select();
        }

        private void effectivnessCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            WriteSelectedBack();
        }

        /// <summary>
        /// Copies the combo's choice into the row under edit. Nothing happens when no cell is being
        /// edited, no item is chosen or the row is display-only. Choosing the value the row already
        /// holds, compared by reference, neither marks it changed nor sets done.
        /// </summary>
        void WriteSelectedBack()
        {
            if(effectivnessCombo == null) return;
            if(effectivnessCombo.Tag == null) return;

            ClvSubItem cellItem = (ClvSubItem)effectivnessCombo.Tag;
            EffectivenessItem comboItem = effectivnessCombo.SelectedItem as EffectivenessItem;
            if (comboItem != null && comboItem.Effectiveness != null && (cellItem.Item.Tag as OrgUnitRow) != null && !((OrgUnitRow)cellItem.Item.Tag).IsDisplayOnly)
            {
                if ((object)((OrgUnitRow)cellItem.Item.Tag).Effectiveness != (object)comboItem.Effectiveness)
                {
                    ((OrgUnitRow)cellItem.Item.Tag).Changed = true;
                    ((OrgUnitRow)cellItem.Item.Tag).Effectiveness = comboItem.Effectiveness;
					SetupItemColors(cellItem.Item);
					CompleteChanged();
				}
            }
        }

        /// <summary>
        /// Unhooks the selection handler before clearing the items, so emptying the combo does not
        /// write a blank choice back. It then takes the combo out of its cell and returns focus to
        /// the list.
        /// </summary>
        void HideCombo()
        {
            if (effectivnessCombo == null) return;
            if (effectivnessCombo.Tag == null) return;

            if (componentPage != null) componentPage.SetTemporaryHidden(this, true);

            effectivnessCombo.SelectedIndexChanged -= new EventHandler(effectivnessCombo_SelectedIndexChanged);
            ClvSubItem cellItem = (ClvSubItem)effectivnessCombo.Tag;
            effectivnessCombo.Items.Clear();
            effectivnessCombo.SelectedIndex = -1;
            cellItem.ItemControl = null;
            effectivnessCombo.Tag = null;

			clvListView.Focus();
        }


        /// <summary>
        /// Finds the nearest bow-tie group of each control, or else the group above the selection
        /// context's component owner. For example, with control A in group G1 holding X and Y and
        /// control B in G2 holding Y, the map is A→[X,Y] and B→[Y], allValidOrgUnits is [X,Y] and
        /// both groups are watched.
        /// </summary>
        void FillMapIncludedOrgUnits()
        {
            orgUnitMap.Clear();
            allValidOrgUnits.Clear();
            affectedBowTieGroups.Clear();

            foreach (BowTieControl riskEntity in shownControls)
            {
				BowTieGroup group = riskEntity.GetNearestParent<BowTieGroup>();
				if(group == null)
				{
					if(SelectionContext != null && SelectionContext.ComponentControl != null && SelectionContext.ComponentControl.Owner != null)
					{
						group = SelectionContext.ComponentControl.Owner.GetNearestParent<BowTieGroup>();
					}
				}

				orgUnitMap[riskEntity] = new List<OrgUnit>();

                if (group != null)
                {
                    orgUnitMap[riskEntity].AddRange(group.OrgUnits);

                    // Each group adds its org units to the union only once, even when several
                    // controls share it.
                    if (!affectedBowTieGroups.Contains(group))
                    {
                        affectedBowTieGroups.Add(group);
                        foreach (OrgUnit ou in group.OrgUnits)
                        {
                            if (!allValidOrgUnits.Contains(ou)) allValidOrgUnits.Add(ou);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Clears all state and sets the case file to null, which also detaches from its events.
        /// </summary>
        public void ResetControl()
        {
            shownComponent = null;
            done = false;

            if (effectivnessCombo != null)
            {
                effectivnessCombo.Items.Clear();

                effectivnessCombo.SelectedIndexChanged -= new EventHandler(effectivnessCombo_SelectedIndexChanged);

                effectivnessCombo.Tag = null;
            }
            shownControls = new BowTieControl[0];
            orgUnitMap.Clear();
            allValidOrgUnits.Clear();
            affectedBowTieGroups.Clear();
            ClearClvList();
            BowTieCaseFile = null;
        }

        void ClearClvList()
        {
            clvListView.Items.Clear();
        }

        /// <summary>
        /// Collects the distinct effectiveness values this org unit has on the controls whose group
        /// contains it. A control with no matching Performance adds the default. For example, one
        /// control rated High and another with no Performance gives [High, default]; two controls
        /// with no Performance give [default].
        /// </summary>
        List<Effectiveness> GetAppliedEffectiveness(OrgUnit ou)
        {
            List<Effectiveness> res = new List<Effectiveness>();

            if (ou.IsNullValue) return res;

            foreach (BowTieControl ctrl in orgUnitMap.Keys)
            {
                if (orgUnitMap[ctrl].Contains(ou))
                {
					Effectiveness eff = defaultEffectiveness;
					var performance = ctrl.Performances.FirstOrDefault(perf => perf.OrgUnit == ou);
                    if (performance != null)
					{
						eff = performance.Effectiveness;
					}
					if(!res.Contains(eff)) res.Add(eff);
                }
            }

            return res;
        }
        private sealed class EffectivenessItem
        {
            public EffectivenessItem(Effectiveness e)
            {
                Effectiveness = e;
            }
            public Effectiveness Effectiveness { get; set; }

            public override string ToString()
            {
                if (Effectiveness != null)
                {
                    if (Effectiveness.IsNullValue)
                        return "";
                    return Effectiveness.Description;
                }
                return "";
            }
        }

        private sealed class OrgUnitRow
        {
            public OrgUnit OrgUnit { get; set; }
            public bool IsDisplayOnly { get; set; }
            public Effectiveness Effectiveness { get; set; }
            public bool IsDisjunctOrgUnit { get; set; }
            public bool Changed { get; set; }

            /// <summary>
            /// PopulateEntityData leaves Effectiveness null for an editable row only when the
            /// controls disagree, so null here means mixed values.
            /// </summary>
            public bool ShowsMultipleValues
            {
                get
                {
                    return Effectiveness == null && !IsDisplayOnly;
                }
            }
        }

        /// <summary>
        /// An org unit is disjunct when it is in the groups of some shown controls but not of
        /// others. In the A/B example above, X is disjunct and Y is not. With a single control
        /// nothing is disjunct. The loop compares each map entry against the first control's
        /// membership.
        /// </summary>
        bool IsCurrentOrgUnitPartOfDisjunctSet(OrgUnit ou)
        {
            if (!allValidOrgUnits.Contains(ou)) return true;

            if (!(shownControls.Length > 1)) return false;

            bool occurInFirst = orgUnitMap[shownControls[0]].Contains(ou);
            foreach (BowTieControl ctrl in orgUnitMap.Keys)
            {
                bool occurLater = orgUnitMap[ctrl].Contains(ou);
                if (occurLater != occurInFirst)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the org-unit tree from the union list and adds a row for each node. A node whose
        /// org unit is not in allValidOrgUnits becomes a display-only row.
        /// </summary>
        private void ReloadClvList()
        {
            List<EntityItem> excerptTreeEntities = EntityUtility.Inst.BuildExcerptTree(this.allValidOrgUnits.Cast<Entity>().ToList<Entity>());
            
            RemoveMouseMove();

            clvListView.BeginUpdate();
			ClearClvList();
            foreach (EntityItem item in excerptTreeEntities)
            {
                AddEntityItemRecursive(clvListView.Items, item);
            }
            clvListView.EndUpdate();
            AddMouseMove();
        }

        /// <summary>
        /// An editable row shows the single value all controls share, or null when they disagree.
        /// Display-only rows keep a null value and are never edited.
        /// </summary>
        private OrgUnitRow PopulateEntityData(OrgUnit ou)
        {
			OrgUnitRow res = new OrgUnitRow();
			
			res.Changed = false;
			res.OrgUnit = ou;
            res.IsDisplayOnly = !allValidOrgUnits.Contains(ou);
            if (!res.IsDisplayOnly)
            {
                res.IsDisjunctOrgUnit = IsCurrentOrgUnitPartOfDisjunctSet(ou);
                Effectiveness eff = defaultEffectiveness;
                List<Effectiveness> shownPerformances = GetAppliedEffectiveness(ou);
                if (shownPerformances.Count == 1)
                {
                    eff = shownPerformances[0];
                }
                if (shownPerformances.Count > 1)
                {
                    eff = null;
                }
                res.Effectiveness = eff;
            }
			return res;
        }

        /// <summary>
        /// Pads each item to the column count so that SubItems[1], which the hover and color code
        /// use, always exists.
        /// </summary>
        void AddEntityItemRecursive(ClvItemCollection cpItems, EntityItem i)
        {
            OrgUnit ouItem = i.Tag as OrgUnit;            
            OrgUnitRow data = PopulateEntityData(ouItem);

            ClvItem item = new ClvItem();

			while (item.SubItems.Count < clvListView.Columns.Count)
				item.SubItems.Add(new ClvSubItem());

            item.Text = ouItem.Text;
            item.Expanded = true;
            item.Tag = data;
            item.ImageIndex = (int)ouItem.TreeViewImageIndex;
			
			SetupItemColors(item);
			
            cpItems.Add(item);

            foreach (EntityItem childItem in i.Items)
            {
                AddEntityItemRecursive(item.Items, childItem);
            }
        }

        /// <summary>
        /// Display-only rows are greyed out. Disjunct rows are italic with a yellow first cell. A
        /// mixed row shows the multiple-values placeholder. Otherwise the cell is blank for the
        /// null value, or shows the effectiveness description in its own colors.
        /// </summary>
        private void SetupItemColors(ClvItem item)
        {
			OrgUnitRow entityData = (OrgUnitRow)item.Tag;
			if(entityData.IsDisplayOnly)
			{
				item.SetItemRowColors(Color.FromArgb(125, 125, 125), Color.FromArgb(250, 250, 250));
				item.DrawImageDisabled = true;
				return;
			}

			if(entityData.IsDisjunctOrgUnit)
			{
				item.Font = new Font(item.Font, FontStyle.Italic);
				item.SubItems[0].BackColor = Color.LightYellow;
            }

            if (entityData.ShowsMultipleValues)
            {
                item.SubItems[1].Text = "(" + UiText.RiskAssessmentsControl_MultipleValues + ")";
                item.SubItems[1].BackColor = Color.LightYellow;
                item.SubItems[1].ForeColor = Color.Gray;
            }
            else
            {
                item.SubItems[1].ForeColor = Color.Black;
                item.SubItems[1].BackColor = Color.White;
                item.SubItems[1].Text = "";
                if (!entityData.Effectiveness.IsNullValue)
                {
                    item.SubItems[1].Text = entityData.Effectiveness.Description;
                    item.SubItems[1].ForeColor = entityData.Effectiveness.TextColor;
                    item.SubItems[1].BackColor = entityData.Effectiveness.Color;
                }
            }
        }

        /// <summary>
        /// Writes pending row edits into the model. It does nothing when the control is read-only,
        /// disabled or has no pending edits. The open combo's choice is saved first so it is
        /// included.
        /// </summary>
        void RemoveSelfFromTemporaryHiddenList()
        {
            if (ReadOnly) return;

            if (!Enabled) return;
            if (!done) return;
            WriteSelectedBack();
            HideCombo();
            OrgUnitRow[] changed = GetChangedItems();
            if (changed.Length != 0)
            {
                if (BowTieCaseFile == null) throw new ApplicationException(UiText.PerformancesEditControl_GrowingStackImmenent);
                // All changes go into one transaction. The entity events they raise arrive while
                // changed is true, so the list reloads only once, when the transaction ends.
                CommandManager.Inst.BeginTransaction(BowTieCaseFile.ToTerm(UiText.PerformancesEditControl_EditPerformanceM));
                foreach (OrgUnitRow data in changed)
                {
                    OrgUnit ou = data.OrgUnit;
                    Effectiveness eff = data.Effectiveness;

                    // A changed row always got a non-null value from the combo, so a null here
                    // stops the commit.
                    if (eff == null) throw new ApplicationException(UiText.PerformancesEditControl_GrowingStackImmenent);

                    bool defaultValue = eff.IsNullValue;

                    // Each change is applied to every shown control whose group contains the org
                    // unit. Choosing the null value removes an existing Performance. Any other
                    // value edits the existing Performance or creates one; nothing is created for
                    // the null value.
                    foreach (BowTieControl node in shownControls)
                    {
                        if (orgUnitMap[node].Contains(ou))
                        {
							Performance performance = GetPerformanceFromNodeAndOrgUnit(node, ou);

							if (performance != null)
							{
								if (defaultValue)
								{
									bool worked = node.Performances.Remove(performance);
								}
								else
								{
									performance.BeginEdit();
									performance.Effectiveness = eff;
									performance.EndEdit();
								}
							}
							else
							{
                                if (!defaultValue)
                                {
                                    performance = (Performance)Activator.CreateInstance(typeof(Performance), node.OwningBowTieCaseFile);
                                    performance.Effectiveness = eff;
									performance.OrgUnit = ou;
                                    node.Performances.Add(performance);
                                }
							}
						}
					}
                }
                CommandManager.Inst.EndTransaction();
                // Rows are cleared only after the transaction ends. The reload it triggers
                // replaces these rows anyway.
                foreach (OrgUnitRow row in changed) row.Changed = false;
                done = false;
            }
        }

		/// <summary>
		/// SingleOrDefault expects at most one Performance per org unit on a node; more than one
		/// makes it throw, while GetAppliedEffectiveness takes the first match.
		/// </summary>
		Performance GetPerformanceFromNodeAndOrgUnit(BowTieControl node, OrgUnit ou)
		{
			return node.Performances.Where(perf => perf.OrgUnit == ou).SingleOrDefault();
        }

        /// <summary>
        /// Walks the whole tree depth-first, including collapsed child rows, and returns every row
        /// marked as changed.
        /// </summary>
        OrgUnitRow[] GetChangedItems()
        {
            List<OrgUnitRow> changed = new List<OrgUnitRow>();
            GetChangedItems(clvListView.Items, changed);
            return changed.ToArray();
        }


        void GetChangedItems(ClvItemCollection itemCollection, List<OrgUnitRow> changed)
        {
            foreach (ClvItem item in itemCollection)
            {
                ClvItem actualItem = item;
                OrgUnitRow data = (OrgUnitRow)actualItem.Tag;
                if(data.Changed) changed.Add(data);

                GetChangedItems(actualItem.Items, changed);
            }
        }


        /// <summary>
        /// Shows the number of performances on the control when exactly one control is shown;
        /// otherwise the button text is set to empty.
        /// </summary>
        private void CalculateButton_Click(object sender, EventArgs e)
        {
            string performancesCount = String.Empty;
            if (shownControls != null)
            {
                if (shownControls.Length == 1)
                {
                    performancesCount = shownControls[0].Performances.Count.ToString();
                }
            }
            calculateButton.Text = performancesCount;
        }

        /// <summary>
        /// Builds the two-column tree list that fills the control and a hidden button anchored
        /// bottom-right. The column captions stay empty until FillPropertyHeaders sets them from
        /// the case file.
        /// </summary>
        void InitializeComponent()
        {
            clvListView = new ClvListView();
            clvColumnHeader1 = new ClvColumnHeader();
            clvColumnHeader2 = new ClvColumnHeader();
            calculateButton = new Button();
            SuspendLayout();
            // 
            // clvListView
            // 
            clvListView.AllowMultiColumnSort = true;
            clvListView.Columns.AddRange(new ClvColumnHeader[] { clvColumnHeader1, clvColumnHeader2 });
            clvListView.ColumnSortColor = SystemColors.Window;
            clvListView.Dock = DockStyle.Fill;
            clvListView.HideSelection = false;
            clvListView.Location = new Point(0, 0);
            clvListView.Name = "clvListView";
            clvListView.NonReorderableColumnsFromLeft = 1;
            clvListView.ShowPlusMinus = true;
            clvListView.ShowTreeLines = true;
            clvListView.Size = new Size(454, 245);
            clvListView.TabIndex = 2;
            clvListView.VerticalScrollBarValue = 0;
            // 
            // clvColumnHeader1
            // 
            clvColumnHeader1.BackColor = SystemColors.Control;
            clvColumnHeader1.DefaultSortOrder = System.Windows.Forms.SortOrder.None;
            clvColumnHeader1.MinimumWidth = 100;
            clvColumnHeader1.SortDataType = SortDataType.String;
            clvColumnHeader1.Tag = null;
            clvColumnHeader1.Text = "";
            clvColumnHeader1.Width = 200;
            // 
            // clvColumnHeader2
            // 
            clvColumnHeader2.BackColor = SystemColors.Control;
            clvColumnHeader2.DefaultSortOrder = System.Windows.Forms.SortOrder.None;
            clvColumnHeader2.DisplayIndex = 1;
            clvColumnHeader2.SortDataType = SortDataType.String;
            clvColumnHeader2.Tag = null;
            clvColumnHeader2.Text = "";
            clvColumnHeader2.Width = 150;
            // 
            // calculateButton
            // 
            calculateButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            calculateButton.Location = new Point(369, 206);
            calculateButton.Name = "calculateButton";
            calculateButton.Size = new Size(75, 23);
            calculateButton.TabIndex = 3;
            calculateButton.Text = "calculate";
            calculateButton.UseVisualStyleBackColor = true;
            calculateButton.Visible = false;
            calculateButton.Click += new EventHandler(CalculateButton_Click);
            // 
            // EffectivenessEditorControl
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(calculateButton);
            Controls.Add(clvListView);
            Name = "PerformancesEditControl";
            Size = new Size(454, 245);
            ResumeLayout(false);
        }
    }

}
