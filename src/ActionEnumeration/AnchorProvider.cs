using System.Drawing;

namespace ActionEnumeration
{
    /// <summary>
    /// A diagram's view, asked by the timeline's drop markers where the pointer is while an item
    /// is dragged over it, in document coordinates.
    /// </summary>
    internal interface AnchorProvider
    {
        /// <summary>The pointer, where the column and event markers look for their cell.</summary>
        Point GetPointerLocation();

        /// <summary>The pointer, where the actor marker looks for its row.</summary>
        Point GetAnchorPoint();
    }
}
