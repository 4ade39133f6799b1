using System.Drawing;
using System.Windows.Forms;

namespace Tordaza.Windows.Forms.Wizard
{
    /// <summary>
    /// Band at the top of a wizard page: title in bold, description below it, image on the right
    /// and an etched line along the bottom.
    /// </summary>
    public class Header : UserControl
    {
        string title = "";
        string description = "";
        Image image;

        public Header()
        {
            // Layout depends on the client size, so a resize repaints the whole band.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public string Title
        {
            get { return title; }
            // Null becomes "", so painting never has to check for it.
            set { title = value ?? ""; Invalidate(); }
        }

        public string Description
        {
            get { return description; }
            set { description = value ?? ""; Invalidate(); }
        }

        public Image Image
        {
            get { return image; }
            set { image = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            int right = ClientSize.Width - 8;
            if (image != null)
            {
                // The image keeps its aspect ratio and fits the band's height less the margins.
                int h = System.Math.Min(image.Height, ClientSize.Height - 8);
                // This guards against dividing by zero for an image of zero height. Example: a
                // 200x100 image in a band 58 high gives h = 50 and w = 100.
                int w = image.Height > 0 ? image.Width * h / image.Height : 0;
                g.DrawImage(image, right - w, (ClientSize.Height - h) / 2, w, h);
                // The text stops 8 pixels short of the image.
                right -= w + 8;
            }
            using (Font bold = new Font(Font, FontStyle.Bold))
            {
                // The title row is one line tall in the bold font.
                int titleHeight = TextRenderer.MeasureText(g, "X", bold).Height;
                TextRenderer.DrawText(g, title, bold, new Rectangle(16, 8, right - 16, titleHeight), ForeColor, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                // The description is indented 16 past the title and starts 2 below its row.
                Rectangle text = new Rectangle(32, 10 + titleHeight, right - 32, ClientSize.Height - 12 - titleHeight);
                TextRenderer.DrawText(g, description, Font, text, ForeColor, TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
            // The bottom two rows hold the etched line.
            int y = ClientSize.Height - 2;
            g.DrawLine(SystemPens.ControlDark, 0, y, ClientSize.Width, y);
            g.DrawLine(SystemPens.ControlLightLight, 0, y + 1, ClientSize.Width, y + 1);
        }
    }
}
