// Stand-in for the outside diagram library Northwoods.Go (not served by any registry).
// Groups, collections, selection, layers and documents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go
{
    /// <summary>An object made of child objects, painted and picked in order; its bounds are the union of theirs.</summary>
    public class GoGroup : GoObject, IEnumerable<GoObject>
    {
        private readonly List<GoObject> children = new List<GoObject>();
        private bool moving;

        public virtual void Add(GoObject o)
        {
            Insert(children.Count, o);
        }

        public virtual void Insert(int i, GoObject o)
        {
            if (o == null || o == this) return;
            GoLayer oldLayer = o.Layer;
            if (o.Parent != null) o.Parent.Remove(o);
            else if (o.Layer != null) o.Layer.Remove(o);
            children.Insert(Math.Max(0, Math.Min(i, children.Count)), o);
            o.SetParent(this);
            if (Layer != oldLayer) o.RaiseLayerChanged(oldLayer, Layer, o);
            ChildBoundsChanged();
            InvalidateViews();
        }

        public virtual bool Remove(GoObject o)
        {
            if (o == null || !children.Remove(o)) return false;
            GoLayer l = Layer;
            InvalidateViews();
            o.SetParent(null);
            if (l != null) o.RaiseLayerChanged(l, null, o);
            ChildBoundsChanged();
            return true;
        }

        public virtual void Clear()
        {
            for (int i = children.Count - 1; i >= 0; i--) Remove(children[i]);
        }

        public GoCollectionEnumerator GetEnumerator()
        {
            return new GoCollectionEnumerator(children.ToArray());
        }

        IEnumerator<GoObject> IEnumerable<GoObject>.GetEnumerator() { return GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        internal void ChildBoundsChanged()
        {
            if (moving || children.Count == 0) return;
            RectangleF r = children[0].Bounds;
            for (int i = 1; i < children.Count; i++) r = RectangleF.Union(r, children[i].Bounds);
            SetBoundsInternal(r);
        }

        internal override void OnBoundsChanged(RectangleF old, RectangleF now)
        {
            // Moving or resizing the group moves and scales its children with it.
            moving = true;
            try
            {
                foreach (GoObject c in children.ToArray())
                {
                    RectangleF cb = c.Bounds;
                    PointF p = GoShape.MapPoint(cb.Location, old, now);
                    float sx = old.Width != 0 ? now.Width / old.Width : 1, sy = old.Height != 0 ? now.Height / old.Height : 1;
                    c.Bounds = new RectangleF(p.X, p.Y, cb.Width * sx, cb.Height * sy);
                }
            }
            finally { moving = false; }
            base.OnBoundsChanged(old, now);
        }

        protected override void OnLayerChanged(GoLayer oldlayer, GoLayer newlayer, GoObject mainObj)
        {
            base.OnLayerChanged(oldlayer, newlayer, mainObj);
            foreach (GoObject c in children.ToArray()) c.RaiseLayerChanged(oldlayer, newlayer, mainObj);
        }

        public override void Paint(Graphics g, GoView view)
        {
            foreach (GoObject c in children.ToArray())
                if (c.CanView() && (view == null || !view.IsPrinting || c.Printable)) c.Paint(g, view);
        }

        public override bool ContainsPoint(PointF p)
        {
            foreach (GoObject c in children)
                if (c.CanView() && c.ContainsPoint(p)) return true;
            return false;
        }

        public override GoObject Pick(PointF p, bool selectableOnly)
        {
            if (!CanView()) return null;
            for (int i = children.Count - 1; i >= 0; i--)
            {
                GoObject hit = children[i].Pick(p, selectableOnly);
                if (hit != null) return hit;
            }
            return null;
        }
    }

    /// <summary>An ordered set of objects.</summary>
    public class GoCollection : IGoCollection
    {
        private readonly List<GoObject> items = new List<GoObject>();

        public virtual void Add(GoObject o)
        {
            if (o != null && !items.Contains(o)) items.Add(o);
        }

        public virtual bool Remove(GoObject o)
        {
            return items.Remove(o);
        }

        public virtual bool Contains(GoObject o)
        {
            return items.Contains(o);
        }

        public virtual void Clear()
        {
            items.Clear();
        }

        public virtual void AddRange(IGoCollection c)
        {
            if (c == null) return;
            foreach (GoObject o in new List<GoObject>(c)) Add(o);
        }

        public virtual int Count { get { return items.Count; } }
        public bool IsEmpty { get { return Count == 0; } }
        public GoObject First { get { return items.Count > 0 ? items[0] : null; } }

        public GoCollectionEnumerator GetEnumerator()
        {
            return new GoCollectionEnumerator(items.ToArray());
        }

        IEnumerator<GoObject> IEnumerable<GoObject>.GetEnumerator() { return GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>The objects selected in a view; each selected object gets handles in the view's default layer.</summary>
    public class GoSelection : GoCollection
    {
        private readonly GoView view;
        private readonly Dictionary<GoObject, List<IGoHandle>> handles = new Dictionary<GoObject, List<IGoHandle>>();
        private bool handlesHidden;

        public GoSelection(GoView view)
        {
            this.view = view;
        }

        public GoView View { get { return view; } }

        public override void Add(GoObject o)
        {
            if (o == null || Contains(o)) return;
            base.Add(o);
            if (view != null) o.AddSelectionHandles(this, o);
            if (view != null) view.RaiseObjectGotSelection(o);
        }

        public override bool Remove(GoObject o)
        {
            if (!base.Remove(o)) return false;
            RemoveHandles(o);
            if (view != null) view.RaiseObjectLostSelection(o);
            return true;
        }

        public override void Clear()
        {
            foreach (GoObject o in this) Remove(o);
        }

        /// <summary>Makes obj the only selected object.</summary>
        internal void Select(GoObject obj)
        {
            foreach (GoObject o in this) if (o != obj) Remove(o);
            Add(obj);
        }

        public virtual void AddHandle(GoObject obj, IGoHandle handle)
        {
            if (obj == null || handle == null) return;
            List<IGoHandle> list;
            if (!handles.TryGetValue(obj, out list)) handles[obj] = list = new List<IGoHandle>();
            list.Add(handle);
            GoObject h = handle.GoObject;
            if (h != null && view != null && h.Layer == null)
            {
                view.Layers.Default.Add(h);
                if (handlesHidden) h.Visible = false;
            }
        }

        public virtual void RemoveHandles(GoObject obj)
        {
            List<IGoHandle> list;
            if (obj == null || !handles.TryGetValue(obj, out list)) return;
            handles.Remove(obj);
            foreach (IGoHandle h in list)
                if (h.GoObject != null) h.GoObject.Remove();
        }

        public virtual IGoHandle CreateBoundingHandle(GoObject obj, GoObject selectedObj)
        {
            IGoHandle h = obj.CreateBoundingHandle();
            if (h != null) AddHandle(obj, h);
            return h;
        }

        public virtual void OnGotFocus()
        {
            if (view != null) view.InvalidateView();
        }

        public virtual void OnLostFocus()
        {
            if (view != null) view.InvalidateView();
        }

        /// <summary>Re-creates the handles of an object that moved or changed size.</summary>
        internal void RefreshHandles(GoObject obj)
        {
            if (view != null && handles.ContainsKey(obj)) obj.AddSelectionHandles(this, obj);
        }

        internal void SetHandlesHidden(bool hidden)
        {
            handlesHidden = hidden;
            foreach (List<IGoHandle> list in handles.Values)
                foreach (IGoHandle h in list)
                    if (h.GoObject != null) h.GoObject.Visible = !hidden;
        }
    }

    /// <summary>Enumerates the objects of a layer in paint order.</summary>
    public struct GoLayerEnumerator : IEnumerator<GoObject>
    {
        private readonly GoObject[] items;
        private int index;

        internal GoLayerEnumerator(GoObject[] items)
        {
            this.items = items;
            index = -1;
        }

        public GoObject Current { get { return items[index]; } }
        object IEnumerator.Current { get { return Current; } }
        public bool MoveNext() { return ++index < items.Length; }
        public void Reset() { index = -1; }
        public void Dispose() { }
    }

    /// <summary>An ordered list of top-level objects, belonging to a document or to a view.</summary>
    public class GoLayer : IGoCollection
    {
        private readonly List<GoObject> items = new List<GoObject>();

        internal GoLayer(GoDocument document, GoView view)
        {
            Document = document;
            View = view;
        }

        public GoDocument Document { get; private set; }
        internal GoView View { get; private set; }
        public object Identifier { get; set; }

        public void Add(GoObject o)
        {
            if (o == null || o.Layer == this && o.Parent == null) return;
            GoLayer old = o.Layer;
            if (o.Parent != null) o.Parent.Remove(o);
            else if (old != null) old.RemoveOnly(o);
            items.Add(o);
            o.SetLayer(this);
            o.InvalidateViews();
        }

        private void RemoveOnly(GoObject o)
        {
            o.InvalidateViews();
            items.Remove(o);
        }

        public bool Remove(GoObject o)
        {
            if (o == null || o.Parent != null || !items.Contains(o)) return false;
            RemoveOnly(o);
            o.SetLayer(null);
            if (Document != null) foreach (GoView v in Document.Views) v.Selection.Remove(o);
            else if (View != null) View.Selection.Remove(o);
            return true;
        }

        internal void Clear()
        {
            foreach (GoObject o in items.ToArray()) Remove(o);
        }

        internal int Count { get { return items.Count; } }

        /// <summary>True while the layer holds no objects.</summary>
        public bool IsEmpty { get { return items.Count == 0; } }

        public GoLayerEnumerator GetEnumerator()
        {
            return new GoLayerEnumerator(items.ToArray());
        }

        IEnumerator<GoObject> IEnumerable<GoObject>.GetEnumerator() { return GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>The object at p, topmost first; selection handles are not picked.</summary>
        internal GoObject Pick(PointF p, bool selectableOnly)
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i] is IGoHandle) continue;
                GoObject hit = items[i].Pick(p, selectableOnly);
                if (hit != null) return hit;
            }
            return null;
        }
    }

    /// <summary>Layers in paint order: earlier layers are painted first, beneath later ones.</summary>
    public class GoLayerCollection : IEnumerable<GoLayer>
    {
        private readonly List<GoLayer> layers = new List<GoLayer>();
        private readonly GoDocument document;
        private readonly GoView view;

        internal GoLayerCollection(GoDocument document, GoView view)
        {
            this.document = document;
            this.view = view;
        }

        public GoLayer Default { get; internal set; }

        internal GoLayer Append()
        {
            GoLayer l = new GoLayer(document, view);
            layers.Add(l);
            return l;
        }

        public GoLayer CreateNewLayerBefore(GoLayer l)
        {
            GoLayer n = new GoLayer(document, view);
            int i = l != null ? layers.IndexOf(l) : -1;
            layers.Insert(i < 0 ? 0 : i, n);
            return n;
        }

        public GoLayer CreateNewLayerAfter(GoLayer l)
        {
            GoLayer n = new GoLayer(document, view);
            int i = l != null ? layers.IndexOf(l) : -1;
            layers.Insert(i < 0 ? layers.Count : i + 1, n);
            return n;
        }

        public GoLayer Find(object id)
        {
            foreach (GoLayer l in layers)
                if (Equals(l.Identifier, id)) return l;
            return null;
        }

        internal int Count { get { return layers.Count; } }
        internal GoLayer this[int i] { get { return layers[i]; } }

        public IEnumerator<GoLayer> GetEnumerator() { return new List<GoLayer>(layers).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A diagram: ordered layers of objects, shown by any number of views.</summary>
    public class GoDocument : IGoCollection
    {
        private readonly GoLayerCollection layers;
        private readonly List<GoView> views = new List<GoView>();
        private RectangleF extent;
        private int updateCount;

        public GoDocument()
        {
            layers = new GoLayerCollection(this, null);
            layers.Default = layers.Append();
        }

        internal List<GoView> Views { get { return views; } }

        public GoLayerCollection Layers { get { return layers; } }

        public GoLayer DefaultLayer
        {
            get { return layers.Default; }
            set { if (value != null && value.Document == this) layers.Default = value; }
        }

        public void Add(GoObject o)
        {
            DefaultLayer.Add(o);
        }

        public bool Remove(GoObject o)
        {
            if (o == null) return false;
            if (o.Parent != null) return o.Parent.Remove(o);
            return o.Layer != null && o.Layer.Document == this && o.Layer.Remove(o);
        }

        public void Clear()
        {
            BeginUpdateViews();
            foreach (GoLayer l in layers) l.Clear();
            EndUpdateViews();
        }

        /// <summary>All top-level objects, layer by layer, in paint order.</summary>
        public IEnumerator<GoObject> GetEnumerator()
        {
            foreach (GoLayer l in layers)
                foreach (GoObject o in l) yield return o;
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>The union of the bounds of all visible objects.</summary>
        public virtual RectangleF ComputeBounds()
        {
            bool any = false;
            RectangleF r = RectangleF.Empty;
            foreach (GoObject o in this)
            {
                if (!o.CanView()) continue;
                r = any ? RectangleF.Union(r, o.Bounds) : o.Bounds;
                any = true;
            }
            return r;
        }

        public SizeF Size
        {
            get { return extent.Size; }
            set { extent.Size = value; InvalidateViews(); }
        }

        public PointF TopLeft
        {
            get { return extent.Location; }
            set { extent.Location = value; InvalidateViews(); }
        }

        /// <summary>
        /// The style argument is ignored in this stub: every visible top-level object whose bounds
        /// intersect rect is taken. Northwoods.Go uses the style to choose between containment and
        /// intersection, and whether only selectable objects count.
        /// </summary>
        public IGoCollection PickObjectsInRectangle(RectangleF rect, GoPickInRectangleStyle style, IGoCollection coll, int max)
        {
            GoCollection result = coll as GoCollection ?? new GoCollection();
            int n = 0;
            foreach (GoObject o in this)
            {
                if (n >= max) break;
                if (!o.CanView() || !o.Bounds.IntersectsWith(rect)) continue;
                result.Add(o);
                n++;
            }
            return result;
        }

        /// <summary>Whether link routing should go around the object.</summary>
        public virtual bool IsAvoidable(GoObject obj)
        {
            return obj is GoShape && !(obj is GoStroke) && !(obj is GoPort);
        }

        public void BeginUpdateViews()
        {
            updateCount++;
            foreach (GoView v in views) v.BeginUpdate();
        }

        public void EndUpdateViews()
        {
            if (updateCount == 0) return;
            updateCount--;
            foreach (GoView v in views) v.EndUpdate();
        }

        public void InvalidateViews()
        {
            foreach (GoView v in views) v.InvalidateView();
        }
    }
}
