// Stand-in for the outside diagram library Northwoods.Go (not served by any registry).
// Written from the calls the program makes; only those members are declared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go
{
    public interface IGoCollection : IEnumerable<GoObject> { }

    public interface IGoGraphPart
    {
        GoObject GoObject { get; }
    }

    public interface IGoHandle : IGoGraphPart { }

    public interface IGoPort : IGoGraphPart { }

    public interface IGoLink : IGoGraphPart
    {
        IGoPort FromPort { get; set; }
    }

    /// <summary>Base of everything in a document: bounds, flags, parent group, layer and painting.</summary>
    public abstract class GoObject
    {
        // Spots name a point of an object's bounds; the program compares alignment codes against these numbers.
        public const int NoSpot = 0;
        public const int Middle = 1;
        public const int TopLeft = 2;
        public const int TopRight = 4;
        public const int BottomRight = 8;
        public const int BottomLeft = 16;
        public const int MiddleTop = 32;
        public const int TopCenter = 32;
        public const int MiddleRight = 64;
        public const int MiddleBottom = 128;
        public const int MiddleLeft = 256;

        internal const int ChangedBounds = 1;

        private RectangleF bounds = new RectangleF(0, 0, 10, 10);
        private bool visible = true, printable = true, selectable = true, movable = true, resizable = true;
        private bool editable, shadowed, resizesRealtime;
        private GoGroup parent;
        private GoLayer layer;
        private List<GoObject> observers;

        public object UserObject { get; set; }
        public bool Initializing { get; set; }

        // ---- bounds ----
        public virtual RectangleF Bounds
        {
            get { return bounds; }
            set
            {
                RectangleF old = bounds;
                if (old == value) return;
                bounds = value;
                OnBoundsChanged(old, value);
                Changed(ChangedBounds, 0, null, old, 0, null, value);
            }
        }

        /// <summary>Sets the stored bounds without side effects (used when bounds follow from content).</summary>
        internal void SetBoundsInternal(RectangleF r)
        {
            if (bounds == r) return;
            RectangleF old = bounds;
            bounds = r;
            if (parent != null) parent.ChildBoundsChanged();
            if (!Initializing) InvalidateViews();
            AfterBoundsChanged(old);
        }

        internal virtual void OnBoundsChanged(RectangleF old, RectangleF now)
        {
            if (parent != null) parent.ChildBoundsChanged();
            AfterBoundsChanged(old);
        }

        private void AfterBoundsChanged(RectangleF old)
        {
            GoDocument doc = Document;
            if (doc != null)
                foreach (GoView v in doc.Views)
                    if (v.Selection.Contains(this)) v.Selection.RefreshHandles(this);
        }

        public PointF Position
        {
            get { return Bounds.Location; }
            set { RectangleF b = Bounds; Bounds = new RectangleF(value, b.Size); }
        }

        public virtual PointF Location
        {
            get { return Position; }
            set { Position = value; }
        }

        public SizeF Size
        {
            get { return Bounds.Size; }
            set { RectangleF b = Bounds; Bounds = new RectangleF(b.Location, value); }
        }

        public float Width
        {
            get { return Bounds.Width; }
            set { RectangleF b = Bounds; Bounds = new RectangleF(b.X, b.Y, value, b.Height); }
        }

        public float Height
        {
            get { return Bounds.Height; }
            set { RectangleF b = Bounds; Bounds = new RectangleF(b.X, b.Y, b.Width, value); }
        }

        public float Left
        {
            get { return Bounds.X; }
            set { RectangleF b = Bounds; Bounds = new RectangleF(value, b.Y, b.Width, b.Height); }
        }

        public float Top
        {
            get { return Bounds.Y; }
            set { RectangleF b = Bounds; Bounds = new RectangleF(b.X, value, b.Width, b.Height); }
        }

        public float Right
        {
            get { return Bounds.Right; }
        }

        public float Bottom
        {
            get { return Bounds.Bottom; }
        }

        public PointF Center
        {
            get { RectangleF b = Bounds; return new PointF(b.X + b.Width / 2, b.Y + b.Height / 2); }
        }

        internal static PointF SpotPoint(RectangleF b, int spot)
        {
            switch (spot)
            {
                case TopLeft: return new PointF(b.Left, b.Top);
                case TopRight: return new PointF(b.Right, b.Top);
                case BottomRight: return new PointF(b.Right, b.Bottom);
                case BottomLeft: return new PointF(b.Left, b.Bottom);
                case MiddleTop: return new PointF(b.X + b.Width / 2, b.Top);
                case MiddleRight: return new PointF(b.Right, b.Y + b.Height / 2);
                case MiddleBottom: return new PointF(b.X + b.Width / 2, b.Bottom);
                case MiddleLeft: return new PointF(b.Left, b.Y + b.Height / 2);
                default: return new PointF(b.X + b.Width / 2, b.Y + b.Height / 2);
            }
        }

        /// <summary>Moves this object so that its given spot lies on p.</summary>
        public virtual void SetSpotLocation(int spot, PointF p)
        {
            RectangleF b = Bounds;
            PointF s = SpotPoint(b, spot);
            Position = new PointF(b.X + p.X - s.X, b.Y + p.Y - s.Y);
        }

        /// <summary>Moves this object so that its spot lies on the other object's spot.</summary>
        public virtual void SetSpotLocation(int spot, GoObject obj, int otherSpot)
        {
            SetSpotLocation(spot, SpotPoint(obj.Bounds, otherSpot));
        }

        public static RectangleF MakeRect(SizeF s)
        {
            return new RectangleF(0, 0, s.Width, s.Height);
        }

        // ---- flags ----
        public virtual bool Visible
        {
            get { return visible; }
            set { if (visible != value) { visible = value; InvalidateViews(); } }
        }
        public virtual bool Printable { get { return printable; } set { printable = value; } }
        public virtual bool Selectable { get { return selectable; } set { selectable = value; } }
        public virtual bool Movable { get { return movable; } set { movable = value; } }
        public virtual bool Resizable { get { return resizable; } set { resizable = value; } }
        public virtual bool Editable { get { return editable; } set { editable = value; } }
        public virtual bool ResizesRealtime { get { return resizesRealtime; } set { resizesRealtime = value; } }
        public virtual bool Shadowed
        {
            get { return shadowed; }
            set { if (shadowed != value) { shadowed = value; InvalidateViews(); } }
        }

        public virtual bool CanView()
        {
            if (!Visible) return false;
            return parent == null || parent.CanView();
        }

        public virtual bool CanSelect()
        {
            return Selectable && CanView();
        }

        public virtual bool CanMove()
        {
            // This stub checks only the object's own Movable flag. In GoDiagram, CanMove is true
            // only when Movable is set and the object's layer also allows moving objects.
            return Movable;
        }

        public virtual bool CanCopy()
        {
            return CanView();
        }

        // ---- containment ----
        public GoGroup Parent { get { return parent; } }

        internal void SetParent(GoGroup g) { parent = g; }

        public GoLayer Layer
        {
            get { return parent != null ? parent.Layer : layer; }
        }

        internal void SetLayer(GoLayer newLayer)
        {
            GoLayer old = layer;
            layer = newLayer;
            if (old != newLayer) OnLayerChanged(old, newLayer, this);
        }

        public GoDocument Document
        {
            get { GoLayer l = Layer; return l != null ? l.Document : null; }
        }

        public GoView View
        {
            get
            {
                GoLayer l = Layer;
                if (l == null) return null;
                if (l.View != null) return l.View;
                GoDocument doc = l.Document;
                if (doc == null) return null;
                foreach (GoView v in doc.Views)
                    if (!(v is GoOverview)) return v;
                return doc.Views.Count > 0 ? doc.Views[0] : null;
            }
        }

        public bool IsInDocument { get { return Document != null; } }

        /// <summary>The top-level object this one is part of (itself when it has no parent).</summary>
        public GoObject ParentNode
        {
            get
            {
                GoObject o = this;
                while (o.parent != null) o = o.parent;
                return o;
            }
        }

        /// <summary>Called when the object enters or leaves a layer; groups pass it on to their children.</summary>
        protected virtual void OnLayerChanged(GoLayer oldlayer, GoLayer newlayer, GoObject mainObj)
        {
        }

        internal void RaiseLayerChanged(GoLayer oldlayer, GoLayer newlayer, GoObject mainObj)
        {
            OnLayerChanged(oldlayer, newlayer, mainObj);
        }

        public virtual void Remove()
        {
            if (parent != null) parent.Remove(this);
            else if (layer != null) layer.Remove(this);
        }

        public void AddObserver(GoObject obj)
        {
            if (obj == null) return;
            if (observers == null) observers = new List<GoObject>();
            if (!observers.Contains(obj)) observers.Add(obj);
        }

        public GoCollectionEnumerator Observers
        {
            get { return new GoCollectionEnumerator(observers != null ? observers.ToArray() : new GoObject[0]); }
        }

        // ---- change notification ----
        public virtual void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            if (!Initializing) InvalidateViews();
        }

        /// <summary>Applies a recorded change in either direction.</summary>
        public virtual void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            if (e.SubHint == ChangedBounds) Bounds = undo ? e.OldRect : e.NewRect;
        }

        public void InvalidateViews()
        {
            GoLayer l = Layer;
            if (l == null) return;
            if (l.View != null) l.View.InvalidateView();
            else if (l.Document != null) l.Document.InvalidateViews();
        }

        // ---- painting and picking ----
        public virtual void Paint(Graphics g, GoView view)
        {
        }

        public virtual RectangleF ExpandPaintBounds(RectangleF rect, GoView view)
        {
            if (Shadowed)
            {
                SizeF off = GetShadowOffset(view);
                rect = RectangleF.Union(rect, new RectangleF(rect.X + off.Width, rect.Y + off.Height, rect.Width, rect.Height));
            }
            return rect;
        }

        public virtual bool ContainsPoint(PointF p)
        {
            RectangleF b = Bounds;
            return p.X >= b.X && p.X <= b.Right && p.Y >= b.Y && p.Y <= b.Bottom;
        }

        /// <summary>Returns the object hit at p; with selectableOnly the nearest selectable ancestor.</summary>
        public virtual GoObject Pick(PointF p, bool selectableOnly)
        {
            if (!CanView() || !ContainsPoint(p)) return null;
            if (!selectableOnly) return this;
            for (GoObject o = this; o != null; o = o.parent)
                if (o.CanSelect()) return o;
            return null;
        }

        public virtual string GetToolTip(GoView view)
        {
            return null;
        }

        public virtual string GetCursorName(GoView view)
        {
            return null;
        }

        public virtual bool OnSingleClick(GoInputEventArgs evt, GoView view)
        {
            return false;
        }

        public virtual bool OnEnterLeave(GoObject from, GoObject to, GoView view)
        {
            return false;
        }

        // ---- selection handles ----
        public virtual void AddSelectionHandles(GoSelection sel, GoObject selectedObj)
        {
            sel.RemoveHandles(this);
            sel.CreateBoundingHandle(this, selectedObj);
        }

        public virtual IGoHandle CreateBoundingHandle()
        {
            GoBoundingHandle h = new GoBoundingHandle(this);
            RectangleF b = Bounds;
            b.Inflate(2, 2);
            h.Bounds = b;
            return h;
        }

        // ---- shadows ----
        private static readonly Brush shadowBrush = new SolidBrush(Color.FromArgb(64, 0, 0, 0));

        public virtual SizeF GetShadowOffset(GoView view)
        {
            return new SizeF(5, 5);
        }

        public virtual Brush GetShadowBrush(GoView view)
        {
            return shadowBrush;
        }

        public virtual Pen GetShadowPen(GoView view, float width)
        {
            return new Pen(Color.FromArgb(64, 0, 0, 0), width);
        }
    }

    /// <summary>The default selection handle: an outline with corner boxes around the selected object.</summary>
    internal sealed class GoBoundingHandle : GoShape, IGoHandle
    {
        private readonly GoObject owner;

        internal GoBoundingHandle(GoObject owner)
        {
            this.owner = owner;
            Selectable = false;
            Pen = new Pen(Color.DodgerBlue, 1);
            Brush = null;
        }

        GoObject IGoGraphPart.GoObject { get { return this; } }

        internal GoObject Owner { get { return owner; } }

        public override GoObject Pick(PointF p, bool selectableOnly)
        {
            return null;
        }

        public override void Paint(Graphics g, GoView view)
        {
            RectangleF b = Bounds;
            DrawRectangle(g, view, Pen, null, b.X, b.Y, b.Width, b.Height);
            const float s = 6;
            using (Brush fill = new SolidBrush(Color.White))
                foreach (int spot in new[] { TopLeft, TopRight, BottomRight, BottomLeft })
                {
                    PointF c = SpotPoint(b, spot);
                    DrawRectangle(g, view, Pen, fill, c.X - s / 2, c.Y - s / 2, s, s);
                }
        }
    }

    public enum GoPickInRectangleStyle { AnyIntersectsBounds }

    public enum GoViewScrollBarVisibility { IfNeeded, Hide }

    /// <summary>Mouse input in document and view coordinates.</summary>
    public class GoInputEventArgs : EventArgs
    {
        public PointF DocPoint { get; set; }
        public Point ViewPoint { get; set; }
        public System.Windows.Forms.MouseEventArgs MouseEventArgs { get; set; }
        public System.Windows.Forms.MouseButtons Buttons { get; set; }
        public System.Windows.Forms.Keys Modifiers { get; set; }
        public bool Shift { get { return (Modifiers & System.Windows.Forms.Keys.Shift) != 0; } }
        public bool Control { get { return (Modifiers & System.Windows.Forms.Keys.Control) != 0; } }
        public bool Alt { get { return (Modifiers & System.Windows.Forms.Keys.Alt) != 0; } }
        public bool IsContextButton { get { return (Buttons & System.Windows.Forms.MouseButtons.Right) != 0; } }

        internal GoInputEventArgs Copy()
        {
            return (GoInputEventArgs)MemberwiseClone();
        }
    }

    public class GoObjectEventArgs : GoInputEventArgs
    {
        public GoObjectEventArgs(GoObject obj, GoInputEventArgs input)
        {
            GoObject = obj;
            if (input == null) return;
            DocPoint = input.DocPoint;
            ViewPoint = input.ViewPoint;
            MouseEventArgs = input.MouseEventArgs;
            Buttons = input.Buttons;
            Modifiers = input.Modifiers;
        }

        public GoObject GoObject { get; private set; }
    }

    public class GoSelectionEventArgs : EventArgs
    {
        public GoSelectionEventArgs(GoObject obj) { GoObject = obj; }
        public GoObject GoObject { get; private set; }
    }

    public class GoChangedEventArgs : EventArgs
    {
        public int SubHint { get; set; }
        public RectangleF OldRect { get; set; }
        public RectangleF NewRect { get; set; }

        public SizeF GetSize(bool undo)
        {
            return undo ? OldRect.Size : NewRect.Size;
        }
    }

    public delegate void GoObjectEventHandler(object sender, GoObjectEventArgs e);
    public delegate void GoInputEventHandler(object sender, GoInputEventArgs e);
    public delegate void GoSelectionEventHandler(object sender, GoSelectionEventArgs e);

    /// <summary>Enumerates a fixed list of objects.</summary>
    public struct GoCollectionEnumerator : IEnumerator<GoObject>
    {
        private readonly GoObject[] items;
        private int index;

        internal GoCollectionEnumerator(GoObject[] items)
        {
            this.items = items;
            index = -1;
        }

        public GoObject Current { get { return items[index]; } }
        object IEnumerator.Current { get { return Current; } }
        public bool MoveNext() { return ++index < items.Length; }
        public void Reset() { index = -1; }
        public void Dispose() { }
        public GoCollectionEnumerator GetEnumerator() { return this; }
    }
}
