/*
 * Draws a diagram label with its own text block and frame removed, showing instead one extra info
 * line per distinct code among the latent failures reached through the entity's Tripod causation.
 * GetExtraInfoCount walks that causation, counts each code into codeCounts and reports how many
 * distinct codes it found. ApplyCauseText later reads that same dictionary to fill ExtraInfoItems,
 * so the count must be taken before the text is applied. Colours come from the entity unless its
 * colour is empty or fully transparent, in which case the light pink defaults are used.
 */
using Tordaza.BowTieXP.Data;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Drawing;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using System.Linq;
using static Tordaza.BowTieXP.Data.Incidents.IncidentDiagram;

namespace ActionEnumeration {
    internal sealed class TripodLatentFailureLabel : DiagramItem {
        Dictionary<string, int> codeCounts = null;

        public TripodLatentFailureLabel(Tordaza.BowTieXP.Data.GraphableEntity entity, IBowTieList bowTieList, ICollapsibleDiagramView diagramView)
            : base(entity, bowTieList, diagramView) {
        }

        static readonly Tordaza.BowTieXP.Data.ColorsAndPattern defaultColors = new Tordaza.BowTieXP.Data.ColorsAndPattern(Color.LightPink, (System.Drawing.Drawing2D.HatchStyle)(-1), Color.White);

        internal override float EventWidth {
            get {
                // Without an entity there is no case file to read the display options from, so the
                // default barrier width is used.
                if (Entity == null) return Tordaza.BowTieXP.Data.DiagramDisplayOptions.BarrierWidthDefault;
                return Entity.OwningBowTieCaseFile.DisplayOptions.BarrierWidth;
            }
        }

        /// <summary>
        /// The entity's own colours where it has them, else the given defaults.
        /// </summary>
        private Tordaza.BowTieXP.Data.ColorsAndPattern ResolveColors(Tordaza.BowTieXP.Data.ColorsAndPattern defaults) {
            Tordaza.BowTieXP.Data.ColorsAndPattern own = Tordaza.BowTieXP.Data.ColorsAndPattern.GetFromEntity(Entity);
            // A colour that is empty or has alpha 0 counts as unset, so such an entity still draws
            // with the defaults.
            return own.Color.IsEmpty || own.Color.A == 0 ? defaults : own;
        }

        protected override Tordaza.BowTieXP.Data.ColorsAndPattern DefaultColors {
            get { return defaultColors; }
        }

        public override Tordaza.BowTieXP.Data.ColorsAndPattern GetColors() {
            return EffectiveColorModifiedForWashOut(ResolveColors(defaultColors));
        }

        /// <summary>
        /// Zero text height, padding and margin here, together with the text parts removed in
        /// InitializeShape, leave room only for the extra info lines.
        /// </summary>
        protected override int MinTextHeight {
            get {
                return 0;
            }
        }

        protected override bool UsesDynamicSizing {
            get {
                return false;
            }
        }

        protected override int TextPaddingY {
            get {
                return 0;
            }
        }

        protected override bool HasVisibleChildren() {
            return false;
        }

        protected override int BottomMargin {
            get {
                return 0;
            }
        }

        protected override bool AllowsAdornments {
            get {
                return false;
            }
        }

        protected override void CreateAdornments() {
            adornments.Clear();
        }

        protected override void InitializeShape() {
            base.InitializeShape();
            // The base must build the shape first so these parts exist to be removed.
            ShapeGroup.Remove(TextBlock);
            ShapeGroup.Remove(TextFrame);
        }

        public override void RefreshAll() {
            // UpdateWashOut runs first, and ApplyCauseText then reads WashOutColors when attaching
            // each line before the relayout.
            UpdateWashOut();
            ApplyCauseText();
            Relayout();
        }

        protected override bool ShowsExtraInfo {
            get { return true; }
        }

        protected override int GetExtraInfoCount() {
            int a = 0;
            // Without an entity the dictionary is reset to empty, so ApplyCauseText writes no
            // lines.
            if (Entity == null) { codeCounts = new Dictionary<string, int>(); return a; }
            // The entity must be a BowTieControl for this cast, and the exact type test keeps only
            // LatentFailure itself, not types derived from it.
            var c = CausationQueries.EnumerateEntities((BowTieControl)Entity, false,
                new MethodologyTypes[] { MethodologyTypes.Tripod }).Where(entity => entity.GetType() == typeof(LatentFailure));
            codeCounts = new Dictionary<string, int>();
            foreach (var entity in c) {
                string code = null;
                if (entity is LatentFailure) code = ((LatentFailure)entity).BrfCode.Code;
                // Codes A, B, A give A counted 2 and B counted 1, so the method returns 2.
                if (codeCounts.ContainsKey(code)) codeCounts[code]++;
                else codeCounts.Add(code, 1);
            }
            a += codeCounts.Count;
            return a;
        }

        /// <summary>
        /// Requires codeCounts from GetExtraInfoCount and at least one item in ExtraInfoItems per
        /// code.
        /// </summary>
        protected override void ApplyCauseText() {
            int a = ExtraInfoItems.Count;
            List<String> b = new List<string>();
            foreach (var pair in codeCounts) {
                b.Add(string.Format(global::ActionEnumeration.StringTable.GetResourceString(252668),
                    pair.Key, pair.Value));
            }
            b.Sort();
            // After reversing, lines are written from the last item backwards, so codes C, B, A
            // fill items 2, 1, 0 and read in ascending order, and with 5 items and 3 codes only
            // items 4, 3 and 2 change.
            b.Reverse();
            var c = Entity as GraphableEntity;
            foreach (string text in b) {
                ExtraInfoItem2 item = ExtraInfoItems[--a];
                item.Attach(Entity, text, WashOutColors,
                    Emphasized, 1);
                if (c != null)item.Font = c.ExtraInfoFont.WindowsFont;
            }
        }
    }
}
