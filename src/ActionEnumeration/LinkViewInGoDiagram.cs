/*
 * Supplies three small diagram glyphs built on the Go diagram library. MarkerShape2 paints one of
 * two icons, or nothing, depending on its mode. EntityEditHandle is tied to one entity. It draws
 * two outlined polylines and shows an edit or view tooltip depending on whether the entity is
 * read-only. On activation it raises a selection change for that entity. MultiEditStackHandle
 * stands for a group selection of two or more entities and draws two stacked rectangles, coloured
 * when the entities differ; UpdateVisibility must be called after the selection changes to refresh
 * its visibility, tooltip and colouring.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using Northwoods.Go;

namespace ActionEnumeration
{
    /// <summary>
    /// Paints nothing in None mode, which is the default and falls through to the default branch.
    /// Simple mode paints a LinkIcon and Detailed mode a SpeakerIcon, both at Position with scale
    /// factor 1.
    /// </summary>
    internal sealed class MarkerShape2 : GoShape
    {
        private float sizeFactor = 1;
        public enum MarkerMode { None, Simple, Detailed };
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private MarkerMode shapeType = MarkerMode.None;
        public MarkerShape2()
            : base()
        {
            var connectorShape = new LinkIcon();

            // The bounds come from the LinkIcon at factor 1 and are set only here, so Detailed
            // mode draws its SpeakerIcon inside the same bounds as Simple mode.
            this.Size = connectorShape.GetIconSize(sizeFactor);
        }
        public MarkerMode Mode
        {
            get { return shapeType; }
            set { shapeType = value; }
        }
        public override void Paint(Graphics g, GoView view)
        {
            switch (Mode)
            {
                default: break;
                case MarkerMode.Detailed:
                    var svg = new SpeakerIcon();
                    svg.DrawIcon(g, this.Position, sizeFactor);
                    break;
                case MarkerMode.Simple:
                    var csp = new LinkIcon();
                    csp.DrawIcon(g, this.Position, sizeFactor);
                    break;
            }
        }
    }

    internal sealed class EntityEditHandle : EntityShape
    {
        /// <summary>
        /// The entity this handle opens. When it is null the tooltip is empty and activation does
        /// nothing.
        /// </summary>
        private Tordaza.BowTieXP.Data.Entity fCommentEntity;

        // Controlpoints that make up this shape
        private PointF[] ControlPointsArray =
        {
            new PointF(0, 9),
            new PointF(3, 8),
            new PointF(1, 6),
            new PointF(0, 9)
        };

        /// <summary>
        /// Each point list repeats its first point at the end, so DrawLines closes the outline. The
        /// first list is a triangle and this one a four-sided shape, both with coordinates from 0
        /// to 9.
        /// </summary>
        private PointF[] ControlPointsArray2 =
        {
            new PointF(4, 7),
            new PointF(9, 2),
            new PointF(7, 0),
            new PointF(2, 5),
            new PointF(4, 7)
        };


        internal EntityEditHandle(ICollapsibleDiagramView parentEditor, Tordaza.BowTieXP.Data.Entity comment)
            : base(parentEditor)
        {
            // A fixed 12 by 10 size, which holds the control points' 0 to 9 range on each axis.
            Size = new System.Drawing.Size(12, 10);
            fCommentEntity = comment;
        }

        #region Brushes and Pens

        private static Color darkOutlineColor = Color.FromArgb(40, 40, 40);
        private static Color editableUserCommentOutlineColor = Color.LightGreen;
        #endregion


        public Tordaza.BowTieXP.Data.Entity TargetEntity
        {
            get { return fCommentEntity; }
        }

        public override string GetCursorName(GoView view)
        {
            return "Hand";
        }


        public override void InitializeShape()
        {
            base.InitializeShape();

            // Done after base.InitializeShape, so the frame is removed from highlightGroup once
            // base set-up is finished; hover feedback then comes only from the pen colour in
            // PaintCommentLink.
            highlightGroup.Remove(highlightFrame);
        }



        #region OnPaint methods

        public override void Paint(Graphics g, GoView view)
        {
            base.Paint(g, view);

            // The handle is drawn on screen only; printed output gets just the base painting.
            if (!view.IsPrinting)
                PaintCommentLink(g, view);
        }


        private void PaintCommentLink(Graphics graphics, GoView view)
        {
            //create those pens
            using (var pen = new Pen(editableUserCommentOutlineColor))
            {
                // The dark pen is released in the finally block and the green pen by the using
                // block, so both are disposed even if drawing throws.
                Pen strokePen = new Pen(darkOutlineColor);
                try
                {
                    ConfigurePen(strokePen, 1f);
                    ConfigurePen(pen, 1.5f);

                    // Each local point list is passed with scale 1 and the shape's Position as the
                    // origin.
                    var resultPoints1 = TransformPoints(ControlPointsArray, 1f, new PointF(this.Position.X, this.Position.Y));
                    var resultPoints2 = TransformPoints(ControlPointsArray2, 1f, new PointF(this.Position.X, this.Position.Y));

                    //clean a zone for drawing :
                    GoShape.DrawRectangle(graphics, view, Pens.White, Brushes.White, this.Position.X - 1, this.Position.Y - 1, Width + 2, Height + 2);
                    

                    // A white rectangle has already been drawn, reaching one unit past each edge,
                    // so the outlines never sit on earlier pixels. Hover switches both outlines to
                    // the light green pen; otherwise the dark gray pen is used.
                    if(IsMouseOver)
                    {
                        GoShape.DrawLines(graphics, view, pen, resultPoints1);
                        GoShape.DrawLines(graphics, view, pen, resultPoints2);

                    }
                    else
                    {
                        GoShape.DrawLines(graphics, view, strokePen, resultPoints1);
                        GoShape.DrawLines(graphics, view, strokePen, resultPoints2);

                    }
                }
                finally
                {
                    if (strokePen != null)
                        strokePen.Dispose();
                }
            }
        }

        public override string GetToolTip(GoView view)
        {
            if (TargetEntity != null)
            {
                // Read-only entities get the view text and editable ones the edit text.
                if (!TargetEntity.IsReadOnly)
                    return string.Format(DiagramStrings.GoToolButtonEdit_EditInPopup);
                else
                    return string.Format(DiagramStrings.GoToolButtonEdit_ViewInPopup);
            }
            else return "";
        }

        public override void OnAppearanceChanged()
        {
            // Without an entity there is nothing to select, so activation is ignored.
            if (fCommentEntity == null)
                return;

            // Reports a one-item selection holding this handle's entity to the editor singleton.
            EntityEditor2.Instance.RaiseSelectionChanged(new List<Tordaza.BowTieXP.Data.Entity>(new[] { this.TargetEntity }));
        }

        #endregion

        public override string Label
        {
            get
            {
                return StringTable.GetResourceString(245758);
            }
        }
    }

    internal sealed class MultiEditStackHandle : EntityShape
    {
        #region Private Members

        //-------------------------------------
        private BarrierGroupShape fSelection;
        /// <summary>
        /// True when the selected entities differ in some field; it drives the orange and red
        /// colouring in PaintStackedRectangle.
        /// </summary>
        private bool fShowBorderToIndicateSelected = false;
        private Color orangeButRed = Color.FromArgb(40, 40, 40);
        private Color editableUserCommentOutlineColor = Color.LightGreen;


        #endregion//private members


        internal MultiEditStackHandle(ICollapsibleDiagramView parentEditor, BarrierGroupShape selection)
            : base(parentEditor)
        {
            fSelection = selection;
            // Starts hidden; UpdateVisibility shows it once the selection holds two or more
            // entities.
            Visible = false;
        }

        public BarrierGroupShape Selection
        {
            get { return fSelection; }
        }

        /// <summary>
        /// A group counts as a multi-selection only from two entities up, so with one or zero
        /// entities the handle stays hidden and activation does nothing.
        /// </summary>
        private bool AreEntitiesSelected
        { get { return fSelection.Entities.Count >= 2; } }

        private Tordaza.BowTieXP.Data.Entity[] SelectedEntities
        {
            get { return Selection.Entities.ToArray(); }
        }

        private bool ShowBorderToIndicateSelected
        {
            get { return fShowBorderToIndicateSelected; }
            set
            {
                // Setting the same value again skips InvalidateViews, so only an actual change
                // triggers a repaint.
                if (fShowBorderToIndicateSelected == value) return;
                fShowBorderToIndicateSelected = value;
                InvalidateViews();
            }
        }

        public override string GetCursorName(GoView view)
        {
            return "Hand";
        }

        public override void InitializeShape()
        {
            base.InitializeShape();

            highlightGroup.Remove(highlightFrame);
        }

        #region OnPaint methods

        public override void Paint(Graphics g, GoView view)
        {
            base.Paint(g, view);


            if (!view.IsPrinting)
            {
                // Draws two rectangles, the second shifted 2 right and 3 down, which gives the
                // stacked look; for i = 1 the origin is Position plus (2, 3).
                for (int i = 0; i < 2; i++)
                    PaintStackedRectangle(g, view, new PointF(this.Position.X + 2f * i, this.Position.Y + 3f * i), 1f);
            }
        }


        private void PaintStackedRectangle(Graphics graphics, GoView view, PointF position, float scale)
        {
            using (Brush whiteBrush = new SolidBrush(Color.White))
            using (Brush orangeBrush = new SolidBrush(Color.Orange))
            using (Brush redBrush = new SolidBrush(Color.Red))
            using (Pen strokePen = new Pen(orangeButRed))
            using (Pen pen = new Pen(editableUserCommentOutlineColor))
            {
                ConfigurePen(strokePen, 1f);
                ConfigurePen(pen, 1.5f);

                // By default the fill is white and the outline dark, and flagged differences turn
                // the fill orange. On hover the outline turns light green, except when differences
                // are flagged: then the outline stays dark and the fill turns red.
                Brush fillBrush = whiteBrush;
                if (ShowBorderToIndicateSelected)
                    fillBrush = orangeBrush;

                Pen outlinePen = strokePen;
                if (IsMouseOver)
                {
                    outlinePen = pen;
                    if (ShowBorderToIndicateSelected)
                    {
                        outlinePen = strokePen;
                        fillBrush = redBrush;
                    }
                }

                // Each rectangle takes 73% of the width and 53% of the height, leaving room for
                // the offset copy.
                GoShape.DrawRectangle(graphics, view, outlinePen, fillBrush, position.X, position.Y, Width * 0.73f, Height * 0.53f);
            }
        }

        #endregion

        #region Visibility logic


        public void UpdateVisibility()
        {
            // Visible is set before SetCollapsedValue, so the tooltip and colouring are refreshed
            // whatever the new visibility is.
            Visible = AreEntitiesSelected;

            SetCollapsedValue();
        }

        public override bool Visible
        {
            get
            {
                // In interactive views the handle also hides whenever fewer than two entities are
                // selected, even if base.Visible is true; in other views only the stored flag
                // counts.
                if (IsInteractive)
                    return base.Visible && AreEntitiesSelected;
                else
                    return base.Visible;
            }

            set
            {
                base.Visible = value;
            }
        }

        #endregion//Visibility logic End

        private void SetCollapsedValue()
        {
            // Cleared first, so a single selection, a disabled config option or a mixed-type
            // selection all end with no colouring.
            ShowBorderToIndicateSelected = false;

            // For example, three selected entities give a tooltip formatted with 3 and the first
            // entity's plural type description.
            if (SelectedEntities.Length > 1)
            {
                // if multiselection, show selection info in button tooltip
                ToolTipText =
                    string.Format(DiagramStrings.GoToolButtonEditGroupMembers_Edit01InGroup,
                                  SelectedEntities.Length,
                                  SelectedEntities[0].GetPluralTypeDescription());

                if (Tordaza.BowTieXP.Config.Inst.ShowOrangeMultiEditDiffIncdicators)
                {
                    List<string> texts = new List<string>();
                    List<string> titles = new List<string>();
                    List<System.Type> localizedFieldNames = new List<System.Type>();
                    FindDifferences(SelectedEntities, texts, titles, localizedFieldNames);

                    // Only texts and localizedFieldNames decide the colouring; the titles list is
                    // filled but not consulted here.
                    ShowBorderToIndicateSelected = texts.Count > 0 || localizedFieldNames.Count > 0;
                }
            }
            else
            {
                ToolTipText = "";
            }
        }
        private void FindDifferences(Tordaza.BowTieXP.Data.Entity[] itemsSelected,
                                                                   List<string> texts,
                                                                   List<string> titles,
                                                                   List<System.Type> localizedFieldNames)
        {
            // Entities of different types are not compared, so the lists stay empty and no
            // difference is reported.
            if (!Tordaza.BowTieXP.Data.Entity.AreOfSameEntityType(itemsSelected))
                return;

            EntityComparer.FindDifferences(itemsSelected, texts, titles, localizedFieldNames);
        }

        public override void OnAppearanceChanged()
        {
            // Opens the editor only for a multi-selection of two or more entities.
            if (AreEntitiesSelected)
                BowTieDiagramView.Instance.EditOrShowEntities(SelectedEntities.ToList());
        }

        public override string Label
        {
            get
            {
                return "Edit";
            }
        }
    }
}
