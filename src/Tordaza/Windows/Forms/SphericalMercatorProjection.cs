/*
 * Converts between longitude/latitude in degrees and pixel positions on a Mercator map of the
 * given size, with X as longitude and Y as latitude in both directions.
 */
using System;
using System.Drawing;
using System.Linq;

namespace Tordaza.Windows.Forms
{
    public class SphericalMercatorProjection
    {
        readonly SizeF _mapSize;
        /// <summary>
        /// Latitude limits at which the Mercator y reaches the top and bottom edges, 0 and Height.
        /// </summary>
        const Double MinLat = -85.05112878;
        const Double MaxLat = +85.05112878;
        public SphericalMercatorProjection(SizeF mapSize)
        {
            _mapSize = mapSize;
        }

        static double Clamp(double value, double min, double max)
        { return Math.Max(min, Math.Min(max, value)); }

        public PointF FromCoordinatesToPixel(PointF coordinates)
        {
            var lon = coordinates.X;
            var lat = coordinates.Y;

            // clamp latitude
            lat = (float)Clamp(lat, MinLat, MaxLat);

            // Longitude maps linearly to x, and y runs from 0 at the top to Height at the bottom,
            // so (0, 0) lands at the map center.
            Double x = (lon + 180d) / 360d * _mapSize.Width;
            Double sinLatitude = Math.Sin(lat * Math.PI / 180);
            Double y = (0.5 - Math.Log((1 + sinLatitude) / (1 - sinLatitude)) / (4 * Math.PI)) * _mapSize.Height;

            return new PointF(Convert.ToSingle(x), Convert.ToSingle(y));
        }

        public PointF FromPixelToCoordinates(PointF pixel)
        {
            var x = pixel.X;
            var y = pixel.Y;

            // Inverse formulas with no clamping, so a y outside 0..Height gives a latitude beyond
            // ±85.05°.
            double lon = (x / (double)_mapSize.Width) * 360.0 - 180;
            var lat = 90 - 360 * Math.Atan(Math.Exp(-(0.5 - y / (double)_mapSize.Height) * 2 * Math.PI)) / Math.PI;

            return new PointF(Convert.ToSingle(lon), Convert.ToSingle(lat));
        }
    }
}
