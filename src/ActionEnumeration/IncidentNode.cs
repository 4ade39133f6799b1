/*
 * Draws one incident event as a diagram node and turns it into an SVG shape. The node has a framed
 * body plus a hidden half-width rectangle placed in the shape group. ApplyColors shows that
 * rectangle for two kinds of event, and DefaultColors picks the body colors from the event's type
 * and appearance. Six action handles are built in CreateAdornments, placed in LayoutAdornments and
 * shown or hidden in UpdateAdornmentVisibility. Those two later methods read the handle fields
 * with no null checks, so CreateAdornments must have run first. Each handle's click passes the
 * event to the IncidentLayoutTool given to the constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Northwoods.Go;

using Tordaza.BowTieXP.Diagram;
using Tordaza.BowTieXP.Diagram.Svg;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using System.Linq;

namespace ActionEnumeration
{
    //--------------------------------------------------------------------

    /// <summary>
    /// Diagram node for incident events (Bbm-, Rca- or Timeline events).
    /// </summary>
    /// <remarks>
    /// It has several action handles around its corners and edges, which
    /// are only shown when the incident can be edited.
    /// </remarks>
    internal class IncidentNode : DiagramItem, ISvgShapeFactory
    {
        /// <summary>
        /// Plain fill without a hatch pattern.
        /// </summary>
        private const HatchStyle NoHatch = (HatchStyle)(-1);

        /// <summary>
        /// Hatch pattern used for hazards.
        /// </summary>
        private const HatchStyle HazardHatch = (HatchStyle)(-100);

        /// <summary>
        /// A colored part of the node that occupies the right half of the body.
        /// </summary>
        protected HatchedRectangle IncidentShape;

        /// <summary>
        /// The same object as the view handed to the base constructor, kept with its
        /// IncidentLayoutTool type so the handle callbacks and visibility checks can call its
        /// incident methods.
        /// </summary>
        private readonly IncidentLayoutTool _ourIncidentForm;

        protected ActionHandle AddButton;
        protected ActionHandle RemoveButton;
        protected ActionHandle DeleteButton;
        protected ActionHandle ReorderButton;
        protected ActionHandle AddControlButton;
        protected ActionHandle RemoveControlButton;

        /// <summary>
        /// Create and initialize a node for an incident event.
        /// </summary>
        /// <param name="toDecorate">The event shown by this node.</param>
        /// <param name="ourTopParentList">The list that contains the event</param>
        /// <param name="ourGoFullDoc">The tool (view) that lays out the incident diagram</param>
        public IncidentNode(GraphableEntity toDecorate, IBowTieList ourTopParentList, IncidentLayoutTool ourGoFullDoc) : base(toDecorate, ourTopParentList, ourGoFullDoc)
        {
            // The half-shape starts hidden, fixed in size and not selectable; ApplyColors is the
            // only place here that makes it visible, and LayoutText alone sets its size and
            // position.
            IncidentShape = new HatchedRectangle();
            IncidentShape.IsRounded = false;
            IncidentShape.Resizable = false;
            IncidentShape.Selectable = false;
            IncidentShape.Shadowed = false;
            IncidentShape.Visible = false;
            // Inserted at index 1 rather than appended, so it keeps a fixed place next to the
            // group's first child whatever is added to the group later.
            ShapeGroup.Insert(1, IncidentShape);

            _ourIncidentForm = ourGoFullDoc;
        }



        /// <summary>
        /// True when the event is a BbmEvent that appears as a top event.
        /// </summary>
        bool isBowTieModelTopEvent
        {
            get
            {
                // The type test comes first and short-circuits, so the cast runs only on a real
                // BbmEvent.
                return (this.Entity is BbmEvent) &&
                       ((BbmEvent)this.Entity).Appearance == BbmEvent.Appearances.TopEvent;
            }
        }



        /// <summary>
        /// The bottom margin of the node.
        /// </summary>
        protected override int BottomMargin
        {
            get { return 0; }
        }



        /// <summary>
        /// The margin of the node.
        /// </summary>
        protected override int Margin
        {
            get { return 8; }
        }



        /// <summary>
        /// The width of the event shape, taken from the display options of the case file.
        /// </summary>
        internal override float EventWidth
        {
            get
            {
                // A node without an entity falls back to the default width; otherwise the width
                // comes from the display options of the case file that owns the event.
                if (Entity == null) return DiagramDisplayOptions.IncidentShapeWidthDefault;
                return Entity.OwningBowTieCaseFile.DisplayOptions.IncidentShapeWidth;
            }
        }



        /// <summary>
        /// Overrides our base method to set the corner sizes and to size the colored half.
        /// </summary>
        protected override void LayoutText()
        {
            // The base layout runs first so that Size, Position and LeftInset are final before the
            // corners and the half-shape are derived from them.
            base.LayoutText();

            if (isBowTieModelTopEvent)
            {
                this.BodyFrame.CornerSize = new SizeF(24f, 24f);
                this.IncidentShape.CornerSize = new SizeF(24f, 24f);
                this.TextFrame.CornerSize = new SizeF(1f, 1f);
            }
            else
            {
                this.BodyFrame.CornerSize = new SizeF(8f, 8f);
                this.IncidentShape.CornerSize = new SizeF(8f, 8f);
                this.TextFrame.CornerSize = new SizeF(1f, 1f);
            }

            // Example: width 200 and LeftInset 10 give space 180, so the half-shape is 90 wide and
            // starts at Position.X + 100, filling the right half of the area inside the insets up
            // to Position.X + 190, over the node's full height.
            float space = this.Size.Width - (2 * LeftInset);
            this.IncidentShape.Size = new SizeF(space / 2, this.Size.Height);
            this.IncidentShape.Position = new PointF(this.Position.X + ((space / 2) + LeftInset),
                                                 this.Position.Y);
        }



        /// <summary>
        /// Creates the action handles of the node and assigns their command handling.
        /// </summary>
        protected override void CreateAdornments()
        {
            base.CreateAdornments();

            // Each handle gets the callback it runs when clicked: AddButton runs reattachBefore,
            // RemoveButton reattachAfter, DeleteButton hideBelow, ReorderButton expandChildLevel,
            // AddControlButton expandLevel and RemoveControlButton expandSiblingLevel.
            AddButton = new ActionHandle(DiagramView, Entity, reattachBefore, null);

            RemoveButton = new ActionHandle(DiagramView, Entity, reattachAfter, null);

            DeleteButton = new ActionHandle(DiagramView, Entity, hideBelow, null);

            ReorderButton = new ActionHandle(DiagramView, Entity, expandChildLevel, null);

            AddControlButton = new ActionHandle(DiagramView, Entity, expandLevel, null);

            RemoveControlButton = new ActionHandle(DiagramView, Entity, expandSiblingLevel, null);

            // Only the four event-kind handles get an entity end set, and of these only
            // ReorderButton and DeleteButton are pinned.
            AddButton.FromEntity = Entity;
            RemoveButton.ToEntity = Entity;
            ReorderButton.FromEntity = Entity;
            ReorderButton.IsPinned = true;
            DeleteButton.ToEntity = Entity;
            DeleteButton.IsPinned = true;

            AddButton.HandleKind = ActionHandle.HandleKinds.Event;
            RemoveButton.HandleKind = ActionHandle.HandleKinds.Event;
            DeleteButton.HandleKind = ActionHandle.HandleKinds.Event;
            ReorderButton.HandleKind = ActionHandle.HandleKinds.Event;
            AddControlButton.HandleKind = ActionHandle.HandleKinds.Control;
            RemoveControlButton.HandleKind = ActionHandle.HandleKinds.Control;

            // Adding the handles to adornments is what lets UpdateAdornmentVisibility get past its
            // empty-list check.
            adornments.Add(AddButton);
            adornments.Add(RemoveButton);
            adornments.Add(DeleteButton);
            adornments.Add(ReorderButton);
            adornments.Add(AddControlButton);
            adornments.Add(RemoveControlButton);
        }



        /// <summary>
        /// Makes the action handles visible only when the incident can be edited.
        /// </summary>
        protected override void UpdateAdornmentVisibility()
        {
            // Handles may appear only for an editable entity that is an incident event attached to
            // an incident; a read-only or unattached event hides all six.
            bool isRca = Entity != null && !Entity.IsReadOnly && IncidentEvent != null &&
                IncidentEvent.Incident != null;

            // With no adornments the method returns before the base visibility update as well, so
            // nothing is changed.
            if (adornments == null || adornments.Count == 0)
                return;

            base.UpdateAdornmentVisibility();

            // Short-circuiting on isRca keeps IncidentEvent.Incident from being read when it is
            // null.
            bool isTopSet = isRca && IncidentEvent.Incident.MethodologyType == IncidentDiagram.MethodologyTypes.TopSetRca;

            // The add and remove handles stay visible while the probe point is near either handle
            // of their left or right pair, so a pair does not disappear while the pointer moves
            // between its two handles.
            AddButton.Visible           = isRca && CollapseHandleVisible &&             IsNearProbePoint(new EntityShape[] { AddButton, AddControlButton });
            RemoveButton.Visible        = isRca && CollapseHandleVisible &&             IsNearProbePoint(new EntityShape[] { RemoveButton, RemoveControlButton });
            // DeleteButton and ReorderButton are offered only for TopSetRca incidents.
            DeleteButton.Visible        = isRca && isTopSet && CollapseHandleVisible && IsNearProbePoint(DeleteButton);
            ReorderButton.Visible       = isRca && isTopSet && CollapseHandleVisible && IsNearProbePoint(ReorderButton);
            // A control handle needs the probe point near its pair's event handle and the layout
            // tool's approval for its kind of level expansion.
            AddControlButton.Visible    = isRca && CollapseHandleVisible &&             IsNearProbePoint(AddButton) && _canExpandParentLevel();
            RemoveControlButton.Visible = isRca && CollapseHandleVisible &&             IsNearProbePoint(RemoveButton) && _canExpandSiblingLevel();
        }



        private bool _canExpandParentLevel()
        {
            // The hard cast would throw for an entity that is not a BaseIncidentEvent; the
            // visibility code calls this only after isRca has confirmed IncidentEvent is not null.
            return _ourIncidentForm.CanExpandWholeLevelParent((BaseIncidentEvent)Entity);
        }



        private bool _canExpandSiblingLevel()
        {
            return _ourIncidentForm.CanExpandWholeLevelSibling((BaseIncidentEvent)Entity);
        }



        /// <summary>
        /// Positions the action handles around the node.
        /// </summary>
        protected override void LayoutAdornments()
        {
            base.LayoutAdornments();

            // Subtracting Width and adding Width / 2 centres the handle on the left inset line.
            // Example: LeftInset 10 and a 12-wide handle put it at Location.X + 4, with its centre
            // 25 below the top.
            AddButton.Location = new PointF(
                Location.X + LeftInset - AddButton.Width + (AddButton.Width / 2),
                Location.Y + 25 - (AddButton.Height / 2));     //top left

            // Mirrors the left handle: it is centred on Location.X + Width - LeftInset -
            // RightInset, at the same height of 25.
            RemoveButton.Location = new PointF(
                Location.X - LeftInset - RightInset + this.Width - (RemoveButton.Width / 2),
                Location.Y +  25 - (RemoveButton.Height / 2));    //top right

            // Sits 15 below AddButton and is placed using AddButton's own width and height, so it
            // lines up only while both handles are the same size.
            AddControlButton.Location = new PointF(
                Location.X + LeftInset - AddButton.Width + (AddButton.Width / 2),
                Location.Y + 40 - (AddButton.Height / 2));    //lower left

            RemoveControlButton.Location = new PointF(
                Location.X - LeftInset - RightInset + this.Width - (RemoveButton.Width / 2),
                Location.Y + 40 - (RemoveButton.Height / 2));    //lower right

            // Centred on the bottom edge, shifted left by half the right inset. Example: Width
            // 200, RightInset 10 and a 12-wide handle give x = Location.X + 100 - 5 - 6 =
            // Location.X + 89.
            DeleteButton.Location = new PointF(    //bottom center
                Location.X + (this.Width / 2) - (RightInset / 2) - (DeleteButton.Width / 2),
                Location.Y - (DeleteButton.Height / 2) + this.Height);

            // Uses the same horizontal centring as DeleteButton, but on the top edge.
            ReorderButton.Location = new PointF(    //top center
                Location.X + (this.Width / 2) - (RightInset / 2) - (ReorderButton.Width / 2),
                Location.Y - (ReorderButton.Height / 2));
        }


        /// <summary>
        /// Click action of AddButton; like the other callbacks below, it hard-casts the entity and
        /// leaves the work to the layout tool.
        /// </summary>
        private void reattachBefore()
        {
            _ourIncidentForm.BeforeChainRcaCeiveReceived((BaseIncidentEvent)Entity);
        }



        /// <summary>
        /// Click action of RemoveButton.
        /// </summary>
        private void reattachAfter()
        {
            _ourIncidentForm.AfterChainRcaCeiveReceived((BaseIncidentEvent)Entity);
        }



        /// <summary>
        /// Click action of AddControlButton, shown only when CanExpandWholeLevelParent allows it.
        /// </summary>
        private void expandLevel()
        {
            _ourIncidentForm.ExpandWholeLevelParent((BaseIncidentEvent)Entity);
        }



        /// <summary>
        /// Click action of RemoveControlButton; it opens the layout tool's context menu for the
        /// event instead of expanding a level directly.
        /// </summary>
        private void expandSiblingLevel()
        {
            _ourIncidentForm.ShowContextMenu((BaseIncidentEvent)Entity);
        }



        /// <summary>
        /// Click action of DeleteButton.
        /// </summary>
        private void hideBelow()
        {
            _ourIncidentForm.HideBelow((BaseIncidentEvent)Entity);
        }



        /// <summary>
        /// Click action of ReorderButton.
        /// </summary>
        private void expandChildLevel()
        {
            _ourIncidentForm.ExpandWholeLevelChildren((BaseIncidentEvent)Entity);
        }



        /// <summary>
        /// Useful to have a null-safe little "cast" property like this.
        /// </summary>
        private BaseIncidentEvent IncidentEvent
        {
            get
            {
                // An as-cast, so any entity that is not a BaseIncidentEvent, or a null entity,
                // yields null instead of throwing.
                return Entity as BaseIncidentEvent;
            }
        }



        /// <summary>
        /// Sets up the colored half for event hazards and event objects.
        /// </summary>
        protected override void ApplyColors()
        {
            // Hidden again on every call, so an event whose appearance has changed does not keep
            // an earlier half-shape.
            IncidentShape.Visible = false;

            if (IncidentEvent is BbmEvent)
            {
                BbmEvent event1 = (BbmEvent)IncidentEvent;

                // An event-hazard gets the yellow fill with black hazard hatch on its right half;
                // the body itself stays red through DefaultColors.
                if (event1.Appearance == BbmEvent.Appearances.EventHazard)
                {
                    IncidentShape.FillColor = Color.Yellow;
                    IncidentShape.HatchColor = Color.Black;
                    IncidentShape.Pen = new Pen(FixColor(Color.Black));
                    IncidentShape.Hatch = HazardHatch;
                    IncidentShape.Visible = true;
                }
                else if (event1.Appearance == BbmEvent.Appearances.EventObject)
                {
                    IncidentShape.FillColor = Color.Green;
                    IncidentShape.HatchColor = Color.White;
                    IncidentShape.Pen = new Pen(FixColor(Color.Black));
                    IncidentShape.Hatch = NoHatch;
                    IncidentShape.Visible = true;
                }
            }

            // The base colouring runs last, after the half-shape's colors and visibility have been
            // set.
            base.ApplyColors();
        }



        /// <summary>
        /// Returns the default color and pattern for the kind of event shown.
        /// </summary>
        protected override ColorsAndPattern DefaultColors
        {
            get
            {
                if (IncidentEvent is BbmEvent)
                {
                    BbmEvent b = (BbmEvent)IncidentEvent;

                    switch (b.Appearance)
                    {
                        case BbmEvent.Appearances.BscatEvent:
                            // A BscatEvent with no incident, or with a methodology other than
                            // Bscat or Bfa, breaks out of the switch and ends up pink.
                            if (IncidentEvent.Incident == null)
                                break;
                            else
                            {
                                if (IncidentEvent.Incident.MethodologyType == IncidentDiagram.MethodologyTypes.Bscat)
                                    return new ColorsAndPattern(Color.Red,
                                        NoHatch, Color.White);
                                if (IncidentEvent.Incident.MethodologyType == IncidentDiagram.MethodologyTypes.Bfa)
                                    return new ColorsAndPattern(Color.Blue,
                                        NoHatch, Color.White);
                            }
                            break;

                        case BbmEvent.Appearances.Threat:
                            return new ColorsAndPattern(Color.Blue, NoHatch, Color.White);
                        case BbmEvent.Appearances.Consequence:
                            return new ColorsAndPattern(Color.Red, NoHatch, Color.White);

                        case BbmEvent.Appearances.TopEvent:
                            return new ColorsAndPattern(Color.Red, NoHatch, Color.Orange);

                        case BbmEvent.Appearances.Potential:
                            return new ColorsAndPattern(Color.FromArgb(200, 255, 200),
                                NoHatch, Color.White);

                        case BbmEvent.Appearances.Hazard:
                            return new ColorsAndPattern(Color.Yellow, HazardHatch, Color.Black);
                        case BbmEvent.Appearances.Object:
                            return new ColorsAndPattern(Color.Green, NoHatch, Color.White);

                        case BbmEvent.Appearances.Event:
                            return new ColorsAndPattern(Color.Red, NoHatch, Color.White);

                        // Both combined appearances use the plain red event body; their hazard or
                        // object color comes from the half-shape set up in ApplyColors.
                        case BbmEvent.Appearances.EventHazard:
                            return new ColorsAndPattern(Color.Red, NoHatch, Color.White);

                        case BbmEvent.Appearances.EventObject:
                            return new ColorsAndPattern(Color.Red, NoHatch, Color.White);
                    }

                    // Fallback for any BbmEvent appearance the switch does not return for.
                    return new ColorsAndPattern(Color.Pink, NoHatch, Color.White);
                }
                else if (IncidentEvent is RcaEvent)
                {
                    return new ColorsAndPattern(Color.DarkBlue, NoHatch, Color.LightBlue);
                }
                else if (Entity is TimelineEvent)
                {
                    return new ColorsAndPattern(Color.Maroon, NoHatch, Color.White);
                }
                else
                {
                    // Pink is also what a null entity gets, since every type test above fails on
                    // null.
                    return new ColorsAndPattern(Color.Pink, NoHatch, Color.White);
                }
            }
        }



        /// *** GoSVG ***********************************
        ///
        /// <summary>
        /// This converts the node into an SVG shape.
        /// </summary>
        public ISvgShape CreateShape(BowTieCaseFile item)
        {
            // The SVG shape is filled from the node's current drawn state, so the result shows the
            // last layout and coloring.
            SvgIncidentShape iShape = new SvgIncidentShape(item);

            iShape.Location = this.Location;
            iShape.Size = this.Size;
            iShape.Text = Caption;
            // The body's fill and hatch colors become the SVG shape's color and gradient color.
            iShape.Color = BodyFrame.FillColor;
            iShape.GradientColor = BodyFrame.HatchColor;
            iShape.Font = (BowTieFont)TextFont;
            iShape.TextColor = this.TextColor;
            // The label is as wide as the whole node and as tall as the laid-out text block.
            iShape.TextLabelSize = new SizeF(this.Size.Width, this.TextBlock.Size.Height);


            // Only BbmEvents get an Id and an appearance; Rca and Timeline events keep whatever
            // SvgIncidentShape sets by default.
            BbmEvent RootEvent = this.Entity as BbmEvent;
            if (RootEvent != null)
            {
                iShape.Id = RootEvent.Guid.ToString();

                switch (RootEvent.Appearance)
                {
                    // BscatEvent and Event both map to TripodEvent, and Hazard maps to Agent; an
                    // appearance with no case here leaves the default.
                    case BbmEvent.Appearances.BscatEvent:
                        iShape.Appearance = SvgIncidentShape.AppearanceEnum.TripodEvent;
                        break;
                    case BbmEvent.Appearances.Consequence:
                        iShape.Appearance = SvgIncidentShape.AppearanceEnum.Consequence;
                        break;
                    case BbmEvent.Appearances.Event:
                        iShape.Appearance = SvgIncidentShape.AppearanceEnum.TripodEvent;
                        break;
                    case BbmEvent.Appearances.EventHazard:
                        iShape.Appearance = SvgIncidentShape.AppearanceEnum.TripodEventAgent;
                        break;
                    case BbmEvent.Appearances.EventObject:
                        iShape.Appearance = SvgIncidentShape.AppearanceEnum.TripodEventObject;
                        break;
                    case BbmEvent.Appearances.Hazard:
                        iShape.Appearance = SvgIncidentShape.AppearanceEnum.Agent;
                        break;
                    case BbmEvent.Appearances.Object:
                        iShape.Appearance = SvgIncidentShape.AppearanceEnum.Object;
                        break;
                    case BbmEvent.Appearances.Potential:
                        iShape.Appearance = SvgIncidentShape.AppearanceEnum.Potential;
                        break;
                    case BbmEvent.Appearances.Threat:
                        iShape.Appearance = SvgIncidentShape.AppearanceEnum.Threat;
                        break;
                    case BbmEvent.Appearances.TopEvent:
                        iShape.Appearance = SvgIncidentShape.AppearanceEnum.TopEvent;
                        break;
                }
            }

            // The extra info rows are copied after every other property has been set.
            DiagramItem.CopyExtraInfoRows(item, this, iShape);

            return iShape;
        }
    }  // IncidentNode
}  //namespace
