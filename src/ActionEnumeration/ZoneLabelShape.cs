/*
 * Paints a translucent hatched zone rectangle with a small caption in its top-left corner and an
 * optional logo in its bottom-right corner. The shape is not selectable or resizable, and Pick
 * returns null, so it acts as a background label. AddToDocument puts it on the zone label layer,
 * falling back to the default layer. ToSvgZone copies its text, size, colours and logo flag into
 * an SVG zone object at a shifted location.
 */
using System.Diagnostics;

using System.Drawing;

using Northwoods.Go;

using Tordaza.BowTieXP.Diagram.Svg;

namespace ActionEnumeration
{
    internal sealed class ZoneLabelShape : HatchedRectangle
    {
        private GoText mi;
        private GoImage miLogo;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool fShowLogo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string msText;


        /// <summary>
        /// Shared by all instances and filled on first access through InnerImage.
        /// </summary>
        private static System.Drawing.Image miDwLogoImage = null;

        private System.Drawing.Image InnerImage
        {
            get
            {
                if (miDwLogoImage == null)
                {
                    var resourceName = InfoTilesResources.ResourceManager.GetString("logo");

                    using (var stream = typeof(ZoneLabelShape).Assembly.GetManifestResourceStream(resourceName))
                    {

                         // The loaded image is copied into a new Bitmap so it stays usable after
                         // the resource stream is disposed, since a GDI+ image created from a
                         // stream needs that stream kept open.
                         using (var loaded = Image.FromStream(stream))
                             miDwLogoImage = new Bitmap(loaded);
                    }
                }
                return miDwLogoImage;
            }
        }

        public ZoneLabelShape(string subtitle, System.Drawing.Color c, bool showLogo = false)
            : base()
        {
            this.fShowLogo = showLogo;
            msText = subtitle;

            CornerSize = SizeF.Empty;
            Resizable = false;
            Selectable = false;
            Shadowed = false;
            Printable = true;
            Pen = null;
            // The fill uses alpha 80 and the hatch alpha 150 of the given colour, so the hatching
            // shows stronger than the background.
            FillColor = Color.FromArgb(80, c);
            HatchColor = Color.FromArgb(150, c);
            Visible = true;

            mi = new GoText();
            mi.Font = new Font(InfoTilesResources.FontName, 7.5f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            mi.Alignment = GoObject.TopLeft;
            mi.TextColor = Color.WhiteSmoke;
            mi.Text = subtitle;
            if (showLogo)
            {
                miLogo = new GoImage();
                miLogo.Image = InnerImage;
                // set logo size based on image size multiplied by an arbitrary factor to get a nice result:
                float factor = 0.3f;
                // For example, a 200 by 100 logo image is shown at 60 by 30.
                miLogo.Size = new SizeF(InnerImage.Size.Width * factor, InnerImage.Size.Height * factor);
            }

        }

        public override GoObject Pick(PointF p, bool selectableOnly)
        {
            // Returning null makes hit tests pass through the label to whatever lies beneath.
            return null;
        }

        internal bool ShowLogo
        {
            get
            {
                return fShowLogo;
            }
        }

        internal string Text
        {
            get
            {
                return msText;
            }
        }

        protected override void GetGradientSigma(out float sOffset, out float sSize)
        {
            sOffset = 0;
            sSize = 0.5f;
        }

        public override void Paint(Graphics g, GoView view)
        {
            // A hidden label skips the base rectangle, the caption and the logo.
            if (!Visible)
                return;

            base.Paint(g, view);
            mi.Location = Location;
            mi.Size = Size;
            // The caption is placed at the zone's top-left on every paint, so it follows moves and
            // resizes.
            mi.SetSpotLocation(GoObject.TopLeft, Location);
            mi.Paint(g, view);

            if (miLogo != null)
            {
                // Aligns the logo's bottom-right corner with the zone's bottom-right corner.
                miLogo.Location = new PointF(Right - miLogo.Width, Bottom - miLogo.Height);
                miLogo.Paint(g, view);
            }
        }

        private LayerKey DefaultLayerKey
        {
            get
            {
                return LayerNames.ZoneLabels;
            }
        }

        /// <summary>
        /// adds this tile to the given document
        /// </summary>
        internal void AddToDocument(GoDocument doc)
        {
            // A null document is ignored, and a document without the zone label layer gets the
            // label on its default layer.
            if (doc == null)
                return;

            GoLayer layer;
            layer = doc.Layers.Find(DefaultLayerKey);
            if (layer == null)
                layer = doc.Layers.Default;
            layer.Add(this);
        }
        public SvgTopSetRcaZone ToSvgZone( PointF location)
        {
            var tile = new SvgTopSetRcaZone();
            tile.Text = this.Text;
            tile.Size = this.Size;
            // Only the location is shifted: a zone at (10, 20) with location (100, 0) gives (110,
            // 20). FillColor becomes the start colour and HatchColor the end colour.
            tile.Location = new PointF(this.Location.X + location.X, this.Location.Y + location.Y);
            tile.StartColor = this.FillColor;
            tile.EndColor = this.HatchColor;
            tile.ShowLogo = this.ShowLogo;
            return tile;
        }
    }
}
