using System;
using System.Drawing;
using Northwoods.Go;

namespace ActionEnumeration
{
    /// <summary>
    /// Performs a rubber-band selection: objects touching the dynamic rectangle
    /// are selected.  When enabled, the selection is cleared on start unless
    /// the Control key is pressed.
    /// </summary>
    public sealed class RubberBandSelectTool : GoTool
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool enabled;
        /// <summary>true if the this tool is enabled</summary>
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        #region constructors

        /// <summary>Constructs a RubberBandSelectTool.</summary>
        public RubberBandSelectTool(GoView view) : base(view)
        {
        }
        #endregion constructors
        
        /// <summary>Indicates whether this tool can start now.</summary>
        public override bool CanStart()
        {
            // The tool can start only while Enabled.
            return Enabled;
        }

        /// <summary>Starts the tool when the mouse button is pressed.</summary>
        public override void DoMouseDown()
        {
            // Start is called here because the base mouse-down does not start the tool.
            Start(); // need to call Start explicitly, which is base behavior
            base.DoMouseDown();
        }

        /// <summary>This tool starts when the user presses the left mouse button.</summary>
        public override void Start() // change selection
        {
            if (Enabled)
            {
                // The band starts as an empty rectangle at the first mouse point, in view
                // coordinates.
                dragRect = new Rectangle(FirstInput.ViewPoint.X, FirstInput.ViewPoint.Y, 0, 0);

                // Holding Control adds to the existing selection. Otherwise the selection is
                // cleared, and the view is refreshed to remove its handles.
                if (!FirstInput.Control && !Selection.IsEmpty)
                {  // clear selection
                    Selection.Clear();
                    View.Refresh();
                }
            }
            base.Start();
        }

        /// <summary>Draws the rubber band to where the mouse is.</summary>
        public override void DoMouseMove()
        {
            dragRect = GetSelectionRectangle();
            // The band is drawn as an XOR box, and Stop erases it by drawing with false.
            View.DrawXorBox(dragRect, true);
            // Scrolls the view when the mouse nears its edge during the drag.
            View.DoAutoScroll(LastInput.ViewPoint);
            base.DoMouseMove();
        }

        private Rectangle dragRect;

        /// <summary>Selects the objects in the rubber band when the mouse button is released.</summary>
        public override void DoMouseUp()
        {
            if (Enabled)
            {
                dragRect = GetSelectionRectangle();
                // SelectInRectangle works in document coordinates, so the view rectangle is
                // converted back.
                RectangleF r = View.ConvertViewToDoc(dragRect);
                View.SelectInRectangle(r);
            }
            base.DoMouseUp();
        }

        /// <summary>Removes the rubber band and stops auto scrolling.</summary>
        public override void Stop()
        {
            View.DrawXorBox(dragRect, false);
            View.StopAutoScroll();
        }

        /// <summary>
        /// Gets an up-to-date rectangle for the rubberband, using the first
        /// mouse down point and the last mouse move/up point as its two
        /// defining points.
        /// </summary>
        /// <returns>The view rectangle of the rubberband.</returns>
        public Rectangle GetSelectionRectangle()
        {
            PointF s = FirstInput.DocPoint;
            PointF cur = LastInput.DocPoint;
            // The corners are normalised so that a drag in any direction gives a positive size.
            // For example, first (50,80) and last (20,100) give x 20, y 80, width 30, height 20.
            float x = Math.Min(cur.X, s.X);
            float y = Math.Min(cur.Y, s.Y);
            float w = Math.Abs(cur.X - s.X);
            float h = Math.Abs(cur.Y - s.Y);
            RectangleF r = new RectangleF(x, y, w, h);
            // The rectangle is built from document points and then converted to view coordinates,
            // so the band stays anchored to the document while the view auto-scrolls.
            return View.ConvertDocToView(r);
        }
    }
}
