using System;
using System.Windows.Forms;
using System.Drawing;
using Northwoods.Go;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// A link that knows the entity and the link collection it represents.
    /// 
    /// Drawn with a dark blue pen whose width follows the diagram line thickness
    /// and highlighted when selected.
    /// </summary>
    internal sealed class BowTieEntityLink : StyledLink
    {
        private ICollapsibleDiagramView diagramView;

        /// <summary>
        /// Only applies to certain links where the link represents some kind of parent/child or linked list relationship,
        /// this is the child object associated with this link.
        /// </summary>
        private Tordaza.BowTieXP.Data.Entity owningEntity = null;

        /// <summary>
        /// The arraylist of linked entities that this link is a part of
        /// </summary>
        private Tordaza.BowTieXP.Data.IBowTieList linkList = null;

        /// <summary>
        /// The bounding handle grows by half of each dimension on every side, so 8 pixels around
        /// the link with these values.
        /// </summary>
        Size selectorSize = new Size(16, 16);

        internal BowTieEntityLink(ICollapsibleDiagramView view, Tordaza.BowTieXP.Data.Entity entity, Tordaza.BowTieXP.Data.IBowTieList linkList)
            : base(false)
        {
            this.AutoRoute = true;

            // Validated before any field is set, so a rejected collection leaves no half-built
            // link.
            if (!Tordaza.BowTieXP.Data.Entity.IsLinkCollection(linkList))
                throw new ApplicationException("Cannot make a LinkManager for provided collection type, must be either BowTieMap, Fif....Map ");

            //set the base properties of the link we're displaying
            Selectable = true;
            pickable = true;
            HighlightWhenSelected = true;

            diagramView = view;
            this.owningEntity = entity;
            Pen = new System.Drawing.Pen(Color.DarkBlue, LineThickness);

            this.linkList = linkList;
        }


        /// <summary>
        /// Falls back to the diagram-wide default when the link has no owning entity.
        /// </summary>
        private int LineThickness
        {
            get
            {
                if (OwningEntity == null)
                    return Tordaza.BowTieXP.Data.DiagramDisplayOptions.DiagramLineThicknessDefault;
                else
                    return OwningEntity.OwningBowTieCaseFile.DisplayOptions.DiagramLineThickness;
            }
        }



        /// <summary>
        /// Sets the new arrowhead a little further back than the arrowhead default implementation
        /// </summary>
        /// <param name="anchor"></param>
        /// <param name="endPoint"></param>
        /// <param name="atEnd"></param>
        /// <param name="poly"></param>
        public override void CalculateArrowhead(PointF anchor, PointF endPoint, bool atEnd, PointF[] poly)
        {
            // The base call fills the whole polygon first. Only the two barb points are then
            // replaced, and poly[1] keeps the base value.
            base.CalculateArrowhead(anchor, endPoint, atEnd, poly);
            SizeF length = new SizeF(ToArrowShaftLength / 2, 0);

            // The barbs sit on a horizontal line through endPoint, half the shaft length to each
            // side. With a shaft length of 10 they land at endPoint.X - 5 and endPoint.X + 5.
            poly[0] = endPoint - length;
            poly[2] = endPoint + length;
        }

        public Tordaza.BowTieXP.Data.Entity OwningEntity
        {
            get
            {
                return owningEntity;
            }
        }

        public Tordaza.BowTieXP.Data.IBowTieList LinkList
        {
            get
            {
                return linkList;
            }
        }


        /// <summary>
        /// Adjusts the fromport to come from the right/left side of the fromport/ToPort if it "bounces" off the ToPort above/below the fromPort
        /// </summary>
        internal void AdjustFromPort()
        {
            // Only EntityPorts know their owning item. Any other port type returns early and
            // leaves FromPort untouched.
            DiagramItem fromItem = (FromPort is EntityPort ? ((EntityPort)FromPort).OwningItem : null);
            DiagramItem toItem = (ToPort is EntityPort ? ((EntityPort)ToPort).OwningItem : null);

            if ((fromItem == null) || (toItem == null))
                return;

            IGoPort newFromPort = FromPort;

            if (fromItem is IncidentShape)
            {
                // Screen Y grows downward, so <= means the target's right port is level with or
                // above the source centre. A tie picks the top port.
                if (toItem.RightPort.Center.Y <= fromItem.CenterPort.Center.Y)
                    newFromPort = fromItem.TopPort;
                else
                    newFromPort = fromItem.BottomPort;
            }
            else
            {
                // Every shape other than an IncidentShape always starts from its left side.
                newFromPort = fromItem.LeftPort;
            }

            // FromPort is only reassigned when the chosen side actually differs from the current
            // one.
            if (newFromPort != FromPort)
                FromPort = newFromPort;
        }

        public override void Paint(Graphics g, GoView view)
        {
            // This runs on every paint, before the base draws, so the start side always follows
            // the current box positions.
            AdjustFromPort(); //try to simplify the link so that it "bounces" left or right from the box side (top/bottom) and not off the end of the box in other routes
            base.Paint(g, view);
        }


        /// <summary>
        /// We're not referencing "this" from the selection into whatever sending the notification as it normally happens
        /// because we're letting someone else with more specific knowledge handle the dragging on a BowTie perspective,
        /// so don't "subscribe" to this guy's notifications like normal
        /// </summary>
        /// <param name="sel"></param>
        /// <param name="selectedObj"></param>
        public override void AddSelectionHandles(Northwoods.Go.GoSelection sel, Northwoods.Go.GoObject selectedObj)
        {
            //if we don't remove the handles first the link will be 'double' painted 
            sel.RemoveHandles(this);
            sel.CreateBoundingHandle(this, selectedObj);
        }

        /// <summary>
        /// So far just used to make the bounding handles surround the datalink icon
        /// </summary>
        public override IGoHandle CreateBoundingHandle()
        {
            FocusableGoObject fh = new FocusableGoObject();

            fh.SelectedObject = this;

            int selectorWidth = selectorSize.Width;
            int selectorHeight = selectorSize.Height;

            // With a 16x16 selector the half sizes are 8. A link at (100,50) sized 40x20 gets a
            // handle at (92,42) sized 56x36.
            int halfSelectorWidth = selectorSize.Width / 2;
            int halfSelectorHeight = selectorSize.Height / 2;

            fh.Bounds = new RectangleF(Position.X - halfSelectorWidth, Position.Y - halfSelectorHeight, Size.Width + selectorWidth, Size.Height + selectorHeight);

            // Outside a view IsFocused keeps its default.
            if (View != null)
                fh.IsFocused = View.Focused;

            return fh;
        }
    }
}
