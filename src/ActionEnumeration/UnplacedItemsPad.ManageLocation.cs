using System;

namespace ActionEnumeration
{
    public sealed partial class UnplacedItemsPad
    {
        private void ManageLocation(object sender, FileDialogEventArgs e)
        {
            // Does nothing when no handler is subscribed. The sender and arguments are passed on
            // unchanged.
            if (ItemStateRequested != null) ItemStateRequested(sender, e);
        }
    }
}
