/*
 * A label on a RiskAssessmentNodeBase owner. It fills its background with a darkened shade of
 * FillColor and, after the text, paints a polygon in the full FillColor over its lower-right area.
 * The owner receives ShowEditor requests. ToolTip overrides the base tooltip when it is not empty.
 * HandleLayerChanged and AddToDocumentLayer place the label in the document's Labels layer, using
 * the default layer when that layer is absent, or remove it when there is no new layer.
 */
using Tordaza.Windows.Forms;
using Northwoods.Go;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;

namespace ActionEnumeration {
    internal sealed class ColoredLabel : AlignedTextBlock {
        private GoPolygon cornerPolygon;
        private RiskAssessmentNodeBase owner;
        protected Color fillColor = Color.White;
        private string toolTip = "";
        public ColoredLabel( RiskAssessmentNodeBase owner ) {
            this.owner = owner;
            Text = "";
            base.Bordered = false;
            base.TransparentBackground = false;
            // The font family name is read from the string table; the size is 7.5 points.
            Font = new Font( StringTable.GetResourceString(13411), 7.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
            // These base properties change, but the drawn text still uses the ellipsis trimming
            // and wrapping from ApplyStringFormat.
            StringTrimming = StringTrimming.None;
            Wrapping = false;
            this.cornerPolygon = new GoPolygon();
        }
        /// <summary>
        /// Multiplies each RGB channel by factor/255 with integer division and keeps alpha; with
        /// factor 230, R 255 becomes 230 and R 100 becomes 90 (23000 / 255).
        /// </summary>
        private Color ScaleColor( int factor, Color color ) {
            int red = color.R * factor / 255;
            int green = color.G * factor / 255;
            int blue = color.B * factor / 255;
            return Color.FromArgb( color.A, red, green, blue );
        }
        private void UpdateCornerPolygon( Graphics graphics, RectangleF bounds ) {
            PointF topRight = new PointF( bounds.Right, bounds.Top );
            PointF bottomLeft = new PointF( bounds.Left, bounds.Bottom );
            PointF bottomRight = new PointF( bounds.Right, bounds.Bottom );
            // The points run top-right, bottom-right, bottom-left and back to bottom-right, so the
            // filled area is the triangle below the diagonal from top-right to bottom-left.
            PointF[] points = new PointF[] {
                topRight,
                bottomRight,
                bottomLeft,
                bottomRight
            };
            this.cornerPolygon.ClearPoints();
            foreach ( PointF point in points ) this.cornerPolygon.AddPoint( point );
        }
        public Color FillColor {
            get {
                return this.fillColor;
            }
            set {
                // An empty colour becomes white, giving a background of 230, 230, 230.
                if ( value == Color.Empty ) value = Color.White;
                this.fillColor = value;
                base.BackgroundColor = this.ScaleColor( 230, this.fillColor );
            }
        }
        public override void Paint( Graphics g, GoView view ) {
            // An invisible label paints nothing, including the corner polygon.
            if ( !this.Visible ) {
            }
            else {
                base.Paint( g, view );
                // The polygon is rebuilt from the current Bounds each paint, so it follows moves
                // and resizes.
                this.UpdateCornerPolygon( g, this.Bounds );
                this.cornerPolygon.Pen = new Pen( this.fillColor, 0f );
                this.cornerPolygon.Brush = new SolidBrush( this.fillColor );
                this.cornerPolygon.Paint( g, view );
            }
        }
        public override string GetCursorName( GoView view ) {
            return StringTable.GetResourceString(245650);
        }
        private LayerKey DefaultLayer {
            get {
                return LayerNames.Labels;
            }
        }
        internal void HandleLayerChanged( GoLayer oldLayer, GoLayer newLayer, GoObject changedObject ) {
            if ( newLayer == null ) {
                this.Remove();
            }
            else {
                // The label joins the Labels layer of the new layer's document, not necessarily
                // the new layer itself.
                this.AddToDocumentLayer( newLayer.Document );
            }
        }
        internal void AddToDocumentLayer( GoDocument document ) {
            // With no document the label is left where it is.
            if ( document == null ) {
            }
            else {
                GoLayer layer = document.Layers.Find( this.DefaultLayer );
                if ( layer == null ) layer = document.Layers.Default;
                layer.Add( this );
            }
        }
        public void ShowEditor( IWin32Window window ) {
            // Without an owner the request does nothing.
            if ( this.owner != null ) this.owner.ShowAssessmentEditor( window, this );
        }
        public string ToolTip {
            get {
                return this.toolTip;
            }
            set {
                this.toolTip = value;
            }
        }
        public override string GetToolTip( GoView view ) {
            // An empty ToolTip falls back to the base tooltip.
            if ( ToolTip != "" ) return ToolTip;
            return base.GetToolTip( view );
        }
    }
}
