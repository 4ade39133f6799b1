/*
 * Draws a diagram item with pale turquoise default colours. It places its collapse handle on the
 * left or right edge depending on the owning list's direction.
 */
using Northwoods.Go;

using System.Drawing;
using System.Drawing.Drawing2D;

using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Represents a diagram item with a collapse handle.
    /// </summary>
    sealed class HandleShape : DiagramItem
    {
        public HandleShape(string text) : base(text)
        {

        }

        public HandleShape(GraphableEntity graphableEntity, IBowTieList owningBowTieList, ICollapsibleDiagramView bridge)
            : base(graphableEntity, owningBowTieList, bridge)
        {
        }

        protected override ColorsAndPattern DefaultColors
        {
            get { return new ColorsAndPattern(Color.PaleTurquoise, (HatchStyle)(-1), Color.White); }
        }

        /// <summary>
        /// Returns an empty rectangle when the view suppresses handles and the entity is expanded,
        /// so collapsed items keep their handle. The handle sits on the left edge when there is no
        /// list or the owner runs left to right, and otherwise on the right edge. In both cases it
        /// is vertically centred 26 units below the top; for a width of 100 and a handle 10 wide,
        /// it starts at Position.X + 90.
        /// </summary>
        protected override RectangleF CollapseHandleBounds()
        {
            if (DiagramView != null && DiagramView.DontDrawCollapseHandles && !GraphableEntity.Collapsed)
                return Rectangle.Empty;
            else if (BowTieList == null || ((GraphableEntity)BowTieList.Owner).LeftToRight)
                return new RectangleF(Position.X, Position.Y + 26 - CollapseHandleSize.Height / 2f, CollapseHandleSize.Width, CollapseHandleSize.Height);
            else
                return new RectangleF(Position.X + Size.Width - CollapseHandleSize.Width, Position.Y + 26 - CollapseHandleSize.Height / 2f, CollapseHandleSize.Width, CollapseHandleSize.Height);
        }
    }
}
