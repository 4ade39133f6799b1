using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// The timeline's zoom steps, the events the main window listens to, and the shapes under the
    /// pointer.
    /// </summary>
    public sealed partial class TimelineDiagramControl
    {
        /// <summary>Factor of one zoom-in or zoom-out step.</summary>
        private const float ZoomStep = 1.25f;

        /// <summary>Raised when the selection in the timeline changes.</summary>
        public event EventHandler SelectionChanged;

        /// <summary>Asks the main window to open entities in the editor.</summary>
        public event RequestEditEntitiesEventHandler RequestEditEntities;

        private void EditGraphableEntities(List<Entity> entities)
        {
            RequestEditEntities?.Invoke(this, new RequestEditEntitiesEventArgs(entities));
        }

        /// <summary>The entity shapes of the document, column and actor headers and events.</summary>
        private IEnumerable<DiagramItem> EntityLayer
        {
            get
            {
                List<DiagramItem> items = new List<DiagramItem>();
                foreach (GoLayer layer in View.Document.Layers)
                    foreach (GoObject obj in layer)
                        if (obj is DiagramItem) items.Add((DiagramItem)obj);
                return items;
            }
        }

        /// <summary>The entity of the shape under the pointer of a drag, or null.</summary>
        private Entity GetEntityUnderMouse(DragEventArgs e)
        {
            PointF docPoint = View.ConvertViewToDoc(View.PointToClient(new Point(e.X, e.Y)));
            DiagramItem item = View.PickObject(true, false, docPoint, true) as DiagramItem;
            return item == null ? null : item.Entity;
        }

        /// <summary>Toolbar updates wait while the selection is suspended.</summary>
        private bool SuspendToolbarUpdates
        {
            get { return _selectionSuspended; }
        }

        /// <summary>True while shapes are being dragged in the view.</summary>
        private bool IsIndraggingOperation
        {
            get { return View.Tool is GoToolDragging; }
        }

        /// <summary>Before the shapes are rebuilt or the diagram swapped: an edit on them ends.</summary>
        private void OnDiagramChanging()
        {
            EndEditing();
            IsEditing = false;
        }

        /// <summary>The display profiles offered for the diagram now shown.</summary>
        private void UpdateProfileComboFromDiagram()
        {
            FillProfileList(ProfileComboBox);
        }

        private static void HideToolStripItem(ToolStripItem item)
        {
            item.Visible = false;
        }

        private void ZoomIn()
        {
            View.DocScale = View.DocScale * ZoomStep;
        }

        private void ZoomOut()
        {
            View.DocScale = View.DocScale / ZoomStep;
        }

        private void ZoomTo50()
        {
            View.DocScale = 0.5f;
        }

        private void ZoomTo75()
        {
            View.DocScale = 0.75f;
        }

        private void ZoomTo100()
        {
            View.DocScale = 1f;
        }

        private void ZoomTo125()
        {
            View.DocScale = 1.25f;
        }

        private void ZoomToFit()
        {
            FitToContent();
            View.RescaleToFit();
        }
    }
}
