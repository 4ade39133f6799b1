using System;

namespace ActionEnumeration
{
    public sealed partial class UnplacedItemsPad
    {
        /// <summary>The pad asks for a file dialog; the main window shows it and fills in the chosen files.</summary>
        public event PadItemState ItemStateRequested;

        private void ManageLocation(object sender, FileDialogEventArgs e)
        {
            if (ItemStateRequested != null) ItemStateRequested(sender, e);
        }
    }
}
