/*
 * Draws a small stacked-box adornment on a diagram entity that belongs to a group of two or more
 * entities, and shows a tooltip listing how the group members differ and where they occur.
 * Visibility is recomputed by DetermineIfAdornmentMakesSenseToShow, which checks the bound
 * entity's tree membership, collapsed ancestors and group size, sets m_Active and rebuilds
 * HoverText through ConstructTooltipString. The tooltip builder gets its diff lists from a static
 * two-level cache shared by all indicators, falling back to EntityComparer.FindDifferences on a
 * miss and storing the result. MembersDiffer drives the fill colour in Paint and repaints the
 * views when it changes. OnAppearanceChanged hands all group members to the diagram view's
 * EditOrShowEntities.
 */
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Go = Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace BowTieReports
{
    /// <summary>
    /// A small indicator drawn on an entity that has group siblings. Its tooltip lists what differs between the
    /// group members, and activating it opens the editor for the whole group.
    /// </summary>
    internal sealed class EditGroupIndicator : EntityShape
    {
        /// <summary>
        /// The diagram item this indicator belongs to.
        /// </summary>
        private DiagramItem m_ownerItem;

        /// <summary>
        /// The dark grey outline is used when the mouse is not over the box, and also when hovered
        /// while members differ; the light green one is used only when hovered while members match.
        /// </summary>
        private Color m_NormalOutlineColor = Color.FromArgb(40, 40, 40);
        private Color m_HotHighlightOutlineColor = Color.LightGreen;
        /// <summary>
        /// Set only by DetermineIfAdornmentMakesSenseToShow; true means at least two group members
        /// and no collapsed GraphableEntity ancestor. The Visible getter ANDs it with base.Visible
        /// in interactive mode.
        /// </summary>
        private bool m_Active = false;
        /// <summary>
        /// Rebuilt on every DetermineIfAdornmentMakesSenseToShow call and returned by GetToolTip
        /// and Label.
        /// </summary>
        private string HoverText = "";
        /// <summary>
        /// Backing field for MembersDiffer; write it through that property so a change triggers a
        /// repaint.
        /// </summary>
        private bool m_MembersDiffer = false;

        /// <param name="owningView"></param>
        /// <param name="ownerItem"></param>
        internal EditGroupIndicator(ICollapsibleDiagramView owningView, DiagramItem ownerItem) : base(owningView)
        {
            this.m_ownerItem = ownerItem;
            // Starts hidden; setting false never runs the group evaluation, so construction stays
            // cheap.
            Visible = false;
        }

        /// <summary>
        /// Cached diffs per entity type and group register key.
        /// </summary>
        private static Dictionary<Type, Dictionary<string, CachedGroupData>> GroupMemberDiffKeyToDiffsMap = new Dictionary<Type, Dictionary<string, CachedGroupData>>();

        /// <summary>
        /// A convenience property for the entity of the owning item.
        /// </summary>
        public Entity BoundEntity
        {
            get
            {
                // A null owner yields a null entity, which makes
                // DetermineIfAdornmentMakesSenseToShow leave the indicator inactive.
                return (m_ownerItem == null) ? null : m_ownerItem.Entity;
            }
        }

        public override string GetCursorName(Go.GoView view)
        {
            return "";
        }

        public override void InitializeShape()
        {
            base.InitializeShape();
            // Runs after base.InitializeShape so the frame it removes from highlightGroup already
            // exists; hover feedback then comes from the pen choice in PaintDiffIndicatorBox.
            highlightGroup.Remove(highlightFrame);
        }

        public override void Paint(Graphics g, Go.GoView view)
        {
            base.Paint(g, view);
            // The boxes are drawn on screen only; printed output gets only what base.Paint draws.
            if (!view.IsPrinting)
            {
                // Draws two boxes, the second over the first and offset 2 right and 3 down from
                // Position.
                for (int i = 0; i < 2; i++)
                {
                    PaintDiffIndicatorBox(g, view, new PointF(Position.X + 2 * i, Position.Y + 3 * i), 1.0f);
                }
            }
        }

        private void PaintDiffIndicatorBox(Graphics g, Go.GoView view, PointF pos, float lwFactor)
        {
            using (Brush brushLight = new SolidBrush(Color.White))
            {
                using (Brush brushMed = new SolidBrush(Color.Orange))
                {
                    using (Brush brushDark = new SolidBrush(Color.Red))
                    {
                        using (Pen penLight = new Pen(m_NormalOutlineColor))
                        {
                            using (Pen penDark = new Pen(m_HotHighlightOutlineColor))
                            {
                                ConfigurePen(penLight, 1.0f);
                                ConfigurePen(penDark, 1.5f);

                                // Resulting states: not hovered gives a white or, if members
                                // differ, orange fill with the dark grey 1.0 pen; hovered with
                                // matching members gives a white fill with the green 1.5 pen;
                                // hovered with differing members gives a red fill with the dark
                                // grey pen.
                                Brush fillBrush = brushLight; // Normal state, not hot mouse event
                                if (MembersDiffer)
                                {
                                    fillBrush = brushMed;
                                }
                                Pen usePen = penLight;
                                if (IsMouseOver)
                                {
                                    usePen = penDark;
                                    if (MembersDiffer)
                                    {
                                        usePen = penLight;
                                        fillBrush = brushDark;
                                    }
                                }
                                // Each box is 73% of the shape width and 53% of its height. With
                                // Width 20 and Height 15 a box is 14.6 by 7.95, so the offset box
                                // ends at 16.6 and 10.95, still inside the shape.
                                Go.GoShape.DrawRectangle(g, view, usePen, fillBrush, pos.X, pos.Y, Width * 0.73f, Height * 0.53f);
                            }
                        }
                    }
                }
            }
        }

        public void RefreshVisibility()
        {
            DetermineIfAdornmentMakesSenseToShow();
            // m_Active was just recomputed by the call above.
            if (m_Active)
            {
                this.Visible = true;
            }
            else
                this.Visible = false;
        }

        /// <summary>
        /// Property that gets and sets the visible attribute.
        /// </summary>
        public override bool Visible
        {
            get
            {
                // In interactive mode every read re-evaluates the group and rebuilds the tooltip,
                // which can run a full member comparison on a cache miss. Non-interactive reads
                // return the stored value unchanged.
                if (IsInteractive)
                {
                    DetermineIfAdornmentMakesSenseToShow();
                    return (base.Visible && m_Active);
                }
                else
                    return base.Visible;
            }
            set 
            {
                if (IsInteractive)
                {
                    // Re-evaluates only on a hidden-to-shown change; hiding or re-setting true
                    // skips the work.
                    if (value && value != base.Visible)
                        DetermineIfAdornmentMakesSenseToShow();
                    base.Visible = value;
                }
                else
                    base.Visible = value;
            }
        }

        private void DetermineIfAdornmentMakesSenseToShow()
        {
            // Reset first so that every early return below leaves the indicator inactive.
            this.m_Active = false;

            if (BoundEntity == null)
                return;

            if (!BoundEntity.IsPartOfCaseFileTree)
                return;

            // Walks up while parents are GraphableEntity; any collapsed ancestor hides the
            // indicator. The walk stops at the first parent that is not a GraphableEntity.
            GraphableEntity prntTmp = BoundEntity.Parent as GraphableEntity;
            while (prntTmp != null)
            {
                if (prntTmp.Collapsed)
                    return;
                prntTmp = prntTmp.Parent as GraphableEntity;
            }

            Entity[] groupMembers = Entity.GetGroupMembers(BoundEntity);

            // Cleared here only when the group is too small or the diff indicators are turned
            // off; otherwise the tooltip builder sets it.
            if (groupMembers.Length < 2 || !Config.Inst.ShowOrangeMultiEditDiffIncdicators)
                this.MembersDiffer = false;
            // Groups of two or more activate the indicator. The tooltip is still rebuilt below for
            // smaller groups, where it comes back empty.
            if (groupMembers.Length > 1)
            {
                m_Active = true;
            }
            HoverText = ConstructTooltipString(groupMembers);
        }

        public override string GetToolTip(Go.GoView view)
        {
            return HoverText;
        }

        /// <summary>
        /// Whether the group members differ; changing it repaints the views.
        /// </summary>
        private bool MembersDiffer
        {
            get { return m_MembersDiffer; }
            set
            {
                // Views are invalidated only on a real change, so the repeated same-value writes
                // from rebuilding the tooltip on each Visible read cause no extra repaints.
                if (m_MembersDiffer != value)
                {
                    m_MembersDiffer = value;
                    InvalidateViews();
                }
            }
        }

        /// <summary>
        /// Builds the tooltip listing the differences between the group members and where they occur.
        /// </summary>
        /// <param name="groupMembers"></param>
        /// <returns></returns>
        private string ConstructTooltipString(Entity[] groupMembers)
        {
            // With fewer than two members the tooltip is empty and MembersDiffer is left to the
            // caller, which has already cleared it.
            if (groupMembers.Length < 2)
                return "";

            // With the diff indicators turned off, only the count line is returned; no comparison
            // runs and MembersDiffer is not touched here.
            if (!Config.Inst.ShowOrangeMultiEditDiffIncdicators)
                return string.Format(DiagramStrings.GoToolButtonEditGroupMembers_Edit01InGroup, groupMembers.Length, BoundEntity.GetPluralTypeDescription());

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(DiagramStrings.GoToolButtonEditGroupMembers_Edit01InGroup, groupMembers.Length, BoundEntity.GetPluralTypeDescription());

            List<string> nativeDiffPropertyList = new List<string>();
            List<string> userDataDiffPropertyList = new List<string>();
            List<Type> linkItemTypeList = new List<Type>();

            DetermineNativeVersusUserDataVersusLinkItemPropertiesThatAreNotIdentical(groupMembers, nativeDiffPropertyList, userDataDiffPropertyList, linkItemTypeList);

            // Only native property or link item differences colour the box. Two members that
            // differ only in a user data field keep MembersDiffer false, yet the tooltip still
            // lists that field.
            if (nativeDiffPropertyList.Count > 0 || linkItemTypeList.Count > 0)
            {
                MembersDiffer = true;
            }
            else
                MembersDiffer = false;

            if (nativeDiffPropertyList.Count > 0 || userDataDiffPropertyList.Count > 0 || linkItemTypeList.Count > 0)
            {
                // Adds a blank separator line before the diff sections, but only when at least one
                // section follows.
                sb.Append("\r\n");
            }

            if (nativeDiffPropertyList.Count > 0)
            {
                sb.Append("\r\n" + DiagramStrings.GoToolButtonEditGroupMembers_PropertyDiff + " ");
                for (int i = 0; i < nativeDiffPropertyList.Count; i++)
                {
                    // Descriptions come from the first member;
                    // DetermineNativeVersusUserDataVersusLinkItemPropertiesThatAreNotIdentical has
                    // already required every member to be of the same type.
                    string propDescriptionNonExactName = groupMembers[0].GetPropertyDescription(nativeDiffPropertyList[i]);
                    sb.Append(propDescriptionNonExactName);
                    if (i < nativeDiffPropertyList.Count - 1)
                        sb.Append("|");
                }
            }
            if (linkItemTypeList.Count > 0)
            {
                sb.Append("\r\n" + DiagramStrings.GoToolButtonEditGroupMembers_LinkItemDiff + " ");
                for (int i = 0; i < linkItemTypeList.Count; i++)
                {
                    // Link item types are shown by their plural description from the first
                    // member's case file.
                    string propDescriptionNonExactName = groupMembers[0].OwningBowTieCaseFile.GetPluralTypeDescription(linkItemTypeList[i]);
                    sb.Append(propDescriptionNonExactName);
                    if (i < linkItemTypeList.Count - 1)
                        sb.Append("|");
                }
            }
            if (userDataDiffPropertyList.Count > 0)
            {
                sb.Append("\r\n" + DiagramStrings.GoToolButtonEditGroupMembers_UserDataDiff + " ");
                for (int i = 0; i < userDataDiffPropertyList.Count; i++)
                {
                    string userDataPropertyName = userDataDiffPropertyList[i];
                    sb.Append(userDataPropertyName);
                    if (i < userDataDiffPropertyList.Count - 1)
                        sb.Append("|");
                }
            }

            sb.AppendLine();
            sb.AppendLine();
            sb.AppendFormat(DiagramStrings.GoToolButtonEditGroupMembers_OccursOn, BoundEntity.Text);
            sb.AppendLine();

            // Lists at most 50 members. Each line is the nearest Hazard's code, if it has one,
            // then the parent's abbreviated type and text, e.g. "H1 " followed by those two parts.
            // Members without a parent are skipped but still count toward the 50.
            int maxCount = 50;
            for (int i = 0; i < groupMembers.Length && i < maxCount; i++)
            {
                Entity entityTmp = groupMembers[i];
                if (entityTmp.Parent != null)
                {
                    Hazard hzrd = entityTmp.GetNearestParent<Hazard>();
                    string hzrdCodeTextTmp = (hzrd == null || string.IsNullOrEmpty(hzrd.Code)) ? "" : hzrd.Code + " ";
                    sb.AppendFormat("{0}{1} {2}", hzrdCodeTextTmp, entityTmp.Parent.GetAbbreviatedTypeDescription(), entityTmp.Parent.Text);
                    if (i < groupMembers.Length - 1)
                        sb.AppendLine();
                }
            }

            // The truncation note is appended whenever the group has 50 or more members.
            if (groupMembers.Length >= maxCount)
                sb.AppendFormat(DiagramStrings.GoToolButtonEditGroupMembers_ListTruncated0ItemsTotalInGroup, groupMembers.Length);

            return sb.ToString();
        }

        public override void OnAppearanceChanged()
        {
            // Reads the group members directly, without the diff cache, and acts only for groups
            // of two or more.
            Entity[] groupMembers = Entity.GetGroupMembers(BoundEntity);
            if (groupMembers.Length > 1)
                BowTieDiagramView.Instance.EditOrShowEntities(groupMembers.ToList());
        }

        /// <summary>
        /// Determines the diffs between the members of a group, using the cache if the group was already evaluated.
        /// </summary>
        /// <param name="groupMembers"></param>
        /// <param name="nativeDiffPropertyList"></param>
        /// <param name="userDataDiffPropertyList"></param>
        /// <param name="linkItemTypeList"></param>
        private void DetermineNativeVersusUserDataVersusLinkItemPropertiesThatAreNotIdentical(Entity[] groupMembers, List<string> nativeDiffPropertyList, List<string> userDataDiffPropertyList, List<Type> linkItemTypeList)
        {
            // Outputs are cleared because both the cache copy and the comparer append to these
            // lists.
            nativeDiffPropertyList.Clear();
            userDataDiffPropertyList.Clear();
            linkItemTypeList.Clear();

            if (groupMembers.Length == 0)
                return;
            // Precondition: a mixed-type group throws ArgumentException before any cache lookup.
            if (!Entity.AreOfSameEntityType(groupMembers))
                throw new ArgumentException("All entities must be of the same type.");

            Entity entTmp0 = groupMembers[0];
            // The first member's register key stands for the whole group in the cache.
            string registerKeyTmp = Entity.GetGroupRegisterKey(entTmp0);
            // On a hit the cached lists have been copied into the outputs, so the comparison is
            // skipped.
            if (FindAndCopyPerEntityTypeCachedDiffsMap(entTmp0.GetType(), registerKeyTmp, nativeDiffPropertyList, userDataDiffPropertyList, linkItemTypeList)) // We made a copy in lists above
                return;

            EntityComparer.FindDifferences(groupMembers, nativeDiffPropertyList, userDataDiffPropertyList, linkItemTypeList);

            // On a miss the freshly computed lists are stored for later lookups of this group.
            ReplaceOrRenewPerEntityTypeCachedDiffsMap(entTmp0.GetType(), registerKeyTmp, nativeDiffPropertyList, userDataDiffPropertyList, linkItemTypeList);
        }

        /// <summary>
        /// The accessible label mirrors the tooltip text for this shape's own view.
        /// </summary>
        public override string Label { get { return GetToolTip(this.View); } }

        /// <summary>
        /// A mechanism to clear this cache globally when things change.
        /// </summary>
        public static void ClearCache()
        {
            // Inner dictionaries are emptied before the outer map is cleared.
            foreach (KeyValuePair<Type, Dictionary<string, CachedGroupData>> kvpTmp in GroupMemberDiffKeyToDiffsMap)
                kvpTmp.Value.Clear();
            GroupMemberDiffKeyToDiffsMap.Clear();
        }

        /// <summary>
        /// Adds new or replaces old diffs in the cache.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="groupRegisterKey"></param>
        /// <param name="nativeDiffPropertyList"></param>
        /// <param name="userDataDiffPropertyList"></param>
        /// <param name="linkItemTypeList"></param>
        private void ReplaceOrRenewPerEntityTypeCachedDiffsMap(Type type, string groupRegisterKey, List<string> nativeDiffPropertyList, List<string> userDataDiffPropertyList, List<Type> linkItemTypeList)
        {
            Dictionary<string, CachedGroupData> groupMemberDiffsMap;
            CachedGroupData groupMemberDiffsMtg;

            // There are three cases. If both type and key are present, the existing entry's lists
            // are refilled in place. If the type is present but the key is new, a new entry is
            // added. If the type is new, a new inner dictionary holding one entry is created. In
            // every case the values are copied with AddRange, so the caller's lists stay separate
            // from the cache.
            if (GroupMemberDiffKeyToDiffsMap.TryGetValue(type, out groupMemberDiffsMap))
            {
                if (groupMemberDiffsMap.TryGetValue(groupRegisterKey, out groupMemberDiffsMtg))
                {
                    groupMemberDiffsMtg.PropertyDiffs.Clear();
                    groupMemberDiffsMtg.PropertyDiffs.AddRange(nativeDiffPropertyList);
                    groupMemberDiffsMtg.UserDataDiffs.Clear();
                    groupMemberDiffsMtg.UserDataDiffs.AddRange(userDataDiffPropertyList);
                    groupMemberDiffsMtg.LinkItemTypes.Clear();
                    groupMemberDiffsMtg.LinkItemTypes.AddRange(linkItemTypeList);
                }
                else
                {
                    groupMemberDiffsMtg = new CachedGroupData();
                    groupMemberDiffsMtg.PropertyDiffs = new List<string>();
                    groupMemberDiffsMtg.PropertyDiffs.AddRange(nativeDiffPropertyList);
                    groupMemberDiffsMtg.UserDataDiffs = new List<string>();
                    groupMemberDiffsMtg.UserDataDiffs.AddRange(userDataDiffPropertyList);
                    groupMemberDiffsMtg.LinkItemTypes = new List<Type>();
                    groupMemberDiffsMtg.LinkItemTypes.AddRange(linkItemTypeList);
                    groupMemberDiffsMap.Add(groupRegisterKey, groupMemberDiffsMtg);
                }
            }
            else
            {
                CachedGroupData groupmemberTypePropertyDiffsMtg = new CachedGroupData();
                groupmemberTypePropertyDiffsMtg.PropertyDiffs = new List<string>();
                groupmemberTypePropertyDiffsMtg.PropertyDiffs.AddRange(nativeDiffPropertyList);
                groupmemberTypePropertyDiffsMtg.UserDataDiffs = new List<string>();
                groupmemberTypePropertyDiffsMtg.UserDataDiffs.AddRange(userDataDiffPropertyList);
                groupmemberTypePropertyDiffsMtg.LinkItemTypes = new List<Type>();
                groupmemberTypePropertyDiffsMtg.LinkItemTypes.AddRange(linkItemTypeList);
                groupMemberDiffsMap = new Dictionary<string, CachedGroupData>();
                groupMemberDiffsMap.Add(groupRegisterKey, groupmemberTypePropertyDiffsMtg);
                GroupMemberDiffKeyToDiffsMap.Add(type, groupMemberDiffsMap);
            }
        }

        /// <summary>
        /// The get mechanism for the above cached diffs.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="groupRegisterKey"></param>
        /// <param name="nativeDiffPropertyList"></param>
        /// <param name="userDataDiffPropertyList"></param>
        /// <param name="linkItemTypeList"></param>
        /// <returns></returns>
        private bool FindAndCopyPerEntityTypeCachedDiffsMap(Type type, string groupRegisterKey, List<string> nativeDiffPropertyList, List<string> userDataDiffPropertyList, List<Type> linkItemTypeList)
        {
            Dictionary<string, CachedGroupData> groupMemberDiffsMap;
            CachedGroupData groupMemberDiffsMtg;

            if (GroupMemberDiffKeyToDiffsMap.TryGetValue(type, out groupMemberDiffsMap))
            {
                if (groupMemberDiffsMap.TryGetValue(groupRegisterKey, out groupMemberDiffsMtg))
                {
                    // Copies append to the caller's lists, so later edits to them don't reach the
                    // cache; the caller clears them first.
                    nativeDiffPropertyList.AddRange(groupMemberDiffsMtg.PropertyDiffs);
                    userDataDiffPropertyList.AddRange(groupMemberDiffsMtg.UserDataDiffs);
                    linkItemTypeList.AddRange(groupMemberDiffsMtg.LinkItemTypes);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Holds one group's three diff lists; the fields are assigned only by
        /// ReplaceOrRenewPerEntityTypeCachedDiffsMap.
        /// </summary>
        private sealed class CachedGroupData
        {
            public List<string> PropertyDiffs;
            public List<string> UserDataDiffs;
            public List<Type> LinkItemTypes;
        }
    }

}
