/*
 * Builds a tree list of the case file's systems, showing for each one the controls that reference
 * it, each control's consequence or threat, and that item's hazard. PopulateTree drives the build:
 * AddBowTieSystems and AddUserSystems hand each root system to the recursive AddSystemItem, which
 * adds part, control and child-system rows and fills the descriptive columns. When the online
 * feature is on, the two system kinds sit under bold group rows and extra status and criteria
 * columns appear; otherwise only bowtie systems are listed, at the top level. InitializeColumns
 * must run before PopulateTree, because the population code finds its cells through the column
 * fields it sets.
 */
using System.ComponentModel;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;


namespace ActionEnumeration
{
	
	
	internal sealed class SystemsOverviewPanel : EntityOverviewBase
	{
		
		private const string BowTieSystemsTag = "_BowTieSystems";
		
		private const string UserSystemsTag = "_UserSystems";
		
		private Tordaza.Windows.Forms.ClvColumnHeader systemTypeColumn;
		
		private Tordaza.Windows.Forms.ClvColumnHeader categoryColumn;
		
		private Tordaza.Windows.Forms.ClvColumnHeader responsibleColumn;
		
		private Tordaza.Windows.Forms.ClvColumnHeader onlineStatusColumn;
		
		private Tordaza.Windows.Forms.ClvColumnHeader onlineCriteriaColumn;
		
		private System.ComponentModel.IContainer components = null;
		
		public SystemsOverviewPanel()
		{
			
			this.InitializeComponent();
			
			// Lists every entity type that appears as a row or as a column value in this panel:
			// systems, the controls, hazards, threats, consequences and escalation factors shown
			// beneath them, parts, and the job title, type and category values.
			this.EntityTypes = new System.Type[]
					{
						typeof(BowTieSystem),
						typeof(UserSystem),
						typeof(BowTieControl),
						typeof(Hazard),
						typeof(JobTitle),
						typeof(SystemType),
						typeof(SystemCategory),
						typeof(Threat),
						typeof(Consequence),
						typeof(EscalationFactor),
						typeof(Part)
					};
		}
		
		public override int DisplayOrder
		{
			get
			{
				return 0;
			}
		}
		
		public override string Title
		{
			get
			{
				// The caption depends on the same flag that decides whether user systems and
				// online columns are shown.
				if (FeatureFlags.Options.OnlineEnabled)
				{
					return StringTable.GetResourceString(186249);
				}
				else
				{
					return StringTable.GetResourceString(186316);
				}
			}
		}
		
		public override BowTieCaseFile.LicenseEnum RequiredLicense
		{
			get
			{
				return BowTieCaseFile.LicenseEnum.BowTieXP;
			}
		}
		
		public override TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
		{
			get
			{
				// Only case files whose tree holds a user-system container or a bowtie system
				// group container match this criterion.
				TreeViewFilterTopLevelCrit criteria = new TreeViewFilterTopLevelCrit();
				criteria.AnyOf = new System.Type[]
						{
							typeof(UserSystemContainer),
							typeof(BowTieSystemGroupContainer)
						};
				return criteria;
			}
		}
		
		protected override void InitializeColumns()
		{
			
				// Cached items, rows and columns are all dropped so the column set can be rebuilt
				// for the current flag state.
				if (this.ItemCache != null)
					this.ItemCache.Clear();
			
			this.ListView.Items.Clear();
			this.ListView.Columns.Clear();
			
			// Nulling the fields makes IndexOf on an absent column return a negative index, so
			// later code skips those cells.
			this.systemTypeColumn = null;
			this.categoryColumn = null;
			this.responsibleColumn = null;
			this.onlineStatusColumn = null;
			this.onlineCriteriaColumn = null;
			this.ListView.ShowRootTreeLines = true;
			this.ListView.ShowTreeLines = true;
			this.ListView.Columns.Add("", 400);
			// Column order matters: with the flag on the columns are name 0, status 1, criteria 2,
			// category 3, type 4 and responsible 5; with it off, category is 1, type 2 and
			// responsible 3. AddPartItems writes indexes 1 and 2 directly and relies on this
			// layout.
			if (FeatureFlags.Options.OnlineEnabled)
			{
				this.onlineStatusColumn = this.ListView.Columns.Add("", 300, ContentAlignment.MiddleCenter);
				this.onlineStatusColumn.SortDataType = SortDataType.String;
				this.onlineStatusColumn.Text = OverviewStrings.SystemsOverview_OnlineStatus;
				this.onlineCriteriaColumn = this.ListView.Columns.Add("", 350, ContentAlignment.MiddleLeft);
				this.onlineCriteriaColumn.SortDataType = SortDataType.String;
				this.onlineCriteriaColumn.Text = OverviewStrings.SystemsOverview_CriteriaIsOnlineWhen;
			}
			this.categoryColumn = this.ListView.Columns.Add("", 200);
			this.systemTypeColumn = this.ListView.Columns.Add("", 200);
			this.responsibleColumn = this.ListView.Columns.Add("", 300);
		}
		
		
		protected override void PopulateTree()
		{
			// With no case file loaded the view is left unchanged.
			if (this.CaseFile == null)
			{
				return ;
			}
			// BeginUpdate and EndUpdate bracket the whole rebuild, and PreparePopulate runs before
			// any row is added.
			this.BeginUpdate();
			this.PreparePopulate();
			
			// Captions are set here rather than in ResetView because ToTerm needs the case file's
			// CaseFile.
			this.categoryColumn.Text = this.CaseFile.ToTerm(StringTable.GetResourceString(186349));
			this.systemTypeColumn.Text = this.CaseFile.ToTerm(StringTable.GetResourceString(186400));
			this.responsibleColumn.Text = this.CaseFile.ToTerm(StringTable.GetResourceString(186455));
			
			ClvItem bowTieSystemsItem = null;
			
			ClvItem userSystemsItem = null;
			
			// When the flag is off, both parent items stay null, so systems are added as top-level
			// rows.
			if (FeatureFlags.Options.OnlineEnabled)
			{
				bowTieSystemsItem = this.GetGroupItem(typeof(BowTieSystem));
				userSystemsItem = this.GetGroupItem(typeof(UserSystem));
			}
			this.AddBowTieSystems(bowTieSystemsItem);
			if (FeatureFlags.Options.OnlineEnabled)
			{
				this.AddUserSystems(userSystemsItem);
			}
			
				this.SortItems(this.ListView.Items);
			
			this.EndUpdate();
		}
		
		/// <summary>
		/// Returns the bold header row for one system kind, reusing an existing top-level row with
		/// the same tag so that repeated population does not stack duplicate headers. The caption
		/// is reset on every call because it comes from the case file's plural description.
		/// </summary>
		private ClvItem GetGroupItem(System.Type entityType)
		{
			string tag = "";
			string caption = this.CaseFile.GetPluralTypeDescription(entityType);
			if (entityType == typeof(BowTieSystem))
			{
				tag = StringTable.GetResourceString(186512);
			}
			else if (entityType == typeof(UserSystem))
			{
				tag = StringTable.GetResourceString(186541);
			}
			// A null parent searches the top-level rows only.
			ClvItem item = this.FindItem(null, tag);
			if (item == null)
			{
				item = new ClvItem("");
				item.Tag = tag;
				// New headers start expanded so their systems are visible at once.
				item.Expanded = true;
				item.Font = new Font(item.Font, FontStyle.Bold);
				this.ListView.Items.Add(item);
			}
			this.RefreshItem(item);
			item.SetItemRowColors(Color.Black, Color.White);
			item.Text = caption;
			return item;
		}
		
		/// <summary>
		/// Collapses each top-level row; nested rows keep their own expanded state.
		/// </summary>
		public override void CollapseAll()
		{
			IEnumerator<ClvItem> enumerator = this.ListView.Items.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					ClvItem item = enumerator.Current;
					this.CollapseAll(item);
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
		}
		
		private void CollapseAll(ClvItem item)
		{
			item.Expanded = false;
		}
		
		private void AddBowTieSystems(ClvItem parentItem)
		{
				// The first column's caption is rewritten here with the case file's terminology.
				this.ListView.Columns[0].Text = this.CaseFile.ToTerm(StringTable.GetResourceString(186316));
				// System groups produce no rows of their own; their systems are flattened directly
				// under the parent item.
				IEnumerator<BowTieSystemGroup> groups = this.CaseFile.SystemGroupContainer.SystemGroups.GetEnumerator();
				try
				{
					while (groups.MoveNext())
					{
						BowTieSystemGroup group = groups.Current;
						IEnumerator<BowTieSystem> systems = group.Systems.GetEnumerator();
						try
						{
							while (systems.MoveNext())
							{
								BowTieSystem system = systems.Current;
								// Each root system gets a fresh list, so control collection never
								// crosses between separate top-level trees.
								this.AddSystemItem(parentItem, system, new List<BowTieControl>());
							}
						}
						finally
						{
							if (systems != null)
							{
								systems.Dispose();
							}
						}
					}
				}
				finally
				{
					if (groups != null)
					{
						groups.Dispose();
					}
				}
			
			// The sort targets whichever collection actually received the new rows.
			if (parentItem == null)
				this.SortItems(this.ListView.Items);
			else
				this.SortItems(parentItem.Items);
		}
		
		/// <summary>
		/// Adds one system row and its subtree recursively. allControls is an output list: on
		/// return it holds every distinct control that references this entity or any descendant.
		/// The row colour comes from that list, for example DarkBlue for a system with its own
		/// control, Black when only a descendant has one, and DarkGray when no control is found
		/// anywhere below.
		/// </summary>
		private void AddSystemItem(ClvItem parentItem, Entity entity, List<BowTieControl> allControls)
		{
			ClvItem item = this.AddEntityItem(parentItem, entity, false);
			item.Font = new Font(StandardFont, StandardFont.Style);
			
			IBowTieList children = null;
			IBowTieList parts = null;
			BowTieSystem system = entity as BowTieSystem;
			
			if (system != null)
			{
				children = system.Systems;
				parts = system.Parts;
			}
			else
			{
				UserSystem userSystem = entity as UserSystem;
				
				if (userSystem != null)
				{
					children = userSystem.UserSystems;
					// User systems have no parts, so an empty list makes AddPartItems add nothing
					// for them.
					parts = new EntityList<Part>();
				}
			}
			this.AddPartItems(item, parts);
			
			// Holds only the controls that reference this entity directly, as opposed to the
			// accumulated allControls.
			List<BowTieControl> controls = new List<BowTieControl>();
			this.CollectControls(entity, controls);
			
			foreach (BowTieControl control in controls)
			{
				// The Contains check keeps allControls free of duplicates when one control
				// references several systems in the subtree.
				if (!allControls.Contains(control))
					allControls.Add(control);
			}
			
			if (controls.Count > 0)
			{
				this.AddControlItems(item, controls);
			}
			
			System.Collections.IEnumerator enumerator = children.GetEnumerator();
			
			try
			{
				while (enumerator.MoveNext())
				{
					Entity child = (Entity)enumerator.Current;
					// Each child fills its own list, which is then merged here, so a parent sees
					// the controls of all its descendants.
					List<BowTieControl> childControls = new List<BowTieControl>();
					this.AddSystemItem(item, child, childControls);
					
					foreach (BowTieControl childControl in childControls)
					{
						if (!allControls.Contains(childControl))
							allControls.Add(childControl);
					}
				}
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			if (controls.Count > 0)
			{
				item.SetItemRowColors(Color.DarkBlue, Color.White);
			}
			else if (allControls.Count > 0)
			{
				item.SetItemRowColors(Color.Black, Color.White);
			}
			else
			{
				item.SetItemRowColors(Color.DarkGray, Color.White);
			}
			BowTieSystem systemEntity = entity as BowTieSystem;
			
			// Status, category, type and responsible values exist only on bowtie systems;
			// user-system rows leave those cells empty.
			if (systemEntity != null)
			{
				this.SetOnlineStatus(item, systemEntity);
				int categoryIndex = this.ListView.Columns.IndexOf(this.categoryColumn);
				
				if (!(categoryIndex < 0))
				{
					SystemCategory category = systemEntity.Category;
					// A null-value category shows as a blank cell with default colours instead of
					// the category's own colours.
					item.SubItems[categoryIndex].Text = category.IsNullValue ? "" : category.Text;
					item.SubItems[categoryIndex].BackColor = category.IsNullValue ? Color.Empty : category.Color;
					item.SubItems[categoryIndex].ForeColor = category.IsNullValue ? Color.Black : category.TextColor;
				}
				int typeIndex = this.ListView.Columns.IndexOf(this.systemTypeColumn);
				
				if (!(typeIndex < 0))
				{
					SystemType systemType = systemEntity.SystemType;
					item.SubItems[typeIndex].Text = systemType.IsNullValue ? "" : systemType.Text;
					item.SubItems[typeIndex].BackColor = systemType.IsNullValue ? Color.Empty : systemType.Color;
					item.SubItems[typeIndex].ForeColor = systemType.IsNullValue ? Color.Black : systemType.TextColor;
				}
				int responsibleIndex = this.ListView.Columns.IndexOf(this.responsibleColumn);
				
				if (!(responsibleIndex < 0))
				{
					JobTitle responsible = systemEntity.Responsible;
					item.SubItems[responsibleIndex].Text = responsible.IsNullValue ? "" : responsible.Text;
				}
			}
			// Child rows are sorted after all of them have been added.
			this.SortItems(item.Items);
		}
		
		private void SetOnlineStatus(ClvItem item, BowTieSystem system)
		{
			if (!FeatureFlags.Options.OnlineEnabled)
			{
				return ;
			}
			int statusIndex = this.ListView.Columns.IndexOf(this.onlineStatusColumn);
			int criteriaIndex = this.ListView.Columns.IndexOf(this.onlineCriteriaColumn);
			IHasOnlineCriteria onlineCriteria = system;
			
			// The cells are cleared first so a system without status info does not keep values
			// written by an earlier population.
			if (!(statusIndex < 0))
			{
				item.SubItems[statusIndex].Text = "";
				item.SubItems[statusIndex].BackColor = Color.Empty;
				item.SubItems[statusIndex].ForeColor = Color.Black;
			}
			if (!(criteriaIndex < 0))
			{
				item.SubItems[criteriaIndex].Text = "";
				item.SubItems[criteriaIndex].BackColor = Color.Empty;
			}
			if (onlineCriteria != null && onlineCriteria.OnlineStatusInfo != null)
			{
				if (!(statusIndex < 0))
				{
					item.SubItems[statusIndex].BackColor = onlineCriteria.OnlineStatusInfo.Color;
					item.SubItems[statusIndex].ForeColor = onlineCriteria.OnlineStatusInfo.TextColor;
					item.SubItems[statusIndex].Text = onlineCriteria.OnlineStatusInfo.LongText;
				}
				if (!(criteriaIndex < 0))
				{
					item.SubItems[criteriaIndex].Text = EntityOverviewBase.GetOnlineCriteriaText(onlineCriteria);
				}
			}
		}
		
		/// <summary>
		/// Clears the list, then adds the parent of every back link that is exactly a
		/// BowTieControl, skipping links on the clipboard and parents outside the case file tree. A
		/// control linked more than once is added once per link. The result is true when at least
		/// one control was found.
		/// </summary>
		private bool CollectControls(Entity entity, List<BowTieControl> controls)
		{
			controls.Clear();
			
			if (entity == null)
			{
				return false;
			}
			else
			{
				bool found = false;
				foreach (BackLink backLink in entity.BackLinks)
				{
					if (backLink.IsOnClipboard)
					{
						continue;
					}
					if (!backLink.Parent.IsPartOfCaseFileTree)
					{
						continue;
					}
					// The exact type comparison excludes subclasses of BowTieControl.
					if (backLink.Parent != null && backLink.Parent.GetType() == typeof(BowTieControl))
					{
						found = true;
						BowTieControl control = (BowTieControl)backLink.Parent;
						controls.Add(control);
					}
				}
				return found;
			}
		}
		
		private void AddControlItems(ClvItem parentItem, List<BowTieControl> controls)
		{
			foreach (BowTieControl control in controls)
			{
				string escalationFactorDescription = "";
				string text = "";
				
				// The escalation-factor prefix stays empty unless the control's collection is
				// owned by an escalation factor.
				if (control.ParentCollection != null && control.ParentCollection.Owner.GetType() == typeof(EscalationFactor))
				{
					escalationFactorDescription = ((EscalationFactor)control.ParentCollection.Owner).GetAbbreviatedTypeDescription();
				}
				// The format string receives three arguments in this order: escalation-factor
				// abbreviation, control abbreviation, control text.
				text = string.Format(StringTable.GetResourceString(184133), escalationFactorDescription, control.GetAbbreviatedTypeDescription(), control.Text);
				ClvItem controlItem = this.AddEntityItem(parentItem, control, false, text);
				controlItem.Font = new Font(StandardFont, StandardFont.Style | FontStyle.Italic);
				controlItem.SetItemRowColors(Color.Black, Color.White);
				// Each control row is followed by a nested chain: control, then its consequence or
				// threat, then the control's hazard.
				this.AddConsequenceOrThreatItem(controlItem, control);
			}
		}
		
		private void AddConsequenceOrThreatItem(ClvItem controlItem, BowTieControl control)
		{
			Entity consequenceOrThreat = control.ConsequenceOrThreat;
			
			// With no consequence or threat, the hazard row is skipped as well.
			if (consequenceOrThreat != null)
			{
				string text = string.Format(OverviewStrings.ActivitiesOverview_Main01, consequenceOrThreat.GetTypeDescription(), consequenceOrThreat.Text);
				ClvItem item = this.AddEntityItem(controlItem, consequenceOrThreat, false, text);
				item.Font = new Font(StandardFont, StandardFont.Style | FontStyle.Italic);
				item.SetItemRowColors(Color.Black, Color.White);
				
				this.AddHazardItem(item, control.Hazard);
			}
		}
		
		private void AddHazardItem(ClvItem parentItem, Hazard hazard)
		{
			if (hazard != null)
			{
				ClvItem item = this.AddEntityItem(parentItem, hazard, false);
				item.Font = new Font(StandardFont, StandardFont.Style | FontStyle.Italic);
				item.SetItemRowColors(Color.Black, Color.White);
			}
		}
		
		private void AddUserSystems(ClvItem parentItem)
		{
				IEnumerator<UserSystem> userSystems = this.CaseFile.UserSystemContainer.UserSystems.GetEnumerator();
				
				try
				{
					while (userSystems.MoveNext())
					{
						UserSystem userSystem = userSystems.Current;
						// As with bowtie systems, each root user system starts with its own empty
						// control list.
						this.AddSystemItem(parentItem, userSystem, new List<BowTieControl>());
					}
				}
				finally
				{
					if (userSystems != null)
					{
						userSystems.Dispose();
					}
				}
			
			if (parentItem == null)
				this.SortItems(this.ListView.Items);
			else
				this.SortItems(parentItem.Items);
		}
		
		private void AddPartItems(ClvItem parentItem, IBowTieList parts)
		{
			// Part rows need the status columns, which exist only when the flag is on.
			if (!FeatureFlags.Options.OnlineEnabled)
			{
				return ;
			}
			System.Collections.IEnumerator enumerator = parts.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					Part part = (Part)enumerator.Current;
					ClvItem item = this.AddEntityItem(parentItem, part, false);
					Color statusColor = part.Status.Color();
					// Index 1 is the online status column and index 2 the criteria column when the
					// flag is on, so a part's status and last-modified text reuse those cells.
					item.SubItems[1].ForeColor = statusColor;
					item.SubItems[1].Text = Tordaza.BowTieXP.Data.OnlineStatusExtensions.Text(part.Status);
					item.SubItems[2].Text = part.OnlineLastModifiedText;
				}
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null) disposable.Dispose();
			}
		}
		
		/// <summary>
		/// The designer container is released only on explicit disposal; the base class always
		/// runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#region Windows Form Designer generated code
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		
		#endregion
	}
	
}
