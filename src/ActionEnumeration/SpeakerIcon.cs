using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace ActionEnumeration
{
	/// <summary>
	/// Provides drawing helpers for an icon made of a filled circle crossed
	/// by two vertical curves and two horizontal lines, with a filled arrow
	/// pointing at it.
	/// </summary>
	internal sealed class SpeakerIcon
	{
		/// <summary>
		/// Factor applied to the resolution to obtain the drawing scale.
		/// </summary>
		private const float CellSize = 2.0f;

		/// <summary>
		/// Bezier points of the left inner curve.
		/// </summary>
		private PointF[] leftCurve = new PointF[]
		{
			new PointF(10.8f, 0.8f),
			new PointF(8.8f, 3.3f),
			new PointF(8.8f, 6.8f),
			new PointF(10.8f, 9.01f)
		};

		/// <summary>
		/// Bezier points of the right inner curve.
		/// </summary>
		private PointF[] rightCurve = new PointF[]
		{
			new PointF(11.3f, 0.8f),
			new PointF(13.3f, 3.3f),
			new PointF(13.3f, 6.8f),
			new PointF(11.3f, 9f)
		};

		/// <summary>
		/// Points of the top horizontal line.
		/// </summary>
		private PointF[] topLine = new PointF[]
		{
			new PointF(7.2f, 3.5f),
			new PointF(15f, 3.5f)
		};

		/// <summary>
		/// Points of the bottom horizontal line.
		/// </summary>
		private PointF[] bottomLine = new PointF[]
		{
			new PointF(7.2f, 6.518f),
			new PointF(15f, 6.518f)
		};

		/// <summary>
		/// Points of the filled arrow.
		/// </summary>
		private PointF[] arrow = new PointF[]
		{
			new PointF(0.3898f, 5.576f),
			new PointF(0.3898f, 7.576f),
			new PointF(4.39f, 7.576f),
			new PointF(4.39f, 9.577f),
			new PointF(10.38f, 6.576f),
			new PointF(4.39f, 3.576f),
			new PointF(4.39f, 5.576f)
		};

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
			return new PointF(point.X * scale + offset.X, (point.Y * scale) + offset.Y);
		}
		private RectangleF Transform(RectangleF rectangle, PointF offset, float scale)
		{
			// Only the location is offset; the width and height are scaled alone. For example, the
			// circle bounds at scale 2 and location (0, 0) become (13.45, 1.092) with size 17.7 by
			// 17.7.
			return new RectangleF(Transform(rectangle.Location, offset, scale), new SizeF(rectangle.Size.Width * scale, rectangle.Size.Height * scale));
		}

		/// <summary>
		/// Paints the icon at the given location and resolution.  It does not
		/// alter any state outside the graphics.
		/// </summary>
		public void DrawIcon(Graphics graphics, PointF location, float resolution)
		{
			// For example, resolution 1.5 gives scale 3, so every authored coordinate is tripled.
			float scale = resolution * CellSize;

			// Captured before any drawing and put back at the end, so the caller's smoothing mode
			// is kept.
			System.Drawing.Drawing2D.SmoothingMode previousMode = graphics.SmoothingMode;
			graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;


			using (SolidBrush arrowBrush = new SolidBrush(System.Drawing.Color.Black))
			using (SolidBrush fillBrush = new SolidBrush(System.Drawing.Color.FromArgb(241, 248, 250)))
			using (Pen arrowOutline = new Pen(System.Drawing.Color.White) { Alignment = System.Drawing.Drawing2D.PenAlignment.Outset, Width = 1.3f * scale }) using (Pen pen = new Pen(System.Drawing.Color.Black) { Alignment = System.Drawing.Drawing2D.PenAlignment.Inset, Width = 1f })
				{
					// Background circle
					RectangleF circleBounds = new RectangleF(new PointF(6.725f, 0.546f), new SizeF(8.85f, 8.85f));
					// The circle is authored in the same units as the curves and lines, so it gets
					// the same scale and offset and stays aligned with them.
					RectangleF circle = Transform(circleBounds, location, scale);
					graphics.FillEllipse(fillBrush, circle);
					graphics.DrawEllipse(pen, circle);

					// The circle outline is inset. The open curves and lines need Center so that
					// they straddle their paths.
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

					// Filled arrow
					points = Transform(arrow, location, scale);
					// The arrow is drawn after the circle and its lines so that it lies over them.
					// Its tip, at x 10.38, reaches inside the circle, which spans x 6.725 to
					// 15.575.
					// The white outline, 1.3 × scale wide, is drawn before the fill, so the fill
					// covers its inner half. It separates the black arrow from the black circle
					// lines it overlaps.
					graphics.DrawPolygon(arrowOutline, points);
					graphics.FillPolygon(arrowBrush, points);
					graphics.SmoothingMode = previousMode;
				}
		}

		/// <summary>
		/// Computes the layout size of this icon for a rendering resolution.
		/// </summary>
		/// <param name="resolution">Resolution in pixels per cell.</param>
		/// <returns>Layout size of the icon.</returns>
		public SizeF GetIconSize(float resolution)
		{
			return new SizeF(16f * (CellSize * (resolution)), 10f * (CellSize * (resolution)));
		}
	}
}
