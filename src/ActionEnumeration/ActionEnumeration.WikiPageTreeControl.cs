/*
 * Builds a tree listing each wiki group with its attachments and wiki pages, and under each page
 * the case-file entities that link back to it, grouped by entity type. PopulateTree titles the
 * columns and calls AddWikiGroup for each group. AddWikiGroup fills an attachments heading and
 * hands each page to AddWikiPageToItem, which recurses through child pages. Each page's back links
 * are bucketed by ConvertLinksToEntities, and each type gets a heading from AddListOfEntityTypes.
 * Each linking entity then gets context rows: its control, threat or consequence, and hazard. A
 * page is drawn black when it or any descendant has a counted back link, and grey otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
	internal sealed partial class WikiPageTreeControl : EntityOverviewBase
	{
		/// <summary>
		/// Serves both as the Tag of a group's attachments heading and as the key passed to
		/// FindItem, so a heading created in AddWikiGroup can be found again on the same group row.
		/// </summary>
		string s_AttachmentsHeading = StringTable.GetResourceString(185882);
		private System.ComponentModel.IContainer components = null;

		public WikiPageTreeControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The list comes from GetLicensedEntityTypes, which checks no license itself; it is
			// built only from whether a type can own wiki pages.
			EntityTypes = GetLicensedEntityTypes();
		}


        /// <summary>
        /// Attachment goes in first, then every case-file entity type with a child collection of
        /// WikiPage. The Contains check keeps a type from appearing twice, for example Attachment
        /// if it also owned wiki pages.
        /// </summary>
        Type[] GetLicensedEntityTypes()
        {
            List<Type> licensedTypes = new List<Type>();
            {
                licensedTypes.Add(typeof(Attachment));
            }

            foreach (Type interestingType in BowTieCaseFile.AllEntityTypes)
            {
                if (true == CanHaveChildren(interestingType))
                {
                    if (false == licensedTypes.Contains(interestingType))
                    {
                        licensedTypes.Add(interestingType);
                    }
                }
            }

            return (licensedTypes.ToArray());
        }

        /// <summary>
        /// Stops at the first child collection whose item type is exactly WikiPage; a type with no
        /// child collections returns false.
        /// </summary>
        bool CanHaveChildren(System.Type childType)
        {
            EntityChildCollectionInfo [] infos = Entity.GetChildCollectionInfosForType(childType);
            foreach (EntityChildCollectionInfo child in infos)
            {
                if (child.CollectionItemType == typeof(WikiPage))
                    return (true);
            }
            return (false);
        }

        #region Properties
		public override int DisplayOrder
		{
			get { return (0); }
		}

		public override string Title
		{
			get { return (StringTable.GetResourceString(184105)); }
		}

        public override BowTieCaseFile.LicenseEnum RequiredLicense
        {
			get { return (BowTieCaseFile.LicenseEnum.AnyLicense); }
        }


		public override TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
		{
			get
			{
				TreeViewFilterTopLevelCrit crit = new TreeViewFilterTopLevelCrit();

				// Limits the tree filter to case files that contain a WikiGroupContainer.
				crit.Required = new Type [] 
					{
						typeof(WikiGroupContainer),
					};
				return (crit);
			}
		}
		#endregion

		#region Inherited methods

		protected override void InitializeColumns()
		{
			// Items and columns are cleared first, so calling this again does not stack extra
			// columns.
			ListView.Items.Clear();
			ListView.Columns.Clear();

			ListView.ShowTreeLines = true;
			ListView.ShowRootTreeLines = true;

			// Columns
			Tordaza.Windows.Forms.ClvColumnHeader hdr = ListView.Columns.Add("", 500);
			hdr.SortDataType = Tordaza.Windows.Forms.SortDataType.String;

			hdr = ListView.Columns.Add("", 300, System.Drawing.ContentAlignment.MiddleLeft);
			hdr.SortDataType = Tordaza.Windows.Forms.SortDataType.String;

			ApplyColumnTerms();

			ListView.AutoSizeLastColumn = true;
		}


		protected override void PopulateTree()
		{
			// With no case file the tree stays empty and the column headers keep their empty text.
			if (CaseFile == null)
				return;

			// set column names
			ListView.Columns[0].Text = CaseFile.GetTypeDescription(typeof(WikiGroup)) + StringTable.GetResourceString(157720)
				+ CaseFile.GetTypeDescription(typeof(WikiPage));
			ListView.Columns[1].Text = CaseFile.ToTerm(StringTable.GetResourceString(185804));
			
			// show overall counts
			ShowGroupAndPageCounts();

			foreach (WikiGroup group in CaseFile.WikiGroupContainer.WikiGroups)
			{
				AddWikiGroup(group);
				// Runs inside the loop, so top-level empty headings are pruned once per group
				// rather than once at the end.
				RemoveEmptyGroups(ListView.Items);
			}

			SortItems(ListView.Items);
		}


		public void AddWikiGroup(WikiGroup doclinkGroup)
		{
			// The group row is the parent for both the attachments heading and the page rows added
			// below.
			Tordaza.Windows.Forms.ClvItem clvDocLink = AddEntityItem(null, doclinkGroup, true);
			clvDocLink.SetItemRowColors(Color.DarkBlue, Color.LightYellow);

			Tordaza.Windows.Forms.ClvItem clvAtts = FindItem(clvDocLink, s_AttachmentsHeading);

			// Reconciles the attachments heading with the group: it is dropped when the group has
			// no attachments and created only when attachments exist and no heading was found.
			if (doclinkGroup.Attachments.Count == 0 && clvAtts != null)
			{
				clvDocLink.Items.Remove(clvAtts);
				clvAtts = null;
			}
			else if (doclinkGroup.Attachments.Count > 0 && clvAtts == null)
			{
				clvAtts = new Tordaza.Windows.Forms.ClvItem("");
				clvDocLink.Items.Add(clvAtts);
				clvAtts.Expanded = false;
				clvAtts.Tag = s_AttachmentsHeading;
			}

			if (clvAtts != null)
			{
				// fill attachments
				clvAtts.Font = new Font(this.Font, this.Font.Style | FontStyle.Italic);
				clvAtts.Text = CaseFile.ToTerm(StringTable.GetResourceString(185853));
				clvAtts.SetItemRowColors(Color.DarkBlue, Color.White);
				InitializeItem(clvAtts);

				foreach (Attachment atch in doclinkGroup.Attachments)
				{
					AddEntityItem(clvAtts, atch, false);
				}
				RemoveEmptyGroups(clvAtts.Items);
			}

			// For each child of DocumentLink group, show them on list view
			foreach (WikiPage entity in doclinkGroup.WikiPages)
			{
				bool hasActiveReference;
				// The active-reference result is not used at group level; it only drives page
				// colouring inside AddWikiPageToItem.
				AddWikiPageToItem(clvDocLink, entity, out hasActiveReference);
			}

			// Remove empty category headings
			RemoveEmptyGroups(clvDocLink.Items);
		}

        public override void CollapseAll()
	    {
	        foreach (Tordaza.Windows.Forms.ClvItem item in ListView.Items)
	        {
	            CollapseAll(item);
	        }
	    }

        void CollapseAll(Tordaza.Windows.Forms.ClvItem item)
        {
		    item.Expanded = false;

            foreach (Tordaza.Windows.Forms.ClvItem subItem in item.Items)
            {
                CollapseAll(subItem);
            }
        }



         /// <summary>
         /// Adds a page row with its description in the second column, then headings of linking
         /// entities per type, then its child pages recursively. The out flag is true when this
         /// page has a back link that survives the filters in ConvertLinksToEntities, or any
         /// descendant does. A null page adds nothing and yields false.
         /// </summary>
         void AddWikiPageToItem(Tordaza.Windows.Forms.ClvItem lvDocLink, WikiPage wikiPage, out bool hasActiveReference)
        {
            hasActiveReference = false;

            if (null == wikiPage)
                return;

            // always add directly to DocLink itself
			Tordaza.Windows.Forms.ClvItem wikiPageItem = AddEntityItem(lvDocLink, wikiPage, false);
            wikiPageItem.SubItems[1].Text = wikiPage.Description;
            wikiPageItem.Font = this.Font;

			// Find everything that uses this DocumentLink 
            if (0 != wikiPage.BackLinks.Length)
            {
                Dictionary<Type, List<BackLink>> categoryEntities = new Dictionary<Type,List<BackLink>>();
                List<Type> categoryType = new List<Type>();
                ConvertLinksToEntities(wikiPage, categoryEntities, categoryType);

                // Set before AddListOfEntityTypes applies its license check, so links from
                // unlicensed types still mark the page as active even though they are not shown.
                if (0 < categoryType.Count) hasActiveReference = true;

                foreach (Type thisType in categoryType)
                {
                    AddListOfEntityTypes(wikiPageItem, thisType, categoryEntities[thisType]);
                }

                // Second pass - find any subordinates that are not used
                ArrayList delayList = new ArrayList();
                foreach (Tordaza.Windows.Forms.ClvItem lv2 in wikiPageItem.Items)
                {
                    if (lv2.Tag != null && lv2.Tag.GetType() == typeof(System.Type))
                    {
                        if (lv2.Items.Count == 0)
                            delayList.Add(lv2);
                    }
                }

                foreach (Tordaza.Windows.Forms.ClvItem lvTop in delayList)
                {
                    wikiPageItem.Items.Remove(lvTop);
                }
                // End second pass - find any subordinates that are not used
            }

            // dig into child WikiPage objects
            bool hasSubItemWithReference = false;
            // Each child's flag is ORed in. Example: a page with no links of its own but a
            // grandchild with one still ends up true through the child's result.
            foreach (WikiPage entity in wikiPage.WikiPages)
            {
                bool childRef;
                AddWikiPageToItem(wikiPageItem, entity, out childRef);
                if (childRef) hasSubItemWithReference = true;
            }
            
            if (hasSubItemWithReference)
                hasActiveReference = true;

            // Active pages are drawn black; pages with no counted reference in their subtree are
            // greyed at RGB 120,120,120.
            if (hasActiveReference)
                wikiPageItem.SetItemRowColors(Color.Black, Color.White);
            else
                wikiPageItem.SetItemRowColors(Color.FromArgb(120, 120, 120), Color.White);

            RemoveEmptyGroups(wikiPageItem.Items);

        }



        /// <summary>
        /// Fills both outputs from scratch. Back links are skipped when on the clipboard or when
        /// their parent is not part of the case-file tree. The rest are grouped by the exact
        /// runtime type of the parent, and categoryType keeps the types in first-seen order.
        /// Example: links from Threat, Consequence and Threat give categoryType [Threat,
        /// Consequence], with two links under Threat.
        /// </summary>
        void ConvertLinksToEntities(Entity changedObject, Dictionary<Type, List<BackLink>> categoryEntities, List<Type> categoryType)
        {
            // Where X is another entity X, X.Links might reference changedObject

            categoryEntities.Clear();
            categoryType.Clear();

            foreach (BackLink back in changedObject.BackLinks)
            {
                if (back.IsOnClipboard)
                {
                    continue;
                }
                if (back.Parent.IsPartOfCaseFileTree == false)
                {
                    continue;
                }

                Type linkedEntityType = back.Parent.GetType();

                List<BackLink> listEntityBackLinks;

                if (categoryType.Contains(linkedEntityType))
                {
                    listEntityBackLinks = categoryEntities[linkedEntityType];
                }
                else
                {
                    categoryType.Add(linkedEntityType);
                    listEntityBackLinks = new List<BackLink>();
                    categoryEntities.Add(linkedEntityType, listEntityBackLinks);
                }
                listEntityBackLinks.Add(back);
            }
        }

        void AddListOfEntityTypes(Tordaza.Windows.Forms.ClvItem wikiPageItem, Type category, List<BackLink> entities)
        {
            // Types the case file is not licensed for get no heading and none of their links are
            // listed.
            if (false == CaseFile.IsLicensedType(category))
                return;

            // Headings are matched by their Type tag, so a second call for the same type adds to
            // the existing heading instead of duplicating it.
            Tordaza.Windows.Forms.ClvItem categoryItem = FindItem(wikiPageItem, category);

            if (categoryItem == null)
            {
                categoryItem = new Tordaza.Windows.Forms.ClvItem("");
                wikiPageItem.Items.Add(categoryItem);
                categoryItem.Expanded = false;
                categoryItem.Tag = category;
            }

            {
                TypeDescription type = CaseFile.GetTypeDescriptionObject(category);

                categoryItem.Font = new Font(this.Font, this.Font.Style | FontStyle.Italic);
                // The heading reads as the format string filled with the type's active plural
                // description.
                categoryItem.Text = string.Format(OverviewStrings.DocumentLinksOverview_AssociatedEntities, 
                    type.ActivePluralDescription);
                categoryItem.SetItemRowColors(Color.DarkGreen, Color.White);
                InitializeItem(categoryItem);
            }

            foreach (BackLink back in entities)
            {
                AddBackReferenceToEntityType(categoryItem, back);
            }
        }

        void AddBackReferenceToEntityType(Tordaza.Windows.Forms.ClvItem categoryItem, BackLink back)
        {
            // The label is the parent's abbreviated type description, a separator resource and the
            // parent's text.
            string abbreviatedTypeDescription = // e.g. "Secondary Escalation Factor" or
				                                     // "Threat"
                back.Parent.GetAbbreviatedTypeDescription() + StringTable.GetResourceString(3451) + back.Parent.Text;

            if (back.Parent.GetType() == typeof(BowTieControl))
            {
                BowTieControl bowtie = (BowTieControl)back.Parent;

                // When the linking control belongs to an escalation factor, the escalation factor
                // abbreviation and separator are put in front. The label then shows the control
                // sits on an escalation path rather than a main bowtie.
                if (bowtie.Parent != null && bowtie.Parent.GetType() == typeof(EscalationFactor))
                    abbreviatedTypeDescription = bowtie.OwningBowTieCaseFile.GetAbbreviatedTypeDescription(typeof(EscalationFactor)) + StringTable.GetResourceString(3451)
                        + abbreviatedTypeDescription;
            }


            Tordaza.Windows.Forms.ClvItem lviChild = AddEntityItem(categoryItem, back.Parent, false, abbreviatedTypeDescription);

            // what if the Entity using the document is a BowTieControl?  If

            // so - need to provide appropriate description of what part link
            // happened.
            if (back.Parent.GetType() == typeof(BowTieControl))
            {
				AddControlNode(lviChild, (BowTieControl)back.Parent);
            }
            else if (back.Parent.GetType() == typeof(Consequence))
            {
                // Threats and consequences share one path: the entity is added again as a context
                // row under its own entry, followed by its hazard.
                AddConsequenceNode(lviChild, back.Parent);
            }
            else if (back.Parent.GetType() == typeof(Threat))
            {
                AddConsequenceNode(lviChild, back.Parent);
            }
            else if (back.Parent.GetType() == typeof(EscalationFactor))
            {
                AddEscalatedBowTieNode(lviChild, (EscalationFactor)back.Parent);
            }
        }

        /// <summary>
        /// Assumes the escalation factor's parent is a BowTieControl. It adds that control's row,
        /// then the control's threat or consequence and hazard, so the chain reads factor, control,
        /// threat or consequence, hazard. With no parent nothing is added.
        /// </summary>
        void AddEscalatedBowTieNode(Tordaza.Windows.Forms.ClvItem lviControl, EscalationFactor ef)
        {
            if (ef.Parent != null)
            {
                BowTieControl btc = (BowTieControl)ef.Parent;
                Tordaza.Windows.Forms.ClvItem lviBowTie = AddEntityItem(lviControl, btc, true);
                lviBowTie.Font = this.Font;
                lviBowTie.SetItemRowColors(Color.DarkGray, Color.White);

				AddControlNode(lviBowTie, btc);
			}
        }

        void AddControlNode(Tordaza.Windows.Forms.ClvItem lviControl, BowTieControl control)
        {
            // A control with no threat or consequence gets no context rows.
            Entity entity = control.ConsequenceOrThreat;

            if (entity != null)
                AddConsequenceNode(lviControl, entity);
        }

        void AddConsequenceNode(Tordaza.Windows.Forms.ClvItem lviBowTie, Entity entity)
		{
			Tordaza.Windows.Forms.ClvItem lviEntity = AddEntityItem(lviBowTie, entity, true);
            lviEntity.Font = this.Font;
            lviEntity.SetItemRowColors(Color.DarkGray, Color.White);

            Hazard hazard = null;
            // The hazard is taken from the parent of a consequence or threat, and that parent is
            // cast directly to Hazard. For other entity types, or with no parent, only the entity
            // row itself is added.
            if (entity is Consequence && entity.Parent != null)
            {
                hazard = (Hazard)((Consequence)entity).Parent;
            }
            if (entity is Threat && entity.Parent != null)
            {
                hazard = (Hazard)((Threat)entity).Parent;
            }

            if (hazard != null)
            {
                    Tordaza.Windows.Forms.ClvItem lviHazard = AddEntityItem(lviEntity, hazard, true);
                    lviHazard.Font = this.Font;
                    lviHazard.SetItemRowColors(Color.DarkGray, Color.White);
            }
        }

        #region Dispose
        /// <summary>
        /// Only managed components are released when disposing is true; the base class disposal
        /// runs in both cases.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion
        #region Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
		}
		#endregion	
		#endregion

    }
}
