using System;
using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// A report's request to have entities picked: what type, one or several. The handler
    /// fills Selection, or leaves Cancel set when nothing was chosen.
    /// </summary>
    public class IReportRequestSelectionEventArgs : EventArgs
    {
        public Type TypeToSelect { get; set; }
        public bool SelectMultiple { get; set; }
        public bool Cancel { get; set; }
        public List<Entity> Selection { get; set; }
    }
}
