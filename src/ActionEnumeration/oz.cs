/*
 * Tracks docked editors, refresh timer ticks and keyboard and mouse routing for the main form. A
 * separate singleton watches a case file and keeps its online status up to date. On first access
 * the singleton subscribes to command transaction events, but it only hears entity changes after
 * CaseFile is assigned. Changes made inside a transaction only set a pending flag, so any number
 * of them lead to a single CalculateOnlineStatus call just before the transaction ends.
 */
namespace ActionEnumeration
{
    using Tordaza.BowTieXP;
    using Tordaza.BowTieXP.Data;
    using System;
    using System.Linq;
    using System.Windows.Forms;

    public sealed partial class MainForm2 : Form
    {
        private WeifenLuo.WinFormsUI.Docking.IDockContent FindNodeByPersistId(string targetPersistId)
        {
            // Returns null when no dock item has this persist id, and the first match when several
            // share it.
            return DockItems.FirstOrDefault(item => item.PersistId == targetPersistId);
        }

        private void OnEditorActivated(object sender, EventArgs e)
        {
            UpdateActiveEditor();
        }
        private void OnDockedControlClosed(object sender, EventArgs e)
        {
            DetachDockedControl();
            // The field is cleared after DetachDockedControl has run, not before, so that call
            // still runs while the field holds the closed control.
            dockedControl = null;
        }
        private void OnRefreshRequested(object sender, EventArgs e)
        {
            RefreshViews();
        }
        private void OnRefreshTimerStopped(object sender, EventArgs e)
        {
            refreshTimer2.Stop();
            UpdateStatusDisplay();
        }
        private void OnRefreshTimerTick(object sender, EventArgs e)
        {
            UpdateStatusDisplay();
            bool searchOutdated;
            // The search counts as outdated only when the scroll panel is visible, a last result
            // exists, and that result's query differs from the panel's last query. For example, a
            // result for "pump" with "pumps" typed triggers a refresh, while a hidden panel or a
            // missing result never does.
            if (ScrollPanel.Instance.Visible && TreePanel.Instance.LastResult != null) searchOutdated = TreePanel.Instance.LastResult.Query != ScrollPanel.Instance.LastQuery; else searchOutdated = false;
            if (searchOutdated)
            {
                TreePanel.Instance.RefreshSearchResults();
            }
        }
        private sealed class CommandItem : ToolStripMenuItem
        {
            private bool hasActiveDropDown = false;

            public CommandItem() : base()
            {
            }
            public override bool HasDropDownItems
            {
                get
                {
                    // While the flag is set, the item reports drop-down items even if it has none
                    // of its own.
                    if (hasActiveDropDown) return true; else return base.HasDropDownItems;
                }
            }
            protected override bool ProcessCmdKey(ref Message m, Keys keyData)
            {
                bool handled = false;
                // The flag is set just before the key is handed to the base class and reset in
                // finally. It therefore stays true only for this one key press, even if base
                // processing throws.
                hasActiveDropDown = IsTextEditingFocused(Instance);
                try
                {
                    handled = base.ProcessCmdKey(ref m, keyData);
                }
                finally
                {
                    hasActiveDropDown = false;
                }
                return handled;
            }
            /// <summary>
            /// Walks down the chain of ActiveControl through nested containers. It returns true at
            /// the first text box, combo box, rich text box or control whose Name equals resource
            /// string 53199. It returns false when the chain ends at null or a non-container, and
            /// at once when the given control is not a container.
            /// </summary>
            public static bool IsTextEditingFocused(Control control)
            {
                IContainerControl container = control as IContainerControl;
                while (container != null)
                {
                    control = container.ActiveControl;
                    container = control as IContainerControl;
                    if (control != null)
                    {
                        if (control.Name == StringTable.GetResourceString(53199)) return true;
                        if (control is TextBox) return true;
                        if (control is ComboBox) return true;
                        if (control is RichTextBox) return true;
                    }
                }
                return false;
            }
        }
        private sealed class ShortcutMessageFilter : IMessageFilter
        {
            public ShortcutMessageFilter()
            {
            }
            public bool PreFilterMessage(ref Message m)
            {
                bool isXButton;
                // Only the three X button messages are handled here. Every other message returns
                // false, so it is dispatched as usual, and for X button messages the handler's
                // result decides whether the message is consumed.
                if (m.Msg != WmXButtonDown && m.Msg != WmXButtonUp) isXButton = m.Msg == WmXButtonDoubleClick; else isXButton = true;
                if (isXButton)
                {
                    return MainForm2.Instance.HandleXButtonMessage(m.Msg, m.WParam, m.LParam);
                }
                else return false;
            }
        }

        private sealed class DropDownMenuItem : ToolStripMenuItem
        {
            public DropDownMenuItem() : base()
            {
            }
        }

        private delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);
        private delegate void ActionCallback();
        private delegate void EventCallback(object sender, EventArgs e);

        private enum PanelState : int
        {
            Hidden = 0,
            Collapsed = 1,
            Expanded = 2,
            Pinned = 3,
        }

        private enum SelectionKind : int
        {
            None = 0,
            First = 1,
            Second = 2,
            Third = 3,
            Fourth = 4,
            Fifth = 5,
            Sixth = 6,
            Seventh = 7,
            Eighth = 8,
            Ninth = 9,
            Tenth = 10,
            Eleventh = 11,
            Twelfth = 12,
            Thirteenth = 13,
            Fourteenth = 14,
            Fifteenth = 15,
        }
    }

    internal sealed class OnlineStatusMonitor
    {
        private static OnlineStatusMonitor instance;
        private bool inTransaction = false; // in TX
        private bool recalculationPending = false;
        private BowTieCaseFile caseFile = null;

        private OnlineStatusMonitor()
        {
            CommandManager.Inst.TransactionBegun += new EventHandler(OnTransactionBegun);
            CommandManager.Inst.BeforeTransactionEnded += new EventHandler(OnBeforeTransactionEnded);
        }
        public static OnlineStatusMonitor Instance
        {
            get
            {
                // Created on first access, which is also when the transaction handlers are
                // registered.
                if (instance == null) instance = new OnlineStatusMonitor();
                return instance;
            }
        }
        private void OnTransactionBegun(object sender, EventArgs e)
        {
            inTransaction = true;
        }
        private void OnBeforeTransactionEnded(object sender, EventArgs e)
        {
            // The flag is cleared before recalculating, so RecalculateOnlineStatus calls
            // CalculateOnlineStatus directly instead of setting the pending flag again.
            inTransaction = false;
            if (recalculationPending)
            {
                recalculationPending = false;
                RecalculateOnlineStatus();
            }
        }
        public BowTieCaseFile CaseFile
        {
            set
            {
                // Assigning the same case file again does nothing, so handlers are never added
                // twice. Assigning null only detaches the old file.
                if (caseFile != value)
                {
                    DetachCaseFile();
                    caseFile = value;
                    AttachCaseFile();
                }
            }
        }
        private void AttachCaseFile()
        {
            if (caseFile == null) return;
            caseFile.EntityAdded += new EntityAddedEventHandler(OnEntityAdded);
            caseFile.EntityDeleted += new EntityDeletedEventHandler(OnEntityDeleted);
            caseFile.EntityPropertiesChanged += new EventHandler(OnEntityPropertiesChanged);
        }
        private void DetachCaseFile()
        {
            if (caseFile == null) return;
            // Removing a newly created delegate works because delegates compare equal by target
            // and method.
            caseFile.EntityAdded -= new EntityAddedEventHandler(OnEntityAdded);
            caseFile.EntityDeleted -= new EntityDeletedEventHandler(OnEntityDeleted);
            caseFile.EntityPropertiesChanged -= new EventHandler(OnEntityPropertiesChanged);
        }
        private void OnEntityAdded(object sender, EntityAddedEventArgs e)
        {
            // Additions of system groups also trigger recalculation, but deletions of them do not.
            if (e.AddedEntity is IHasOnlineCriteria || e.AddedEntity is Part || e.AddedEntity is BowTieSystemGroup)
            {
                RecalculateOnlineStatus();
            }
        }
        private void OnEntityDeleted(object sender, EntityDeletedEventArgs e)
        {
            if (e.DeletedEntity is IHasOnlineCriteria || e.DeletedEntity is Part)
            {
                // A deletion only counts when it removes the entity from a link collection.
                if (Entity.IsLinkCollection(e.Collection))
                {
                    RecalculateOnlineStatus();
                }
            }
        }
        private void OnEntityPropertiesChanged(object sender, EventArgs e)
        {
            // A sender that is not an Entity becomes null and fails both type tests below.
            Entity entity = sender as Entity;
            if (entity is IHasOnlineCriteria || entity is Part)
            {
                RecalculateOnlineStatus();
            }
        }
        private void RecalculateOnlineStatus()
        {
            // With no case file, nothing happens, and no pending recalculation is recorded.
            if (caseFile == null) return;
            if (inTransaction)
            {
                recalculationPending = true;
            }
            else caseFile.CalculateOnlineStatus();
        }
    }
}
