/*
 * Builds the checkout list view's top-level container rows for compliance frameworks, audits,
 * incidents and wiki groups, fills them with item rows, and carries row state across a rebuild.
 * Each container row gets a default expanded state from a form field, which a saved flag in
 * rowRegistry overrides when that flag has a value. The row is registered in
 * expansionState.MainContainerItems under its item type, added to itemListView, and then given
 * child rows through AddItemRow. Incidents are nested under group rows built from a configurable
 * grouping chain. SaveExpansionState snapshots the rows into explorerNodes and
 * RestoreExpansionState replays and then clears that snapshot, so a save has to come before a
 * restore.
 */
using Tordaza.Windows.Forms;
using Northwoods.Go;
using Tordaza.BowTieXP;
using System.Windows.Forms.DataVisualization.Charting;
using System.IO.Compression;

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlClient;
using Tordaza.BowTieXP.Data;
using System.Web;
using BowTieServer.Shared.Cfe;

namespace ActionEnumeration
{
    public sealed partial class CheckoutForm : Form
    {
        /// <summary>
        /// Adds the compliance frameworks container and one child row per framework, all under the
        /// repository id of the list.
        /// </summary>
        private void AddComplianceFrameworksNode ( SelectableItemList pSelectableItemList, BowTieCaseFile bowTieCaseFile )
        {
            ClvItem itemComplianceFrameworksContainer = new ClvItem ( bowTieCaseFile.ToTerm ( StringTable.GetResourceString ( 154857 ) ) );
            itemComplianceFrameworksContainer.SetItemRowColors ( accentColor, Color.LightYellow );

            itemComplianceFrameworksContainer.Expanded = complianceFrameworkExpanded;
            // The saved flag only wins when it has a value, so a first build uses
            // complianceFrameworkExpanded.
            if (this.rowRegistry.SavedFlag4.HasValue)
                itemComplianceFrameworksContainer.Expanded = this.rowRegistry.SavedFlag4.Value;

            itemComplianceFrameworksContainer.Font = new Font ( itemComplianceFrameworksContainer.Font, FontStyle.Bold );
            itemComplianceFrameworksContainer.ImageIndex = 1;
            itemComplianceFrameworksContainer.SelectedImageIndex = 1;

            // The container's tag carries no item and an empty Guid, so the expansion save and
            // restore walk skips it; IsDisabled copies the permission flag as it is.
            itemComplianceFrameworksContainer.Tag = new ItemTag ( null, null, Guid.Empty ) { IsDisabled = pSelectableItemList.CanCheckoutForAddingComplianceFrameworks };

            auditNode = itemComplianceFrameworksContainer;
            this.expansionState.MainContainerItems[typeof ( ComplianceFrameworkItem )] = itemComplianceFrameworksContainer;

            // Sub-item cells are prepared before the container joins the view and before any child
            // rows are attached.
            this.EnsureSubItems ( itemComplianceFrameworksContainer );

            itemListView.Items.Add ( itemComplianceFrameworksContainer );

            ClvItem itemComplianceFrameworkEntry;
            foreach (var cmp in pSelectableItemList.ComplianceFrameworks)
                itemComplianceFrameworkEntry = AddItemRow ( itemComplianceFrameworksContainer, null, cmp, pSelectableItemList.RepositoryId );
        }


        /// <summary>
        /// Same pattern as the compliance frameworks container, using auditExpanded and SavedFlag5,
        /// with an org-units text added to each audit row.
        /// </summary>
        private void AddAuditsNode ( SelectableItemList pSelectableItemList, BowTieCaseFile bowTieCaseFile )
        {
            ClvItem itemAudistsContainer = new ClvItem ( bowTieCaseFile.ToTerm ( StringTable.GetResourceString ( 154904 ) ) );
            itemAudistsContainer.SetItemRowColors ( accentColor, Color.LightYellow );

            itemAudistsContainer.Expanded = auditExpanded;
            if (this.rowRegistry.SavedFlag5.HasValue)
                itemAudistsContainer.Expanded = this.rowRegistry.SavedFlag5.Value;

            itemAudistsContainer.Font = new Font ( itemAudistsContainer.Font, FontStyle.Bold );
            itemAudistsContainer.ImageIndex = 3;
            itemAudistsContainer.SelectedImageIndex = 3;

            itemAudistsContainer.Tag = new ItemTag ( null, null, Guid.Empty ) { IsDisabled = pSelectableItemList.CanCheckoutForAddingAudits };

            auditItem = itemAudistsContainer;
            this.expansionState.MainContainerItems[typeof ( AuditItem )] = itemAudistsContainer;

            this.EnsureSubItems ( itemAudistsContainer );

            itemListView.Items.Add ( itemAudistsContainer );

            foreach (var cmp in pSelectableItemList.Audits)
            {
                var cmpItem = AddItemRow ( itemAudistsContainer, null, cmp, pSelectableItemList.RepositoryId );
                // Fills the column at selectedIndex with text from the audit's OrgUnits, passing
                // true and 30 to GetOrgUnitsText.
                cmpItem.SubItems[selectedIndex].Text = GetOrgUnitsText ( cmp.OrgUnits, true, 30 );
            }
        }

        /// <summary>
        /// Same container pattern, using incidentExpanded and SavedFlag7, but its children are
        /// added through AddGroupedIncidents rather than as a flat list.
        /// </summary>
        private void AddIncidentsNode ( SelectableItemList pSelectableItemList, BowTieCaseFile bowTieCaseFile )
        {
            ClvItem itemContainer = new ClvItem ( bowTieCaseFile.ToTerm ( StringTable.GetResourceString ( 154923 ) ) );
            itemContainer.SetItemRowColors ( accentColor, Color.LightYellow );

            itemContainer.Expanded = incidentExpanded;
            if (this.rowRegistry.SavedFlag7.HasValue)
                itemContainer.Expanded = this.rowRegistry.SavedFlag7.Value;

            itemContainer.Font = new Font ( itemContainer.Font, FontStyle.Bold );
            itemContainer.ImageIndex = 17;
            itemContainer.SelectedImageIndex = 17;

            itemContainer.Tag = new ItemTag ( null, null, Guid.Empty ) { IsDisabled = pSelectableItemList.CanCheckoutForAddingNewIncidents };

            bowTieGroupNode = itemContainer;
            this.expansionState.MainContainerItems[typeof ( IncidentItem )] = itemContainer;

            this.EnsureSubItems ( itemContainer );

            itemListView.Items.Add ( itemContainer );

            AddGroupedIncidents ( pSelectableItemList, itemContainer );
        }

        /// <summary>
        /// Default grouping chain whose order sets the nesting depth: an incident sits under its
        /// year group, then its quarter, then its month, and then a group named by FindOrgUnitName.
        /// </summary>
        private IGroupByParms<IncidentItem>[] BuildIncidentGroupings ()
        {
            IGroupByParms<IncidentItem>[] arGroupByParms = new IGroupByParms<IncidentItem>[4];

            arGroupByParms[0] = new GroupByParms<IncidentItem, DateTimeOffset> ( "DateAndTime", (i) => i.DateAndTime, "", GroupByDateOptions.Year );
            arGroupByParms[1] = new GroupByParms<IncidentItem, DateTimeOffset> ( "DateAndTime", (i) => i.DateAndTime, "", GroupByDateOptions.Quarter );
            arGroupByParms[2] = new GroupByParms<IncidentItem, DateTimeOffset> ( "DateAndTime", (i) => i.DateAndTime, "", GroupByDateOptions.Month );
            arGroupByParms[3] = new GroupByParms<IncidentItem, string> ( "Name", FindOrgUnitName, "", GroupByDateOptions.None );

            return arGroupByParms;
        }


        private void AddGroupedIncidents ( SelectableItemList pSelectableItemList, ClvItem parentContainer )
        {
            // The config key comes from the Incident data type, and Retrieve falls back to the
            // default chain built by BuildIncidentGroupings.
            string gbKeyPrefix = GroupByConfig.GetConfigKeyForType ( typeof ( Tordaza.BowTieXP.Data.Incidents.Incident ), "" );
            IGroupByParms<IncidentItem>[] arGroupByParmsUs = Config.Inst.GroupByConfig.Retrieve<IncidentItem> ( gbKeyPrefix, BuildIncidentGroupings () );

            // A null chain means grouping is off, and the incidents are listed directly under the
            // container.
            if (arGroupByParmsUs != null)
            {
                GroupByResult<IncidentItem> groupedIncidents = new GroupByResult<IncidentItem> ( pSelectableItemList.Incidents, arGroupByParmsUs );

                foreach (var grpCollection in groupedIncidents.Groups)
                    AddIncidentGroup ( pSelectableItemList, parentContainer, grpCollection );
            }
            else
            {
                AddIncidentItems ( parentContainer, pSelectableItemList.Incidents, pSelectableItemList.RepositoryId );
            }
        }

        /// <summary>
        /// Recursive: a leaf group holds incidents, and any other group holds nested groups, so the
        /// depth of the row tree follows the length of the grouping chain.
        /// </summary>
        private void AddIncidentGroup ( SelectableItemList pSelectableItemList, ClvItem parentItem, GroupByCollection<IncidentItem> grpCollection )
        {
            string keyName = grpCollection.DisplayKey;

            var item = CreateGroupNode ( keyName );
            item.Font = new Font ( parentItem.Font, FontStyle.Regular );
            // Links the group collection back to the row it produced.
            grpCollection.Tag = item;
            parentItem.Items.Add ( item );

            if (grpCollection.IsLeaf)
            {
                AddIncidentItems ( item, grpCollection.Leafs, pSelectableItemList.RepositoryId );
            }
            else
            {
                foreach (var grpChildCollection in grpCollection.Groups)
                    AddIncidentGroup ( pSelectableItemList, item, grpChildCollection );
            }
        }

        /// <summary>
        /// Creates a collapsed group row with its own colours. It sets no Tag, so
        /// SaveExpansionState records nothing for it and ApplyExpansionState leaves it as built.
        /// </summary>
        private ClvItem CreateGroupNode ( string name )
        {
            ClvItem item = new ClvItem ( name );

            item.SetItemRowColors ( Color.DarkBlue, Color.FromArgb ( 239, 245, 255 ) );
            item.Expanded = false;
            EnsureSubItems ( item );

            return item;
        }

        private void AddIncidentItems ( ClvItem clvItem, List<IncidentItem> mainItems, Guid repositoryId )
        {
            // Incidents are listed newest first within each parent.
            var ordMainItems = mainItems.OrderByDescending ( x => x.DateAndTime );

            foreach (var cmp in ordMainItems)
            {
                var cmpItem = AddItemRow ( clvItem, null, cmp, repositoryId );

                // DateTimeOffset.MinValue is treated as no date, which leaves column 8 untouched.
                if (cmp.DateAndTime != DateTimeOffset.MinValue)
                    cmpItem.SubItems[8].Text = cmp.DateAndTime.Date.ToShortDateString ();

                // A negative selectedIndex skips the org-unit column entirely.
                if (selectedIndex >= 0)
                {
                    string szOrg = "";
                    // The org unit is looked up by Id in selectableItems.OrgUnits; when nothing
                    // matches, the cell is left unchanged.
                    if (cmp.OrgUnit != null && cmp.OrgUnit != Guid.Empty)
                    {
                        var orgUnit = this.selectableItems.OrgUnits.FirstOrDefault ( o => o.Id == cmp.OrgUnit );
                        if (orgUnit != null)
                        {
                            szOrg = orgUnit.Name;
                            cmpItem.SubItems[selectedIndex].Text = szOrg;
                        }
                    }
                }

                cmpItem.Expanded = false;
                // The incident row's tag is read here so its flags can be passed on to the diagram
                // rows below it.
                var cmpRepoState = cmpItem.Tag as ItemTag;

                foreach (var diag in cmp.Diagrams)
                {
                    // Each of the four feature flags, when off, drops diagrams of one MethodType
                    // (compared case-insensitively); diagrams of any other MethodType are always
                    // added.
                    if (!FeatureFlags.Options.BrowserLoadLoadIncidentLinkedDiags && string.Compare ( diag.MethodType, "LinkedToIncident", true ) == 0)
                        continue;

                    if (!FeatureFlags.Options.BrowserLoadControlledSystemsDiags && string.Compare ( diag.MethodType, "ControlledSystem", true ) == 0)
                        continue;

                    if (!FeatureFlags.Options.BrowserLoadControlSystemsDiags && string.Compare ( diag.MethodType, "ControlSystem", true ) == 0)
                        continue;

                    if (!FeatureFlags.Options.BrowserLogicBoxTriplesDiags && string.Compare ( diag.MethodType, "LacTriple", true ) == 0)
                        continue;

                    // The incident is passed as the parent item of the diagram row.
                    var cmpDiagItem = AddItemRow ( cmpItem, cmp, diag, repositoryId );
                    var cmpDiagRepoState = cmpDiagItem.Tag as ItemTag;
                    // The diagram row takes IsMarked from the incident's IsExpandedByDefault and
                    // IsHighlighted from its IsBlocking.
                    cmpDiagRepoState.IsMarked = cmpRepoState.IsExpandedByDefault;
                    cmpDiagRepoState.IsHighlighted = cmpRepoState.IsBlocking;
                    // Column 9 shows the diagram's MethodType.
                    cmpDiagItem.SubItems[9].Text = diag.MethodType.ToString ();
                }
            }
        }


        /// <summary>
        /// Same container pattern as the other nodes, using showWiki and SavedFlag6, with one child
        /// row per wiki group.
        /// </summary>
        private void AddWikiGroupsNode ( SelectableItemList pSelectableItemList, BowTieCaseFile bowTieCaseFile )
        {
            ClvItem itemWikiGroupsContainer = new ClvItem ( bowTieCaseFile.ToTerm ( StringTable.GetResourceString ( 155024 ) ) );
            itemWikiGroupsContainer.SetItemRowColors ( accentColor, Color.LightYellow );

            itemWikiGroupsContainer.Expanded = showWiki;
            if (this.rowRegistry.SavedFlag6.HasValue)
                itemWikiGroupsContainer.Expanded = this.rowRegistry.SavedFlag6.Value;

            itemWikiGroupsContainer.Font = new Font ( itemWikiGroupsContainer.Font, FontStyle.Bold );
            itemWikiGroupsContainer.ImageIndex = 1;
            itemWikiGroupsContainer.SelectedImageIndex = 1;

            itemWikiGroupsContainer.Tag = new ItemTag ( null, null, Guid.Empty ) { IsDisabled = pSelectableItemList.CanCheckoutForAddingWikiGroups };

            consequencesRow = itemWikiGroupsContainer;
            this.expansionState.MainContainerItems[typeof ( WikiGroupItem )] = itemWikiGroupsContainer;

            this.EnsureSubItems ( itemWikiGroupsContainer );

            itemListView.Items.Add ( itemWikiGroupsContainer );

            foreach (var cmp in pSelectableItemList.WikiGroups)
            {
                AddItemRow ( itemWikiGroupsContainer, null, cmp, pSelectableItemList.RepositoryId );
            }
        }

        /// <summary>
        /// Auto-sizes the fixed columns, and the date column only when the config shows the add
        /// column; the name column is resized last, after the others.
        /// </summary>
        private void ResizeColumns ()
        {
            typeColumn.AutoSizeWidth ( false );
            statusColumn.AutoSizeWidth ( false );
            ownerColumn.AutoSizeWidth ( false );

            if (Config.Inst.BowTieServer_ShowAddColumnInCheckOutUI)
                dateColumn.AutoSizeWidth ( false );

            levelColumn.AutoSizeWidth ( true );
            codeColumn.AutoSizeWidth ( true );
            descriptionColumn.AutoSizeWidth ( true );

            ResizeNameColumn ();
        }

        /// <summary>
        /// SaveExpandedStates runs first, then explorerNodes is cleared so entries from an earlier
        /// snapshot can't match rows in this one.
        /// </summary>
        void SaveExpansionState ()
        {
            SaveExpandedStates ();

            explorerNodes.Clear ();

            SaveExpansionState ( itemListView.Items );
        }

        void SaveExpansionState ( ClvItemCollection clvItemCollection )
        {
            foreach (var rw in clvItemCollection)
            {
                var ipRw = rw.Tag as ItemTag;
                if (ipRw != null && ipRw.Item != null)
                {
                    // Records the row's guid, expansion and selection, storing IsPending as
                    // IsAdmin, IsExpandedByDefault as IsReadOnly and IsBlocking as IsReadWrite;
                    // ApplyExpansionState reads them back under the same names.
                    explorerNodes.Add ( new CheckoutReference () { ItemGuid = ipRw.Item.ItemId, IsAdmin = ipRw.IsPending, IsReadOnly = ipRw.IsExpandedByDefault, IsReadWrite = ipRw.IsBlocking, Expanded = rw.Expanded, Selected = rw.Selected } );
                }
                else if (rw.Tag is CheckoutState)
                {
                    CheckoutState containerState = rw.Tag as CheckoutState;
                    // isDirty is overwritten at each CheckoutState row, so the last one reached in
                    // the depth-first walk decides its value.
                    isDirty = containerState.IsBlocking;
                }

                // Recursion reaches every row, including tagless group rows, so items nested under
                // incident groups are also recorded.
                SaveExpansionState ( rw.Items );
            }
        }

        /// <summary>
        /// The snapshot is cleared after use, so a second restore without a new save matches no
        /// rows.
        /// </summary>
        void RestoreExpansionState ()
        {
            RestoreExpansionState ( itemListView.Items );

            explorerNodes.Clear ();
        }
        void RestoreExpansionState ( ClvItemCollection clvItemCollection )
        {
            foreach (var rw in clvItemCollection)
            {
                ApplyExpansionState ( rw );
                RestoreExpansionState ( rw.Items );
            }
        }

        /// <summary>
        /// Looks up the snapshot entry for the row's item by a linear scan of explorerNodes, where
        /// the first entry with a matching ItemGuid wins; a row with no match keeps its current
        /// state.
        /// </summary>
        public void ApplyExpansionState ( ClvItem clvItem )
        {
            CheckoutReference checkedOutItem = null;

            ItemTag rwState = clvItem.Tag as ItemTag;
            if (rwState != null && rwState.Item != null)
            {
                foreach (CheckoutReference cp in explorerNodes)
                {
                    if (cp.ItemGuid == rwState.Item.ItemId)
                    {
                        checkedOutItem = cp;
                        break;
                    }
                }
            }

            if (checkedOutItem != null)
            {
                clvItem.Expanded = checkedOutItem.Expanded;
                clvItem.Selected = checkedOutItem.Selected;

                // The flags are checked in a fixed order: an entry with both IsReadOnly and
                // IsAdmin set gets action 2, and an entry with none of the three flags gets action
                // 1.
                if (checkedOutItem.IsReadOnly)
                    ApplyItemColumnAction ( clvItem, 2 );
                else if (checkedOutItem.IsReadWrite)
                    ApplyItemColumnAction ( clvItem, 3 );
                else if (checkedOutItem.IsAdmin)
                    ApplyItemColumnAction ( clvItem, 4 );
                else
                    ApplyItemColumnAction ( clvItem, 1 );
            }

            // Repository rows take action 3 when the isDirty value left by the last save is set,
            // and action 1 otherwise.
            if (clvItem.Tag is CheckoutState)
            {
                if (isDirty)
                    ApplyRepositoryColumnAction ( clvItem, 3 );
                else
                    ApplyRepositoryColumnAction ( clvItem, 1 );
            }
        }
    }
}
