/*
 * Builds and resets the checkout form's item tree. PopulateTree detaches the custom cell painters,
 * clears the list, adds one bold root row per enabled category with its item rows beneath, then
 * reattaches the painters and restores expansion. Each root row is kept in a field and in
 * expansionState.MainContainerItems keyed by its item type. SaveExpandedStates copies those roots'
 * Expanded flags into rowRegistry, and the Add methods read the flags back, so a rebuild keeps
 * each category's open or closed state. ResetForm returns the controls to their initial disabled,
 * empty state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;
using BowTieServer.Shared.Cfe;

namespace ActionEnumeration
{
  public sealed partial class CheckoutForm : Form
  {
    /// <summary>
    /// Puts the form back to its empty state with checkout controls disabled. autoExpand is false
    /// while the reset runs and set back to true only at the end.
    /// </summary>
    private void ResetForm()
    {
      autoExpand = false;
      selectionNotifier.ClearSelection();
      AcceptButton = acceptButton;
      dateColumn.Visible = Config.Inst.BowTieServer_ShowAddColumnInCheckOutUI;
      PositionPlaceholder();
      ShowStatus("");
      SaveExpansionState();
      // Empties the tree only after SaveExpansionState has run, so that step still sees the
      // existing rows.
      ClearItemsRecursively(itemListView.Items);
      titleLabel.Text = "";
      partialCheckoutRadio.Checked = true;
      acceptButton.Enabled = false;
      checkOutRadioButton.Enabled = false;
      readWriteRadio.Enabled = false;
      partialCheckoutRadio.Enabled = false;
      rightPanel.Enabled = true;
      UpdateCheckOutState(null);
      explorerMenuButton.Enabled = false;
      explorerMenuButton.Visible = false;

      UpdateStatusIcon(true);
      autoExpand = true;
    }

    /// <summary>
    /// Removes every row depth-first, children before their parent. Each recursion level also
    /// clears expansionState.MainContainerItems and the list filter again.
    /// </summary>
    private void ClearItemsRecursively(ClvItemCollection items)
    {
      expansionState.MainContainerItems.Clear();
      itemListView.SetFilter(null);
      // Copies the rows into a separate list first, so removing them does not alter the collection
      // being enumerated.
      List<ClvItem> itemList = new List<ClvItem>();
      foreach (ClvItem item in items)
      {
        ClvItem parentItem = item;
        itemList.Add(parentItem);
      }
      foreach (ClvItem parentItem in itemList)
      {
        {
          ClearItemsRecursively(parentItem.Items);
          items.Remove(parentItem);
        };
      }
    }
    /// <summary>
    /// Each root field is checked for null, because a category whose Add method never ran leaves
    /// its field unset and its saved flag unchanged. The flag numbers must match those read in the
    /// Add methods: for example auditsNode, which AddBowTieGroups assigns, is saved to SavedFlag8
    /// and read back there.
    /// </summary>
    private void SaveExpandedStates()
    {
      if (bowTieSystemGroupItem != null) rowRegistry.SavedFlag1 = bowTieSystemGroupItem.Expanded;
      if (documentLinkGroupItem != null) rowRegistry.SavedFlag2 = documentLinkGroupItem.Expanded;
      if (complianceItem != null) rowRegistry.SavedFlag3 = complianceItem.Expanded;
      if (auditNode != null) rowRegistry.SavedFlag4 = auditNode.Expanded;
      if (consequencesRow != null) rowRegistry.SavedFlag6 = consequencesRow.Expanded;
      if (auditItem != null) rowRegistry.SavedFlag5 = auditItem.Expanded;
      if (bowTieGroupNode != null) rowRegistry.SavedFlag7 = bowTieGroupNode.Expanded;
      if (auditsNode != null) rowRegistry.SavedFlag8 = auditsNode.Expanded;

      // The per-row expanded list is cleared and refilled only when the tree has rows, so saving
      // from an empty tree keeps the previous list.
      if (this.itemListView.Items.Count > 0)
      {
        rowRegistry.ExpandedStates.Clear();
        rowRegistry.SaveExpanded(this.itemListView.Items);
      }
    }

    /// <summary>
    /// Rebuilds the whole tree from selectableItems and CaseFile; both must be set before this is
    /// called.
    /// </summary>
    private void PopulateTree()
    {
      SelectableItemList items = selectableItems;
      BowTieCaseFile file = CaseFile;

      orgUnitHolder.Text = ((OrgUnit)(object)file.GetNullValueForType(typeof(OrgUnit))).Description;
      filterDropDownButton.Text = file.ToTerm(StringResources3.BowTieServer_DefaultShortTitle);
      checkoutGroupMenuItem.Text = file.ToTerm(StringResources3.BowTieServerExplorerForm_SelectRelatedIncidentMForEditing);
      collapseMenuItem.Text = file.ToTerm(StringResources3.BowTieServerExplorerForm_SelectRelatedIncidentMForReading);
      logOnStatusLabel.Text = file.ToTerm(StringResources3.BowTieServerExplorerForm_NoteHazardMWithoutASetPurposeTypically);
      
      // BeginUpdate and EndUpdate batch all row changes, so the list redraws once after the
      // rebuild instead of once per added row.
      itemListView.BeginUpdate();

      // Painters are detached before the rows are cleared and reattached only after every category
      // is added, so no draw handler runs against a half-built tree.
      UnsubscribePaint(itemListView.Items, 1, 1, -1, DrawCheckOutIcon);
      UnsubscribePaint(itemListView.Items, 2, 2, -1, DrawLockIcon);
      UnsubscribePaint(itemListView.Items, 3, 1, -1, DrawItemStatusIcon);
      UnsubscribePaint(itemListView.Items, 4, 1, 2, DrawAuditStatusIcon);

      expansionState.MainContainerItems.Clear();
      itemListView.Items.Clear();

      if (FeatureFlags.Options.IsRuntime)
      {
        itemListView.Columns[8].Text = file.ToTerm(StringResources3.BowTieServer_RelatedIncident);
      }

      // Root rows are added in this order, so the order of these calls is the order of the
      // categories on screen. Each category appears only if its feature flag allows it and it has
      // items or can be checked out for adding new ones, so an empty category can still show up as
      // a target.
      AddRepositoryRow(items, file);
      if (FeatureFlags.Options.CanReferenceEquipment)
        if (items.BowTieSystemGroups.Count > 0 || items.CanCheckoutForAddingBowTieSystemGroups)
          AddBowTieSystemGroups(items, file);
      if (items.DocumentLinkGroups.Count > 0 || items.CanCheckoutForAddingDocumentLinkGroups)
        AddDocumentLinkGroups(items, file);
      if (FeatureFlags.Options.CanReferenceEquipment)
        if (items.ManagementSystems.Count > 0 || items.CanCheckoutForAddingManagementSystems)
        AddManagementSystems(items, file);
      if (FeatureFlags.Options.CanReferenceComplianceFrameworkRequirements)
        if (items.ComplianceFrameworks.Count > 0 || items.CanCheckoutForAddingComplianceFrameworks)
          AddComplianceFrameworksNode(items, file);
      if (FeatureFlags.Options.CanReferenceWikiPageResources)
        if (items.WikiGroups.Count > 0 || items.CanCheckoutForAddingWikiGroups)
          AddWikiGroupsNode(items, file);
      if (FeatureFlags.Options.CanReferenceAudits)
        if (items.Audits.Count > 0 || items.CanCheckoutForAddingAudits)
          AddAuditsNode(items, file);
      if (FeatureFlags.Options.IsRuntime)
        if (items.Incidents.Count > 0 || items.CanCheckoutForAddingNewIncidents)
        AddIncidentsNode(items, file);
      if (FeatureFlags.Options.CanReferenceEquipment)
        if (items.BowTieGroups.Count > 0 || items.CanCheckoutForAddingNewBowTieGroups)
          AddBowTieGroups(items, file);
      SubscribePaint(itemListView.Items, 1, 1, -1, DrawCheckOutIcon);
      SubscribePaint(itemListView.Items, 2, 2, -1, DrawLockIcon);
      SubscribePaint(itemListView.Items, 3, 1, -1, DrawItemStatusIcon);
      SubscribePaint(itemListView.Items, 4, 1, 2, DrawAuditStatusIcon);

      // Expansion is restored while updates are still suspended, so rows appear already opened or
      // closed.
      RestoreExpansionState();
      ResizeColumns();
      itemListView.EndUpdate();

      SetTreeViewLabels();
      LoadOrgUnits(items.OrgUnits);
    }
    
    /// <summary>
    /// Adds the root row with text from the BowTieServerExplorerForm_Coowners resource, one row per
    /// BowTieGroupItem, and one row per hazard under its group. The root row is stored in
    /// auditsNode, which ties its expansion to SavedFlag8.
    /// </summary>
    private void AddBowTieGroups(SelectableItemList items, BowTieCaseFile file)
    {
      ClvItem rootItem = new ClvItem(file.ToTerm(StringResources3.BowTieServerExplorerForm_Coowners));
      rootItem.SetItemRowColors(accentColor, Color.LightYellow);
      rootItem.Expanded = bowTieGroupExpanded;
      // A saved flag from an earlier rebuild overrides the default bowTieGroupExpanded value.
      if (rowRegistry.SavedFlag8.HasValue) rootItem.Expanded = rowRegistry.SavedFlag8.Value;
      rootItem.Font = new Font(rootItem.Font, FontStyle.Bold);
      rootItem.ImageIndex = 16;
      rootItem.SelectedImageIndex = 16;
      ItemTag clvInfo = new ItemTag(null, null, Guid.Empty);
      // IsDisabled takes the value of CanCheckoutForAddingNewBowTieGroups as it is.
      clvInfo.IsDisabled = items.CanCheckoutForAddingNewBowTieGroups;

      rootItem.Tag = clvInfo;
      this.auditsNode = rootItem;
      expansionState.MainContainerItems[typeof(BowTieGroupItem)] = auditsNode;
      EnsureSubItems(rootItem);
      itemListView.Items.Add(rootItem);
      bool showWarningThatReferencingItemCanNotBeDisplayed = false;
      foreach (BowTieGroupItem item in items.BowTieGroups)
      {
        // When hiding is on, a group is skipped if it has hazards and ExcludesHazard is false for
        // all of them. A group with no hazards is still shown. Any skipped group or hazard turns
        // on the warning label.
        if (Config.Inst.BowTieServer_HideHazardsWithoutAnyPurposeSet)
          if (item.Hazards.Any() && !item.Hazards.Any(ExcludesHazard)) { showWarningThatReferencingItemCanNotBeDisplayed = true; continue; }
        ClvItem group = AddItemRow(rootItem, null, item, items.RepositoryId);
        ItemTag groupClvInfo = (ItemTag)group.Tag;
        // selectedIndex below zero means the column is absent, so the text is written only when it
        // is zero or more.
        if (selectedIndex >= 0) if (item.OrgUnits != null) group.SubItems[selectedIndex].Text = GetOrgUnitsText(item.OrgUnits, false, 30);
        foreach (HazardItem hazard in item.Hazards)
        {
          if (Config.Inst.BowTieServer_HideHazardsWithoutAnyPurposeSet)
            if (HasNoIntendedPurpose(hazard)) { showWarningThatReferencingItemCanNotBeDisplayed = true; continue; }
          ClvItem hazardItem = AddItemRow(group, item, hazard, items.RepositoryId);
          string value = hazard.Name;
          // The label is built in two steps. Name "Fire", TopEvent "Ignition" and Code "H1" give
          // "H1: Fire: Ignition"; without a TopEvent it is "H1: Fire".
          if (!string.IsNullOrEmpty(hazard.TopEvent)) value = hazard.Name + ": " + hazard.TopEvent;
          if (!string.IsNullOrEmpty(hazard.Code)) value = hazard.Code + ": " + value;
          hazardItem.Text = value;
          if (selectedIndex >= 0)
          {
            string concept;
            // The bool result is ignored here; only the text is shown.
            GetPurposeDescription(hazard, out concept);
            hazardItem.SubItems[selectedIndex].Text = concept;
          }

          ItemTag hazardClvInfo = (ItemTag)hazardItem.Tag;
          // Each hazard row copies the IsExpandedByDefault and IsBlocking values of its group
          // row's tag.
          hazardClvInfo.IsMarked = groupClvInfo.IsExpandedByDefault;
          hazardClvInfo.IsHighlighted = groupClvInfo.IsBlocking;
        }
      }
      // The warning label is shown only when this pass skipped at least one row, and hidden
      // otherwise.
      logOnStatusLabel.Visible = showWarningThatReferencingItemCanNotBeDisplayed;
    }
    /// <summary>
    /// Returns true when the purpose is null, empty or the name of IntendedPurposes.None in any
    /// case, so "none" counts as no purpose.
    /// </summary>
    private bool HasNoIntendedPurpose(HazardItem hazardItem)
    {
      if (string.IsNullOrEmpty(hazardItem.IntendedPurpose)) return true;
      return string.Compare(hazardItem.IntendedPurpose, Hazard.IntendedPurposes.None.ToString(), true) == 0;
    }
    /// <summary>
    /// Sets concept to display text for the hazard's purposes and returns whether a purpose is set.
    /// When the value is empty, when no file is open, or when it parses to None, concept stays the
    /// default Hazid text.
    /// </summary>
    private bool GetPurposeDescription(HazardItem hazardItem, out string concept)
    {
      concept = StringResources3.BowTieServerExplorerForm_ConceptHazid;
      string value = hazardItem.IntendedPurpose;
      if (string.IsNullOrEmpty(value)) return false;
      var file = Config.Inst.CurrentFile;
      // Without a current file the descriptions can't be looked up, so only the string test
      // decides the result.
      if (file == null) return !HasNoIntendedPurpose(hazardItem);

      Type t = typeof(Tordaza.BowTieXP.Data.Hazard);
      Hazard.IntendedPurposes purposes;
      try
      {
        // Text the converter can't parse is shown as it stands. It still counts as a purpose
        // unless it reads "None".
        purposes = (Hazard.IntendedPurposes)hazardPurposeConverter.ConvertFrom(hazardItem.IntendedPurpose);
      }
      catch
      {
        concept = hazardItem.IntendedPurpose;
        return !HasNoIntendedPurpose(hazardItem);
      }
      if (purposes == Tordaza.BowTieXP.Data.Hazard.IntendedPurposes.None) { concept = StringResources3.BowTieServerExplorerForm_ConceptHazid; return false; }
      string s = "";
      // Descriptions are joined in a fixed order with ", " only between entries.
      // MajorRiskAssessment plus Audits gives the two descriptions separated by a comma. A value
      // with none of these three flags yields an empty string but still returns true.
      if ((purposes & Tordaza.BowTieXP.Data.Hazard.IntendedPurposes.MajorRiskAssessment) == Tordaza.BowTieXP.Data.Hazard.IntendedPurposes.MajorRiskAssessment)
      {
        if (s.Any()) s += ", ";
        s += file.GetPropertyDescription(t, StringResources3.BowTieServer_Intended_Purposes_BowTieXPMajorRiskAnalysis);
      }
      if ((purposes & Tordaza.BowTieXP.Data.Hazard.IntendedPurposes.TemplatedIncidentReporting) == Tordaza.BowTieXP.Data.Hazard.IntendedPurposes.TemplatedIncidentReporting)
      {
        if (s.Any()) s += ", ";
        s += file.GetPropertyDescription(t, StringResources3.BowTieServer_Intended_Purposes_BowTieXPTemplatedIncidentReporting);
      }
      if ((purposes & Tordaza.BowTieXP.Data.Hazard.IntendedPurposes.Audits) == Tordaza.BowTieXP.Data.Hazard.IntendedPurposes.Audits)
      {
        if (s.Any()) s += ", ";
        s += file.GetPropertyDescription(t, StringResources3.BowTieServer_Intended_Purposes_Audits);
      }
      concept = s;
      return true;
    }
    /// <summary>
    /// Adds the document links root row and one row per DocumentLinkGroupItem. Its expansion is
    /// kept in SavedFlag2, defaulting to documentLinkGroupExpanded.
    /// </summary>
    private void AddDocumentLinkGroups(SelectableItemList items, BowTieCaseFile file)
    {
      ClvItem rootItem = new ClvItem(file.ToTerm(StringResources3.BowTieServerExplorerForm_DocumentLinks));
      rootItem.SetItemRowColors(accentColor, Color.LightYellow);
      rootItem.Expanded = documentLinkGroupExpanded;
      if (rowRegistry.SavedFlag2.HasValue) rootItem.Expanded = rowRegistry.SavedFlag2.Value;
      rootItem.Font = new Font(rootItem.Font, FontStyle.Bold);
      rootItem.ImageIndex = 1;
      rootItem.SelectedImageIndex = 1;
      ItemTag clvInfo = new ItemTag(null, null, Guid.Empty);
      clvInfo.IsDisabled = items.CanCheckoutForAddingDocumentLinkGroups;
      rootItem.Tag = clvInfo;
      this.documentLinkGroupItem = rootItem;
      expansionState.MainContainerItems[typeof(DocumentLinkGroupItem)] = rootItem;
      EnsureSubItems(rootItem);
      itemListView.Items.Add(rootItem);
      foreach (DocumentLinkGroupItem item in items.DocumentLinkGroups)
      {
        AddItemRow(rootItem, null, item, items.RepositoryId);
      }
    }
    /// <summary>
    /// Adds the equipment lists root row and one row per BowTieSystemGroupItem. Its expansion is
    /// kept in SavedFlag1, defaulting to bowTieSystemGroupExpanded.
    /// </summary>
    private void AddBowTieSystemGroups(SelectableItemList items, BowTieCaseFile file)
    {
      ClvItem rootItem = new ClvItem(file.ToTerm(StringResources3.BowTieServerExplorerForm_EquipmentLists));
      rootItem.SetItemRowColors(accentColor, Color.LightYellow);
      rootItem.Expanded = bowTieSystemGroupExpanded;
      if (rowRegistry.SavedFlag1.HasValue) rootItem.Expanded = rowRegistry.SavedFlag1.Value;
      rootItem.Font = new Font(rootItem.Font, FontStyle.Bold);
      rootItem.ImageIndex = 1;
      rootItem.SelectedImageIndex = 1;
      ItemTag clvInfo = new ItemTag(null, null, Guid.Empty);
      clvInfo.IsDisabled = items.CanCheckoutForAddingBowTieSystemGroups;

      rootItem.Tag = clvInfo;
      this.bowTieSystemGroupItem = rootItem;
      expansionState.MainContainerItems[typeof(BowTieSystemGroupItem)] = rootItem;
      EnsureSubItems(rootItem);
      itemListView.Items.Add(rootItem);
      foreach (BowTieSystemGroupItem item in items.BowTieSystemGroups)
      {
        AddItemRow(rootItem, null, item, items.RepositoryId);
      }
    }
    /// <summary>
    /// Adds the management systems root row and one row per ManagementSystemItem. The root is
    /// stored in complianceItem, so its expansion goes through SavedFlag3 and defaults to
    /// managementSystemExpanded.
    /// </summary>
    private void AddManagementSystems(SelectableItemList items, BowTieCaseFile file)
    {
      ClvItem managementSystemRootItem = new ClvItem(file.ToTerm(StringResources3.BowTieServerExplorerForm_RiskAndSafetyManagementSystems));
      managementSystemRootItem.SetItemRowColors(accentColor, Color.LightYellow);
      managementSystemRootItem.Expanded = managementSystemExpanded;
      if (rowRegistry.SavedFlag3.HasValue) managementSystemRootItem.Expanded = rowRegistry.SavedFlag3.Value;
      managementSystemRootItem.Font = new Font(managementSystemRootItem.Font, FontStyle.Bold);
      managementSystemRootItem.ImageIndex = 1;
      managementSystemRootItem.SelectedImageIndex = 1;
      ItemTag clvInfo = new ItemTag(null, null, Guid.Empty);
      clvInfo.IsDisabled = items.CanCheckoutForAddingManagementSystems;

      managementSystemRootItem.Tag = clvInfo;
      this.complianceItem = managementSystemRootItem;
      expansionState.MainContainerItems[typeof(ManagementSystemItem)] = managementSystemRootItem;
      EnsureSubItems(managementSystemRootItem);
      itemListView.Items.Add(managementSystemRootItem);
      foreach (ManagementSystemItem managementSystemItem in items.ManagementSystems)
      {
        AddItemRow(managementSystemRootItem, null, managementSystemItem, items.RepositoryId);
      }
    }
  }

}
