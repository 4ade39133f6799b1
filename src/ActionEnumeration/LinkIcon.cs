using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace ActionEnumeration
{
	/// <summary>
	/// Provides drawing helpers for the link icon: a filled circle crossed
	/// by two vertical curves and two horizontal lines.
	/// </summary>
	internal sealed class LinkIcon
	{
		/// <summary>
		/// Factor applied to the resolution to obtain the drawing scale.
		/// </summary>
		private const float CellSize = 2.0f;

		/// <summary>
		/// Bezier points of the left inner curve.
		/// </summary>
		private readonly PointF[] leftCurve = new PointF[]
		{
			new PointF(7f, 0.7626f),
			new PointF(4.458f, 6.0f),
			new PointF(4.458f, 10.0f),
			new PointF(7f, 15.34f)
		};

		/// <summary>
		/// Bezier points of the right inner curve.
		/// </summary>
		private readonly PointF[] rightCurve = new PointF[]
		{
			new PointF(9f, 0.6887f),
			new PointF(11.58f, 6.0f),
			new PointF(11.58f, 10.0f),
			new PointF(9f, 15.34f)
		};

		/// <summary>
		/// Points of the top horizontal line.
		/// </summary>
		private readonly PointF[] topLine = new PointF[]
		{
			new PointF(1f, 5.509f),
			new PointF(15f, 5.509f)
		};

		/// <summary>
		/// Points of the bottom horizontal line.
		/// </summary>
		private readonly PointF[] bottomLine = new PointF[]
		{
			new PointF(1f, 10.49f),
			new PointF(15f, 10.49f)
		};

		/// <summary>
		/// Paints the icon at the given location and resolution.
		/// </summary>
		public void DrawIcon(Graphics graphics, PointF location, float resolution)
		{
			// The authored points sit on a 16-unit grid. For example, resolution 1.5 gives scale
			// 3, so the icon spans 48 by 48.
			float scale = CellSize * resolution;

			using (SolidBrush fillBrush = new SolidBrush(System.Drawing.Color.FromArgb(241, 248, 250)))
			using (Pen pen = new Pen(System.Drawing.Color.Black) { Alignment = System.Drawing.Drawing2D.PenAlignment.Inset, Width = 1f })
			{
				System.Drawing.Drawing2D.SmoothingMode previousMode = graphics.SmoothingMode;
				graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

				// Background circle
				RectangleF bounds = new RectangleF(location, new SizeF(16f * scale, 16f * scale));
				// This is a copy of the bounds, so shrinking it leaves bounds unchanged.
				RectangleF circle = new RectangleF(bounds.Location, bounds.Size);
				// The circle shrinks by a fixed 1 on each side at any scale. For example, at scale
				// 2 the 32 by 32 bounds become a 30 by 30 circle inset by 1. This keeps the inset
				// outline inside the bounds.
				circle.Inflate(-1f, -1f);
				graphics.FillEllipse(fillBrush, circle);
				graphics.DrawEllipse(pen, circle);

				// The circle uses Inset. The open curves and lines need Center so that their
				// strokes straddle the path.
				pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
				// Left inner curve
				PointF[] points = Transform(leftCurve, location, scale);
				graphics.DrawBezier(pen, points[0], points[1], points[2], points[3]);

				// Right inner curve
				points = Transform(rightCurve, location, scale);
				graphics.DrawBezier(pen, points[0], points[1], points[2], points[3]);

				// Top horizontal line
				points = Transform(topLine, location, scale);
				graphics.DrawLine(pen, points[0], points[1]);

				// Bottom horizontal line
				points = Transform(bottomLine, location, scale);
				graphics.DrawLine(pen, points[0], points[1]);
				// Restored so that later drawing on the same Graphics keeps the caller's
				// smoothing.
				graphics.SmoothingMode = previousMode;
			}
		}

		/// <summary>
		/// Transforms authored points into view coordinates.  Scales and
		/// offsets each vertex.
		/// </summary>
		private PointF[] Transform(PointF[] points, PointF offset, float scale)
		{
			return points.Select(point =>
			{
				return Transform(point, offset, scale);
			}).ToArray();

		}

		private PointF Transform(PointF point, PointF offset, float scale)
		{
			// Scales first, then offsets. For example, (1, 5.509) at scale 2 with offset (10, 10)
			// becomes (12, 21.018).
			return new PointF(point.X * scale + offset.X, (point.Y * scale) + offset.Y);
		}


		/// <summary>
		/// Computes the layout size of this icon for a rendering resolution.
		/// </summary>
		/// <param name="resolution">Resolution in pixels per cell.</param>
		/// <returns>Layout size of the icon.</returns>
		public SizeF GetIconSize(float resolution)
		{
			return new SizeF(16f * (CellSize * (resolution)), 16f * (CellSize * (resolution)));
		}
	}
}
