/*
 * Builds and paints a read-only tree diagram of a case-file entity and the systems, sub-systems
 * and parts below it, with each node's icon coloured by its online status. InitTree turns
 * RootEntity into a SceneNode tree whose Tag is the entity, applies the visibility filter, and
 * wraps the tree in a TreeLayout that Relayout fits to the controller's viewport. Paint and
 * BuildDiagram send drawing to that layout, which calls back PaintAction and CalculateSize for
 * each node. The tree is rebuilt whenever ShowOnlineStatus changes or the case file raises
 * OnlineStatusDataRecalculated, and mouse movement mirrors the hovered node's entity into the
 * controller's selection.
 */
using Tordaza.BowTieXP.Data;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ActionEnumeration
{      
      internal sealed class OnlineStatusDiagramOverlay : BowTieDiagramBase
      {
            /// <summary>
            /// Only stores the root, kind and texts; no tree is built here, so nothing is drawn
            /// until BuildDiagram or a property setter calls InitTree.
            /// </summary>
            public OnlineStatusDiagramOverlay(Entity entity)
            {
                IsLocked = true;
                RootEntity = entity;
                KindValue = BowTieDiagramBase.DiagramKind.ThreatsAndConsequences;
                DiagramTitle = DiagramStrings.HasOnlineStatusCriteriaModel_OnlineStatusOverview;
                DiagramDescription = DiagramStrings.HasOnlineStatusCriteriaModel_DiagramShowingOnlineStatusOverview;
            }

            #region License

            public override BowTieCaseFile.LicenseEnum RequiredLicense => BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Advanced;

            #endregion

        #region fieldShowOnlyPresent: bool

        /// <summary>
        /// Assigning the current value does nothing; a real change rebuilds the whole tree, so
        /// hover and selection flags on the old nodes are lost.
        /// </summary>
        public bool ShowOnlineStatus
        {
            get => fieldShowOnlyPresent;
            set
            {
                if (!fieldShowOnlyPresent.Equals(value))
                {
                    fieldShowOnlyPresent = value;
                    InitTree();
                    Controller.Invalidate();
                }
            }
        }
        private bool fieldShowOnlyPresent = false;

        #endregion

        #region RootNode: fieldTreeNodeRoot

        private SceneNode fieldTreeNodeRoot = null;

        /// <summary>
        /// Does nothing while no tree exists.
        /// </summary>
        private void InitTreeNodeRoot()
        {
            if (fieldTreeNodeRoot == null) return;
            InitExpand(fieldTreeNodeRoot);
        }

        /// <summary>
        /// Visibility rule: the root is always visible, and with the filter off every node is
        /// visible. With the filter on, a node shows if it is offline itself or has an offline
        /// descendant. For example, a system with one offline part keeps that part and itself
        /// visible, while an online sibling part is hidden. Children are visited even under a
        /// hidden parent.
        /// </summary>
        private void InitExpand(SceneNode node)
        {
            var state = node;
            if ((node == fieldTreeNodeRoot
                  || !fieldShowOnlyPresent || IsPresentNode(node)))
            {
                state.Visible = true;
            }
            else
            {
                // The filter is always on in this branch, so the result depends only on the node's
                // descendants.
                state.Visible = fieldShowOnlyPresent && IsOrHasPresentNodes(node);
            }

            foreach (SceneNode item in node.Nodes)
            {
                InitExpand(item);
            }
        }

        /// <summary>
        /// Depth-first search that stops at the first offline descendant; the node itself is not
        /// tested, and a leaf gives false.
        /// </summary>
        private bool IsOrHasPresentNodes(SceneNode node)
        {
            foreach (SceneNode item in node.Nodes)
            {
                if (IsPresentNode(item)) return true;
                if (IsOrHasPresentNodes(item)) return true;
            }
            return false;
        }

        /// <summary>
        /// A node counts only when its status is Offline, whether its Tag is a Part or an
        /// IHasOnlineCriteria.
        /// </summary>
        private bool IsPresentNode(SceneNode node)
        {
            if (node.Tag is Part part && part.Status == OnlineStatus.Offline) return true;
            if (node.Tag is IHasOnlineCriteria step && step.Status.Equals(OnlineStatus.Offline)) return true;
            return false;
        }

        #endregion

        #region InitTree

        /// <summary>
        /// Stays null until a supported root has been built; Paint, DrawDiagramAction and Relayout
        /// all check for null.
        /// </summary>
        private TreeLayout _goTreeLayoutLogic;

        /// <summary>
        /// Both fields are cleared first, so an unsupported root leaves no layout and Paint just
        /// clears the view. GetType is matched exactly against supportedRoots, so a subclass of a
        /// listed type is not accepted.
        /// </summary>
        private void InitTree()
        {
            fieldTreeNodeRoot = null;
            _goTreeLayoutLogic = null; ;

            // unterstützte? Strukturen für den Rootnode?
            var supported = RootEntity != null && RootEntity.IsPartOfCaseFileTree && Array.IndexOf(supportedRoots, RootEntity.GetType()) >= 0;
            if (supported)
            {
                CaseFile = RootEntity.OwningBowTieCaseFile;

                fieldTreeNodeRoot = NewNode(RootEntity);
                if (RootEntity is CaseFileContainer) AddRootNodesCaseFileContainer(fieldTreeNodeRoot);
                else if (RootEntity is BowTieSystemGroupContainer ctnr1) AddRootNodesBowTieSystemSystemGroupContainer(fieldTreeNodeRoot, ctnr1.GetAllContainedOfType<BowTieSystem>().ToList());
                else if (RootEntity is BowTieSystem system) AddRootNodesBowTieSystem(fieldTreeNodeRoot, system);
                else if (RootEntity is BowTieControl control) AddRootNodesBowTieControl(fieldTreeNodeRoot, control);
                // Must run after all children are added, because the filter looks at descendants.
                InitTreeNodeRoot();

                _goTreeLayoutLogic = TreeLayout.Create(fieldTreeNodeRoot);
                // Relayout reuses this location as the margin when sizing the layout and the
                // controller.
                _goTreeLayoutLogic.Location = new PointF(50, 50);
                _goTreeLayoutLogic.Margin = new Spacing(10, 10, 10);
                _goTreeLayoutLogic.Orientation = LayoutOrientation.Vertical;
                Relayout();
            }
        }

        /// <summary>
        /// Every node shares the same paint and size callbacks. Its text is the entity's Code when
        /// it has one, or Root.Text when the entity is the same object as Root. Parts get a dot,
        /// controls a page icon and everything else a circle.
        /// </summary>
        private SceneNode NewNode(Entity entity)
        {
            var result = new SceneNode
            {
                Tag = entity,
                PaintAction = PaintAction,
                CalculateSize = CalculateSize,
            };

            if (entity is IHasCode) result.Text = ((IHasCode)entity).Code;
            if ((object)entity == Root)
                result.Text = Root.Text;

            if (entity is Part) result.Icon = new DotMarker();
            else if (entity is BowTieControl) result.Icon = new PageIcon();
            else result.Icon = new CircleMarker();

            return result;
        }


        #region EntityRoot-Add

        /// <summary>
        /// Ignores the container's own contents and inserts the owning case file's
        /// SystemGroupContainer as an extra level. Children go onto fieldTreeNodeRoot, which is the
        /// node InitTree passes in.
        /// </summary>
        private void AddRootNodesCaseFileContainer(SceneNode node)
        {
            // Add the BowTieSystemGroupContainer of the CaseFile and the tree below it.
            var caseFile = ((CaseFileContainer)RootEntity).OwningBowTieCaseFile;
            var nodeSsgCtnr = NewNode(caseFile.SystemGroupContainer);
            fieldTreeNodeRoot.Nodes.Add(nodeSsgCtnr);
            AddRootNodesBowTieSystemSystemGroupContainer(nodeSsgCtnr, caseFile.SystemGroupContainer.GetAllContainedOfType<BowTieSystem>().ToList());
        }

        private void AddRootNodesBowTieSystemSystemGroupContainer(SceneNode node, IEnumerable<BowTieSystem> systems)
        {
            // Each system gets its own node, and its parts and sub-systems are added below it.
            foreach (BowTieSystem bts in systems)
            {
                var nodeBts = NewNode(bts);
                node.Nodes.Add(nodeBts);
                AddRootNodesBowTieSystem(nodeBts, bts);
            }
        }

        /// <summary>
        /// Parts are added before sub-systems, so among siblings the parts come first; sub-systems
        /// are expanded recursively.
        /// </summary>
        private void AddRootNodesBowTieSystem(SceneNode node, BowTieSystem system)
        {
            foreach (Part p in system.Parts)
            {
                var np = NewNode(p);
                node.Nodes.Add(np);
            }
            foreach (var btsSub in system.Systems)
            {
                var ns = NewNode(btsSub);
                node.Nodes.Add(ns);
                AddRootNodesBowTieSystem(ns, btsSub);
            }
        }
        /// <summary>
        /// Only the control's systems are added below it.
        /// </summary>
        private void AddRootNodesBowTieControl(SceneNode node, BowTieControl control)
        {
            foreach (var item in control.Systems)
            {
                var ns = NewNode(item);
                node.Nodes.Add(ns);
                AddRootNodesBowTieSystem(ns, item);
            }
        }

        #endregion
        #endregion

        #region AddEventHandlers

        /// <summary>
        /// Unhooking from the old case file here and hooking the new one in OnCaseFileChanged keeps
        /// the handler on at most one case file.
        /// </summary>
        protected override void OnCaseFileChanging()
        {
            if (CaseFile != null) CaseFile.OnlineStatusDataRecalculated -= OnlineStatusBowTieCaseFileDataRecalculated;
        }

        protected override void OnCaseFileChanged()
        {
            if (CaseFile != null) CaseFile.OnlineStatusDataRecalculated += OnlineStatusBowTieCaseFileDataRecalculated;
        }

        /// <summary>
        /// Any recalculation rebuilds the tree from scratch rather than updating node colours in
        /// place.
        /// </summary>
        private void OnlineStatusBowTieCaseFileDataRecalculated(object sender, EventArgs e)
        {
            InitTree();
            Controller.Invalidate();
        }
        #endregion

        #region IsSupportedEntity: constlist-Declaration

        /// <summary>
        /// C# rejects the array if this size does not match the number of initializers.
        /// </summary>
        const int supportedRootsSize = 6;
        private static System.Type[] supportedRoots = new System.Type[supportedRootsSize] {
                                                        typeof(CaseFileContainer), typeof(BowTieSystemGroupContainer) ,
                                                        typeof(UserSystemContainer), typeof(BowTieControl),
                                                        typeof(BowTieSystem), typeof(UserSystem) };

        #endregion

        #region ChangeEntity

        /// <summary>
        /// Accepts only controls and systems that sit in the case-file tree and differ from the
        /// current root. The container types in supportedRoots can only be set through the
        /// constructor.
        /// </summary>
        public override bool CanSetRoot(Entity entity)
        {
           if (entity == null) return false;
            if (entity == RootEntity) return false;
            if (!entity.IsPartOfCaseFileTree) return false;
            if (entity is BowTieControl) return true; if (entity is BowTieSystem) return true;
            return false;
        }

        /// <summary>
        /// Drops the tree so the next BuildDiagram rebuilds it; no repaint is requested here.
        /// </summary>
        public override void SetRoot(Entity entity)
        {
            if (CanSetRoot(entity))
            {
                RootEntity = entity;
                fieldTreeNodeRoot = null;
            }
        }

        #endregion

        public override void Reset(bool show) 
        { 
              base.Reset(show);
              // Clearing the hover node first resets its Selected flag before the tree is
              // released.
              mouseOverNode = null;
              CaseFile = null;
              _goTreeLayoutLogic = null;
              fieldTreeNodeRoot = null;
        }

        /// <summary>
        /// Needs a controller; the tree is built only when none exists, so a rebuild after SetRoot
        /// happens here.
        /// </summary>
        public override void BuildDiagram()
        {
            if (Controller == null) return;
            Controller.DrawDiagramAction = DrawDiagramAction;
            if (fieldTreeNodeRoot == null) InitTree();           
            Controller.Invalidate();
        }

        #region ShowDiagram

        /// <summary>
        /// Mirrors OnControllerChanging, so each controller holds these three handlers only while
        /// attached.
        /// </summary>
        protected override void OnControllerChanged()
        {
            if (Controller == null) return;
            Controller.Paint += GoView_Paint;
            Controller.ViewportBoundsChanged += GoView_ViewportBoundsChanged;
            Controller.MouseMove += DiagramCanvas_MouseMove;

        }

        protected override void OnControllerChanging()
        {
            if (Controller == null) return;
            Controller.Paint -= GoView_Paint;
            Controller.ViewportBoundsChanged -= GoView_ViewportBoundsChanged;
            Controller.MouseMove -= DiagramCanvas_MouseMove;
        }

        /// <summary>
        /// Fills the layout area white before drawing the nodes; with no layout the view is cleared
        /// to the window colour.
        /// </summary>
        private void GoView_Paint(object sender, PaintEventArgs e)
        {           
            if (_goTreeLayoutLogic != null)
            {
                var rect = new Rectangle(GeometryExtensions.ToPoint(_goTreeLayoutLogic.Location),
                    _goTreeLayoutLogic.Size.ToSize());
                using (Brush brush = new SolidBrush(Color.White))
                    e.Graphics.FillRectangle(brush, rect);
                DrawDiagramAction(e.Graphics, e.ClipRectangle);
                return;
            }
         
            e.Graphics.Clear(SystemColors.Window);
        }

        /// <summary>
        /// Shared by Paint and the controller's DrawDiagramAction hook, so both draw the same
        /// layout.
        /// </summary>
        private void DrawDiagramAction(Graphics g, Rectangle r)
        {
            if (_goTreeLayoutLogic != null)
            {
                _goTreeLayoutLogic.Draw(g, r);
            }
        }

        private void GoView_ViewportBoundsChanged(object sender, EventArgs e)
        {
            Relayout();
        }

        /// <summary>
        /// Skips empty layouts. With Location (50,50) and a 800x600 viewport, the rectangle is at
        /// (50,50) and measures 700x480. If the layout then measures 700x400, the controller
        /// becomes 800x500, which keeps the margin on both sides.
        /// </summary>
        private void Relayout()
        {
            if (Controller == null) return;
            if (_goTreeLayoutLogic == null) return;
            if (_goTreeLayoutLogic.Breadth > 0 && _goTreeLayoutLogic.Depth > 0)
            {
                int xMin = Convert.ToInt32(_goTreeLayoutLogic.Location.X);
                int yMin = Convert.ToInt32(_goTreeLayoutLogic.Location.Y);
                var sz = new Size(
                    Controller.ViewportSize.Width - (xMin + 50),
                    Controller.ViewportSize.Height - (2 * yMin + 20));
                var pnt = new Point(Convert.ToInt32(_goTreeLayoutLogic.Location.X), Convert.ToInt32(_goTreeLayoutLogic.Location.Y));
                var rect = new Rectangle(pnt, sz);
                _goTreeLayoutLogic.Layout(rect);
                Controller.Size = new Size(
                    Convert.ToInt32(_goTreeLayoutLogic.Size.Width + (2 * _goTreeLayoutLogic.Location.X)),
                    Convert.ToInt32((_goTreeLayoutLogic.Size.Height + (2 * _goTreeLayoutLogic.Location.Y))));
                Controller.Invalidate();
            }
        }

        #endregion

        #region DiagramCanvas_MouseMove

        /// <summary>
        /// Selection is cleared and rebuilt on every move, even over the same node. SelectEntity
        /// then marks every node tagged with that entity, not only the one under the cursor.
        /// </summary>
        private void DiagramCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            mouseOverNode = SceneNode.HitTest(fieldTreeNodeRoot, e.Location);
            Entity entity = null;

            this.Controller.EntitySelection.Clear();
             if (mouseOverNode != null)
            {
                entity = mouseOverNode.Tag as Entity;
            }
            if (entity != null)
            {
                this.Controller.EntitySelection.Add(entity);
            }

            SelectEntity(fieldTreeNodeRoot, entity);
        }

        /// <summary>
        /// Marks nodes whose Tag is the entity and clears all others; a null entity clears the
        /// whole tree.
        /// </summary>
        private void SelectEntity(SceneNode node, Entity entity)
        {
            if (node == null) return;
            if (entity != null && node.Tag == entity) node.Selected = true;
            else node.Selected = false;
            foreach (SceneNode item in node.Nodes)
            {
                SelectEntity(item, entity);
            }
        }

        #endregion

        #region MouseOverNode: SceneNode

        /// <summary>
        /// The reference check means the repaint is only requested when the hovered node actually
        /// changes.
        /// </summary>
        private SceneNode mouseOverNode
        {
            get => fieldNodeMouseOver; 
            set
            {
                if (!ReferenceEquals(fieldNodeMouseOver, value))
                {
                    if (fieldNodeMouseOver != null) fieldNodeMouseOver.Selected = false;
                    fieldNodeMouseOver = value;
                    if (fieldNodeMouseOver != null) fieldNodeMouseOver.Selected = true;
                    if (Controller != null) Controller.Invalidate();
                }
            }
        }
        private SceneNode fieldNodeMouseOver = null;

        #endregion

        #region Diagram Paint and Calc-Methods

        /// <summary>
        /// A selected node gets a translucent rounded highlight 4 px larger on each side. The icon
        /// colour comes from IHasOnlineCriteria first, then from a Part's status, and otherwise
        /// stays light yellow.
        /// </summary>
        private void PaintAction(SceneNode node, Graphics g, Rectangle r)
        {
            if (node.Selected == true)
            {
                Color color = Color.FromArgb(75, 104, 164);
                RectangleF rect = new RectangleF(node.Position, node.Size);
                rect.Inflate(new SizeF(4f, 4f));
                using (Brush brush = new SolidBrush(Color.FromArgb(130, color)))
                using (Pen pen = new Pen(color))
                using (GraphicsPath gp = GeometryExtensions.RoundedRectanglePath(rect, 4f))
                {
                    g.FillPath(brush, gp);
                    g.DrawPath(pen, gp);
                }
            }

            Color clr = Color.LightYellow;
            IHasOnlineCriteria step = node.Tag as IHasOnlineCriteria;
            if (step != null)
            {
                clr = step.OnlineStatusInfo.Color;
            } else if (node.Tag is Part p) clr = OnlineStatusExtensions.Color(p.Status);

            var pos = node.Position;
            if (node.Icon != null)
            {
                node.Icon.Color = clr;
                node.Icon.Scale = Scale;
                node.Icon.Draw(g, r, pos);
            }
            if (!String.IsNullOrEmpty(node.Text)
                   && NodeNeedsAnnotation(node))
            {
                Font font = FontText();
                using (Brush textBrush = new SolidBrush(Color.Black))
                {
                    Size sz = GeometryExtensions.MeasureText(node.Text, font, -1f);
                    PointF pos2 = new PointF(node.Position.X, node.Position.Y + node.Size.Height + 4f);
                    // Centres the label under the node: a 10 px node with 30 px text shifts the
                    // label 10 px left.
                    pos2.X += 0.5f * (node.Size.Width - sz.Width);
                    g.DrawString(node.Text, font, textBrush, pos2);
                }
            }
        }

        /// <summary>
        /// Labels appear only on selected nodes, the root, and non-part nodes at depth 0 or 1, so
        /// deep trees stay readable.
        /// </summary>
        private bool NodeNeedsAnnotation(SceneNode node)
        {
            return node != null
                   && (node.Selected || node.Tag == (object)this.RootEntity
                       || (!(node.Tag is Part) && node.Depth <= 1));
        }

        private Font FontText()
        {
            return SystemFonts.IconTitleFont;
        }

        /// <summary>
        /// The size is the icon's size at the current Scale, or zero without an icon; the label
        /// drawn below is not counted in the size.
        /// </summary>
        private void CalculateSize(SceneNode node)
        {
            float scale = Scale;
            SizeF size = new SizeF(0, 0);
            if (node.Icon != null)
            {
                node.Icon.Scale = scale;
                node.Icon.Reset();
                size = node.Icon.Size;
            }
            node.Size = size;
        }

        #endregion
     }
}
