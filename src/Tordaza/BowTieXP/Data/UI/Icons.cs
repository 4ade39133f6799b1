using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Tordaza.Windows.Forms;

namespace Tordaza.BowTieXP.Data.UI
{
    /// <summary>
    /// The small images of the entity trees and lists, drawn in code. The first images are the shapes of
    /// Entity.ImageIndex (in its order) and a few more (page, folder ...); the same shapes follow with a lock
    /// (from OffsetLock on), with a green check-out mark (OffsetCheckedOutGreen) and a black one
    /// (OffsetCheckedOutBlack), so an item adds the offset to its shape's index.
    /// </summary>
    public sealed class Icons
    {
        /// <summary>
        /// Each overlay block holds this many images. It must stay above the highest shape index
        /// drawn (17 here), or the lock and check-mark offsets point at the wrong images. Example:
        /// a locked SquareYellow is (int)SquareYellow + 18, a green check + 36, a black one + 54.
        /// Each list holds 72 images.
        /// </summary>
        private const int ShapeCount = 18;

        private static readonly Icons inst = new Icons();

        // One list per pixel size, shared by all the lists of that DPI.
        private readonly Dictionary<int, ImageList> entityTreeLists = new Dictionary<int, ImageList>();

        private Icons()
        {
        }

        public static Icons Inst
        {
            get { return inst; }
        }

        public int OffsetLock
        {
            get { return ShapeCount; }
        }

        public int OffsetCheckedOutGreen
        {
            get { return 2 * ShapeCount; }
        }

        public int OffsetCheckedOutBlack
        {
            get { return 3 * ShapeCount; }
        }

        /// <summary>
        /// The entity tree images at 16 96-DPI pixels, scaled to the DPI of the control.
        /// </summary>
        public ImageList GetEntityTreeSmallImageList(Control control)
        {
            // Never smaller than 16 px: if the conversion yields 12, 16 is used.
            int size = Math.Max(16, DpiTools.From96Dpi(control, 16));
            ImageList list;
            // Without the lock, two threads could build the same size, and Dictionary.Add would
            // throw on the second.
            lock (entityTreeLists)
            {
                if (!entityTreeLists.TryGetValue(size, out list))
                {
                    list = new ImageList();
                    list.ColorDepth = ColorDepth.Depth32Bit;
                    list.ImageSize = new Size(size, size);
                    // Overlay is the outer loop, so image index = overlay * ShapeCount + shape,
                    // which is what the Offset properties assume.
                    for (int overlay = 0; overlay < 4; overlay++)
                        for (int shape = 0; shape < ShapeCount; shape++)
                            list.Images.Add(DrawImage(shape, overlay, size));
                    // Cached for the life of the process and shared by every caller at this size.
                    // The lists are never removed or disposed.
                    entityTreeLists.Add(size, list);
                }
            }
            return list;
        }

        private static Image DrawImage(int shape, int overlay, int size)
        {
            Bitmap bitmap = new Bitmap(size, size);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // All shapes are drawn on a 16-unit grid. For a 32-px image the scale is 2, so a
                // 12-unit ball becomes 24 px.
                float s = size / 16f;
                g.ScaleTransform(s, s);
                DrawShape(g, shape);
                if (overlay == 1) DrawLock(g);
                else if (overlay == 2) DrawCheckMark(g, Color.Green);
                else if (overlay == 3) DrawCheckMark(g, Color.Black);
            }
            return bitmap;
        }

        private static void DrawShape(Graphics g, int shape)
        {
            // Cases 13 to 17 are plain numbers beside the ImageIndex cases. An ImageIndex constant
            // equal to one of them would be a duplicate case label and fail to compile. Any index
            // without a case, 16 included, gets a light-grey square.
            switch (shape)
            {
                case (int)Entity.ImageIndex.BallPurple: Ball(g, Color.MediumPurple); break;
                case (int)Entity.ImageIndex.BallGreen: Ball(g, Color.LimeGreen); break;
                case (int)Entity.ImageIndex.BallBlue: Ball(g, Color.RoyalBlue); break;
                case (int)Entity.ImageIndex.BallRed: Ball(g, Color.Red); break;
                case (int)Entity.ImageIndex.PlusSignYellow:
                    Fill(g, Color.Gold, new PointF[] {
                        new PointF(6, 2), new PointF(10, 2), new PointF(10, 6), new PointF(14, 6), new PointF(14, 10), new PointF(10, 10),
                        new PointF(10, 14), new PointF(6, 14), new PointF(6, 10), new PointF(2, 10), new PointF(2, 6), new PointF(6, 6) });
                    break;
                case (int)Entity.ImageIndex.TriangleDownBlue:
                    Fill(g, Color.RoyalBlue, new PointF[] { new PointF(2, 4), new PointF(14, 4), new PointF(8, 13) });
                    break;
                case (int)Entity.ImageIndex.TriangleRightYellow:
                    Fill(g, Color.Gold, new PointF[] { new PointF(4, 2), new PointF(13, 8), new PointF(4, 14) });
                    break;
                case (int)Entity.ImageIndex.ArrowRightGreen:
                    Fill(g, Color.LimeGreen, new PointF[] {
                        new PointF(2, 6), new PointF(8, 6), new PointF(8, 2), new PointF(14, 8), new PointF(8, 14), new PointF(8, 10), new PointF(2, 10) });
                    break;
                case (int)Entity.ImageIndex.SquareGreen: Square(g, Color.LimeGreen); break;
                case (int)Entity.ImageIndex.SquareYellow: Square(g, Color.Gold); break;
                case (int)Entity.ImageIndex.SquareBlue: Square(g, Color.RoyalBlue); break;
                case (int)Entity.ImageIndex.CrossRed:
                    using (Pen pen = new Pen(Color.Red, 3f))
                    {
                        g.DrawLine(pen, 3, 3, 13, 13);
                        g.DrawLine(pen, 13, 3, 3, 13);
                    }
                    break;
                case (int)Entity.ImageIndex.Control:
                    // a barrier: an upright bar
                    using (Brush brush = new SolidBrush(Color.White)) g.FillRectangle(brush, 5, 1, 6, 14);
                    using (Pen pen = new Pen(Color.DimGray)) g.DrawRectangle(pen, 5, 1, 6, 14);
                    break;
                case 13:
                    // a page
                    Fill(g, Color.White, new PointF[] { new PointF(3, 1), new PointF(10, 1), new PointF(13, 4), new PointF(13, 15), new PointF(3, 15) });
                    break;
                case 14:
                case 17:
                    // a folder
                    Fill(g, shape == 14 ? Color.Khaki : Color.LightSteelBlue, new PointF[] {
                        new PointF(1, 4), new PointF(6, 4), new PointF(7, 5), new PointF(15, 5), new PointF(15, 14), new PointF(1, 14) });
                    break;
                case 15:
                    Fill(g, Color.Orange, new PointF[] { new PointF(8, 1), new PointF(15, 8), new PointF(8, 15), new PointF(1, 8) });
                    break;
                default:
                    Square(g, Color.LightGray);
                    break;
            }
        }

        private static void Ball(Graphics g, Color color)
        {
            RectangleF r = new RectangleF(2, 2, 12, 12);
            using (Brush brush = new SolidBrush(color)) g.FillEllipse(brush, r);
            using (Pen pen = new Pen(ControlPaint.Dark(color))) g.DrawEllipse(pen, r);
        }

        private static void Square(Graphics g, Color color)
        {
            using (Brush brush = new SolidBrush(color)) g.FillRectangle(brush, 3, 3, 10, 10);
            using (Pen pen = new Pen(ControlPaint.Dark(color))) g.DrawRectangle(pen, 3, 3, 10, 10);
        }

        private static void Fill(Graphics g, Color color, PointF[] points)
        {
            using (Brush brush = new SolidBrush(color)) g.FillPolygon(brush, points);
            using (Pen pen = new Pen(ControlPaint.Dark(color))) g.DrawPolygon(pen, points);
        }

        private static void DrawLock(Graphics g)
        {
            // The lock and the check marks sit in the lower-right corner so most of the shape
            // under them stays visible.
            using (Pen pen = new Pen(Color.DimGray, 1.5f)) g.DrawArc(pen, 9.5f, 6.5f, 5, 6, 180, 180);
            using (Brush brush = new SolidBrush(Color.Goldenrod)) g.FillRectangle(brush, 9, 10, 6, 5);
            using (Pen pen = new Pen(Color.SaddleBrown)) g.DrawRectangle(pen, 9, 10, 6, 5);
        }

        private static void DrawCheckMark(Graphics g, Color color)
        {
            using (Pen pen = new Pen(color, 2f))
                g.DrawLines(pen, new PointF[] { new PointF(8, 11), new PointF(10.5f, 14), new PointF(15, 8) });
        }
    }
}
