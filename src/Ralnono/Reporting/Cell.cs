/*
 * Describes one table cell for report rendering: its value, text formatting, alignment, colors,
 * borders, padding and Excel hints, plus static helpers that apply one setting across a row of
 * cells. The constructor calls Initialize after the property initializers have run, so
 * Initialize's values are the effective defaults. The aggregate setters BorderWidth, BorderColor
 * and Borders copy one value into the four per-side properties, and the per-side properties and
 * helpers can later diverge from those aggregates. Text output goes through GetValueAsString,
 * which chooses a format string and delegates to GetObjectAsString.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

namespace Ralnono.Reporting {
    public class Cell { //Represents a cell in a table
        public int WidthPerc { get; set; } = 100;
        public Color ForegroundColor { get; set; } = Color.Black; //Text color
        public Color TextBackGroundColor { get; set; } = Color.Empty; //Background color behind text
        public int TextAngle { get; set; } = 0; //The angle from horizontal.  0 to 359 might be allowed here... but it is unlikely that all renderers will support.  -1 = vertical looking up, +1 = vertical looking down
        public object Tag { get; set; } = null; //Holds an arbitrary object
        public int AbsoluteXLWidth { get; set; } = -1; //Let's us set and absolute width in characters for Excel documents
        public string XLNumberFormat { get; set; } = "";//Let's use set an Excel number format like "m/d/yyyy".
        public string HyperLinkUrl { get; set; } = "";
        public bool BorderLeft { get; set; } = false;
        public bool BorderRight { get; set; } = false;
        public bool BorderTop { get; set; } = false;
        public bool BorderBottom { get; set; } = false;
        /// <summary>
        /// Backing value for the BorderWidth getter; only the BorderWidth setter writes it, so
        /// per-side widths changed later are not reflected here.
        /// </summary>
        private int _borderWidth = 1;
        /// <summary>
        /// Starts as Color.Empty until Initialize assigns BorderColor; like _borderWidth it is not
        /// updated when a single side's color changes.
        /// </summary>
        private Color _borderColor;

        /// <summary>
        /// Padding per side; the SetCellPadding helpers describe these values in twips (1/1440
        /// inch), so the defaults are 30 twips left and right and 20 top and bottom.
        /// </summary>
        public int CellPaddingLeft { get; set; } = 30;
        public int CellPaddingRight { get; set; } = 30;
        public int CellPaddingTop { get; set; } = 20;
        public int CellPaddingBottom { get; set; } = 20;

        public object Value { get; set; } = null; //Cell value
        public string ColumnName { get; set; } = ""; //ColumnName to which this Cell is bound
        public string Comments { get; set; } = "";

        public Cell() {
            Initialize();
        }

        /// <summary>
        /// Setting this overwrites all four per-side widths, e.g. BorderWidth = 2 makes the top,
        /// bottom, left and right widths 2. Reading it returns the last value assigned here, not
        /// the current per-side widths.
        /// </summary>
        public int BorderWidth {
            get { return _borderWidth; }
            set {
                _borderWidth = value;
                BorderTopWidth = value;
                BorderBottomWidth = value;
                BorderLeftWidth = value;
                BorderRightWidth = value;
            }
        }

        /// <summary>
        /// Setting this overwrites all four per-side colors; reading it returns the last value
        /// assigned here even if one side's color was changed afterwards.
        /// </summary>
        public Color BorderColor {
            get { return _borderColor; }
            set {
                _borderColor = value;
                BorderTopColor = value;
                BorderRightColor = value;
                BorderBottomColor = value;
                BorderLeftColor = value;
            }
        }

        public Color BackgroundColor {
            get;
            set;
        }

        public HorizontalAlignment HorizontalAlign {
            get;
            set;
        }

        public VerticalAlignment VerticalAlign {
            get;
            set;
        }

        public bool Visible {
            get;
            set;
        }

        //Specific borders
        public int BorderTopWidth {
            get;
            set;
        }

        public int BorderBottomWidth {
            get;
            set;
        }

        public int BorderLeftWidth {
            get;
            set;
        }

        public int BorderRightWidth {
            get;
            set;
        }

        public Color BorderTopColor {
            get;
            set;
        }

        public Color BorderRightColor {
            get;
            set;
        }

        public Color BorderBottomColor {
            get;
            set;
        }

        public Color BorderLeftColor {
            get;
            set;
        }

        /// <summary>
        /// Runs from the constructor after all property initializers, so where both set a property
        /// the value here wins, and BackgroundColor, which has no initializer, becomes Transparent.
        /// BorderWidth and BorderColor fan out to the per-side properties, while Borders = false
        /// clears the four border flags, so borders start with width 1 and dark gray but switched
        /// off.
        /// </summary>
        void Initialize() {
            ForegroundColor = Color.Black;
            BackgroundColor = Color.Transparent;;
            HorizontalAlign = HorizontalAlignment.Left;
            VerticalAlign = VerticalAlignment.Top;
            // The font family name comes from the string table; the size is 7 points.
            Font = new Font(ActionEnumeration.StringTable.GetResourceString(288877), 7.0f);
            Header = false;
            Borders = false;
            FormatString = "";
            ColumnName = "";
            WidthPerc= 100; //As a percentage of the width available to the table
            BorderWidth = 1;
            BorderColor = Color.DarkGray;
            TextBackGroundColor = Color.Empty;
            Value = "";
            Visible = true;
            XLWrapText = true;

        }

        /// <summary>
        /// Sets the HorizontalAlign and VerticalAlign properties properly based on the input ContentAlignment
        /// </summary>
        /// <param name="align"></param>
        public void SetContentAlignment(ContentAlignment align) {
            // Each of the nine ContentAlignment values maps to one vertical and one horizontal
            // alignment; any other value, such as an out-of-range cast, leaves both alignments
            // unchanged.
            switch (align) {
            case ContentAlignment.BottomCenter:
                this.VerticalAlign = VerticalAlignment.Bottom;
                this.HorizontalAlign = HorizontalAlignment.Center;
                break;
            case ContentAlignment.BottomLeft:
                this.VerticalAlign = VerticalAlignment.Bottom;
                this.HorizontalAlign = HorizontalAlignment.Left;
                break;
            case ContentAlignment.BottomRight:
                this.VerticalAlign = VerticalAlignment.Bottom;
                this.HorizontalAlign = HorizontalAlignment.Right;
                break;
            case ContentAlignment.MiddleCenter:
                this.VerticalAlign = VerticalAlignment.Middle;
                this.HorizontalAlign = HorizontalAlignment.Center;
                break;
            case ContentAlignment.MiddleLeft:
                this.VerticalAlign = VerticalAlignment.Middle;
                this.HorizontalAlign = HorizontalAlignment.Left;
                break;
            case ContentAlignment.MiddleRight:
                this.VerticalAlign = VerticalAlignment.Middle;
                this.HorizontalAlign = HorizontalAlignment.Right;
                break;
            case ContentAlignment.TopCenter:
                this.VerticalAlign = VerticalAlignment.Top;
                this.HorizontalAlign = HorizontalAlignment.Center;
                break;
            case ContentAlignment.TopLeft:
                this.VerticalAlign = VerticalAlignment.Top;
                this.HorizontalAlign = HorizontalAlignment.Left;
                break;
            case ContentAlignment.TopRight:
                this.VerticalAlign = VerticalAlignment.Top;
                this.HorizontalAlign = HorizontalAlignment.Right;
                break;
            default:
                break;
            }
        }

        //Convenience
        public Font Font {
            get;
            set;
        }

        public bool Header {
            get;
            set;
        }

        /// <summary>
        /// Wrapper property for BorderBottom, BorderLeft, BorderTop and BorderRigth
        /// </summary>
        public bool Borders {
            get {
                // True only when all four sides are on; e.g. after SetBordersLeft(cells, false) on
                // a fully bordered cell this reads false even though three sides still draw.
                return (this.BorderBottom == true && this.BorderTop == true && this.BorderLeft == true && this.BorderRight == true) ? true : false;
            }
            set {
                this.BorderBottom = value;
                this.BorderRight = value;
                this.BorderTop = value;
                this.BorderLeft = value;
            }
        }

        /// <summary>
        /// Excel style strings to format numbers and dates.
        /// </summary>
        public string FormatString {
            get;
            set;
        }

        /// <summary>
        /// Null and DBNull give an empty string. With an empty format, DateTime values use a
        /// string-table pattern and other values use ToString(). A non-empty format goes to
        /// string.Format as a composite format, so it needs a placeholder: "{0:N2}" with 1234.5
        /// gives "1,234.50" under an en-US culture, while text without {0} comes back unchanged.
        /// </summary>
        public static string GetObjectAsString(object value, string formatString) {
            string s = "";
            if (value != null && value != DBNull.Value) {
                if (formatString == "") {
                    if (value is DateTime) {
                        DateTime d = (DateTime)value;
                        // An Unspecified kind is relabeled Local without changing the clock value,
                        // so any kind-dependent part of the pattern treats it as local time.
                        if (d.Kind == DateTimeKind.Unspecified) d = DateTime.SpecifyKind(d, DateTimeKind.Local);
                        s = d.ToString(ActionEnumeration.StringTable.GetResourceString(371165));
                    } else {
                        s = value.ToString();
                    }
                } else {
                    s = string.Format(formatString, value);
                }
            }
            return s;
        }

        public string GetValueAsString() {
            string fmt = "";
            // Header cells ignore FormatString, so a header's Value is printed with ToString or
            // the date pattern whatever format the column's data cells use.
            if (!Header) {
                fmt = FormatString;
            }

            return GetObjectAsString(Value, fmt);
        }

        public bool XLWrapText { get; set; } //Wrap Text in Excel files

        /// <summary>
        /// Convenient way to create multiple cells that have the same widths
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public static Cell[] GetNewCells(int size) {
            // A size of 0 yields an empty array and a negative size makes the array creation throw
            // OverflowException. Each cell is constructed separately, so editing one does not
            // affect the others.
            Cell[] cells = new Cell[size];

            for (int i = 0; i < size; i++) {
                cells[i] = new Cell();
            }

            return cells;
        }

        /// <summary>
        /// Convenient way to create multiple cells with the given widths
        /// </summary>
        /// <param name="widths"></param>
        /// <returns></returns>
        public static Cell[] GetNewCells(IEnumerable<int> widths) {
            Cell[] cells = null;

            // The sequence is copied once into an array and so enumerated a single time; e.g. {20,
            // 30, 50} gives three cells with WidthPerc 20, 30 and 50. The values are not checked
            // to sum to 100.
            int[] arr = widths.ToArray();
            cells = new Cell[arr.Length];

            for (int i = 0; i < arr.Length; i++) {
                Cell c = new Cell();      //Default Cell
                c.WidthPerc = arr[i]; //In percentage
                cells[i] = c;
            }

            return cells;
        }

        /// <summary>
        /// Sets the font for a table row
        /// </summary>
        /// <param name="font"></param>
        public static void SetFont(IList<Cell> cells, Font font) {
            // Every cell receives the same Font reference, so the whole row shares one Font
            // object.
            foreach (Cell cell in cells) {
                cell.Font = font;
            }
        }

        /// <summary>
        /// Sets the font for a table row
        /// </summary>
        /// <param name="font"></param>
        public static void SetFont(IList<Cell> cells, Font font, Color fontColor) {
            foreach (Cell cell in cells) {
                cell.Font = font;
                cell.ForegroundColor = fontColor;
            }
        }

        /// <summary>
        /// Sets font color for a row
        /// </summary>
        /// <param name="foregroundColor"></param>
        /// <param name="backgroundColor"></param>
        public static void SetColors(IList<Cell> cells, Color foregroundColor, Color backgroundColor) {
            foreach (Cell cell in cells) {
                cell.ForegroundColor = foregroundColor;
                // Only the cell fill and text colors change; TextBackGroundColor, the color behind
                // the text, keeps its value.
                cell.BackgroundColor = backgroundColor;
            }
        }

        /// <summary>
        /// Turns borders on or off for a row
        /// </summary>
        /// <param name="on"></param>
        public static void SetBorders(IList<Cell> cells, bool on) {
            foreach (Cell cell in cells) {
                // Uses the Borders setter, so all four flags on each cell take the value while
                // widths and colors stay as they were.
                cell.Borders = on;
            }
        }

        public static void SetBordersLeft(IList<Cell> cells, bool on) {
            foreach (Cell cell in cells) {
                cell.BorderLeft = on;
            }
        }

        /// <summary>
        /// A positive width turns the left border on; zero or a negative width turns it off, but
        /// the width is still stored. The cells' BorderWidth getter is not updated.
        /// </summary>
        public static void SetBordersLeft(IList<Cell> cells, int width) {
            foreach (Cell cell in cells) {
                cell.BorderLeft = width > 0;
                cell.BorderLeftWidth = width;
            }
        }

        public static void SetBordersLeft(IList<Cell> cells, int width, Color color) {
            foreach (Cell cell in cells) {
                cell.BorderLeft = width > 0;
                cell.BorderLeftWidth = width;
                cell.BorderLeftColor = color;
            }
        }

        public static void SetBordersRight(IList<Cell> cells, bool on) {
            foreach (Cell cell in cells) {
                cell.BorderRight = on;
            }
        }

        /// <summary>
        /// Same rule as the left-side helpers: width &gt; 0 decides whether the right border is
        /// drawn, and the width is stored either way.
        /// </summary>
        public static void SetBordersRight(IList<Cell> cells, int width) {
            foreach (Cell cell in cells) {
                cell.BorderRight = width > 0;
                cell.BorderRightWidth = width;
            }
        }

        public static void SetBordersRight(IList<Cell> cells, int width, Color color) {
            foreach (Cell cell in cells) {
                cell.BorderRight = width > 0;
                cell.BorderRightWidth = width;
                cell.BorderRightColor = color;
            }
        }

        public static void SetBordersTop(IList<Cell> cells, bool on) {
            foreach (Cell cell in cells) {
                cell.BorderTop = on;
            }
        }

        /// <summary>
        /// Width &gt; 0 switches the top border on; zero or negative switches it off.
        /// </summary>
        public static void SetBordersTop(IList<Cell> cells, int width) {
            foreach (Cell cell in cells) {
                cell.BorderTop = width > 0;
                cell.BorderTopWidth = width;
            }
        }

        public static void SetBordersTop(IList<Cell> cells, int width, Color color) {
            foreach (Cell cell in cells) {
                cell.BorderTop = width > 0;
                cell.BorderTopWidth = width;
                cell.BorderTopColor = color;
            }
        }

        public static void SetBordersBottom(IList<Cell> cells, bool on) {
            foreach (Cell cell in cells) {
                cell.BorderBottom = on;
            }
        }

        /// <summary>
        /// Width &gt; 0 switches the bottom border on; zero or negative switches it off.
        /// </summary>
        public static void SetBordersBottom(IList<Cell> cells, int width) {
            foreach (Cell cell in cells) {
                cell.BorderBottom = width > 0;
                cell.BorderBottomWidth = width;
            }
        }

        public static void SetBordersBottom(IList<Cell> cells, int width, Color color) {
            foreach (Cell cell in cells) {
                cell.BorderBottom = width > 0;
                cell.BorderBottomWidth = width;
                cell.BorderBottomColor = color;
            }
        }

        /// <summary>
        /// Goes through the BorderColor setter, so all four side colors of every cell change, not
        /// only the row's outer edges.
        /// </summary>
        public static void SetBorderColor(IList<Cell> cells, Color color) {
            foreach (Cell cell in cells) {
                cell.BorderColor = color;
            }
        }
        

        /// <summary>
        /// Sets the VerticalAlign property for the row.  VerticalAlignment.Top, VerticalAlignment.Middle or VerticalAlignment.Bottom
        /// </summary>
        /// <param name="verticalAlignment"></param>
        public static void SetVerticalAlign(IList<Cell> cells, VerticalAlignment verticalAlignment) {
            foreach (Cell cell in cells) {
                cell.VerticalAlign = verticalAlignment;
            }
        }

        /// <summary>
        /// Sets the HorizontalAlign property for the row
        /// </summary>
        /// <param name="horizontalAlignment"></param>
        public static void SetHorizontalAlign(IList<Cell> cells, HorizontalAlignment horizontalAlignment) {
            foreach (Cell cell in cells) {
                cell.HorizontalAlign = horizontalAlignment;
            }
        }

        /// <summary>
        /// One value for all four sides, e.g. 40 sets top, bottom, left and right padding to 40
        /// twips.
        /// </summary>
        public static void SetCellPadding(System.Collections.Generic.IList<Cell> cells, int twips) {
            foreach (Cell cell in cells) {
                cell.CellPaddingBottom = twips;
                cell.CellPaddingLeft = twips;
                cell.CellPaddingRight = twips;
                cell.CellPaddingTop = twips;
            }
        }

        /// <summary>
        /// Set cell padding for a whole row in twips.
        /// </summary>
        /// <param name="leftAndRightTwips"></param>
        /// <param name="topAndBottomTwips"></param>
        public static void SetCellPadding(System.Collections.Generic.IList<Cell> cells, int leftAndRightTwips, int topAndBottomTwips) {
            foreach (Cell cell in cells) {
                cell.CellPaddingBottom = topAndBottomTwips;
                cell.CellPaddingLeft = leftAndRightTwips;
                cell.CellPaddingRight = leftAndRightTwips;
                cell.CellPaddingTop = topAndBottomTwips;
            }
        }

        /// <summary>
        /// Parameters run left, top, bottom, right, not the clockwise top, right, bottom, left
        /// order, so arguments in clockwise order land on the wrong sides.
        /// </summary>
        public static void SetCellPadding(System.Collections.Generic.IList<Cell> cells, int leftTwips, int topTwips, int bottomTwips, int rightTwips) {
            foreach (Cell cell in cells) {
                cell.CellPaddingBottom = bottomTwips;
                cell.CellPaddingLeft = leftTwips;
                cell.CellPaddingRight = rightTwips;
                cell.CellPaddingTop = topTwips;
            }
        }

    }
}
