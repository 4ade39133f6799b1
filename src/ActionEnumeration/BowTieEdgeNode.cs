/*
 * Draws a bow-tie edge as one horizontal arrow stroke across the node's width and adds two action
 * buttons on it: one adds an incident with controls, the other adds a consequence event. The
 * stroke and buttons are built in InitializeShape and CreateAdornments; later LayoutText,
 * LayoutAdornments, UpdateAdornmentVisibility and CreateShape read them. The IncidentLayoutTool
 * given to the constructor supplies edge counts and data-node widths for placement, and performs
 * the add actions. CreateShape exports the laid-out stroke points as an SVG link.
 */
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Diagram.Svg;
using Northwoods.Go;
using System.Drawing;
using Data = Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    // Link from a node at the top of the Incident
    internal class BowTieEdgeNode : DiagramItem, ISvgShapeFactory
    {
        protected GoStroke Stroke;

        /// <summary>
        /// Layout tool from the constructor, used for edge counts, node widths and the add actions
        /// the buttons trigger.
        /// </summary>
        private readonly IncidentLayoutTool events;

        protected ActionHandle IncidentButton;

        protected ActionHandle BbmEventButton;
        /// <summary>
        /// Builds a new ColorsAndPattern on every read rather than sharing one instance.
        /// </summary>
        protected override Data.ColorsAndPattern DefaultColors
        { get { return new Data.ColorsAndPattern(Color.Blue, (System.Drawing.Drawing2D.HatchStyle)(-1), Color.White); } }




        internal override bool ShadowSuppressed
        {
            get
            {
                return base.ShadowSuppressed;
            }
            set
            {
                // Writes to the base only on a real change, so repeated sets with the same value
                // never reach the base setter.
                if (value != base.ShadowSuppressed)
                    base.ShadowSuppressed = value;
            }
        }



        public BowTieEdgeNode(Data.Entity pData, Data.IBowTieList pBowTie, IncidentLayoutTool pEvents)
            : base(pData, pBowTie, pEvents)
        {
            this.events = pEvents;
        }

        internal override LayerKey DefaultLayer
        {
            get { return LayerNames.IncidentLinks; }
        }

        internal override float EventWidth
        {
            get { return this.Width; }
        }

        protected override void CreateAdornments()
        {
            base.CreateAdornments();
            // Drops a leading placeholder the base may have added, so the two buttons are the only
            // adornments this node adds.
            if (this.adornments.Count > 0 && this.adornments[0] is LeadingPlaceholder)
                this.adornments.RemoveAt(0);

            // Both buttons are created even without an Entity, because the layout and visibility
            // code use them unconditionally; they are attached only when an Entity exists.
            IncidentButton = new ActionHandle(DiagramView, Entity, () => IncidentControlButton_Click(), typeof(Data.Incidents.IncidentControl));
            BbmEventButton = new ActionHandle(DiagramView, Entity, () => EventsButton_Click(), typeof(Data.Incidents.BbmEvent));
            if (Entity != null)
            {
                this.adornments.Add(IncidentButton);
                this.adornments.Add(BbmEventButton);
            }
        }

        private void IncidentControlButton_Click()
        {
            // Relies on Entity being a BbmEdge, since the direct cast throws for any other type.
            events.AddIncidentWithControls((Data.Incidents.BbmEdge)Entity);
        }
        private void EventsButton_Click()
        {
            if (Entity is Data.Incidents.BbmEdge bbmEdge)
                events.AddConsequenceEventWithoutControls(bbmEdge);
            else if (Entity is Data.Incidents.RcaEdge rcaEdge)
                events.AddConsequenceEventWithoutControls(rcaEdge, null);
        }

        protected override void UpdateAdornmentVisibility()
        {
            base.UpdateAdornmentVisibility();
            if (Entity as Data.Incidents.BbmEdge == null)
                return;
            if (IncidentDiagramEvents.Instance.Diagram == null)
                return;
            if (events == null)
                return;

            // The ternary binds looser than the && chain, so the whole chain is its condition:
            // buttons show only for an editable, wider-than-40 BbmEdge in a barrier-based diagram
            // with more than one BbmEdge and no incident controls yet.
            var newVisible = (Entity != null && !Entity.IsReadOnly && 
                CollapseHandleVisible && this.Width > 40 &&
                IncidentDiagramEvents.Instance.Diagram.IsBarrierBasedMethodology && events.CountOfBbmEdges > 1 &&
                Entity is Data.Incidents.BbmEdge bbmEdge ? bbmEdge.IncidentControls.Count == 0 : false);
            IncidentButton.Visible = newVisible;
            BbmEventButton.Visible = IncidentButton.Visible;
        }

        protected PointF CenterPoint
        {
            get
            {
                int numberOfCompoundIncidents = 0;
                if (this.Entity is Data.Incidents.BbmEdge bbmEdge)
                    numberOfCompoundIncidents = bbmEdge.IncidentControls.Count;
                // With fewer than two edges the incident controls are ignored and the buttons sit
                // at the bounds centre.
                if (events.CountOfBbmEdges < 2)
                    numberOfCompoundIncidents = 0;

                if (numberOfCompoundIncidents == 0)
                {
                    float attachmentX = Bounds.Location.X + (Bounds.Width / 2);
                    float attachmentY = Bounds.Location.Y + Bounds.Height / 2;
                    return new PointF(attachmentX, attachmentY);
                }

                // Example: X=100, Width=600, two controls, data node width 100 gives
                // ICDataWidth=500 and incidentX = 100+500+50 minus button width, centring the
                // buttons in the space left after the controls.
                float ICDataWidth = (numberOfCompoundIncidents * (150 + events.IncidentWidthOfDataNode));
                float incidentX = Bounds.Location.X + ICDataWidth + (Bounds.Width - ICDataWidth)/2 - IncidentButton.Width;
                float incidentY = Bounds.Location.Y + Bounds.Height / 2;

                return new PointF(incidentX, incidentY);
            }
        }
        protected override void LayoutAdornments()
        {
            base.LayoutAdornments();

            float attachmentX = CenterPoint.X;
            float attachmentY = CenterPoint.Y;

            // The buttons are offset 8 units left and right of the attachment point and vertically
            // centred on it.
            IncidentButton.Location = new PointF(attachmentX - 8, attachmentY - IncidentButton.Height / 2);
            BbmEventButton.Location = new PointF(attachmentX + 8, attachmentY - IncidentButton.Height / 2);
        }

        protected override void InitializeShape()
        {
            base.InitializeShape();

            // Link
            this.Size = new SizeF(150, 50);

            this.ShapeGroup.Clear();
            this.ExtraInfoGroup.Clear();

            // Stroke goes in at index 0 so it is drawn beneath any other shape-group items.
            this.Stroke = new CircleArrowLink();
            this.Stroke.Pen = new Pen(Color.DarkBlue, (float)PenThicknessPixels);
            this.ShapeGroup.Insert(0, this.Stroke);
        }

        private int PenThicknessPixels
        {
            get
            {
                // Without an Entity there is no case file to read, so the global default thickness
                // is used.
                if (Entity == null)
                    return Data.DiagramDisplayOptions.DiagramLineThicknessDefault;
                return Entity.OwningBowTieCaseFile.DisplayOptions.DiagramLineThickness;
            }
        }

        protected override void LayoutText()
        {


            Stroke.Pen = new Pen(Color.DarkBlue, (float)PenThicknessPixels);

            float delta = 0.0f;
            float height = 50.0f; // we want to have the thinner line in the middle, away ffrom the node, not crossing

            this.Stroke.ClearPoints();
            float minimumX = this.Left - delta;
            // Example: Left=100, Right=250, RightInset=20 runs the line from 100 to 230; a larger
            // inset clamps it to a single point.
            float maximumX = this.Right + delta - RightInset;
            if (maximumX < minimumX)
                maximumX = minimumX;

            // Both points share one y value, 25 below Position, so the stroke is always
            // horizontal.
            this.Stroke.AddPoint(minimumX, this.Position.Y + height / 2);
            this.Stroke.AddPoint(maximumX, this.Position.Y + height / 2);

        }

        public ISvgShape CreateShape(Data.BowTieCaseFile bowTie)
        {
            SvgIncidentLink svg = new SvgIncidentLink();
            svg.Location = new PointF(0, 0);
            // Copies the current stroke points, so the export reflects the last LayoutText.
            svg.Points = this.Stroke.CopyPointsArray();
            svg.Color = Color.DarkBlue;
            if (this.Entity != null)
                svg.Id = this.Entity.Guid.ToString();
            svg.StrokeWidth = this.Stroke.PenWidth;

            return svg;
        }
    }
}
