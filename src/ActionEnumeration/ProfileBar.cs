using System;
using System.Collections.Generic;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP;
using System.Drawing;

namespace ActionEnumeration
{
    /// <summary>
    /// Used by the inspect top qnns displayers to display a 'bar measuring the over all %' of a column'ish type thing
    /// </summary>
    internal sealed class ProfileBar : GoShape
    {
        /// <summary>
        /// The bitmap to create graphics objects, will alter sizing to fit the in use font height as necessary
        /// </summary>
        static Bitmap scratchBitmap;

        /// <summary>
        /// Displays this bar
        /// </summary>
        private GroupedBarChart chart = null;

        //Member Variables
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        Entity entity = null;

        /// <summary>
        /// Copied into the chart only inside SetData, so a change made afterwards shows from the
        /// next SetData call onward.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        System.Drawing.Color defaultBarColor = Color.DodgerBlue;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        Tordaza.BowTieXP.Data.StylingPropertyInfo stylingPropertyInfo = StylingPropertyInfo.Empty;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        OrderedDictionary<object, List<Entity>> profiles = null;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        string title = "";
        private bool washedOut = false;


        public ProfileBar()
        {
            Visible = true;

            chart = new GroupedBarChart();

            Pen = new System.Drawing.Pen(Color.Black, 2);
            Selectable = false;
        }
        static System.Drawing.Bitmap ScratchBitmap //scratch bitmap
        {
            get
            {
                //Only create the required image once
                if (scratchBitmap == null)
                {
                    // Double-checked lock: every ProfileBar shares one 1x1 bitmap, used only to
                    // get a Graphics for measuring text and layout.
                    lock (typeof(ProfileBar))
                    {
                        if (scratchBitmap == null)
                            scratchBitmap = new Bitmap(1, 1);
                    }

                }
                return scratchBitmap;
            }

        }


        public Tordaza.BowTieXP.Data.Entity Entity
        {
            get
            {
                return entity;
            }
            private set
            {
                entity = value;
            }
        }

        public System.Drawing.Color DefaultBarColor
        {
            get
            {
                return defaultBarColor;
            }
            set
            {
                defaultBarColor = value;
            }
        }

        public Tordaza.BowTieXP.Data.StylingPropertyInfo StylingPropertyInfo
        {
            get
            {
                return stylingPropertyInfo;
            }
            private set
            {
                stylingPropertyInfo = value;
            }
        }

        public OrderedDictionary<object, List<Entity>> Profiles
        {
            get
            {
                return profiles;
            }
            private set
            {
                profiles = value;
            }
        }

        //string representing the label/toolip for this bar
        public string Title
        {
            get
            {
                return title;
            }
            private set
            {
                title = value;
            }
        }


        /// <summary>
        /// Sets the entity, styling and grouped profiles this bar displays
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="stylingInfo"></param>
        /// <param name="groups"></param>
        /// <param name="barTitle"></param>
        /// <returns></returns>
        public bool SetData(Entity entity, StylingPropertyInfo stylingInfo, OrderedDictionary<object, List<Entity>> groups, string barTitle = "")
        {
            // entity must not be null, because its case file is dereferenced below for the title
            // font.
            Entity = entity;
            Title = barTitle;
            Profiles = groups;
            StylingPropertyInfo = stylingInfo;

            chart.DefaultBarColor = DefaultBarColor;

            chart.TitleFont = entity.OwningBowTieCaseFile.DisplayOptions.DefaultExtraInfoFont.Font.WindowsFont;
            chart.TitleFontColor = entity.OwningBowTieCaseFile.DisplayOptions.DefaultExtraInfoFont.Color;

            // The result of this call is the chart's answer on whether it accepted the title and
            // groups.
            return chart.SetTitleAndGroups(barTitle, groups);
        }

        public void SetBarLength(float length)
        {
            // Lengths of 2 or less leave no room inside the 1-pixel border on each side, so the
            // bar gets zero height and no measuring.
            if (length <= 2)
            {
                Size = new SizeF(length, 0);
                return; //nothing to draw if the bar is that small
            }

            //desired target size width, actual size may be slightly smaller
            int targetWidth = (int)Math.Floor(length - 2);

            /* We don't actually want to draw the reqular gdi ellipse/rectangle size, we want it to be slightly bigger so that it can draw the inner rectangle between the border */
            using (Graphics g = Graphics.FromImage(ScratchBitmap))
            {
                // The target width is floor(length - 2), so a length of 50.7 measures the chart at
                // 48.
                chart.Measure(g, targetWidth);
                // The width comes from the measured content and can be less than the length asked
                // for. The extra pixel of height makes room for the bottom border.
                Size = new Size(chart.ContentSize.Width, chart.ContentSize.Height + 1);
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
                // Only a real change updates the chart and repaints. Setting the same value again
                // does nothing.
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
            if (!Visible)
                return;

            base.Paint(g, view);

            if (Width >= 2)
            {
                // The chart starts 1 pixel in from the left edge and gets Width - 2. A bar 50 wide
                // draws 48 pixels from X + 1, matching SetBarLength.
                PointF origin = new PointF(Position.X + 1, Position.Y);
                chart.DrawChart(g, origin, (int)Math.Floor(Width - 2));
            }

        }

        public void HitTestBar(System.Drawing.PointF point, out object item, out int index)
        {
            /* Call the presenter's method so that the presenter doesn't need to know about any GOObjects/DRAW stuff */
            PointF relativePoint = new PointF(point.X - Bounds.X, point.Y - Bounds.Y);
            chart.HitTest(relativePoint, out item, out index);
        }



        private LayerKey LayerName
        {
            get { return LayerNames.ChartLayer; }
        }

        internal void SetLayer(GoLayer layer)
        {
            Console.Write("           >OwningDiagramNodeBox.TR @" + GetHashCode());

            // A null layer takes the bar out of its document.
            if (layer == null)
            {
                Remove();
            }
            else
            {
                // Only the layer's document is used. AddToDocument then picks the chart layer, or
                // the default layer, not the layer passed in.
                AddToDocument(layer.Document);
            }
        }


        internal void AddToDocument(GoDocument document)
        {
            // Without a document there is nowhere to add the bar, so this does nothing.
            if (document == null) return;

            // Documents without a chart layer get the bar on their default layer.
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
