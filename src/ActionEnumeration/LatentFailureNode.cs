/*
 * A diagram item whose insets change when its entity is a Tripod LatentFailure: left inset 4 and
 * bottom margin 0, otherwise the base values. Its width is the owning case file's BarrierWidth
 * display option, or BarrierWidthDefault when there is no entity. The default colours pair grey
 * 218, 218, 218 with white.
 */
using Tordaza.BowTieXP.Data;
using Northwoods.Go;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace ActionEnumeration {
    internal sealed class LatentFailureNode : DiagramItem {
        public LatentFailureNode( GraphableEntity entity, IBowTieList bowTieList, ICollapsibleDiagramView diagramView ) : base( (Entity)entity, bowTieList, diagramView ) {
        }
        protected override int LeftInset {
            get {
                if ( this.LatentFailureCause != null ) return 4;
                return base.LeftInset;
            }
        }
        protected override int BottomMargin {
            get {
                if ( this.LatentFailureCause != null ) return 0;
                return base.BottomMargin;
            }
        }
        internal override float EventWidth {
            get {
                // Without an entity there is no case file to read options from, so the static
                // default is used.
                if ( this.Entity == null ) return DiagramDisplayOptions.BarrierWidthDefault;
                return this.Entity.OwningBowTieCaseFile.DisplayOptions.BarrierWidth;
            }
        }
        protected override ColorsAndPattern DefaultColors {
            get {
                return new ColorsAndPattern( Color.FromArgb( 218, 218, 218 ), (HatchStyle)(-1), Color.White );
            }
        }
        protected Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure LatentFailureCause {
            get {
                // The as cast yields null for a missing entity or any other type, which sends
                // LeftInset and BottomMargin back to the base values.
                return this.Entity as Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure;
            }
        }
    }
}
