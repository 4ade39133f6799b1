using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Action = Tordaza.BowTieXP.Data.Action;

namespace ActionEnumeration
{
    /// <summary>A dialog with a check list and OK and Cancel, the base of the window's small choice dialogs.</summary>
    internal class CheckListDialog : Form
    {
        /// <summary>
        /// With CheckOnClick, a single click toggles an item's check instead of first selecting it.
        /// </summary>
        protected readonly CheckedListBox Choices = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };

        public CheckListDialog()
        {
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            // The panel flows right to left, so Cancel, added first, sits rightmost and OK sits to
            // its left.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            // The filling list is added before the bottom panel so that it takes only the space
            // the panel leaves.
            Controls.Add(Choices);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(360, 320);
        }

        protected sealed class Choice
        {
            public Choice(string text, object value) { Text = text; Value = value; }
            public string Text { get; private set; }
            public object Value { get; private set; }
            /// <summary>
            /// The list shows this text for the item.
            /// </summary>
            public override string ToString() { return Text; }
        }

        protected IEnumerable<object> CheckedValues
        {
            // The cast throws if an item is not a Choice. The query runs again on each
            // enumeration, so it always reflects the current checks.
            get { return Choices.CheckedItems.Cast<Choice>().Select(c => c.Value); }
        }
    }

    /// <summary>
    /// Paste special: which properties and collections of the copied entity, and whether its
    /// user data, are pasted onto the targets.
    /// </summary>
    internal sealed class FormPasteSpecial : CheckListDialog
    {
        /// <summary>
        /// A sentinel compared by reference. It marks the user-data item among the property and
        /// collection infos.
        /// </summary>
        private static readonly object UserDataChoice = new object();
        private RequestPasteSpecialEvtArgs args;

        public FormPasteSpecial()
        {
            Text = "Paste special";
        }

        public RequestPasteSpecialEvtArgs RequestPasteSpecialEventArgs
        {
            get { return args; }
            set
            {
                args = value;
                // Old items are cleared first. Null args or no targets leave the list empty.
                Choices.Items.Clear();
                if (args == null || args.Targets == null || args.Targets.Length == 0) return;
                // Only the first target's type decides which properties and collections are
                // offered.
                Entity target = args.Targets[0];
                BowTieCaseFile file = target.OwningBowTieCaseFile;
                // Without an owning case file, the raw property names are shown.
                foreach (EntityPropertyInfo info in Entity.GetEditableEntityPropertyInfosForType(target.GetType()))
                    Choices.Items.Add(new Choice(file == null ? info.PropertyName : file.GetPropertyDescription(target.GetType(), info.PropertyName), info));
                foreach (EntityChildCollectionInfo info in target.GetChildCollectionInfos())
                    Choices.Items.Add(new Choice(file == null ? info.PropertyInfo.Name : file.GetPropertyDescription(info.Collection), info));
                Choices.Items.Add(new Choice("User data", UserDataChoice));
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // The lists are filled only on OK. Cancel leaves them as they were.
            if (DialogResult != DialogResult.OK || args == null) return;
            // The lists are cleared before filling, so the checked items replace any earlier
            // choice instead of adding to it.
            args.PropertiesToBePasted.Clear();
            args.CollectionsToBePasted.Clear();
            args.PropertiesToBePasted.AddRange(CheckedValues.OfType<EntityPropertyInfo>());
            args.CollectionsToBePasted.AddRange(CheckedValues.OfType<EntityChildCollectionInfo>());
            args.PasteUserDataValues = CheckedValues.Contains(UserDataChoice);
        }
    }

    /// <summary>Asks whether a report on a bow-tie control covers the other members of its group too.</summary>
    internal sealed class GroupMembersDialog : CheckListDialog
    {
        public GroupMembersDialog()
        {
            Text = "Group members";
            // The member list is for display only. All members are shown checked and cannot be
            // changed.
            Choices.Enabled = false;
            var include = new CheckBox { Dock = DockStyle.Top, Text = "Include the group members", AutoSize = true };
            // The answer follows the check box and starts false, so it stays false unless the box
            // is ticked.
            include.CheckedChanged += (sender, e) => IncludeGroupMembers = include.Checked;
            Controls.Add(include);
        }

        /// <summary>The members of the control's group are to be reported too.</summary>
        public bool IncludeGroupMembers { get; private set; }

        /// <summary>Lists the members of the control's group.</summary>
        public void SetControl(BowTieControl control)
        {
            Choices.Items.Clear();
            foreach (Entity member in control.GetGroupMembers())
                Choices.Items.Add(new Choice(member.ToString(), member), true);
        }
    }

    /// <summary>Shows the properties of one entity in the properties editor.</summary>
    internal sealed class FormEntity : Form
    {
        public FormEntity(Entity entity)
        {
            var editor = new EntityPropertiesEditor { Dock = DockStyle.Fill };
            var close = new Button { Text = "Close", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(editor);
            Controls.Add(close);
            // Close is both the accept and the cancel button, so Enter and Escape both close the
            // form.
            AcceptButton = close;
            CancelButton = close;
            Text = entity.ToString();
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new Size(520, 480);
            editor.LoadEntities(new List<Entity> { entity }, entity.ParentCollection);
        }
    }

    /// <summary>
    /// The texts of the open case file's null values ("not assigned" and the like), one row per
    /// licensed type that has one; OK changes them in one undoable step.
    /// </summary>
    internal sealed class NullValueEditForm : Form
    {
        private readonly DataGridView grid = new DataGridView
        {
            Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };

        public NullValueEditForm()
        {
            Text = "Null values";
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(grid);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new Size(480, 400);
            grid.Columns.Add("Type", "Type");
            grid.Columns.Add("Text", "Text");
            // The type column is read-only. Only the text can be edited.
            grid.Columns[0].ReadOnly = true;
            BowTieCaseFile file = Config.Inst.CurrentFile;
            if (file == null) return;
            foreach (Type type in Entity.AllEntityTypes)
            {
                // Rows are listed only for types that have a null value and are licensed in this
                // file.
                if (!BowTieCaseFile.HasNullValue(type) || !file.IsLicensedType(type)) continue;
                IHasDescription nullValue = file.GetNullValueForType(type) as IHasDescription;
                if (nullValue == null) continue;
                int row = grid.Rows.Add(file.GetTypeDescription(type), nullValue.Description);
                // The tag keeps the null value itself, so closing can write the edited text back
                // to it.
                grid.Rows[row].Tag = nullValue;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            BowTieCaseFile file = Config.Inst.CurrentFile;
            if (DialogResult != DialogResult.OK || file == null) return;
            // EndEdit commits the cell still being edited. Without it, the last typed text would
            // be lost.
            grid.EndEdit();
            // Every changed description and the ChangeLookUpNullValueDescription command go into
            // one transaction, so a single undo reverts them all.
            CommandManager.Inst.BeginTransaction(Text);
            foreach (DataGridViewRow row in grid.Rows)
            {
                var nullValue = (IHasDescription)row.Tag;
                string text = Convert.ToString(row.Cells[1].Value) ?? "";
                // Unchanged rows are skipped, so they get no edit.
                if (nullValue.Description == text) continue;
                var entity = (Entity)nullValue;
                entity.BeginEdit();
                nullValue.Description = text;
                entity.EndEdit();
            }
            CommandManager.Inst.AddCommand(new ChangeLookUpNullValueDescription(file));
            CommandManager.Inst.EndTransaction();
            // Listeners are notified only after the transaction has ended.
            file.OnTypeOrPropertyDescriptionChanged();
        }
    }

    /// <summary>Writes the given actions as an HTML table and opens it.</summary>
    internal sealed class GenerateHTMLReport
    {
        private readonly BowTieCaseFile caseFile;

        public GenerateHTMLReport(BowTieCaseFile caseFile)
        {
            this.caseFile = caseFile;
        }

        /// <summary>The actions reported; null reports none.</summary>
        public List<Action> SpecificActionsToReport { get; set; }

        public void Generate()
        {
            var html = new StringBuilder();
            // The title and every cell are HTML-encoded, so entity text shows as typed. For
            // example, "A<B" is written as "A&lt;B".
            string title = WebUtility.HtmlEncode(caseFile.GetPluralTypeDescription(typeof(Action)));
            html.Append("<html><head><meta charset=\"utf-8\"><title>").Append(title).Append("</title></head><body><h1>").Append(title).Append("</h1><table border=\"1\">");
            // A null list gives an empty table.
            foreach (Action action in SpecificActionsToReport ?? new List<Action>())
                html.Append("<tr><td>").Append(WebUtility.HtmlEncode(action.ToString())).Append("</td><td>")
                    .Append(WebUtility.HtmlEncode((action as IHasDescription)?.Description ?? "")).Append("</td></tr>");
            html.Append("</table></body></html>");
            // A random file name means each report writes a new file, so an open report is never
            // overwritten.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".html");
            // Writes UTF-8 to match the meta charset in the head.
            File.WriteAllText(path, html.ToString(), Encoding.UTF8);
            ShellHelper.ShellExecuteWithFallBackToOpenWith(path);
        }
    }
}

namespace ActionEnumeration
{
    /// <summary>Lists the case-file templates in use: each path, and whether it is read-only or built in.</summary>
    internal sealed class InfoDialog : System.Windows.Forms.Form
    {
        public InfoDialog()
        {
            var list = new System.Windows.Forms.ListView { Dock = System.Windows.Forms.DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true };
            list.Columns.Add("Template", 380);
            list.Columns.Add("Read-only", 80);
            list.Columns.Add("Built in", 80);
            foreach (TemplateEntry entry in TemplateSettings.Instance.Templates)
                list.Items.Add(new System.Windows.Forms.ListViewItem(new[] { entry.Path, entry.IsReadonly ? "x" : "", entry.IsStatic ? "x" : "" }));
            var close = new System.Windows.Forms.Button { Text = "Close", DialogResult = System.Windows.Forms.DialogResult.OK, Dock = System.Windows.Forms.DockStyle.Bottom };
            Controls.Add(list);
            Controls.Add(close);
            AcceptButton = close;
            CancelButton = close;
            Text = "Templates";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(560, 300);
        }
    }

    /// <summary>
    /// The display-option suggestions the user chose to act on from a suggestion call-out; the
    /// options dialog lists them and can clear them.
    /// </summary>
    internal static class DisplaySuggestions
    {
        public static readonly SuggestionActionList SuggestionActions = new SuggestionActionList();

        internal sealed class SuggestionActionList
        {
            /// <summary>
            /// Suggestions exposes this list itself, not a copy. Calling InitFrom or Clear while
            /// the list is being enumerated throws InvalidOperationException.
            /// </summary>
            private readonly List<SuggestionForUpdatingDisplayOptions> suggestions = new List<SuggestionForUpdatingDisplayOptions>();

            public IEnumerable<SuggestionForUpdatingDisplayOptions> Suggestions { get { return suggestions; } }

            /// <summary>
            /// Replaces the whole list. A null argument throws in AddRange after the list has been
            /// cleared.
            /// </summary>
            public void InitFrom(IEnumerable<SuggestionForUpdatingDisplayOptions> items)
            {
                suggestions.Clear();
                suggestions.AddRange(items);
            }

            public void Clear()
            {
                suggestions.Clear();
            }
        }
    }
}
