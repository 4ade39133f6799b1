using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// The Edit and Help items that had no handler, joined to the workers the tree holds for them.
    /// </summary>
    public sealed partial class MainForm2
    {
        private void JoinNavigationCommands()
        {
            // Duplicate copies the selection and pastes it into the selected entity's own list.
            duplicateItem.Click += (sender, e) =>
            {
                Entity selected = SelectedEntity();
                OnCopyClick(sender, e);
                EntityClipboard.Inst.Paste(selected.ParentCollection.Owner, selected.ParentCollection);
            };
            // Rename edits the selected entity's caption in place, in the diagram that has the focus.
            renameItem.Click += (sender, e) => (dockedControl as BaseDiagramForm)?.BeginInPlaceEditing(SelectedEntity(), true);
            // A bug report goes out as an error report does: the user's details, then the (stand-in) upload.
            reportBugItem.Click += (sender, e) => new ErrorReporter(string.Empty).ShowReportDialog(this);
            // The upgrade starts as the update dialog starts it; its failure shows in the status bar.
            downloadUpdateItem.Click += (sender, e) => ResetUpdateStatus();
        }
    }
}
