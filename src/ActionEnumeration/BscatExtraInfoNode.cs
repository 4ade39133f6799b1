/*
 * Shows a diagram node that sums up the BSCAT causation data reaching its entity through incident
 * controls. CountObjectsAndDescriptions walks the entity's back links, gated by the TraversalState
 * filter from the parent collector, and fills per-level cause counts and distinct description
 * lists. GetExtraInfoCount refills the node's six fields and reports how many rows they need.
 * RefreshAll reads those fields as last filled and writes rows in level order 1, 2, 3, then
 * LayoutText sizes the node to them. GetDescriptions runs the same counting into local collections
 * and returns joined strings instead.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Diagram;

namespace ActionEnumeration
{
    internal sealed class BscatExtraInfoNode : DiagramItem
    {
        public BscatExtraInfoNode(GraphableEntity detailsTarget, IBowTieList owningControl, ActionCollector parent)
            : base(detailsTarget, owningControl, parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Supplies the diagram filter stack read through Filters; it may be null.
        /// </summary>
        readonly ActionCollector parent;
        /// <summary>
        /// Occurrence counts per cause, one dictionary per level. GetExtraInfoCount fills them and
        /// RefreshAll reads them, writing one row per key in the dictionary's enumeration order.
        /// </summary>
        readonly Dictionary<BscatLevel1Cause, int> BscatLevel1Cause_Count = new Dictionary<BscatLevel1Cause, int>();
        readonly Dictionary<BscatLevel2Cause, int> BscatLevel2Cause_Count = new Dictionary<BscatLevel2Cause, int>();
        readonly Dictionary<BscatLevel3Cause, int> BscatLevel3Cause_Count = new Dictionary<BscatLevel3Cause, int>();
        /// <summary>
        /// Distinct, trimmed, non-empty descriptions per level, kept in the order they were first
        /// seen.
        /// </summary>
        readonly List<string> BscatLevel1_Description = new List<string>();
        readonly List<string> BscatLevel2_Description = new List<string>();
        readonly List<string> BscatLevel3_Description = new List<string>();

        /// <summary>
        /// Falls back to the empty stack when there is no parent collector or it has no filter, so
        /// the members below can use Filters without a null check.
        /// </summary>
        FilterStack Filters => parent?.DiagramFilter ?? FilterStack.EmptyStack;

        /// <summary>
        /// Takes the barrier width from the case file's display options, or the default when the
        /// node has no entity.
        /// </summary>
        internal override float EventWidth =>
            Entity == null ? DiagramDisplayOptions.BarrierWidthDefault : Entity.OwningBowTieCaseFile.DisplayOptions.BarrierWidth;

        protected override bool AllowsAdornments =>
            false;

        protected override void CreateAdornments()
        {
            // Clears the collection rather than building anything, which matches AllowsAdornments
            // being false.
            adornments.Clear();
        }

        protected override void InitializeShape()
        {
            base.InitializeShape();

            // The base shape is built first, and only then are its text block and frame taken out,
            // so the node has no text block of its own.
            ShapeGroup.Remove(TextBlock);
            ShapeGroup.Remove(TextFrame);
        }

        protected override bool HasVisibleChildren() =>
            false;

        protected override int GetExtraInfoCount()
        {
            // Cleared first because CountObjectsAndDescriptions only adds. Without this, a cause
            // counted 2 on one call would show 4 on the next.
            BscatLevel1Cause_Count.Clear();
            BscatLevel2Cause_Count.Clear();
            BscatLevel3Cause_Count.Clear();
            BscatLevel1_Description.Clear();
            BscatLevel2_Description.Clear();
            BscatLevel3_Description.Clear();

            CountObjectsAndDescriptions(BscatLevel1Cause_Count,
                                        BscatLevel2Cause_Count,
                                        BscatLevel3Cause_Count,
                                        BscatLevel1_Description,
                                        BscatLevel2_Description,
                                        BscatLevel3_Description);

            // RefreshAll writes one ExtraInfoItems slot per counted cause and, unless description
            // display is off, per description. Its
            // two description flags never both hold, so each description takes at most one slot.
            // This total is therefore the number of slots it can index.
            int counter =
                BscatLevel1Cause_Count.Keys.Count + BscatLevel2Cause_Count.Keys.Count + BscatLevel3Cause_Count.Keys.Count +
                (DescriptionsOff ? 0 : BscatLevel1_Description.Count + BscatLevel2_Description.Count + BscatLevel3_Description.Count);

            return counter;
        }

        /// <summary>
        /// False when there is no entity, so in that case GetExtraInfoCount still counts
        /// description rows.
        /// </summary>
        private bool DescriptionsOff =>
            Entity != null && Entity.OwningBowTieCaseFile.DisplayOptions.BscatCausationDescriptionDisplayMode == DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.Off;

        protected override void LayoutText()
        {
            // Rows start one margin in from the node's top-left corner.
            PointF nextPos = new PointF(
                Position.X + Margin,
                Position.Y + Margin);

            float height = LayoutExtraInfo(nextPos);

            // The width is kept. The height is the rows' height plus a margin above and below plus
            // BottomMargin, which is 0 here. For example, rows 60 high with a margin of 4 give a
            // height of 68.
            SizeF newSize = new SizeF(
                Width,
                height + 2 * Margin + BottomMargin);

            Size = newSize;

            // The body frame is matched to the new size and position so the background covers
            // every row.
            BodyFrame.Size = new SizeF(Size.Width, Size.Height);
            BodyFrame.Position = Position;
        }

        protected override ColorsAndPattern DefaultColors => new ColorsAndPattern(Color.LightPink, (System.Drawing.Drawing2D.HatchStyle)(-1), Color.White);

        public override ColorsAndPattern GetColors()
        {
            return EffectiveColorModifiedForWashOut(DefaultColors);
        }

        protected override bool ShowsExtraInfo { get { return true; } }

        /// <summary>
        /// Adds nothing to the height that LayoutText computes.
        /// </summary>
        protected override int BottomMargin { get { return 0; } }

        protected override int MinTextHeight { get { return 10; } }

        public override void RefreshAll()
        {
            // Wash-out and fonts are refreshed before the rows are rebuilt, so each row attached
            // below uses the current WashOutColors and ExtraInfoFont.
            UpdateWashOut();
            ApplyEntityFonts();
            RebuildExtraInfo();

            const int smallOffset = 0;

            // Advances once per written row. The write order below must stay within the slot count
            // that GetExtraInfoCount returns.
            int index = smallOffset;

            Font defaultFont = ExtraInfoFont;
            string countFormat = StringTable.GetResourceString(290940);
            string countFormatNoDescription = StringTable.GetResourceString(290931);

            // In Below mode, each level's descriptions follow its count rows. In Above mode they
            // come before them. Any other mode writes no description rows.
            bool showAboveAndBelow = Entity.OwningBowTieCaseFile.DisplayOptions.BscatCausationDescriptionDisplayMode == DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.Below;
            bool showAbove = Entity.OwningBowTieCaseFile.DisplayOptions.BscatCausationDescriptionDisplayMode == DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.Above;

            // Description rows use an italic copy of the extra info font, and count rows use the
            // plain font.
            Font italicFont = new Font(defaultFont, defaultFont.Style | FontStyle.Italic);

            if (showAbove)
            {
                foreach (string description in BscatLevel1_Description)
                {
                    ExtraInfoItems[index].Font = italicFont;

                    ExtraInfoItems[index].Color = Color.DarkGreen;
                    // An empty description would leave the row blank, but CountDescriptions never
                    // stores empty strings.
                    ExtraInfoItems[index++].Attach(Entity, description == "" ? "" : string.Format(countFormatNoDescription, description), WashOutColors, Emphasized, 1);
                }
            }
            // Each count row formats the cause's identification and its count. Each level has one
            // colour, shared with its description rows: dark green for level 1, brown for level 2
            // and blue for level 3.
            foreach (var o in BscatLevel1Cause_Count.Keys)
            {
                var summary = o;

                ExtraInfoItems[index].Font = defaultFont;
                ExtraInfoItems[index].Color = Color.DarkGreen;
                ExtraInfoItems[index++].Attach(Entity, string.Format(countFormat, GetObjectIdentification(summary), BscatLevel1Cause_Count[summary]), WashOutColors, Emphasized, 1);
            }
            if (showAboveAndBelow)
            {
                foreach (string description in BscatLevel1_Description)
                {
                    ExtraInfoItems[index].Font = italicFont;

                    ExtraInfoItems[index].Color = Color.DarkGreen;
                    ExtraInfoItems[index++].Attach(Entity, description == "" ? "" : string.Format(countFormatNoDescription, description), WashOutColors, Emphasized, 1);
                }
            }
            if (showAbove)
            {
                foreach (string description in BscatLevel2_Description)
                {
                    ExtraInfoItems[index].Font = italicFont;

                    ExtraInfoItems[index].Color = Color.Brown;
                    ExtraInfoItems[index++].Attach(Entity, description == "" ? "" : string.Format(countFormatNoDescription, description), WashOutColors, Emphasized, 1);
                }
            }

            foreach (var o in BscatLevel2Cause_Count.Keys)
            {
                var summary = o;

                ExtraInfoItems[index].Font = defaultFont;
                ExtraInfoItems[index].Color = Color.Brown;
                ExtraInfoItems[index++].Attach(Entity, string.Format(countFormat, GetObjectIdentification(summary), BscatLevel2Cause_Count[summary]), WashOutColors, Emphasized, 1);
            }
            if (showAboveAndBelow)
            {
                foreach (string description in BscatLevel2_Description)
                {
                    ExtraInfoItems[index].Font = italicFont;

                    ExtraInfoItems[index].Color = Color.Brown;
                    ExtraInfoItems[index++].Attach(Entity, description == "" ? "" : string.Format(countFormatNoDescription, description), WashOutColors, Emphasized, 1);
                }
            }
            if (showAbove)
            {
                foreach (string description in BscatLevel3_Description)
                {
                    ExtraInfoItems[index].Font = italicFont;

                    ExtraInfoItems[index].Color = Color.Blue;
                    ExtraInfoItems[index++].Attach(Entity, description == "" ? "" : string.Format(countFormatNoDescription, description), WashOutColors, Emphasized, 1);
                }
            }

            foreach (BscatLevel3Cause o in BscatLevel3Cause_Count.Keys)
            {
                ExtraInfoItems[index].Font = defaultFont;
                ExtraInfoItems[index].Color = Color.Blue;
                ExtraInfoItems[index++].Attach(Entity, string.Format(countFormat, GetObjectIdentification(o), BscatLevel3Cause_Count[o]), WashOutColors, Emphasized, 1);
            }
            if (showAboveAndBelow)
            {
                foreach (string description in BscatLevel3_Description)
                {
                    ExtraInfoItems[index].Font = italicFont;

                    ExtraInfoItems[index].Color = Color.Blue;
                    ExtraInfoItems[index++].Attach(Entity, description == "" ? "" : string.Format(countFormatNoDescription, description), WashOutColors, Emphasized, 1);
                }
            }

            // Colours are applied and the node is relaid out only after every row has been
            // attached.
            ApplyColors();
            Relayout();
        }

        string GetObjectIdentification(IHasCode iHasCode)
        {
            // Casts the argument to Entity, so only causes that are entities can be passed here.
            string id = ((Entity)iHasCode).Text;

            // When barriers are shown, the trimmed code is used, falling back to the text if the
            // code is empty. For example, a code of "  " gives the text, while " B1 " gives "B1".
            if (Filters.Has<TraversalState>() && Filters.Get<TraversalState>().ShowBarriers)
            {
                string code = iHasCode.Code.Trim();

                if (code == "")
                    code = ((Entity)iHasCode).Text;

                return code;
            }
            return id;
        }

        public void GetDescriptions(out string level1, out string level2, out string level3)
        {
            // These locals shadow the fields, so this call leaves the collections that the
            // rendered rows use untouched.
            Dictionary<BscatLevel1Cause, int> BscatLevel1Cause_Count = new Dictionary<BscatLevel1Cause, int>();
            Dictionary<BscatLevel2Cause, int> BscatLevel2Cause_Count = new Dictionary<BscatLevel2Cause, int>();
            Dictionary<BscatLevel3Cause, int> BscatLevel3Cause_Count = new Dictionary<BscatLevel3Cause, int>();
            List<string> BscatLevel1_Description = new List<string>();
            List<string> BscatLevel2_Description = new List<string>();
            List<string> BscatLevel3_Description = new List<string>();
            CountObjectsAndDescriptions(BscatLevel1Cause_Count,
                                        BscatLevel2Cause_Count,
                                        BscatLevel3Cause_Count,
                                        BscatLevel1_Description,
                                        BscatLevel2_Description,
                                        BscatLevel3_Description);

            level1 = "";
            level2 = "";
            level3 = "";
            // Each cause appends the format applied to its Text and its count. Unlike in the rows,
            // Text is used even when barriers are shown. A level with no causes stays "".
            string format = StringTable.GetResourceString(290940);

            foreach (BscatLevel1Cause c in BscatLevel1Cause_Count.Keys)
                level1 += string.Format(format, c.Text, BscatLevel1Cause_Count[c]);
            foreach (BscatLevel2Cause c in BscatLevel2Cause_Count.Keys)
                level2 += string.Format(format, c.Text, BscatLevel2Cause_Count[c]);
            foreach (BscatLevel3Cause c in BscatLevel3Cause_Count.Keys)
                level3 += string.Format(format, c.Text, BscatLevel3Cause_Count[c]);

            // Trim removes whitespace at both ends of each joined string.
            level1 = level1.Trim();
            level2 = level2.Trim();
            level3 = level3.Trim();
        }

        void CountObjectsAndDescriptions(Dictionary<BscatLevel1Cause, int> BscatLevel1Cause_Count,
                                         Dictionary<BscatLevel2Cause, int> BscatLevel2Cause_Count,
                                         Dictionary<BscatLevel3Cause, int> BscatLevel3Cause_Count,
                                         List<string> BscatLevel1_Description,
                                         List<string> BscatLevel2_Description,
                                         List<string> BscatLevel3_Description)
        {
            // Without a TraversalState filter, or when it shows neither controls nor events, all
            // collections are left as they were passed in.
            TraversalState t = Filters.Get<TraversalState>();
            if (t == null)
                return;

            if (!(t.ShowControls || t.ShowEvents))
                return;

            foreach (BackLink backlink in Entity.BackLinks)
            {
                // Counts only back links that are not on the clipboard and whose parent is an
                // incident control. Controls with no parent or grandparent are skipped.
                if (!backlink.IsOnClipboard && backlink.Parent is IncidentControl)
                {
                    IncidentControl ic = (IncidentControl)backlink.Parent;
                    if (ic == null || ic.Parent == null || ic.Parent.Parent == null)
                        continue;

                    if (t.ShowControls)
                    {
                        // ShowTimeline decides whether causes are collapsed to their top
                        // same-level ancestor before counting.
                        CoutLevels(ic, BscatLevel1Cause_Count, BscatLevel2Cause_Count, BscatLevel3Cause_Count, t.ShowTimeline);
                    }
                    if (t.ShowEvents)
                        CountDescriptions(ic, BscatLevel1_Description, BscatLevel2_Description, BscatLevel3_Description);
                }
            }
        }

        void CoutLevels(IncidentControl ic, Dictionary<BscatLevel1Cause, int> BscatLevel1Cause_Count, Dictionary<BscatLevel2Cause, int> BscatLevel2Cause_Count, Dictionary<BscatLevel3Cause, int> BscatLevel3Cause_Count, bool lowestPrecedenceIDTakesPreferenceWithinAnIncident)
        {
            // Each causation is counted on its own, so a cause listed in two causations of one
            // control counts 2. With the flag on, two level-1 causes under the same level-1 parent
            // both count toward that parent, giving it 2.
            foreach (BscatCausation causation in ic.BscatCausations)
            {
                IEnumerable<BscatLevel1Cause> items1 = causation.BscatLevel1Causes;
                IEnumerable<BscatLevel2Cause> items2 = causation.BscatLevel2Causes;
                IEnumerable<BscatLevel3Cause> items3 = causation.BscatLevel3Causes;

                if (lowestPrecedenceIDTakesPreferenceWithinAnIncident)
                {
                    items1 = items1.Select(c => GetTopLevelUniqueId<BscatLevel1Cause>(c));
                    items2 = items2.Select(c => GetTopLevelUniqueId<BscatLevel2Cause>(c));
                    items3 = items3.Select(c => GetTopLevelUniqueId<BscatLevel3Cause>(c));
                }

                CoutLevels(items1, BscatLevel1Cause_Count);
                CoutLevels(items2, BscatLevel2Cause_Count);
                CoutLevels(items3, BscatLevel3Cause_Count);
            }
        }

        /// <summary>
        /// Adds one per occurrence, so duplicates within a single sequence are counted too. Key
        /// equality is whatever T defines.
        /// </summary>
        private static void CoutLevels<T>(IEnumerable<T> level, Dictionary<T, int> COU)
        {
            foreach (var o in level)
            {
                if (COU.ContainsKey(o))
                    ++COU[o];
                else
                    COU[o] = 1;
            }
        }

        private static T GetTopLevelUniqueId<T> (T item) where T : Entity
        {
            // Walks from the item upward and stops at the first ancestor that is not a T, so Last
            // gives the highest T in that unbroken chain. For example, C under a T-typed P under a
            // non-T node yields P, and a C whose parent is not a T yields C itself. The item must
            // be non-null, or the sequence is empty and Last throws.
            var uniqueID = GetSelfAndAncestors(item).TakeWhile(p => p is T).Last();
            return (T) uniqueID;
        }

        private static IEnumerable<Entity> GetSelfAndAncestors(Entity start)
        {
            // Yields lazily, so TakeWhile above stops the walk at the first non-T ancestor.
            for (Entity current = start; current != null; current = current.Parent)
                yield return current;
        }

        void CountDescriptions(IncidentControl ic, List<string> BscatLevel1_Description, List<string> BscatLevel2_Description, List<string> BscatLevel3_Description)
        {
            foreach (BscatCausation causation in ic.BscatCausations)
            {
                // Descriptions are trimmed, empty ones are dropped and duplicates are removed by
                // exact, case-sensitive string match, keeping first-seen order. For example, " x "
                // and "x" become one entry, but "X" stays separate.
                string level1 = causation.Level1Description.Trim();
                string level2 = causation.Level2Description.Trim();
                string level3 = causation.Level3Description.Trim();

                if (level1.Length > 0 && !BscatLevel1_Description.Contains(level1))
                    BscatLevel1_Description.Add(level1);
                if (level2.Length > 0 && !BscatLevel2_Description.Contains(level2))
                    BscatLevel2_Description.Add(level2);
                if (level3.Length > 0 && !BscatLevel3_Description.Contains(level3))
                    BscatLevel3_Description.Add(level3);
            }
        }
    }
}
