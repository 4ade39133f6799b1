// Stand-in for the outside diagram library Northwoods.Go (not served by any registry).
// Mouse tools run by a view: the default tool that starts the others, dragging, zooming and the context click.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go
{
    /// <summary>A mode of mouse handling in a view. A tool ends when the button is released unless it overrides DoMouseUp.</summary>
    public abstract class GoTool
    {
        protected GoTool(GoView view)
        {
            View = view;
        }

        public GoView View { get; set; }
        public GoSelection Selection { get { return View.Selection; } }
        public GoObject CurrentObject { get; set; }
        public GoInputEventArgs FirstInput { get { return View.FirstInput; } }
        public GoInputEventArgs LastInput { get { return View.LastInput; } }

        public virtual bool CanStart()
        {
            return true;
        }

        public virtual void Start() { }
        public virtual void Stop() { }
        public virtual void DoMouseDown() { }
        public virtual void DoMouseMove() { }

        public virtual void DoMouseUp()
        {
            StopTool();
        }

        /// <summary>Hands the mouse back to the view's default tool.</summary>
        public virtual void StopTool()
        {
            if (View.Tool == this) View.Tool = null;
        }

        /// <summary>Whether the mouse has moved further from where the button went down than a click allows.</summary>
        public virtual bool IsBeyondDragSize()
        {
            if (FirstInput == null || LastInput == null) return false;
            Size s = SystemInformation.DragSize;
            return Math.Abs(LastInput.ViewPoint.X - FirstInput.ViewPoint.X) > s.Width / 2
                || Math.Abs(LastInput.ViewPoint.Y - FirstInput.ViewPoint.Y) > s.Height / 2;
        }
    }

    /// <summary>The default tool: starts the first mouse tool that can start, else handles clicks and hovering.</summary>
    internal sealed class GoToolManager : GoTool
    {
        internal GoToolManager(GoView view) : base(view) { }

        private bool TryStart(IList<GoTool> tools, Action<GoTool> run)
        {
            foreach (GoTool t in new List<GoTool>(tools))
            {
                if (!t.CanStart()) continue;
                View.Tool = t;
                run(t);
                return true;
            }
            return false;
        }

        public override void DoMouseDown()
        {
            TryStart(View.MouseDownTools, t => t.DoMouseDown());
        }

        public override void DoMouseMove()
        {
            if (LastInput.Buttons == MouseButtons.None) { View.DoHover(LastInput); return; }
            TryStart(View.MouseMoveTools, t => t.DoMouseMove());
        }

        public override void DoMouseUp()
        {
            if (TryStart(View.MouseUpTools, t => t.DoMouseUp())) return;
            if (!LastInput.IsContextButton && !IsBeyondDragSize()) View.DoClick(LastInput);
        }
    }

    /// <summary>Moves the selection with the mouse; derived tools may do the moving themselves.</summary>
    public class GoToolDragging : GoTool
    {
        private readonly Dictionary<GoObject, PointF> startPositions = new Dictionary<GoObject, PointF>();

        public GoToolDragging(GoView view) : base(view)
        {
            HidesSelectionHandles = true;
        }

        public bool HidesSelectionHandles { get; set; }

        public override bool CanStart()
        {
            if (LastInput.IsContextButton || !View.CanMoveObjects() || !IsBeyondDragSize()) return false;
            GoObject o = View.PickObject(true, false, FirstInput.DocPoint, true);
            return o != null && o.CanMove();
        }

        public override void Start()
        {
            CurrentObject = View.PickObject(true, false, FirstInput.DocPoint, true);
            if (CurrentObject == null) return;
            if (!Selection.Contains(CurrentObject)) Selection.Select(CurrentObject);
            startPositions.Clear();
            foreach (GoObject o in Selection)
                if (o.CanMove()) startPositions[o] = o.Position;
            if (HidesSelectionHandles) Selection.SetHandlesHidden(true);
        }

        public override void DoMouseMove()
        {
            if (startPositions.Count > 0)
            {
                float dx = LastInput.DocPoint.X - FirstInput.DocPoint.X, dy = LastInput.DocPoint.Y - FirstInput.DocPoint.Y;
                foreach (KeyValuePair<GoObject, PointF> kv in startPositions)
                    kv.Key.Position = new PointF(kv.Value.X + dx, kv.Value.Y + dy);
            }
            View.DoAutoScroll(LastInput.ViewPoint);
        }

        public override void DoMouseUp()
        {
            View.StopAutoScroll();
            bool moved = IsBeyondDragSize();
            StopTool();
            if (moved) View.RaiseSelectionMoved();
        }

        public override void Stop()
        {
            startPositions.Clear();
            View.StopAutoScroll();
            Selection.SetHandlesHidden(false);
        }
    }

    /// <summary>Drags out a box and zooms the view to it.</summary>
    public class GoToolZooming : GoTool
    {
        public GoToolZooming(GoView view) : base(view) { }

        private Rectangle Box()
        {
            Point a = FirstInput.ViewPoint, b = LastInput.ViewPoint;
            return Rectangle.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
        }

        public override void DoMouseMove()
        {
            View.DrawXorBox(Box(), true);
        }

        public override void DoMouseUp()
        {
            Rectangle r = Box();
            View.DrawXorBox(r, false);
            if (r.Width > 4 && r.Height > 4) View.DocExtent = View.ConvertViewToDoc(r);
            StopTool();
        }

        public override void Stop()
        {
            View.DrawXorBox(Rectangle.Empty, false);
        }
    }

    /// <summary>The context (right) click: selects the object under the mouse and tells the view's listeners.</summary>
    public class GoToolContext : GoTool
    {
        public GoToolContext(GoView view) : base(view)
        {
            SingleSelection = true;
        }

        /// <summary>Whether a context click on an unselected object makes it the only selected object.</summary>
        public bool SingleSelection { get; set; }

        public override bool CanStart()
        {
            return LastInput.IsContextButton;
        }

        public override void DoMouseUp()
        {
            GoObject obj = View.PickObject(true, false, LastInput.DocPoint, true);
            if (obj != null)
            {
                if (!Selection.Contains(obj))
                {
                    if (SingleSelection) Selection.Select(obj);
                    else Selection.Add(obj);
                }
                View.RaiseObjectContextClicked(obj, LastInput);
            }
            else
                View.RaiseBackgroundContextClicked(LastInput);
            StopTool();
        }
    }
}
