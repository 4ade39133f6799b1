// Stand-in for the outside diagram library Northwoods.Go (not served by any registry).
// The view control: scrolling, zooming, painting, selection, mouse tools, printing, and the overview.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Northwoods.Go
{
    /// <summary>A control that shows a document at a scale and position and lets the mouse tools work on it.</summary>
    public class GoView : Control
    {
        private GoDocument document;
        private readonly GoLayerCollection layers;
        private readonly GoLayer backgroundLayer;
        private readonly GoSelection selection;
        private float docScale = 1;
        private PointF docPosition;
        private int updateCount;
        private readonly GoTool defaultTool;
        private GoTool tool;
        private readonly List<GoTool> mouseDownTools = new List<GoTool>();
        private readonly List<GoTool> mouseMoveTools = new List<GoTool>();
        private readonly List<GoTool> mouseUpTools = new List<GoTool>();
        private readonly HScrollBar hbar = new HScrollBar();
        private readonly VScrollBar vbar = new VScrollBar();
        private bool syncingBars;
        private Rectangle xorBox;
        private GoObject hoverObject;
        private readonly ToolTip toolTip = new ToolTip();
        private string shownToolTip;
        private readonly Timer autoScrollTimer = new Timer { Interval = 50 };
        private Point autoScrollPoint;

        /// <summary>
        /// Only stored here: nothing in this stub reads the key, whereas Northwoods.Go checks the
        /// license key it is given.
        /// </summary>
        public static string LicenseKey { get; set; }

        public GoView()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = Color.White;
            layers = new GoLayerCollection(null, this);
            backgroundLayer = layers.Append();
            layers.Default = layers.Append();
            selection = CreateSelection();
            Document = new GoDocument();
            defaultTool = new GoToolManager(this);
            tool = defaultTool;
            mouseMoveTools.Add(new GoToolDragging(this));
            mouseUpTools.Add(new GoToolContext(this));
            AllowCopy = AllowDelete = AllowEdit = AllowInsert = AllowKey = AllowLink = AllowMove = true;
            hbar.Visible = vbar.Visible = false;
            hbar.Scroll += (s, e) => { if (!syncingBars) DocPosition = new PointF(hbar.Value, docPosition.Y); };
            vbar.Scroll += (s, e) => { if (!syncingBars) DocPosition = new PointF(docPosition.X, vbar.Value); };
            Controls.Add(hbar);
            Controls.Add(vbar);
            autoScrollTimer.Tick += (s, e) => AutoScrollStep();
        }

        /// <summary>Lets a derived view use its own kind of selection.</summary>
        protected virtual GoSelection CreateSelection()
        {
            return new GoSelection(this);
        }

        public virtual GoDocument Document
        {
            get { return document; }
            set
            {
                if (value == null || value == document) return;
                if (document != null) { selection.Clear(); document.Views.Remove(this); }
                document = value;
                document.Views.Add(this);
                InvalidateView();
            }
        }

        public virtual GoSelection Selection { get { return selection; } }

        /// <summary>The view's own layers (not part of the document): the background beneath it, the default above it.</summary>
        public GoLayerCollection Layers { get { return layers; } }

        public GoLayer BackgroundLayer { get { return backgroundLayer; } }

        public bool AllowCopy { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowInsert { get; set; }
        public bool AllowKey { get; set; }
        public bool AllowLink { get; set; }
        public bool AllowMove { get; set; }
        public bool AllowDragOut { get; set; }
        public bool DragsRealtime { get; set; }
        public bool DragRoutesRealtime { get; set; }

        private GoViewScrollBarVisibility showH, showV;

        public GoViewScrollBarVisibility ShowHorizontalScrollBar
        {
            get { return showH; }
            set { showH = value; UpdateScrollBars(); }
        }

        public GoViewScrollBarVisibility ShowVerticalScrollBar
        {
            get { return showV; }
            set { showV = value; UpdateScrollBars(); }
        }

        public event EventHandler SelectionMoved;
        public event PropertyChangedEventHandler PropertyChanged;
        public event GoObjectEventHandler ObjectSingleClicked;
        public event GoObjectEventHandler ObjectDoubleClicked;
        public event GoObjectEventHandler ObjectContextClicked;
        public event GoInputEventHandler BackgroundSingleClicked;
        public event GoInputEventHandler BackgroundContextClicked;
        public event GoSelectionEventHandler ObjectGotSelection;
        public event GoSelectionEventHandler ObjectLostSelection;

        internal void RaiseSelectionMoved() { SelectionMoved?.Invoke(this, EventArgs.Empty); }
        internal void RaiseObjectGotSelection(GoObject o) { ObjectGotSelection?.Invoke(this, new GoSelectionEventArgs(o)); }
        internal void RaiseObjectLostSelection(GoObject o) { ObjectLostSelection?.Invoke(this, new GoSelectionEventArgs(o)); }
        internal void RaiseObjectContextClicked(GoObject o, GoInputEventArgs e) { ObjectContextClicked?.Invoke(this, new GoObjectEventArgs(o, e)); }
        internal void RaiseBackgroundContextClicked(GoInputEventArgs e) { BackgroundContextClicked?.Invoke(this, e); }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        // ---- coordinates ----
        private Size DisplaySize
        {
            get
            {
                Size s = ClientSize;
                if (vbar.Visible) s.Width -= vbar.Width;
                if (hbar.Visible) s.Height -= hbar.Height;
                return new Size(Math.Max(s.Width, 0), Math.Max(s.Height, 0));
            }
        }

        public virtual float DocScale
        {
            get { return docScale; }
            set
            {
                if (value <= 0 || value == docScale) return;
                docScale = value;
                UpdateScrollBars();
                InvalidateView();
                OnPropertyChanged("DocScale");
            }
        }

        public virtual PointF DocPosition
        {
            get { return docPosition; }
            set
            {
                if (value == docPosition) return;
                docPosition = value;
                UpdateScrollBars();
                InvalidateView();
                OnPropertyChanged("DocPosition");
            }
        }

        public virtual SizeF DocExtentSize
        {
            get { Size s = DisplaySize; return new SizeF(s.Width / docScale, s.Height / docScale); }
        }

        /// <summary>The part of the document that is visible; setting it zooms and scrolls to show that area.</summary>
        public virtual RectangleF DocExtent
        {
            get { return new RectangleF(docPosition, DocExtentSize); }
            set
            {
                Size s = DisplaySize;
                if (value.Width <= 0 || value.Height <= 0 || s.Width <= 0 || s.Height <= 0) return;
                float scale = Math.Min(s.Width / value.Width, s.Height / value.Height);
                DocScale = scale;
                DocPosition = new PointF(value.X + value.Width / 2 - s.Width / scale / 2, value.Y + value.Height / 2 - s.Height / scale / 2);
            }
        }

        public Point ConvertDocToView(PointF p)
        {
            return new Point((int)Math.Round((p.X - docPosition.X) * docScale), (int)Math.Round((p.Y - docPosition.Y) * docScale));
        }

        public Rectangle ConvertDocToView(RectangleF r)
        {
            Point a = ConvertDocToView(r.Location), b = ConvertDocToView(new PointF(r.Right, r.Bottom));
            return Rectangle.FromLTRB(a.X, a.Y, b.X, b.Y);
        }

        public PointF ConvertViewToDoc(Point p)
        {
            return new PointF(p.X / docScale + docPosition.X, p.Y / docScale + docPosition.Y);
        }

        public RectangleF ConvertViewToDoc(Rectangle r)
        {
            PointF a = ConvertViewToDoc(r.Location), b = ConvertViewToDoc(new Point(r.Right, r.Bottom));
            return RectangleF.FromLTRB(a.X, a.Y, b.X, b.Y);
        }

        public PointF GetMouseDocPoint()
        {
            return ConvertViewToDoc(PointToClient(MousePosition));
        }

        /// <summary>The document's declared area joined with the bounds of its objects.</summary>
        internal RectangleF DocumentRect
        {
            get
            {
                RectangleF r = document.ComputeBounds();
                RectangleF declared = new RectangleF(document.TopLeft, document.Size);
                if (declared.Width > 0 || declared.Height > 0) r = r.IsEmpty ? declared : RectangleF.Union(r, declared);
                return r;
            }
        }

        public virtual void RescaleToFit()
        {
            RectangleF r = DocumentRect;
            Size s = DisplaySize;
            if (r.Width <= 0 || r.Height <= 0 || s.Width <= 0 || s.Height <= 0) return;
            DocScale = Math.Min(1, Math.Min(s.Width / r.Width, s.Height / r.Height));
            DocPosition = r.Location;
        }

        // ---- scrolling ----
        private void UpdateScrollBars()
        {
            if (document == null || syncingBars) return;
            syncingBars = true;
            try
            {
                RectangleF content = DocumentRect;
                Size cs = ClientSize;
                RectangleF view = new RectangleF(docPosition, new SizeF(cs.Width / docScale, cs.Height / docScale));
                content = content.IsEmpty ? view : RectangleF.Union(content, view);
                bool h = showH != GoViewScrollBarVisibility.Hide && content.Width > view.Width + 1;
                bool v = showV != GoViewScrollBarVisibility.Hide && content.Height > view.Height + 1;
                hbar.Visible = h;
                vbar.Visible = v;
                Size d = DisplaySize;
                hbar.SetBounds(0, cs.Height - hbar.Height, d.Width, hbar.Height);
                vbar.SetBounds(cs.Width - vbar.Width, 0, vbar.Width, d.Height);
                SetBar(hbar, content.Left, content.Right, d.Width / docScale, docPosition.X);
                SetBar(vbar, content.Top, content.Bottom, d.Height / docScale, docPosition.Y);
            }
            finally { syncingBars = false; }
        }

        private static void SetBar(ScrollBar bar, float min, float max, float page, float value)
        {
            bar.Minimum = (int)Math.Floor(min);
            bar.Maximum = Math.Max(bar.Minimum, (int)Math.Ceiling(max));
            bar.LargeChange = Math.Max(1, (int)page);
            bar.SmallChange = Math.Max(1, (int)(page / 10));
            bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, (int)value));
        }

        public virtual void DoAutoScroll(Point p)
        {
            autoScrollPoint = p;
            if (!autoScrollTimer.Enabled) autoScrollTimer.Start();
            AutoScrollStep();
        }

        public virtual void StopAutoScroll()
        {
            autoScrollTimer.Stop();
        }

        private void AutoScrollStep()
        {
            const int margin = 16;
            Size s = DisplaySize;
            float step = 16 / docScale;
            float dx = autoScrollPoint.X < margin ? -step : autoScrollPoint.X > s.Width - margin ? step : 0;
            float dy = autoScrollPoint.Y < margin ? -step : autoScrollPoint.Y > s.Height - margin ? step : 0;
            if (dx != 0 || dy != 0) DocPosition = new PointF(docPosition.X + dx, docPosition.Y + dy);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollBars();
            InvalidateView();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if ((ModifierKeys & Keys.Control) != 0)
            {
                PointF before = ConvertViewToDoc(e.Location);
                DocScale = Math.Max(0.05f, Math.Min(10, docScale * (e.Delta > 0 ? 1.1f : 1 / 1.1f)));
                DocPosition = new PointF(before.X - e.X / docScale, before.Y - e.Y / docScale);
            }
            else
                DocPosition = new PointF(docPosition.X, docPosition.Y - e.Delta / 120f * 3 * 16 / docScale);
        }

        // ---- painting ----
        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0) InvalidateView();
        }

        internal void InvalidateView()
        {
            if (updateCount == 0) Invalidate();
        }

        public bool IsPrinting { get; protected set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            UpdateScrollBars();
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            GraphicsState st = g.Save();
            Size d = DisplaySize;
            g.SetClip(new Rectangle(0, 0, d.Width, d.Height));
            g.ScaleTransform(docScale, docScale);
            g.TranslateTransform(-docPosition.X, -docPosition.Y);
            RectangleF clip = ConvertViewToDoc(Rectangle.Intersect(e.ClipRectangle, new Rectangle(0, 0, d.Width, d.Height)));
            PaintObjects(g, clip);
            g.Restore(st);
            if (!xorBox.IsEmpty)
                using (Pen p = new Pen(Color.Black) { DashStyle = DashStyle.Dot })
                    g.DrawRectangle(p, xorBox);
            base.OnPaint(e);
        }

        /// <summary>Paints the background layer, the document's layers and the view's other layers, in order.</summary>
        protected virtual void PaintObjects(Graphics g, RectangleF clip)
        {
            PaintLayer(g, backgroundLayer, clip);
            foreach (GoLayer l in document.Layers) PaintLayer(g, l, clip);
            foreach (GoLayer l in layers) if (l != backgroundLayer) PaintLayer(g, l, clip);
        }

        private void PaintLayer(Graphics g, GoLayer layer, RectangleF clip)
        {
            foreach (GoObject o in layer)
            {
                if (!o.CanView() || IsPrinting && !o.Printable) continue;
                RectangleF r = o.ExpandPaintBounds(o.Bounds, this);
                r.Inflate(8, 8);
                if (r.IntersectsWith(clip)) o.Paint(g, this);
            }
        }

        public virtual void DrawXorBox(Rectangle r, bool drawnew)
        {
            Rectangle old = xorBox;
            xorBox = drawnew ? r : Rectangle.Empty;
            if (old != xorBox) Invalidate();
        }

        // ---- printing ----
        public virtual void Print()
        {
            using (PrintDocument pd = CreatePrintDocument()) pd.Print();
        }

        public virtual void PrintPreview()
        {
            using (PrintDocument pd = CreatePrintDocument())
            using (PrintPreviewDialog dlg = new PrintPreviewDialog { Document = pd })
                dlg.ShowDialog(this);
        }

        /// <summary>A print job that paints the whole document on one page, shrunk to fit the margins.</summary>
        protected virtual PrintDocument CreatePrintDocument()
        {
            PrintDocument pd = new PrintDocument();
            pd.PrintPage += (s, e) =>
            {
                RectangleF r = DocumentRect;
                Rectangle m = e.MarginBounds;
                if (r.Width <= 0 || r.Height <= 0) return;
                float scale = Math.Min(1, Math.Min(m.Width / r.Width, m.Height / r.Height));
                Graphics g = e.Graphics;
                g.TranslateTransform(m.X, m.Y);
                g.ScaleTransform(scale, scale);
                g.TranslateTransform(-r.X, -r.Y);
                IsPrinting = true;
                try { PaintObjects(g, r); }
                finally { IsPrinting = false; }
                // This stub always prints one page, shrunk to fit the margins and never enlarged,
                // while Northwoods.Go can spread a large document over several pages.
                e.HasMorePages = false;
            };
            return pd;
        }

        // ---- picking and selecting ----
        public virtual GoObject PickObject(bool doc, bool view, PointF p, bool selectableOnly)
        {
            if (view)
                for (int i = layers.Count - 1; i >= 0; i--)
                {
                    GoObject hit = layers[i] == backgroundLayer ? null : layers[i].Pick(p, selectableOnly);
                    if (hit != null) return hit;
                }
            if (doc)
            {
                List<GoLayer> docLayers = new List<GoLayer>(document.Layers);
                for (int i = docLayers.Count - 1; i >= 0; i--)
                {
                    GoObject hit = docLayers[i].Pick(p, selectableOnly);
                    if (hit != null) return hit;
                }
            }
            // The background layer lies behind the document, so it is picked last.
            return view ? backgroundLayer.Pick(p, selectableOnly) : null;
        }

        /// <summary>Adds every selectable object lying wholly inside r to the selection.</summary>
        public virtual void SelectInRectangle(RectangleF r)
        {
            foreach (GoObject o in document)
                if (o.CanSelect() && r.Contains(o.Bounds)) selection.Add(o);
        }

        public virtual bool CanMoveObjects()
        {
            return AllowMove;
        }

        public virtual bool CanCopyObjects()
        {
            return AllowCopy;
        }

        // ---- mouse input and tools ----
        public GoInputEventArgs LastInput { get; private set; }
        internal GoInputEventArgs FirstInput { get; private set; }

        /// <summary>Tools tried, in order, when a button goes down, when the mouse moves with a button down, and when it goes up.</summary>
        public IList<GoTool> MouseDownTools { get { return mouseDownTools; } }
        public IList<GoTool> MouseMoveTools { get { return mouseMoveTools; } }
        public IList<GoTool> MouseUpTools { get { return mouseUpTools; } }

        public GoTool FindMouseTool(Type t)
        {
            foreach (List<GoTool> list in new[] { mouseDownTools, mouseMoveTools, mouseUpTools })
                foreach (GoTool x in list)
                    if (x.GetType() == t) return x;
            foreach (List<GoTool> list in new[] { mouseDownTools, mouseMoveTools, mouseUpTools })
                foreach (GoTool x in list)
                    if (t.IsInstanceOfType(x)) return x;
            return null;
        }

        /// <summary>The tool that gets the mouse; setting null goes back to the default tool.</summary>
        public GoTool Tool
        {
            get { return tool; }
            set
            {
                GoTool next = value ?? defaultTool;
                if (next == tool) return;
                GoTool old = tool;
                tool = next;
                old.Stop();
                next.Start();
            }
        }

        private GoInputEventArgs MakeInput(MouseEventArgs e)
        {
            return new GoInputEventArgs
            {
                ViewPoint = e.Location,
                DocPoint = ConvertViewToDoc(e.Location),
                MouseEventArgs = e,
                Buttons = e.Button,
                Modifiers = ModifierKeys
            };
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            LastInput = MakeInput(e);
            FirstInput = LastInput.Copy();
            // The view's own handlers read LastInput for this press, so it is set before they run.
            base.OnMouseDown(e);
            tool.DoMouseDown();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            LastInput = MakeInput(e);
            if (FirstInput == null || e.Button == MouseButtons.None) FirstInput = LastInput.Copy();
            base.OnMouseMove(e);
            tool.DoMouseMove();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            LastInput = MakeInput(e);
            if (FirstInput == null) FirstInput = LastInput.Copy();
            base.OnMouseUp(e);
            tool.DoMouseUp();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            GoInputEventArgs input = MakeInput(e);
            GoObject obj = PickObject(true, false, input.DocPoint, true);
            if (obj != null) ObjectDoubleClicked?.Invoke(this, new GoObjectEventArgs(obj, input));
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            selection.OnGotFocus();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            selection.OnLostFocus();
        }

        /// <summary>A click that no tool took: the object gets OnSingleClick, then the selection follows the click.</summary>
        internal void DoClick(GoInputEventArgs input)
        {
            for (GoObject o = PickObject(true, false, input.DocPoint, false); o != null; o = o.Parent)
                if (o.OnSingleClick(input, this)) return;
            GoObject obj = PickObject(true, false, input.DocPoint, true);
            if (obj != null)
            {
                if (input.Control) { if (selection.Contains(obj)) selection.Remove(obj); else selection.Add(obj); }
                else if (input.Shift) selection.Add(obj);
                else selection.Select(obj);
                ObjectSingleClicked?.Invoke(this, new GoObjectEventArgs(obj, input));
            }
            else
            {
                if (!input.Control && !input.Shift) selection.Clear();
                BackgroundSingleClicked?.Invoke(this, input);
            }
        }

        /// <summary>Mouse moving with no button down: enter/leave notifications, tooltip and cursor.</summary>
        internal void DoHover(GoInputEventArgs input)
        {
            GoObject obj = PickObject(true, true, input.DocPoint, false);
            if (obj != hoverObject)
            {
                GoObject from = hoverObject;
                hoverObject = obj;
                for (GoObject o = from; o != null; o = o.Parent) if (o.OnEnterLeave(from, obj, this)) break;
                for (GoObject o = obj; o != null; o = o.Parent) if (o.OnEnterLeave(from, obj, this)) break;
            }
            string tip = null, cursor = null;
            for (GoObject o = obj; o != null && tip == null; o = o.Parent) tip = o.GetToolTip(this);
            for (GoObject o = obj; o != null && cursor == null; o = o.Parent) cursor = o.GetCursorName(this);
            if (tip != shownToolTip) { shownToolTip = tip; toolTip.SetToolTip(this, tip); }
            Cursor = CursorFor(cursor);
        }

        private static Cursor CursorFor(string name)
        {
            switch ((name ?? "").ToLowerInvariant())
            {
                case "hand": case "pointer": return Cursors.Hand;
                case "move": case "sizeall": return Cursors.SizeAll;
                case "sizens": case "ns-resize": return Cursors.SizeNS;
                case "sizewe": case "ew-resize": return Cursors.SizeWE;
                case "cross": case "crosshair": return Cursors.Cross;
                case "wait": return Cursors.WaitCursor;
                default: return Cursors.Default;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                autoScrollTimer.Dispose();
                toolTip.Dispose();
                if (document != null) document.Views.Remove(this);
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>A small view that shows the whole document of another view and the part that view shows; dragging in it scrolls that view.</summary>
    public class GoOverview : GoView
    {
        private GoView observed;

        public GoOverview()
        {
            AllowMove = AllowCopy = AllowDelete = AllowEdit = AllowInsert = AllowLink = false;
        }

        public GoView Observed
        {
            get { return observed; }
            set
            {
                if (observed != null) observed.PropertyChanged -= OnObservedChanged;
                observed = value;
                if (observed != null)
                {
                    observed.PropertyChanged += OnObservedChanged;
                    Document = observed.Document;
                }
                Invalidate();
            }
        }

        private void OnObservedChanged(object sender, PropertyChangedEventArgs e)
        {
            Invalidate();
        }

        private void FitAll()
        {
            RectangleF r = DocumentRect;
            if (observed != null) r = r.IsEmpty ? observed.DocExtent : RectangleF.Union(r, observed.DocExtent);
            if (r.Width <= 0 || r.Height <= 0 || ClientSize.Width <= 0 || ClientSize.Height <= 0) return;
            DocScale = Math.Min(ClientSize.Width / r.Width, ClientSize.Height / r.Height);
            DocPosition = r.Location;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (observed != null && observed.Document != Document) Document = observed.Document;
            FitAll();
            base.OnPaint(e);
            if (observed == null) return;
            using (Pen p = new Pen(Color.RoyalBlue, 2))
                e.Graphics.DrawRectangle(p, ConvertDocToView(observed.DocExtent));
        }

        private void ScrollObserved(Point viewPoint)
        {
            if (observed == null) return;
            PointF c = ConvertViewToDoc(viewPoint);
            SizeF s = observed.DocExtentSize;
            observed.DocPosition = new PointF(c.X - s.Width / 2, c.Y - s.Height / 2);
        }

        /// <summary>
        /// base.OnMouseDown is not called, so MouseDown handlers attached to this overview never
        /// run and no tool sees the press. Only the left button scrolls the observed view.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            if (e.Button == MouseButtons.Left) ScrollObserved(e.Location);
        }

        /// <summary>
        /// base.OnMouseMove is not called, so MouseMove handlers never run in this stub, and the
        /// overview gives no hover, tooltip or cursor change.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left) ScrollObserved(e.Location);
        }

        /// <summary>
        /// The empty body means MouseUp handlers attached to this control are never raised, because
        /// Control raises them from base.OnMouseUp.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
        }

        /// <summary>
        /// The empty body means MouseDoubleClick handlers and ObjectDoubleClicked are never raised
        /// for this overview.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
        }
    }
}
