/*
 * Sets up the checkout list view's columns and reloads the server explorer for this form.
 * RefreshExplorer is the central path: it resets the form, reads the server URL, stops with a
 * status message if there is no URL, the server is incompatible or the plugin is unavailable, then
 * fetches the selectable items. When items come back it sorts the open case file's GUIDs into the
 * shared checkedOutItemIds, docLinkIds and complianceIds lists and runs the populate and update
 * steps in a fixed order. The link and button handlers all end up calling RefreshExplorer, and
 * ShowStatus carries every outcome to the status label and, when asked, to a message box.
 */
using System.Collections.Generic;
using System.Linq;

namespace ActionEnumeration {
    public sealed partial class CheckoutForm : global::System.Windows.Forms.Form {
        /// <summary>
        /// Rebuilds every column from scratch inside BeginUpdate/EndUpdate so the list repaints
        /// once. It also subscribes OnSizeChanged, so each call adds one more SizeChanged handler.
        /// </summary>
        void InitializeColumns() {
            this.itemListView.BeginUpdate();
            this.itemListView.Items.Clear();
            this.itemListView.Columns.Clear();

            this.itemListView.SizeChanged += 
                new global::System.EventHandler(this.OnSizeChanged);

            // The first column has an empty header and is the only one resized to fill space, by
            // ResizeNameColumn.
            nameColumn = new Tordaza.Windows.Forms.ClvColumnHeader(
                "", 400) { MinimumWidth = 200 };

            typeColumn = new Tordaza.Windows.Forms.ClvColumnHeader(
                StringResources3.No, 40) { MinimumWidth = 40, MaximumWidth = 50 };
            statusColumn = new Tordaza.Windows.Forms.ClvColumnHeader(
                StringResources3.BowTieServerExplorerForm_RO, 40) { MinimumWidth = 40, MaximumWidth = 50 };
            ownerColumn = new Tordaza.Windows.Forms.ClvColumnHeader(
                StringResources3.BowTieServerExplorerForm_RW, 40) { MinimumWidth = 40, MaximumWidth = 50 };
            // This column is shown or hidden only by the config setting read here, at the moment
            // the columns are built.
            dateColumn = new Tordaza.Windows.Forms.ClvColumnHeader(
                StringResources3.BowTieServerExplorerForm_ADD, 40) { MinimumWidth = 40, Visible = Tordaza.BowTieXP.Config.Inst.BowTieServer_ShowAddColumnInCheckOutUI };
            levelColumn = new Tordaza.Windows.Forms.ClvColumnHeader(
                StringResources3.BowTieServerExplorerForm_CheckedOutBy, 150) { MinimumWidth = 50, };
            codeColumn = new Tordaza.Windows.Forms.ClvColumnHeader(
                StringResources3.BowTieServerExplorerForm_CheckoutDate, 50) { MinimumWidth = 50, };
            descriptionColumn = new Tordaza.Windows.Forms.ClvColumnHeader(
                StringResources3.BowTieServerExplorerForm_CheckoutType, 50) { MinimumWidth = 50, };

            this.itemListView.Columns.Add(this.nameColumn);
            this.itemListView.Columns.Add(this.typeColumn);
            this.itemListView.Columns.Add(this.statusColumn);
            this.itemListView.Columns.Add(this.ownerColumn);
            this.itemListView.Columns.Add(this.dateColumn);
            this.itemListView.Columns.Add(this.levelColumn);
            this.itemListView.Columns.Add(this.codeColumn);
            this.itemListView.Columns.Add(this.descriptionColumn);

            // An extra column is added only in runtime mode, and it sits before the risk column,
            // which moves the risk column's index.
            if(FeatureFlags.Options.IsRuntime) {
                this.itemListView.Columns.Add(
                    new Tordaza.Windows.Forms.ClvColumnHeader(
                        CaseFile.ToTerm(
                            StringTable.GetResourceString(154338)), 100) { MinimumWidth = 75, });
            }

            this.riskColumn = new Tordaza.Windows.Forms.ClvColumnHeader(
                StringTable.GetResourceString(154413), 200) { MinimumWidth = 175, };

            this.itemListView.Columns.Add(this.riskColumn);
            // Points at the last column, the risk column: index 8 with the nine standard columns,
            // or 9 when the runtime column is present.
            this.selectedIndex = this.itemListView.Columns.Count - 1;

            this.itemListView.EndUpdate();
        }

        /// <summary>
        /// Recomputes the first column's width whenever the list view changes size.
        /// </summary>
        void OnSizeChanged(object sender,
            System.EventArgs e) {

            this.ResizeNameColumn();
        }

        /// <summary>
        /// Only ever shrinks the first column, when the owner column's right edge goes past the
        /// list view's right edge. Example: width 500 with type, status and owner at 40 each gives
        /// 500 - 120 = 380; width 300 gives 180, which is clamped up to the 200 minimum.
        /// </summary>
        void ResizeNameColumn() {
            int remainderX = this.itemListView.Right - this.ownerColumn.ColumnHeaderRectangle.Right;
            if(remainderX < 0) // The width will not account for a vertical scroll bar. it will extend beyond the control, so we need to decrease the width by the required amount to compensate.
            {
                // Only the three columns after the name column are subtracted, so columns further
                // right are not counted in the new width.
                var tw = this.typeColumn.Width + this.statusColumn.Width + this.ownerColumn.Width;
                var sw = this.itemListView.Width - tw;
                if(sw < nameColumn.MinimumWidth)
                    sw = nameColumn.MinimumWidth;
                this.nameColumn.Width = sw;
            }
        }

        /// <summary>
        /// Lets the user pick a server and then reloads the explorer. The URL is read before the
        /// dialog opens so it can be compared with the one chosen.
        /// </summary>
        void OnChangeServerLinkClicked(object sender,
            global::System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {

            string storedUrl = Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.ServerUrl;

            using(ServerConnectForm form = new ServerConnectForm()) {
                var res = form.ShowDialog(this);
                if(res == global::System.Windows.Forms.DialogResult.OK) {
                    // The change check runs only when server checkout is allowed; otherwise the
                    // new URL is tested and loaded without asking anyone.
                    if(CurrentSession.EntityUrls.AllowServerCheckout) {
                        
                        // The comparison ignores case, so a URL that differs only in letter case
                        // does not count as a change and raises no event.
                        if(string.Compare(storedUrl, form.ServerUrl, true) != 0) {
                            var cancelEventArgs = new global::System.ComponentModel.CancelEventArgs(false);
                            CurrentSession.EntityUrls.OnServerUrlChanging(this, cancelEventArgs);
                            // A listener that sets Cancel stops everything here, before the
                            // connection test and the refresh.
                            if(cancelEventArgs.Cancel)
                                return;
                        }
                    }
                    form.TestConnection(this);
                    this.RefreshExplorer();
                }
            }
        }

        void OnRefreshClicked(object sender,
            System.EventArgs e) {

            this.RefreshExplorer();
        }

        void OnLogonProfileLinkClicked(object sender,
            global::System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {

            // Shows the logon dialog only; nothing here refreshes the explorer after it closes.
            Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.LogonProfile.ShowLogonDialog();
        }

        /// <summary>
        /// Each early return leaves the form in the reset state with a status message. The populate
        /// calls at the end run only when items were fetched and the list is not empty.
        /// </summary>
        public void RefreshExplorer() {
            System.Windows.Forms.Cursor currentCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // Clears the form first, so a failed check below leaves nothing stale from the
            // previous server.
            this.ResetForm();

            string url = Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.ServerUrl;
            this.titleLabel.Text = url;

            if(string.IsNullOrEmpty(url)) {
                this.ShowStatus(
                    StringResources3.BowTieServerExplorerForm_PleaseConnectToABowTieServerDatabase, 
                    showMessageBox: true);
                return;
            }

            var compatResult = Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.IsCompatible(this.Owner);
            // A null result returns with no status message at all; only a result that says
            // incompatible gets the short reason and details.
            if(compatResult == null) {
                return;
            }

            if(!compatResult.AreCompatible()) {
                this.ShowStatus(compatResult.GetShortReason(), 
                    showMessageBox: true, 
                    details: compatResult.GetReason());
                return;
            }
            
            if(!ServerPluginCheck.IsAvailable(this)) {
                this.ShowStatus(
                    StringResources3.BowTieServerExplorerForm_PluginProblem, 
                    showMessageBox: true);
                return;
            }

            // FetchSelectableItems turns any exception into null. That null is stored here too, so
            // later code must not assume selectableItems is set.
            var items = this.FetchSelectableItems();
            this.selectableItems = items;
            // Dropped on every reload so no rows from the previous server carry over.
            this.weakLinkMatrixRows = null;

            if(items == null) {
                this.ShowStatus(string.Format(StringResources3.BowTieServerExplorerForm_CouldNotLoadDataFrom, this.titleLabel.Text));
            }
            else if(items.IsEmpty()) {
                this.ShowStatus(StringResources3.Bowtieserverexplorerform_YouDoNotHavePermissionToAnything);
            }
            else {
                this.UpdateLogonSection();
                this.ShowStatus(string.Format(StringResources3.BowTieServerExplorerForm_ServerListRetrieved0, global::System.DateTime.Now.ToLongTimeString()));

                // The three lists are filled in place: read-write GUIDs go into checkedOutItemIds,
                // allow-add GUIDs into docLinkIds and read-only GUIDs into complianceIds. The
                // result is true only when the current file is not read-only.
                this.isAdministrator = this.CollectCheckoutGuids(
                    this.checkedOutItemIds,
                    this.docLinkIds,
                    this.complianceIds);

                // The order matters: the open buttons read selectableItems, the tree uses the rows
                // PopulateCheckoutItems has added, and the filter, icon and selection then act on
                // the filled tree.
                this.UpdateOpenButtons();
                this.PopulateCheckoutItems();
                this.PopulateTree();
                this.ApplyTextFilter();
                this.UpdateStatusIcon(false);
                this.UpdateSelectedItem();
                this.RebuildCheckoutMenu();
                this.rightPanel.Enabled = true;
                // The saved cursor is put back only on this path, after the lists are filled.
                System.Windows.Forms.Cursor.Current = currentCursor;
            }
        }

        /// <summary>
        /// Seeds explorerNodes from the open case file's checkout spec, but only when no rows exist
        /// yet, so calling it again never adds duplicates. Read-only items are added first, then
        /// read-write items, and each missing parent of a read-write item is put at the front.
        /// Example: A(RO), B(RW, parent P), C(RW, parent P) gives [A], [A,B], [P,A,B], then
        /// [P,A,B,C]; P is not added again for C.
        /// </summary>
        void PopulateCheckoutItems() {
            if(!this.explorerNodes.Any() &&
                this.CaseFile != null) {
                var pair = CurrentSession.EntityUrls.GetCheckoutSpec(this.CaseFile);
                if(pair != null) {
                    if(pair.Items != null) {
                        // This filter lets in only read-only items, so IsReadOnly below is always
                        // true and IsReadWrite always false. Items with any other permission are
                        // skipped by both loops.
                        foreach(var item in pair.Items.Where(i => i.Permission == global::BowTieServer.Shared.Cfe.CheckoutItem.ReadWritePermission.ReadOnly)) {
                            var row = new CheckoutReference {
                                Expanded = true,
                                IsAdmin = false,
                                IsReadOnly = item.Permission == global::BowTieServer.Shared.Cfe.CheckoutItem.ReadWritePermission.ReadOnly,
                                IsReadWrite = item.Permission == global::BowTieServer.Shared.Cfe.CheckoutItem.ReadWritePermission.ReadWrite,
                                ItemGuid = item.ItemGuid,
                                Selected = true,
                            };

                            this.explorerNodes.Add(row);
                        }
                        foreach(var item in pair.Items.Where(i => i.Permission == global::BowTieServer.Shared.Cfe.CheckoutItem.ReadWritePermission.ReadWrite)) {
                            var row = new CheckoutReference {
                                Expanded = true,
                                IsAdmin = false,
                                IsReadOnly = item.Permission == global::BowTieServer.Shared.Cfe.CheckoutItem.ReadWritePermission.ReadOnly,
                                IsReadWrite = item.Permission == global::BowTieServer.Shared.Cfe.CheckoutItem.ReadWritePermission.ReadWrite,
                                ItemGuid = item.ItemGuid,
                                Selected = true,
                            };

                            this.explorerNodes.Add(row);

                            var parentGuid = item.ParentGuid;
                            if(parentGuid.HasValue) {
                                // The search covers every row added so far, read-only ones
                                // included, so a parent that is already listed is not duplicated.
                                var existing = this.explorerNodes.Where(r => r.ItemGuid == parentGuid).FirstOrDefault();
                                if(existing == null) {
                                    // A parent row added here has both permission flags false, so
                                    // it shows as a container without read or write access.
                                    var pgrow = new CheckoutReference {
                                        Expanded = true,
                                        IsAdmin = false,
                                        IsReadOnly = false,
                                        IsReadWrite = false,
                                        ItemGuid = parentGuid.Value,
                                        Selected = true,
                                    };

                                    this.explorerNodes.Insert(0, pgrow);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always starts by restoring the plain image and an empty tooltip. With doOriginal true,
        /// or with no case file, it stops there.
        /// </summary>
        void UpdateStatusIcon(bool doOriginal = false) {
            string toolTipText = "";

            this.searchToolButton.Image = this.overlayImage;
            this.searchToolButton.ToolTipText = toolTipText;
            if(doOriginal)
                return;
            if(this.CaseFile == null)
                return;

            // If expansionState is null, ?. yields null, the == true test fails, and control falls
            // to the else branch, which checks for null again.
            if(this.expansionState?.TryBuildMessage(
                this.CaseFile, out toolTipText) == true) {

                this.searchToolButton.Image = this.alternateOverlayImage;
                this.searchToolButton.ToolTipText = toolTipText;
                this.searchToolButton.Invalidate();
            }
            else if(this.expansionState != null && this.expansionState.FilterText != "") {
                this.searchToolButton.Image = this.alternateOverlayImage;
            }
        }

        /// <summary>
        /// Fills in the log-off link only while it is hidden, and only when there is a logged-on
        /// profile with an account.
        /// </summary>
        void UpdateLogonSection() {
            if(!this.logOffLink.Visible) {
                if(Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.LogonProfile.IsLoggedOn &&
                    Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.LogonProfile.Account != null) {
                    this.UpdateLogOffLink(
                        Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.LogonProfile.DisplayName);
                }
            }
        }

        /// <summary>
        /// Returns true at the first category that has items. Bow-tie groups, incidents and audits
        /// count only when their option is on, while wiki groups always count.
        /// </summary>
        bool HasSelectableContent(
                global::BowTieServer.Shared.Cfe.SelectableItemList itemList) {

            if(FeatureFlags.Options.ShowBowTieGroupsInCheckOutUI && itemList.BowTieGroups.Count > 0)
                return true;
            else if(FeatureFlags.Options.IsRuntime && itemList.Incidents.Count > 0)
                return true;
            else if(FeatureFlags.Options.ShowAuditsInCheckOutUI && itemList.Audits.Count > 0)
                return true;
            else if(itemList.WikiGroups.Count > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Called only after selectableItems has been checked as non-null and non-empty.
        /// Full-repository read-only access takes priority over the open-all-selectable-items
        /// wording.
        /// </summary>
        void UpdateOpenButtons() {
            global::BowTieServer.Shared.Cfe.SelectableItemList sel = this.selectableItems;
            this.readWriteRadio.Enabled = sel.CanCheckoutFullRepoForRW;

            if(sel.CanCheckoutFullRepoForRO) {
                this.checkOutRadioButton.Enabled = true;
                this.checkOutRadioButton.Text = StringResources3.BowTieServerExplorerForm_OpenEntireContentsReadOnly;
                this.fullRepoReadOnly = true;
            }
            else if(this.HasSelectableContent(sel)) {
                this.checkOutRadioButton.Enabled = true;
                this.checkOutRadioButton.Text = StringResources3.BowTieServerExplorerForm_OpenAllSelectableItemsReadOnly;
                this.fullRepoReadOnly = false;
            }
            else {
                // fullRepoReadOnly keeps whatever value it had before, because only the enabled
                // branches set it.
                this.checkOutRadioButton.Enabled = false;
            }

            // The partial checkout option is always enabled and becomes the default choice,
            // whatever the other two options allow.
            this.partialCheckoutRadio.Enabled = true;
            this.partialCheckoutRadio.Checked = true;
        }

        /// <summary>
        /// Sorts every entity in the current case file by access. Editable ones go to
        /// readWriteGuids, containers the user may add to go to allowAddGuids, and the rest are
        /// added to this.complianceIds. RefreshExplorer passes that same list as readOnlyGuids,
        /// which is cleared at the start.
        /// </summary>
        bool CollectCheckoutGuids(
            global::System.Collections.Generic.List<global::System.Guid> readWriteGuids,
            global::System.Collections.Generic.List<global::System.Guid> allowAddGuids,
            global::System.Collections.Generic.List<global::System.Guid> readOnlyGuids) {

            readOnlyGuids.Clear();
            readWriteGuids.Clear();
            allowAddGuids.Clear();

            Tordaza.BowTieXP.Data.BowTieCaseFile cf = Tordaza.BowTieXP.Config.Inst.CurrentFile;
            // Any of these three cases returns false with the lists already cleared, so the caller
            // sees empty lists.
            if(cf == null)
                return false;
            if(!cf.IsBowTieServerFile)
                return false;
            if(!cf.HasBowTieServerCheckout)
                return false;

            // The whole-file read-only flag decides the result. A writable file returns true
            // straight away and none of the lists are filled.
            if(Tordaza.BowTieXP.Config.Inst.CurrentFile.IsReadOnly) {
                if(cf.AllowAddBowTieGroups)
                    allowAddGuids.Add(cf.BowTieGroupContainer.Guid);

                if(cf.AllowAddIncidents)
                    allowAddGuids.Add(cf.Incidents.Guid);

                if(cf.AllowAddAudits)
                    allowAddGuids.Add(cf.Audits.Guid);

                if(cf.AllowAddWikiGroups)
                    allowAddGuids.Add(cf.WikiGroupContainer.Guid);

                foreach(var bowTieGroup in cf.BowTieGroupContainer.BowTieGroups) {
                    // A group that is writable, allows new hazards, or both, is not treated as
                    // read-only. Only a group with neither goes to the read-only list.
                    bool didBowTieGroupAddHazard = false;
                    if(!bowTieGroup.IsReadOnly) {
                        readWriteGuids.Add(bowTieGroup.Guid);
                        didBowTieGroupAddHazard = true;
                    }
                    if(bowTieGroup.AllowAddHazards) {
                        allowAddGuids.Add(bowTieGroup.Guid);
                        didBowTieGroupAddHazard = true;
                    }
                    if(!didBowTieGroupAddHazard) {
                        this.complianceIds.Add(bowTieGroup.Guid);
                    }

                    // Hazards are sorted one by one, whatever their group was, so a read-only
                    // group can still have writable hazards.
                    foreach(var hz in bowTieGroup.Hazards) {
                        if(!hz.IsReadOnly)
                            readWriteGuids.Add(hz.Guid);
                        else
                            this.complianceIds.Add(hz.Guid);
                    }
                }

                foreach(var incident in cf.Incidents.Incidents) {
                    // Incidents follow the same rule as groups, and their diagrams are sorted one
                    // by one.
                    bool didIncidentAddDiagram = false;
                    if(incident.AllowAddDiagrams) {
                        didIncidentAddDiagram = true;
                        allowAddGuids.Add(incident.Guid);
                    }
                    if(!incident.IsReadOnly) {
                        didIncidentAddDiagram = true;
                        readWriteGuids.Add(incident.Guid);
                    }
                    if(!didIncidentAddDiagram)
                        this.complianceIds.Add(incident.Guid);

                    foreach(var dg in incident.IncidentDiagrams) {
                        if(!dg.IsReadOnly)
                            readWriteGuids.Add(dg.Guid);
                        else
                            this.complianceIds.Add(dg.Guid);
                    }
                }

                foreach(var audit in cf.Audits.Audits) {
                    bool didAddAudit = false;
                    if(!audit.IsReadOnly) {
                        didAddAudit = true;
                        readWriteGuids.Add(audit.Guid);
                    }

                    if(!didAddAudit)
                        this.complianceIds.Add(audit.Guid);
                }

                foreach(var wg in cf.WikiGroupContainer.WikiGroups) {
                    if(wg.IsReadOnly)
                        this.complianceIds.Add(wg.Guid);
                    else
                        readWriteGuids.Add(wg.Guid);
                }

                // Management systems, document link groups and frameworks have no allow-add flag,
                // so each is simply read-write or read-only.
                foreach(var ms in cf.ManagementSystemContainer.ManagementSystems) {
                    bool didReadWrite = false;
                    if(!ms.IsReadOnly) {
                        didReadWrite = true;
                        readWriteGuids.Add(ms.Guid);
                    }

                    if(!didReadWrite)
                        this.complianceIds.Add(ms.Guid);
                }

                foreach(var dk in cf.DocumentLinkGroupContainer.DocumentLinkGroups) {
                    bool didReadWrite = false;
                    if(!dk.IsReadOnly) {
                        didReadWrite = true;
                        readWriteGuids.Add(dk.Guid);
                    }

                    if(!didReadWrite)
                        this.complianceIds.Add(dk.Guid);
                }

                foreach(var f in cf.ComplianceFrameworks.Frameworks) {
                    bool didReadWrite = false;
                    if(!f.IsReadOnly) {
                        didReadWrite = true;
                        readWriteGuids.Add(f.Guid);
                    }

                    if(!didReadWrite)
                        this.complianceIds.Add(f.Guid);
                }

            } else {
                // they can edit everything.
                return true;
            }
            // Reached only for a read-only file, so the result is false after the lists are
            // filled.
            return false;
        }

        /// <summary>
        /// Searches the list view's whole item tree for rows whose entity GUID is in the list.
        /// </summary>
        private System.Collections.Generic.IEnumerable<Tordaza.Windows.Forms.ClvItem> EnumerateItems(
            System.Collections.Generic.List<global::System.Guid> guidList) =>
            EnumerateItems(this.itemListView.Items, guidList);

        /// <summary>
        /// Walks depth first and yields each matching row before its matching descendants. Every
        /// row's sub-items are searched even when the row itself does not match. A null list
        /// matches nothing but the tree is still walked, and rows whose DataObject is not an Entity
        /// are skipped.
        /// </summary>
        System.Collections.Generic.IEnumerable<Tordaza.Windows.Forms.ClvItem> EnumerateItems(
            Tordaza.Windows.Forms.ClvItemCollection items,
            System.Collections.Generic.List<System.Guid> guidList) {

            foreach(Tordaza.Windows.Forms.ClvItem item in items) {
                if(item.DataObject is Tordaza.BowTieXP.Data.Entity dob) {
                    if(guidList?.Contains(dob.Guid) == true) {
                        yield return item;
                    }
                }

                foreach(Tordaza.Windows.Forms.ClvItem subItem in this.EnumerateItems(item.Items, guidList)) {
                    yield return subItem;
                }
            }
        }

        /// <summary>
        /// Updates the status label only, with no message box.
        /// </summary>
        void ShowStatus(string message) {
            this.ShowStatus(message, false);
        }

        /// <summary>
        /// The status label always gets the short message. When details are given, the message box
        /// shows them instead of the short message.
        /// </summary>
        void ShowStatus(string message,
                bool showMessageBox, string details = null) {

            this.statusText.Text = message;
            if(showMessageBox) {
                string reason = message;
                if(details != null)
                    reason = details;
                global::System.Windows.Forms.MessageBox.Show(this, reason,
                    StringResources3.BowTieServerExplorerForm_BowTieServerMessage,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Any exception from the server call becomes null, which RefreshExplorer reports as data
        /// that could not be loaded from the URL in the title.
        /// </summary>
        global::BowTieServer.Shared.Cfe.SelectableItemList FetchSelectableItems() {
            try {
                return Tordaza.BowTieXP.BowTieServer.BowTieServerCaseFileExchange.Inst.GetSelectableItemsList(this);
            }
            catch {
                return null;
            }
        }
    }
}
