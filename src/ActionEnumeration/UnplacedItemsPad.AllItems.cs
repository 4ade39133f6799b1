using System.Linq;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    public sealed partial class UnplacedItemsPad
    {
        /// <summary>All the selected items of the scrap book: what a drag out of it carries.</summary>
        public ClvItem[] AllItems
        {
            get { return itemList.SelectedItems.Cast<ClvItem>().ToArray(); }
        }
    }
}
