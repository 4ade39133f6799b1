// Stand-in for the charting library System.Windows.Forms.DataVisualization: Mono's is empty (adding an area,
// series or title and SaveImage throw NotImplementedException) and no registry serves it. It holds only what
// the program calls: a chart of titles and one-series column or pie charts, drawn plainly by SaveImage
// (white ground, the title, a bar or slice per point in its colour, edged in grey so a white one shows, with its label;
// no axes, legends or styles).
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Column, Pie }

    public enum ChartImageFormat { Png }

    public class ChartArea { }

    public class Title
    {
        public Title(string text) { Text = text; }
        public string Text { get; }
    }

    public class DataPoint
    {
        /// <summary>The x value is not kept: the callers give each point its position, and the bars follow the points' order.</summary>
        public DataPoint(double xValue, double yValue) { YValues = new[] { yValue }; }
        public double[] YValues { get; }
        public Color Color { get; set; }
        public string AxisLabel { get; set; } = "";
        public string Label { get; set; } = "";
    }

    public class Series
    {
        public SeriesChartType ChartType { get; set; }
        public List<DataPoint> Points { get; } = new List<DataPoint>();
    }

    public class Chart : IDisposable
    {
        public Size Size { get; set; } = new Size(300, 300);
        public Color BackColor { get; set; } = Color.White;
        public List<ChartArea> ChartAreas { get; } = new List<ChartArea>();
        public List<Title> Titles { get; } = new List<Title>();
        public List<Series> Series { get; } = new List<Series>();

        /// <summary>Writes the chart as a picture of its size: the titles on top, under them each series' points
        /// as bars (heights scaled to the largest value) or pie slices (angles by share).</summary>
        public void SaveImage(Stream imageStream, ChartImageFormat format)
        {
            using (Bitmap bitmap = new Bitmap(Size.Width, Size.Height))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, 11f))
            using (StringFormat centred = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                graphics.Clear(BackColor);
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                int top = 10;
                foreach (Title title in Titles)
                {
                    graphics.DrawString(title.Text, font, Brushes.Black, new RectangleF(0, top, Size.Width, 24), centred);
                    top += 24;
                }
                RectangleF area = new RectangleF(20, top + 10, Size.Width - 40, Size.Height - top - 50);
                foreach (Series series in Series)
                {
                    double largest = series.Points.Select(point => point.YValues[0]).DefaultIfEmpty().Max(), total = series.Points.Sum(point => point.YValues[0]);
                    float slot = area.Width / Math.Max(1, series.Points.Count), side = Math.Min(area.Width, area.Height), start = -90f;
                    RectangleF pie = new RectangleF(area.X + (area.Width - side) / 2, area.Y, side, side);
                    foreach (DataPoint point in series.Points)
                        using (Brush brush = new SolidBrush(point.Color.IsEmpty ? Color.SteelBlue : point.Color))
                        {
                            string label = string.IsNullOrEmpty(point.AxisLabel) ? point.Label : point.AxisLabel;
                            if (series.ChartType == SeriesChartType.Pie)
                            {
                                float sweep = total > 0 ? (float)(360 * point.YValues[0] / total) : 0f;
                                graphics.FillPie(brush, pie.X, pie.Y, pie.Width, pie.Height, start, sweep);
                                graphics.DrawPie(Pens.Gray, pie.X, pie.Y, pie.Width, pie.Height, start, sweep);
                                double middle = (start + sweep / 2) * Math.PI / 180;
                                graphics.DrawString(label, font, Brushes.Black, new RectangleF(pie.X + side / 2 + (float)Math.Cos(middle) * side / 3 - 50, pie.Y + side / 2 + (float)Math.Sin(middle) * side / 3 - 12, 100, 24), centred);
                                start += sweep;
                            }
                            else
                            {
                                float x = area.X + series.Points.IndexOf(point) * slot, height = largest > 0 ? (float)(area.Height * point.YValues[0] / largest) : 0f;
                                graphics.FillRectangle(brush, x + slot * 0.15f, area.Bottom - height, slot * 0.7f, height);
                                graphics.DrawRectangle(Pens.Gray, x + slot * 0.15f, area.Bottom - height, slot * 0.7f, height);
                                graphics.DrawString(label, font, Brushes.Black, new RectangleF(x, area.Bottom + 4, slot, 24), centred);
                            }
                        }
                }
                // The only format the program asks for.
                bitmap.Save(imageStream, ImageFormat.Png);
            }
        }

        public void Dispose() { }
    }
}
