using System;
using System.Linq;
using System.Drawing;

namespace ActionEnumeration {
	/// <summary>
	/// Converts between longitude/latitude in degrees and pixels on a square map whose origin (0,0)
	/// sits at the pixel centre.
	/// </summary>
	internal sealed class MercatorProjection {
		private const double radiansToDegrees = 180 / Math.PI;
		private const double degreesToRadians = Math.PI / 180;

		private readonly PointF center;
		private readonly double pixelsPerDegree;
		private readonly double pixelsPerRadian;

		/// <summary>
		/// Initializes a new instance of the MercatorProjection class for a specified mapSize.
		/// </summary>
		/// <param name="mapSize">The map width and height in pixels (must be the same).</param>
		public MercatorProjection(int mapSize) {
			int size = mapSize;
			// For mapSize 512: 512/360 ≈ 1.422 px per degree, centre 256, so longitude 180 maps to
			// x = 512.
			pixelsPerDegree = size / 360.0;
			pixelsPerRadian = size / (2 * Math.PI);

			float halfedge = Convert.ToSingle(size / 2.0);
			center = new PointF(halfedge, halfedge);
		}

		/// <summary>
		/// Converts a (longitude, latitude) coordinate pair to (x,y) coordinates.
		/// </summary>
		/// <param name="p"><see cref="PointF"/> containing longitude(X) and latitude(Y).</param>
		/// <returns>
		/// X-Axis of <paramref name="p"/> = X coordinate, Y-Axis of <paramref name="p"/> = Y coordinate.
		/// </returns>
		public PointF ToPixel(PointF p) {
			double x = center.X + p.X * pixelsPerDegree;
			// Clamping keeps 1 - factor above zero, so the poles give a finite y instead of a
			// division by zero and an infinite log.
			double factor = Math.Min(Math.Max(Math.Sin(p.Y * degreesToRadians), -0.9999), 0.9999);
			// Negated because screen y grows downward while north must be up; latitude 0 gives
			// log(1) = 0, so y = centre.
			double y = center.Y + (0.5 * Math.Log((1 + factor) / (1 - factor))) * -pixelsPerRadian;
			return new PointF(Convert.ToSingle(x), Convert.ToSingle(y));
		}
		/// <summary>
		/// Converts pixel coordinates in sphercial mercator format to world (longitude latitude) coordinates.
		/// </summary>
		/// <returns><see cref="PointF"/> containing (longitude(X), latitude(Y)) in world
		/// coordinates. X-Axis of <paramref name="p"/> = X coordinate, Y-Axis of <paramref name="p"/>
		/// = Y coordinate.</returns>
		public PointF ToGeographic(PointF p) {
			double longitude = (p.X - center.X) / pixelsPerDegree;
			// Inverse of ToPixel; the clamp is not undone, so latitudes stay just short of ±90.
			double latitude = (2 * Math.Atan(Math.Exp((p.Y - center.Y) / -pixelsPerRadian)) - (Math.PI / 2)) * radiansToDegrees;
			return new PointF(Convert.ToSingle(longitude), Convert.ToSingle(latitude));
		}
	}
}
