using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// The timeline's user settings, its status message over the view and the display profiles.
    /// </summary>
    public sealed partial class TimelineDiagramControl : Tordaza.BowTieXP.Data.UI.IDragDropControl
    {
        private Label _statusMessageLabel;

        /// <summary>Raised when shapes are dragged out of the view.</summary>
        public event ItemDragEventHandler ItemDrag;

        Control Tordaza.BowTieXP.Data.UI.IDragDropControl.Control
        {
            get { return this; }
        }

        /// <summary>Drops are taken while an editable timeline is shown.</summary>
        public bool AcceptScrapBookDrop
        {
            get { return HasContent && !Diagram.IsReadOnly; }
        }

        public DragDropEffects DefaultEffects
        {
            get { return DragDropEffects.Move; }
        }

        /// <summary>The view mode of the main window changed: the shapes show other things.</summary>
        public void UpdateViewMode()
        {
            UpdateDiagram();
        }

        /// <summary>The smoothing the view draws with.</summary>
        internal SmoothingMode RenderQuality { get; set; }

        internal int ScrollBehavior { get; set; }

        internal int ZoomBehavior { get; set; }

        internal int GridBehavior { get; set; }

        /// <summary>
        /// Shows a message in the top right corner of the view, its title as the tool tip; an
        /// empty message hides it.
        /// </summary>
        private void ShowStatusMessage(string title, string message, Color color)
        {
            if (_statusMessageLabel == null)
            {
                _statusMessageLabel = new Label { AutoSize = true, BackColor = Color.Transparent };
                View.Controls.Add(_statusMessageLabel);
            }
            _statusMessageLabel.Text = message;
            _statusMessageLabel.ForeColor = color;
            _statusMessageLabel.Tag = title;
            _statusMessageLabel.Visible = !string.IsNullOrEmpty(message);
            UpdateStatusMessageLocation();
        }

        private void UpdateStatusMessageLocation()
        {
            if (_statusMessageLabel == null || !_statusMessageLabel.Visible) return;
            _statusMessageLabel.Location = new Point(
                System.Math.Max(0, View.DisplayRectangle.Right - _statusMessageLabel.Width - 4), View.DisplayRectangle.Top + 4);
            _statusMessageLabel.BringToFront();
        }

        /// <summary>
        /// Takes the hover handles and the drop markers out of sight, so the document's bounds
        /// hold the diagram only.
        /// </summary>
        private void HideHandlesAndMarkers()
        {
            HideAddEventHandle();
            HideAddColumnHandle();
            HideAddActorHandle();
            _columnIndicator.HideIndicator();
            _actorIndicator.Hide();
            _eventMarker.Reset();
        }

        /// <summary>Edits the display profiles of the case file.</summary>
        private void ManageProfiles(IWin32Window owner)
        {
            if (ActiveBowTieCaseFile == null) return;
            using (DisplayOptionsForm form = new DisplayOptionsForm(ActiveBowTieCaseFile))
                form.ShowDialog(owner);
            UpdateProfileComboFromDiagram();
        }
    }
}
