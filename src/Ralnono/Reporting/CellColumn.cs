namespace Ralnono.Reporting {
    /// <summary>
    /// Used to specify table headers and table columns
    /// </summary>
    public class CellColumn {
        private string title = "";
        public enum CellColumnContentType { Property, LinkCollection, UserData };
        public string ColumnName { get; set; } = ""; //The property name.  Used when binding a collection to columns.
        /// <summary>
        /// Visible only controls output; ColumnName is still set, so the column can still be
        /// sorted.
        /// </summary>
        public bool Visible { get; set; } = true; //Not visible columns can still be sorted.
        public int Width { get; set; } = 30; //Width of the text or cell

        public object Tag { get; set; } = null; //Can be used to hold any arbitrary object

        public HorizontalAlignment HorizontalAlign { get; set; } = HorizontalAlignment.Left;
        public VerticalAlignment VerticalAlign { get; set; } = VerticalAlignment.Top;
        public CellColumnContentType ContentType { get; set; } = CellColumnContentType.Property;

        public CellColumn() {
        }

        /// <summary>
        /// An empty title falls back to ColumnName, so setting Title to "" restores the fallback. A
        /// null title is not "", so it is returned as null instead of falling back.
        /// </summary>
        public string Title {
            get {
                if (title != "") return title;
                else return ColumnName;
            }
            set {
                title = value;
            }
        }
    }
}
