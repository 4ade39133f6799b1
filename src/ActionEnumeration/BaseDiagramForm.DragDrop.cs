using System.Windows.Forms;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
    /// <summary>
    /// The diagrams take drops: entities dragged from the other panels and the scrap book.
    /// </summary>
    public abstract partial class BaseDiagramForm : IDragDropControl
    {
        Control IDragDropControl.Control
        {
            get { return this; }
        }

        bool IDragDropControl.AcceptScrapBookDrop
        {
            get { return HasDiagram; }
        }

        /// <summary>The drop targets decide the effect; over the empty background nothing is dropped.</summary>
        DragDropEffects IDragDropControl.DefaultEffects
        {
            get { return DragDropEffects.None; }
        }
    }
}
