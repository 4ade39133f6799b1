/*
 * Abstract base for entity editors built on a GoDiagram view: subclasses supply hit testing,
 * layout, collapse state, moving and selection, while the base keeps two settable drawing flags
 * and a filter. The Filter property returns the show-all filter instance unless a subclass
 * overrides it, and IsCut asks the shared entity clipboard whether an entity in a given list has
 * been cut.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;
using System.Drawing.Printing;

namespace ActionEnumeration
{
    internal abstract partial class EntityEditorBase : ICollapsibleDiagramView
    {
        public abstract DiagramItem HitTest(Entity entity);
        public abstract DiagramItem HitTest(Entity entity, IBowTieList list);
        public abstract void ApplyLayout();
        public abstract bool IsCollapsed { get; }
        public abstract bool HasHandles { get; }
        public abstract void MoveEntities(System.Collections.Generic.List<DiagramItem> items, PointF offset);
        public abstract void RefreshLayout();
        public abstract void ClearSelection();
        public abstract GoView View { get; }

        /// <summary>
        /// Both flags start false, and the base only stores them, so any effect comes from code
        /// that reads the properties.
        /// </summary>
        private bool ignoreEntityCollapsedState = false;
        private bool dontDrawCollapseHandles = false;

        // Holds the Filter that is used when drawing the diagram.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IDiagramFilter filter = ShowAllFilter.Inst;
        public bool IgnoreEntityCollapsedState
        {
            get { return ignoreEntityCollapsedState; }
            set { ignoreEntityCollapsedState = value; }
        }

        public bool DontDrawCollapseHandles
        {
            get { return dontDrawCollapseHandles; }
            set { dontDrawCollapseHandles = value; }
        }

        protected EntityEditorBase()
        {
        }

        /// <summary>
        /// The body is empty, so calling this has no effect here.
        /// </summary>
        public static void Initialize()
        {
        }

        /// <summary>
        /// Grabs the Diagram Filter
        /// </summary>
        public virtual IDiagramFilter Filter
        {
            get { return filter; }
        }
        /// <summary>
        /// Static, so no editor instance is needed; the result depends only on the shared
        /// clipboard's state.
        /// </summary>
        public static bool IsCut(Entity entity, IBowTieList list)
        {
            return EntityClipboard.Inst.IsCut(entity, list);
        }

    }
}
