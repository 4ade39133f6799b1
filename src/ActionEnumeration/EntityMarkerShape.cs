/*
 * Shows a hidden, non-selectable 20 by 20 marker tied to an Entity, drawing a filled arrow polygon
 * held in a private inner group. The constructor stores the entity, hides the shape and calls
 * BuildGraphics, which creates the group and arrow. Each screen paint first moves the arrow to the
 * shape's current Location and then draws the group. OnLayerChanged removes the marker or re-adds
 * it to the new layer's document, preferring the Markers layer.
 */
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Northwoods.Go;
using System.Drawing;
using Tordaza.BowTieXP.Data;


namespace ActionEnumeration {
    internal sealed class EntityMarkerShape : GoShape, IEntityHolder {
        Entity linkedEntity;
        GoGroup shapeGroup;
        GoPolygon arrow;

        /// <summary>
        /// The outline spans x 0 to 18 and y 2 to 16, so it fits inside the 20 by 20 size set on
        /// the arrow, and the last point repeats the first to close it.
        /// </summary>
        PointF[] arrowPoints = new PointF[]{
                new PointF(0,6),
                new PointF(8,6),
                new PointF(8,2),
                new PointF(12,2),
                new PointF(18.0f,8.0f),
                new PointF(18,10),
                new PointF(12,16),
                new PointF(8,16),
                new PointF(8,12),
                new PointF(0,12),
                new PointF(0,6)
        };

        internal EntityMarkerShape(Entity entity) {
            LinkedEntity = entity;
            // The marker stays hidden and unselectable until other code changes Visible.
            Visible = false;
            Selectable = false;
            Pen = Pens.Transparent;
            BuildGraphics();
        }

        public Entity LinkedEntity {
            get { return linkedEntity; }
            set { linkedEntity = value; }
        }

        public override string GetCursorName(GoView view) {
            return global::ActionEnumeration.StringTable.GetResourceString(245650);
        }

        /// <summary>
        /// Each call creates a new group and arrow and drops the previous ones, so calling it again
        /// resets the drawing.
        /// </summary>
        public void BuildGraphics() {
            Size = new SizeF(20, 20);// Set size to the width and height of polygon

            Editable = false;
            Resizable = false;
            ResizesRealtime = true;

            shapeGroup = new GoGroup();
            shapeGroup.Selectable = false;

            arrow = new GoPolygon();
            arrow.Size = new SizeF(20, 20);
            arrow.Pen = new Pen(Color.DarkBlue, 2);
            arrow.Brush = new SolidBrush(Color.LightBlue);
            arrow.Visible = true;
            arrow.SetPoints(arrowPoints);
            shapeGroup.Add(arrow);
        }

        /// <summary>
        /// The group belongs to no layer in this code, so it appears only through this call, and
        /// not at all when the view is printing.
        /// </summary>
        public override void Paint(Graphics g, GoView view) {
            base.Paint(g, view);
            UpdateLocation();
            if (view.IsPrinting == false) {
                shapeGroup.Paint(g, view);
            }
            else {
            }
        }

        protected void UpdateLocation() {
            if (Initializing) {
            }
            else {
                // The arrow follows the shape on every paint rather than on move, so it is skipped
                // while the shape is still initializing.
                arrow.Location = this.Location;
            }
        }

        public override string GetToolTip(GoView view) {
            if (LinkedEntity != null) {
                return string.Format(DiagramStrings.ExtraInfoItem_GoTo01, LinkedEntity.GetTypeDescription(), LinkedEntity.Text);
            }
            return base.GetToolTip(view);
        }

        LayerKey DefaultLayer {
            get {
                return LayerNames.Markers;
            }
        }

        internal void OnLayerChanged(GoLayer oldLayer, GoLayer newLayer, GoObject movedObject) {
            if (newLayer == null) {
                Remove();
            }
            else {
                AddToDocument(newLayer.Document);
            }
        }

        /// <summary>
        /// A null document is ignored, and a document without a Markers layer gets the marker on
        /// its default layer.
        /// </summary>
        internal void AddToDocument(GoDocument document) {
            if (document == null) {
                return;
            }
            GoLayer a = document.Layers.Find(DefaultLayer);
            if (a == null) a = document.Layers.Default;
            a.Add(this);
        }

        public void OpenEntity() {
            EntityEditor2.Instance.RaiseEntityRemoved(LinkedEntity);
        }

        public string Caption {
            get { return StringTable.GetResourceString(279717); }
        }
    }
}
