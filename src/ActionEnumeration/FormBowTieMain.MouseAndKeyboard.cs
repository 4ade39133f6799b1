/*
 * Shows where a dragged item would land in a timeline grid, and also provides a 32-bit string
 * hash. UpdateFromSelection picks the band's horizontal extent, first from the first actor the
 * layout can hit-test and then from any selected actor shape, reads the view's anchor point and
 * calls Locate. Locate turns that point into a column and row, decides whether it lies near the
 * row's top or bottom edge, and has RebuildGraphics fill a child group with a white band and two
 * dashed strokes. Setting Visible puts the shape on the foreground layer, and Hide, which also
 * serves as the indicator's Reset, takes it off again.
 */
namespace ActionEnumeration
{
    using System;
using System.Drawing;
using Northwoods.Go;
using Tordaza.BowTieXP.Data.Incidents;

    internal sealed class TimelineIndicator : GoShape, IDropIndicator
    {
        private TimelineDiagramControl _timelineView;
        private ColumnLayout _tl;
        private GoGroup _goItems;
        private GoRectangle incHole;
        private GoStroke goStroke1;
        private GoStroke goStroke2;
        /// <summary>
        /// Placement found by the last Locate; it is None before the first call and after Hide.
        /// </summary>
        private TimelineDiagramControl.DropPlacement _markerType = TimelineDiagramControl.DropPlacement.None;
        /// <summary>
        /// Grid indices and pixel geometry cached by Locate for RebuildGraphics; each stays -1
        /// until Locate first runs.
        /// </summary>
        private int X1 = -1;
        private int Y1 = -1;
        private int Y2 = -1;
        private int Y1Hole = -1;
        private int X1Hole = -1;
        private int Height1Hole = -1;
        /// <summary>
        /// Anchor point that UpdateFromSelection reads and Locate consumes.
        /// </summary>
        private Point WhereTemp = new Point();
        /// <summary>
        /// Left edge and base width of the band; RebuildGraphics draws the band three times this
        /// wide.
        /// </summary>
        private float GivenWidth=0;
        private float GivenX = 0;

        public TimelineIndicator(ColumnLayout aTL, TimelineDiagramControl aView)
        {
            _timelineView = aView;
            _tl = aTL;

            Size = new SizeF(0, 0);
            // The strokes are given this same Pen object, so changing it also restyles them.
            Pen = new Pen(new SolidBrush(Color.Blue), 1.5f);
            Pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            Brush = new SolidBrush(Color.FromArgb(50, Color.RoyalBlue));
            Location = new System.Drawing.PointF(100, 100);

            _goItems = new GoGroup();
            _goItems.Selectable = false;
            goStroke1 = new GoStroke();
            goStroke2 = new GoStroke();

            incHole = new GoRectangle();
            incHole.Brush = new SolidBrush(Color.White);
            incHole.Pen = null;

        }

        public override void Paint(Graphics g, GoView view)
        {
            if (view.IsPrinting)
                return;

            // Only the child group is drawn; base is not called, so the shape's own brush is never
            // painted.
            _goItems.Paint(g, view);
        }

        public void UpdateFromSelection()
        {
            // Reset before the early returns, so Side reads None whenever no layout is
            // available.
            _markerType = TimelineDiagramControl.DropPlacement.None;

            if (_timelineView == null || _tl == null)
                return;

            // With fewer than two rows the method returns here, and Visible and the targets keep
            // their earlier values.
            if (_tl.GridSize.Height <= 1)
                return;

            GivenX = _timelineView.View.DocPosition.X;
            GivenWidth = _tl.RowHeaderWidth;

            if (_tl.Diagram != null)
            {
                // The break means only the first actor with a hit-test result sets the extent.
                foreach (TimelineActor aInv in _tl.Diagram.TimelineActors)
                {
                    var aObj = _tl.HitTest(aInv);

                    if (aObj != null)
                    {
                        GivenX = aObj.Position.X;
                        GivenWidth = aObj.Width;
                        break;
                    }
                }
            }
            // override - if some item is selected, highlight it!
            foreach (GoObject obj in _timelineView.View.Selection)
            {
                var goBase = obj as DiagramItem;

                // emphasize a selected actor that is not emphasized yet
                if (goBase is TimelineActorShape && goBase != null)
                {
                    if (goBase.Emphasized == false)
                    {
                        goBase.Emphasized = true;
                        goBase.RefreshAll();
                    }
                    // Each selected actor shape overwrites these, so with several selected the
                    // last one enumerated wins, overriding the hit-test result.
                    GivenWidth = goBase.Width;
                    GivenX = goBase.Position.X;
                }
            }


            // The cast throws InvalidCastException if the layout's view is not an AnchorProvider.
            WhereTemp = ((AnchorProvider)_tl.View).GetAnchorPoint();
            Locate();
        }

        public TimelineDiagramControl.DropPlacement Side { get => _markerType; }
        TimelineDiagramControl.DropPlacement IDropIndicator.Placement { get { return Side; } }
        void IDropIndicator.Reset() { Hide(); }

        private void Locate()
        {
            Size aSize = _tl.GridSize;

            // The guard in UpdateFromSelection makes this at least 1.
            int lastRow = aSize.Height - 1;


            int XHole = WhereTemp.X;
            int YHole = WhereTemp.Y;

            X1 = _tl.GetColumnIndexAt(XHole);
            Y1 = _tl.GetRowIndexAt(YHole);

            // The two negative results from the row lookup are mapped onto the first and last row,
            // so Y1 is always a valid row index.
            if (Y1 == -1)
                Y1 = 0;
            else if (Y1 == -2)
                Y1 = lastRow;

            TargetX = X1;
            TargetY = Y1;

            // Y1Hole starts as the row's top edge and is moved to its bottom edge when the
            // placement is After.
            Y1Hole = (Int32)_tl.GetRowTop(Y1);
            X1Hole = (Int32)_tl.RowHeaderWidth;
            Y2 = (Int32)Math.Round(_tl.ColumnHeaderHeight);
            Height1Hole = (Int32)_tl.GetRowHeight(Y1);

            int holeTop = Y1Hole;
            int holeBottom = Y1Hole + Height1Hole;

            // see what we are pointing at. Set the status
            _markerType = TimelineDiagramControl.DropPlacement.None;

            // The top band is tested first, so on a level shorter than six margins the left side
            // wins. Example: top 100, height 40, margin 4 gives left below y 112, right above y
            // 128, and None between.
            if (YHole < holeTop + 3 * _tl.CellPadding)
            {
                _markerType = TimelineDiagramControl.DropPlacement.Before;
            }
            else if (YHole > holeBottom - 3 * _tl.CellPadding)
            {
                _markerType = TimelineDiagramControl.DropPlacement.After;
                Y1Hole = holeBottom;
            }

            RebuildGraphics();

            // Set even when the placement is None, in which case the group stays empty and
            // nothing is painted.
            Visible = true;
        }

        // the marker is built from GoObjects that are created once, then positioned and shown or hidden
        protected void RebuildGraphics()
        {
            // While Initializing is set, the group keeps whatever it held before.
            if (Initializing)
                return;

            // The same three objects are added again on each rebuild, so clearing first keeps them
            // from appearing twice.
            _goItems.Clear();

            // check on the Status
            if (_markerType == TimelineDiagramControl.DropPlacement.Before || _markerType == TimelineDiagramControl.DropPlacement.After)
            {
                float w1 = 15f;
                float w = 3 * GivenWidth;

                float xp = GivenX;
                // The 15-unit band is centred on the row edge in Y1Hole.
                float yp = Y1Hole - (0.5f * w1);

                float w2 = w;
                float h2 = w1;

                incHole.Position = new PointF(xp, yp);
                incHole.Size = new SizeF(w2, h2);
                incHole.Brush = new SolidBrush(Color.White);
                incHole.Pen = null;
                _goItems.Add(incHole);

                float wArrow = 11; //the size of the arrow
                float hArrow = 11;

                // Example: GivenX 50, GivenWidth 20, Y1Hole 200 gives a band at (50, 192.5) sized
                // 60 by 15, and this stroke runs along its top edge and then up to (121, 181.5).
                PointF pt1 = new PointF(xp + w2, yp);

                PointF p1 = new PointF(pt1.X + wArrow, pt1.Y - hArrow);
                goStroke1.SetPoints(new PointF[] { incHole.Position, pt1, p1 });
                goStroke1.Pen = this.Pen;
                goStroke1.Style = GoStrokeStyle.RoundedLine;
                _goItems.Add(goStroke1);

                // The second stroke mirrors the first along the band's bottom edge, ending 11
                // units lower and 11 units further right.
                PointF pt2 = new PointF(incHole.Position.X, incHole.Position.Y + h2);
                PointF p3 = new PointF(pt2.X + w2, pt2.Y);
                PointF p4 = new PointF(p3.X + wArrow, p3.Y + hArrow);

                goStroke2.SetPoints(new PointF[] { pt2, p3, p4 });
                goStroke2.Pen = this.Pen;
                goStroke2.Style = GoStrokeStyle.RoundedLine;
                _goItems.Add(goStroke2);

                // the size of the whole thing
                Size = new SizeF(w2 + wArrow, h2 + 2 * hArrow);
                // Continuing the example, the shape becomes 71 by 37 at (50, 178.75), and the
                // group is given the same bounds.
                Position = new System.Drawing.PointF(incHole.Position.X, incHole.Position.Y - hArrow - 0.25F * hArrow);

                _goItems.Position = this.Position;
                _goItems.Size = this.Size;
            }
        }

        public void Hide()
        {
            // Targets go back to -1 so callers can tell that no cell is marked.
            TargetX = -1;
            TargetY = -1;
            _markerType = TimelineDiagramControl.DropPlacement.None;
            Visible = false;
        }

        public override bool Visible
        {
            get => base.Visible;

            set
            {
                // Layer membership changes only when the value actually changes, but base.Visible
                // is assigned in every case.
                if (Visible != value)
                {
                    if ((_timelineView != null) && (_timelineView.View != null))
                    {
                        if (value == true)
                        {
                            // The Foreground layer is preferred, and the default layer is used if
                            // it is missing; any other layer is left first so the shape is never
                            // in two layers at once.
                            GoLayer layer = _timelineView.View.Layers.Find(LayerNames.Foreground);
                            if (layer == null)
                                layer = _timelineView.View.Layers.Default;

                            if (Layer != null && Layer != layer)
                                Layer.Remove(this);

                            layer.Add(this);
                        }
                        else
                        {
                            if (Layer != null)
                                Layer.Remove(this);
                        }
                    }
                }

                base.Visible = value;
            }
        }

        /// <summary>
        /// Column and row found by the last Locate, -1 after Hide, and 0 before either runs.
        /// </summary>
        public int TargetX { get; private set; }
        public int TargetY { get; private set; }
    }

    internal sealed class Hashing
    {
        /// <summary>
        /// FNV-1a over UTF-16 code units rather than bytes; a null string gives 0 and an empty
        /// string gives 2166136261.
        /// </summary>
        internal static uint Fnv1aHash(string s)
        {
            uint hash = 0;
            const uint prime = 16777619;

            if (s != null)
            {
                hash = 2166136261;
                for (int i = 0; i < s.Length; i++)
                {
                    // In C#'s default unchecked context, the multiplication wraps modulo 2^32.
                    hash = (s[i] ^ hash) * prime;
                }
            }

            return hash;
        }
    }
}
