/*
 * Holds report content: PaperSize keeps page dimensions as whole pixels at a fixed scale of 16840
 * per 29.7 cm, and Run holds a piece of text or an image with its link, format string, font and
 * colors.
 */
namespace Ralnono.Reporting
{
    public class PaperSize
    {
        private int width = 0;
        private int height = 0;
        private bool _Landscape = false;


        private PaperSize() { }
        /// <summary>
        /// Each access builds a new instance, so setting Landscape on one result does not affect
        /// later calls.
        /// </summary>
        public static PaperSize A4 { get { return InCentimeters(21, 29.7); } }
        public static PaperSize Letter { get { return InInches(8.5, 11); } }
        public static PaperSize InCentimeters(double width, double height)
        {
            PaperSize paperSize = new PaperSize();
            paperSize.height = ToPixels(height);
            paperSize.width = ToPixels(width);
            return paperSize;
        }
        public static PaperSize InInches(double width, double height)
        {
            // Inches become centimetres first, so Letter is 21.59 by 27.94 cm before truncation to
            // pixels.
            return InCentimeters(width * 2.54, height * 2.54);
        }
        public static int ToPixels(double cm)
        {
            // The cast truncates toward zero: 21 cm gives 353640 / 29.7 ≈ 11907.07, stored as
            // 11907, and ToCm(11907) returns about 20.9999, so values do not round-trip exactly.
            return (int)((cm * 16840) / 29.7);
        }

        public static double ToCm(int pixels)
        {
            return (pixels * 29.7) / 16840;
        }
        public static double ToInches(int pixels)
        {
            return ToCm(pixels) / 2.54;
        }


        public bool Landscape
        {
            get
            {
                return _Landscape;
            }
            set
            {
                _Landscape = value;
            }
        }
        public int Width
        {
            get
            {
                // Landscape only swaps what Width and Height report; the stored fields stay in
                // portrait order.
                return _Landscape ? height : width;
            }
        }
        public int Height
        {
            get
            {
                return _Landscape ? width : height;
            }
        }
        /// <summary>
        /// Compares only the stored fields and ignores Landscape, so an A4 and a landscape A4 are
        /// equal, consistent with GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool rtn = false;
            if (obj != null && obj.GetType().Equals(typeof(PaperSize)))
            {
                PaperSize ps = (PaperSize)obj;
                if (ps.height == height && ps.width == width)
                {
                    rtn = true;
                }
            }
            return rtn;
        }
        public override int GetHashCode()
        {
            return width.GetHashCode() ^ height.GetHashCode();
        }
    }


    public class Run
    {
        /// <summary>
        /// Strings start empty rather than null, while Font and Image stay null and both colors are
        /// Color.Empty.
        /// </summary>
        public Run()
        {
            Image = null;
            Text = "";
            HyperLinkUrl = "";
            FormatString = "";
            Font = null;
            FontColor = System.Drawing.Color.Empty;
            FontBackColor = System.Drawing.Color.Empty;
        }
        public string Text { get; set; }
        public string HyperLinkUrl { get; set; }
        public string FormatString { get; set; }
        public System.Drawing.Font Font { get; set; }
        public System.Drawing.Color FontColor { get; set; }
        public System.Drawing.Color FontBackColor { get; set; }
        public System.Drawing.Image Image { get; set; }
        /// <summary>
        /// Returns a new Run on each access, with Text set to a carriage return and line feed.
        /// </summary>
        public static Run NewLine { get { return new Run() { Text = "\r\n" }; } }
    }

}
