/*
 * Draws one grouped barrier on a Northwoods Go bow-tie diagram. A single shape stands for a list
 * of entities and has a caption taken from Content, a black flag box with three grey stripes over
 * a horizontal connector line, an optional count of the grouped entities, and rows of aggregated
 * extra information under the caption. The constructor stores the entities and context, then runs
 * RebuildExtraInfo and RefreshAll while Initializing is set. The DiagramItem base calls the
 * overridden hooks (ApplyCauseText, LayoutText, LayoutPorts, ApplyColors, CreateAdornments,
 * LayoutAdornments) to build, size and paint the parts. Display settings are read from the first
 * entity's case file, so many members fall back to defaults or return early when Entities is
 * empty. ApplyCauseText rebuilds the extra-info rows by grouping controls that share a value into
 * one row with a duplicate count, and can add an audit QnnBar row and an org-unit performance
 * profile bar after them.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using Northwoods.Go;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;


namespace ActionEnumeration
{
    /// <summary>
    /// Used to display a BowTieBarrier to an end-user.
    /// Part of the "visual barrier grouping" feature.
    /// </summary>
    internal sealed class BarrierGroupShape : DiagramItem
    {
        /// <summary>
        /// Black box centred at the top of the shape. Its height of flagBoxHeight sets where the
        /// text frame starts, and half of it (25) is the height at which the connector line and the
        /// side ports sit.
        /// </summary>
        protected HatchedRectangle flagBox;
        /// <summary>
        /// The three stripes sit to the right of the flag box. Each is a third of flagBoxWidth wide
        /// and overlaps its left neighbour by 2 units. LayoutText places them and ApplyColors gives
        /// them fixed dark, mid and light grey tones.
        /// </summary>
        protected HatchedRectangle DarkGreyStripe;
        protected HatchedRectangle MidGreyStripe;
        protected HatchedRectangle LightGreyStripe;

        /// <summary>
        /// Horizontal line across the full width of the shape at the flag box's mid height.
        /// InitializeShape inserts it at index 0 of ShapeGroup.
        /// </summary>
        protected GoStroke ConnectorStroke;
        /// <summary>
        /// Shows Entities.Count when VisualBarrierGroupingShowControlCount is on and an empty
        /// string otherwise. It is placed at the bottom right of the light stripe.
        /// </summary>
        protected AlignedTextBlock ControlCountText;
        /// <summary>
        /// Also returned as MinTextHeight. The text frame always starts this far below the top of
        /// the shape.
        /// </summary>
        private const int flagBoxHeight = 50;

        /// <summary>
        /// Also passed to the base constructor cast to ICollapsibleDiagramView, so an
        /// ActionCollector that does not implement that interface makes the constructor throw
        /// InvalidCastException.
        /// </summary>
        private readonly ActionCollector caseViewContext;
        /// <summary>
        /// Audit question/answer bar. It stays null unless CreateQnnBar finds profile data, and
        /// OnLayerChanged moves it to the shape's new layer.
        /// </summary>
        private QnnBar profileBar;

        /// <summary>
        /// The four adornments are created in CreateAdornments, placed in LayoutAdornments and
        /// shown or hidden in UpdateAdornmentVisibility.
        /// </summary>
        protected ActionHandle ControlLabel;
        protected MultiEditStackHandle EntityMarker;
        protected ToggleButtonShape DetailMarker;
        protected ActionAdornment SelectionMarker;

        /// <summary>
        /// The width of the flag box at the top of the shape
        /// </summary>
        private const float flagBoxWidth = 20;

        /// <summary>
        /// Coloured strip to the left of the text frame. LayoutText makes it visible and 15 units
        /// wide only when the extra-info colour goes to the flag box and grouping colourization is
        /// on.
        /// </summary>
        protected HatchedRectangle ExtraInfoFlag = null;

        /// <summary>
        /// The object that this view object represents.
        /// Either text or an Entity
        /// </summary>
        internal object Content = null;

        /// <summary>
        /// List of BowTieControls being displayed as by this ViewObject
        /// </summary>
        internal List<Entity> Entities = new List<Entity>();

        /// <summary>
        /// The base receives no single entity, because the shape represents the whole list.
        /// SetEntities runs before RefreshAll because RefreshAll reads display options from
        /// Entities[0]. Initializing stays true until both RebuildExtraInfo and RefreshAll have
        /// run.
        /// </summary>
        public BarrierGroupShape(object content, IList<Entity> entities, IBowTieList owner, ActionCollector caseViewContext)
            : base((Entity)null, owner, (ICollapsibleDiagramView)caseViewContext)
        {
            this.caseViewContext = caseViewContext;
            this.Initializing = true;
            this.Content = content;
            //Set List
            SetEntities(entities);

            this.RebuildExtraInfo();
            this.RefreshAll();
            this.Initializing = false;
        }

        /// <summary>
        /// Pen width for the connector line. It comes from the first entity's case file, or
        /// DiagramLineThicknessDefault when the group is empty.
        /// </summary>
        private int BarrierLineThickness
        {
            get
            {
                if (Entities.Count == 0) return 
                        DiagramDisplayOptions.DiagramLineThicknessDefault;

                DiagramDisplayOptions displayOptions = Entities[0].OwningBowTieCaseFile.DisplayOptions;
                return displayOptions.DiagramLineThickness;
            }
        }

        /// <summary>
        /// Barrier width configured in the first entity's case file, or BarrierWidthDefault for an
        /// empty group.
        /// </summary>
        internal override float EventWidth
        {
            get
            {
                if (Entities.Count == 0) return DiagramDisplayOptions.BarrierWidthDefault;

                DiagramDisplayOptions displayOptions = Entities[0].OwningBowTieCaseFile.DisplayOptions;
                return displayOptions.BarrierWidth;
            }
        }

        /// <summary>
        /// Copies the DropShadowed state to the text frame, the flag box, each stripe, the colour
        /// flag and each extra-info row, so every part has the same shadow setting as the base
        /// shape.
        /// </summary>
        protected override void ApplyShadow()
        {
            base.ApplyShadow();
            this.TextFrame.Shadowed = DropShadowed;
            flagBox.Shadowed = DropShadowed;
            DarkGreyStripe.Shadowed = DropShadowed;
            MidGreyStripe.Shadowed = DropShadowed;
            LightGreyStripe.Shadowed = DropShadowed;
            ExtraInfoFlag.Shadowed = DropShadowed;
            foreach (ExtraInfoItem2 extraInfo in this.ExtraInfoItems)
            {
                extraInfo.Shadowed = DropShadowed;
            }
        }

        /// <summary>
        /// Null when the shape is not in a view or the view's filter is not a FilterStack. Callers
        /// check for null before asking it for a specific filter type.
        /// </summary>
        protected FilterStack ActiveFilters
        {
            get
            {
                if (this.DiagramView == null) return null;
                return this.DiagramView.Filter as FilterStack;
            }
        }

        /// <summary>
        /// Removes the base BodyFrame, so the shape has no outer body. The caption frame, flag box
        /// and stripes make up its outline instead.
        /// </summary>
        protected override void InitializeShape()
        {
            base.InitializeShape();
            this.ShapeGroup.Remove(this.BodyFrame);
            //Setup the connecting line
            ConnectorStroke = new CircleArrowLink();
            // This black pen is only a starting value. LayoutText replaces it with the link colour
            // on every layout.
            ConnectorStroke.Pen = new Pen(Color.Black, this.BarrierLineThickness);
            this.ShapeGroup.Insert(0, ConnectorStroke);

            this.flagBox = CreateNewBGElement();
            this.DarkGreyStripe = CreateNewBGElement();
            this.MidGreyStripe = CreateNewBGElement();
            this.LightGreyStripe = CreateNewBGElement();

            // Each Insert at index 1 pushes the previous element back. The final order is
            // connector, light, mid and dark stripe, then flag box. Go draws earlier group
            // children first, so the flag box covers the 2-unit overlap of the dark stripe, and so
            // on down the row.
            this.ShapeGroup.Insert(1, this.flagBox);
            this.ShapeGroup.Insert(1, this.DarkGreyStripe);
            this.ShapeGroup.Insert(1, this.MidGreyStripe);
            this.ShapeGroup.Insert(1, this.LightGreyStripe);

            // Visibility, position and size of this strip are set in LayoutText, and its colours
            // in ApplyColors.
            this.ExtraInfoFlag = new HatchedRectangle();
            this.ExtraInfoFlag.Resizable = false;
            this.ExtraInfoFlag.CornerSize = new SizeF(1, 1);
            this.ExtraInfoFlag.Selectable = false;
            this.ExtraInfoFlag.Shadowed = false;
            ShapeGroup.Add(ExtraInfoFlag);

            ControlCountText = new AlignedTextBlock();
            // Font size 6 keeps the count small enough for the 16 by 16 box LayoutText gives it.
            ControlCountText.FontSize = 6;

            this.ShapeGroup.Add(this.ControlCountText);
        }


        #region Create BG Objects

        /// <summary>
        /// Background parts cannot be resized or selected on their own. Each is a HatchedRectangle
        /// with 1 by 1 corners.
        /// </summary>
        private HatchedRectangle CreateNewBGElement()
        {
            HatchedRectangle element = new HatchedRectangle();
            element.Resizable = false;
            element.CornerSize = new SizeF(1, 1);
            element.Selectable = false;
            return element;
        }

#endregion

        #region SetupGraphicObjects


        /// <summary>
        /// Fill and outline use the same colour, and the hatch is white. Every colour goes through
        /// FixColor, so the background boxes get the same colour adjustment as the rest of the
        /// shape.
        /// </summary>
        private void ApplyColorsToBGBox(HatchedRectangle bgBox,
            Color color)
        {
            bgBox.FillColor = this.FixColor(color);
            bgBox.HatchColor = this.FixColor(Color.White);
            bgBox.Pen = new Pen(this.FixColor(color));
        }

        #endregion

        protected override void OnLayerChanged(GoLayer oldlayer,
                                               GoLayer newlayer,
                                               GoObject mainObj)
        {
            // The profile bar is moved to the new layer before the base handles the layer change
            // for the rest of the shape.
            if (this.profileBar != null) this.profileBar.SetLayer(newlayer);
            base.OnLayerChanged(oldlayer, newlayer, mainObj);
        }



        /// <summary>
        /// The ActionCollector given to the constructor, returned unchanged.
        /// </summary>
        public ActionCollector Context
        {
            get { return this.caseViewContext; }
        }

        
        /// <summary>
        /// Update the Data according to the contained BowTieElement
        /// </summary>
        public override void RefreshAll()
        {
            // With no Content only the base refresh runs. Otherwise Width is set from BarrierWidth
            // before base.RefreshAll, so the base works with the configured width, and fonts and
            // caption are applied after it.
            if (Content == null)
            {
                base.RefreshAll();
                return;
            }

            // Indexing the first entity means a non-null Content needs at least one grouped
            // entity.
            DiagramDisplayOptions displayOptions = Entities[0].OwningBowTieCaseFile.DisplayOptions;

            this.Width = displayOptions.BarrierWidth;

            base.RefreshAll();

            this.TextFont = displayOptions.DefaultFont.Font.WindowsFont;
            this.ExtraInfoFont = displayOptions.DefaultExtraInfoFont.Font.WindowsFont;

            //Text
            if (Content is string)
            {
                this.TextBlock.Text = (string)Content;

            }
            else if (Content is Entity)
            {
                Entity contentEntity = (Entity)Content;
                this.TextBlock.Text = contentEntity.Text;
                // When the long text format is off and the entity has a code, the code replaces
                // the text. For example, Text "Pressure relief valve" with Code "PRV-1" shows
                // "PRV-1".
                if (displayOptions.VisualBarrierGroupingLongTextFormat == false &&
                    contentEntity is IHasCode)
                {
                    this.TextBlock.Text = ((IHasCode)Content).Code;
                        
                }
            }
            else
            {
                // Content that is neither a string nor an Entity has no defined caption, so
                // refreshing stops with an exception.
                throw new ApplicationException();
            }

            // The count is the number of grouped entities, for example "3" for three controls.
            if (displayOptions.VisualBarrierGroupingShowControlCount)
                this.ControlCountText.Text = this.Entities.Count.ToString();
            else
                this.ControlCountText.Text = "";
        }

        /// <summary>
        /// Clears and refills the existing list rather than replacing it. An existing
        /// SelectionMarker is pointed at the new first entity. An empty input leaves the marker's
        /// entity unchanged.
        /// </summary>
        internal void SetEntities(IList<Entity> value)
        {
            Entities.Clear();
            Entities.AddRange(value);
            if (this.SelectionMarker != null && Entities.Count > 0) this.SelectionMarker.Entity = Entities[0];

        }

        #region Adornments

        /// <summary>
        /// Adds the four adornments to the base list. ControlLabel calls AddControl when used.
        /// EntityMarker and DetailMarker are non-interactive, and SelectionMarker is interactive
        /// and bound to the first entity, or null for an empty group.
        /// </summary>
        protected override void CreateAdornments()
        {
            base.CreateAdornments();

            this.ControlLabel = new ActionHandle(this.DiagramView, this.Entity, AddControl, typeof(BowTieControl));
            this.adornments.Add(this.ControlLabel);

            this.EntityMarker = new MultiEditStackHandle(this.DiagramView, this);
            this.EntityMarker.IsInteractive = false;
            this.adornments.Add(this.EntityMarker);

            this.DetailMarker = new ToggleButtonShape(this);
            this.DetailMarker.IsInteractive = false;
            this.adornments.Add(this.DetailMarker);

            Entity firstEntity = null;
            if (Entities.Count > 0) firstEntity = Entities[0];
            this.SelectionMarker = new ActionAdornment(this.DiagramView, firstEntity);
            this.SelectionMarker.IsInteractive = true;
            this.adornments.Add(this.SelectionMarker);
        }

        /// <summary>
        /// ControlLabel is centred 5 units outside the edge the grouped barriers run towards. For a
        /// left-to-right group at X 100 with Width 120 and a label 10 wide, labelX = 100 + 120 + 5
        /// - 5 = 220. Its centre height is 25 below the top, level with the connector line.
        /// </summary>
        protected override void LayoutAdornments()
        {
            base.LayoutAdornments();

            float labelX;
            if (Entities.Count > 0 && ((GraphableEntity)Entities[0]).LeftToRight)
                labelX = Location.X + this.Width + 5 - ControlLabel.Width / 2;
            else
                labelX = Location.X - 5 - ControlLabel.Width / 2;
            float labelY = Location.Y + 25 - ControlLabel.Height / 2;
            ControlLabel.Location = new PointF(labelX, labelY);

            // EntityMarker is inset 4 units from the text frame's top-left corner. DetailMarker
            // sits 10 units right of the horizontal centre at the top edge. SelectionMarker is
            // inset 2 units from the frame's bottom-right corner.
            EntityMarker.Location = new PointF(TextFrame.Position.X + 4, TextFrame.Position.Y + 4);
            EntityMarker.UpdateVisibility();

            DetailMarker.Location = new PointF(this.Position.X + this.Width / 2 + 10, this.Position.Y);

            SelectionMarker.Location = new PointF(
                TextFrame.Position.X + TextFrame.Width - SelectionMarker.Width - 2,
                TextFrame.Position.Y + TextFrame.Height - SelectionMarker.Height - 2);
        }

        /// <summary>
        /// The group counts as read-only when it is empty or any entity is read-only, which hides
        /// ControlLabel. The detail and selection markers also need the collapse handle to be
        /// visible. Each adornment shows only near the probe point.
        /// </summary>
        protected override void UpdateAdornmentVisibility()
        {
            bool readOnly = Entities == null || Entities.Count == 0 || Entities.Any(e => e.IsReadOnly);
            ControlLabel.Visible = !readOnly && IsNearProbePoint(ControlLabel);
            DetailMarker.Visible = CollapseHandleVisible && IsNearProbePoint(DetailMarker);
            SelectionMarker.Visible = CollapseHandleVisible && IsNearProbePoint(SelectionMarker);
            EntityMarker.UpdateVisibility();
            base.UpdateAdornmentVisibility();
        }

        /// <summary>
        /// Inserts a new control next to the first grouped entity: after it for a left-to-right
        /// barrier, before it otherwise. It then expands the new control's parents, selects it, and
        /// starts in-place editing when the config asks for it.
        /// </summary>
        private void AddControl()
        {
            //If no bow tie controls in this barrier, there is nothing to add to
            if (this.Entities == null || this.Entities.Count == 0) return;

            BowTieControl bowTieControl = this.Entities[0] as BowTieControl;
            GraphableEntity newControl = null;
            if (bowTieControl.LeftToRight == true)
            {
                newControl =
               (GraphableEntity)EntityEditor2.Instance.InsertBowTieControlAfter(bowTieControl, Config.Inst.UseInPlaceEditing);
            }
            else
            {
                newControl =
               (GraphableEntity)EntityEditor2.Instance.InsertBowTieControlBefore(bowTieControl, Config.Inst.UseInPlaceEditing);
            }

            //bring down the owning hazard and top event
            if (newControl != null) newControl.ExpandParents();

            BowTieDiagramView.Instance.SelectEntity(newControl);
            if (Config.Inst.UseInPlaceEditing) BowTieDiagramView.Instance.BeginInPlaceEditing(newControl, true);
        }


        #endregion

        #region Layout

        /// <summary>
        /// Text height never drops below the flag box height of 50.
        /// </summary>
        protected override int MinTextHeight
        {
            get
            {
                return flagBoxHeight;
            }
        }

        /// <summary>
        /// Dynamic sizing follows the first entity's ShapeSizingMode and is off for an empty group.
        /// </summary>
        protected override bool UsesDynamicSizing
        {
            get
            {
                Entity e = this.Entities.FirstOrDefault();
                if (e == null) return false;
                DiagramDisplayOptions.ShapeSizingModeEnum mode = 
                    e.OwningBowTieCaseFile.DisplayOptions.ShapeSizingMode;
                if (mode == DiagramDisplayOptions.ShapeSizingModeEnum.Dynamic) return true;
                return false;
            }
        }

        /// <summary>
        /// Stacks the parts top to bottom: flag box (50 high), text frame, extra-info rows, then
        /// the collapse handle area. The total becomes this.Size. The connector pen is refreshed
        /// here so the line takes the current link colour and thickness.
        /// </summary>
        protected override void LayoutText()
        {
            ConnectorStroke.Pen = new Pen(StyledLink.LinkColor, this.BarrierLineThickness);
            this.flagBox.Visible = true;
            this.flagBox.Size = new SizeF(flagBoxWidth, flagBoxHeight);
            // The flag box is centred horizontally. At X 0 with Width 120 it spans 50 to 70. The
            // dark stripe then spans 68 to about 74.7, the mid stripe about 72.7 to 79.3, the
            // light stripe about 77.3 to 84, and the count text starts at 82, 34 below the top.
            this.flagBox.Position = new PointF(this.Position.X + this.Width / 2 - flagBox.Width / 2, this.Position.Y);
            
            this.DarkGreyStripe.Visible = true;
            this.DarkGreyStripe.Size = new SizeF(flagBoxWidth / 3, flagBoxHeight);
            this.DarkGreyStripe.Position = new PointF(this.flagBox.Right - 2, this.Position.Y);

            this.MidGreyStripe.Visible = true;
            this.MidGreyStripe.Size = new SizeF(flagBoxWidth / 3, flagBoxHeight);
            this.MidGreyStripe.Position = new PointF(this.DarkGreyStripe.Right - 2, this.Position.Y);

            this.LightGreyStripe.Visible = true;
            this.LightGreyStripe.Size = new SizeF(flagBoxWidth / 3, flagBoxHeight);
            this.LightGreyStripe.Position = new PointF(this.MidGreyStripe.Right - 2, this.Position.Y);

            this.ControlCountText.Size = new SizeF(16, 16);
            this.ControlCountText.Position = new PointF(this.LightGreyStripe.Right - 2, this.LightGreyStripe.Bottom - 16);
            
            // With angle fixed at 0, the connector runs exactly from the left to the right edge at
            // Y + 25.
            float angle = 0f;
    
            ConnectorStroke.ClearPoints();
            ConnectorStroke.AddPoint(this.Left - angle, this.Position.Y + flagBox.Height/2);
            ConnectorStroke.AddPoint(this.Right + angle, this.Position.Y + flagBox.Height/2);
            int reservedSpace = 0;

            // The 15-unit reservation and the colour flag apply only when the flag-box colour
            // location, an IHasColors Content and grouping colourization all hold. The text frame
            // and text block are then shifted right by that amount.
            if (Entities.Count > 0)
            {
                DiagramDisplayOptions displayOptions = Entities[0].OwningBowTieCaseFile.DisplayOptions;
                IHasColors colors = Content as IHasColors;
                bool colorInFlagBox =
                    displayOptions.ExtraInfoColorLocation == DiagramDisplayOptions.ExtraInfoColorLocationEnum.FlagBox &&
                    colors != null && displayOptions.VisualBarrierGroupingColorizeMainShape;
                if (colorInFlagBox)
                {
                    reservedSpace = 15;
                    ExtraInfoFlag.Visible = true;
                    ExtraInfoFlag.Position = new PointF(this.Position.X, this.Position.Y + flagBox.Height);
                }
                else
                {
                    ExtraInfoFlag.Visible = false;
                }
                ControlCountText.Visible = displayOptions.VisualBarrierGroupingShowControlCount;
            }

            //Figure out the size of the text --------

            int textHeight = MeasureTextHeight(TextBlock.Text, TextBlock.Font, (int)this.Width - reservedSpace);
            
            // The frame is the measured text height plus 5 above and 5 below. The text block
            // starts 5 below the frame top and is textHeight + 5 tall. For textHeight 30, Width
            // 120 and a 15-unit reservation, the frame is 105 by 40 at X + 15, Y + 50.
            this.ExtraInfoFlag.Size = new SizeF(reservedSpace, textHeight + 5 + 5);

            TextFrame.Size = new SizeF(this.Width - reservedSpace, textHeight + 5 + 5);

            TextBlock.Size = new SizeF(this.Width - reservedSpace, textHeight + 5);

            TextFrame.Position = new PointF(this.Position.X + reservedSpace, this.Position.Y + flagBox.Height);
            TextBlock.Position = new PointF(this.Position.X + reservedSpace, this.Position.Y + flagBox.Height + 5);

            // The wrapping width matches the block width, so the text wraps at the same width it
            // was measured at.
            TextBlock.WrappingWidth = TextBlock.Width;

            //layout the profile bar

            if (this.profileBar != null)
            {
                profileBar.Shadowed = this.Shadowed;
                // The QnnBar is stretched to the full shape width, not the narrower text width.
                profileBar.SetBarLength(this.Width);
            }

            // The extra-info group is shown for aggregate rows or for a QnnBar alone.
            this.ExtraInfoGroup.Visible = ShowsExtraInfo || profileBar != null;

            //position the extra info objects
            PointF extraInfoPoint = new PointF(this.Position.X, TextFrame.Position.Y + TextFrame.Size.Height);

            PointF currExtraInfoPoint = extraInfoPoint;

            float extraInfoTotalHeight = 0;

            if (ShowsExtraInfo || profileBar != null)
            {

                // Each row is laid out at the previous row's Y plus that row's RowHeight, starting
                // just below the text frame. Rows of 12 and 18 put the second at +12 and give a
                // total height of 30.
                for (int i = 0; i < this.ExtraInfoItems.Count; i++)
                {
                    ExtraInfoItem2 currInfo = this.ExtraInfoItems[i];
                    if (i > 0)
                        currExtraInfoPoint =
                            new PointF(currExtraInfoPoint.X,
                                       currExtraInfoPoint.Y + this.ExtraInfoItems[i - 1].RowHeight);
                    currInfo.Layout(MeasureGraphics, this.Width, currExtraInfoPoint);
                    extraInfoTotalHeight += currInfo.RowHeight;
                }
            }
            else
            {
                // When nothing is shown, the rows are emptied but stay in ExtraInfoItems, and
                // their height adds nothing.
                for (int i = 0; i < this.ExtraInfoItems.Count; i++)
                {
                    this.ExtraInfoItems[i].Empty();
                }
            }

            // Total height = 50 + frame height + extra-info height + collapse handle height. For
            // example, 50 + 40 + 30 + handle.
            SizeF newSize = new SizeF(this.Width,
                flagBox.Height + TextFrame.Size.Height +
                                      extraInfoTotalHeight +
                                      this.CollapseHandleBounds().Height);

            this.Size = newSize;
        }

        /// <summary>
        /// The top port is at the middle of the top edge. The bottom port is at the bottom centre,
        /// lifted above the collapse handle only when there are no visible children. The left and
        /// right ports are zero-size points at the flag box's mid height, where the connector line
        /// runs.
        /// </summary>
        protected override void LayoutPorts()
        {
            this.TopPort.SetSpotLocation(GoObject.MiddleTop, this, GoObject.MiddleTop);

            float collapseHandleHeight = HasVisibleChildren() ? 0 : this.CollapseHandleBounds().Height;
            this.BottomPort.Size = new SizeF(0, 0);
            this.BottomPort.Position =
                new PointF(this.Position.X + this.Width / 2,
                           this.Position.Y + this.Size.Height - collapseHandleHeight);
            this.LeftPort.Size = new SizeF(0, 0);
            this.LeftPort.Position =
                new PointF(this.Position.X,
                    this.Position.Y + flagBox.Height/2);
            this.RightPort.Size = new SizeF(0, 0);
            this.RightPort.Position =
                new PointF(this.Position.X + this.Size.Width,
                    this.Position.Y + flagBox.Height/2);

        }

        #endregion

        /// <summary>
        /// The shape is washed out if the base says so, if every grouped entity is cut, if the
        /// filter stack greys every entity, or if a selective visibility filter in Standard mode is
        /// active and every control has SelectiveVisibility set. With an empty Entities list the
        /// cut check passes, so an empty group is always washed out.
        /// </summary>
        protected override bool ComputeWashOut()
        {

            // The checks run in order and stop at the first that washes the shape out: base, all
            // cut, all greyed by the filter stack, then selective visibility.
            bool ret = base.ComputeWashOut();
            if (ret == true) return true;

            //If all of the bowtie control objects are cut:
            bool result = true;
            foreach (Entity entity in this.Entities)
            {
                if (!EntityEditorBase.IsCut(entity, entity.ParentCollection))
                {
                    result = false;
                    break;
                }
            }

            if (result == true) return true;

            // Without a FilterStack on the view, only the base and cut checks can wash the shape
            // out.
            FilterStack currentTreeViewFilterStack = this.DiagramView.Filter as FilterStack;
            if (currentTreeViewFilterStack == null) return false;

            //If all of the bowtie control objects are grayed by the filter:
            result = true;
            foreach (Entity entity in this.Entities)
            {
                if (!currentTreeViewFilterStack.IsGrayed(entity))
                {
                    result = false;
                    break;
                }
            }

            if (result == true) return true;

            result = true;
            // The loop variable casts each entity to BowTieControl. A single control without
            // SelectiveVisibility, or a missing or non-Standard SelectiveVisibilityFilter, ends
            // the check as not washed out.
            foreach (BowTieControl con in this.Entities)
            {
                // Check if this should be displayed
                SelectiveVisibilityFilter ssdFilter =
                    currentTreeViewFilterStack.Get<SelectiveVisibilityFilter>();
                if (!(ssdFilter != null &&
                      ssdFilter.Mode ==
                      SelectiveVisibilityFilter.SelectiveVisibilityMode.Standard) ||
                    !con.SelectiveVisibility)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// The stripes always get fixed greys. The caption then takes one of three cases: the
        /// colour flag gets the Content colours with a white frame, the whole frame is filled with
        /// the Content colours and their text colour, or a plain white frame. The hatch uses
        /// PatternColor only in Gradients mode and equals the fill otherwise, so non-gradient fills
        /// look solid.
        /// </summary>
        protected override void ApplyColors()
        {
            base.ApplyColors();
            ApplyColorsToBGBox(this.flagBox, Color.Black);
            ApplyColorsToBGBox(this.DarkGreyStripe, Color.FromArgb(80, 80, 80));
            ApplyColorsToBGBox(this.MidGreyStripe, Color.FromArgb(144, 144, 144));
            ApplyColorsToBGBox(this.LightGreyStripe, Color.FromArgb(208, 208, 208));
            this.ExtraInfoFlag.Pen = new Pen(this.FixColor(Color.Black));

            // Like RefreshAll, this reads Entities[0] and needs a non-empty group.
            DiagramDisplayOptions displayOptions = Entities[0].OwningBowTieCaseFile.DisplayOptions;
            IHasColors colors = Content as IHasColors;
            bool colorInFlagBox =
                displayOptions.ExtraInfoColorLocation == DiagramDisplayOptions.ExtraInfoColorLocationEnum.FlagBox &&
                colors != null && displayOptions.VisualBarrierGroupingColorizeMainShape;
            bool colorInMainShape =
                displayOptions.ExtraInfoColorLocation == DiagramDisplayOptions.ExtraInfoColorLocationEnum.FullyFill &&
                colors != null && displayOptions.VisualBarrierGroupingColorizeMainShape;

            if (colorInFlagBox)
            {
                this.ExtraInfoFlag.FillColor = this.FixColor(colors.Color);
                this.ExtraInfoFlag.HatchColor = this.FixColor(
                    displayOptions.ColorizeExtraInfo == DiagramDisplayOptions.ColorizeExtraInfoModeEnum.Gradients
                        ? colors.PatternColor
                        : colors.Color);
                this.TextFrame.FillColor = this.FixColor(Color.White);
                this.TextFrame.HatchColor = this.FixColor(Color.White);
                this.TextBlock.TextColor = this.FixColor(this.TextColor);
            }
            else if (colorInMainShape)
            {
                this.TextFrame.FillColor = this.FixColor(colors.Color);
                this.TextFrame.HatchColor = this.FixColor(
                    displayOptions.ColorizeExtraInfo == DiagramDisplayOptions.ColorizeExtraInfoModeEnum.Gradients
                        ? colors.PatternColor
                        : colors.Color);
                this.TextBlock.TextColor = this.FixColor(colors.TextColor);
            }
            else
            {
                this.TextFrame.FillColor = this.FixColor(Color.White);
                this.TextFrame.HatchColor = this.FixColor(Color.White);
                this.TextBlock.TextColor = this.FixColor(this.TextColor);
            }
            // Marks the views for repainting so the new colours appear.
            this.InvalidateViews();
        }

        #region Profile Bar

        /// <summary>
        /// Aggregate rows need all of these: a non-empty group, a sizing mode that allows extra
        /// info, the grouping aggregate option on, and at least one extra-info property configured
        /// for BowTieControl.
        /// </summary>
        protected override bool ShowsExtraInfo
        {
            get
            {
                if (Entities.Count == 0) return false;
                DiagramDisplayOptions displayOptions = Entities[0].OwningBowTieCaseFile.DisplayOptions;
                if (displayOptions.ShapeSizingMode == DiagramDisplayOptions.ShapeSizingModeEnum.FixedNoExtraInfo) return false;
                if (!displayOptions.VisualBarrierGroupingShowAggregateExtraInfo) return false;
                if (displayOptions.GetExtraInformationToDisplay(typeof(BowTieControl), true).Length == 0) return false;
                return true;
            }
        }

        /// <summary>
        /// Counts bars, not aggregate rows: one for a QnnBar and one more when org units exist for
        /// the custom property. It returns 0 when neither aggregate info nor a QnnBar applies. With
        /// aggregate info on, no QnnBar and 3 org units, the result is 1.
        /// </summary>
        protected override int GetExtraInfoCount()
        {
            int profileBarsCount = 0;
            if (this.profileBar != null) profileBarsCount++;
            if (!ShowsExtraInfo && profileBarsCount == 0) return 0;
            if (CountOrgUnits() > 0) profileBarsCount++;
            return profileBarsCount;

        }

        /// <summary>
        /// Returns 0 without a custom styling property or entities. Otherwise it counts the org
        /// units of the first entity's nearest BowTieGroup, limited to those in an active
        /// PerformanceFilter.
        /// </summary>
        private int CountOrgUnits()
        {
            if (GetCustomStylingProperty().PropertyKind == StylingPropertyInfo.PropertyKindEnum.None) return 0;
            if (Entities == null || !Entities.Any()) return 0;

            BowTieGroup bowTieGroup = this.Entities[0].GetNearestParent<BowTieGroup>();
            PerformanceFilter performanceFilter = this.ActiveFilters == null ? null : this.ActiveFilters.Get<PerformanceFilter>();
            if (performanceFilter == null) return bowTieGroup.OrgUnits.Count;

            return bowTieGroup.OrgUnits.Where(o => performanceFilter.OrgUnits.Contains(o)).Count();
        }

        /// <summary>
        /// Picks the Custom-kind property whose name matches the resource string. SingleOrDefault
        /// throws InvalidOperationException if more than one property matches. An empty group gives
        /// StylingPropertyInfo.Empty.
        /// </summary>
        private StylingPropertyInfo GetCustomStylingProperty()
        {
            if (!Entities.Any()) return StylingPropertyInfo.Empty;

            return Entities[0].OwningBowTieCaseFile.DisplayOptions
                .GetExtraInformationToDisplay(typeof(BowTieControl), true)
                .Where(p => p.PropertyKind == StylingPropertyInfo.PropertyKindEnum.Custom &&
                            p.PropertyName == StringTable.GetResourceString(245490))
                .SingleOrDefault();
        }

        /// <summary>
        /// The bar stays null unless there are entities, an AuditFilter is active, it returns
        /// profiles for the controls, and SetProfiles accepts them. An existing bar object is
        /// reused, and it takes the current wash-out state before the profiles are set. The Cast to
        /// BowTieControl throws InvalidCastException for any other entity type.
        /// </summary>
        private void CreateQnnBar()
        {
            if (Entities.Count == 0)
            {
                this.profileBar = null;
                return;
            }

            AuditFilter auditFilter = this.ActiveFilters == null ? null : this.ActiveFilters.Get<AuditFilter>();
            if (auditFilter == null)
            {
                this.profileBar = null;
                return;
            }

            OrderedDictionary<IQuestionAnswerProfileData, List<Entity>> profiles =
                auditFilter.GetProfileDataForControls(this.Entities.Cast<BowTieControl>().ToList());

            if (profiles.Count == 0)
            {
                this.profileBar = null;
                return;
            }

            if (this.profileBar == null) this.profileBar = new QnnBar();
            this.profileBar.IsWashedOut = WashOutColors;
            if (!this.profileBar.SetProfiles(profiles)) this.profileBar = null;
        }

        /// <summary>
        /// Releases each row and removes it from the extra-info group while iterating a snapshot
        /// array, then empties the list.
        /// </summary>
        private void ClearExtraInfo()
        {
            foreach (ExtraInfoItem2 extraInfo in this.ExtraInfoItems.ToArray())
            {
                extraInfo.Release();
                extraInfo.RemoveFromGroup(this.ExtraInfoGroup);
            }
            this.ExtraInfoItems.Clear();
        }

        /// <summary>
        /// Rebuilds all extra info from scratch. It detaches the old QnnBar from its parent, clears
        /// the rows, and tries to create a new bar. Rows are added in a fixed order: user data,
        /// simple, lookup, calculated and linked-child properties, then the QnnBar row, then the
        /// org-unit profile bar. The row counter only counts additions.
        /// </summary>
        protected override void ApplyCauseText()
        {

            if (this.profileBar != null && this.profileBar.Parent != null)
            {
                this.profileBar.Parent.Remove(this.profileBar);
            }
            
            this.profileBar = null;

            ClearExtraInfo();
            CreateQnnBar();

            if (!ShowsExtraInfo && this.profileBar == null) return;

            BowTieCaseFile caseFile = this.Entities[0].OwningBowTieCaseFile;
            DiagramDisplayOptions displayOptions = caseFile.DisplayOptions;
            // A FixedNoExtraInfo sizing mode stops the rebuild here even when a QnnBar was
            // created, so no rows are added.
            if (displayOptions.ShapeSizingMode == DiagramDisplayOptions.ShapeSizingModeEnum.FixedNoExtraInfo) return;

            // The order of the controls decides which control represents each group and in what
            // order the groups appear.
            BowTieControl[] controls = GetOrderedControls();
            Dictionary<StylingPropertyInfo.PropertyKindEnum, List<StylingPropertyInfo>> stylingByKind =
                GroupStylingByKind(caseFile, typeof(BowTieControl));

            int row = 0;
            if (ShowsExtraInfo)
            {
                foreach (StylingPropertyInfo info in stylingByKind[StylingPropertyInfo.PropertyKindEnum.UserDataKey])
                    row = AddUserDataRow(row, controls, info);
                foreach (StylingPropertyInfo info in stylingByKind[StylingPropertyInfo.PropertyKindEnum.Simple])
                    row = AddSimpleRow(row, controls, info);
                foreach (StylingPropertyInfo info in stylingByKind[StylingPropertyInfo.PropertyKindEnum.PropertyLookUp])
                    row = AddLookUpRow(row, controls, info);
                foreach (StylingPropertyInfo info in stylingByKind[StylingPropertyInfo.PropertyKindEnum.Calculated])
                    row = AddCalculatedRow(row, controls, info);
                foreach (StylingPropertyInfo info in stylingByKind[StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection])
                    row = AddLinkedChildRow(row, controls, info);
            }

            if (this.profileBar != null)
            {
                ExtraInfoItem2 extraInfo = AddToExtraInformation();
                row++;
                extraInfo.SetQnnBar(this.profileBar, WashOutColors, Emphasized);
            }

            StylingPropertyInfo customProperty = GetCustomStylingProperty();
            if (customProperty.PropertyKind != StylingPropertyInfo.PropertyKindEnum.None)
            {
                CreateExtraInformationExtraInfoBars();
            }
        }

        #endregion


        #region displaying extra info rows

        /// <summary>
        /// Groups controls by their user-data value, using the default value for calculations when
        /// the value is empty. Groups keep first-seen order, and each gets one row showing its
        /// first control with DuplicateCount. Controls with values "High", "Low", "High" give two
        /// rows: High with count 2 and Low with count 1. It returns row plus the number of groups.
        /// </summary>
        private int AddUserDataRow(int row, BowTieControl[] controls, StylingPropertyInfo stylingPropertyInfo)
        {
            string propertyName = stylingPropertyInfo.PropertyName;
            bool longFormat = stylingPropertyInfo.Format == StylingPropertyInfo.FormatEnum.Long;
            OrderedDictionary<string, List<BowTieControl>> groups = new OrderedDictionary<string, List<BowTieControl>>();
            foreach (BowTieControl control in controls)
            {
                string value = control.UserData[propertyName];
                if (string.IsNullOrEmpty(value)) value = control.UserData.GetDefaultValueForCalculations(propertyName);
                List<BowTieControl> group;
                if (!groups.TryGetValue(value, out group))
                {
                    group = new List<BowTieControl>();
                    groups[value] = group;
                }
                group.Add(control);
            }

            foreach (string key in groups.Keys)
            {
                BowTieControl firstControl = groups[key][0];
                ExtraInfoItem2 extraInfo = AddToExtraInformation();
                extraInfo.DuplicateCount = groups[key].Count;
                extraInfo.PopulateUserDataText(firstControl, stylingPropertyInfo.PropertyName, longFormat, WashOutColors, Emphasized);
                row++;
            }
            return row;
        }

        /// <summary>
        /// Groups by the property value's string form. Controls whose property info is missing all
        /// fall into the empty-string group. The row is filled from the first control's own
        /// property info and centred.
        /// </summary>
        private int AddSimpleRow(int row, BowTieControl[] controls, StylingPropertyInfo stylingPropertyInfo)
        {
            bool longFormat = stylingPropertyInfo.Format == StylingPropertyInfo.FormatEnum.Long;
            OrderedDictionary<string, List<BowTieControl>> groups = new OrderedDictionary<string, List<BowTieControl>>();
            foreach (BowTieControl control in controls)
            {
                EntityPropertyInfo propertyInfo = stylingPropertyInfo.GetEntitySimplePropertyInfo(control);
                string value = "";
                if (propertyInfo != null) value = propertyInfo.PropertyValue.ToString();
                List<BowTieControl> group;
                if (!groups.TryGetValue(value, out group))
                {
                    group = new List<BowTieControl>();
                    groups[value] = group;
                }
                group.Add(control);
            }

            foreach (string key in groups.Keys)
            {
                BowTieControl firstControl = groups[key][0];
                EntityPropertyInfo propertyInfo = stylingPropertyInfo.GetEntitySimplePropertyInfo(firstControl);
                ExtraInfoItem2 extraInfo = AddToExtraInformation();
                extraInfo.DuplicateCount = groups[key].Count;
                extraInfo.PopulateExtraInfoSmartTextSimple(this, firstControl, propertyInfo, longFormat, WashOutColors, Emphasized, StylingPropertyInfo.TextAlignEnum.Center);
                row++;
            }
            return row;
        }

        /// <summary>
        /// Groups by the looked-up entity, and that entity is passed as the row content. Missing
        /// lookup info for any control throws ApplicationException with a resource message before
        /// any row is added.
        /// </summary>
        private int AddLookUpRow(int row, BowTieControl[] controls, StylingPropertyInfo stylingPropertyInfo)
        {
            bool longFormat = stylingPropertyInfo.Format == StylingPropertyInfo.FormatEnum.Long;
            OrderedDictionary<Entity, List<BowTieControl>> groups = new OrderedDictionary<Entity, List<BowTieControl>>();
            foreach (BowTieControl control in controls)
            {
                EntityPropertyInfo propertyInfo = stylingPropertyInfo.GetEntityLookUpPropertyInfo(control);
                if (propertyInfo == null) throw new ApplicationException(StringTable.GetResourceString(245167));
                Entity value = (Entity)propertyInfo.PropertyValue;
                List<BowTieControl> group;
                if (!groups.TryGetValue(value, out group))
                {
                    group = new List<BowTieControl>();
                    groups[value] = group;
                }
                group.Add(control);
            }

            foreach (Entity key in groups.Keys)
            {
                BowTieControl firstControl = groups[key][0];
                ExtraInfoItem2 extraInfo = AddToExtraInformation();
                extraInfo.DuplicateCount = groups[key].Count;
                extraInfo.PopulateExtraInfoSmartTextLookUp(this, firstControl, key, longFormat, WashOutColors, Emphasized, null);
                row++;
            }
            return row;
        }

        /// <summary>
        /// TextAndColor values are reduced to their Text before grouping, so two values with the
        /// same text but different colours share a row. The row shows the first control's
        /// calculated property info. Missing info throws before any row is added.
        /// </summary>
        private int AddCalculatedRow(int row, BowTieControl[] controls, StylingPropertyInfo stylingPropertyInfo)
        {
            bool longFormat = stylingPropertyInfo.Format == StylingPropertyInfo.FormatEnum.Long;
            OrderedDictionary<object, List<BowTieControl>> groups = new OrderedDictionary<object, List<BowTieControl>>();
            foreach (BowTieControl control in controls)
            {
                EntityPropertyInfo propertyInfo = stylingPropertyInfo.GetEntityCalculatedDataPropertyInfo(control);
                if (propertyInfo == null) throw new ApplicationException(StringTable.GetResourceString(245167));
                object value = propertyInfo.PropertyValue;
                if (value is TextAndColor) value = ((TextAndColor)value).Text;
                List<BowTieControl> group;
                if (!groups.TryGetValue(value, out group))
                {
                    group = new List<BowTieControl>();
                    groups[value] = group;
                }
                group.Add(control);
            }

            foreach (object key in groups.Keys)
            {
                BowTieControl firstControl = groups[key][0];
                EntityPropertyInfo propertyInfo = stylingPropertyInfo.GetEntityCalculatedDataPropertyInfo(firstControl);
                ExtraInfoItem2 extraInfo = AddToExtraInformation();
                extraInfo.DuplicateCount = groups[key].Count;
                extraInfo.PopulateExtraInfoSmartTextCalculated(this, propertyInfo, longFormat, WashOutColors, Emphasized);
                row++;
            }
            return row;
        }

        /// <summary>
        /// A control is added to the group of every child in its linked collection, so it can count
        /// in several rows, or in none when the collection is empty. If A links X and Y and B links
        /// Y, the rows are X with count 1 and Y with count 2.
        /// </summary>
        private int AddLinkedChildRow(int row, BowTieControl[] controls, StylingPropertyInfo stylingPropertyInfo)
        {
            bool longFormat = stylingPropertyInfo.Format == StylingPropertyInfo.FormatEnum.Long;
            OrderedDictionary<Entity, List<BowTieControl>> groups = new OrderedDictionary<Entity, List<BowTieControl>>();
            foreach (BowTieControl control in controls)
            {
                EntityChildCollectionInfo childCollectionInfo = stylingPropertyInfo.GetEntityChildCollectionInfo(control);
                if (childCollectionInfo == null) throw new ApplicationException(StringTable.GetResourceString(245303));
                foreach (Entity child in childCollectionInfo.Collection)
                {
                    List<BowTieControl> group;
                    if (!groups.TryGetValue(child, out group))
                    {
                        group = new List<BowTieControl>();
                        groups[child] = group;
                    }
                    group.Add(control);
                }
            }

            foreach (Entity key in groups.Keys)
            {
                BowTieControl firstControl = groups[key][0];
                ExtraInfoItem2 extraInfo = AddToExtraInformation();
                extraInfo.DuplicateCount = groups[key].Count;
                extraInfo.PopulateExtraInfoSmartTextLinkedChild(this, firstControl, key, longFormat, WashOutColors, Emphasized);
                row++;
            }
            return row;
        }

        #endregion


        #region displaying profile data

        /// <summary>
        /// Display a styling property profile bar
        /// </summary>
        private void CreateExtraInformationExtraInfoBars()
        {
            //Ensure there is a list of bow tie controls
            if (Entities == null || !Entities.Any()) return;

            BowTieCaseFile caseFile = this.Entities[0].OwningBowTieCaseFile;
            StylingPropertyInfo stylingPropertyInfo = GetCustomStylingProperty();

            //If (None) has been selected, don't display a profile bar
            if (stylingPropertyInfo.PropertyKind == StylingPropertyInfo.PropertyKindEnum.None) return;

            // The org units come from the first entity's nearest BowTieGroup, limited to those in
            // an active PerformanceFilter. No org units means no bar.
            BowTieGroup bowTieGroup = this.Entities[0].GetNearestParent<BowTieGroup>();

            PerformanceFilter performanceFilter = this.ActiveFilters == null ? null : this.ActiveFilters.Get<PerformanceFilter>();
            IEnumerable<OrgUnit> orgUnits;
            if (performanceFilter == null)
            {
                orgUnits = bowTieGroup.OrgUnits;
            }
            else
            {
                orgUnits = from o in bowTieGroup.OrgUnits where performanceFilter.OrgUnits.Contains(o) select o;
            }

            //If no orgUnits to bind to
            if (!orgUnits.Any()) return;

            //Setup the dictionary of bars
            Entity[] allEffectiveness = caseFile.GetAllEntitiesForBinding(typeof(Effectiveness));
            // Every Effectiveness in the case file is seeded with a null list first, so the bar's
            // segments follow the case file's effectiveness order. A key gets a list only when
            // something is added to it.
            OrderedDictionary<object, List<Entity>> performances =
                new OrderedDictionary<object, List<Entity>>();
            foreach (Entity effectiveness in allEffectiveness) performances[effectiveness] = null;
            foreach (OrgUnit orgUnit in orgUnits)
            {
                foreach (Entity entity in this.Entities)
                {
                    BowTieControl bowTieControl = entity as BowTieControl;
                    if (bowTieControl != null)
                    {
                        // For each org unit and control, the control's first Performance for that
                        // unit decides the bucket. Without one, the case file's null Effectiveness
                        // is used and the OrgUnit itself is added in place of a Performance. Two
                        // org units and three controls add six items in total.
                        Performance performance = bowTieControl.Performances.FirstOrDefault(
                            p => p.OrgUnit == orgUnit);
                        Effectiveness effectiveness;
                        if (performance != null)
                            effectiveness = performance.Effectiveness;
                        else
                            effectiveness = orgUnit.OwningBowTieCaseFile.GetNullValue<Effectiveness>();
                        if (performances[effectiveness] == null)
                            performances[effectiveness] = new List<Entity>();

                        if (performance == null)
                        {
                            performances[effectiveness].Add(orgUnit);
                        }
                        else
                        {
                            performances[effectiveness].Add(performance);

                        }
                    }
                }
            }


            //Remove null values-------
            KeyValuePair<object, List<Entity>>[] removeItems =
                performances.Where(p => p.Value == null).ToArray();
            // Effectiveness values that received nothing are dropped, so the bar shows only the
            // values that occur.
            foreach (KeyValuePair<object, List<Entity>> removeItem in removeItems)
                performances.Remove(removeItem);

            // The bar uses the default extra-info font colour and the case file's term for
            // Effectiveness as its label, and it is appended as the last row.
            if (performances.Any())
            {
                ProfileBar profileBar = new ProfileBar()
                                                                  {
                                                                      DefaultBarColor =
                                                                          caseFile.DisplayOptions.
                                                                          DefaultExtraInfoFont.Color
                                                                  };
                profileBar.SetData(
                    Entities[0], stylingPropertyInfo, performances, caseFile.ToTerm("Effectiveness"));
                ExtraInfoItem2 ei = AddToExtraInformation();
                ei.SetProfileBar(this, WashOutColors, profileBar);
            }
        }

        /// <summary>
        /// Returns null when the shape has no view or extra-info group. A new row takes the current
        /// extra-info font and colour and is appended to ExtraInfoItems.
        /// </summary>
        private ExtraInfoItem2 AddToExtraInformation()
        {
            if (this.DiagramView == null) return null;
            if (this.ExtraInfoGroup == null) return null;
            ExtraInfoItem2 extraInfo = new ExtraInfoItem2(this.DiagramView, this.ExtraInfoGroup);
            extraInfo.Font = this.ExtraInfoFont;
            extraInfo.Color = this.ExtraInfoFontColor;

            this.ExtraInfoItems.Add(extraInfo);
            return extraInfo;
        }

        /// <summary>
        /// Left-to-right groups are reversed by inserting each control at the front, so [A, B, C]
        /// becomes [C, B, A]. Other groups keep list order. Every entity is cast to BowTieControl,
        /// and any other type throws InvalidCastException.
        /// </summary>
        private BowTieControl[] GetOrderedControls()
        {
            BowTieControl firstControl = (BowTieControl)this.Entities[0];
            List<BowTieControl> controls = new List<BowTieControl>();
            if (!firstControl.LeftToRight)
            {
                foreach (Entity entity in this.Entities)
                    controls.Add((BowTieControl)entity);
            }
            else
            {
                foreach (Entity entity in this.Entities)
                    controls.Insert(0, (BowTieControl)entity);
            }
            return controls.ToArray();
        }

        #endregion
    }
}
