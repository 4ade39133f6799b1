using System;
using System.Drawing;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// A tool strip button with a bar of its colour under the image. A click picks a colour in the
    /// colour dialog; an accepted colour becomes SelectedColor and raises ColorSelected.
    /// </summary>
    public class ColorToolStripButton : ToolStripButton
    {
        Color selectedColor = Color.Transparent;

        public event EventHandler ColorSelected;

        public Color SelectedColor
        {
            get { return selectedColor; }
            set { selectedColor = value; Invalidate(); }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            using (ColorDialog dialog = new ColorDialog())
            {
                dialog.Color = selectedColor;
                dialog.FullOpen = true;
                if (dialog.ShowDialog(Owner) != DialogResult.OK)
                    return;
                SelectedColor = dialog.Color;
            }
            ColorSelected?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (selectedColor.A == 0)
                return;
            Rectangle bar = new Rectangle(3, Height - 6, Width - 6, 4);
            using (Brush b = new SolidBrush(selectedColor))
                e.Graphics.FillRectangle(b, bar);
        }
    }
}
