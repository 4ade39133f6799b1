/*
 * Builds the rows of the unplaced-items list and checks whether an item dropped onto an incident
 * control row is allowed there. Entity rows carry an ItemTag that holds a ClipEntity. CreateItem
 * wraps raw values in a FlatListClipItem and passes it to CreateItemFromFlatItem. AddEntity builds
 * rows from live entities through BuildEntityItem, which recurses into child collections. Group
 * rows are registered in the shared groupItems collection, which IsGroupItem reads. The Read
 * helpers scan clip properties by name and return a fixed default when no value parses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Data.UI;
using System.Reflection;

using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Tordaza.BowTieXP.Data.Incidents.Tripod;


using System.Linq;
using Tordaza.BowTieXP.Data;

 
namespace ActionEnumeration
{
  public sealed partial class UnplacedItemsPad : System.Windows.Forms.UserControl, IBowTieDockableControl
  {



    #region "BOWTIE ENTITY & CLIPBOARD PROPERTIES & METHODS"

    /// <summary>
    /// Marks the dropped item's tag InvalidLevel with an explanatory tooltip when a rule fails, and
    /// returns at the first failure. When every check passes it leaves Status and the tooltip
    /// untouched.
    /// </summary>
    private void ValidateItemMove(BowTieCaseFile bowTieCaseFile, ClvItem parentItem, ClvItem item)
    {

      // The whole check is skipped unless the runtime option is on.
      if (!FeatureFlags.Options.IsRuntime) return;

      //Was item dropped on another item
      if (parentItem == null) return;

      // Rows whose Tag is not an ItemTag cannot be checked, so the method exits for them.
      ItemTag parentClipData = parentItem.Tag as ItemTag;
      if (parentClipData == null) return;

      //item is dropped on a control
      if (parentClipData.ClipEntity.EntityType != typeof(IncidentControl)) return;

      //item dropped is null just exit
      if (item == null) return;

      ItemTag itemClipData = item.Tag as ItemTag;
      if (itemClipData == null) return;

      //only causation items are checked
      if (Array.IndexOf(new Type[] { typeof(BscatCausation), typeof(BfaCausation), typeof(ActiveFailure) }, itemClipData.ClipEntity.EntityType) < 0) return;



      //Get the count for the levels
      Dictionary<Type, List<ClvItem>> items = new Dictionary<Type, List<ClvItem>>();
      // A bucket is created for each causation type up front, so the lookups in the three flags
      // below can never miss a key.
      foreach (Type type in new Type[] { typeof(BscatCausation), typeof(BfaCausation), typeof(ActiveFailure) })
      {
        items.Add(type, new List<ClvItem>());
      }

      // Only direct children of the target row are counted. Children of any other entity type fail
      // the ContainsKey test and are ignored.
      foreach (ClvItem itemX in parentItem.Items)
      {
        ClvItem childItem = itemX;
        ItemTag clipData = childItem.Tag as ItemTag;
        if (clipData == null) continue;
        if (clipData.ClipEntity.EntityType == null) continue;
        if (items.ContainsKey(clipData.ClipEntity.EntityType)) items[clipData.ClipEntity.EntityType].Add(childItem);
      }

      // Example: a target with one BfaCausation child and no others gives bfaCausation true, and
      // actFailure and bscatCausation false.
      bool actFailure = items[typeof(ActiveFailure)].Count > 0;
      bool bfaCausation = items[typeof(BfaCausation)].Count > 0;
      bool bscatCausation = items[typeof(BscatCausation)].Count > 0;


      //  Determine The methodology type of the Incident control Root
      IncidentDiagram.MethodologyTypes? incidentControlRootMethodology = GetItemMethodology(bowTieCaseFile, parentItem);
      // The return value is ignored. If the type has no mapping, itemParentMethodology stays null.
      TryGetMethodologyType(itemClipData.ClipEntity.EntityType, out IncidentDiagram.MethodologyTypes? itemParentMethodology);
      // When the target's root methodology is known, the item's methodology must match it.
      // Example: a Bfa root with a dropped BscatCausation is rejected, and so is an item whose
      // mapping came back null.
      if (incidentControlRootMethodology.HasValue)
        if (incidentControlRootMethodology != itemParentMethodology)
        {
          itemClipData.Status = ItemStatus.InvalidLevel;
          itemClipData.CustomizedToolTip = bowTieCaseFile.ToTerm(Resources2.UnplacedItemsPadControl_ItemDoesNotTheIncidentSAnalysisMethodology);


          return;
        }

      // Sibling types decide only when no root methodology is known: a level may not mix causation
      // types from different methodologies.
      if (!incidentControlRootMethodology.HasValue)
      {
        if ((itemClipData.ClipEntity.EntityType == typeof(ActiveFailure)))
        {
          // The non-short-circuit | evaluates both flags, but for bools it gives the same result
          // as ||. Example: an ActiveFailure dropped next to an existing BscatCausation is
          // rejected.
          if (bfaCausation | bscatCausation)
          {
            itemClipData.Status = ItemStatus.InvalidLevel;
            itemClipData.CustomizedToolTip = bowTieCaseFile.ToTerm(Resources2.UnplacedItemsPadControl_CanTHaveMixedIncidentSAnalysisMethodologiesAtThisLevel);
            return;
          }
        }

        if ((itemClipData.ClipEntity.EntityType == typeof(BfaCausation)))
        {
          if (bscatCausation | actFailure)
          {
            itemClipData.Status = ItemStatus.InvalidLevel;
            itemClipData.CustomizedToolTip = bowTieCaseFile.ToTerm(Resources2.UnplacedItemsPadControl_CanTHaveMixedIncidentSAnalysisMethodologiesAtThisLevel);
            return;
          }
        }

        if ((itemClipData.ClipEntity.EntityType == typeof(BscatCausation)))
        {
          if (bfaCausation | actFailure)
          {
            itemClipData.Status = ItemStatus.InvalidLevel;
            itemClipData.CustomizedToolTip = bowTieCaseFile.ToTerm(Resources2.UnplacedItemsPadControl_CanTHaveMixedIncidentSAnalysisMethodologiesAtThisLevel);
            return;
          }
        }
      }




      // A target with no recorded appearance is treated as Failed, so the Missing rule below does
      // not apply to it.
      IncidentControl.Appearances iAppearance = IncidentControl.Appearances.Failed;
      if (parentClipData.IncidentControlAppearance.HasValue) iAppearance = parentClipData.IncidentControlAppearance.Value;
      // A Missing control may not hold an ActiveFailure. No return follows because this is the
      // last rule.
      if (iAppearance == IncidentControl.Appearances.Missing)
      {
        if (itemClipData.ClipEntity.EntityType == typeof(ActiveFailure))
        {
          itemClipData.Status = ItemStatus.InvalidLevel;
          itemClipData.CustomizedToolTip = bowTieCaseFile.ToTerm(Resources2.UnplacedItemsPadControl_CanTHaveActiveFailureMOnAIncidentControlPAppearanceMissingDescription);
        }
      }


    }


    /// <summary>
    /// Assumes the Tag is an ItemTag; any other tag makes clipData null and the assignment throws.
    /// </summary>
    private void SetItemStatus(ClvItem item, ItemStatus status)
    {
      ItemTag clipData = item.Tag as ItemTag;
      clipData.Status = status;
    }

    /// <summary>
    /// Throws unless the entity is an IncidentControl. Otherwise the first matching property whose
    /// value parses wins, and Failed is returned when none does.
    /// </summary>
    private IncidentControl.Appearances ReadIncidentAppearance(BowTieCaseFile bowTieCaseFile, ClipEntity cEntity)
    {
      if (cEntity.EntityType == null) throw new ApplicationException("ClipEntity does not contain an Entity Type.");
      if (cEntity.EntityType != typeof(IncidentControl)) throw new ApplicationException("ClipEntity is not type to determine Appearance from.");

      foreach (ClipProperty cProp in cEntity.Properties)
      {
        if (cProp.Value == null) continue;
        // A property matches either the fixed name or the term-translated resource name, ignoring
        // case in both comparisons.
        if (string.Compare(cProp.PropertyName, "Appearance", true) == 0 || string.Compare(cProp.PropertyName, bowTieCaseFile.ToTerm(StringTable.GetResourceString(476866)), true) == 0)
        {
          try
          {
            // Parsing ignores case. A value that does not parse is swallowed and the loop moves on
            // to later properties.
            IncidentControl.Appearances appearance = (IncidentControl.Appearances)System.Enum.Parse(typeof(IncidentControl.Appearances), cProp.Value.ToString(), true);
            return appearance;
          }
          catch
          {
            //ignore exception
          }
        }
      }
      return IncidentControl.Appearances.Failed;
    }

    /// <summary>
    /// Works like ReadIncidentAppearance, but for IncidentDiagram methodology, and falls back to
    /// Bscat.
    /// </summary>
    private IncidentDiagram.MethodologyTypes ReadMethodology(BowTieCaseFile bowTieCaseFile, ClipEntity cEntity)
    {
      if (cEntity.EntityType == null) throw new ApplicationException("ClipEntity does not contain an Entity Type.");
      if (cEntity.EntityType != typeof(IncidentDiagram)) throw new ApplicationException("ClipEntity is not type to determine Methodology from.");

      foreach (ClipProperty cProp in cEntity.Properties)
      {
        if (cProp.Value == null) continue;
        if (string.Compare(cProp.PropertyName, "Methodology", true) == 0 || string.Compare(cProp.PropertyName, bowTieCaseFile.ToTerm(StringTable.GetResourceString(477067)), true) == 0)
        {

          try
          {
            IncidentDiagram.MethodologyTypes methodology = (IncidentDiagram.MethodologyTypes)System.Enum.Parse(typeof(IncidentDiagram.MethodologyTypes), cProp.Value.ToString(), true);
            return methodology;
          }
          catch
          {
            //ignore exception
          }
        }
      }

      return IncidentDiagram.MethodologyTypes.Bscat;
    }

    /// <summary>
    /// Works like ReadIncidentAppearance, but for BbmEvent appearance, and falls back to Threat.
    /// </summary>
    private BbmEvent.Appearances ReadBbmEventAppearance(BowTieCaseFile bowTieCaseFile, ClipEntity cEntity)
    {
      if (cEntity.EntityType == null) throw new ApplicationException("ClipEntity does not contain an Entity Type.");
      if (cEntity.EntityType != typeof(BbmEvent)) throw new ApplicationException("ClipEntity is not type to determine Appearance from.");

      foreach (ClipProperty cProp in cEntity.Properties)
      {
        if (cProp.Value == null) continue;
        if (string.Compare(cProp.PropertyName, "Appearance", true) == 0 || string.Compare(cProp.PropertyName, bowTieCaseFile.ToTerm(StringTable.GetResourceString(477288)), true) == 0)
        {
          try
          {
            BbmEvent.Appearances appearance = (BbmEvent.Appearances)System.Enum.Parse(typeof(BbmEvent.Appearances), cProp.Value.ToString(), true);
            return appearance;
          }
          catch
          {
            //ignore exception
          }
        }
      }

      return BbmEvent.Appearances.Threat;
    }




    #endregion

    private void OnAddGroupClicked(object sender, EventArgs e)
    {
      PromptAndAddGroup();
    }

    /// <summary>
    /// Ends any pending edit before opening the modal dialog. An accepted name is inserted as a
    /// group at the top of the list.
    /// </summary>
    private void PromptAndAddGroup()
    {
      EndEdit(true);
      using (TextInputDialog ngDlg = new TextInputDialog { AllowEmpty = false })
      {
        ngDlg.Text = Resources2.UnplacedItemsPadControl_AddGroup + "...";
        ngDlg.InputText = Resources2.UnplacedItemsPadControl_NewGroup;
        if (ngDlg.ShowDialog(this) == DialogResult.OK)
        {
          InsertGroup(0, ngDlg.InputText);
        }
      }
    }

    public bool IsGroupItem(ClvItem item)
    {
      if (item == null) return false;
      return groupItems.Contains(item);
    }



    /// <summary>
    /// Appends when the index is at or beyond the current count, or when the list is empty;
    /// otherwise inserts at that index. Example: with 3 rows, index 5 appends and index 1 becomes
    /// the second row.
    /// </summary>
    public ClvItem InsertGroup(int insertAtIndex, string groupDescription)
    {
      ClvItem item = CreateGroupItem(groupDescription);

      if (insertAtIndex >= itemList.Items.Count || itemList.Items.Count == 0)
      {
        itemList.Items.Add(item);
      }
      else
      {
        itemList.Items.Insert(insertAtIndex, item);
      }


      // Registering the row here is what makes IsGroupItem recognise it. Layout and column width
      // are then recomputed to fit the new row.
      groupItems.Add(item);

      ReLayoutItems();
      AutoSizeFirstColumn();

      return item;
    }

    /// <summary>
    /// Group rows get a label, image and styling but no ItemTag, unlike entity rows.
    /// </summary>
    private ClvItem CreateGroupItem(string groupDescription)
    {
      ClvItem item = new ClvItem("");

      EnsureSubItemCount(item);

      SetItemLabel(item, groupDescription);

      item.ImageIndex = 0;

      // Keeps the font family but scales 8.25 points from 96 DPI to the control's DPI, in bold.
      item.Font = new Font(item.Font.FontFamily, this.From96Dpi(8.25f), FontStyle.Bold);

      item.SetItemRowColors(Color.RoyalBlue, Color.FromArgb(240, 240, 240));

      return item;
    }

    private void SetItemLabel(ClvItem item, string groupDescription)
    {
      item.SubItems[1].Text = groupDescription;
    }
    /// <summary>
    /// Reads back the same sub-item that SetItemLabel writes.
    /// </summary>
    private void GetItemLabel(ClvItem item, out string groupDescription)
    {
      groupDescription = item.SubItems[1].Text;
    }

    /// <summary>
    /// Passing the current count always takes the append path of InsertGroup.
    /// </summary>
    public ClvItem AddGroup(string groupDescription)
    {
      return InsertGroup(itemList.Items.Count, groupDescription);
    }



    /// <summary>
    /// The new row goes into the parent row's children, or into the top-level list when parentClip
    /// is null. An index of 0 or less puts it first, and an index at or past the end appends it.
    /// Example: with 2 items, index 1 inserts between them.
    /// </summary>
    private ClvItem InsertItem(int insertAtIndex, ClvItem parentClip, Type clipType, string code, string name, string description, System.Collections.Generic.Dictionary<string, string> props, string idValue, string parentIdValue)
    {
      ClvItem item = CreateItem(clipType, code, name, description, props, idValue, parentIdValue);

      ClvItemCollection items;
      if (parentClip == null)
        items = itemList.Items;
      else
        items = parentClip.Items;

      if (insertAtIndex <= 0)
      {
        if (items.Count == 0)
          items.Add(item);
        else
          items.Insert(0, item);
      }
      else if (insertAtIndex >= items.Count)
        items.Add(item);
      else
        items.Insert(insertAtIndex, item);

      return item;
    }
    /// <summary>
    /// An entity type that CanClip rejects is cleared to null, so the row stays but is untyped, and
    /// the type checks in ValidateItemMove treat it as such.
    /// </summary>
    private ClvItem CreateItemFromFlatItem(FlatListClipItem clip)
    {
      ClipEntity clipEntity = clip.ClipEntity;
      if (clipEntity.EntityType != null)
        if (this.CanClip(clipEntity.EntityType) == false)
        {
          clipEntity.SetEntityType(null);
        }

      // The code, name and description come from the flat clip and are stored on the ClipEntity's
      // scrap-book fields.
      clipEntity.IsUsingScrapBookProps = true;
      clipEntity.ScrapBookCode = clip.Code;
      clipEntity.ScrapBookName = clip.Name;
      clipEntity.ScrapBookDescription = clip.Description;

      ClvItem item = new ClvItem("");

      EnsureSubItemCount(item);

      ItemTag clipData = new ItemTag();
      clipData.ClipEntity = clipEntity;
      clipData.IdValue = clip.IdValue;
      clipData.ParentIdValue = clip.ParentIdValue;

      item.Tag = clipData;

      SetItemTexts(item, clip.Code, clip.Name, clip.Description);

      return item;
    }



    /// <summary>
    /// The properties are copied into a new dictionary, so later changes to the caller's dictionary
    /// do not reach the ClipEntity. A null props gives an empty set.
    /// </summary>
    public ClvItem CreateItem(Type clipType, string code, string name, string description, System.Collections.Generic.Dictionary<string, string> props, string idValue, string parentIdValue)
    {
      System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
      if (props != null)
        foreach (string key in props.Keys) dictionary.Add(key, props[key]);

      ClipEntity ent = new ClipEntity(clipType, dictionary);
      FlatListClipItem clip = new FlatListClipItem(idValue, parentIdValue, code, name, description, ent, -1);

      return CreateItemFromFlatItem(clip);
    }

    /// <summary>
    /// Appends under parentClip and also builds rows for the entity's child collections.
    /// </summary>
    public ClvItem AddEntity(ClvItem parentClip, Entity entity)
    {
      return AddEntity(parentClip, -1, entity, true);
    }

    /// <summary>
    /// Returns null, and adds nothing, when BuildEntityItem rejects the entity.
    /// </summary>
    public ClvItem AddEntity(ClvItem parentClip, int insertAtIndex, Entity entity, bool checkSubEntities)
    {
      ClvItem item = BuildEntityItem(entity, checkSubEntities);
      if (item != null)
      {
        ClvItemCollection items;
        if (parentClip == null)
          items = itemList.Items;
        else
          items = parentClip.Items;

        int itemsLimit = items.Count;
        if (insertAtIndex < 0 || itemsLimit == 0)
          items.Add(item);
        else
        {
          // An index past the end is clamped to the last slot and then inserted there, so the row
          // lands before the current last row rather than after it. Example: with 3 rows, index 7
          // becomes 2.
          if (insertAtIndex > itemsLimit - 1) insertAtIndex = itemsLimit - 1;
          items.Insert(insertAtIndex, item);
        }
      }

      return item;
    }


    /// <summary>
    /// Returns null for a null entity or one that CanClip rejects for the case file. Otherwise it
    /// builds a tagged row whose texts come from the ClipEntity.
    /// </summary>
    private ClvItem BuildEntityItem(Entity entity, bool checkSubEntities)
    {
      if (entity == null) return null;
      if (CanClip(entity, CaseFile) == false)
        return null;

      ClvItem item = new ClvItem("");
      EnsureSubItemCount(item);

      ItemTag clipEntityNodeData = new ItemTag(entity.GetType());
      item.Tag = clipEntityNodeData;

      ClipEntity ent = new ClipEntity(entity, false);
      clipEntityNodeData.ClipEntity = ent;

      ent.IsUsingScrapBookProps = true;

      string code;
      string name;
      string description;
      ent.GetCodeNameAndDescriptionValues(caseFile, out code, out name, out description);
      SetItemTexts(item, code, name, description);

      if (checkSubEntities)
      {
        ///////Now determine if there are any sub Data Entities that needed to be created
        var itemChildArray = entity.GetChildCollectionInfos();
        // Collections whose item type cannot be clipped are skipped as a whole.
        foreach (EntityChildCollectionInfo collectionInfo in itemChildArray)
        {
          if (this.CanClip(collectionInfo.CollectionItemType) == false)
          {
            continue;
          }

          // Owned collections recurse with full child checking. Link collections add their
          // entities one level deep only (checkSubEntities false), so the children of linked
          // entities are not added.
          if (collectionInfo.IsLinkCollection == false)
          {
            foreach (Entity itemObject in collectionInfo.Collection)
            {
              this.AddEntity(item, itemObject);
            }
          }
          else
          {
            foreach (Entity itemObject in collectionInfo.Collection)
            {
              this.AddEntity(item, -1, itemObject, false);
            }
          }
        }
      }

      return item;
    }





  }
}
