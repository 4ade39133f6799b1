using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace ActionEnumeration
{
    /// <summary>
    /// One of the main window's docked views: a DockPanelSuite tool window that hosts a single
    /// control (Content), saved in the dock layout under PersistId. A panel the licence takes away
    /// is disabled: it is hidden and can't be shown again.
    /// </summary>
    public sealed class DockablePanel : DockContent
    {
        private Control content;
        private bool disabled;

        public DockablePanel()
        {
            HideOnClose = true;
        }

        /// <summary>The key of this panel in the saved dock layout.</summary>
        public string PersistId { get; set; }

        /// <summary>The pane the panel was last arranged in; the layouts clear it before they dock.</summary>
        public string DockPaneName { get; set; }

        /// <summary>Whether the panel may be torn off into a floating window.</summary>
        public bool AllowFloating
        {
            get { return (DockAreas & DockAreas.Float) != 0; }
            set { DockAreas = value ? DockAreas | DockAreas.Float : DockAreas & ~DockAreas.Float; }
        }

        /// <summary>The hosted view, filling the panel; null while its view isn't in.</summary>
        public Control Content
        {
            get { return content; }
            set
            {
                if (content == value) return;
                if (content != null) Controls.Remove(content);
                content = value;
                if (content != null)
                {
                    content.Dock = DockStyle.Fill;
                    Controls.Add(content);
                }
            }
        }

        /// <summary>True while the panel is docked somewhere and not hidden.</summary>
        public bool IsShown
        {
            get { return DockPanel != null && !IsHidden && DockState != DockState.Hidden && DockState != DockState.Unknown; }
        }

        protected override string GetPersistString()
        {
            return PersistId;
        }

        /// <summary>Docks the panel in the given state; Hidden (or a disabled panel) attaches it unseen.</summary>
        public void ShowDocked(DockPanel dockPanel, DockState dockState)
        {
            if (disabled || dockState == DockState.Hidden)
            {
                DockPanel = dockPanel;
                IsHidden = true;
            }
            else
                Show(dockPanel, dockState);
        }

        /// <summary>Docks the panel into an existing pane, before the given content (null: at the end).</summary>
        public void ShowDocked(DockPane pane, IDockContent beforeContent)
        {
            Show(pane, beforeContent);
            if (disabled) Hide();
        }

        /// <summary>Splits the given pane and docks the panel in the new part, which takes proportion of the space.</summary>
        public void ShowDocked(DockPane pane, DockAlignment alignment, double proportion)
        {
            Show(pane, alignment, proportion);
            if (disabled) Hide();
        }

        /// <summary>Brings a hidden panel back where it was docked; a disabled panel stays hidden.</summary>
        public void ShowPanel(bool activate)
        {
            if (disabled || DockPanel == null) return;
            if (IsHidden || DockState == DockState.Hidden)
                Show();
            if (activate) Activate();
        }

        public void ActivatePanel()
        {
            if (disabled || DockPanel == null) return;
            Activate();
        }

        public void HideContent()
        {
            if (DockPanel != null) Hide();
        }

        /// <summary>Takes the panel away for good (a feature the licence doesn't hold).</summary>
        public void Disable()
        {
            disabled = true;
            HideContent();
        }
    }
}
