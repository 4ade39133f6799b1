using System;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// The control whose DPI images drawn outside any window (legends, exports) are scaled for:
    /// the main window once it exists, else a control of its own on the primary screen.
    /// </summary>
    internal sealed class DpiAnchor
    {
        private static readonly DpiAnchor instance = new DpiAnchor();
        private static Control fallback;

        private DpiAnchor()
        {
        }

        public static DpiAnchor Instance
        {
            get { return instance; }
        }

        public static Control ReferenceControl
        {
            get
            {
                if (MainForm2.Instance != null) return MainForm2.Instance;
                if (fallback == null) fallback = new Control();
                return fallback;
            }
        }

        /// <summary>A selection made in a view anchored here.</summary>
        public event EventHandler SelectionChanged;
    }
}
