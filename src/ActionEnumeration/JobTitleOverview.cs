/*
 * Builds a tree-list overview in which each job title in the case file is a root row, with the
 * entities that point at it through property back links grouped under folder rows by kind.
 * PopulateTree walks the top-level job titles and calls LoadIRJobTitle, which recurses into
 * subordinate job titles. For each job title, the back links are sorted by owner type: hazards,
 * operations, activities, systems and actions are added directly to their folders. Controls are
 * first grouped by their text and then laid out by AnalyseTags and UpdateItemPath. Document links
 * from the owning entities are collected along the way and added in a final folder. Column
 * captions are written in PopulateTree because they need the case file, while InitializeColumns
 * only creates the three columns and their widths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Tordaza;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Data;

using Data = Tordaza.BowTieXP.Data;

namespace ActionEnumeration {
	internal sealed partial class JobTitleOverview : EntityOverviewBase {
		#region Constants
		/// <summary>
		/// Folder keys are stored as each folder row's Tag and looked up again with FindItem.
		/// AddFolderItem accepts every key except KeyDocumentLinks and throws for any other string.
		/// KeyDocumentLinks is handled only by AddFolderDocumentLinks.
		/// </summary>
		private const string KeyActivities    = "01_Activities";
		private const string KeySystems       = "02_Systems";
		private const string KeyActions       = "03_Actions";
		private const string KeyDocumentLinks = "04_DocumentLinks";
		private const string KeyCompetencies  = "05_Competencies";
		private const string KeyOperations    = "06_Operations";
		private const string KeyHazards       = "07_Hazards";
		private const string KeyControls      = "08_Controls";
		#endregion
		#region Fields
		/// <summary>
		/// Container created in InitializeComponent and disposed in Dispose(bool) when disposing is
		/// true.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion
		#region Construction
		/// <summary>
		/// InitializeComponent runs first so that the components container exists. EntityTypes then
		/// lists the eleven entity types this overview is tied to: the job title itself, the bowtie
		/// elements (hazard, control, threat, consequence, escalation factor) and the activity,
		/// action, competency, operation and document link types.
		/// </summary>
		public JobTitleOverview() : base() {
			InitializeComponent();
			EntityTypes = new Type[] {
					typeof(JobTitle),
					typeof(Hazard),
					typeof(BowTieControl),
					typeof(Threat),
					typeof(Consequence),
					typeof(EscalationFactor),
					typeof(Activity),
					typeof(Data.Action),
					typeof(Competency),
					typeof(Operation),
					typeof(DocumentLink) };
		}
		#endregion
		#region Protected
		/// <summary>
		/// These are fixed values: display order 0, a localized title from OverviewStrings, and the
		/// BowTieXP licence level that this overview requires.
		/// </summary>
		public override int DisplayOrder {
			get {
				return 0;
			}
		}
		public override string Title {
			get {
				return OverviewStrings.JobTitleOverview_Title;
			}
		}
		public override BowTieCaseFile.LicenseEnum RequiredLicense {
			get {
				return BowTieCaseFile.LicenseEnum.BowTieXP;
			}
		}

		/// <summary>
		/// TvwFilterTopLevelCrit       
		/// </summary>
		public override TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit {
			// Each read returns a new criteria object whose Required list holds only
			// JobTitleContainer.
			get {
				TreeViewFilterTopLevelCrit criteria	= new TreeViewFilterTopLevelCrit();
				criteria.Required					= new Type[] { typeof(JobTitleContainer) };
				return criteria;
			}
		}
		protected override void InitializeColumns() {
			// Clear the ClusterListView
			ListView.Items.Clear();
			// Items are cleared before columns so that no row is left referring to a column that
			// no longer exists.
			ListView.Columns.Clear();

			// Add columns
			ClvColumnHeader clvch = ListView.Columns.Add("", 500);
			// Captions stay empty here and are filled in RefreshTree, once CaseFile is known.
			ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
			// There are three columns: the entity name at 500 pixels, then the roles and remarks
			// columns at 100 pixels each until ResizeColumns recomputes them.
			ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);

			// Icons are set up before ResizeColumns applies the final widths.
			InitializeClvViewIcons();

			ResizeColumns();
		}
		protected override void ResizeColumns() {
			// The first column stays at 500 pixels and the remaining width, less 30, is split
			// evenly between the other two using integer division. For example, a width of 930
			// gives (930 - 30 - 500) / 2 = 200 each. A width of 600 gives 35, which is raised to
			// the minimum of 100.
			int c0	= 500;
			int c12	= (ListView.Width - 30 - c0) / 2;
			if(c12 < 100) c12 = 100;
			ListView.Columns[0].Width = c0;
			ListView.Columns[1].Width = c12;
			ListView.Columns[2].Width = c12;
		}
		/// <summary>
		/// RefreshTree
		/// </summary>
		protected override void PopulateTree() {
			// Without a case file nothing is built. The return comes before BeginUpdate, so no
			// EndUpdate is owed.
			if(CaseFile == null) {
				return;
			}

			// Still here
			BeginUpdate();

			// Reset column headers
			ListView.Columns[0].Text = CaseFile.GetTypeDescription(typeof(JobTitle));
			// Roles and remarks captions come from OverviewStrings, while the first caption is the
			// case file's own term for the job title type.
			ListView.Columns[1].Text = OverviewStrings.JobTitleOverview_ColumnCaption_Roles;
			ListView.Columns[2].Text = OverviewStrings.JobTitleOverview_ColumnCaption_Remarks;

			// Create a normal top-level item for each job title
			foreach(JobTitle jobTitle in CaseFile.JobTitles.JobTitles) {
				// Passing null as the parent adds the job title at root level. LoadIRJobTitle adds
				// the nested job titles under it by itself.
				LoadIRJobTitle(null, jobTitle);
			}

			// Root rows are sorted once, after all have been added, and EndUpdate closes the
			// update started above.
			SortItems(ListView.Items);
			EndUpdate();
		}
		/// <summary>
		/// CollapseAll.
		/// </summary>
		public override void CollapseAll() {
			// Collapse items
			foreach(ClvItem clvItem in ListView.Items) {
				// Each root row is handed to the recursive overload, which collapses its whole
				// subtree.
				CollapseAll(clvItem);
			}
		}
		/// <summary>
		/// CollapseAll.
		/// </summary>
		private void CollapseAll(ClvItem clvItemCurrent) {
			if(! (ListView.Items.IndexOf(clvItemCurrent) < 0)) {
				clvItemCurrent.Expanded = false;
			}
			else {
				clvItemCurrent.Expanded = false;
			}

			// The walk is depth-first, so every descendant at any depth ends up with Expanded set
			// to false.
			foreach(ClvItem clvItemChild in clvItemCurrent.Items) {
				CollapseAll(clvItemChild);
			}
		}
		/// <summary>
		/// OnEntityChanged
		/// </summary>
		protected override void OnEntityChanged(object sender, EventArgs e) {
			// A null sender is ignored completely, and the base handler is not called either.
			if(sender != null) {
				// The sender must be an Entity, because any other type makes this cast throw.
				Entity ent = (Entity)sender;
				// The test is an exact type match, so only BowTieControl instances trigger
				// highlighting. The base handler runs for every non-null sender.
				if(ent.GetType() == typeof(BowTieControl)) {
					HighlightItemsByEntity(sender);
				}
				// Still here
				base.OnEntityChanged(sender, e);
			}
		}
		#endregion
		#region Private
		/// <summary>
		/// LoadIRJobTitle
		/// </summary>
		private void LoadIRJobTitle(ClvItem clvParent, JobTitle jobTitle) {
			// Validate
			if(jobTitle == null) {
				// A null job title adds nothing and does not recurse.
				return;
			}

			// Create top item
			ClvItem clvItem = AddEntityItem(clvParent, jobTitle, false);
			// Job title rows are the only rows drawn in bold in the standard font style plus Bold.
			clvItem.Font	= new Font(StandardFont, StandardFont.Style | FontStyle.Bold);

			// Initialize lists that will be used to keep track of unique activities and systems
			EntityList<Activity> activities			= new EntityList<Activity>();
			// These are de-duplicated lists of linked activities and systems. The activity list
			// feeds AddItemCompetencies once the back-link loop has finished.
			EntityList<BowTieSystem> systems		= new EntityList<BowTieSystem>();
			// Add various folders as subitems
			ClvItem clvItemFolderControls			= AddFolderItem(clvItem, jobTitle, KeyControls);
			// AddFolderItem returns null when its kind has nothing to show. Because it inserts at
			// index 0, later folders land above earlier ones until the final SortItems on the job
			// title row sets the order.
			ClvItem clvItemFolderHazards			= AddFolderItem(clvItem, jobTitle, KeyHazards);
			ClvItem clvItemFolderActivities			= AddFolderItem(clvItem, jobTitle, KeyActivities);
			ClvItem clvItemFolderSystems			= AddFolderItem(clvItem, jobTitle, KeySystems);
			ClvItem clvItemFolderActions			= AddFolderItem(clvItem, jobTitle, KeyActions);
			ClvItem clvItemCompetencies				= AddFolderItem(clvItem, jobTitle, KeyCompetencies);
			// The operations folder is only requested when operations are licensed. The operation
			// branch below checks the same licence, so it never passes this null folder to
			// AddIRItemOperation.
			ClvItem clvItemOperations				= null;
			if(CaseFile.IsLicensedType(typeof(Operation))) {
				clvItemOperations	= AddFolderItem(clvItem, jobTitle, KeyOperations);
			}

			// Go through all property backlinks
			bool bAnyItemsAdded				= false;
			// alTags keeps the distinct normalized control texts in first-seen order, and
			// htTagTable maps each text to the list of controls that share it.
			ArrayList alTags				= new ArrayList();
			Hashtable htTagTable			= new Hashtable();
			Dictionary<DocumentLink, List<Entity>> dictionaryDocumentLink = new Dictionary<DocumentLink, List<Entity>>(); // key via reference comparison
			// Each back link names an owner entity and the property through which it refers to
			// this job title. Owners outside the case file tree are skipped. The type tests run in
			// order, and a continue ends processing at the first type that matches.
			foreach(PropertyBackLink propertyOwner in jobTitle.PropertyBackLinks) {
				// Skip entities outside the case file tree
				if(! propertyOwner.PropertyOwner.IsPartOfCaseFileTree) {
					continue;
				}

				// Try hazard
				Hazard hazard = propertyOwner.PropertyOwner as Hazard;
				if(hazard != null) {
					bAnyItemsAdded = true;
					// A hazard is always listed, but its document links are gathered only when the
					// link runs through the Accountable property.
					if(propertyOwner.PropertyName == BowTieResources.Hazard_Accountable) {
						AddDocumentLinksToDictionary(hazard.DocumentLinks, dictionaryDocumentLink);
					}
					AddIRHazardItem(clvItemFolderHazards, jobTitle, hazard, true);
					continue;
				}

				// Try control
				BowTieControl control = propertyOwner.PropertyOwner as BowTieControl;
				if(control != null) {
					bAnyItemsAdded = true;
					// Controls are not added here. They are grouped by text and turned into rows
					// later by AnalyseTags. Their document links follow the same Accountable rule
					// as hazards.
					AddTextBoxText(control, alTags, htTagTable);
					if(propertyOwner.PropertyName == BowTieResources.Hazard_Accountable) {
						AddDocumentLinksToDictionary(control.DocumentLinks, dictionaryDocumentLink);
					}
					continue;
				}

				// Try operation
				Operation o = propertyOwner.PropertyOwner as Operation;
				// When operations are unlicensed, an operation owner is not added here and falls
				// through to the later type checks.
				if(o != null && CaseFile.IsLicensedType(typeof(Operation))) {
					bAnyItemsAdded = true;
					AddIRItemOperation(clvItemOperations, jobTitle, o);
					continue;
                }

                // Try activity
                Activity activity = propertyOwner.PropertyOwner as Activity;
                if(activity != null) {
					// The de-duplication matters because one activity can reach the job title
					// through more than one property.
					if(! activities.Contains(activity)) activities.Add(activity);
					bAnyItemsAdded = true;
					// Document links are taken only when the activity names this job title as
					// Responsible. Any other property still lists the activity.
					if(propertyOwner.PropertyName == BowTieResources.Activity_Responsible) {
						AddDocumentLinksToDictionary(activity.DocumentLinks, dictionaryDocumentLink);
					}
					AddIRItemActivity(clvItemFolderActivities, jobTitle, activity);
					continue;
				}

                // Try system
                BowTieSystem system = propertyOwner.PropertyOwner as BowTieSystem;
                if(system != null) {
					if(!systems.Contains(system)) systems.Add(system);
					bAnyItemsAdded = true;
					if(propertyOwner.PropertyName == BowTieResources.System_Responsible) {
						AddDocumentLinksToDictionary(system.DocumentLinks, dictionaryDocumentLink);
					}
					AddItemBowtieSystem(clvItemFolderSystems, jobTitle, system);
					continue;
				}

    			// Try action (responsible)
    			if(propertyOwner.PropertyOwner.GetType() == typeof(Data.Action) && Entity.CheckEntityLicensed(propertyOwner.PropertyOwner)) {
    				bAnyItemsAdded = true;
    				AddIRItemAction(clvItemFolderActions, jobTitle, (Data.Action)propertyOwner.PropertyOwner);
    				continue;
        		}
			}

			// The competencies folder exists only when some activity back link carries
			// competencies, and the call returns early on an empty activity list.
			if(clvItemCompetencies != null) AddItemCompetencies(clvItemCompetencies, activities);

			// Set item color
			if(bAnyItemsAdded) clvItem.SetItemRowColors(Color.RoyalBlue, SystemColors.Info);
			else clvItem.SetItemRowColors(Color.Gray, SystemColors.Info);

			// Analyse tags
			if(clvItemFolderControls != null) {
				// AnalyseTags has to run after the loop, because it reads the alTags and
				// htTagTable collections that the loop has just filled.
				AnalyseTags(jobTitle, clvItemFolderControls, alTags, htTagTable);
				SortItems(clvItemFolderControls.Items);
			}
			if(clvItemFolderActivities != null) SortItems(clvItemFolderActivities.Items);
			if(clvItemFolderSystems != null) SortItems(clvItemFolderSystems.Items);
			if(clvItemFolderActions != null) SortItems(clvItemFolderActions.Items);
			if(clvItemFolderHazards != null) SortItems(clvItemFolderHazards.Items);
			if(clvItemCompetencies != null) SortItems(clvItemCompetencies.Items);

			// Group document links
			ClvItem clvItemDocumentLink = AddFolderDocumentLinks(clvItem, jobTitle, dictionaryDocumentLink);
			if(clvItemDocumentLink != null) SortItems(clvItemDocumentLink.Items);

			// Sort tree items
			SortItems(clvItem.Items);

			// Then process subordinate job titles
			foreach(JobTitle tjobTitle in jobTitle.JobTitles) {
				// Subordinate job titles become child rows of this job title and get their own
				// folders through the same recursion.
				LoadIRJobTitle(clvItem, tjobTitle);
			}
		}


		/// <summary>
		/// Each link in the list is mapped to the list's owner. A link reached through two entities
		/// ends up with both owners. For example, if a hazard and an activity share one link, the
		/// key maps to [hazard, activity]. The same owner reached twice is added twice.
		/// </summary>
		private void AddDocumentLinksToDictionary(EntityList<DocumentLink> documentLinks, Dictionary<DocumentLink, List<Entity>> dictionaryDocumentLink) {
			foreach(DocumentLink documentLink in documentLinks) {
				if(dictionaryDocumentLink.ContainsKey(documentLink)) {
					dictionaryDocumentLink[documentLink].Add(documentLinks.Owner);
				}
				else {
					List<Entity> entities = new List<Entity>();
					entities.Add(documentLinks.Owner);
					dictionaryDocumentLink.Add(documentLink, entities);
				}
			}
		}
		/// <summary>
		/// AddFolderDocumentLinks
		/// </summary>
		private ClvItem AddFolderDocumentLinks(ClvItem clvParent, JobTitle jobResponsible, Dictionary<DocumentLink, List<Entity>> dictionaryDocumentLinks) {
			// Try to locate the folder item
			ClvItem clvItemFolder	= FindItem(clvParent, KeyDocumentLinks);

			// Show document links only when there are document links to show
			bool bEntitiesFound	= dictionaryDocumentLinks.Count > 0;

			// No item found but needed?
			if(bEntitiesFound && (clvItemFolder == null)) {
				// A new folder is tagged with the key so FindItem can locate it again, and it
				// starts collapsed.
				clvItemFolder			= new ClvItem("");
				clvItemFolder.Tag		= KeyDocumentLinks;
				clvParent.Items.Add(clvItemFolder);
				clvItemFolder.Expanded	= false;
			}
			// Item found but not needed?
			else if(! bEntitiesFound && (clvItemFolder != null)) {
				// A stale folder with nothing left to show is removed, and null is returned.
				clvParent.Items.Remove(clvItemFolder);
				clvItemFolder			= null;
			}

			// Available?
			if(clvItemFolder != null) {
				// Add document links with their owners one level below
				clvItemFolder.Font	= new Font(StandardFont, StandardFont.Style | FontStyle.Italic);
				// The caption, italic font and green colouring are reapplied even when an existing
				// folder was found.
				clvItemFolder.Text	= CaseFile.ToTerm("Document_Links");
				clvItemFolder.SetItemRowColors(Color.DarkGreen, Color.White);

				// Each document link becomes a row, and the entities that carry it are listed as
				// its children.
				foreach(DocumentLink documentLink in dictionaryDocumentLinks.Keys) {
					ClvItem clvItemDocumentLink = AddEntityItem(clvItemFolder, (Entity)documentLink, false);

					foreach(Entity entity in dictionaryDocumentLinks[documentLink]) {
						ClvItem clvItemEntity		= AddEntityItem(clvItemDocumentLink, (Entity)entity, false);
					}

					// Owner rows are sorted under each link. The link rows themselves are sorted
					// by the caller.
					SortItems(clvItemDocumentLink.Items);
				}
			}

			return clvItemFolder;
		}
		/// <summary>
		/// AddTextBoxText
		/// </summary>
		private void AddTextBoxText(BowTieControl control, ArrayList alTags, Hashtable htTagTable) {
			// Get text
			string sTag			= control.Text.Trim().ToLower();
			// The grouping key is the control text trimmed and lower-cased with the current
			// culture, so " Alarm " and "alarm" fall into the same group. alTags.Contains is a
			// linear search.
			ArrayList alEntities;
			if(alTags.Contains(sTag)) {
				// Get existing
				alEntities	= (ArrayList)htTagTable[sTag];
			}
			else {
				// Create new
				alEntities	= new ArrayList();
				// The list and the table are always updated together, so every key in alTags has
				// an entry in htTagTable.
				alTags.Add(sTag);
				htTagTable.Add(sTag, alEntities);
			}

			// Add item
			alEntities.Add(control);
		}
		/// <summary>
		/// AnalyseTags
		/// </summary>
		private void AnalyseTags(JobTitle jobTitle, ClvItem clvParent, ArrayList alTags, Hashtable htTagTable) {
			// Apply changes
			ArrayList alItems	= new ArrayList();
			// Existing child rows whose tag is not one of the current keys are collected first and
			// removed after the loop, so the Items collection is not changed while it is being
			// enumerated.
			foreach(ClvItem clvItem in clvParent.Items) {
				if(clvItem.Tag != null && !alTags.Contains(clvItem.Tag.ToString())) {
					alItems.Add(clvItem);
				}
			}
			RemoveItemsFromTree((ClvItem[])alItems.ToArray(typeof(ClvItem)));

			// Add items
			foreach(string sTag in alTags) {
				// Groups are processed in first-seen order. A group row is reused when FindItem
				// finds one with the same key.
				ArrayList alEntities	= (ArrayList)htTagTable[sTag];
				ClvItem clvItem			= FindItem(clvParent, sTag);

				// Item available?
				if(clvItem == null) {
					// Create subitem
					BowTieControl control	= (BowTieControl)alEntities[0];
					// The caption uses the first control's original text, while the Tag keeps the
					// normalized key used for lookups.
					clvItem					=  new ClvItem(control.Text);
					clvItem.Tag				= sTag;
					clvItem.Expanded		= false;
					clvParent.Items.Add(clvItem);
				}

				// Set font and color
				clvItem.Font	= StandardFont;
				InitializeItem(clvItem);
				// After styling, the remarks column shows the group size only when more than one
				// control shares the text. For example, three controls named "Alarm" show "3", and
				// a single control leaves the column blank.
				clvItem.SetItemRowColors(Color.DarkBlue, Color.White);

				// Set item text
				if(alEntities.Count > 1) clvItem.SubItems[2].Text	= alEntities.Count.ToString();
				else clvItem.SubItems[2].Text	= "";

				// Go through all entities
				foreach(BowTieControl control in alEntities) {
					// GetPathTo gives the chain of entities leading to the control. UpdateItemPath
					// builds one row level per element under the group row, so the path's last
					// element must be the control itself.
					Entity[] eaPath	= EntityUtility.Inst.GetPathTo(control, true);

					// Update item path
					UpdateItemPath(clvItem, jobTitle, eaPath, 0);
				}

				// Sort item
				SortItems(clvItem.Items);
			}
		}
		/// <summary>
		/// One row is built for eaPath[iIndex] under clvParent, and the method then recurses with
		/// the next index. The guards end the recursion on a null or empty path, an index outside
		/// the path, or a null element. For example, the path [hazard, threat, control] gives a
		/// hazard row, a threat row added with orientation false (index 1 is the only index where
		/// it is false), and a bold control row.
		/// </summary>
		private void UpdateItemPath(ClvItem clvParent, JobTitle jobTitle, Entity[] eaPath, int iIndex) {
			// Validate
			if(eaPath == null) return;
			if(eaPath.Length == 0) return;
			if(iIndex < 0 || !(iIndex < eaPath.Length)) return;
			if(eaPath[iIndex] == null) return;

			// Remember if orientation index is not 1
			bool bOrientationIndex	= iIndex == 0 || iIndex > 1;

			// Not last item?
			ClvItem clvItem;
			// Intermediate hazards and controls use their dedicated builders, which fill the roles
			// and remarks columns. Any other entity gets a plain black row.
			if(iIndex < eaPath.Length - 1) {
				if(eaPath[iIndex].GetType() == typeof(Hazard)) clvItem	= AddIRHazardItem(clvParent, jobTitle, (Hazard)eaPath[iIndex], false);
				else if(eaPath[iIndex].GetType() == typeof(BowTieControl)) clvItem	= AddIRItemControl(clvParent, jobTitle, (BowTieControl)eaPath[iIndex], false);
				else {
					// Create item
					clvItem	= AddEntityItem(clvParent, eaPath[iIndex], bOrientationIndex);

					// Set font
					clvItem.Font	= new Font(StandardFont, StandardFont.Style);
					clvItem.SetItemRowColors(Color.Black, Color.White);
				}
			}
			// Last item
			else {
				// The last element is cast to BowTieControl, so a path ending in any other type
				// throws here.
				BowTieControl control	= (BowTieControl)eaPath[iIndex];
				clvItem					= AddIRItemControl(clvParent, jobTitle, control, true);
			}

			// The next call with iIndex + 1 stops at the guard above once it passes the end of the
			// path.
			if(iIndex < eaPath.Length) {
				UpdateItemPath(clvItem, jobTitle, eaPath, iIndex + 1);
			}

			// Sort tree items
			SortItems(clvItem.Items);
		}
		/// <summary>
		/// AddFolderItem
		/// </summary>
		private ClvItem AddFolderItem(ClvItem clvParent, JobTitle jobTitle, string sTag) {
			// Check if entities are found
			bool bEntitiesFound	= false;
			// The key selects the entity type used both for the orphan check and for the plural
			// caption.
			Type type		= null;
			if(sTag == KeyControls) {
				type		= typeof(BowTieControl);
				bEntitiesFound	= CheckForOrphanEntities(jobTitle, type);
			}
			else if(sTag == KeyActivities) {
				type		= typeof(Activity);
				bEntitiesFound	= CheckForOrphanEntities(jobTitle, type);
			}
			else if(sTag == KeySystems) {
				type		= typeof(BowTieSystem);
				bEntitiesFound	= CheckForOrphanEntities(jobTitle, type);
			}
			else if(sTag == KeyHazards) {
				type		= typeof(Hazard);
				bEntitiesFound	= CheckForOrphanEntities(jobTitle, type);
			}
			else if(sTag == KeyActions) {
				type		= typeof(Data.Action);
				bEntitiesFound	= CheckForOrphanEntities(jobTitle, type);
			}
			else if(sTag == KeyOperations) {
				type		= typeof(Operation);
				bEntitiesFound	= CheckForOrphanEntities(jobTitle, type);
			}
			else if(sTag == KeyCompetencies) {
                // For competencies, the folder is needed once an Activity back link (exact type,
                // not on the clipboard) has at least one competency. The scan stops at the first
                // such link.
                type            = typeof(Competency);
                bEntitiesFound  = false;
                // Go through all property backlinks
                foreach(PropertyBackLink propertyOwner in jobTitle.PropertyBackLinks) {
                    // Check condition
                    if(!propertyOwner.IsOnClipboard) {
                        // Should be an activity then
                        if(propertyOwner.PropertyOwner.GetType() == typeof(Activity)) {
                            Activity activity   = (Activity)propertyOwner.PropertyOwner;
                            if(activity.Competencies.Count > 0) {
                                bEntitiesFound	= true;
                                break;
                            }
                        }
                    }
                }
            }
			else {
				// Should never happen
				throw new ApplicationException("Unrecognised folder key.");
			}

			// Try to locate the folder item
			ClvItem clvItemFolder	= FindItem(clvParent, sTag);

			// No item found but needed?
			if(bEntitiesFound && (clvItemFolder == null)) {
                // Inserting at index 0 puts the folder ahead of existing child rows. The
                // competencies folder starts collapsed and all others start expanded.
                clvItemFolder			= new ClvItem("");
				clvItemFolder.Tag		= sTag;
				clvParent.Items.Insert(0, clvItemFolder);
                if(sTag != KeyCompetencies) clvItemFolder.Expanded	= true;
                else clvItemFolder.Expanded = false;
			}
			// Item found but not needed?
			else if(! bEntitiesFound && (clvItemFolder != null)) {
				// A folder that is no longer needed is removed, and null is returned so the caller
				// skips filling it.
				clvParent.Items.Remove(clvItemFolder);
				clvItemFolder			= null;
			}

			// Available?
			if(clvItemFolder != null) {
				// Set font, text and colors
				clvItemFolder.Font	= new Font(StandardFont, StandardFont.Style | FontStyle.Italic);
                // Special case for competencies
                if(sTag != KeyCompetencies) clvItemFolder.Text	= CaseFile.GetPluralTypeDescription(type);
                else clvItemFolder.Text = CaseFile.ToTerm(OverviewStrings.JobTitleOverview_ActivityCompetenciesAccumulated);
				// The competencies caption is a case-file term for accumulated activity
				// competencies rather than a type's plural description.
				clvItemFolder.SetItemRowColors(Color.DarkGreen, Color.White);
			}

			return clvItemFolder;
		}
		/// <summary>
		/// AddIRHazardItem
		/// </summary>
		private ClvItem AddIRHazardItem(ClvItem clvParent, JobTitle jobResponsible, Hazard hazard, bool bHideParents) {
			// Validate
			if(hazard == null) return null;

			// Create item
			ClvItem clvItem			= AddEntityItem(clvParent, hazard, true);
			// The roles text (sR) and remarks text (sI) come from the hazard overload of
			// UpdateIRTextResponsibleInformational. The bHideParents argument is not read.
			string sR;
			string sI;
			UpdateIRTextResponsibleInformational(jobResponsible, hazard, out sR, out sI);
			clvItem.SubItems[1].Text= sR;
			clvItem.SubItems[2].Text= sI;
			clvItem.Font			= StandardFont;
			clvItem.SetItemRowColors(Color.Black, Color.White);

			return clvItem;
		}
		/// <summary>
		/// AddIRItemOperation
		/// </summary>
		private ClvItem AddIRItemOperation(ClvItem clvParent, JobTitle jobTitle, Operation operation) {
			// Validate
			if(operation == null) return null;

			// Create item
			ClvItem clvItem			= AddEntityItem(clvParent, operation, true);
			// The roles column gets the Responsible property description when the operation names
			// this job title. Otherwise, if another party holds the role, the remarks column joins
			// that description, a numbered resource string and that party's Text.
			string sTextResponsible	= "";
			string sTextInformation	= "";
			string sResponsibility	= operation.GetPropertyDescription(BowTieResources.Activity_Responsible);
			if(! operation.Responsible.IsNullValue) {
				if(operation.Responsible == jobTitle) sTextResponsible = sResponsibility;
				else sTextInformation = sResponsibility + StringTable.GetResourceString(35671) + operation.Responsible.Text;
			}
			clvItem.SubItems[1].Text= sTextResponsible;
			clvItem.SubItems[2].Text= sTextInformation;
			clvItem.Font			= StandardFont;
			clvItem.SetItemRowColors(Color.Black, Color.White);

			return clvItem;
		}
		/// <summary>
		/// UpdateIRTextResponsibleInformational
		/// </summary>
		private void UpdateIRTextResponsibleInformational(JobTitle jobTitle, BowTieControl control, out string sTextResponsible, out string sTextInformation) {
			// A null control leaves both texts empty. The roles text is set only when a non-null
			// job title is the control's Accountable party. The remarks text is set when someone
			// else is accountable, using a format string looked up by number.
			sTextResponsible	= "";
			sTextInformation	= "";
			if(control == null) return;
			if(jobTitle != null && control.Accountable == jobTitle) {
				sTextResponsible	= control.GetPropertyDescription(BowTieResources.Hazard_Accountable);
			}
			if(! control.Accountable.IsNullValue && (control.Accountable != jobTitle)) {
				sTextInformation	= string.Format(StringTable.GetResourceString(13852), control.GetPropertyDescription(BowTieResources.Hazard_Accountable), control.Accountable.Description);
			}
		}
		/// <summary>
		/// UpdateIRTextResponsibleInformational
		/// </summary>
		private void UpdateIRTextResponsibleInformational(JobTitle jobTitle, Hazard hazard, out string sTextResponsible, out string sTextInformation) {
			// Parts are joined with General_Comma. For example, a job title that is both
			// Accountable and SignOffAuthorized gets both property descriptions in the roles text.
			// The remarks text lists roles held by other parties, then the build-complete flag,
			// then the sign-off date. DateTime.MinValue counts as no date.
			sTextResponsible	= "";
			sTextInformation	= "";
			// With no job title or no hazard, both texts stay empty.
			if(jobTitle == null) return;
			if(hazard == null) return;
			if(hazard.Accountable == jobTitle) {
				sTextResponsible	= hazard.GetPropertyDescription(BowTieResources.Hazard_Accountable);
			}
			if(hazard.SignOffAuthorized == jobTitle) {
				if(sTextResponsible.Trim().Length > 0) sTextResponsible += BowTieResources.General_Comma;
				sTextResponsible	+= hazard.GetPropertyDescription(BowTieResources.General_SignOffAuthorized);
			}
			if(! hazard.Accountable.IsNullValue && (hazard.Accountable != jobTitle)) {
				if(sTextInformation.Trim().Length > 0) sTextInformation	+= BowTieResources.General_Comma;
				sTextInformation	+= string.Format(BowTieResources.General_PropertyIsSet, hazard.GetTypeDescription(), hazard.GetPropertyDescription(BowTieResources.Hazard_Accountable), hazard.Accountable.Description);
			}
			if(! hazard.SignOffAuthorized.IsNullValue && (hazard.SignOffAuthorized != jobTitle)) {
				if(sTextInformation.Trim().Length > 0) sTextInformation	+= BowTieResources.General_Comma;
				sTextInformation	+= string.Format(BowTieResources.General_PropertyIsSet, hazard.GetTypeDescription(), hazard.GetPropertyDescription(BowTieResources.General_SignOffAuthorized), hazard.SignOffAuthorized.Description);
			}
			if(hazard.SignOffBuildComplete) {
				if(sTextInformation.Trim().Length > 0) sTextInformation	+= BowTieResources.General_Comma;
				sTextInformation	+= hazard.GetPropertyDescription(BowTieResources.Activity_SignOffBuildComplete);
			}
			if(hazard.SignOffDate != DateTime.MinValue) {
				if(sTextInformation.Trim().Length > 0) sTextInformation	+= BowTieResources.General_Comma;
				sTextInformation	+= string.Format(BowTieResources.General_PropertyIsSetTo, hazard.GetPropertyDescription(BowTieResources.General_SignOffDate), hazard.SignOffDate);
			}
		}
		/// <summary>
		/// AddIRItemControl
		/// </summary>
		private ClvItem AddIRItemControl(ClvItem clvParent, JobTitle jobResponsible, BowTieControl control, bool bnOrientated) {
			// Validate
			if(control == null) return null;

			// Create item
			string sLabel			= "";
			string sType			= "";
			if(control.ParentCollection != null && control.ParentCollection.Owner != null &&
			   control.ParentCollection.Owner.GetType() == typeof(EscalationFactor)) {
				sLabel		= control.ParentCollection.Owner.GetAbbreviatedTypeDescription();
			}
			sType					= sLabel + BowTieResources.General_Space + BowTieResources.General_Hyphen + BowTieResources.General_Space + control.GetAbbreviatedTypeDescription() + ": " + control.Text;
			ClvItem clvItem			= AddEntityItem(clvParent, control, true, sType);
			string sR;
			string sI;
			UpdateIRTextResponsibleInformational(jobResponsible, control, out sR, out sI);
			clvItem.SubItems[1].Text= sR;
			clvItem.SubItems[2].Text= sI;
			// Bold marks the control row that ends a path in UpdateItemPath, which is the only
			// caller that passes true.
			if(bnOrientated) clvItem.Font	= new Font(StandardFont, StandardFont.Style | FontStyle.Bold);
			else clvItem.Font		= StandardFont;
			clvItem.SetItemRowColors(Color.Black, Color.White);

			return clvItem;
		}
		/// <summary>
		/// AddIRControlResponsibleItem
		/// </summary>
		private void AddIRControlResponsibleItem(ClvItem clvParent, BowTieControl control, JobTitle jobTitle) {
			// Validate
			if(control == null) return;

			// Create item
			string sLabel			= "";
			// This builds the same label as AddIRItemControl. Here the row is drawn in italic dark
			// gray and followed by the control's threat or consequence and its hazard.
			if(control.ParentCollection != null && control.ParentCollection.Owner != null &&
			   control.ParentCollection.Owner.GetType() == typeof(EscalationFactor)) {
				sLabel		= control.ParentCollection.Owner.GetAbbreviatedTypeDescription();
			}
			string sType			= sLabel + BowTieResources.General_Space + BowTieResources.General_Hyphen + BowTieResources.General_Space + control.GetAbbreviatedTypeDescription() + ": " + control.Text;
			ClvItem clvItem			= AddEntityItem(clvParent, control, false, sType);
			string sTextResponsible= "";
			string sTextInformation= "";
			if(!control.Accountable.IsNullValue && control.Accountable == jobTitle) {
				sTextResponsible		= string.Format("{0}", control.GetPropertyDescription(BowTieResources.Hazard_Accountable));
			}
			if(! control.Accountable.IsNullValue && (control.Accountable != jobTitle)) {
				sTextInformation	= string.Format(BowTieResources.General_PropertyIsSet, control.GetTypeDescription(), control.GetPropertyDescription(BowTieResources.Hazard_Accountable), control.Accountable.Text);
			}
			clvItem.SubItems[1].Text= sTextResponsible;
			clvItem.SubItems[2].Text= sTextInformation;
			clvItem.Font			= new Font(StandardFont, StandardFont.Style | FontStyle.Italic);
			clvItem.SetItemRowColors(Color.DarkGray, Color.White);
			AddIRHazardResponsibleItem(clvItem, control, jobTitle);
		}
		/// <summary>
		/// AddIRHazardResponsibleItem
		/// </summary>
		private void AddIRHazardResponsibleItem(ClvItem clvParent, BowTieControl control, JobTitle jobTitle) {
			// A control without a threat or consequence adds nothing. Otherwise the chain is
			// control row, then threat or consequence row, then hazard row.
			Entity entConsequenceOrThreat	= control.ConsequenceOrThreat;
			if(! (entConsequenceOrThreat == null)) {
				ClvItem clvItem					= AddEntityItem(clvParent, entConsequenceOrThreat, false);
				clvItem.Font					= new Font(StandardFont, StandardFont.Style | FontStyle.Italic);
				clvItem.SetItemRowColors(Color.DarkGray, Color.White);
				AddIRHazardItem(clvItem, jobTitle, control.Hazard, false);
			}
		}
		/// <summary>
		/// AddIRActivityItem
		/// </summary>
		private void AddIRActivityItem(ClvItem clvParent, JobTitle jobTitle, Activity activity) {
			// Validate
			if(activity == null) return;

			// Create item
			ClvItem clvItem			= AddEntityItem(clvParent, activity, false);
			// The roles and remarks rules are the same as in AddIRItemActivity, but no control
			// rows are added and the row is always coloured black on white.
			string sTextResponsible	= "";
			if(activity.Responsible == jobTitle) {
				if(sTextResponsible.Trim().Length > 0) sTextResponsible += BowTieResources.General_Comma;
				sTextResponsible	+= activity.GetPropertyDescription(BowTieResources.Activity_Responsible);
			}
			if(activity.SignOffAuthorized == jobTitle) {
				if(sTextResponsible.Trim().Length > 0) sTextResponsible += BowTieResources.General_Comma;
				sTextResponsible	+= activity.GetPropertyDescription(BowTieResources.General_SignOffAuthorized);
			}
			clvItem.SubItems[1].Text= sTextResponsible;
			clvItem.Font			= StandardFont;
			string sTextInformation	= "";
			if(! activity.Responsible.IsNullValue && (activity.Responsible != jobTitle)) {
				if(sTextInformation.Trim().Length > 0) sTextInformation	+= BowTieResources.General_Comma;
				sTextInformation	+= string.Format(BowTieResources.General_PropertyIsSet, activity.GetTypeDescription(), activity.GetPropertyDescription(BowTieResources.Activity_Responsible), activity.Responsible.Description);
			}
			if(! activity.SignOffAuthorized.IsNullValue && (activity.SignOffAuthorized != jobTitle)) {
				if(sTextInformation.Trim().Length > 0) sTextInformation	+= BowTieResources.General_Comma;
				sTextInformation	+= string.Format(BowTieResources.General_PropertyIsSet, activity.GetTypeDescription(), activity.GetPropertyDescription(BowTieResources.General_SignOffAuthorized), activity.SignOffAuthorized.Description);
			}
			if(activity.SignOffBuildComplete) {
				if(sTextInformation.Trim().Length > 0) sTextInformation	+= BowTieResources.General_Comma;
				sTextInformation	+= activity.GetPropertyDescription(BowTieResources.Activity_SignOffBuildComplete);
			}
			if(activity.SignOffDate != DateTime.MinValue) {
				if(sTextInformation.Trim().Length > 0) sTextInformation	+= BowTieResources.General_Comma;
				sTextInformation	+= string.Format(BowTieResources.General_PropertyIsSetTo, activity.GetPropertyDescription(BowTieResources.General_SignOffDate), activity.SignOffDate);
			}
			clvItem.SubItems[2].Text= sTextInformation;
			clvItem.SetItemRowColors(Color.Black, Color.White);
		}
		/// <summary>
		/// AddIRItemActivity
		/// </summary>
		private void AddIRItemActivity(ClvItem clvParent, JobTitle jobTitle, Activity activity) {
			// Tracking of bowtie controls is switched on for activities listed in the job title's
			// activities folder.
			AddIRItemActivity(clvParent, jobTitle, activity, true);
		}
		/// <summary>
		/// AddIRItemActivity
		/// </summary>
		private void AddIRItemActivity(ClvItem clvParent, JobTitle jobTitle, Activity activity, bool trackBowTieControls) {
			// Validate
			if(activity == null) return;

			// Create item
			ClvItem clvItem			= AddEntityItem(clvParent, activity, false);
			// The roles text collects Responsible and SignOffAuthorized when either one is this
			// job title, joined by General_Comma.
			string sTextResponsible	= "";
			if(activity.Responsible == jobTitle) {
				if(sTextResponsible.Trim().Length > 0) sTextResponsible += BowTieResources.General_Comma;
				sTextResponsible	+= activity.GetPropertyDescription(BowTieResources.Activity_Responsible);
			}
			if(activity.SignOffAuthorized == jobTitle) {
				if(sTextResponsible.Trim().Length > 0) sTextResponsible += BowTieResources.General_Comma;
				sTextResponsible	+= activity.GetPropertyDescription(BowTieResources.General_SignOffAuthorized);
			}
			clvItem.SubItems[1].Text= sTextResponsible;
			clvItem.Font			= StandardFont;
			string sTextInformation	= "";
			if(! activity.Responsible.IsNullValue && (activity.Responsible != jobTitle)) {
				if(sTextInformation.Trim().Length > 0) sTextInformation	+= BowTieResources.General_Comma;
				sTextInformation	+= string.Format(BowTieResources.General_PropertyIsSet, activity.GetTypeDescription(), activity.GetPropertyDescription(BowTieResources.Activity_Responsible), activity.Responsible.Description);
			}
			if(! activity.SignOffAuthorized.IsNullValue && (activity.SignOffAuthorized != jobTitle)) {
				if(sTextInformation.Trim().Length > 0) sTextInformation	+= BowTieResources.General_Comma;
				sTextInformation	+= string.Format(BowTieResources.General_PropertyIsSet, activity.GetTypeDescription(), activity.GetPropertyDescription(BowTieResources.General_SignOffAuthorized), activity.SignOffAuthorized.Description);
			}
			if(activity.SignOffBuildComplete) {
				if(sTextInformation.Trim().Length > 0) sTextInformation	+= BowTieResources.General_Comma;
				sTextInformation	+= activity.GetPropertyDescription(BowTieResources.Activity_SignOffBuildComplete);
			}
			if(activity.SignOffDate != DateTime.MinValue) {
				if(sTextInformation.Trim().Length > 0) sTextInformation	+= BowTieResources.General_Comma;
				sTextInformation	+= string.Format(BowTieResources.General_PropertyIsSetTo, activity.GetPropertyDescription(BowTieResources.General_SignOffDate), activity.SignOffDate);
			}

			// With tracking on, every back link from a BowTieControl that is not on the clipboard
			// adds a control row, together with its threat or consequence and hazard, beneath the
			// activity.
			if(trackBowTieControls) {
				// Any back links to a threat or consequence in a bowtie?
				if(CheckBackLinksForEntity(activity, typeof(BowTieControl))) {
					clvItem.SetItemRowColors(Color.Black, Color.White);
					foreach(BackLink backLink in activity.BackLinks) {
						if(backLink.Parent.GetType() == typeof(BowTieControl)) {
							if(! backLink.IsOnClipboard) {
								// Add bowtie control to tree
								AddIRControlResponsibleItem(clvItem, (BowTieControl)backLink.Parent, jobTitle);
							}
						}
					}
				}
			}
			else {
				clvItem.SetItemRowColors(Color.Black, Color.White);
			}
			clvItem.SubItems[2].Text= sTextInformation;
		}
		/// <summary>
		/// AddIRItemAction
		/// </summary>
		private void AddIRItemAction(ClvItem clvParent, JobTitle jobTitle, Data.Action bpdoAction) {
			// Validate
			if(bpdoAction == null) return;

			// Create item
			ClvItem clvItem			= AddEntityItem(clvParent, bpdoAction, false);
			// The roles column shows the ActionParty property description only when this job title
			// is the action party.
			string sTextResponsible	= "";
			if(bpdoAction.ActionParty == jobTitle) {
				sTextResponsible	= bpdoAction.GetPropertyDescription(BowTieResources.Action_ActionParty);
			}
			clvItem.SubItems[1].Text= sTextResponsible;
			clvItem.Font			= StandardFont;

			string sTextInformation	= "";
			// For an open action, the remarks show the due date when a target exists and the
			// priority when one is set, joined by General_Comma. A completed action is drawn in
			// gray (90, 90, 90) and shows only the completed term.
			if(! bpdoAction.Completed) {
				clvItem.SetItemRowColors(Color.Black, Color.White);
				if(bpdoAction.HasDateTarget) {
					// Create string
					sTextInformation	= string.Format(CaseFile.ToTerm(BowTieResources.JobTitleOverview_ActionDueDateFormat), bpdoAction.DateTarget);
				}
				if(! bpdoAction.Priority.IsNullValue) {
					if(sTextInformation.Trim().Length > 0)
						sTextInformation += BowTieResources.General_Comma;
					sTextInformation	+= string.Format(CaseFile.ToTerm(BowTieResources.JobTitleOverview_ActionPriorityFormat), bpdoAction.Priority.Description);
				}
			}
			else {
				clvItem.SetItemRowColors(Color.FromArgb(90, 90, 90), Color.White);
				sTextInformation = CaseFile.ToTerm(BowTieResources.JobTitleOverview_ActionCompleted);
			}

			clvItem.SubItems[2].Text= sTextInformation;
		}
		/// <summary>
		/// AddItemCompetencies
		/// </summary>
		private void AddItemCompetencies(ClvItem clvParent, EntityList<Activity> activities) {
			// Validate
            if(activities == null) return;
            // An empty activity list adds nothing. Otherwise the competencies of all activities
            // are merged with duplicates removed, and each one becomes a row with blank roles and
            // remarks columns.
            if(activities.Count == 0) return;

            // Consolidate a list of competencies
            EntityList<Competency> competencies = new EntityList<Competency>();
            foreach(Activity activity in activities) {
                foreach(Competency competency in activity.Competencies) {
                    if(! competencies.Contains(competency)) competencies.Add(competency);
                }
            }

            // Create item
            foreach(Competency competency in competencies) {
                ClvItem clvItem           = AddEntityItem(clvParent, (Entity)competency, false);
                clvItem.Font              = StandardFont;
                clvItem.SubItems[1].Text  = "";
                clvItem.SubItems[2].Text  = "";
            }
		}
		/// <summary>
		/// AddItemBowtieSystem.
		/// </summary>
		private void AddItemBowtieSystem(ClvItem clvParent, JobTitle jobTitle, BowTieSystem system) {
			// Tracking of bowtie controls is switched on for systems listed in the job title's
			// systems folder.
			AddItemBowtieSystem(clvParent, jobTitle, system, true);
		}
		/// <summary>
		/// AddItemBowtieSystem.
		/// </summary>
        private void AddItemBowtieSystem(ClvItem clvParent, JobTitle jobTitle, BowTieSystem system, bool trackBowTieControls) {
            // Validate
            if(system == null) {
                return;
            }

            // Create item
            ClvItem clvItem				= AddEntityItem(clvParent, (Entity)system, false);
            // The roles text is set when this job title is the system's Responsible party. The
            // remarks text names another responsible party when there is one.
            string sTextResponsible		= "";
            if(system.Responsible == jobTitle) {
                sTextResponsible = system.GetPropertyDescription(BowTieResources.System_Responsible);
            }
            clvItem.SubItems[1].Text	= sTextResponsible;
            clvItem.Font				= StandardFont;
            string sTextInformation		= "";
            if(!system.Responsible.IsNullValue && (system.Responsible != jobTitle)) {
                if(sTextInformation.Trim().Length > 0) {
                    sTextInformation += BowTieResources.General_Comma;
                }
                sTextInformation	+= string.Format(BowTieResources.General_PropertyIsSet, system.GetTypeDescription(), system.GetPropertyDescription(BowTieResources.System_Responsible), system.Responsible.Description);
            }
            // With tracking on, every BowTieControl back link that is not on the clipboard adds a
            // control row, along with its threat or consequence and hazard.
            if(trackBowTieControls) {
                // Any back links to a threat or consequence in a bowtie?
                if(CheckBackLinksForEntity(system, typeof(BowTieControl))) {
                    clvItem.SetItemRowColors(Color.Black, Color.White);
                    foreach(BackLink backLink in system.BackLinks) {
                        if(backLink.Parent.GetType() == typeof(BowTieControl)) {
                            if(! backLink.IsOnClipboard) {
                                // Add bowtie control to tree
                                AddIRControlResponsibleItem(clvItem, (BowTieControl)backLink.Parent, jobTitle);
                            }
                        }
                    }
                }
            }
            else {
                clvItem.SetItemRowColors(Color.Black, Color.White);
            }
            clvItem.SubItems[2].Text	= sTextInformation;
        }
		/// <summary>
		/// AddIRItemSystem.
		/// </summary>
		private void AddIRItemSystem(ClvItem clvParent, JobTitle jobTitle, BowTieSystem system) {
			// Validate
			if(system == null) return;

			// Create item
			string sResponsibility	= system.GetPropertyDescription(BowTieResources.System_Responsible);
			// The roles and remarks rules are the same as in AddItemBowtieSystem, but this method
			// adds no control rows and always colours the row black on white.
			ClvItem clvItem			= AddEntityItem(clvParent, (Entity)system, false);
			string sTextResponsible	= "";
			if(system.Responsible == jobTitle) {
				sTextResponsible	= sResponsibility;
			}
			clvItem.SubItems[1].Text= sTextResponsible;
			clvItem.Font			= StandardFont;
			string sTextInformation	= "";
			if(! system.Responsible.IsNullValue && (system.Responsible != jobTitle)) {
				if(sTextInformation.Trim().Length > 0) sTextInformation	+= BowTieResources.General_Comma;
				sTextInformation	+= string.Format(BowTieResources.General_PropertyIsSet, system.GetTypeDescription(), sResponsibility, system.Responsible.Description);
			}
			clvItem.SubItems[2].Text= sTextInformation;
			clvItem.SetItemRowColors(Color.Black, Color.White);
		}
        #endregion
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
        }
        #endregion
        #region Dispose
		/// <summary>
		/// The designer container is disposed only on explicit disposal, and the base class is
		/// always called afterwards.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }
        #endregion
    }
}
