/*
 * Lays out and colors diagram nodes for barrier entities. When the entity is an active failure,
 * the node uses a left inset of 4 and no bottom margin; otherwise it keeps the base item's
 * spacing.
 */
namespace ActionEnumeration {

    sealed class BarrierNode : DiagramItem {
        public BarrierNode(Tordaza.BowTieXP.Data.GraphableEntity entity, Tordaza.BowTieXP.Data.IBowTieList list, ICollapsibleDiagramView view) : base(entity, list, view) { }

        override protected int LeftInset {
            get {
                if (this.ActiveFailure != null)
                    return 4;
                else
                    return base.LeftInset;
            }
        }
        override protected int BottomMargin {
            get {
                if (this.ActiveFailure != null)
                    return 0;
                else
                    return base.BottomMargin;
            }
        }

        internal override float EventWidth {
            // With no entity attached, the default barrier width is returned, so there is no case
            // file to look up.
            get { return this.Entity == null ? Tordaza.BowTieXP.Data.DiagramDisplayOptions.BarrierWidthDefault : this.Entity.OwningBowTieCaseFile.DisplayOptions.BarrierWidth; }
        }

        override protected Tordaza.BowTieXP.Data.ColorsAndPattern DefaultColors {
            get {
                // Black and white are the fallback colors.
                return new Tordaza.BowTieXP.Data.ColorsAndPattern(System.Drawing.Color.Black, (System.Drawing.Drawing2D.HatchStyle)(-1), System.Drawing.Color.White);
            }
        }

        /// <summary>
        /// This is null whenever the entity is not an active failure, and both spacing overrides
        /// switch on that.
        /// </summary>
        protected Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure ActiveFailure {
            get { return this.Entity as Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure; }
        }
    }
}
