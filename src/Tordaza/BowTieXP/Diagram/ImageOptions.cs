/*
 * Holds the settings for turning a diagram into an image, each starting at the default given by
 * its field initializer. Callers change the public fields directly. The copy constructor carries
 * over every setting but leaves RenderedWidth and RenderedHeight at 0.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace Tordaza.BowTieXP.Diagram
{
    public class ImageOptions
    {
        // Expand level setup
        public int ExpandLevel = -1;
        public bool IgnoreExpandState = true;

        // Size and scale factors
        public float MaxWidth = -1;
        public float MaxHeight = -1;
        /// <summary>
        /// Nothing in this class keeps ScaleFactor at or above MinimumScaleFactor; each can be set
        /// to any float on its own.
        /// </summary>
        public float ScaleFactor = 2F;
        public float MinimumScaleFactor = 1.0f;

        // Rotation
        public bool AutoRotate = false;
        public bool AutoRotateClockwise = true;

        // Image output
        public ImageFormat ImageFormat = ImageFormat.Png;

        // Additional output options
        public bool ClearBackground = true;

        // Additional graphics settings
        public CompositingQuality CompositingQuality = CompositingQuality.Default;
        public InterpolationMode InterpolationMode = InterpolationMode.Default;
        public SmoothingMode SmoothingMode = SmoothingMode.AntiAlias;
        public TextRenderingHint TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

        // Output properties
        public long RenderedWidth = 0;
        public long RenderedHeight = 0;

        // Default constructor
        public ImageOptions()
        {
        }

        // Internal copy constructor
        internal ImageOptions(ImageOptions orig)
        {
            // A null source gives the same field defaults as the parameterless constructor.
            if (orig != null)
            {
                ExpandLevel = orig.ExpandLevel;
                IgnoreExpandState = orig.IgnoreExpandState;
                MaxWidth = orig.MaxWidth;
                MaxHeight = orig.MaxHeight;
                ScaleFactor = orig.ScaleFactor;
                AutoRotate = orig.AutoRotate;
                AutoRotateClockwise = orig.AutoRotateClockwise;
                // ImageFormat is a class, so the copy and the source share one object rather than
                // holding separate ones.
                ImageFormat = orig.ImageFormat;
                ClearBackground = orig.ClearBackground;
                CompositingQuality = orig.CompositingQuality;
                InterpolationMode = orig.InterpolationMode;
                SmoothingMode = orig.SmoothingMode;
                TextRenderingHint = orig.TextRenderingHint;
                MinimumScaleFactor = orig.MinimumScaleFactor;
            }
        }
    }
}
