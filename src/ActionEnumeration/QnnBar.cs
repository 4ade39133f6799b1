using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP;
using System.Drawing;
using Northwoods.Go;

namespace ActionEnumeration
{
    /// <summary>
    /// Used by the select initiating events qnns and select esq qnns questions, but just has a static set of colors
    /// taken from the configured positive and negative qnn colors
    /// </summary>
    internal sealed class QnnBar : GoShape
    {
        /// <summary>
        /// The bitmap to create graphics objects, will alter sizing to fit the in use font height as necessary
        /// </summary>
        static Bitmap scratchBitmap;

        /// <summary>
        /// Displays this bar
        /// </summary>
        private BowTieChart chart = null;
        private bool washedOut = false;

        public QnnBar()
        {
            Visible = true;

            // The configured colours are read once here, so later configuration changes only
            // affect bars created afterwards.
            chart = new BowTieChart(Config.Inst.QnnPositiveColor, Config.Inst.QnnNegativeColor);
            Selectable = false;
        }
        static System.Drawing.Bitmap ScratchBitmap //scratch bitmap
        {
            get
            {
                //Only create the required image once
                if (scratchBitmap == null)
                {
                    lock (typeof(QnnBar))
                    {
                        if (scratchBitmap == null)
                            scratchBitmap = new Bitmap(1, 1);
                    }

                }
                return scratchBitmap;
            }

        }

        /// <summary>
        /// The 'profiles' being displayed is relative to the data given  and the number of rows you specify
        /// </summary>
        /// <param name="profiles"></param>
        /// <returns></returns>
        public bool SetProfiles(OrderedDictionary<IQuestionAnswerProfileData, List<Entity>> profiles)
        {
            // The return value is the chart's answer on whether the rows loaded.
            return chart.TryLoadRows(profiles);
        }


        public void SetBarLength(float length)
        {
            // Lengths of 2 or less give a zero-height bar and skip layout.
            if (length <= 2)
            {
                Size = new SizeF(length, 0);
                return; //nothing to draw if the bar is that small
            }

            //desired target size width, actual size may be slightly smaller
            int targetWidth = (int)Math.Floor(length - 1);

            /* We don't actually want to draw the reqular gdi ellipse/rectangle size, we want it to be slightly bigger so that it can draw the inner rectangle between the border */
            using (Graphics g = Graphics.FromImage(ScratchBitmap))
            {
                // Unlike ProfileBar, the target width is floor(length - 1), so a length of 50.7
                // lays out at 49. This matches the Width - 1 used in Paint.
                chart.LayoutRows(g, targetWidth);
                // The width comes from the laid-out rows and can be less than the length asked
                // for. The extra pixel of height is for the bottom border.
                Size = new Size(chart.Size.Width, chart.Size.Height + 1);
            }

        }


        /// <summary>
        /// Tells the bar to stop displaying stuff and wash out it's colors when we dont want to show it running/opened
        /// </summary>
        public bool IsWashedOut
        {
            get { return washedOut; }
            set
            {
                // Only a real change updates the chart and repaints.
                if (washedOut != value)
                {
                    washedOut = value;
                    chart.WashOutColors = value;
                    InvalidateViews();
                }
            }
        }


        public override void Paint(Graphics g, GoView view)
        {
            if (!Visible) return;

            base.Paint(g, view);

            if (Width >= 2)
            {
                // The origin is rounded to whole pixels and, unlike ProfileBar, has no 1-pixel
                // left inset.
                Point origin = new Point((int)Math.Round(Position.X), (int)Math.Round(Position.Y));
                chart.DrawRows(g, origin, (int)Math.Floor(Width - 1));
            }
        }

        public void HitTestQnn(System.Drawing.PointF point, out IQuestionAnswerProfileData profile)
        {
            /* Call the presenter's method so that the presenter doesn't need to know about any GOObjects/DRAW stuff */
            PointF relativePoint = new PointF(point.X - Bounds.X, point.Y - Bounds.Y);
            chart.FindProfileAt(relativePoint, out profile);
        }




        private LayerKey LayerName
        {
            get { return LayerNames.ChartLayer; }
        }

        internal void SetLayer(GoLayer layer)
        {
            if (layer == null)
            {
                Remove();
            }
            else
            {
                // Only the layer's document is used. The bar always goes to the chart layer, or to
                // the default layer when there is none.
                AddToDocument(layer.Document);
            }
        }


        internal void AddToDocument(GoDocument document)
        {
            // Without a document there is nowhere to add the bar, so this does nothing.
            if (document == null) return;

            GoLayer layer = document.Layers.Find(LayerName);
            if (layer == null) layer = document.Layers.Default;

            layer.Add(this);
        }

        public override string GetCursorName(GoView view)
        {
            return "HAND";
        }
    }
}
